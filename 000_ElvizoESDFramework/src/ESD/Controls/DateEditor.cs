using System.Windows.Forms;
using Infragistics.Win;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// Edits a date (no time of day). A grid column edits with it when it is the column's editor;
    /// <see cref="DataFilter"/> converts between the cell's value and the editor's DateTime.
    /// </summary>
    public class DateEditor : DateTimePicker
    {
        public DateEditor()
        {
            Format = DateTimePickerFormat.Short;
        }

        /// <summary>
        /// Converts the owner's values to and from the editor's DateTime.
        /// </summary>
        public IEditorDataFilter DataFilter { get; set; }
    }
}
