namespace Elvizo.ESD.CM
{
    /// <summary>
    /// The icon a <see cref="MessageBox"/> shows.
    /// </summary>
    public enum MessageIcon
    {
        None,
        Information,
        Question,
        Warning,
        Exclamation,
        Error,
        Stop
    }
}
