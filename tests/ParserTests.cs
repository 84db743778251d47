/*
 * Tests the lexer, the token numbering and the parser from text, then type lookup and ParseResult
 * against a live engine. Parse feeds text through TokenTransrater straight into PyParser; Engine
 * runs setup commands with output going to an OutputTextBox; Lex lists token types without
 * whitespace. IntelisenceTests reuse Engine.
 */
using System.Linq;
using Editor;
using Editor.Parser.IronPythonParser;
using Editor.Parser.IronPythonParser.yyParser;
using Xunit;

public class ParserTests
{
    static PyExpression Parse(string text)
    {
        // Each case here parses a single item or a list node, so the result casts to PyExpression.
        return (PyExpression)new PyParser().yyparse(new TokenTransrater(text));
    }

    internal static IronPythonEngine Engine(params string[] commands)
    {
        IronPythonEngine engine = new IronPythonEngine();
        engine.SetTextOutput(new OutputTextBox());
        foreach (string command in commands)
        {
            engine.Execute(command);
        }
        return engine;
    }

    static string Lex(string text)
    {
        return string.Join(" ", new PyLexer().Lex(text).CreateWithoutWhiteSpace().Select(t => t.Type));
    }

    [Fact]
    public void LexerTakesTheLongestOperatorAndTellsKeywordsFromNames()
    {
        // The longest operator wins, so "**=" is one token and "..." is dot3, not three dots.
        Assert.Equal("powerEqual power asterisk dot3 dot", Lex("**= ** * ... ."));
        // Keywords match whole words only: "lambdas" and "notice" are identifiers.
        Assert.Equal("reserved_lambda identifier reserved_not identifier", Lex("lambda lambdas not notice"));
    }

