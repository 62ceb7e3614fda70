using System.Windows.Forms;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// Decides how a formatted sample lines up: numbers to the right, dates and times to the left,
    /// mirrored where the user reads right to left.
    /// </summary>
    public class HorizontalAlignAdjustmentImpl
    {
        public HorizontalAlignment GetAlignment(DataTypeFormatEditorMode mode, RightToLeft rightToLeft)
        {
            bool number = mode == DataTypeFormatEditorMode.Integer || mode == DataTypeFormatEditorMode.Long
                          || mode == DataTypeFormatEditorMode.Float || mode == DataTypeFormatEditorMode.Double
                          || mode == DataTypeFormatEditorMode.BigDecimal;
            bool mirrored = rightToLeft == RightToLeft.Yes;
            return number != mirrored ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }
    }
}
