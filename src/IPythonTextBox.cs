/*
 * Abstracts the editing text box. It raises key, text and location events, reads and writes the
 * text together with a cursor index, selects all text, and converts points between client and
 * screen coordinates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Editor
{
    public interface IPythonTextBox
    {
        event KeyPressEventHandler KeyPress;
        event KeyEventHandler KeyDown;
        event EventHandler TextChanged;
        event EventHandler LocationChangedAndWindowLocationChanged;
        
        void GetText(out string text , out int currentIndex);
        void SetText( string text , int cursorIndex);
        void SelectAll();

        Point PointToClient(Point pos);
        Point PointToScreen(Point pos);
    }
}
