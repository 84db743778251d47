/*
 * Stands between an IPythonTextBox and the rest of the editor. The constructor subscribes to the
 * box's events, and they are raised again as this class's own events, with the last key and cursor
 * index added to text changes. Up and Down keys that no KeyDown subscriber handled walk a command
 * history and put the chosen command into the box, fully selected. SetText marks its own writes so
 * they do not come back as TextChanged. SetCommandHistory adds a command and moves the iterator
 * back to the end, and SetOwnerForm stores the form and raises Initialized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Editor
{
    class PythonTextBoxController
    {
        private Form _ownerForm;
        /// <summary>
        /// History of entered commands; _iterator walks it for Up and Down.
        /// </summary>
        private CommandListHistory _history = new CommandListHistory();

        private  IPythonTextBox _textBox;
        private ITextOutout _textOutput;
        /// <summary>
        /// Key code of the latest KeyDown, passed along with the TextChanged that follows so
        /// listeners know which key caused the edit.
        /// </summary>
        private Keys _lastKey;

        internal event EventHandler<TextChangedEventArgs> TextChanged;
        internal event KeyPressEventHandler KeyPress;
        internal event KeyEventHandler KeyDown;
        internal event EventHandler Initialized;
        internal event EventHandler LocationChangedAndWindowLocationChanged;

        /// <summary>
        /// Position in the history; set to the history's end iterator at construction and after
        /// each added command.
        /// </summary>
        private CommandListHistoryIterator _iterator;

        internal PythonTextBoxController(IPythonTextBox textBox, ITextOutout textOutput)
        {
            this._textBox = textBox;
            this._textOutput = textOutput;
            _textBox.KeyDown += _textBox_KeyDown;
            _textBox.KeyPress += _textBox_KeyPress;
            _textBox.TextChanged += _textBox_TextChanged;
            _textBox.LocationChangedAndWindowLocationChanged += _textBox_LocationChangedAndWindowLocationChanged;
            _iterator = _history.GetEndIterator();
        }

        private void _textBox_LocationChangedAndWindowLocationChanged(object sender, EventArgs e)
        {
            OnLocationChangedAndWindowLocationChanged();
        }
        private void OnLocationChangedAndWindowLocationChanged()
        {
            if (LocationChangedAndWindowLocationChanged != null)
            {
                LocationChangedAndWindowLocationChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Ignores changes made by SetText; otherwise reads the text and cursor from the box and
        /// raises TextChanged.
        /// </summary>
        void _textBox_TextChanged(object sender, EventArgs e)
        {
            // _isUpdating is true only while SetText writes the box, so if the box reports that
            // write while it happens, it is not passed on.
            if (_isUpdating)
            {
                return;
            }
            string text;
            int cursorIndex;
            _textBox.GetText(out text, out cursorIndex);
            OnTextChanged(text, _lastKey , cursorIndex);
        }

        private void OnTextChanged(string text, Keys lastKey , int cursorIndex)
        {
            if ( TextChanged != null )
            {
                TextChangedEventArgs e = new TextChangedEventArgs
                                             {Text = text, LastKey = lastKey, CursorIndex = cursorIndex};
                TextChanged(this, e);
            }
        }

        private void OnKeyPress( KeyPressEventArgs e)
        {
            if ( KeyPress != null )
            {
                KeyPress(this, e);
            }
        }
        private void OnKeyDown(KeyEventArgs e)
        {
            if ( KeyDown != null )
            {
                KeyDown(this, e);
            }
        }
        private void OnInitialized()
        {
            if ( Initialized != null )
            {
                Initialized(this, new EventArgs());
            }
        }

        void _textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress( e );  
        }
        void _textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Recorded before subscribers run so the following TextChanged carries it.
            _lastKey = e.KeyCode;
            // Subscribers see the key first; setting Handled there stops the history navigation
            // below.
            OnKeyDown(e);
            if (e.Handled == false)
            {
                if (_lastKey == Keys.Up)
                {
                    // The iterator steps first and the entry it then stands on is shown, so Down
                    // after some Ups shows the next newer command.
                    _iterator.Decrement();
                    string value = _iterator.GetValue();
                    // The cursor goes to the end of the recalled text (e.g. a command of 5
                    // characters gives index 5), and then all of it is selected so that typing
                    // replaces it.
                    SetText(value , value.Length);
                    _textBox.SelectAll();
                    // Marks the key handled so it is not processed further.
                    e.Handled = true;
                }
                else if (_lastKey == Keys.Down)
                {
                    _iterator.Increment();
                    string value = _iterator.GetValue();
                    SetText(value,  value.Length);
                    _textBox.SelectAll();
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// True only while SetText is writing the box.
        /// </summary>
        private  bool _isUpdating = false;
        /// <summary>
        /// Writes the text and cursor without raising this class's TextChanged.
        /// </summary>
        internal  void SetText(string text, int currentIndex)
        {
            _isUpdating = true;
            _textBox.SetText(text , currentIndex);
            _isUpdating = false;
        }
        /// <summary>
        /// Takes the form that owns the text box once it has loaded, and raises Initialized.
        /// </summary>
        internal void SetOwnerForm(Form ownerForm)
        {
            _ownerForm = ownerForm;
            OnInitialized();
        }
        internal Form OwnerForm
        {
            get { return _ownerForm; }
        }
        /// <summary>
        /// Screen position of the box's client origin.
        /// </summary>
        internal Point GetBasePosition()
        {
            return _textBox.PointToScreen(new Point(0, 0));
        }
        internal void GetText(out string input, out int cursor)
        {
            _textBox.GetText(out input, out cursor);
        }

        /// <summary>
        /// Adds a command and resets the iterator to the end, so the earlier Up/Down position is
        /// lost.
        /// </summary>
        internal void SetCommandHistory(string input)
        {
            _history.Add(input);
            _iterator = _history.GetEndIterator();
        }     
    }
    /// <summary>
    /// Data for TextChanged: the new text, the key that preceded it and the cursor index.
    /// </summary>
    class TextChangedEventArgs : EventArgs
    {
        internal string Text;
        internal Keys LastKey;
        internal int CursorIndex;
    }
}
