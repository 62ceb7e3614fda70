using System;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// The buttons a <see cref="CommonEditorDialog"/> shows. Several names stand for the same
    /// button, as the callers spell them.
    /// </summary>
    [Flags]
    public enum EditorButtons
    {
        OK = 1,
        Ok = OK,
        OkOnly = OK,
        OKButton = OK,
        Cancel = 2,
        CancelButton = Cancel,
        Help = 4,
        HelpButton = Help,
        Apply = 8,
        Close = 16,
        CloseButton = Close,
        Yes = 32,
        No = 64,
        Retry = 128,
        OKCancel = OK | Cancel,
        ButtonsCancelAndOK = OKCancel,
        OKCancelHelp = OK | Cancel | Help
    }

    /// <summary>
    /// One button of a <see cref="CommonEditorDialog"/>, e.g. the one Enter or Escape presses.
    /// </summary>
    public enum EditorButton
    {
        OK,
        Cancel
    }
}
