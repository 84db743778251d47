/*
 * Answers two questions about a parsed expression: which member names may follow its dot, and what
 * help to show for the call the cursor is in. GetChild picks a source by the kind of the
 * expression's type: loaded types for a namespace, public reflection members for a class or
 * object, and the engine's dir() for Python values. GetHelp builds one signature per overload. It
 * takes each summary from an XML documentation file in the program's folder, and loads an
 * assembly's file into the cache when that file exists and is not yet cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Editor.Parser.IronPythonParser;

namespace Editor
{
    /// <summary>
    /// Member names by reflection for .NET, by dir() through the engine for Python; help from the
    /// overloads' signatures and the XML documentation beside the program.
    /// </summary>
    class IntelisenceDictionary : IIntelisenceDictionary
    {
        private readonly IronPythonEngine _engine;
        private readonly XmlHelpCache _helpCache = new XmlHelpCache();

        internal IntelisenceDictionary(IronPythonEngine engine)
        {
            _engine = engine;
        }

        public string[] GetChild(IParseResult result)
        {
            PyTypeInfo info = ((ParseResult)result).TypeInfo;
            IEnumerable<string> names = new string[0];
            switch (info.KindOfType)
            {
                case KindOfType.DotNetNamaSpace:
                    string prefix = info.ExampleText + ".";
                    // For namespace N, a type directly in N gives its simple name, and a type in
                    // N.Sub.More gives "Sub"; any other type gives null, which the filter at the
                    // end drops.
                    names = TypeNameService.GetLoadedTypes().Select(t => t.Namespace == info.ExampleText ? TypeNameService.ToSimpleTypeName(t.Name)
                        : t.Namespace != null && t.Namespace.StartsWith(prefix) ? t.Namespace.Substring(prefix.Length).Split('.')[0] : null);
                    break;
                case KindOfType.DotNetClass:
                case KindOfType.DotNetVariable:
                    // A class lists its static members and an object its instance members;
                    // FlattenHierarchy adds the public static members of base classes.
                    BindingFlags flags = info.KindOfType == KindOfType.DotNetClass ? BindingFlags.Static : BindingFlags.Instance;
                    names = info.DotNetType.GetMembers(flags | BindingFlags.Public | BindingFlags.FlattenHierarchy)
                        .Where(m => !(m is MethodBase && ((MethodBase)m).IsSpecialName)).Select(m => m.Name);
                    break;
                case KindOfType.PythonNameSpace:
                case KindOfType.PythonClass:
                case KindOfType.PythonMethod:
                case KindOfType.PythonVariable:
                    names = _engine.Dir(info.ExampleText);
                    break;
            }
            // Overloads share a name, so Distinct keeps one of them; ordinal order puts upper case
            // before lower case. An Unknown kind reaches here with the empty list.
            return names.Where(n => n != null).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// One entry per overload of the called method, or per constructor of the called class.
        /// </summary>
        public HelpContentCollection GetHelp(IParseResult result)
        {
            PyTypeInfo info = ((ParseResult)result).CalleeInfo;
            // A class gives its constructors; any other callee gives every public method of the
            // reflected type that has the callee's name.
            IEnumerable<MethodBase> methods = info.KindOfType == KindOfType.DotNetClass ? info.DotNetType.GetConstructors()
                : info.MemberInfo.ReflectedType.GetMethods().Where(m => m.Name == info.MemberInfo.Name).Cast<MethodBase>();
            HelpContentCollection helps = new HelpContentCollection();
            foreach (MethodBase method in methods)
            {
                Assembly assembly = method.DeclaringType.Assembly;
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly.GetName().Name + ".xml");
                // A missing XML file is not cached, so later calls for that assembly check for the
                // file again.
                if (!_helpCache.Contains(assembly) && File.Exists(file))
                {
                    _helpCache.AddXml(assembly, file);
                }
                string parameters = string.Join(", ", method.GetParameters().Select(p => TypeNameService.ToSimpleTypeName(p.ParameterType.Name) + " " + p.Name));
                // A method shows its return type before its name; a constructor shows only its
                // declaring class's simple name.
                string name = method is MethodInfo ? TypeNameService.ToSimpleTypeName(((MethodInfo)method).ReturnType.Name) + " " + method.Name
                    : TypeNameService.ToSimpleTypeName(method.DeclaringType.Name);
                helps.Add(new HelpContent(name + "(" + parameters + ")", _helpCache.GetHelp(method).Trim()));
            }
            return helps;
        }
    }
}
