/*
 * Wraps one text editor in a user control and exposes its text as FilterText, which reads and
 * writes the editor directly.
 */
namespace Elvizo.ESD.Common.Applications.Execution.History
{
    public partial class FilterTextControl : System.Windows.Forms.UserControl
    {
        public string FilterText{
            set{
                this.filterTextEditor.Text = value;
            }
            get{
                return this.filterTextEditor.Text;
            }
        }

        public FilterTextControl()
        {
            InitializeComponent();
        }
    }
}
