/*
 * Describes a lexical piece by its text and that text's length.
 */
namespace Editor.DefaultParser
{
    interface ILexical
    {
        int Length { get; }
        string Text { get; }
    }
}
