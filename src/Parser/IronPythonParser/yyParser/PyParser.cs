/*
 * Turns the tokens of a yyInput into a tree of PyExpression nodes by recursive descent over Python
 * 2's expression grammar. yyparse copies every token code and PyToken into two parallel lists, and
 * all parse methods then share one cursor, _pos, each consuming what its rule matches and leaving
 * _pos on the next token. Node takes the tokens from a start index up to _pos, so each node is
 * built only after its children are parsed. Binary climbs the levels of Binaries down to Unary and
 * Primary, and Atom, Display, Iteration, Subscript and Arguments handle the bracketed forms. Any
 * mismatch throws yyException.
 */
using System;
using System.Collections.Generic;
using Editor.Parser.IronPythonParser.yyParser;
using static Editor.Parser.IronPythonParser.ExpressionType;

namespace Editor.Parser.IronPythonParser.yyParser
{
    /// <summary>
    /// The parser's own exception: the tokens do not form an expression.
    /// </summary>
    class yyException : Exception
    {
        internal yyException(string message) : base(message) { }
    }
}

namespace Editor.Parser.IronPythonParser
{
    /// <summary>
    /// A hand-written parser for Python 2's expression grammar over a yyInput, with
    /// TokenTransrater's token numbers; it builds PyExpression nodes.
    /// </summary>
    class PyParser
    {
        /// <summary>
        /// Codes as the input's token() reports them; the parser tests read f(a) + 1.5 as 258 264
        /// 258 265 259 257, that is NAME LPAR NAME RPAR PLUS NUMBER.
        /// </summary>
        internal const int NUMBER = 257, NAME = 258, PLUS = 259, MINUS = 260, STAR = 261, SLASH = 262, TILDE = 263,
            LPAR = 264, RPAR = 265, LEFTSHIFT = 266, RIGHTSHIFT = 267, POWER = 268, STRING = 269, DOT = 270,
            AMPER = 271, CIRCUMFLEX = 272, VBAR = 273, LESS = 274, GREATER = 275, EQEQUAL = 276,
            GREATEREQUAL = 277, LESSEQUAL = 278, NOTEQUAL2 = 279, NOTEQUAL = 280, IS = 281, NOT = 282, IN = 283,
            AND = 284, OR = 285, COLON = 286, LAMBDA = 287, COMMA = 288, EQUAL = 289, IF = 290, ELSE = 291,
            LSQB = 292, RSQB = 293, FOR = 294, LBRACE = 295, RBRACE = 296, DOUBLESLASH = 297, PERCENT = 298,
            BACKQUOTE = 311;

        /// <summary>
        /// Binary operators and their levels, lowest first: level 2 is "not", 3 the comparisons.
        /// </summary>
        static readonly Dictionary<int, (int Level, ExpressionType Kind)> Binaries = new Dictionary<int, (int, ExpressionType)>
        {
            // Binary(level) takes its operands from Binary(level + 1), so a higher number binds
            // tighter: in a - b * c, STAR at 9 groups b * c before MINUS at 8 sees it. No entry
            // has level 2, and two codes share NotEqual. The two-token operators "not in" and "is
            // not" are absent; Binary finds them by looking ahead.
            [OR] = (0, OrTest), [AND] = (1, AndTest), [LESS] = (3, LessThan), [GREATER] = (3, GraterThan),
            [EQEQUAL] = (3, Equal), [GREATEREQUAL] = (3, GraterEqual), [LESSEQUAL] = (3, LessEqual),
            [NOTEQUAL2] = (3, NotEqual), [NOTEQUAL] = (3, NotEqual), [IS] = (3, Is), [IN] = (3, In),
            [VBAR] = (4, BitOR), [CIRCUMFLEX] = (5, BitXOR), [AMPER] = (6, BitAnd), [LEFTSHIFT] = (7, LeftShift),
            [RIGHTSHIFT] = (7, RightShift), [PLUS] = (8, Add), [MINUS] = (8, Sub), [STAR] = (9, Mult),
            [SLASH] = (9, Div), [DOUBLESLASH] = (9, FloorDiv), [PERCENT] = (9, Modulo),
        };
        /// <summary>
        /// Binary(10) falls through to Unary, so this must stay one above the highest level in
        /// Binaries.
        /// </summary>
        const int Levels = 10;

        /// <summary>
        /// Unary plus is an Add with one operand.
        /// </summary>
        static readonly Dictionary<int, ExpressionType> Unaries =
            new Dictionary<int, ExpressionType> { [MINUS] = Minus, [PLUS] = Add, [TILDE] = BitWiseInvert };

