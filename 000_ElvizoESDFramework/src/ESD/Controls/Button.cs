using Infragistics.Win.Misc;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's push button, with an image and hot tracking through its appearance.
    /// </summary>
    public class Button : UltraButton
    {
    }
}
