/*
 * Contract for an engine that executes text and takes a text output target.
 */
namespace Editor
{
    public interface IEngine
    {
        void Execute(string text);
        void SetTextOutput(ITextOutout textOutput);
    }
}
