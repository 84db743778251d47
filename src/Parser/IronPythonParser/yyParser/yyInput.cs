/*
 * Input contract for the parser: step forward, then read the current token's code and value.
 */
namespace Editor.Parser.IronPythonParser.yyParser
{
    interface yyInput
    {
        bool advance();
        int token();
        object value();
    }
}
