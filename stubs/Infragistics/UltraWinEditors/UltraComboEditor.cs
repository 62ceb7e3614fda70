// Stand-in for Infragistics.Win.UltraWinEditors.UltraComboEditor: a drop-down of value list items, built on the WinForms ComboBox.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>
    /// A combo box whose items are <see cref="ValueListItem"/>s: it shows their display texts and its
    /// <see cref="Value"/> is the selected item's data value.
    /// </summary>
    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        private readonly ValueListItemsCollection items = new ValueListItemsCollection();
        private DropDownStyle dropDownStyle;

        public UltraComboEditor()
        {
            items.ListChanged += (s, e) => SyncItems();
            Appearance = new Appearance();
        }

        /// <summary>
        /// Raised when the value changes, by selection or typing.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised when another item is selected.
        /// </summary>
        public event EventHandler SelectionChanged;

        public Appearance Appearance { get; set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        public new ValueListItemsCollection Items
        {
            get { return items; }
        }

        /// <summary>
        /// DropDownList allows only the items; DropDown also takes typed text.
        /// </summary>
        public new DropDownStyle DropDownStyle
        {
            get { return dropDownStyle; }
            set
            {
                dropDownStyle = value;
                base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            }
        }

        public new ValueListItem SelectedItem
        {
            get { return base.SelectedItem as ValueListItem; }
            set { base.SelectedItem = value; }
        }

        /// <summary>
        /// The selected item's data value (the typed text when none is selected); setting it selects the item
        /// with that data value or display text.
        /// </summary>
        public object Value
        {
            get
            {
                ValueListItem item = SelectedItem;
                if (item != null)
                {
                    return item.DataValue;
                }
                return base.DropDownStyle == ComboBoxStyle.DropDownList || string.IsNullOrEmpty(Text) ? null : Text;
            }
            set
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (Equals(items[i].DataValue, value) || (value != null && items[i].DisplayText == value.ToString()))
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
                SelectedIndex = -1;
                if (base.DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    Text = value == null ? string.Empty : value.ToString();
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void SyncItems()
        {
            object selected = base.SelectedItem;
            BeginUpdate();
            try
            {
                base.Items.Clear();
                foreach (ValueListItem item in items)
                {
                    base.Items.Add(item);
                }
                if (selected != null && base.Items.Contains(selected))
                {
                    base.SelectedItem = selected;
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTextUpdate(EventArgs e)
        {
            base.OnTextUpdate(e);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