    [Fact]
    public void LexerReadsNumberAndStringFormsAndLeavesAnOpenStringToTheEnd()
    {
        Assert.Equal("integer octinteger hexinteger floatnumber1 floatnumber2 floatnumber3", Lex("10 017 0xFFL 1.5 1e-3 2.5j"));
        Assert.Equal("shortstring1 shortstring2 longstring1 longstring2", Lex(@"u'a\'' r""b"" '''c'd''' """"""e"""""""));
        // An unclosed string runs to the end of the text, swallowing ", c)".
        Assert.Equal("identifier parenOpen shortstring4", Lex("f(\"ab, c)"));
        Assert.Equal("longstring3", Lex("'''x'"));
    }

    [Fact]
    public void TokensCoverTheText()
    {
        const string text = "x = f(a,\tb) # note\n$ 'open";
        PyTokenCollection tokens = new PyLexer().Lex(text);
        // Whitespace, the comment, the unknown "$" and the open string all keep their text, so the
        // tokens rejoin to the exact input.
        Assert.Equal(text, tokens.GetOriginalText());
        Assert.Equal(TokenType.unknown, tokens.GetTokenAt(text.IndexOf('$')).Type);
    }

    [Fact]
    public void TokenTransraterGivesTheParserNumbers()
    {
        TokenTransrater input = new TokenTransrater("f(a) + 1.5 'x' not in");
        var codes = new System.Collections.Generic.List<int>();
        while (input.advance())
        {
            codes.Add(input.token());
        }
        // These match PyParser's codes: 258 NAME, 264 LPAR, 265 RPAR, 259 PLUS, 257 NUMBER, 269
        // STRING, 282 NOT, 283 IN.
        Assert.Equal(new[] { 258, 264, 258, 265, 259, 257, 269, 282, 283 }, codes);
    }

    [Theory]
    [InlineData("a or b and not c", "OrTest")]
    [InlineData("a is not b", "IsNot")]
    [InlineData("a not in b < c", "LessThan")]
    [InlineData("a | b ^ c & d", "BitOR")]
    [InlineData("a << b + c * d // e", "LeftShift")]
    [InlineData("-a ** ~b", "Minus")]
    [InlineData("a if b else c", "Trinomial")]
    [InlineData("lambda x, (y, z), w=1, *a, **k: x", "Lambda")]
    [InlineData("lambda: 0", "Lambda")]
    [InlineData("'a' \"b\"", "Text")]
    [InlineData("(a, b,)", "ParenthForm")]
    [InlineData("(x for x, y in z if x for w in x)", "Generator")]
    [InlineData("[x for x in 1, 2 if x]", "List")]
    [InlineData("[]", "List")]
    [InlineData("{1: 2, 'k': [3],}", "Dictionary")]
    [InlineData("`a, b`", "StringConversion")]
    [InlineData("a.b.c", "identifier")]
    [InlineData("a[1, 2]", "Subscription")]
    [InlineData("a[1:2, ::3]", "Slicing")]
    [InlineData("f(1, k=2, *a, j=3, **kw)", "Call")]
    [InlineData("f(x for x in y)", "Call")]
    [InlineData("a, b", "ExpressionList")]
    public void GrammarGivesEachFormItsNode(string text, string kind)
    {
        // Only the root kind is checked: "a or b and not c" is OrTest because "or" has the lowest
        // level, and a list comprehension is still List.
        Assert.Equal(kind, Parse(text).Kind.ToString());
    }

    [Fact]
    public void OperatorsBindByPrecedenceFromTheLeft()
    {
        PyExpression sum = Parse("a - b - c * d");
        Assert.Equal(ExpressionType.Sub, sum.Kind);
        Assert.Equal(ExpressionType.Sub, ((PyExpression)sum.Items[0]).Kind);
        Assert.Equal(ExpressionType.Mult, ((PyExpression)sum.Items[1]).Kind);
        // ToText joins the tokens without whitespace.
        Assert.Equal("a-b-c*d", sum.ToText());
    }

    [Theory]
    [InlineData("a +")]
    [InlineData("a b")]
    [InlineData("f(k=1, 2)")]
    [InlineData("f(**k, a)")]
    [InlineData("f(x for x in y, 1)")]
    [InlineData("f(a.b=1)")]
    [InlineData("lambda *a, b: 0")]
    [InlineData("a[]")]
    [InlineData("(a")]
    [InlineData("a $")]
    public void MalformedInputThrowsTheParsersException(string text)
    {
        // For "(a", Expect(RPAR) hits the end of input; for "a b" and "a $" a token is left over
        // after a complete expression.
        Assert.Throws<yyException>(() => Parse(text));
    }

    [Fact]
    public void TypesComeFromTheScopeAndReflection()
    {
        IronPythonEngine engine = Engine("import System", "s = 'abc'", "class A: pass");
        Assert.Equal(KindOfType.PythonClass, Parse("A").GetTypeInfo(engine).KindOfType);
        // A name the scope does not hold gives Unknown instead of an exception.
        Assert.Equal(KindOfType.Unknown, Parse("nothing.here").GetTypeInfo(engine).KindOfType);
        Assert.Equal(typeof(System.Math), Parse("System.Math").GetTypeInfo(engine).DotNetType);
        Assert.Equal(KindOfType.DotNetNamaSpace, Parse("System.Collections").GetTypeInfo(engine).KindOfType);
        Assert.Equal(typeof(double), Parse("System.Math.PI").GetTypeInfo(engine).DotNetType);
        Assert.Equal(typeof(int), Parse("s.Length").GetTypeInfo(engine).DotNetType);
        // Indexing a str gives char, and calls give their return type.
        Assert.Equal(typeof(char), Parse("s[0]").GetTypeInfo(engine).DotNetType);
        Assert.Equal(typeof(string[]), Parse("s.Split(',')").GetTypeInfo(engine).DotNetType);
        Assert.Equal(typeof(System.Text.StringBuilder), Parse("System.Text.StringBuilder()").GetTypeInfo(engine).DotNetType);
        Assert.Equal(typeof(double), Parse("(1.5)").GetTypeInfo(engine).DotNetType);
        PyTypeInfo method = Parse("System.Math.Max").GetTypeInfo(engine);
        Assert.Equal(KindOfType.DotNetMethod, method.KindOfType);
        Assert.Equal("Max", method.MemberInfo.Name);
    }

    [Fact]
    public void ParseResultFindsTheWordTheExpressionAndTheCallee()
    {
        IronPythonEngine engine = Engine("import System");
        PythonParser parser = new PythonParser(engine);
        ParseResult result = (ParseResult)parser.Parse("x = f(a, b).c.wo + 1", 16, null);
        Assert.True(result.IsShowIntelisence());
        // Cursor 16 sits right after "wo", so the word is "wo" and the expression is what precedes
        // the last dot, shown without whitespace.
        Assert.Equal("wo", result.GetWord());
        Assert.Equal("f(a,b).c", result.Expression.ToText());
        // 18 is the word's start 14 plus the length 4 of "word", the new cursor after the replaced
        // word.
        Assert.Equal(18, result.Replace("word"));
        Assert.Equal("x = f(a, b).c.word + 1", result.Text);
        Assert.Equal("", parser.Parse("System.Math.", 12, null).GetWord());
        Assert.False(parser.Parse("print (", 7, null).IsShowHelp);
        Assert.False(parser.Parse("x = .", 5, null).IsShowIntelisence());
        const string call = "System.Math.Max(1, [System.Math.Sqrt(2)], ";
        result = (ParseResult)parser.Parse(call, call.Length, null);
        Assert.True(result.IsShowHelp);
        // The inner Sqrt call is closed, so the callee is the outer Max whose argument list is
        // still open.
        Assert.Equal("System.Math.Max", result.Callee.ToText());
    }
}
