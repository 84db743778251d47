/*
 * Receives text that is to be written out.
 */
namespace Editor
{
    public interface ITextOutout
    {
        void OutputText( string text);
    }
}
