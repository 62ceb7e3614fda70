namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// An options editor a dialog can host: the control to show and the dialog's title.
    /// </summary>
    public interface IOptionControl
    {
    }
}
