// Stand-in for Infragistics.Win.Misc.UltraWinNavigationBar.UltraNavigationBarLocation: one place of a navigation bar, with its child places.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.Misc.UltraWinNavigationBar
{
    /// <summary>
    /// A location: its text, parent and child locations.
    /// </summary>
    public class UltraNavigationBarLocation
    {
        private readonly NavigationBarLocationsCollection locations;
        private string displayText;

        public UltraNavigationBarLocation()
        {
            locations = new NavigationBarLocationsCollection(this);
            Settings = new NavigationBarLocationSettings();
        }

        public string Key { get; set; }

        /// <summary>
        /// The text shown; setting it on a shown location redraws the bar.
        /// </summary>
        public string DisplayText
        {
            get { return displayText; }
            set
            {
                displayText = value;
                UltraNavigationBar bar = Bar;
                if (bar != null)
                {
                    bar.Rebuild();
                }
            }
        }

        /// <summary>
        /// The text shown: <see cref="DisplayText"/>, or the key when it is not set.
        /// </summary>
        public string DisplayTextResolved
        {
            get { return displayText ?? Key ?? string.Empty; }
        }

        public UltraNavigationBarLocation Parent { get; internal set; }

        public NavigationBarLocationsCollection Locations
        {
            get { return locations; }
        }

        public NavigationBarLocationSettings Settings { get; private set; }

        internal UltraNavigationBar Owner { get; set; }

        internal UltraNavigationBar Bar
        {
            get
            {
                UltraNavigationBarLocation location = this;
                while (location.Parent != null)
                {
                    location = location.Parent;
                }
                return location.Owner;
            }
        }

        public override string ToString()
        {
            return DisplayTextResolved;
        }
    }

    /// <summary>
    /// The child locations of a location.
    /// </summary>
    public class NavigationBarLocationsCollection : IEnumerable<UltraNavigationBarLocation>
    {
        private readonly UltraNavigationBarLocation owner;
        private readonly List<UltraNavigationBarLocation> locations = new List<UltraNavigationBarLocation>();

        internal NavigationBarLocationsCollection(UltraNavigationBarLocation owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// True once the children were filled (through InitializeLocations or Add).
        /// </summary>
        internal bool Initialized { get; set; }

        public UltraNavigationBarLocation Add(UltraNavigationBarLocation location)
        {
            location.Parent = owner;
            locations.Add(location);
            return location;
        }

        /// <summary>
        /// Removes the children; with <paramref name="reinitialize"/> they are asked for again next time.
        /// </summary>
        public void Reset(bool reinitialize)
        {
            foreach (UltraNavigationBarLocation location in locations)
            {
                location.Parent = null;
            }
            locations.Clear();
            Initialized = !reinitialize;
        }

        public IEnumerator<UltraNavigationBarLocation> GetEnumerator()
        {
            return ((IEnumerable<UltraNavigationBarLocation>)locations.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
