using System;
using System.Drawing;
using System.Windows.Forms;

namespace Editor
{
    /// <summary>
    /// The console window: the output pane above the input box.
    /// </summary>
    class ConsoleForm : Form
    {
        internal readonly OutputTextBox Output = new OutputTextBox();
        internal readonly PythonTextBox Input = new PythonTextBox { Dock = DockStyle.Bottom };
        internal readonly PythonEditor Editor;

        internal ConsoleForm()
        {
            Text = "IronPython Console";
            ClientSize = new Size(640, 400);
            Controls.Add(Output);
            Controls.Add(Input);
            Editor = new PythonEditor(Input, Output);
            Load += delegate { Editor.Controller.SetOwnerForm(this); };
            Shown += delegate { Input.Focus(); };
        }
    }

    /// <summary>
    /// The read-only output pane; text is appended.
    /// </summary>
    class OutputTextBox : TextBox, ITextOutout
    {
        internal OutputTextBox()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Vertical;
            Dock = DockStyle.Fill;
            Font = new Font(FontFamily.GenericMonospace, 10);
        }

        public void OutputText(string text)
        {
            AppendText(text.Replace("\r\n", "\n").Replace("\n", "\r\n"));
        }
    }

    /// <summary>
    /// The input box; its location event fires when the box moves and when its form moves.
    /// </summary>
    class PythonTextBox : TextBox, IPythonTextBox
    {
        public event EventHandler LocationChangedAndWindowLocationChanged;

        public void GetText(out string text, out int currentIndex)
        {
            text = Text;
            currentIndex = SelectionStart;
        }

        public void SetText(string text, int cursorIndex)
        {
            Text = text;
            SelectionStart = cursorIndex;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Tab || base.IsInputKey(keyData);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            OnMoved();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                Parent.LocationChanged += delegate { OnMoved(); };
            }
        }

        /// <summary>
        /// Mono tells of a move before the window stands at its new place on the screen, so the
        /// event waits in the message queue.
        /// </summary>
        private void OnMoved()
        {
            if (IsHandleCreated && LocationChangedAndWindowLocationChanged != null)
            {
                BeginInvoke(LocationChangedAndWindowLocationChanged, this, EventArgs.Empty);
            }
        }
    }
}
