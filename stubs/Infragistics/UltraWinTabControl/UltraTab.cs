// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTab and its collection: one tab of an UltraTabControl.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>
    /// A tab: its text and the page it shows.
    /// </summary>
    public class UltraTab
    {
        private string text;
        private bool visible = true;
        private UltraTabPageControl tabPage;

        public UltraTab()
        {
        }

        public string Key { get; set; }

        public string Text
        {
            get { return text ?? Key ?? string.Empty; }
            set { text = value; Changed(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }

        /// <summary>
        /// Designer hint naming properties to take from resources; kept only.
        /// </summary>
        public string ForceApplyResources { get; set; }

        public UltraTabPageControl TabPage
        {
            get { return tabPage; }
            set
            {
                tabPage = value;
                if (value != null)
                {
                    value.Tab = this;
                }
            }
        }

        public UltraTabControl TabControl { get; internal set; }

        private void Changed()
        {
            if (TabControl != null)
            {
                TabControl.OnTabsChanged();
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// The tabs of a tab control, by index or key.
    /// </summary>
    public class UltraTabsCollection : IEnumerable<UltraTab>
    {
        private readonly UltraTabControl owner;
        private readonly List<UltraTab> tabs = new List<UltraTab>();

        internal UltraTabsCollection(UltraTabControl owner)
        {
            this.owner = owner;
        }

        public UltraTab this[int index]
        {
            get { return tabs[index]; }
        }

        public UltraTab this[string key]
        {
            // A key that no tab has gives null in this stub, unlike Infragistics, whose keyed
            // collection indexers throw for a key that is not there.
            get { return tabs.Find(t => t.Key == key); }
        }

        public void AddRange(UltraTab[] newTabs)
        {
            foreach (UltraTab tab in newTabs)
            {
                tab.TabControl = owner;
                tabs.Add(tab);
            }
            owner.OnTabsChanged();
        }

        public IEnumerator<UltraTab> GetEnumerator()
        {
            return tabs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
