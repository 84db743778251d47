/*
 * Classifies what a resolved name is: a .NET or Python namespace, class, method or variable, a
 * .NET event, or unknown.
 */
namespace Editor.Parser.IronPythonParser
{
    public enum KindOfType
    {
        DotNetNamaSpace,
        DotNetClass,
        DotNetMethod,
        DotNetVariable,
        DotNetEvent,
        PythonNameSpace,
        PythonClass,
        PythonMethod,
        PythonVariable,
        Unknown
    }
}
