// Stand-in for Infragistics.Win.UltraWinTabControl.UltraTabPageControl and UltraTabSharedControlsPage: the panels tabs show.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>
    /// The page a tab shows; its tab control places it under the tab strip.
    /// </summary>
    public class UltraTabPageControl : Panel
    {
        public UltraTab Tab { get; internal set; }
    }

    /// <summary>
    /// The page of controls shared by all tabs; none are placed on it here, so it stays hidden.
    /// </summary>
    public class UltraTabSharedControlsPage : Panel
    {
    }

    /// <summary>
    /// The newly selected tab.
    /// </summary>
    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab)
        {
            Tab = tab;
        }

        public UltraTab Tab { get; private set; }
    }

    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);
}
