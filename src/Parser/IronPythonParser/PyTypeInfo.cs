/*
 * Immutable description of what a Python expression resolves to: a .NET type, an example text, a
 * kind and optionally a reflection member. The two shorter constructors chain to the full one,
 * setting the kind to Unknown and the member to null where they are not given.
 */
using System;
using System.Reflection;

namespace Editor.Parser.IronPythonParser
{
    public class PyTypeInfo
    {
        private readonly Type _dotNetType;
        private readonly string _exampleText;
        private readonly KindOfType _kindOfType;
        /// <summary>
        /// Optional reflection member; null when built through either shorter constructor.
        /// </summary>
        private  readonly MemberInfo _memberInfo;

        public PyTypeInfo(Type dotNetType, string exampleText)
            :this(dotNetType,exampleText,KindOfType.Unknown,null)
        {
        }

        public PyTypeInfo(Type dotNetType, String exampleText, KindOfType kindOfType)
            : this(dotNetType, exampleText, kindOfType, null)
        {
        }

        public PyTypeInfo(Type dotNetType, String exampleText, KindOfType kindOfType , MemberInfo memberInfo )
        {
            this._dotNetType = dotNetType;
            this._exampleText = exampleText;
            this._kindOfType = kindOfType;
            this._memberInfo = memberInfo;
        }

        internal Type DotNetType { get { return _dotNetType; } }
        internal string ExampleText { get { return _exampleText; } }
        internal KindOfType KindOfType { get { return _kindOfType; } }
        internal MemberInfo MemberInfo { get { return _memberInfo; } }

        public override string ToString()
        {
            string kind =  _kindOfType.ToString();
            string type = _dotNetType != null ? _dotNetType.FullName : "null";
            // Debug text listing the kind, the type's full name (or "null" when there is no type),
            // the example text and the member.
            return "PyTypeInfo{" + kind  + ", " + type + ", \"" + _exampleText + ", " + MemberInfo + "\"}";
        }
    }
}
