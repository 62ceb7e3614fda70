// Stand-in for Infragistics.Win.UltraWinGrid.ColumnChooserDialog: the dialog where the user picks which grid columns show.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Lists a band's columns (those not excluded from the chooser) with a check box each; unchecking hides the column.
    /// </summary>
    public class ColumnChooserDialog : Form
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        internal ColumnChooserDialog(UltraGridBand band)
        {
            Text = Resources.Customizer.GetCustomizedString("ColumnChooserDialogCaption", "Field Chooser");
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new Size(220, 300);
            Controls.Add(list);
            foreach (UltraGridColumn column in band.Columns)
            {
                if (column.ExcludeFromColumnChooser != ExcludeFromColumnChooser.True)
                {
                    list.Items.Add(new Choice(column), !column.Hidden);
                }
            }
            list.ItemCheck += (s, e) => ((Choice)list.Items[e.Index]).Column.Hidden = e.NewValue != CheckState.Checked;
        }

        /// <summary>
        /// Whether the dialog is disposed once closed; the grid disposes it either way.
        /// </summary>
        public DefaultableBoolean DisposeOnClose { get; set; }

        private class Choice
        {
            internal Choice(UltraGridColumn column)
            {
                Column = column;
            }

            internal UltraGridColumn Column { get; private set; }

            public override string ToString()
            {
                return Column.Header.Caption;
            }
        }
    }
}
