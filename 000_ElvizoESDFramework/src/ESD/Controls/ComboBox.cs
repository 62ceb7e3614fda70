using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's drop-down list of values, each shown with its own text.
    /// </summary>
    public class ComboBox : UltraComboEditor
    {
        /// <summary>
        /// Holds the look of the drop-down list (appearances, fit, tips) as the designers set it.
        /// </summary>
        private readonly UltraGrid dropDownLayout = new UltraGrid();

        /// <summary>
        /// The layout settings of the drop-down list.
        /// </summary>
        public UltraGridLayout DisplayLayout
        {
            get { return dropDownLayout.DisplayLayout; }
        }

        /// <summary>
        /// True to draw lines between the items of the drop-down list.
        /// </summary>
        public bool DisplayGridLines
        {
            get { return dropDownLayout.DisplayGridLines; }
            set { dropDownLayout.DisplayGridLines = value; }
        }

        /// <summary>
        /// Whether the user may type a value of their own or only pick one of the list.
        /// </summary>
        public new UltraComboStyle DropDownStyle
        {
            get { return base.DropDownStyle == Infragistics.Win.DropDownStyle.DropDownList ? UltraComboStyle.DropDownList : UltraComboStyle.DropDown; }
            set { base.DropDownStyle = value == UltraComboStyle.DropDownList ? Infragistics.Win.DropDownStyle.DropDownList : Infragistics.Win.DropDownStyle.DropDown; }
        }

        /// <summary>
        /// Adds a value shown as its own text.
        /// </summary>
        public void AddItem(object value)
        {
            Items.Add(value);
        }

        /// <summary>
        /// Adds a value shown as <paramref name="displayText"/>.
        /// </summary>
        public void AddItem(object value, string displayText)
        {
            Items.Add(value, displayText);
        }

        /// <summary>
        /// Removes every value.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dropDownLayout.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
