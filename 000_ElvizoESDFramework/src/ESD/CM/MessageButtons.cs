namespace Elvizo.ESD.CM
{
    /// <summary>
    /// The buttons a <see cref="MessageBox"/> offers.
    /// </summary>
    public enum MessageButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,

        /// <summary>
        /// Yes and No, shown with the warning icon whatever icon the caller asks for.
        /// </summary>
        YesNoWithWarningIcon
    }
}
