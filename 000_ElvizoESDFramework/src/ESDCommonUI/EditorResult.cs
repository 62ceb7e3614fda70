namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// The button of a <see cref="CommonEditorDialog"/> the user clicked.
    /// </summary>
    public enum EditorResult
    {
        OK,
        Cancel,
        Apply,
        Close,
        Yes,
        No,
        Retry
    }
}
