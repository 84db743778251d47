/*
 * Turns text into Python tokens with one regex of alternatives anchored by \G at the current
 * position, so each match starts where the last one ended. Lex names each token after the first
 * group that matched. Operators map through the Operators table, and an identifier that has a
 * reserved_ TokenType becomes that keyword. The order of the alternatives settles ties: strings
 * are tried before identifiers and numbers, and the catch-all unknown group comes last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static Editor.Parser.IronPythonParser.TokenType;

namespace Editor.Parser.IronPythonParser
{
    /// <summary>
    /// Splits text into Python 2 tokens that sit back to back and cover it. White space and comments
    /// are whiteSpece; long strings are longstring1 (''') and 2 ("""), or 3 and 4 when left open;
    /// short strings are shortstring1 (') and 2 ("), or 3 and 4 when left open. An open string runs
    /// to the end of the text. A character that starts no token is one unknown token.
    /// </summary>
    class PyLexer
    {
        /// <summary>
        /// The regex tries longer keys first, so "**=" is not split into "**" and "=".
        /// </summary>
        static readonly Dictionary<string, TokenType> Operators = new Dictionary<string, TokenType>
        {
            { "**=", powerEqual }, { ">>=", rightShiftEqual }, { "<<=", leftShiftEqual }, { "...", dot3 },
            { "**", power }, { "//", slash2 }, { "<<", leftShift }, { ">>", rightShift }, { "<>", notEqual2 },
            { ">=", graterEqual }, { "<=", lessEqual }, { "==", equal2 }, { "!=", notEqual }, { "+=", plusEqual },
            { "-=", minusEqual }, { "*=", asteriskEqua }, { "/=", slashEqual }, { "%=", percentEqual },
            { "&=", ampersandEqual }, { "^=", caretEqual }, { "|=", verticalBarEqual },
            { "(", parenOpen }, { ")", parenClose }, { "{", braceOpen }, { "}", braceClose }, { "[", bracketOpen },
            { "]", bracketClose }, { ",", comma }, { "`", backApostrophe }, { ":", colon }, { ".", dot },
            { "*", asterisk }, { "=", equal }, { "-", dash }, { "+", plus }, { "~", tilde }, { "/", slash },
            { "%", percent }, { "&", ampersand }, { "^", caret }, { "|", verticalBar }, { "<", lessThan },
            { ">", graterThan }, { "@", atSign },
        };

        /// <summary>
        /// An optional u or b and then an optional r, so ur'x' or br'x' lexes as one string; a bare
        /// b or u with no quote falls through to identifier.
        /// </summary>
        const string Prefix = "[uUbB]?[rR]?";
        /// <summary>
        /// A decimal point with digits on at least one side, such as .5 or 5.; a lone dot is not a
        /// number.
        /// </summary>
        const string Point = @"(?:\d*\.\d+|\d+\.)";

        static readonly Regex Pattern = new Regex(@"\G(?:" + string.Join("|",
            @"(?<whiteSpece>(?:\s|\\\r?\n|#[^\r\n]*)+)",
            "(?<longstring1>" + Prefix + @"'''(?:\\[\s\S]|[^\\])*?''')",
            "(?<longstring2>" + Prefix + @"""""""(?:\\[\s\S]|[^\\])*?"""""")",
            "(?<longstring3>" + Prefix + @"'''[\s\S]*)",
            "(?<longstring4>" + Prefix + @"""""""[\s\S]*)",
            "(?<shortstring1>" + Prefix + @"'(?:\\[\s\S]|[^\\'\r\n])*')",
            "(?<shortstring2>" + Prefix + @"""(?:\\[\s\S]|[^\\""\r\n])*"")",
            "(?<shortstring3>" + Prefix + @"'[\s\S]*)",
            "(?<shortstring4>" + Prefix + @"""[\s\S]*)",
            @"(?<identifier>[A-Za-z_]\w*)",
            @"(?<floatnumber3>(?:" + Point + @"|\d+)(?:[eE][+-]?\d+)?[jJ])",
            @"(?<floatnumber2>(?:" + Point + @"|\d+)[eE][+-]?\d+)",
            "(?<floatnumber1>" + Point + ")",
            @"(?<hexinteger>0[xX][\da-fA-F]+[lL]?)",
            @"(?<octinteger>0[oO]?[0-7]+[lL]?)",
            @"(?<integer>\d+[lL]?)",
            "(?<op>" + string.Join("|", Operators.Keys.OrderByDescending(k => k.Length).Select(Regex.Escape)) + ")",
            @"(?<unknown>[\s\S])") + ")", RegexOptions.ExplicitCapture);

        /// <summary>
        /// The group names in the order of the pattern, without the whole-match group "0";
        /// Names.First then picks the alternative that matched.
        /// </summary>
        static readonly string[] Names = Pattern.GetGroupNames().Where(n => n != "0").ToArray();

        internal PyTokenCollection Lex(string text)
        {
            PyTokenCollection tokens = new PyTokenCollection();
            for (int i = 0; i < text.Length; )
            {
                Match match = Pattern.Match(text, i);
                // The unknown group takes any character, so every position gives a match.
                string name = Names.First(n => match.Groups[n].Success);
                TokenType type;
                if (name == "op")
                {
                    type = Operators[match.Value];
                }
                else if (!(name == "identifier" && Enum.TryParse("reserved_" + match.Value, out type)))
                {
                    type = (TokenType)Enum.Parse(typeof(TokenType), name);
                }
                tokens.Add(new PyToken(match.Value, type));
                // Every alternative consumes at least one character, so the loop moves forward
                // each time.
                i += match.Length;
            }
            return tokens;
        }
    }
}
