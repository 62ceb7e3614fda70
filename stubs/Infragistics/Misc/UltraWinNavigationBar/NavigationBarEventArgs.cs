// Stand-in for the Infragistics.Win.Misc.UltraWinNavigationBar event arguments and handler types.
using System;

namespace Infragistics.Win.Misc.UltraWinNavigationBar
{
    /// <summary>
    /// A location whose children the bar needs; the handler adds them to ParentLocation.Locations.
    /// </summary>
    public class InitializeLocationsEventArgs : EventArgs
    {
        public InitializeLocationsEventArgs(UltraNavigationBarLocation parentLocation)
        {
            ParentLocation = parentLocation;
        }

        public UltraNavigationBarLocation ParentLocation { get; private set; }
    }

    public delegate void InitializeLocationsHandler(object sender, InitializeLocationsEventArgs e);

    /// <summary>
    /// The newly selected location.
    /// </summary>
    public class SelectedLocationChangedEventArgs : EventArgs
    {
        public SelectedLocationChangedEventArgs(UltraNavigationBarLocation selectedLocation)
        {
            SelectedLocation = selectedLocation;
        }

        public UltraNavigationBarLocation SelectedLocation { get; private set; }
    }

    public delegate void SelectedLocationChangedHandler(object sender, SelectedLocationChangedEventArgs e);
}
