/*
 * Edits the pattern and locale used for one kind of value, or lets both follow the defaults, and
 * shows a sample formatted by the locale service. Initialize supplies the services and option sets
 * and fills the locale list. EditMode then chooses which pattern (date, time, date-time, whole or
 * decimal) the defaults, sample and validation use. A default is the dataflow options' value when
 * it is non-null, else the system options' value. A loading flag silences sample formatting while
 * the code fills the controls itself, and ShowDefaults redraws the sample once at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using log4net;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// Edits the format (pattern and locale) one conversion of a field uses, or lets it follow the
    /// defaults: the dataflow's type conversion options where it has them, else the system's. A
    /// sample shows the pattern applied in the locale.
    /// </summary>
    public class DataTypeFormatEditorOverride : System.Windows.Forms.UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataTypeFormatEditorOverride));

        private readonly RadioButton useDefaultsRadioButton;
        private readonly RadioButton overrideRadioButton;
        private readonly System.Windows.Forms.ComboBox localeComboBox;
        private readonly System.Windows.Forms.ComboBox patternComboBox;
        private readonly TextBox sampleTextBox;

        /// <summary>
        /// Null until Initialize; ShowDefaults and ShowSample do nothing while it is null.
        /// </summary>
        private ILocaleService localeService;
        private ISystemTypeConversionOptions systemOptions;
        /// <summary>
        /// May be null, in which case every default comes from systemOptions.
        /// </summary>
        private IDataflowTypeConversionOptions dataflowOptions;
        /// <summary>
        /// Chooses the sample box alignment per mode; while it is null the alignment is never
        /// changed.
        /// </summary>
        private HorizontalAlignAdjustmentImpl alignAdjustment;
        /// <summary>
        /// Date until set, so an editor whose mode is never set formats date patterns.
        /// </summary>
        private DataTypeFormatEditorMode editMode = DataTypeFormatEditorMode.Date;
        /// <summary>
        /// True while the code fills controls itself; ShowSample returns at once while it is set.
        /// </summary>
        private bool loading;

        public DataTypeFormatEditorOverride()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 5, AutoSize = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            // This button starts checked before its CheckedChanged handler is attached, so the
            // initial state does not run OnUseDefaultsChanged.
            useDefaultsRadioButton = new RadioButton { Text = "Use the default format", AutoSize = true, Checked = true };
            overrideRadioButton = new RadioButton { Text = "Use this format:", AutoSize = true };
            // Both radio buttons share one parent, so checking either unchecks the other; handling
            // only this button's change covers both directions.
            useDefaultsRadioButton.CheckedChanged += (sender, e) => OnUseDefaultsChanged();

            localeComboBox = new System.Windows.Forms.ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            localeComboBox.SelectedIndexChanged += (sender, e) => ShowSample();
            // DropDown style lets the user type any pattern; the list itself only ever offers the
            // current default.
            patternComboBox = new System.Windows.Forms.ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Dock = DockStyle.Fill };
            // Every pattern keystroke, like every locale pick above, re-formats the sample.
            patternComboBox.TextChanged += (sender, e) => ShowSample();
            sampleTextBox = new TextBox { ReadOnly = true, Dock = DockStyle.Fill, TabStop = false };

            layout.Controls.Add(useDefaultsRadioButton, 0, 0);
            layout.SetColumnSpan(useDefaultsRadioButton, 2);
            layout.Controls.Add(overrideRadioButton, 0, 1);
            layout.SetColumnSpan(overrideRadioButton, 2);
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "Locale:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            layout.Controls.Add(localeComboBox, 1, 2);
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "Pattern:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            layout.Controls.Add(patternComboBox, 1, 3);
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "Sample:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 4);
            layout.Controls.Add(sampleTextBox, 1, 4);

            Controls.Add(layout);
            MinimumSize = new Size(360, 150);
            Size = MinimumSize;
        }

        /// <summary>
        /// Gives the editor the services it lists locales and formats samples with, and the option
        /// sets its defaults come from. Call before the editor is shown.
        /// </summary>
        public void Initialize(ILocaleService localeService, ISystemTypeConversionOptions systemOptions,
                               IDataflowTypeConversionOptions dataflowOptions, HorizontalAlignAdjustmentImpl alignAdjustment)
        {
            this.localeService = localeService;
            this.systemOptions = systemOptions;
            this.dataflowOptions = dataflowOptions;
            this.alignAdjustment = alignAdjustment;

            // Clearing the list can change the selection, so ShowSample is held off until the list
            // is rebuilt.
            loading = true;
            localeComboBox.Items.Clear();
            // A null descriptor list is treated as empty, leaving no locale to pick.
            foreach (LocaleDescriptor descriptor in localeService.LocaleDescriptors ?? new LocaleDescriptor[0])
            {
                localeComboBox.Items.Add(new LocaleItem(descriptor));
            }
            loading = false;
            // Now that localeService is set, this fills the pattern list and, while defaults are
            // used, the pattern, locale and sample.
            ShowDefaults();
        }

        /// <summary>
        /// The kind of value whose format is edited.
        /// </summary>
        public DataTypeFormatEditorMode EditMode
        {
            get { return editMode; }
            set
            {
                editMode = value;
                // Dates and numbers can align differently in the sample; the current RightToLeft
                // setting is passed through.
                if (alignAdjustment != null)
                {
                    sampleTextBox.TextAlign = alignAdjustment.GetAlignment(editMode, RightToLeft);
                }
                // A new mode has a different default pattern, so the list and, while defaults are
                // used, the shown values are rebuilt.
                ShowDefaults();
            }
        }

        /// <summary>
        /// True when the conversion follows the defaults rather than its own pattern and locale.
        /// </summary>
        public bool UseDefaults
        {
            get { return useDefaultsRadioButton.Checked; }
            set
            {
                // Setting false on one radio button does not check the other, so the second line
                // is what selects the override button.
                useDefaultsRadioButton.Checked = value;
                overrideRadioButton.Checked = !value;
            }
        }

        /// <summary>
        /// The locale picked; null when none is.
        /// </summary>
        public Locale SelectedLocale
        {
            get
            {
                var item = localeComboBox.SelectedItem as LocaleItem;
                // Null when nothing is picked.
                return item == null ? null : item.Descriptor.Locale;
            }
            set
            {
                // A null value leaves the current selection as it is rather than clearing it.
                if (value == null)
                {
                    return;
                }
                // Locales are matched by Equals; with no match FirstOrDefault gives null, which
                // clears the selection.
                localeComboBox.SelectedItem = localeComboBox.Items.Cast<LocaleItem>()
                                                            .FirstOrDefault(item => value.Equals(item.Descriptor.Locale));
            }
        }

        /// <summary>
        /// The pattern entered.
        /// </summary>
        public string Pattern
        {
            get { return patternComboBox.Text; }
            set
            {
                // A null pattern is ignored and the box keeps its text.
                if (value != null)
                {
                    patternComboBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Valid while the defaults are used, or when a locale is picked and the pattern formats a
        /// sample in it.
        /// </summary>
        public IValidationResult ValidationResult
        {
            get
            {
                // The defaults are not checked, so this is valid even when they are missing or
                // fail to format.
                if (UseDefaults)
                {
                    return new ValidationResult();
                }

                var messages = new List<string>();
                if (SelectedLocale == null)
                {
                    messages.Add("Select a locale.");
                }
                // A whitespace-only pattern counts as blank. A non-blank pattern is only tried
                // when a locale is picked, so with no locale and any pattern the only message is
                // "Select a locale."
                if (string.IsNullOrEmpty(Pattern.Trim()))
                {
                    messages.Add("Enter a pattern.");
                }
                else if (SelectedLocale != null && FormatSample(SelectedLocale, Pattern) == null)
                {
                    messages.Add(string.Format("The pattern '{0}' is not a valid {1} pattern.", Pattern, editMode));
                }
                // With no messages the result is a plain ValidationResult; otherwise all messages
                // are returned, marked invalid.
                return messages.Count == 0 ? new ValidationResult() : new ValidationResult(messages.ToArray(), false);
            }
        }

        private string DefaultPattern
        {
            get
            {
                // Integer and Long share the wholes pattern; every other mode, including any not
                // listed, uses the decimals pattern.
                switch (editMode)
                {
                    case DataTypeFormatEditorMode.Date:
                        return Pick(o => o.DatePattern, systemOptions == null ? null : systemOptions.DatePattern);
                    case DataTypeFormatEditorMode.Time:
                        return Pick(o => o.TimePattern, systemOptions == null ? null : systemOptions.TimePattern);
                    case DataTypeFormatEditorMode.DateTime:
                        return Pick(o => o.DateTimePattern, systemOptions == null ? null : systemOptions.DateTimePattern);
                    case DataTypeFormatEditorMode.Integer:
                    case DataTypeFormatEditorMode.Long:
                        return Pick(o => o.WholesPattern, systemOptions == null ? null : systemOptions.WholesPattern);
                    default:
                        return Pick(o => o.DecimalsPattern, systemOptions == null ? null : systemOptions.DecimalsPattern);
                }
            }
        }

        private Locale DefaultLocale
        {
            get
            {
                // The dataflow's locale wins when non-null; with neither option set the result is
                // null, which SelectedLocale ignores.
                Locale locale = dataflowOptions == null ? null : dataflowOptions.Locale;
                return locale ?? (systemOptions == null ? null : systemOptions.Locale);
            }
        }

        private string Pick(Func<IDataflowTypeConversionOptions, string> dataflowValue, string systemValue)
        {
            // Only null falls through: a dataflow DatePattern of null yields the system's, while
            // an empty dataflow pattern is returned as is.
            string value = dataflowOptions == null ? null : dataflowValue(dataflowOptions);
            return value ?? systemValue;
        }

        /// <summary>
        /// Offers the default pattern in the pattern list and, while the defaults are used, shows them.
        /// </summary>
        private void ShowDefaults()
        {
            // Before Initialize there are no locales or samples, so EditMode set early only
            // records the mode.
            if (localeService == null)
            {
                return;
            }

            string defaultPattern = DefaultPattern;
            // The list is rebuilt on each call so it holds only the current mode's default; an
            // empty default adds nothing.
            patternComboBox.Items.Clear();
            if (!string.IsNullOrEmpty(defaultPattern))
            {
                patternComboBox.Items.Add(defaultPattern);
            }
            // With the override chosen, the user's pattern and locale stay; only the list changes.
            if (UseDefaults)
            {
                // Setting the text and locale would each re-format the sample; the flag defers
                // that to the one ShowSample call below.
                loading = true;
                patternComboBox.Text = defaultPattern ?? string.Empty;
                SelectedLocale = DefaultLocale;
                loading = false;
            }
            ShowSample();
        }

        private void OnUseDefaultsChanged()
        {
            // The locale and pattern boxes are only editable while the override is chosen.
            bool own = !useDefaultsRadioButton.Checked;
            localeComboBox.Enabled = own;
            patternComboBox.Enabled = own;
            ShowDefaults();
        }

        /// <summary>
        /// Example: with no locale picked the sample is empty; with a locale and a pattern the
        /// service rejects, it reads "(invalid pattern)".
        /// </summary>
        private void ShowSample()
        {
            if (loading || localeService == null)
            {
                return;
            }
            Locale locale = SelectedLocale;
            sampleTextBox.Text = locale == null ? string.Empty : FormatSample(locale, Pattern) ?? "(invalid pattern)";
        }

        /// <summary>
        /// The pattern applied to a sample value in the locale, or null when it cannot be applied.
        /// </summary>
        private string FormatSample(Locale locale, string pattern)
        {
            // Any exception the service throws for a pattern is logged at debug level and turned
            // into null, which callers treat as invalid.
            try
            {
                switch (editMode)
                {
                    // The branches match DefaultPattern's, so a mode's sample uses the same kind
                    // of value as its default.
                    case DataTypeFormatEditorMode.Date:
                        return localeService.FormatDate(locale, pattern);
                    case DataTypeFormatEditorMode.Time:
                        return localeService.FormatTime(locale, pattern);
                    case DataTypeFormatEditorMode.DateTime:
                        return localeService.FormatDateTime(locale, pattern);
                    case DataTypeFormatEditorMode.Integer:
                    case DataTypeFormatEditorMode.Long:
                        return localeService.FormatLong(locale, pattern);
                    default:
                        return localeService.FormatDouble(locale, pattern);
                }
            }
            catch (Exception ex)
            {
                log.Debug(string.Format("Pattern '{0}' cannot be applied: {1}", pattern, ex.Message));
                return null;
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
