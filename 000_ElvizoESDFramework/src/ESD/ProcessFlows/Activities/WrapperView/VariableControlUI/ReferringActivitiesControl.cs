using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESD.ProcessFlows.Activities.WrapperView.VariableControlUI
{
    /// <summary>
    /// The warning shown before an activity is deleted whose variables other activities use: it names
    /// the activity and lists the activities that refer to it.
    /// </summary>
    public class ReferringActivitiesControl : UserControl
    {
        private readonly Label messageLabel;
        private readonly ListBox activitiesList;
        private ReadOnlyCollection<Activity> activities;
        private string activityName;

        public ReferringActivitiesControl()
        {
            messageLabel = new Label { Dock = DockStyle.Top, Height = 40, AutoSize = false };
            activitiesList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            Controls.Add(activitiesList);
            Controls.Add(messageLabel);
            Size = new Size(360, 200);
            Name = "ReferringActivitiesControl";
        }

        /// <summary>
        /// The activities that use the variables of the activity to delete.
        /// </summary>
        public ReadOnlyCollection<Activity> Activities
        {
            get { return activities; }
            set
            {
                activities = value;
                activitiesList.Items.Clear();
                if (activities != null)
                {
                    foreach (Activity activity in activities)
                    {
                        activitiesList.Items.Add(activity.Name);
                    }
                }
            }
        }

        /// <summary>
        /// The name of the activity to delete.
        /// </summary>
        public string ActivityName
        {
            get { return activityName; }
            set
            {
                activityName = value;
                messageLabel.Text = string.Format(
                    "The variables of '{0}' are used by the activities below. Deleting it removes those references.", value);
            }
        }
    }
}
