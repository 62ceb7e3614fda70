using System;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The title of a view, in bold, with an optional help button at its right that opens the help
    /// topic of the view it is on.
    /// </summary>
    public class TitleLabel : System.Windows.Forms.Label
    {
        private readonly System.Windows.Forms.Button helpButton;

        public TitleLabel()
        {
            AutoSize = false;
            TextAlign = ContentAlignment.MiddleLeft;
            Font = new Font(Font.FontFamily, Font.Size + 2, FontStyle.Bold);

            helpButton = new System.Windows.Forms.Button
            {
                Text = "?",
                Width = 23,
                Dock = DockStyle.Right,
                Visible = false,
                Font = new Font(Font.FontFamily, Font.Size, FontStyle.Bold)
            };
            helpButton.Click += OnHelpButtonClick;
            Controls.Add(helpButton);
        }

        /// <summary>
        /// True to show the help button.
        /// </summary>
        public bool ShowHelpButton
        {
            get { return helpButton.Visible; }
            set { helpButton.Visible = value; }
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            // The topic is the one of the nearest control around the title that has one.
            for (Control control = Parent; control != null; control = control.Parent)
            {
                var helpTopic = control as IHelpTopic;
                if (helpTopic != null)
                {
                    HelpLauncher.ShowTopic(this, helpTopic.Topic);
                    return;
                }
            }
        }
    }
}
