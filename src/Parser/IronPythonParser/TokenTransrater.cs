using System;
using Editor.Parser.IronPythonParser.yyParser;

namespace Editor.Parser.IronPythonParser
{
    /// <summary>
    /// Feeds the token list to the yy parser through yyInput. White space is removed before
    /// parsing, so the parser never sees it.
    /// </summary>
    public class TokenTransrater : yyInput
    {
        PyTokenCollection _tokens;

        public TokenTransrater(String str)
        {
            PyLexer lexer = new PyLexer();
            _tokens = lexer.Lex(str);
            _tokens = _tokens.CreateWithoutWhiteSpace();
        }
            //
            //Position of the token...
            int Position = -1;

            //
            //Advance to the next input.
            //Return false if the current input is last.
            public Boolean advance () {
                // Returns false once the last token has been consumed and leaves Position where it
                // was.
                if ( _tokens.Count <= Position + 1 ) {
                    return false;
                }
                Position ++;
                return ( true );
            }
            /// <summary>
            /// Maps each token type to the number the parser uses for it. The numbers must match
            /// the parser's token constants; several token types share one number, e.g. every
            /// numeric form gives 257 and every string form gives 269.
            /// </summary>
            public int token () {
                switch ( _tokens [ Position ].Type ) {
                    case TokenType.identifier: return ( 258 );
                    case TokenType.floatnumber1: return ( 257 );
                    case TokenType.floatnumber2: return ( 257 );
                    case TokenType.floatnumber3: return ( 257 );
                    case TokenType.octinteger: return ( 257 );
                    case TokenType.hexinteger: return ( 257 );
                    case TokenType.integer: return ( 257 );
                    case TokenType.longstring1: return ( 269 );
                    case TokenType.longstring2: return ( 269 );
                    case TokenType.longstring3: return ( 269 );
                    case TokenType.longstring4: return ( 269 );
                    case TokenType.longstring5: return ( 269 );
                    case TokenType.longstring6: return ( 269 );
                    case TokenType.powerEqual: return ( 299 );
                    case TokenType.rightShiftEqual: return ( 300 );
                    case TokenType.leftShiftEqual: return ( 301 );
                    case TokenType.dot3: return ( 302 );
                    case TokenType.power: return ( 268 );
                    case TokenType.slash2: return ( 297 );
                    case TokenType.leftShift: return ( 266 );
                    case TokenType.rightShift: return ( 267 );
                    case TokenType.notEqual2: return ( 279 );
                    case TokenType.graterEqual: return ( 277 );
                    case TokenType.lessEqual: return ( 278 );
                    case TokenType.equal2: return ( 276 );
                    case TokenType.notEqual: return ( 280 );
                    case TokenType.plusEqual: return ( 303 );
                    case TokenType.minusEqual: return ( 304 );
                    case TokenType.asteriskEqua: return ( 305 );
                    case TokenType.slashEqual: return ( 306 );
                    case TokenType.percentEqual: return ( 307 );
                    case TokenType.ampersandEqual: return ( 308 );
                    case TokenType.caretEqual: return ( 309 );
                    case TokenType.verticalBarEqual: return ( 310 );
                    case TokenType.shortstring1: return ( 269 );
                    case TokenType.shortstring2: return ( 269 );
                    case TokenType.shortstring3: return ( 269 );
                    case TokenType.shortstring4: return ( 269 );
                    case TokenType.parenOpen: return ( 264 );
                    case TokenType.parenClose: return ( 265 );
                    case TokenType.braceOpen: return ( 295 );
                    case TokenType.braceClose: return ( 296 );
                    case TokenType.bracketOpen: return ( 292 );
                    case TokenType.bracketClose: return ( 293 );
                    case TokenType.comma: return ( 288 );
                    case TokenType.backApostrophe: return ( 311 );
                    case TokenType.colon: return ( 286 );
                    case TokenType.dot: return ( 270 );
                    case TokenType.asterisk: return ( 261 );
                    case TokenType.equal: return ( 289 );
                    case TokenType.dash: return ( 260 );
                    case TokenType.plus: return ( 259 );
                    case TokenType.tilde: return ( 263 );
                    case TokenType.slash: return ( 262 );
                    case TokenType.percent: return ( 298 );
                    case TokenType.ampersand: return ( 271 );
                    case TokenType.caret: return ( 272 );
                    case TokenType.verticalBar: return ( 273 );
                    case TokenType.lessThan: return ( 274 );
                    case TokenType.graterThan: return ( 275 );
                    case TokenType.atSign: return ( 312 );
                    case TokenType.reserved_and: return ( 284 );
                    case TokenType.reserved_as: return ( 313 );
                    case TokenType.reserved_assert: return ( 314 );
                    case TokenType.reserved_break: return ( 315 );
                    case TokenType.reserved_class: return ( 316 );
                    case TokenType.reserved_continue: return ( 317 );
                    case TokenType.reserved_def: return ( 318 );
                    case TokenType.reserved_del: return ( 319 );
                    case TokenType.reserved_elif: return ( 320 );
                    case TokenType.reserved_else: return ( 291 );
                    case TokenType.reserved_except: return ( 321 );
                    case TokenType.reserved_exec: return ( 322 );
                    case TokenType.reserved_finally: return ( 323 );
                    case TokenType.reserved_for: return ( 294 );
                    case TokenType.reserved_from: return ( 324 );
                    case TokenType.reserved_global: return ( 325 );
                    case TokenType.reserved_if: return ( 290 );
                    case TokenType.reserved_import: return ( 326 );
                    case TokenType.reserved_in: return ( 283 );
                    case TokenType.reserved_is: return ( 281 );
                    case TokenType.reserved_lambda: return ( 287 );
                    case TokenType.reserved_not: return ( 282 );
                    case TokenType.reserved_or: return ( 285 );
                    case TokenType.reserved_pass: return ( 327 );
                    case TokenType.reserved_print: return ( 328 );
                    case TokenType.reserved_raise: return ( 329 );
                    case TokenType.reserved_return: return ( 330 );
                    case TokenType.reserved_try: return ( 331 );
                    case TokenType.reserved_while: return ( 332 );
                    case TokenType.reserved_with: return ( 333 );
                    case TokenType.reserved_yield: return ( 334 );
                    // Any other type falls back to its first character's code, so single-character
                    // tokens without a case here pass through as characters.
                    default: return ( _tokens [ Position ].Text[0] );
                }
            }
            /// <summary>
            /// Hands the whole token to the parser as its semantic value.
            /// </summary>
            public Object value ()
            {
                return ( _tokens [ Position ] );
            }
        }
}
