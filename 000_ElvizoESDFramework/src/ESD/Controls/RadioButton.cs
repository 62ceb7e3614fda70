namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's radio button.
    /// </summary>
    public class RadioButton : System.Windows.Forms.RadioButton
    {
    }
}
