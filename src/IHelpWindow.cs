/*
 * Contract for a help window that can be shown, moved and filled with help content.
 */
using System.Drawing;

namespace Editor
{
    public interface IHelpWindow
    {
        void SetVisible(bool isVisible);
        void SetLocation(Point location);
        void SetText(HelpContentCollection helps);
    }
}
