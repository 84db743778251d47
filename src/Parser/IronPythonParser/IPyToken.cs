/*
 * Token described by its text and its token type.
 */
namespace Editor.Parser.IronPythonParser
{
    interface IPyToken
    {
        string Text { get; }
        TokenType Type { get; }
    }
}