        /// <summary>
        /// Codes that can begin an item; Sequence reads past a comma only when one of these
        /// follows, so a comma before a closing bracket, a colon or the end counts as trailing.
        /// </summary>
        static readonly HashSet<int> Starts =
            new HashSet<int> { NAME, NUMBER, STRING, LPAR, LSQB, LBRACE, BACKQUOTE, MINUS, PLUS, TILDE, NOT, LAMBDA };

        /// <summary>
        /// Index i of _codes and of _tokens describes the same input token. _pos is the index of
        /// the next unread token, shared by every parse method, and Node slices _tokens from a
        /// start up to it.
        /// </summary>
        List<int> _codes;
        List<PyToken> _tokens;
        int _pos;

        /// <summary>
        /// Parses the whole input as an expression list; throws yyException where it is not one.
        /// </summary>
        internal IPyExpression yyparse(yyInput input)
        {
            // Resetting here lets one PyParser parse several inputs one after another.
            _codes = new List<int>();
            _tokens = new List<PyToken>();
            _pos = 0;
            // All tokens are read up front so Peek can look two places ahead and Node can take any
            // range of them.
            while (input.advance())
            {
                _codes.Add(input.token());
                _tokens.Add((PyToken)input.value());
            }
            // The start is read before Expression() runs, because C# evaluates arguments left to
            // right; the same holds wherever _pos is passed beside a parsing call.
            IPyExpression expression = Sequence(_pos, Expression(), () => Expression(), ExpressionList);
            // A complete expression followed by more tokens, as in "a b", is still an error.
            if (_pos < _codes.Count) throw Error();
            return expression;
        }

        int Peek(int ahead = 0)
        {
            // Past the end this gives -1, which is no token code, so Accept fails there and
            // Binaries and Unaries find nothing.
            return _pos + ahead < _codes.Count ? _codes[_pos + ahead] : -1;
        }

        bool Accept(int code)
        {
            if (Peek() != code) return false;
            _pos++;
            return true;
        }

        void Expect(int code)
        {
            if (!Accept(code)) throw Error();
        }

        yyException Error()
        {
            // The message names the token at _pos.
            return new yyException(_pos < _tokens.Count ? "syntax error at '" + _tokens[_pos].Text + "'" : "unexpected end of input");
        }

        PyExpression Node(Enum kind, int start, params IPyExpression[] items)
        {
            // The node holds the tokens from start up to but not including _pos, so it must be
            // made after its last token is consumed; children passed as arguments are parsed
            // before the range is taken.
            return new PyExpression(kind, _tokens.GetRange(start, _pos - start), items);
        }

        /// <summary>
        /// first ("," item)* [","]; one item without a comma stands alone.
        /// </summary>
        IPyExpression Sequence(int start, IPyExpression first, Func<IPyExpression> item, ExpressionType kind)
        {
            List<IPyExpression> items = new List<IPyExpression> { first };
            while (Accept(COMMA) && Starts.Contains(Peek())) items.Add(item());
            // A node is made when there are two or more items or the last consumed token is a
            // trailing comma, so "a," gives a one-item list; otherwise the first item comes back
            // unwrapped.
            return _codes[_pos - 1] == COMMA || items.Count > 1 ? Node(kind, start, items.ToArray()) : first;
        }

        /// <summary>
        /// A conditional expression or a lambda; an old one (in list comprehensions) has no conditional.
        /// </summary>
        IPyExpression Expression(bool old = false)
        {
            int start = _pos;
            if (Accept(LAMBDA))
            {
                IPyExpression parameters = Parameters();
                Expect(COLON);
                // The body keeps the same old flag, so a lambda inside a comprehension's if clause
                // cannot take a conditional either.
                return Node(Lambda, start, parameters, Expression(old));
            }
            IPyExpression test = Binary(0);
            // In old mode an "if" is left for Iteration to read as the next clause, so in [x for x
            // in y if c] the "if c" is not swallowed by the source.
            if (old || !Accept(IF)) return test;
            IPyExpression condition = Binary(0);
            Expect(ELSE);
            // Items are value, condition and alternative in that order; the alternative recurses
            // through Expression, so a if b else c if d else e nests to the right.
            return Node(Trinomial, start, test, condition, Expression());
        }

