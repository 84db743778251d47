/*
 * Looks up child names and help content for a parse result.
 */
namespace Editor
{
    public interface IIntelisenceDictionary
    {
        string[] GetChild(IParseResult result);
        HelpContentCollection GetHelp(IParseResult result);
    }
}
