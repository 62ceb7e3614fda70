/*
 * Edits one filter condition: a column combo, an operator combo, a value editor, and a second date
 * editor for "is between". Choosing a column listed in DateTimeColumnKeys swaps the text editor
 * for a date editor and adds the between operator. Choosing any other column restores the text
 * editor, drops that operator and hides the second editor. Callers build a query from
 * FilterColumnComboEditorValue, FilterLogicComboEditorValue, FilterValue and GetSecondOperand.
 * DateTimeColumnKeys must be set before the column selection changes.
 */
using System;
using Infragistics.Shared;
using System.Linq;
using Elvizo.ESD.CM;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using Infragistics.Win;
using Elvizo.ESD.SAL.DataTypes;
using WindowsFormsResources = Elvizo.ESD.Common.Applications.Execution.Properties.Resources;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    public partial class FilterControl : UserControl
    {
        /// <summary>
        /// Created in the constructor and then kept. Swapping editors reuses these instances
        /// instead of creating new ones.
        /// </summary>
        private FilterTextControl filterTextControl;
        private FilterDateTimeControl filterDateTimeControl;
        /// <summary>
        /// Created lazily the first time the between editor is shown.
        /// </summary>
        private FilterDateTimeControl filterDateTimeControl2;

        /// <summary>
        /// Maps a column key to its display text in PopulateColumnComboEditor. Keys without an
        /// entry are shown as the key itself.
        /// </summary>
        private Dictionary<string, string> filterTextMapppings = new Dictionary<string, string>();
        private StringCollection dateTimeColumnKeys;
        /// <summary>
        /// Decides whether FilterValue reads and writes the date editor or the text editor.
        /// </summary>
        private bool isDateTimeControlShown;
        /// <summary>
        /// Only ever set to true, once the second editor exists. Later calls to ShowFilterPanel2
        /// then just toggle visibility.
        /// </summary>
        private bool isDateTimeControl2Shown;
        
        public const string IsBetweenOp = "><";
        public const string GreaterThanOp = ">=";
        public const string LessOrEqulaOp = "<=";
        public const string EqualOp = "=";

        public FilterControl()
        {
            InitializeComponent();
            AddFilterTextControl();
        }

        public string filterDescription
        {
            get { return filterLabel.Text; }
            set{filterLabel.Text =value;}
        }

        public string FilterColumnComboEditorValue
        {
            get
            {
                if (filterColumnComboEditor.Value != null)
                {
                    return filterColumnComboEditor.Value.ToString();
                }
                return String.Empty;
            }
            set { filterColumnComboEditor.Value = value; }
        }

        public string FilterColumnComboEditorText
        {
            get { return filterColumnComboEditor.Text; }
            set
            {
                filterColumnComboEditor.Text = value;
            }
        }
        /// <summary>
        /// Write-only. The first time it is set, it creates the date editor and swaps it into the
        /// panel; after that it only sets the text.
        /// </summary>
        public string FilterDateTimeControlText
        {
            set
            {
                if (filterDateTimeControl==null)
                {
                    AddFilterDateTimeControl();
                }
                filterDateTimeControl.FilterText = value;                
            }
        }

        /// <summary>
        /// The constructor always creates filterTextControl, so this only sets the text. It does
        /// not bring the text editor back into view while the date editor is showing.
        /// </summary>
        public string FilterControlText
        {
            set
            {
                if (filterTextControl == null)
                {
                    AddFilterTextControl();
                }
                filterTextControl.FilterText = value;
            }
        }

        /// <summary>
        /// Scans every item and selects the one whose string DataValue equals the given value, so
        /// if several match the last one wins. With no match the selection is unchanged.
        /// </summary>
        public string ColumnComboSelectedItem
        {
            set
            {
                string jobStatus = value;
                for (int index = 0; index < filterColumnComboEditor.Items.Count; index++)
                {
                    if (filterColumnComboEditor.Items[index] != null && ((string)filterColumnComboEditor.Items[index].DataValue) == jobStatus)
                    {
                        filterColumnComboEditor.SelectedIndex = index;
                    } 
                }                
            }
        }

        public String FilterLogicComboEditorValue
        {
            get
            {
                object value = filterLogicComboEditor.Value;
                if (value == null)
                {
                    return null;
                }
                return value.ToString();
            }
            set { filterLogicComboEditor.Value = value; }
        }

        /// <summary>
        /// In date mode the getter returns a DateTime passed through GetDateTimeValue, adjusted for
        /// "&lt;=". Otherwise it returns the text. The setter assigns a DateTime directly and
        /// anything else via ToString.
        /// </summary>
        public object FilterValue
        {
            get
            {
                if (isDateTimeControlShown)
                {
                    return GetDateTimeValue(filterDateTimeControl);
                }
                return (string)filterTextControl.FilterText;
            }
            set
            {
                if (isDateTimeControlShown)
                {
                    if (value is DateTime)
                    {
                        filterDateTimeControl.FilterValue = (DateTime)value;
                    }else
                    {
                        filterDateTimeControl.FilterText = value.ToString();
                    }
                }
                else
                {
                    filterTextControl.FilterText = value.ToString();
                }
            }
        }

        /// <summary>
        /// Returns null until the second editor has been created, and still returns its value while
        /// it is hidden. The setter ignores values that are not DateTime.
        /// </summary>
        public object FilterValue2
        {
            get
            {
                if (filterDateTimeControl2 != null)
                {
                    return filterDateTimeControl2.FilterValue;
                }
                return null;
            }
            set
            {
                if (value is DateTime && filterDateTimeControl2 != null)
                {
                    filterDateTimeControl2.FilterValue = (DateTime) value;
                }
            }
        }

        public StringCollection DateTimeColumnKeys
        {
            set { dateTimeColumnKeys = value; }
        }

        /// <summary>
        /// Fills the combo only while it is empty, so repeated calls add no duplicates. An entry is
        /// preselected when its lowercased key equals columnNameFilter; for example, key "Status"
        /// matches "status" but not "Status". If several match, the last one wins.
        /// </summary>
        public void PopulateColumnComboEditor(StringCollection choices, string columnNameFilter)
        {
            string filterName = string.Empty;

            if (filterColumnComboEditor.Items.Count <= 0)
            {
                int foundColumn = 0;
                
                foreach (string key in choices)
                {
                    filterColumnComboEditor.Items.Add(key, filterTextMapppings.TryGetValue(key, out filterName) ? filterName : key);
                    if (key.ToLower() == columnNameFilter) filterColumnComboEditor.SelectedIndex = foundColumn;
                    foundColumn++;
                }
            }
        }

        private void AddFilterTextControl()
        {
            if (filterTextControl == null)
            {
                filterTextControl = new FilterTextControl();
            }
            // Replaces whatever the panel holds, so only one editor is visible at a time.
            filterPanel.Controls.Clear();
            filterPanel.Controls.Add(filterTextControl);
            filterTextControl.Dock = DockStyle.Fill;
            isDateTimeControlShown = false;
        }

        private void AddFilterDateTimeControl()
        {
            if (filterDateTimeControl == null)
            {
                filterDateTimeControl = new FilterDateTimeControl();
                // Subscribes only when the editor is created, so the handler is never attached
                // twice.
                filterDateTimeControl.OnDateTimeValueChanged += OnDateTimeValueChanged;
            }
            filterPanel.Controls.Clear();
            filterPanel.Controls.Add(filterDateTimeControl);
            filterDateTimeControl.Dock = DockStyle.Fill;
            isDateTimeControlShown = true;
        }

        private void AddFilterDateTimeControl2()
        {
            if (filterDateTimeControl2 == null)
            {
                filterDateTimeControl2 = new FilterDateTimeControl();
                filterDateTimeControl2.OnDateTimeValueChanged += OnDateTimeValueChange2;
            }
            filterPanel2.Controls.Clear();
            filterPanel2.Controls.Add(filterDateTimeControl2);
            filterDateTimeControl2.Dock = DockStyle.Fill;
            isDateTimeControl2Shown = true;
        }

        private void filterColumnComboEditor_SelectionChanged(object sender, EventArgs e)
        {
            SelectionChanged();
        }

        private void SelectionChanged()
        {
            // FilterColumnComboEditorValue returns an empty string rather than null, so the loop
            // always runs. That is why dateTimeColumnKeys must already be set.
            bool isDateTimeControlNeeded = false;
            string columName = FilterColumnComboEditorValue;
            if (columName != null)
            {
                foreach (string columnKey in dateTimeColumnKeys)
                {
                    if (columName.CompareTo(columnKey) == 0)
                    {
                        isDateTimeControlNeeded = true;
                        break;
                    }
                }
                if (isDateTimeControlNeeded)
                {
                    if (!isDateTimeControlShown)
                    {
                        AddFilterDateTimeControl();
                    }
                    // Called on every date-column selection, which is harmless because
                    // AddOperatorIsBetween skips the add if the operator is already present.
                    AddOperatorIsBetween();
                }
                else
                {
                    if (isDateTimeControlShown)
                    {
                        AddFilterTextControl();
                    }
                    RemoveOperatorIsBetween();
                    // Also hides the "and" label and the second date editor.
                    ShowFilterPanel2(false);
                }
            }
        }

        private void filterLogicComboEditor_ValueChanged(object sender, EventArgs e)
        {
            // Matches on the display text against the resource string, not on the "><" data value.
            bool isBetween = filterLogicComboEditor.SelectedItem.DisplayText.Equals(WindowsFormsResources.IsBetween);
            ShowFilterPanel2(isBetween);
        }

        /// <summary>
        /// Every call, including calls that hide the editor, resets the second date text to the
        /// start of tomorrow. The text is today plus one day, formatted yyyy-MM-dd, followed by
        /// 12:00:00AM.
        /// </summary>
        public void ShowFilterPanel2(bool visible)
        {
            if (visible && !isDateTimeControl2Shown)
            {
                AddFilterDateTimeControl2();
            }
            string filterValue2;
            var dateTime = DateTime.Now;
            dateTime = dateTime.AddDays(1);
            filterValue2 = dateTime.ToString("yyyy-MM-dd");

            if (filterDateTimeControl2 != null)
            {
                filterDateTimeControl2.FilterText = filterValue2 + " 12:00:00AM";
            }
            
            filterPanel2.Visible = visible;
            andLabel.Visible = visible;
        }

        private void AddOperatorIsBetween()
        {
            ValueListItemsCollection operatorItems = filterLogicComboEditor.Items;
            // Matches on display text so that the between item is added at most once.
            bool hasIsBetweenOp = operatorItems.Cast<ValueListItem>().Any(item => item.DisplayText.Equals(WindowsFormsResources.IsBetween));
            if (!hasIsBetweenOp)
            {
                var valueItem = new ValueListItem
                {
                    DisplayText = WindowsFormsResources.IsBetween,
                    DataValue = IsBetweenOp
                };
                operatorItems.Add(valueItem);
            }
        }


        /// <summary>
        /// Removing the between item resets the operator to "=", so no stale "&gt;&lt;" stays
        /// selected. The reset happens only when the item was actually present.
        /// </summary>
        private void RemoveOperatorIsBetween()
        {
            ValueListItemsCollection operatorItems = filterLogicComboEditor.Items;
            ValueListItem removeItem = operatorItems.Cast<ValueListItem>().FirstOrDefault(item => item.DisplayText.Equals(WindowsFormsResources.IsBetween));
            if (removeItem != null)
            {
                operatorItems.Remove(removeItem);
                FilterLogicComboEditorValue = EqualOp;
            }
        }

        /// <summary>
        /// Returns null unless the operator is "&gt;&lt;". It supplies the "value2" query variable
        /// that pairs with the "value" variable built from FilterValue.
        /// </summary>
        public MapEntry GetSecondOperand()
        {
            MapEntry operand2 = null;
            if ((FilterLogicComboEditorValue != null)&&(FilterLogicComboEditorValue == IsBetweenOp))
            {
                operand2 = new MapEntry(){key = "value2", value = FilterValue2};
                if (FilterValue2 != null && FilterValue2 is DateTime)
                {
                    // Rebuilds the date from the same ticks with Kind set to Local, without
                    // converting the clock time.
                    operand2 = new MapEntry() { key = "value2", value = new DateTime(((DateTime)FilterValue2).Ticks,DateTimeKind.Local) };//to avoid the issue of time zone at server side
                }
            }
            return operand2;
        }

        private void OnDateTimeValueChanged(object sender, EventArgs e)
        {
            ValidateDateTimeChangeForIsBetween(filterDateTimeControl);
        }
        private void OnDateTimeValueChange2(object sender, EventArgs e)
        {
            ValidateDateTimeChangeForIsBetween(filterDateTimeControl2);
        }

        /// <summary>
        /// For "&lt;=" it moves the bound one second later, so a chosen 10:00:00 is sent as
        /// 10:00:01. Every other operator gets the date unchanged.
        /// </summary>
        private object GetDateTimeValue(FilterDateTimeControl filterDateTimeControl)
        {
            if (FilterLogicComboEditorValue != null && FilterLogicComboEditorValue == LessOrEqulaOp)
            {
                return  filterDateTimeControl.FilterValue.AddSeconds(1);
            }
            return filterDateTimeControl.FilterValue;
        }

        /// <summary>
        /// Only in between mode: if the first date is after the second, it warns and restores the
        /// edited control to its last accepted value. Otherwise it records the current value as
        /// accepted. The "&lt;=" adjustment does not apply here because the operator is "&gt;&lt;".
        /// </summary>
        private void ValidateDateTimeChangeForIsBetween(FilterDateTimeControl dateTimeControl)
        {
            if (FilterLogicComboEditorValue != null && FilterLogicComboEditorValue == IsBetweenOp)
            {
                if ((DateTime)FilterValue > (DateTime)FilterValue2)
                {
                    Elvizo.ESD.CM.MessageBox.Show(WindowsFormsResources.IsBetweenDateWarning,WindowsFormsResources.ExecutionHistoryString,MessageButtons.OK,MessageIcon.Warning);
                    dateTimeControl.FilterValue =dateTimeControl.OriginalFilterValue;
                }
                else
                {
                    dateTimeControl.OriginalFilterValue = dateTimeControl.FilterValue;
                }
            }
        }
    }
}
