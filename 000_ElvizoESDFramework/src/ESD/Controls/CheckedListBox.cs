namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's list of check boxes.
    /// </summary>
    public class CheckedListBox : System.Windows.Forms.CheckedListBox
    {
    }
}
