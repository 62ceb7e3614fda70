// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTabControl: tabs over page controls, the tab strip drawn by a WinForms TabControl.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>
    /// A tab control whose pages are <see cref="UltraTabPageControl"/>s placed in its Controls. A WinForms tab strip at
    /// the top shows the visible tabs; the selected tab's page fills the rest.
    /// </summary>
    public class UltraTabControl : Control, ISupportInitialize
    {
        private readonly TabControl strip = new TabControl();
        private readonly UltraTabsCollection tabs;
        private UltraTab selectedTab;
        private bool syncing;

        public UltraTabControl()
        {
            tabs = new UltraTabsCollection(this);
            strip.SelectedIndexChanged += OnStripSelectedIndexChanged;
            Controls.Add(strip);
        }

        public event SelectedTabChangedEventHandler SelectedTabChanged;

        public UltraTabsCollection Tabs
        {
            get { return tabs; }
        }

        /// <summary>
        /// The tab whose page shows; setting it shows that page and raises SelectedTabChanged.
        /// </summary>
        public UltraTab SelectedTab
        {
            get { return selectedTab; }
            set
            {
                if (value == selectedTab)
                {
                    return;
                }
                UltraTab previous = selectedTab;
                selectedTab = value;
                SyncStrip();
                PerformLayout();
                SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs(value));
            }
        }

        public UltraTabSharedControlsPage SharedControlsPage { get; set; }

        /// <summary>
        /// AllowTabClosing, UseFlatMode and UseOsThemes are only stored in this stub and change
        /// nothing shown, unlike Infragistics, where they add a close button to tabs and change how
        /// the tabs are drawn.
        /// </summary>
        public bool AllowTabClosing { get; set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        public void BeginInit()
        {
            syncing = true;
        }

        public void EndInit()
        {
            syncing = false;
            if (selectedTab == null || !selectedTab.Visible)
            {
                foreach (UltraTab tab in tabs)
                {
                    if (tab.Visible)
                    {
                        selectedTab = tab;
                        break;
                    }
                }
            }
            OnTabsChanged();
        }

        /// <summary>
        /// Redraws the strip after tabs were added or shown/hidden.
        /// </summary>
        internal void OnTabsChanged()
        {
            if (syncing)
            {
                return;
            }
            if (selectedTab != null && !selectedTab.Visible)
            {
                UltraTab previous = selectedTab;
                selectedTab = null;
                foreach (UltraTab tab in tabs)
                {
                    if (tab.Visible)
                    {
                        selectedTab = tab;
                        break;
                    }
                }
                if (selectedTab != previous)
                {
                    SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs(selectedTab));
                }
            }
            else if (selectedTab == null)
            {
                foreach (UltraTab tab in tabs)
                {
                    if (tab.Visible)
                    {
                        selectedTab = tab;
                        break;
                    }
                }
            }
            SyncStrip();
            PerformLayout();
        }

        private void SyncStrip()
        {
            bool old = syncing;
            syncing = true;
            try
            {
                strip.TabPages.Clear();
                foreach (UltraTab tab in tabs)
                {
                    if (tab.Visible)
                    {
                        strip.TabPages.Add(new TabPage(tab.Text) { Tag = tab });
                    }
                }
                for (int i = 0; i < strip.TabPages.Count; i++)
                {
                    if (strip.TabPages[i].Tag == selectedTab)
                    {
                        strip.SelectedIndex = i;
                    }
                }
            }
            finally
            {
                syncing = old;
            }
        }

        private void OnStripSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!syncing && strip.SelectedTab != null)
            {
                SelectedTab = strip.SelectedTab.Tag as UltraTab;
            }
        }

        /// <summary>
        /// Lays the pages out when the control first shows: a layout asked for while the form's
        /// designer code held layout suspended is dropped by its ResumeLayout(false).
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int stripHeight = strip.ItemSize.Height + 4;
            strip.SetBounds(0, 0, ClientSize.Width, stripHeight);
            Rectangle pageArea = new Rectangle(0, stripHeight, ClientSize.Width, Math.Max(0, ClientSize.Height - stripHeight));
            foreach (Control control in Controls)
            {
                UltraTabPageControl page = control as UltraTabPageControl;
                if (page != null)
                {
                    page.Bounds = pageArea;
                    page.Visible = page.Tab != null && page.Tab == selectedTab;
                }
                else if (control is UltraTabSharedControlsPage)
                {
                    control.Visible = false;
                }
            }
        }
    }
}
