/*
 * Looks up summary help text for methods in XML documentation files, cached per assembly. AddXml
 * loads a file into an XmlHelpCacheContent for an assembly, replacing any earlier one. GetHelp
 * finds the entry for the method's declaring assembly, builds the documentation member ID for the
 * method, selects that member's summary and rewrites type references to short names. An assembly
 * with no file, or a member with no summary, gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Editor
{
    class XmlHelpCache
    {
        /// <summary>
        /// One parsed documentation file per assembly.
        /// </summary>
        Dictionary<Assembly, XmlHelpCacheContent> _cache = new Dictionary<Assembly, XmlHelpCacheContent>();

        internal void AddXml(Assembly asm, string xmlFile)
        {
            XmlDocument xDoc = new XmlDocument();
            // With no resolver set, external entities and DTDs that the file refers to are not
            // fetched.
            xDoc.XmlResolver = null;
            xDoc.Load(xmlFile);
            XmlHelpCacheContent content = new XmlHelpCacheContent(xDoc);
            // The indexer replaces an existing entry for the same assembly instead of throwing.
            _cache[asm] = content;
        }

        internal string GetHelp(MethodBase method)
        {
            XmlHelpCacheContent content = null;
            // Keyed by the assembly of the method's declaring type, so an inherited method is
            // looked up in the file of the type that declares it.
            if (!_cache.TryGetValue(method.DeclaringType.Assembly , out content))
            {
                return "";
            }
            return content.GetHelp(method);
        }

        /// <summary>
        /// True once AddXml has run for the assembly.
        /// </summary>
        internal bool Contains(Assembly assembly)
        {
            XmlHelpCacheContent content;
            return _cache.TryGetValue(assembly, out content);
        }
    }

    /// <summary>
    /// Wraps one loaded documentation document and answers summary lookups against it.
    /// </summary>
    class XmlHelpCacheContent
    {
        private XmlDocument _xDoc = new XmlDocument();
        /// <summary>
        /// Both patterns replace a type reference in a summary with its short name: _selfClosingSeeRegex
        /// matches the self-closing form, _emptySeeRegex the form with an empty closing tag.
        /// </summary>
        Regex _selfClosingSeeRegex = new Regex("<see cref=\"T:(?<cls>[^\"]+)\" */>", RegexOptions.Compiled);
        Regex _emptySeeRegex = new Regex("<see cref=\"T:(?<cls>[^\"]+)\" *> *</see>", RegexOptions.Compiled);

        internal XmlHelpCacheContent(XmlDocument xDoc)
        {
            _xDoc = xDoc;
        }

        internal  string GetHelp(MethodBase method)
        {
            StringBuilder sb = new StringBuilder();
            // The key is matched against the name attribute of a member element.
            string fullName = CreateKey (method);
            // The XPath takes the summary of the member whose name equals the key, with the key
            // placed inside double quotes.
            XmlNode node = _xDoc.SelectSingleNode(string.Format("/doc/members/member[@name=\"{0}\"]/summary", fullName));
            if (node == null)
            {
                return "";
            }

            // InnerXml keeps child markup such as see elements for ReplaceXmlToText to rewrite;
            // leading and trailing whitespace is removed.
            string innerText = node.InnerXml.Trim();

            innerText = ReplaceXmlToText(innerText);

            // The result always ends with CRLF.
            sb.Append(innerText + "\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Replaces each matched see element, e.g. &lt;see cref="T:System.String"/&gt;, with the
        /// name ToSimpleTypeName makes from System.String. Each Replace changes every copy of that
        /// element at once.
        /// </summary>
        private string ReplaceXmlToText(string text)
        {
            if (_selfClosingSeeRegex.IsMatch(text))
            {
                foreach (Match m in _selfClosingSeeRegex.Matches(text))
                {
                    // Group 1 is the cls group, the only capture group in the pattern.
                    string  cls = m.Groups[1].Value;
                    cls = TypeNameService.ToSimpleTypeName(cls);
                    text = text.Replace(m.Value, cls);
                }
            }
            if (_emptySeeRegex.IsMatch(text))
            {
                foreach (Match m in _emptySeeRegex.Matches(text))
                {
                    string cls = m.Groups[1].Value;
                    cls = TypeNameService.ToSimpleTypeName(cls);
                    text = text.Replace(m.Value  ,cls);
                }
            }
            return text;
        }

        private string CreateKey(MethodBase method)
        {
            // No Arguments
            //　N:System.Web.UI.TemplatePartialCachingControl
            //　F:System.AppDomainManagerInitializationOptions.None

            // Event
            //　E:System.Web.UI.ScriptManager.Navigate

            // Property
            //　P:System.Web.UI.ContentPlaceHolder.DefaultContents
            //　P:System.Web.UI.Control.Site

            // Return Value
            //　M:System.Web.UI.Control.CreateControlCollection
            //　M:System.Web.UI.Control.FindControl(System.String)

            // Arguments
            //　M:System.Web.UI.Control.FindControl(System.String,System.Int32)
            //　M:System.Web.UI.ScriptManager.RegisterArrayDeclaration(System.Web.UI.Control,System.String,System.String)

            // Constructor
            //　M:System.Web.UI.TemplatePartialCachingControl.#ctor(System.Web.UI.Control,System.String,System.Collections.IDictionary,System.Type,System.String)

            // Generic Type
            //　T:System.Collections.Generic.List`1

            // Generic Method
            //　M:System.Array.BinarySearch``1(``0[],``0)


            // Operator
            //　M:System.Decimal.op_Increment(System.Decimal)
            //　M:System.Decimal.Floor(System.Decimal)
            StringBuilder sb = new StringBuilder();
            // Only method IDs are built, so every key starts with M:.
            sb.Append("M:");

            // A generic type is named by its definition, e.g. List`1, and a nested type after the
            // type that contains it, e.g. List`1.Enumerator.
            Type declaringType = method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericTypeDefinition() : method.DeclaringType;
            sb.Append(declaringType.FullName.Replace('+', '.'));
            sb.Append(".");
            // Constructors are named #ctor in documentation IDs, not by their reflection name.
            if (method.IsConstructor)
            {
                sb.Append("#ctor");
            }
            else
            {
                sb.Append(method.Name);
                if (method.IsGenericMethod)
                {
                    // The arity is the count of the method's generic arguments, so a closed
                    // generic method gives the same count as its definition.
                    sb.Append("``" + method.GetGenericArguments().Length);
                }
            }
            ParameterInfo[] ps = method.GetParameters();
            // A parameterless method gets no parentheses at all.
            if (ps.Length != 0)
            {
                sb.Append("(");
                for (int i = 0; i < ps.Length; i++)
                {
                    if (i != 0)
                    {
                        sb.Append(",");
                    }
                    // Parameter types are joined by commas with no spaces.
                    sb.Append(CreateGenericParameterKey(ps[i].ParameterType));
                }
                sb.Append(")");
            }
            return sb.ToString();
        }

        /// <summary>
        /// A generic parameter type becomes Name{`0,`1}, e.g. List`1 with one type argument gives
        /// System.Collections.Generic.List{`0}; a type parameter T becomes `0 (the type's) or ``0
        /// (the method's), T[] becomes ``0[] and ref T ``0@; a nested type keeps its container.
        /// </summary>
        private string CreateGenericParameterKey(System.Type type)
        {
            if (type.HasElementType)
            {
                // Arrays, by-ref and pointer types recurse on the element type, then add the
                // suffix the type's name carries beyond the element's name, with & turned into @.
                // E.g. Int32[] gives System.Int32 plus "[]".
                return CreateGenericParameterKey(type.GetElementType()) + type.Name.Substring(type.GetElementType().Name.Length).Replace('&', '@');
            }
            if (type.IsGenericParameter)
            {
                // The position counts from 0 within the declaring type or method.
                return (type.DeclaringMethod == null ? "`" : "``") + type.GenericParameterPosition;
            }
            // A type with no generic arguments becomes its full name with '+' replaced by '.'.
            Type[] genericParameters = type.GetGenericArguments();
            if (genericParameters.Length == 0)
            {
                return type.FullName.Replace('+', '.');
            }
            // Removes the backtick and arity, e.g. List`1 becomes List.
            Regex regex = new Regex("`.+");
            string fixedName = regex.Replace(type.Name, "");
            StringBuilder sb = new StringBuilder();
            sb.Append(type.Namespace);
            sb.Append(".");
            sb.Append(fixedName);
            sb.Append("{");
            for (int i = 0; i < genericParameters.Length; i ++ )
            {
                if (i != 0)
                {
                    sb.Append(",");
                }
                // Arguments are written by index only, `0, `1 and so on, whatever types they are
                // bound to.
                sb.Append("`" + i);
            }
            sb.Append("}");
            return sb.ToString();
        }
    }
}
