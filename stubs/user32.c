/* Stand-in for Windows' user32.dll, which Mono loads as libuser32.so from the program's folder.
   It can't know where Mono draws the caret, so GetCaretPos reports failure and leaves the point. */
typedef struct { unsigned int x, y; } POINT;

unsigned int GetCaretPos(POINT *point)
{
    (void)point;
    return 0;
}
