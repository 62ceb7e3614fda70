/*
 * Hosts a breadcrumb navigation bar over embedded dataflows in the top row of a one-column table,
 * and whatever canvas is assigned in the row below. Setting DataflowNodes shows or hides the bar
 * from HasEmbeddedFlow and labels its root with Id, so both should be set first. Child locations
 * are filled on demand: the root lists top-level stages that own a child dataflow, and any other
 * location is found by stage name in the node tree. Picking a location rebuilds
 * SelectedBreadCrumbNode and SelectedFlow before NavigationBarSelectedLocationChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Infragistics.Win.Misc;
using Infragistics.Win.Misc.UltraWinNavigationBar;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    public partial class EditContextControl : UserControl, IEditContextControl
    {
        private IDataflowNode[] _dataflowNodes;
        private CanvasControl _control;

        public string Id { get; set; }

        public bool HasEmbeddedFlow { get; set; }

        public string SelectedFlow { get; set; }

        /// <summary>
        /// Top-level nodes that the navigation bar searches; assigning them re-runs
        /// InitializeNavigationBar, which reads HasEmbeddedFlow and Id as they stand at that
        /// moment.
        /// </summary>
        public IDataflowNode[] DataflowNodes { 
            get
            {
                return _dataflowNodes;
            }
            set
            {
                _dataflowNodes = value;
                InitializeNavigationBar();
            }
        }

        /// <summary>
        /// Swaps the hosted canvas in row 1: the previous one is removed from the table, a non-null
        /// new one is docked to fill, and null leaves the row empty; layout is suspended so the
        /// swap is laid out once.
        /// </summary>
        public CanvasControl CanvasControl
        {
            get
            {
                return _control;
            }
            set
            {                
                SuspendLayout();                
                if (_control != null)
                {
                    tableLayoutPanel1.Controls.Remove(_control);
                }
                _control = value;
                if (_control != null)
                {
                    tableLayoutPanel1.Controls.Add(_control, 0, 1);
                    _control.Dock = DockStyle.Fill;
                }
                ResumeLayout();
            }
        }

        public EditContextControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When HasEmbeddedFlow is false the bar is hidden and the root text is left as it was.
        /// </summary>
        public void InitializeNavigationBar()
        {
            ultraNavigationBar1.Visible = HasEmbeddedFlow;
            if (HasEmbeddedFlow)
            {
                ultraNavigationBar1.RootLocation.DisplayText = Id;
            }
        }

        public void SetNavigationBarSelection(string name)
        {
            ultraNavigationBar1.NavigateTo(name, false);
        }

        public BreadCrumbNode SelectedBreadCrumbNode
        {
            get;
            set;
        }

        public event EventHandler NavigationBarSelectedLocationChanged;

        /// <summary>
        /// Order matters: handlers of NavigationBarSelectedLocationChanged read
        /// SelectedBreadCrumbNode and SelectedFlow already updated, and the Infragistics event args
        /// are passed on as the EventArgs.
        /// </summary>
        private void OnNavigationBarSelectedLocationChanged(object sender, SelectedLocationChangedEventArgs e)
        {
            SetSelectedBreadCrumbNode(e.SelectedLocation);
            SelectedFlow = e.SelectedLocation.DisplayTextResolved;
            if (NavigationBarSelectedLocationChanged != null)
            { 
                NavigationBarSelectedLocationChanged(this, e);
            }
        }

        private void SetSelectedBreadCrumbNode(UltraNavigationBarLocation selectedLocation)
        {
            SelectedBreadCrumbNode = SetBreadCrumbNode(selectedLocation);
        }

        /// <summary>
        /// Builds the chain from the selected location up to the root, linking each node to its
        /// parent. For root &gt; A &gt; B with B selected, the result is B, whose Parent is A,
        /// whose Parent is root, whose Parent is null. Null input gives null.
        /// </summary>
        private BreadCrumbNode SetBreadCrumbNode(UltraNavigationBarLocation selectedLocation)
        {
            BreadCrumbNode selectedBreadCrumbNode = null;
            if (selectedLocation != null)
            {
                selectedBreadCrumbNode = new BreadCrumbNode(selectedLocation.DisplayTextResolved);
                UltraNavigationBarLocation parentLocation = selectedLocation.Parent;
                if (parentLocation != null)
                {
                    BreadCrumbNode parentNode = new BreadCrumbNode(parentLocation.DisplayTextResolved);
                    parentNode.Parent = SetBreadCrumbNode(parentLocation.Parent);
                    selectedBreadCrumbNode.Parent = parentNode;
                }
            }
            return selectedBreadCrumbNode;
        }

        private void OnNavigationBarInitializeLocations(object sender, InitializeLocationsEventArgs e)
        {
            // Locations can be requested while the control is being disposed; nothing is added
            // then.
            if (Disposing)
            {
                return;
            }
            // The root is recognised by its text equalling Id.
            if (e.ParentLocation.DisplayTextResolved == this.Id)
            {
                AddNavigationLocation(DataflowNodes, e.ParentLocation.Locations);
                return;
            }
            PopulateNavigationBar(DataflowNodes, e.ParentLocation.DisplayTextResolved, e.ParentLocation.Locations);            
        }

        /// <summary>
        /// Walks the node tree looking for stages named like the location text; each matching stage
        /// contributes its child flow's stages, and stages that do not match are searched one level
        /// deeper through their own child flow. Stages without a child flow or without a Structure
        /// are skipped. Because matching is by name alone, every matching stage found on the way
        /// adds to the same collection.
        /// </summary>
        private void PopulateNavigationBar(IEnumerable<IDataflowNode> nodes, string displayTextResolved, NavigationBarLocationsCollection locations)
        {
            if (nodes == null)
            {
                return;
            }
            foreach (IDataflowNode node in nodes)
            {
                Stage stage = node as Stage;
                if (stage == null)
                {
                    continue;
                }
                Dataflow childflow = stage.ChildDataflow;
                if (displayTextResolved != stage.Name && childflow == null)
                {
                    continue;
                }
                if (childflow == null || childflow.Structure == null)
                {
                    continue;
                }
                var childflowNodes = childflow.Structure.Nodes;
                if (displayTextResolved == stage.Name)
                {
                    AddNavigationLocation(childflowNodes, locations);
                    continue;
                }
                PopulateNavigationBar(childflowNodes, displayTextResolved, locations);
            }
        }

        /// <summary>
        /// Adds one location per stage that owns a child dataflow, labelled with the stage name;
        /// other nodes are skipped, so only drill-down targets appear.
        /// </summary>
        private static void AddNavigationLocation(IEnumerable<IDataflowNode> nodes, NavigationBarLocationsCollection locations)
        {
            if (nodes == null)
            {
                return;
            }
            foreach (IDataflowNode node in nodes)
            {
                Stage stage = node as Stage;                
                if (stage == null || stage.ChildDataflow == null)
                {
                    continue;
                }
                UltraNavigationBarLocation location = new UltraNavigationBarLocation
                {
                    DisplayText = stage.Name,
                };
                locations.Add(location);                
            }
        }

        /// <summary>
        /// Resets only the child locations of the current selection; ResetAllLocations does the
        /// same from the root for the whole tree.
        /// </summary>
        public void ResetLocations()
        {
            ultraNavigationBar1.SelectedLocation.Locations.Reset(true);
        }

        public void ResetAllLocations()
        {
            ultraNavigationBar1.RootLocation.Locations.Reset(true);
        }
    }
}
