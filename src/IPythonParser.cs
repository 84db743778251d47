/*
 * Parses text at a cursor index, given the previous result, and can reset its state.
 */
namespace Editor
{
    public interface IPythonParser
    {
        IParseResult Parse(string text, int index, IParseResult lastResult);
        void ResetStatus();
    }
}
