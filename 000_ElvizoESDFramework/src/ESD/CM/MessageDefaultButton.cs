namespace Elvizo.ESD.CM
{
    /// <summary>
    /// The button of a <see cref="MessageBox"/> that has the focus when it opens.
    /// </summary>
    public enum MessageDefaultButton
    {
        Button1,
        Button2
    }
}
