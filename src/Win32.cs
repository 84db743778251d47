/*
 * Reads the caret position through the Win32 API and returns it as a Point.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Editor
{
    static class Win32
    {
        /// <summary>
        /// Laid out as two 32-bit fields to match the API's POINT structure.
        /// </summary>
        public struct PointAPI
        {
            public uint x;
            public uint y;

            public PointAPI(uint x, uint y)
            {
                this.x = x;
                this.y = y;
            }
        }

        [DllImport("user32.dll")]
        static extern uint GetCaretPos(ref PointAPI caretPoint);
        
        internal static Point GetCaretPosition()
        {
            Win32.PointAPI point = new Win32.PointAPI();
            // GetCaretPos fills in the caret's position in the client coordinates of the window
            // that owns the caret.
            GetCaretPos(ref point);
            // The casts back to int turn a negative coordinate stored as uint into a negative
            // value again.
            return new Point((int)point.x, (int)point.y);
        }
    }
}
