/*
 * Checks the completion list and call help through the popups a ConsoleForm owns, then
 * IntelisenceDictionary directly on parse results from an engine prepared with commands. List and
 * Help pick the popup windows among the form's OwnedForms and expect exactly one of each.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Editor;
using Editor.Parser.IronPythonParser;
using Xunit;

public class IntelisenceTests
{
    static ListBox List(ConsoleForm form)
    {
        // The list box is taken as the window's first control.
        return (ListBox)form.OwnedForms.OfType<IntelisenceWindow>().Single().Controls[0];
    }

    static HelpWindow Help(ConsoleForm form)
    {
        return form.OwnedForms.OfType<HelpWindow>().Single();
    }

    [Fact]
    public void TabCompletesTheSelectedName()
    {
        using (ConsoleForm form = ConsoleTests.Open())
        {
            ConsoleTests.Run(form, "import System");
            ConsoleTests.Type(form, "System.Math.Sq");
            Assert.True(List(form).Visible);
            // The word "Sq" before the cursor selects the matching "Sqrt"; Tab then puts the whole
            // name in place of the word.
            Assert.Equal("Sqrt", List(form).SelectedItem);
            ConsoleTests.Press(form, Keys.Tab);
            Assert.Equal("System.Math.Sqrt", form.Input.Text);
            Assert.False(List(form).Visible);
        }
    }

    [Fact]
    public void CallHelpShowsSignatureAndSummaryAndFollowsTheForm()
    {
        using (ConsoleForm form = ConsoleTests.Open())
        {
            ConsoleTests.Run(form, "import System");
            ConsoleTests.Type(form, "System.Math.Sqrt(");
            Assert.True(Help(form).Visible);
            // The help text is the signature, then the summary on an indented second line.
            Assert.Equal("Double Sqrt(Double d)\r\n    Returns the square root of a specified number.", Help(form).Controls[0].Text);
            Point before = Help(form).Location;
            // Moving the form by (30, 20) and pumping messages must move the help window by the
            // same offset.
            form.Location = new Point(form.Location.X + 30, form.Location.Y + 20);
            Application.DoEvents();
            Assert.Equal(new Point(before.X + 30, before.Y + 20), Help(form).Location);
            ConsoleTests.Type(form, "System.Math.Sqrt(2)");
            // Once the call is closed the help is hidden.
            Assert.False(Help(form).Visible);
        }
    }

    [Fact]
    public void KeysMoveTheShownListAndRecallHistoryWhenItIsHidden()
    {
        using (ConsoleForm form = ConsoleTests.Open())
        {
            ConsoleTests.Run(form, "import System");
            ConsoleTests.Type(form, "System.Math.");
            ConsoleTests.Press(form, Keys.Down);
            ConsoleTests.Press(form, Keys.Down);
            ConsoleTests.Press(form, Keys.Up);
            // One net step down lands on index 1, and the input text is untouched because the keys
            // went to the list.
            Assert.Equal(1, List(form).SelectedIndex);
            Assert.Equal("System.Math.", form.Input.Text);
            ConsoleTests.Press(form, Keys.Escape);
            Assert.False(List(form).Visible);
            ConsoleTests.Press(form, Keys.Up);
            // With the list hidden, Up falls through to the command history.
            Assert.Equal("import System", form.Input.Text);
        }
    }

    [Fact]
    public void DictionaryNamesWhatEachKindOfValueOffers()
    {
        IronPythonEngine engine = ParserTests.Engine("import System", "import math", "s = 'abc'");
        PythonParser parser = new PythonParser(engine);
        IntelisenceDictionary dictionary = new IntelisenceDictionary(engine);
        string[] names = dictionary.GetChild(parser.Parse("System.", 7, null));
        Assert.Contains("Math", names);
        Assert.Contains("Collections", names);
        // Names come back sorted ordinally with no duplicates.
        Assert.Equal(names.Distinct().OrderBy(n => n, System.StringComparer.Ordinal), names);
        names = dictionary.GetChild(parser.Parse("System.Environment.", 19, null));
        Assert.Contains("SpecialFolder", names);
        Assert.Contains("MachineName", names);
        // Properties are listed by name, not by accessor method.
        Assert.DoesNotContain("get_MachineName", names);
        names = dictionary.GetChild(parser.Parse("s.", 2, null));
        Assert.Contains("Length", names);
        // A string value offers instance members such as Length but not the static Format.
        Assert.DoesNotContain("Format", names);
        Assert.Contains("sqrt", dictionary.GetChild(parser.Parse("math.", 5, null)));
    }

    [Fact]
    public void HelpListsOverloadsOfGenericTypesAndConstructors()
    {
        IronPythonEngine engine = ParserTests.Engine("import System", "from System.Collections.Generic import List", "l = List[str]()");
        PythonParser parser = new PythonParser(engine);
        IntelisenceDictionary dictionary = new IntelisenceDictionary(engine);
        HelpContentCollection helps = dictionary.GetHelp(parser.Parse("l.Add(", 6, null));
        // The generic argument str shows in the signature as String.
        Assert.Equal("Void Add(String item)", helps.Single().Signature);
        helps = dictionary.GetHelp(parser.Parse("System.Text.StringBuilder(", 26, null));
        // A call on a type lists its constructors, without a return type.
        Assert.Contains(helps, h => h.Signature == "StringBuilder(Int32 capacity)");
        Assert.Contains(helps, h => h.Summary.StartsWith("Initializes a new instance"));
        helps = dictionary.GetHelp(parser.Parse("System.Array.IndexOf(", 21, null));
        // A generic method keeps its type parameter, T[], in the signature.
        Assert.Contains(helps, h => h.Signature == "Int32 IndexOf(T[] array, T value)" && h.Summary.StartsWith("Searches for"));
    }
}
