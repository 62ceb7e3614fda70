namespace Elvizo.ESD.CM
{
    /// <summary>
    /// The button the user closed a <see cref="MessageBox"/> with.
    /// </summary>
    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