        /// <summary>
        /// Parameters with or without a default, then "*" name, then "**" name.
        /// </summary>
        IPyExpression Parameters()
        {
            // stage is 0 while plain parameters are allowed, 1 after *name and 2 after **name, and
            // it only rises, so "lambda *a, b: 0" fails.
            int start = _pos, stage = 0;
            List<IPyExpression> items = new List<IPyExpression>();
            // The loop stops at the colon, so "lambda: 0" yields an empty ParameterList, and a
            // trailing comma right before the colon is allowed.
            while (Peek() != COLON)
            {
                int itemStart = _pos;
                if (Accept(STAR) || Accept(POWER))
                {
                    bool two = _codes[itemStart] == POWER;
                    // "*" is refused once stage is 1 or more and "**" once it is 2, so *a, **k
                    // passes while **k, *a and *a, *b fail.
                    if (stage >= (two ? 2 : 1)) throw Error();
                    stage = two ? 2 : 1;
                    items.Add(Node(two ? ParamAster2 : ParamAster, itemStart, Name()));
                }
                else
                {
                    if (stage > 0) throw Error();
                    IPyExpression parameter = Parameter();
                    // A default makes a ParamEqual of the parameter and a full expression, read
                    // before the node spans it.
                    items.Add(Accept(EQUAL) ? Node(ParamEqual, itemStart, parameter, Expression()) : parameter);
                }
                if (!Accept(COMMA)) break;
            }
            return Node(ParameterList, start, items.ToArray());
        }

        IPyExpression Parameter()
        {
            int start = _pos;
            // A parenthesised sublist such as (y, z) recurses, so sublists may nest; it needs at
            // least one item and may end with a comma.
            if (!Accept(LPAR)) return Name();
            List<IPyExpression> items = new List<IPyExpression>();
            do items.Add(Parameter()); while (Accept(COMMA) && Peek() != RPAR);
            Expect(RPAR);
            return Node(SubList, start, items.ToArray());
        }

        IPyExpression Name()
        {
            int start = _pos;
            Expect(NAME);
            // A bare name is an identifier node with no items; Arguments relies on that to tell a
            // keyword name from an attribute path.
            return Node(PrimaryType.identifier, start);
        }

        IPyExpression Binary(int level)
        {
            if (level == Levels) return Unary();
            int start = _pos;
            // A prefix "not" recurses at its own level, so "not not a" gives two NotTest nodes and
            // "not a < b" negates the whole comparison.
            if (level == 2 && Accept(NOT)) return Node(NotTest, start, Binary(2));
            IPyExpression left = Binary(level + 1);
            while (true)
            {
                (int Level, ExpressionType Kind) op;
                // The two-token operators are found first by looking one token ahead; a lone "is"
                // then falls through to Binaries as Is, while a lone "not" matches nothing here
                // and ends the level.
                if (level == 3 && Peek() == NOT && Peek(1) == IN) op = (3, NotIn);
                else if (level == 3 && Peek() == IS && Peek(1) == NOT) op = (3, IsNot);
                else if (!Binaries.TryGetValue(Peek(), out op) || op.Level != level) return left;
                // Skips both tokens of "not in" and "is not".
                _pos += op.Kind == NotIn || op.Kind == IsNot ? 2 : 1;
                // start stays at the first operand, so each new node spans the whole chain and
                // wraps the previous one: a - b - c becomes Sub(Sub(a, b), c).
                left = Node(op.Kind, start, left, Binary(level + 1));
            }
        }

        IPyExpression Unary()
        {
            int start = _pos;
            ExpressionType kind;
            // Accept(Peek()) only consumes the operator it just found; the operand is another
            // Unary, so - - a and -~b stack.
            if (Unaries.TryGetValue(Peek(), out kind) && Accept(Peek())) return Node(kind, start, Unary());
            IPyExpression primary = Primary();
            // The left side of ** is a Primary and the right a Unary: -a ** ~b becomes
            // Minus(Power(a, BitWiseInvert(b))) and a ** b ** c groups to the right.
            return Accept(POWER) ? Node(Power, start, primary, Unary()) : primary;
        }

        /// <summary>
        /// An atom and its trailers; an attribute reference is an identifier node holding its owner
        /// and its name.
        /// </summary>
        IPyExpression Primary()
        {
            int start = _pos;
            IPyExpression primary = Atom();
            while (true)
            {
                // Every trailer reuses start, so a.b.c gives identifier(identifier(a, b), c) with
                // each node spanning from a; the Call node is made after Arguments has consumed
                // the closing parenthesis.
                if (Accept(DOT)) primary = Node(PrimaryType.identifier, start, primary, Name());
                else if (Accept(LPAR)) primary = Node(Call, start, primary, Arguments());
                else if (Accept(LSQB)) primary = Subscript(start, primary);
                else return primary;
            }
        }

