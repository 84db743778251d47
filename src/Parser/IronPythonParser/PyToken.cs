namespace Editor.Parser.IronPythonParser
{
    /// <summary>
    /// A lexed token: its text exactly as typed and its type.
    /// </summary>
    class PyToken : IPyToken
    {
        internal PyToken(string text, TokenType type)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; private set; }
        public TokenType Type { get; private set; }

        internal string ToOriginalText()
        {
            return Text;
        }
    }
}
