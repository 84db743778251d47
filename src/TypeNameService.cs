using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Editor
{
    /// <summary>
    /// Type names as a reader says them, and the public types of the loaded assemblies.
    /// </summary>
    static class TypeNameService
    {
        /// <summary>
        /// Drops the namespace and a generic arity: System.Collections.Generic.List`1 gives List.
        /// </summary>
        internal static string ToSimpleTypeName(string typeName)
        {
            string name = typeName.Substring(typeName.LastIndexOf('.') + 1);
            int tick = name.IndexOf('`');
            return tick < 0 ? name : name.Substring(0, tick);
        }

        internal static IEnumerable<Type> GetLoadedTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types.Where(t => t != null && t.IsPublic))
                {
                    yield return type;
                }
            }
        }
    }
}
