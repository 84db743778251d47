/*
 * Token list that works on the joined text of its tokens. It finds the token that covers a
 * character offset, copies itself without whitespace tokens, joins the tokens' original text,
 * totals their length, and takes the leading tokens whose original text starts a given string.
 * Offsets and lengths are measured with each token's Text, while joining and prefix matching use
 * ToOriginalText, so if a token's two texts differ the two kinds of result do not line up.
 */
using System.Collections.Generic;
using System.Text;

namespace Editor.Parser.IronPythonParser
{
    class PyTokenCollection : List<PyToken>
    {
        /// <summary>
        /// Same lookup, throwing away the offset inside the token.
        /// </summary>
        internal PyToken GetTokenAt ( int index )
        {
            int subIndex;
            return GetTokenAt ( index, out subIndex );
        }
        /// <summary>
        /// Keeps the running start offset of each token and returns the token whose span start
        /// &lt;= index &lt; start + length, along with index minus start. E.g. tokens "ab","cd":
        /// index 3 gives "cd" with indexInToken 1. A negative or too large index gives null and 0,
        /// and a token with empty text is never returned.
        /// </summary>
        internal PyToken GetTokenAt ( int index , out int indexInToken )
        {
            int length = 0;
            foreach ( PyToken token in this )
            {
                if ( length <= index && index < length + token.Text.Length )
                {
                    indexInToken = index - length;
                    return token;
                }
                length += token.Text.Length;
            }
            indexInToken = 0;
            return null;
        }
        /// <summary>
        /// Builds a new collection in the same order, sharing the token objects; this collection is
        /// left as it was.
        /// </summary>
        internal PyTokenCollection CreateWithoutWhiteSpace ()
        {
            PyTokenCollection tokens = new PyTokenCollection ();
            foreach ( PyToken token in this )
            {
                if ( token.Type != TokenType.whiteSpece )
                {
                    tokens.Add(token);
                }
            }
            return tokens;
        }
        internal string GetOriginalText ()
        {
            StringBuilder text = new StringBuilder ();
            foreach ( PyToken token in this )
            {
                text.Append ( token.ToOriginalText () );
            }
            return text.ToString ();
        }
        /// <summary>
        /// Sum of the Text lengths, the same measure GetTokenAt uses for offsets.
        /// </summary>
        internal int GetLength ()
        {
            int length = 0;
            foreach ( PyToken token in this )
            {
                length += token.Text.Length;
            }
            return length;
        }
        /// <summary>
        /// Returns the longest run of leading tokens whose joined original text is a prefix of
        /// text, stopping at the first token that breaks it. E.g. tokens "a", ".", "b" with text
        /// "a.c" give "a" and ".". An empty collection gives an empty result.
        /// </summary>
        internal PyTokenCollection GetSubTokens ( string text )
        {
            PyTokenCollection tokens = new PyTokenCollection ();
            string joinedText = "";
            for ( int i = 0; i < this.Count; i ++ )
            {
                joinedText += this [ i ].ToOriginalText ();
                if (text.StartsWith(joinedText))
                {
                    tokens.Add ( this [ i ] );
                }
                else
                {
                    break;
                }
            }
            return tokens;
        }
    }
}
