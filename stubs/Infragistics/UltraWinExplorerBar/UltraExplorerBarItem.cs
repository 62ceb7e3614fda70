// Stand-in for Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem: one link (or separator) of an explorer bar group.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinExplorerBar
{
    /// <summary>
    /// An item of a group: a hyperlink the user clicks, or a separator.
    /// </summary>
    public class UltraExplorerBarItem
    {
        private string text;

        public UltraExplorerBarItem()
        {
            Settings = new UltraExplorerBarItemSettings();
        }

        public UltraExplorerBarItem(string key)
            : this()
        {
            Key = key;
        }

        public string Key { get; set; }

        public string Text
        {
            get { return text ?? Key ?? string.Empty; }
            set { text = value; Changed(); }
        }

        public string ToolTipText { get; set; }

        public object Tag { get; set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }
        private bool visible = true;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Changed(); }
        }
        private bool enabled = true;

        public UltraExplorerBarItemSettings Settings { get; private set; }

        public UltraExplorerBarGroup Group { get; internal set; }

        private void Changed()
        {
            if (Group != null)
            {
                Group.Changed();
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// How an item (or all items) look.
    /// </summary>
    public class UltraExplorerBarItemSettings
    {
        public ItemStyle Style { get; set; }

        public DefaultableBoolean HotTracking { get; set; }

        public UIElementBorderStyle HotTrackBorderStyle { get; set; }

        public DefaultableBoolean UseDefaultImage { get; set; }

        public ExplorerBarAppearances AppearancesSmall { get; private set; } = new ExplorerBarAppearances();
    }

    /// <summary>
    /// The appearances of explorer bar groups or items.
    /// </summary>
    public class ExplorerBarAppearances
    {
        public Appearance Appearance { get; set; } = new Appearance();

        public Appearance HeaderAppearance { get; set; } = new Appearance();

        public Appearance HotTrackAppearance { get; set; } = new Appearance();
    }

    /// <summary>
    /// The items of a group, by index or key.
    /// </summary>
    public class UltraExplorerBarItemsCollection : IEnumerable<UltraExplorerBarItem>
    {
        private readonly UltraExplorerBarGroup group;
        private readonly List<UltraExplorerBarItem> items = new List<UltraExplorerBarItem>();

        internal UltraExplorerBarItemsCollection(UltraExplorerBarGroup group)
        {
            this.group = group;
        }

        /// <summary>
        /// The item with <paramref name="key"/>, or null.
        /// </summary>
        public UltraExplorerBarItem this[string key]
        {
            // A key no item has gives null here, unlike the Infragistics keyed collections, whose
            // string indexer throws for an unknown key.
            get { return items.Find(i => i.Key == key); }
        }

        public UltraExplorerBarItem Add(string key)
        {
            return Add(new UltraExplorerBarItem(key));
        }

        public UltraExplorerBarItem Add(UltraExplorerBarItem item)
        {
            Insert(items.Count, item);
            return item;
        }

        public void Insert(int index, UltraExplorerBarItem item)
        {
            item.Group = group;
            items.Insert(System.Math.Min(System.Math.Max(index, 0), items.Count), item);
            group.Changed();
        }

        public void Remove(UltraExplorerBarItem item)
        {
            if (items.Remove(item))
            {
                item.Group = null;
                group.Changed();
            }
        }

        public void Clear()
        {
            items.Clear();
            group.Changed();
        }

        public IEnumerator<UltraExplorerBarItem> GetEnumerator()
        {
            return ((IEnumerable<UltraExplorerBarItem>)items.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
