using System.Collections.Generic;
using System.Linq;
using Editor.Parser.IronPythonParser.yyParser;

namespace Editor.Parser.IronPythonParser
{
    /// <summary>
    /// Looks at the text before the cursor: completion after "expression." and in the word that
    /// follows it, help inside the open parentheses of a call. Types are kept by expression text
    /// until ResetStatus.
    /// </summary>
    class PythonParser : IPythonParser
    {
        private readonly INameResolve _resolver;
        private readonly Dictionary<string, PyTypeInfo> _cache = new Dictionary<string, PyTypeInfo>();

        internal PythonParser(INameResolve resolver)
        {
            _resolver = resolver;
        }

        public IParseResult Parse(string text, int index, IParseResult lastResult)
        {
            ParseResult result = new ParseResult(text);
            PyTokenCollection all = new PyLexer().Lex(text);
            int indexInToken;
            PyToken word = all.GetTokenAt(index - 1, out indexInToken);
            TextRange range = new TextRange { Start = index, End = index };
            if (word != null && (word.Type == TokenType.identifier || word.Type.ToString().StartsWith("reserved_")))
            {
                range.Start = index - indexInToken - 1;
                range.End = range.Start + word.Text.Length;
            }
            PyTokenCollection before = all.GetSubTokens(text.Substring(0, range.Start)).CreateWithoutWhiteSpace();
            if (before.Count > 0 && before[before.Count - 1].Type == TokenType.dot && (range.Length > 0 || word == before[before.Count - 1]))
            {
                result.Expression = Parse(all, before, before.Count - 1, out result.TypeInfo);
                result.WordRange = range;
            }
            PyTokenCollection tokens = all.GetSubTokens(text.Substring(0, index)).CreateWithoutWhiteSpace();
            int open = FindOpen(tokens, tokens.Count - 1);
            if (open >= 0 && tokens[open].Type == TokenType.parenOpen)
            {
                result.Callee = Parse(all, tokens, open, out result.CalleeInfo);
            }
            return result;
        }

        public void ResetStatus()
        {
            _cache.Clear();
        }

        /// <summary>
        /// The last bracket at or before tokens[from] that opens and is not closed there; -1 if none.
        /// </summary>
        private static int FindOpen(PyTokenCollection tokens, int from)
        {
            for (int depth = 0; from >= 0; from--)
            {
                depth += ")]}".Contains(tokens[from].Text) ? 1 : "([{".Contains(tokens[from].Text) ? -1 : 0;
                if (depth < 0)
                {
                    break;
                }
            }
            return from;
        }

        /// <summary>
        /// Parses the primary that ends before tokens[end], walking back over names, literals, dots
        /// and balanced brackets; null where there is none or it does not parse.
        /// </summary>
        private IPyExpression Parse(PyTokenCollection all, PyTokenCollection tokens, int end, out PyTypeInfo info)
        {
            info = null;
            int start = end - 1;
            while (start >= 0)
            {
                PyToken last = tokens[start];
                if (")]}".Contains(last.Text))
                {
                    start = FindOpen(tokens, start - 1);
                    // A call or a subscription follows a primary; a display stands alone.
                    if (start > 0 && last.Type != TokenType.braceClose && (IsAtom(tokens[start - 1]) || ")]}".Contains(tokens[start - 1].Text)))
                    {
                        start--;
                        continue;
                    }
                }
                else if (!IsAtom(last))
                {
                    start = -1;
                }
                if (start <= 0 || tokens[start - 1].Type != TokenType.dot)
                {
                    break;
                }
                start -= 2;
            }
            if (start < 0)
            {
                return null;
            }
            int first = all.IndexOf(tokens[start]);
            string text = string.Concat(all.GetRange(first, all.IndexOf(tokens[end - 1]) - first + 1).Select(t => t.ToOriginalText()));
            IPyExpression expression;
            try
            {
                expression = new PyParser().yyparse(new TokenTransrater(text));
            }
            catch (yyException)
            {
                return null;
            }
            if (!_cache.TryGetValue(expression.ToText(), out info))
            {
                info = _cache[expression.ToText()] = expression.GetTypeInfo(_resolver);
            }
            return expression;
        }

        private static bool IsAtom(PyToken token)
        {
            return token.Type > TokenType.whiteSpece && token.Type <= TokenType.integer;
        }
    }

    /// <summary>
    /// What the editor and the dictionary need: the expression before the dot and its type, the
    /// typed word's range, and the callee of the open call and its type.
    /// </summary>
    class ParseResult : IParseResult
    {
        internal IPyExpression Expression;
        internal PyTypeInfo TypeInfo;
        internal TextRange WordRange;
        internal IPyExpression Callee;
        internal PyTypeInfo CalleeInfo;

        internal ParseResult(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public bool IsShowHelp
        {
            get
            {
                return Callee != null && (CalleeInfo.KindOfType == KindOfType.DotNetClass || CalleeInfo.KindOfType == KindOfType.DotNetMethod);
            }
        }

        public bool IsShowIntelisence()
        {
            return Expression != null;
        }

        /// <summary>
        /// The word after the dot: "" right after it.
        /// </summary>
        public string GetWord()
        {
            return Text.Substring(WordRange.Start, WordRange.Length);
        }

        public int Replace(string selectedItem)
        {
            Text = Text.Substring(0, WordRange.Start) + selectedItem + Text.Substring(WordRange.End);
            WordRange.End = WordRange.Start + selectedItem.Length;
            return WordRange.End;
        }
    }
}
