/*
 * Resolves a name to its type information, for typing expressions.
 */
namespace Editor.Parser.IronPythonParser
{
    public interface INameResolve
    {
        PyTypeInfo GetIdentifier(string name);
    }
}
