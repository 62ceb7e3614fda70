/*
 * A user control that shows one activity's name, start and finish times, state, return code and
 * comment as label pairs. Each string property reads and writes the Text of its value label
 * directly, with no conversion, so a caller fills the control by setting properties after
 * construction.
 */
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Execution.Properties;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Elvizo.ESD.Common.Applications.Execution;

namespace Elvizo.ESD.Common.Applications.Execution.Details
{
    public partial class ActivityStatusControl : UserControl
    {
        public ActivityStatusControl()
        {
            // Must run before any property is used, since every property dereferences a label that
            // InitializeComponent creates.
            InitializeComponent();
        }
        public string ActivityLabel
        {
            get { return activityNameText.Text; }
            set { activityNameText.Text = value; }
        }

        public string State
        {
            get { return stateText.Text; }
            set { stateText.Text = value; }
        }

        public string ReturnCode
        {
            get { return returnCodeText.Text; }
            set { returnCodeText.Text = value; }
        }

        public string Started
        {
            get { return startedText.Text; }
            set { startedText.Text = value; }
        }

        public string Finished
        {
            get { return finishedText.Text; }
            set { finishedText.Text = value; }
        }

        public string Comment
        {
            get { return commentText.Text; }
            set { commentText.Text = value; }
        }
    }
}
