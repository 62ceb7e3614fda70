// Stand-in for Infragistics.Win.ValueList: the list of choices a grid cell or combo editor offers.
using System.ComponentModel;

namespace Infragistics.Win
{
    /// <summary>
    /// A named list of data value / display text pairs a cell or editor picks from.
    /// </summary>
    public class ValueList
    {
        private readonly ValueListItemsCollection items = new ValueListItemsCollection();

        public ValueList()
        {
        }

        /// <summary>
        /// The designer's form: a list known by a number.
        /// </summary>
        public ValueList(int id)
        {
            Key = id.ToString();
        }

        public string Key { get; set; }

        public ValueListDisplayStyle DisplayStyle { get; set; }

        public ValueListSortStyle SortStyle { get; set; }

        public ValueListItemsCollection ValueListItems
        {
            get { return items; }
        }

        /// <summary>
        /// The display text of the item holding <paramref name="dataValue"/>, or the value itself as text.
        /// </summary>
        public string GetText(object dataValue)
        {
            foreach (ValueListItem item in items)
            {
                if (Equals(item.DataValue, dataValue) || (item.DataValue != null && dataValue != null && item.DataValue.ToString() == dataValue.ToString()))
                {
                    return item.DisplayText;
                }
            }
            return dataValue == null ? string.Empty : dataValue.ToString();
        }

        /// <summary>
        /// The data value of the item showing <paramref name="text"/>; the text itself when none does.
        /// </summary>
        public object GetValue(string text)
        {
            foreach (ValueListItem item in items)
            {
                if (item.DisplayText == text)
                {
                    return item.DataValue;
                }
            }
            return text;
        }
    }

    /// <summary>
    /// One choice of a <see cref="ValueList"/>.
    /// </summary>
    public class ValueListItem
    {
        private string displayText;

        public ValueListItem()
        {
        }

        public ValueListItem(object dataValue)
        {
            DataValue = dataValue;
        }

        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            this.displayText = displayText;
        }

        public object DataValue { get; set; }

        /// <summary>
        /// The text shown; the data value as text when none was given.
        /// </summary>
        public string DisplayText
        {
            get { return displayText ?? (DataValue == null ? string.Empty : DataValue.ToString()); }
            set { displayText = value; }
        }

        /// <summary>
        /// Resource files name the properties to apply here; kept only.
        /// </summary>
        public string ForceApplyResources { get; set; }

        public override string ToString()
        {
            return DisplayText;
        }
    }

    /// <summary>
    /// The items of a <see cref="ValueList"/> or a combo editor. Changes raise <see cref="ListChanged"/>.
    /// </summary>
    public class ValueListItemsCollection : BindingList<ValueListItem>
    {
        /// <summary>
        /// Adds the item itself, with its data value and display text.
        /// </summary>
        public new ValueListItem Add(ValueListItem item)
        {
            base.Add(item);
            return item;
        }

        public ValueListItem Add(object dataValue)
        {
            ValueListItem item = new ValueListItem(dataValue);
            base.Add(item);
            return item;
        }

        public ValueListItem Add(object dataValue, string displayText)
        {
            ValueListItem item = new ValueListItem(dataValue, displayText);
            base.Add(item);
            return item;
        }

        public void AddRange(ValueListItem[] newItems)
        {
            foreach (ValueListItem item in newItems)
            {
                base.Add(item);
            }
        }
    }
}