        IPyExpression Atom()
        {
            int start = _pos, code = Peek();
            if (code == NAME) return Name();
            // The token is consumed before the switch, so each case starts just past it.
            _pos++;
            switch (code)
            {
                case NUMBER:
                    return Node(PrimaryType.Terminal, start);
                case STRING:
                    // Adjacent string literals merge into one Text node, as in 'a' "b".
                    while (Accept(STRING)) { }
                    return Node(PrimaryType.Text, start);
                case LPAR:
                    // Parentheses give ParenthForm, or Generator with a for clause; brackets use
                    // List in both cases and differ only in the clause kinds ListFor and ListIf.
                    return Display(start, RPAR, ParenthForm, Generator, GeneratorFor, GeneratorIf);
                case LSQB:
                    return Display(start, RSQB, List, List, ListFor, ListIf);
                case LBRACE:
                    List<IPyExpression> pairs = new List<IPyExpression>();
                    // Both {} and a trailing comma are accepted; each KeyDatum spans from its key
                    // to the end of its value.
                    while (Peek() != RBRACE)
                    {
                        int pairStart = _pos;
                        IPyExpression key = Expression();
                        Expect(COLON);
                        pairs.Add(Node(KeyDatum, pairStart, key, Expression()));
                        if (!Accept(COMMA)) break;
                    }
                    Expect(RBRACE);
                    return Node(Dictionary, start, pairs.ToArray());
                case BACKQUOTE:
                    // Backquotes wrap an expression list, so `a, b` holds an ExpressionList.
                    IPyExpression converted = Sequence(_pos, Expression(), () => Expression(), ExpressionList);
                    Expect(BACKQUOTE);
                    return Node(StringConversion, start, converted);
            }
            throw Error();
        }

        /// <summary>
        /// After "(" or "[": nothing, an expression list, or an expression and its "for" clause.
        /// </summary>
        IPyExpression Display(int start, int close, ExpressionType kind, ExpressionType comprehension, ExpressionType forKind, ExpressionType ifKind)
        {
            List<IPyExpression> items = new List<IPyExpression>();
            // Empty brackets give a node with no items.
            if (Peek() != close)
            {
                int itemsStart = _pos;
                IPyExpression first = Expression();
                // A "for" right after the first expression makes a comprehension of that
                // expression and its clause chain; a "for" after a comma list is left for
                // Expect(close) to reject.
                if (Peek() == FOR)
                {
                    kind = comprehension;
                    items.Add(first);
                    items.Add(Iteration(forKind, ifKind));
                }
                else items.Add(Sequence(itemsStart, first, () => Expression(), ExpressionList));
            }
            Expect(close);
            return Node(kind, start, items.ToArray());
        }

        /// <summary>
        /// "for" target_list "in" source, or "if" old_expression, each followed by more of them.
        /// </summary>
        IPyExpression Iteration(ExpressionType forKind, ExpressionType ifKind)
        {
            int start = _pos;
            List<IPyExpression> items = new List<IPyExpression>();
            bool isFor = Accept(FOR);
            if (isFor)
            {
                // Targets are Primary expressions, so x, y as well as a.b or a[0] can be targets;
                // the start is read before the first Primary.
                items.Add(Sequence(_pos, Primary(), Primary, TargetList));
                Expect(IN);
                // A list comprehension's source is an old expression list, so [x for x in 1, 2 if
                // x] iterates over 1, 2; a generator's source is one Binary(0), without comma or
                // conditional.
                items.Add(forKind == ListFor ? Sequence(_pos, Expression(true), () => Expression(true), ExpressionList) : Binary(0));
            }
            else
            {
                Expect(IF);
                items.Add(Expression(true));
            }
            // Further clauses nest as the last item, so "for x, y in z if x for w in x" becomes
            // GeneratorFor(targets, z, GeneratorIf(x, GeneratorFor(w, x))).
            if (Peek() == FOR || Peek() == IF) items.Add(Iteration(forKind, ifKind));
            return Node(isFor ? forKind : ifKind, start, items.ToArray());
        }

