/*
 * Read-only view of a server-rendered notification. It shows the destinations joined with "; " and
 * the subject, and converts "\n" to "\r\n" so the TextBox displays the message's line breaks.
 */
using System.Windows.Forms;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Options.Notification
{
    public partial class NotificationPreviewControl : UserControl
    {
        public NotificationPreviewControl()
        {
            InitializeComponent();
        }

        public NotificationPreviewControl(Elvizo.ESD.SAL.DataTypes.Notification notification)
        {
            InitializeComponent();
       
            subjectTextBox.Text = notification.subject;
            toTextBox.Text = string.Join("; ", notification.destinations);
            messageTextBox.Text = notification.message.Replace("\n","\r\n");

        }
    }
}
