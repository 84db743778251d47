/*
 * Lists completion names in a borderless popup and acts on the editor's status commands. Show and
 * Hide set visibility, Up and Down move the selection within the list, and Select or a double
 * click raises Selected with the chosen name. ChangeList comes before SelectWord and Down, since
 * both read the stored names.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Editor
{
    /// <summary>
    /// The borderless completion popup; it hands the selected name on through Selected.
    /// </summary>
    class IntelisenceWindow : Form, IIntelisenceWindow
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        /// <summary>
        /// Kept beside the list box items, so SelectWord and Down work on the names that are shown.
        /// </summary>
        private string[] _names = new string[0];

        internal event EventHandler<TextEventArgs> Selected;

        internal IntelisenceWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(240, 160);
            Controls.Add(_list);
            _list.DoubleClick += delegate { ChangeStatus(IntelisenceStatus.Select); };
        }

        public void ChangeList(string[] list)
        {
            _names = list;
            _list.Items.Clear();
            _list.Items.AddRange(list);
        }

        /// <summary>
        /// Selects the first name that starts with the word, ignoring case.
        /// </summary>
        internal void SelectWord(string word)
        {
            // FindIndex gives -1 when no name matches, and setting -1 clears the selection.
            _list.SelectedIndex = Array.FindIndex(_names, n => n.StartsWith(word, StringComparison.OrdinalIgnoreCase));
        }

        public void ChangeStatus(IntelisenceStatus status)
        {
            switch (status)
            {
                case IntelisenceStatus.Show:
                case IntelisenceStatus.Hide:
                    Visible = status == IntelisenceStatus.Show;
                    break;
                case IntelisenceStatus.Up:
                    // With nothing selected (-1), Up moves to the first item.
                    _list.SelectedIndex = Math.Max(_list.SelectedIndex - 1, 0);
                    break;
                case IntelisenceStatus.Down:
                    // The selection stops on the last name; with an empty list, Min gives -1 and
                    // nothing is selected.
                    _list.SelectedIndex = Math.Min(_list.SelectedIndex + 1, _names.Length - 1);
                    break;
                case IntelisenceStatus.Select:
                    if (_list.SelectedItem != null && Selected != null)
                    {
                        Selected(this, new TextEventArgs((string)_list.SelectedItem));
                    }
                    break;
            }
        }
    }
}
