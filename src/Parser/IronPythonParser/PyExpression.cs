/*
 * Holds one node of a parsed Python expression and works out what it refers to, for completion and
 * call help. GetTypeInfo branches on Kind. Names go to the resolver, and attribute references
 * resolve their owner first and then look up the name with GetMember. Literals map to fixed .NET
 * types, and calls and subscriptions take the result type of what they apply to. Whatever cannot
 * be worked out comes back as Unknown with the expression's text, not as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;

namespace Editor.Parser.IronPythonParser
{
    /// <summary>
    /// A parsed expression. Kind is an ExpressionType, or a PrimaryType: identifier for a name, or
    /// for an attribute reference with its owner and name as Items; Terminal for a number; Text for
    /// strings.
    /// </summary>
    class PyExpression : IPyExpression
    {
        internal readonly Enum Kind;
        internal readonly IPyExpression[] Items;
        /// <summary>
        /// The tokens that make up this expression; both text forms are built from them.
        /// </summary>
        private readonly List<PyToken> _tokens;

        internal PyExpression(Enum kind, List<PyToken> tokens, IPyExpression[] items)
        {
            Kind = kind;
            _tokens = tokens;
            Items = items;
        }

        public string ToText()
        {
            return string.Concat(_tokens.Select(t => t.Text));
        }

        public string ToOriginalText()
        {
            return string.Concat(_tokens.Select(t => t.ToOriginalText()));
        }

        /// <summary>
        /// Names come from the resolver, members and results from reflection; Unknown where
        /// nothing is known.
        /// </summary>
        public PyTypeInfo GetTypeInfo(INameResolve resolver)
        {
            PyTypeInfo info = null;
            if (Kind.Equals(PrimaryType.identifier))
            {
                // For a.b, a is resolved first and b is then looked up on the result; when
                // GetMember gives null, the expression ends as Unknown below.
                info = Items.Length == 0 ? resolver.GetIdentifier(ToText()) : GetMember(Items[0].GetTypeInfo(resolver), Items[1].ToText());
            }
            else if (Kind.Equals(PrimaryType.Terminal))
            {
                TokenType type = _tokens[0].Type;
                // This relies on the declared order of TokenType: floatnumber3, such as 2j, is
                // Complex; types ordered at or before floatnumber2, such as 1e3, are double; all
                // later types are int.
                info = Instance(type == TokenType.floatnumber3 ? typeof(Complex) : type <= TokenType.floatnumber2 ? typeof(double) : typeof(int));
            }
            else if (Kind.Equals(PrimaryType.Text))
            {
                info = Instance(typeof(string));
            }
            else if (Kind.Equals(ExpressionType.ParenthForm) && Items.Length == 1 && !((PyExpression)Items[0]).Kind.Equals(ExpressionType.ExpressionList))
            {
                info = Items[0].GetTypeInfo(resolver);
            }
            else if (Kind.Equals(ExpressionType.Call))
            {
                PyTypeInfo callee = Items[0].GetTypeInfo(resolver);
                // Calling a .NET method gives an instance of its return type, and calling a .NET
                // class gives an instance of that class; any other call stays Unknown.
                if (callee.KindOfType == KindOfType.DotNetMethod && callee.MemberInfo is MethodInfo)
                {
                    info = Instance(((MethodInfo)callee.MemberInfo).ReturnType);
                }
                else if (callee.KindOfType == KindOfType.DotNetClass)
                {
                    info = Instance(callee.DotNetType);
                }
            }
            else if (Kind.Equals(ExpressionType.Subscription))
            {
                PyTypeInfo owner = Items[0].GetTypeInfo(resolver);
                // Only .NET objects of a known type are typed here: an array gives its element
                // type, and another type gives the type of its first indexer property, e.g.
                // List<string> gives string.
                if (owner.KindOfType == KindOfType.DotNetVariable && owner.DotNetType != null)
                {
                    Type type = owner.DotNetType;
                    PropertyInfo indexer = type.GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length > 0);
                    info = type.IsArray ? Instance(type.GetElementType()) : indexer != null ? Instance(indexer.PropertyType) : null;
                }
            }
            return info ?? new PyTypeInfo(null, ToText(), KindOfType.Unknown);
        }

        private PyTypeInfo Instance(Type type)
        {
            // Every value result is typed as a .NET variable and named by the whole expression's
            // text.
            return new PyTypeInfo(type, ToText(), KindOfType.DotNetVariable);
        }

        /// <summary>
        /// The namespace or type in a namespace, the nested type or static member of a class, or
        /// the instance member of an object.
        /// </summary>
        private PyTypeInfo GetMember(PyTypeInfo owner, string name)
        {
            if (owner.KindOfType == KindOfType.DotNetNamaSpace)
            {
                string fullName = owner.ExampleText + "." + name;
                // Inside a namespace, a type with that simple name wins over a sub-namespace of
                // the same name; if neither exists among the loaded types, the member is unknown.
                Type type = TypeNameService.GetLoadedTypes().FirstOrDefault(t => t.Namespace == owner.ExampleText && TypeNameService.ToSimpleTypeName(t.Name) == name);
                if (type != null)
                {
                    return new PyTypeInfo(type, fullName, KindOfType.DotNetClass);
                }
                bool isNamespace = TypeNameService.GetLoadedTypes().Any(t => t.Namespace == fullName || t.Namespace != null && t.Namespace.StartsWith(fullName + "."));
                return isNamespace ? new PyTypeInfo(null, fullName, KindOfType.DotNetNamaSpace) : null;
            }
            // Static members for a class, instance members for an object; the flags are used only
            // once the owner passes the check below.
            BindingFlags flags = owner.KindOfType == KindOfType.DotNetClass ? BindingFlags.Static : BindingFlags.Instance;
            if (owner.DotNetType == null || owner.KindOfType != KindOfType.DotNetClass && owner.KindOfType != KindOfType.DotNetVariable)
            {
                return null;
            }
            // Only the first member with the name is used, so overloads collapse to one MethodInfo
            // here; GetHelp finds the others again by name.
            MemberInfo member = owner.DotNetType.GetMember(name, flags | BindingFlags.Public | BindingFlags.FlattenHierarchy).FirstOrDefault();
            if (member is Type)
            {
                return new PyTypeInfo((Type)member, ToText(), KindOfType.DotNetClass);
            }
            if (member is FieldInfo)
            {
                return Instance(((FieldInfo)member).FieldType);
            }
            if (member is PropertyInfo)
            {
                return Instance(((PropertyInfo)member).PropertyType);
            }
            if (member is EventInfo)
            {
                return new PyTypeInfo(((EventInfo)member).EventHandlerType, ToText(), KindOfType.DotNetEvent, member);
            }
            // A method keeps its owner's type and the member itself, which call help reads; a
            // missing name or any other kind of member gives null.
            return member is MethodInfo ? new PyTypeInfo(owner.DotNetType, ToText(), KindOfType.DotNetMethod, member) : null;
        }
    }
}
