/*
 * Contract for a completion list window: a status change and a replaceable item list.
 */
namespace Editor
{
    public interface IIntelisenceWindow
    {
        void ChangeStatus(IntelisenceStatus status);
        void ChangeList(string [] list);
    }
}
