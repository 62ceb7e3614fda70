/*
 * Edits one full set of conversion options: the locale, five patterns each with a live sample, and
 * four null-value actions. Initialize takes the conversion service from the service facade and
 * lists its locales. LoadData then fills every editor from a ConversionMetadata, and SaveData
 * builds a new one from the editors while copying the default values it does not show from the
 * loaded object. Every edit runs OnChanged, which re-formats all samples and raises
 * ContentChanged, except while the loading flag is set. Editors are enabled only when modify
 * permission is granted and read-only is off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using log4net;

namespace Elvizo.ESDCommonUI.TypeConversion
{
    /// <summary>
    /// Edits a set of type conversion options: the locale, the patterns of dates, times, whole and
    /// decimal numbers (each with a sample formatted by the server), and what to do with null values
    /// of each kind.
    /// </summary>
    public class TypeConversionOptionsControl : System.Windows.Forms.UserControl, ISupportInitialize
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TypeConversionOptionsControl));

        /// <summary>
        /// Three columns: caption, editor, and sample; rows are appended as the constructor builds
        /// them.
        /// </summary>
        private readonly TableLayoutPanel layout;
        private readonly System.Windows.Forms.ComboBox localeComboBox;
        private readonly PatternRow datePattern;
        private readonly PatternRow timePattern;
        private readonly PatternRow dateTimePattern;
        private readonly PatternRow wholesPattern;
        private readonly PatternRow decimalsPattern;
        private readonly System.Windows.Forms.ComboBox nullActionString;
        private readonly System.Windows.Forms.ComboBox nullActionBoolean;
        private readonly System.Windows.Forms.ComboBox nullActionNumeric;
        private readonly System.Windows.Forms.ComboBox nullActionDates;

        /// <summary>
        /// Null until Initialize; the sample lambdas below read it when they run, not when created,
        /// and PatternRow.Format returns null while it is unset.
        /// </summary>
        private IConversionService conversionService;
        /// <summary>
        /// Kept so SaveData can carry over the default values and, when no locale is picked, the
        /// locale.
        /// </summary>
        private ConversionMetadata loaded;
        private bool readOnly;
        private bool hasModifyPermission;
        /// <summary>
        /// Set while LoadData and Initialize fill controls, so their change events neither
        /// re-format samples nor raise ContentChanged.
        /// </summary>
        private bool loading;

        public TypeConversionOptionsControl()
        {
            layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoScroll = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));

            localeComboBox = NewComboBox(ComboBoxStyle.DropDownList);
            // Picking a locale changes every sample, so it goes through OnChanged like any other
            // edit.
            localeComboBox.SelectedIndexChanged += (sender, e) => OnChanged();
            AddRow("Locale:", localeComboBox, null);

            AddHeading("Patterns");
            // Each PatternRow adds its own row to the layout, so the order of these lines is the
            // on-screen order.
            datePattern = new PatternRow(this, "Date:", (locale, pattern) => conversionService.FormatDate(locale, pattern));
            timePattern = new PatternRow(this, "Time:", (locale, pattern) => conversionService.FormatTime(locale, pattern));
            dateTimePattern = new PatternRow(this, "Date and time:", (locale, pattern) => conversionService.FormatDateTime(locale, pattern));
            wholesPattern = new PatternRow(this, "Whole numbers:", (locale, pattern) => conversionService.FormatLong(locale, pattern));
            decimalsPattern = new PatternRow(this, "Decimal numbers:", (locale, pattern) => conversionService.FormatDouble(locale, pattern));

            AddHeading("Null values");
            nullActionString = AddNullActionRow("Strings:");
            nullActionBoolean = AddNullActionRow("Booleans:");
            nullActionNumeric = AddNullActionRow("Numbers:");
            nullActionDates = AddNullActionRow("Dates and times:");

            Controls.Add(layout);
            MinimumSize = new Size(480, 360);
            Size = MinimumSize;
        }

        /// <summary>
        /// Raised when the user changes an option.
        /// </summary>
        public event EventHandler ContentChanged;

        /// <summary>
        /// True to show the options without letting them change.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                // The editors' enabled state is only recomputed when this or HasModifyPermission
                // is set; it is not applied at construction.
                UpdateEditable();
            }
        }

        /// <summary>
        /// False to show the options without letting them change, whatever <see cref="ReadOnly"/> says.
        /// </summary>
        public bool HasModifyPermission
        {
            get { return hasModifyPermission; }
            set
            {
                hasModifyPermission = value;
                UpdateEditable();
            }
        }

        /// <summary>
        /// Lists the server's locales. Call once before <see cref="LoadData"/>.
        /// </summary>
        public void Initialize()
        {
            // The service comes from the shared facade, not from the caller.
            conversionService = ServiceFacade.Instance.ConversionService;
            loading = true;
            localeComboBox.Items.Clear();
            // A null descriptor list leaves the locale list empty, so validation then always
            // reports a missing locale.
            foreach (LocaleDescriptor descriptor in conversionService.LocaleDescriptors ?? new LocaleDescriptor[0])
            {
                localeComboBox.Items.Add(new LocaleItem(descriptor));
            }
            loading = false;
        }

        /// <summary>
        /// Shows <paramref name="metadata"/>; it can be changed only with <paramref name="hasModifyPermission"/>.
        /// </summary>
        public void LoadData(ConversionMetadata metadata, bool hasModifyPermission)
        {
            // A null argument is replaced by an empty ConversionMetadata, so SaveData and the
            // reads below never meet a null source.
            loaded = metadata ?? new ConversionMetadata();
            loading = true;
            // The finally block clears the flag even if filling a control throws, so later edits
            // still raise ContentChanged.
            try
            {
                // Items whose locale is null are skipped; with no match the selection is cleared.
                localeComboBox.SelectedItem = localeComboBox.Items.Cast<LocaleItem>()
                                                            .FirstOrDefault(item => item.Descriptor.Locale != null && item.Descriptor.Locale.Equals(loaded.Locale));
                datePattern.Text = loaded.DatePattern;
                timePattern.Text = loaded.TimePattern;
                dateTimePattern.Text = loaded.DateTimePattern;
                wholesPattern.Text = loaded.WholesPattern;
                decimalsPattern.Text = loaded.DecimalsPattern;
                SetNullAction(nullActionString, loaded.NullActionString);
                SetNullAction(nullActionBoolean, loaded.NullActionBoolean);
                SetNullAction(nullActionNumeric, loaded.NullActionNumeric);
                SetNullAction(nullActionDates, loaded.NullActionDates);
            }
            finally
            {
                loading = false;
            }
            // Applied after the flag is cleared; setting the property also reapplies ReadOnly.
            HasModifyPermission = hasModifyPermission;
            // Samples were skipped during the load, so they are drawn once here for the loaded
            // values.
            ShowSamples();
        }

        /// <summary>
        /// The options as shown; what the control does not edit is kept from the loaded options.
        /// </summary>
        public ConversionMetadata SaveData()
        {
            // Before any LoadData, default values come from an empty ConversionMetadata.
            var source = loaded ?? new ConversionMetadata();
            var item = localeComboBox.SelectedItem as LocaleItem;
            return new ConversionMetadata
            {
                DefaultAction = source.DefaultAction,
                DefaultBooleanValue = source.DefaultBooleanValue,
                DefaultDateValue = source.DefaultDateValue,
                DefaultDateTimeValue = source.DefaultDateTimeValue,
                DefaultDoubleValue = source.DefaultDoubleValue,
                DefaultFloatValue = source.DefaultFloatValue,
                DefaultIntegerValue = source.DefaultIntegerValue,
                DefaultLongValue = source.DefaultLongValue,
                DefaultStringValue = source.DefaultStringValue,
                DefaultTimeValue = source.DefaultTimeValue,
                Locale = item == null ? source.Locale : item.Descriptor.Locale,
                DatePattern = datePattern.Text,
                TimePattern = timePattern.Text,
                DateTimePattern = dateTimePattern.Text,
                WholesPattern = wholesPattern.Text,
                DecimalsPattern = decimalsPattern.Text,
                NullActionString = nullActionString.Text,
                NullActionBoolean = nullActionBoolean.Text,
                NullActionNumeric = nullActionNumeric.Text,
                NullActionDates = nullActionDates.Text
            };
        }

        /// <summary>
        /// Valid when a locale is picked and every pattern is given and formats a sample in it.
        /// </summary>
        public IValidationResult ValidationResult
        {
            get
            {
                var messages = new List<string>();
                var item = localeComboBox.SelectedItem as LocaleItem;
                // Pattern rows are still checked for blanks when no locale is picked, but are only
                // formatted when one is. Example: no locale and one blank pattern give two
                // messages.
                if (item == null)
                {
                    messages.Add("Select a locale.");
                }
                foreach (PatternRow row in new[] { datePattern, timePattern, dateTimePattern, wholesPattern, decimalsPattern })
                {
                    // A whitespace-only pattern counts as blank.
                    if (string.IsNullOrEmpty(row.Text.Trim()))
                    {
                        messages.Add(string.Format("Enter a pattern for '{0}'.", row.Name));
                    }
                    else if (item != null && row.Format(item.Descriptor.Locale) == null)
                    {
                        messages.Add(string.Format("The pattern '{0}' for '{1}' is not valid.", row.Text, row.Name));
                    }
                }
                // With no messages the result is a plain ValidationResult; otherwise all messages
                // are returned, marked invalid.
                return messages.Count == 0 ? new ValidationResult() : new ValidationResult(messages.ToArray(), false);
            }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }

        private static System.Windows.Forms.ComboBox NewComboBox(ComboBoxStyle style)
        {
            return new System.Windows.Forms.ComboBox { DropDownStyle = style, Dock = DockStyle.Fill };
        }

        private void AddRow(string caption, Control editor, Control sample)
        {
            // The post-increment returns the old count as the new row's index: the locale row is
            // 0, the "Patterns" heading 1 and the date row 2.
            int row = layout.RowCount++;
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(new System.Windows.Forms.Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            layout.Controls.Add(editor, 1, row);
            if (sample != null)
            {
                layout.Controls.Add(sample, 2, row);
            }
        }

        private void AddHeading(string caption)
        {
            int row = layout.RowCount++;
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            var heading = new System.Windows.Forms.Label { Text = caption, AutoSize = true, Margin = new Padding(3, 10, 3, 3) };
            // A new Font is built from the label's own so only the style changes.
            heading.Font = new Font(heading.Font, FontStyle.Bold);
            layout.Controls.Add(heading, 0, row);
            // The heading spans all three columns; its larger top margin separates the sections.
            layout.SetColumnSpan(heading, 3);
        }

        private System.Windows.Forms.ComboBox AddNullActionRow(string caption)
        {
            // DropDown style lets a null action be typed, not only picked from the list
            // SetNullAction fills.
            var comboBox = NewComboBox(ComboBoxStyle.DropDown);
            comboBox.TextChanged += (sender, e) => OnChanged();
            AddRow(caption, comboBox, null);
            return comboBox;
        }

        /// <summary>
        /// Shows a null action; the list offers the value loaded and the system's value.
        /// </summary>
        private void SetNullAction(System.Windows.Forms.ComboBox comboBox, string value)
        {
            comboBox.Items.Clear();
            string systemValue = SystemNullAction(comboBox);
            // Empty values are dropped and Distinct removes a repeat, so when the loaded value
            // equals the system value the list holds one item.
            foreach (string choice in new[] { value, systemValue }.Where(v => !string.IsNullOrEmpty(v)).Distinct())
            {
                comboBox.Items.Add(choice);
            }
            // The loaded value is shown even if it is not in the list; null shows as empty.
            comboBox.Text = value ?? string.Empty;
        }

        private string SystemNullAction(System.Windows.Forms.ComboBox comboBox)
        {
            // Before Initialize there is no system value to offer.
            if (conversionService == null)
            {
                return null;
            }
            // The box is recognised by reference; any box that is not the string, boolean or
            // numeric one gets the dates value.
            if (comboBox == nullActionString)
            {
                return conversionService.NullActionString;
            }
            if (comboBox == nullActionBoolean)
            {
                return conversionService.NullActionBoolean;
            }
            return comboBox == nullActionNumeric ? conversionService.NullActionNumeric : conversionService.NullActionDates;
        }

        private void UpdateEditable()
        {
            // Both conditions must allow editing; permission starts false, so the first setter
            // call disables the editors unless permission is granted.
            bool editable = hasModifyPermission && !readOnly;
            foreach (Control control in layout.Controls)
            {
                // Only text and combo editors change state; captions, headings and sample labels
                // stay as they are.
                if (control is TextBoxBase || control is System.Windows.Forms.ComboBox)
                {
                    control.Enabled = editable;
                }
            }
        }

        private void OnChanged()
        {
            // Changes made by LoadData or Initialize are not reported as user edits.
            if (loading)
            {
                return;
            }
            // Samples are refreshed before subscribers hear of the change.
            ShowSamples();
            if (ContentChanged != null)
            {
                ContentChanged(this, EventArgs.Empty);
            }
        }

        private void ShowSamples()
        {
            var item = localeComboBox.SelectedItem as LocaleItem;
            foreach (PatternRow row in new[] { datePattern, timePattern, dateTimePattern, wholesPattern, decimalsPattern })
            {
                // Without a picked locale every sample is cleared.
                row.ShowSample(item == null ? null : item.Descriptor.Locale);
            }
        }

        /// <summary>
        /// A pattern box with the sample it formats beside it.
        /// </summary>
        private class PatternRow
        {
            private readonly TypeConversionOptionsControl owner;
            private readonly Func<Locale, string, string> format;
            private readonly TextBox patternTextBox = new TextBox { Dock = DockStyle.Fill };
            private readonly System.Windows.Forms.Label sampleLabel = new System.Windows.Forms.Label { AutoSize = true, Anchor = AnchorStyles.Left, ForeColor = SystemColors.GrayText };

            public PatternRow(TypeConversionOptionsControl owner, string caption, Func<Locale, string, string> format)
            {
                this.owner = owner;
                this.format = format;
                // The trailing colon is dropped so messages read like "Enter a pattern for
                // 'Date'."
                Name = caption.TrimEnd(':');
                // A keystroke in any pattern box runs the owner's OnChanged, which re-formats all
                // samples, not only this row's.
                patternTextBox.TextChanged += (sender, e) => owner.OnChanged();
                // Adds the caption, pattern box and sample label as one row of the owner's layout.
                owner.AddRow(caption, patternTextBox, sampleLabel);
            }

            public string Name { get; private set; }

            public string Text
            {
                get { return patternTextBox.Text; }
                // Null is stored as the empty string, so Text never returns null and callers can
                // Trim it.
                set { patternTextBox.Text = value ?? string.Empty; }
            }

            /// <summary>
            /// The pattern applied to a sample value in the locale, or null when it cannot be applied.
            /// </summary>
            public string Format(Locale locale)
            {
                // Without a service or locale nothing can be formatted, and null is returned as
                // for a bad pattern.
                if (owner.conversionService == null || locale == null)
                {
                    return null;
                }
                try
                {
                    // Any exception from the format delegate is logged at debug level and turned
                    // into null, which callers treat as invalid.
                    return format(locale, Text);
                }
                catch (Exception ex)
                {
                    log.Debug(string.Format("Pattern '{0}' cannot be applied: {1}", Text, ex.Message));
                    return null;
                }
            }

            public void ShowSample(Locale locale)
            {
                // Null locale clears the label; a pattern that fails shows "(invalid pattern)".
                sampleLabel.Text = locale == null ? string.Empty : Format(locale) ?? "(invalid pattern)";
            }
        }

        /// <summary>
        /// A locale in the list, shown by its name.
        /// </summary>
        private class LocaleItem
        {
            public LocaleItem(LocaleDescriptor descriptor)
            {
                Descriptor = descriptor;
            }

            public LocaleDescriptor Descriptor { get; private set; }

            public override string ToString()
            {
                // The combo box shows each item through ToString: the display name, else the
                // locale's own text, else nothing.
                return Descriptor.DisplayName ?? (Descriptor.Locale == null ? string.Empty : Descriptor.Locale.ToString());
            }
        }
    }
}
