using System;
using System.Windows.Forms;

using Elvizo.ESD.Dataflows.Properties;

namespace Elvizo.ESD.Dataflows.Options.WebServices
{
    /// <summary>
    /// Two switches: whether a service is exposed as a SOAP web service and whether it answers
    /// REST GET requests. The values use the keys and "true"/"false" strings of
    /// <see cref="WebServiceOptions"/>.
    /// </summary>
    public class WebServiceOptionsControl : Elvizo.ESD.Controls.UserControl
    {
        private readonly System.Windows.Forms.CheckBox soapCheckBox = new System.Windows.Forms.CheckBox();
        private readonly System.Windows.Forms.CheckBox restCheckBox = new System.Windows.Forms.CheckBox();
        private readonly ToolTip toolTip = new ToolTip();

        public WebServiceOptionsControl()
        {
            soapCheckBox.Text = "Expose as a SOAP web service";
            soapCheckBox.SetBounds(12, 12, 330, 22);
            toolTip.SetToolTip(soapCheckBox, Resources.SoapTooltip);
            restCheckBox.Text = "Expose as a REST service (HTTP GET)";
            restCheckBox.SetBounds(12, 40, 330, 22);
            toolTip.SetToolTip(restCheckBox, Resources.RestTooltip);
            soapCheckBox.CheckedChanged += OnCheckedChanged;
            restCheckBox.CheckedChanged += OnCheckedChanged;

            Controls.Add(soapCheckBox);
            Controls.Add(restCheckBox);
            Size = new System.Drawing.Size(360, 74);
        }

        /// <summary>
        /// Raised when a switch changes.
        /// </summary>
        public event EventHandler ContentChanged;

        /// <summary>
        /// The value of an option key of <see cref="WebServiceOptions"/>.
        /// </summary>
        public string this[string key]
        {
            get { return Box(key).Checked ? WebServiceOptions.TRUE : WebServiceOptions.FALSE; }
            set { Box(key).Checked = WebServiceOptions.TRUE.Equals(value); }
        }

        private System.Windows.Forms.CheckBox Box(string key)
        {
            if (key == WebServiceOptions.SOAP)
                return soapCheckBox;
            if (key == WebServiceOptions.REST)
                return restCheckBox;
            throw new ArgumentException("Unknown web service option " + key, "key");
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (ContentChanged != null)
                ContentChanged(this, e);
        }
    }
}
