/*
 * Wraps a `DateTimePicker` shown in the current culture's short-date plus long-time pattern. Its
 * value is exposed both as a `DateTime` and as text in the fixed "yyyy-MM-dd HH:mm:ss" pattern.
 * The value parsed from text is kept separately, and picker changes are forwarded to a public
 * handler.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    public partial class FilterDateTimeControl : UserControl
    {
        #region Public Members

        /// <summary>
        /// A public delegate field invoked on each picker change. The sender passed on is the
        /// picker, not this control.
        /// </summary>
        public EventHandler OnDateTimeValueChanged = null;

        #endregion

        #region Public Properties
        /// <summary>
        /// Set only through `FilterText`, so it keeps the parsed value after the user edits the
        /// picker.
        /// </summary>
        public DateTime OriginalFilterValue
        {
            get;
            set;
        }

        public string FilterText
        {
            get
            {
                string text = this.FilterValue.ToString("yyyy-MM-dd HH:mm:ss");
                return text;
            }

            set
            {
                // `DateTime.Parse` uses the current culture and throws `FormatException` on
                // unparsable text. Assigning the picker afterwards can raise
                // `OnDateTimeValueChanged` if the value differs.
                this.OriginalFilterValue = DateTime.Parse(value);
                this.FilterValue = this.OriginalFilterValue;
            }
        }

        public DateTime FilterValue
        {
            get
            {
                return this.filterDateTimePicker.Value;
            }

            set
            {
                // The picker throws `ArgumentOutOfRangeException` for values outside its
                // `MinDate`/`MaxDate`.
                this.filterDateTimePicker.Value = value;
            }
        }
        #endregion

        public FilterDateTimeControl()
        {
            InitializeComponent();

            string shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            string longTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

            // For en-US this gives "M/d/yyyy h:mm:ss tt".
            this.filterDateTimePicker.CustomFormat = shortDatePattern + " " + longTimePattern;
        }

        private void FilterDateTimePickerValueChanged(object sender, EventArgs e)
        {
            if (this.OnDateTimeValueChanged != null)
            {
                this.OnDateTimeValueChanged(sender, e);
            }
        }
    }
}
