using System.Windows.Forms;
using Infragistics.Win;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// Edits a time of day with spin buttons. A grid column edits with it when it is the column's
    /// editor; <see cref="DataFilter"/> converts between the cell's value and the editor's DateTime.
    /// </summary>
    public class TimeEditor : DateTimePicker
    {
        public TimeEditor()
        {
            Format = DateTimePickerFormat.Time;
            ShowUpDown = true;
        }

        /// <summary>
        /// Converts the owner's values to and from the editor's DateTime.
        /// </summary>
        public IEditorDataFilter DataFilter { get; set; }
    }
}
