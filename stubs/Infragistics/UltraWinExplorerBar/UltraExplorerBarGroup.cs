// Stand-in for Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup: a titled group of link items in an explorer bar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinExplorerBar
{
    /// <summary>
    /// A group: a header and its items.
    /// </summary>
    public class UltraExplorerBarGroup
    {
        private readonly UltraExplorerBarItemsCollection items;
        private string text;
        private bool expanded = true;

        public UltraExplorerBarGroup()
        {
            items = new UltraExplorerBarItemsCollection(this);
        }

        public string Key { get; set; }

        public string Text
        {
            get { return text ?? Key ?? string.Empty; }
            set { text = value; Changed(); }
        }

        public UltraExplorerBarItemsCollection Items
        {
            get { return items; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }
        private bool visible = true;

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; Changed(); }
        }

        public UltraExplorerBar ExplorerBar { get; internal set; }

        internal void Changed()
        {
            if (ExplorerBar != null)
            {
                ExplorerBar.Rebuild();
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// The groups of an explorer bar.
    /// </summary>
    public class UltraExplorerBarGroupsCollection : IEnumerable<UltraExplorerBarGroup>
    {
        private readonly UltraExplorerBar bar;
        private readonly List<UltraExplorerBarGroup> groups = new List<UltraExplorerBarGroup>();

        internal UltraExplorerBarGroupsCollection(UltraExplorerBar bar)
        {
            this.bar = bar;
        }

        /// <summary>
        /// Only this one Add exists here. The real collection also adds groups by key and text,
        /// finds them by key or position, and removes them.
        /// </summary>
        public UltraExplorerBarGroup Add(UltraExplorerBarGroup group)
        {
            group.ExplorerBar = bar;
            groups.Add(group);
            bar.Rebuild();
            return group;
        }

        public IEnumerator<UltraExplorerBarGroup> GetEnumerator()
        {
            return ((IEnumerable<UltraExplorerBarGroup>)groups.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A group about to collapse; Cancel keeps it open.
    /// </summary>
    public class CancelableGroupEventArgs : CancelEventArgs
    {
        public CancelableGroupEventArgs(UltraExplorerBarGroup group)
        {
            Group = group;
        }

        public UltraExplorerBarGroup Group { get; private set; }
    }

    public delegate void GroupCollapsingEventHandler(object sender, CancelableGroupEventArgs e);

    /// <summary>
    /// The item the user clicked.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item)
        {
            Item = item;
        }

        public UltraExplorerBarItem Item { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);
}
