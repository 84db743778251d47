/*
 * Result of parsing at the cursor: whether to show help or completion, the current word, and
 * replacing it.
 */
namespace Editor
{
    public interface IParseResult
    {
        bool IsShowHelp { get; }
        bool IsShowIntelisence();
        string GetWord();
        string Text { get; }
        int Replace(string selectedItem);
    }
}
