using System.Drawing;
using System.Windows.Forms;
using Editor.Parser.IronPythonParser;

namespace Editor
{
    /// <summary>
    /// Joins the text box's controller with the engine, the parser, the dictionary and the popups:
    /// Enter runs the command; while typing, the completion list and the call help follow the text.
    /// </summary>
    class PythonEditor
    {
        internal readonly PythonTextBoxController Controller;
        private readonly ITextOutout _textOutput;
        private readonly IronPythonEngine _engine = new IronPythonEngine();
        private readonly IPythonParser _parser;
        private readonly IIntelisenceDictionary _dictionary;
        private readonly IntelisenceWindow _intelisenceWindow = new IntelisenceWindow();
        private readonly HelpWindow _helpWindow = new HelpWindow();
        private IParseResult _result;
        private bool _isShowIntelisence;
        private bool _isShowHelp;

        internal PythonEditor(IPythonTextBox textBox, ITextOutout textOutput)
        {
            Controller = new PythonTextBoxController(textBox, textOutput);
            _textOutput = textOutput;
            _engine.SetTextOutput(textOutput);
            _parser = new PythonParser(_engine);
            _dictionary = new IntelisenceDictionary(_engine);
            Controller.KeyDown += Controller_KeyDown;
            Controller.TextChanged += Controller_TextChanged;
            Controller.LocationChangedAndWindowLocationChanged += delegate { ShowPopups(); };
            Controller.Initialized += delegate { _intelisenceWindow.Owner = _helpWindow.Owner = Controller.OwnerForm; };
            _intelisenceWindow.Selected += IntelisenceWindow_Selected;
        }

        private void Controller_TextChanged(object sender, TextChangedEventArgs e)
        {
            _result = _parser.Parse(e.Text, e.CursorIndex, _result);
            string[] names = _result.IsShowIntelisence() ? _dictionary.GetChild(_result) : new string[0];
            _isShowIntelisence = names.Length > 0;
            if (_isShowIntelisence)
            {
                _intelisenceWindow.ChangeList(names);
                _intelisenceWindow.SelectWord(_result.GetWord());
            }
            _isShowHelp = _result.IsShowHelp;
            if (_isShowHelp)
            {
                _helpWindow.SetText(_dictionary.GetHelp(_result));
            }
            ShowPopups();
        }

        /// <summary>
        /// While the list shows, Up and Down move its selection, Tab and Enter take the selected
        /// name and Escape hides it; otherwise Enter runs the command.
        /// </summary>
        private void Controller_KeyDown(object sender, KeyEventArgs e)
        {
            if (_isShowIntelisence && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                _intelisenceWindow.ChangeStatus(e.KeyCode == Keys.Up ? IntelisenceStatus.Up : IntelisenceStatus.Down);
                e.Handled = true;
            }
            else if (_isShowIntelisence && (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape))
            {
                if (e.KeyCode != Keys.Escape)
                {
                    _intelisenceWindow.ChangeStatus(IntelisenceStatus.Select);
                }
                _isShowIntelisence = false;
                ShowPopups();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                string text;
                int cursor;
                Controller.GetText(out text, out cursor);
                _textOutput.OutputText(">>> " + text + "\n");
                _engine.Execute(text);
                Controller.SetCommandHistory(text);
                Controller.SetText("", 0);
                _parser.ResetStatus();
                _isShowIntelisence = _isShowHelp = false;
                ShowPopups();
                e.SuppressKeyPress = true;
            }
        }

        private void IntelisenceWindow_Selected(object sender, TextEventArgs e)
        {
            int index = _result.Replace(e.Text);
            Controller.SetText(_result.Text, index);
            _isShowIntelisence = false;
            ShowPopups();
        }

        /// <summary>
        /// Places the popups one text line below the caret and shows or hides each; a shown popup
        /// takes the focus under Mono, so it goes back to the form's input.
        /// </summary>
        private void ShowPopups()
        {
            Point location = Controller.GetBasePosition();
            Point caret = Win32.GetCaretPosition();
            location.Offset(caret.X, caret.Y + Control.DefaultFont.Height);
            _intelisenceWindow.Location = location;
            _helpWindow.SetLocation(location);
            _intelisenceWindow.ChangeStatus(_isShowIntelisence ? IntelisenceStatus.Show : IntelisenceStatus.Hide);
            _helpWindow.SetVisible(_isShowHelp);
            if ((_isShowIntelisence || _isShowHelp) && Controller.OwnerForm != null)
            {
                Controller.OwnerForm.ActiveControl.Focus();
            }
        }
    }
}
