/*
 * Feeds the parser with tokens. The constructor lexes the whole string once and removes whitespace
 * tokens; the parser then calls advance to step onto the next token, token for its numeric code
 * and value for the token itself. Position starts at -1, so advance must succeed before token or
 * value are called. token converts each lexer token type to the parser's constants, some of them
 * written as literal numbers, and otherwise falls back to the character code of the token's first
 * character.
 */
using System;
using Editor.Parser.IronPythonParser.yyParser;
using static Editor.Parser.IronPythonParser.PyParser;

namespace Editor.Parser.IronPythonParser
{
    public class TokenTransrater : yyInput
    {
        /// <summary>
        /// Whitespace-free tokens, fixed once the constructor has run.
        /// </summary>
        PyTokenCollection _tokens;

        public TokenTransrater(String str)
        {
            // A new lexer for each instance; the whole string is tokenized up front.
            PyLexer lexer = new PyLexer();
            _tokens = lexer.Lex(str);
            // The parser never sees whitespace, and Position indexes only the tokens left.
            _tokens = _tokens.CreateWithoutWhiteSpace();
        }
            //
            //Position of the token...
            int Position = -1;

            //
            //Advance to the next input.
            //Return false if the current input is last.
            public Boolean advance () {
                // With Count tokens, the valid positions are 0 to Count-1. E.g. with 3 tokens
                // advance succeeds three times (Position 0, 1, 2), and the fourth call returns
                // false and leaves Position at 2. Empty input returns false on the first call.
                if ( _tokens.Count <= Position + 1 ) {
                    return false;
                }
                Position ++;
                return ( true );
            }
            /// <summary>
            /// Maps each token type to the number the parser uses for it. The numbers must match
            /// the parser's token constants; several token types share one number, e.g. every
            /// numeric form gives NUMBER and every string form gives STRING.
            /// </summary>
            public int token () {
                // Reads the current token; before the first successful advance Position is -1 and
                // the list indexer throws.
                switch ( _tokens [ Position ].Type ) {
                    case TokenType.identifier: return ( NAME );
                    case TokenType.floatnumber1: return ( NUMBER );
                    case TokenType.floatnumber2: return ( NUMBER );
                    case TokenType.floatnumber3: return ( NUMBER );
                    case TokenType.octinteger: return ( NUMBER );
                    case TokenType.hexinteger: return ( NUMBER );
                    case TokenType.integer: return ( NUMBER );
                    case TokenType.longstring1: return ( STRING );
                    case TokenType.longstring2: return ( STRING );
                    case TokenType.longstring3: return ( STRING );
                    case TokenType.longstring4: return ( STRING );
                    case TokenType.longstring5: return ( STRING );
                    case TokenType.longstring6: return ( STRING );
                    // Token types without a named constant get literal numbers here; these must
                    // stay in step with the parser's token numbering.
                    case TokenType.powerEqual: return ( 299 );
                    case TokenType.rightShiftEqual: return ( 300 );
                    case TokenType.leftShiftEqual: return ( 301 );
                    case TokenType.dot3: return ( 302 );
                    case TokenType.power: return ( POWER );
                    case TokenType.slash2: return ( DOUBLESLASH );
                    case TokenType.leftShift: return ( LEFTSHIFT );
                    case TokenType.rightShift: return ( RIGHTSHIFT );
                    case TokenType.notEqual2: return ( NOTEQUAL2 );
                    case TokenType.graterEqual: return ( GREATEREQUAL );
                    case TokenType.lessEqual: return ( LESSEQUAL );
                    case TokenType.equal2: return ( EQEQUAL );
                    case TokenType.notEqual: return ( NOTEQUAL );
                    case TokenType.plusEqual: return ( 303 );
                    case TokenType.minusEqual: return ( 304 );
                    case TokenType.asteriskEqua: return ( 305 );
                    case TokenType.slashEqual: return ( 306 );
                    case TokenType.percentEqual: return ( 307 );
                    case TokenType.ampersandEqual: return ( 308 );
                    case TokenType.caretEqual: return ( 309 );
                    case TokenType.verticalBarEqual: return ( 310 );
                    case TokenType.shortstring1: return ( STRING );
                    case TokenType.shortstring2: return ( STRING );
                    case TokenType.shortstring3: return ( STRING );
                    case TokenType.shortstring4: return ( STRING );
                    case TokenType.parenOpen: return ( LPAR );
                    case TokenType.parenClose: return ( RPAR );
                    case TokenType.braceOpen: return ( LBRACE );
                    case TokenType.braceClose: return ( RBRACE );
                    case TokenType.bracketOpen: return ( LSQB );
                    case TokenType.bracketClose: return ( RSQB );
                    case TokenType.comma: return ( COMMA );
                    case TokenType.backApostrophe: return ( BACKQUOTE );
                    case TokenType.colon: return ( COLON );
                    case TokenType.dot: return ( DOT );
                    case TokenType.asterisk: return ( STAR );
                    case TokenType.equal: return ( EQUAL );
                    case TokenType.dash: return ( MINUS );
                    case TokenType.plus: return ( PLUS );
                    case TokenType.tilde: return ( TILDE );
                    case TokenType.slash: return ( SLASH );
                    case TokenType.percent: return ( PERCENT );
                    case TokenType.ampersand: return ( AMPER );
                    case TokenType.caret: return ( CIRCUMFLEX );
                    case TokenType.verticalBar: return ( VBAR );
                    case TokenType.lessThan: return ( LESS );
                    case TokenType.graterThan: return ( GREATER );
                    case TokenType.atSign: return ( 312 );
                    case TokenType.reserved_and: return ( AND );
                    case TokenType.reserved_as: return ( 313 );
                    case TokenType.reserved_assert: return ( 314 );
                    case TokenType.reserved_break: return ( 315 );
                    case TokenType.reserved_class: return ( 316 );
                    case TokenType.reserved_continue: return ( 317 );
                    case TokenType.reserved_def: return ( 318 );
                    case TokenType.reserved_del: return ( 319 );
                    case TokenType.reserved_elif: return ( 320 );
                    case TokenType.reserved_else: return ( ELSE );
                    case TokenType.reserved_except: return ( 321 );
                    case TokenType.reserved_exec: return ( 322 );
                    case TokenType.reserved_finally: return ( 323 );
                    case TokenType.reserved_for: return ( FOR );
                    case TokenType.reserved_from: return ( 324 );
                    case TokenType.reserved_global: return ( 325 );
                    case TokenType.reserved_if: return ( IF );
                    case TokenType.reserved_import: return ( 326 );
                    case TokenType.reserved_in: return ( IN );
                    case TokenType.reserved_is: return ( IS );
                    case TokenType.reserved_lambda: return ( LAMBDA );
                    case TokenType.reserved_not: return ( NOT );
                    case TokenType.reserved_or: return ( OR );
                    case TokenType.reserved_pass: return ( 327 );
                    case TokenType.reserved_print: return ( 328 );
                    case TokenType.reserved_raise: return ( 329 );
                    case TokenType.reserved_return: return ( 330 );
                    case TokenType.reserved_try: return ( 331 );
                    case TokenType.reserved_while: return ( 332 );
                    case TokenType.reserved_with: return ( 333 );
                    case TokenType.reserved_yield: return ( 334 );
                    // Any other type returns the code of its text's first character, e.g. a token
                    // whose text is ";" gives 59. A token with empty text would make Text[0]
                    // throw.
                    default: return ( _tokens [ Position ].Text[0] );
                }
            }
            /// <summary>
            /// The semantic value handed to the parser is the PyToken itself, so rules can read its
            /// text and type.
            /// </summary>
            public Object value ()
            {
                return ( _tokens [ Position ] );
            }
        }
}
