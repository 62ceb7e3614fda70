// Stand-in for Infragistics.Win.UltraWinScrollBar.ScrollBarLook: how a control's scroll bars look.
namespace Infragistics.Win.UltraWinScrollBar
{
    /// <summary>
    /// The look of a control's scroll bars; kept only, the controls use the system scroll bars.
    /// </summary>
    public class ScrollBarLook
    {
        public Appearance Appearance { get; set; } = new Appearance();
    }
}
