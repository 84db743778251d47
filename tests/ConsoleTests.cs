/*
 * Drives a shown ConsoleForm as a user would: Type replaces the input text, Press raises KeyDown
 * on the input box and Run types a command, then presses Escape and Enter. IntelisenceTests reuse
 * Open, Type and Run. The assembly attribute makes all test classes run one after another, and
 * each test disposes its form through using.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Editor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConsoleTests
{
    internal static ConsoleForm Open()
    {
        ConsoleForm form = new ConsoleForm();
        form.Show();
        return form;
    }

    internal static void Type(ConsoleForm form, string text)
    {
        form.Input.Text = "";
        form.Input.AppendText(text);
    }

    internal static void Press(ConsoleForm form, Keys key)
    {
        // OnKeyDown is protected, so reflection calls it on the input box to raise its KeyDown
        // handlers without a real keystroke or focus.
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Input, new object[] { new KeyEventArgs(key) });
    }

    internal static void Run(ConsoleForm form, string command)
    {
        Type(form, command);
        // Escape first hides any completion list the typed text opened, so Enter runs the command
        // instead of taking the selected name.
        Press(form, Keys.Escape);
        Press(form, Keys.Enter);
    }

    [Fact]
    public void EnterRunsTheCommandInOneScopeAndShowsOutputAndErrors()
    {
        using (ConsoleForm form = Open())
        {
            Run(form, "x = 6");
            Run(form, "x * 7");
            Run(form, "1/0");
            Run(form, "for i in range(2): print(i + x)");
            Assert.Equal("", form.Input.Text);
            Assert.Contains("42\r\n", form.Output.Text);
            Assert.Contains("ZeroDivisionError", form.Output.Text);
            // Output lines end with \r\n; 6 then 7 come from the loop adding x from the earlier
            // command.
            Assert.Contains("6\r\n7\r\n", form.Output.Text);
        }
    }

    [Fact]
    public void UpAndDownRecallTheCommandHistory()
    {
        using (ConsoleForm form = Open())
        {
            Run(form, "a = 1");
            Run(form, "b = 2");
            Press(form, Keys.Up);
            Assert.Equal("b = 2", form.Input.Text);
            // From "a = 1", a third Up stays on the oldest entry, and later the second Down stays
            // on the newest.
            Press(form, Keys.Up);
            Press(form, Keys.Up);
            Assert.Equal("a = 1", form.Input.Text);
            Press(form, Keys.Down);
            Assert.Equal("b = 2", form.Input.Text);
            Press(form, Keys.Down);
            Assert.Equal("b = 2", form.Input.Text);
        }
    }

    [Fact]
    public void HistoryStopsAtItsEndsAndIsEmptyAtFirst()
    {
        CommandListHistory history = new CommandListHistory();
        Assert.Equal("", history.GetEndIterator().GetValue());
        history.Add("old");
        history.Add("new");
        CommandListHistoryIterator iterator = history.GetEndIterator();
        // Asserts that Increment on the end iterator reaches the newest entry and two Decrements
        // end on "old", the oldest.
        iterator.Increment();
        Assert.Equal("new", iterator.GetValue());
        iterator.Decrement();
        iterator.Decrement();
        Assert.Equal("old", iterator.GetValue());
    }

    [Fact]
    public void SimpleTypeNameDropsNamespaceAndArity()
    {
        Assert.Equal("List", TypeNameService.ToSimpleTypeName("System.Collections.Generic.List`1"));
        Assert.Equal("String", TypeNameService.ToSimpleTypeName("System.String"));
    }
}
