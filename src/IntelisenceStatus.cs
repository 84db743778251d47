namespace Editor
{
    /// <summary>
    /// What the editor tells the completion window: show or hide it, move the selection up or down,
    /// or take the selected item.
    /// </summary>
    public enum IntelisenceStatus
    {
        Show,
        Hide,
        Up,
        Down,
        Select
    }
}
