using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// Edits a date with its time of day. A grid column edits with it when it is the column's editor.
    /// </summary>
    public class DateTimeEditor : DateTimePicker
    {
        public DateTimeEditor()
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            Format = DateTimePickerFormat.Custom;
            CustomFormat = format.ShortDatePattern + " " + format.LongTimePattern;
        }
    }
}