        /// <summary>
        /// After "[": a subscription, or a slicing when an item holds a colon.
        /// </summary>
        IPyExpression Subscript(int start, IPyExpression primary)
        {
            int listStart = _pos;
            // slice turns true once any item holds a colon, and comma once any comma is consumed,
            // a trailing one included.
            bool slice = false, comma = false;
            List<IPyExpression> items = new List<IPyExpression>();
            do
            {
                int itemStart = _pos;
                IPyExpression item = Bound();
                // Bounds may be empty: in a[::3] the first two bounds are Empty nodes and the
                // SliceItem holds three items; with a single colon it holds two.
                if (Accept(COLON))
                {
                    slice = true;
                    List<IPyExpression> bounds = new List<IPyExpression> { item, Bound() };
                    if (Accept(COLON)) bounds.Add(Bound());
                    item = Node(SliceItem, itemStart, bounds.ToArray());
                }
                else if (item.ToText() == "") throw Error();
                items.Add(item);
            } while (Accept(COMMA) && (comma = true) && Peek() != RSQB);
            // a[1:2, ::3] wraps its two SliceItems in a SliceItemList, a[1] keeps its one item and
            // a[1,] makes a one-item ExpressionList, each index ending before ].
            IPyExpression index = comma ? Node(slice ? SliceItemList : ExpressionList, listStart, items.ToArray()) : items[0];
            Expect(RSQB);
            // Made after ] is consumed, so it spans from the primary's start to the bracket.
            return Node(slice ? Slicing : Subscription, start, primary, index);
        }

        IPyExpression Bound()
        {
            int code = Peek();
            // The Empty node is made at _pos without consuming anything, so it holds no tokens.
            return code == COLON || code == COMMA || code == RSQB ? Node(Empty, _pos) : Expression();
        }

        /// <summary>
        /// After "(": positional arguments, then keyword arguments and "*", then "**"; or one
        /// generator expression.
        /// </summary>
        IPyExpression Arguments()
        {
            // stage says what may still come: 0 positional, 1 after a keyword, 2 after *expr, 3
            // after **expr or a generator; keywordsStart and keywordsEnd bound the current run of
            // keywords.
            int start = _pos, stage = 0, keywordsStart = 0, keywordsEnd = 0;
            List<IPyExpression> items = new List<IPyExpression>(), keywords = new List<IPyExpression>();
            // Wraps the current keyword run in one KeywordArguments node from the first keyword to
            // the end of the last, leaving out the comma after it, which is why it is built
            // directly instead of through Node.
            Action flush = () =>
            {
                if (keywords.Count > 0) items.Add(new PyExpression(KeywordArguments, _tokens.GetRange(keywordsStart, keywordsEnd - keywordsStart), keywords.ToArray()));
                keywords.Clear();
            };
            while (Peek() != RPAR)
            {
                int itemStart = _pos;
                if (Accept(STAR) || Accept(POWER))
                {
                    bool two = _codes[itemStart] == POWER;
                    // "*" is refused once stage is 2 or more and "**" once it is 3; the keyword
                    // run before the star is flushed first so items stay in source order.
                    if (stage >= (two ? 3 : 2)) throw Error();
                    stage = two ? 3 : 2;
                    flush();
                    items.Add(Node(two ? AsterArg2 : AsterArg, itemStart, Expression()));
                }
                else
                {
                    // After ** or a generator no plain argument may follow: f(**k, a) fails here.
                    IPyExpression argument = stage < 3 ? Expression() : throw Error();
                    if (Accept(EQUAL))
                    {
                        PyExpression name = (PyExpression)argument;
                        // Only a bare name may take "=", so f(a.b=1) fails because a.b is an
                        // identifier node with items.
                        if (!name.Kind.Equals(PrimaryType.identifier) || name.Items.Length != 0) throw Error();
                        if (keywords.Count == 0) keywordsStart = itemStart;
                        keywords.Add(Node(KeywordItem, itemStart, argument, Expression()));
                        keywordsEnd = _pos;
                        // Max keeps stage 2 for a keyword after *a, so f(*a, j=3) passes but a
                        // positional after it does not.
                        stage = Math.Max(stage, 1);
                    }
                    else
                    {
                        // A positional needs stage 0 and a generator must come first: f(k=1, 2)
                        // fails on the stage and f(1, x for x in y) on the count.
                        if (stage > 0 || Peek() == FOR && items.Count > 0) throw Error();
                        // Stage 3 makes any following argument fail, as in f(x for x in y, 1).
                        if (Peek() == FOR) stage = 3;
                        items.Add(Peek() == FOR ? Node(Generator, itemStart, argument, Iteration(GeneratorFor, GeneratorIf)) : argument);
                    }
                }
                if (!Accept(COMMA)) break;
            }
            // For f(1, k=2, *a, j=3, **kw) the items end as 1, KeywordArguments(k=2), AsterArg(a),
            // KeywordArguments(j=3), AsterArg2(kw).
            flush();
            // Built before ) is taken, so its tokens end at the last argument while the enclosing
            // Call includes the parenthesis.
            PyExpression arguments = Node(CallArguments, start, items.ToArray());
            Expect(RPAR);
            return arguments;
        }
    }
}
