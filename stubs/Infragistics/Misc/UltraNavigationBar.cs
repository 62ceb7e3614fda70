// Stand-in for Infragistics.Win.Misc.UltraNavigationBar: a breadcrumb strip of locations, built on the WinForms ToolStrip.
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc.UltraWinNavigationBar;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// A breadcrumb bar: one split button per location from the root to the selected one. A button selects its
    /// location; its drop-down lists the child locations (asked for through InitializeLocations the first time).
    /// </summary>
    public class UltraNavigationBar : ToolStrip, System.ComponentModel.ISupportInitialize
    {
        private readonly UltraNavigationBarLocation rootLocation;
        private readonly NavigationBarLocationSettings locationSettings = new NavigationBarLocationSettings();
        private UltraNavigationBarLocation selectedLocation;

        public UltraNavigationBar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            RenderMode = ToolStripRenderMode.System;
            CanOverflow = true;
            rootLocation = new UltraNavigationBarLocation { Key = "Root" };
            rootLocation.Owner = this;
            selectedLocation = rootLocation;
            Rebuild();
        }

        public event InitializeLocationsHandler InitializeLocations;

        public event SelectedLocationChangedHandler SelectedLocationChanged;

        public UltraNavigationBarLocation RootLocation
        {
            get { return rootLocation; }
        }

        /// <summary>
        /// The location shown last; setting it rebuilds the strip and raises SelectedLocationChanged.
        /// </summary>
        public UltraNavigationBarLocation SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                UltraNavigationBarLocation location = value ?? rootLocation;
                if (location == selectedLocation)
                {
                    return;
                }
                selectedLocation = location;
                Rebuild();
                SelectedLocationChanged?.Invoke(this, new SelectedLocationChangedEventArgs(location));
            }
        }

        public void BeginInit()
        {
        }

        /// <summary>
        /// Shows the root location with the settings the designer gave it.
        /// </summary>
        public void EndInit()
        {
            Rebuild();
        }

        public NavigationBarLocationSettings LocationSettings
        {
            get { return locationSettings; }
        }

        public int NonAutoSizeHeight
        {
            get { return Height; }
            set { Height = value; }
        }

        /// <summary>
        /// Selects the location at <paramref name="path"/>: display texts from the root, separated by "\" (the
        /// root's own text may lead). A single text not below the root is looked for deeper. False when not found.
        /// </summary>
        public bool NavigateTo(string path, bool fireEvent)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string[] parts = path.Split('\\');
            int start = parts[0] == rootLocation.DisplayTextResolved ? 1 : 0;
            UltraNavigationBarLocation location = rootLocation;
            for (int i = start; i < parts.Length && location != null; i++)
            {
                EnsureLocations(location);
                location = FindChild(location, parts[i]);
            }
            if (location == null && parts.Length - start == 1)
            {
                location = FindDescendant(rootLocation, parts[start], 0);
            }
            if (location == null)
            {
                return false;
            }
            SelectedLocation = location;
            return true;
        }

        private static UltraNavigationBarLocation FindChild(UltraNavigationBarLocation parent, string text)
        {
            foreach (UltraNavigationBarLocation child in parent.Locations)
            {
                if (child.DisplayTextResolved == text)
                {
                    return child;
                }
            }
            return null;
        }

        private UltraNavigationBarLocation FindDescendant(UltraNavigationBarLocation parent, string text, int depth)
        {
            if (depth > 8)
            {
                return null;
            }
            EnsureLocations(parent);
            UltraNavigationBarLocation found = FindChild(parent, text);
            if (found != null)
            {
                return found;
            }
            foreach (UltraNavigationBarLocation child in parent.Locations)
            {
                found = FindDescendant(child, text, depth + 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Asks the program for a location's children when it has none yet.
        /// </summary>
        internal void EnsureLocations(UltraNavigationBarLocation location)
        {
            if (location.Locations.Initialized)
            {
                return;
            }
            location.Locations.Initialized = true;
            InitializeLocations?.Invoke(this, new InitializeLocationsEventArgs(location));
        }

        /// <summary>
        /// Shows the path from the root to the selected location.
        /// </summary>
        internal void Rebuild()
        {
            SuspendLayout();
            Items.Clear();
            var path = new System.Collections.Generic.List<UltraNavigationBarLocation>();
            for (UltraNavigationBarLocation location = selectedLocation; location != null; location = location.Parent)
            {
                path.Insert(0, location);
            }
            if (path.Count == 0 || path[0] != rootLocation)
            {
                path.Insert(0, rootLocation);
            }
            foreach (UltraNavigationBarLocation location in path)
            {
                Items.Add(CreateButton(location));
            }
            ResumeLayout();
        }

        private ToolStripSplitButton CreateButton(UltraNavigationBarLocation location)
        {
            Appearance appearance = location.Settings.Appearance ?? locationSettings.Appearance;
            ToolStripSplitButton button = new ToolStripSplitButton(location.DisplayTextResolved)
            {
                Tag = location,
                Image = appearance == null ? null : appearance.ImageResolved,
                DisplayStyle = ToolStripItemDisplayStyle.ImageAndText
            };
            button.ButtonClick += (s, e) => SelectedLocation = location;
            button.DropDownOpening += (s, e) => FillDropDown(button, location);
            // A placeholder keeps the arrow usable before the children are known.
            button.DropDownItems.Add(new ToolStripMenuItem("...") { Enabled = false });
            return button;
        }

        private void FillDropDown(ToolStripSplitButton button, UltraNavigationBarLocation location)
        {
            EnsureLocations(location);
            button.DropDownItems.Clear();
            foreach (UltraNavigationBarLocation child in location.Locations)
            {
                UltraNavigationBarLocation target = child;
                Appearance appearance = child.Settings.Appearance ?? locationSettings.Appearance;
                ToolStripMenuItem item = new ToolStripMenuItem(child.DisplayTextResolved, appearance == null ? null : appearance.ImageResolved);
                item.Click += (s, e) => SelectedLocation = target;
                button.DropDownItems.Add(item);
            }
            if (button.DropDownItems.Count == 0)
            {
                button.DropDownItems.Add(new ToolStripMenuItem("(none)") { Enabled = false });
            }
        }
    }

    /// <summary>
    /// The look of locations.
    /// </summary>
    public class NavigationBarLocationSettings
    {
        public Appearance Appearance { get; set; }
    }
}
