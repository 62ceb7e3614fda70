namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's label.
    /// </summary>
    public class Label : System.Windows.Forms.Label
    {
    }
}
