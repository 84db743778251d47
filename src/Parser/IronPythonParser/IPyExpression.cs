/*
 * Expression that gives its text, both processed and original, and its type through a name
 * resolver.
 */
namespace Editor.Parser.IronPythonParser
{
    public interface IPyExpression
    {
        //本文を取得
        string ToText();
        string ToOriginalText();

        PyTypeInfo GetTypeInfo (INameResolve resolver);
    }
}
