/*
 * Shows call help in a borderless popup that sizes itself to its label; SetText fills the label
 * from the help entries, and the caller places and shows the form through SetLocation and
 * SetVisible.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Editor
{
    /// <summary>
    /// The borderless call help popup: each overload's signature and summary.
    /// </summary>
    class HelpWindow : Form, IHelpWindow
    {
        /// <summary>
        /// A width cap of 560 with a height of 0 makes long summaries wrap, and the height stays
        /// unlimited.
        /// </summary>
        private readonly Label _label = new Label { AutoSize = true, MaximumSize = new Size(560, 0) };

        internal HelpWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = SystemColors.Info;
            Controls.Add(_label);
        }

        public void SetVisible(bool isVisible)
        {
            Visible = isVisible;
        }

        public void SetLocation(Point location)
        {
            Location = location;
        }

        public void SetText(HelpContentCollection helps)
        {
            // TrimEnd drops the line break and indent that an empty summary would leave, so such
            // an entry takes one line.
            _label.Text = string.Join("\r\n", helps.Select(h => (h.Signature + "\r\n    " + h.Summary).TrimEnd()));
        }
    }
}
