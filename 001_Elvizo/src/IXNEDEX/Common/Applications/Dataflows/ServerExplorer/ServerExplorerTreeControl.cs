/*
 * Shows a tree of explorer items produced by a ServerExplorerBuilder, with a hosted search box
 * above it that hides nodes not matching the typed text. A toolbar and a right-click menu are
 * rebuilt from the action items of the first selected node whenever the selection changes.
 * Clicking a tool either runs the delegate stored on the tool or, for several selected items,
 * sends Delete or Export to the item helper. The tree also supports dragging selected items onto
 * other nodes, renaming with validation that pins the selection to a badly named node, per-node
 * tooltips, and reloading on a RefreshEvent while visible. Builder must be set before LoadTree, a
 * refresh or a label edit, and only the control's Size is persisted through the plug-in settings
 * store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Controls;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Controls.Wpf.SearchTextBox;
using Elvizo.ESDCommonUI;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using log4net;
using UserControl = Elvizo.ESD.Controls.UserControl;
using MessageBox = Elvizo.ESD.CM.MessageBox;
using Resources = Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources;
using Settings = Elvizo.ESD.EnterpriseServer.PlugInSDK.Base.Settings;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    /// <summary>
    /// The control that displays the Server Explorer
    /// </summary>
    public class ServerExplorerTreeControl : UserControl
    {
        /// <summary>
        /// Used only for the Debug traces around LoadTree and RefreshEvent handling.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ServerExplorerTreeControl));

        /// <summary>
        /// Key shared by LoadSettings and SaveSettings; changing it means earlier saved sizes are
        /// no longer found.
        /// </summary>
        private const string SERVER_EXPLORER_SETTINGS = "ServerExplorerSettings";

        /// <summary>
        /// Indicates if the server explorer is read only
        /// </summary>
        private bool readOnly;

        /// <summary>
        /// The builder for the tree
        /// </summary>
        private ServerExplorerBuilder builder;

        /// <summary>
        /// The tree that displays the server items
        /// </summary>
        private Elvizo.ESD.Controls.TreeView serverTreeView;

        /// <summary>
        /// The toolbars manager for the toolbar and the context menu
        /// </summary>
        private Elvizo.ESD.Controls.ToolBarsManager toolBarsManager;

        /// <summary>
        /// The four dock areas are tied to toolBarsManager in InitializeComponent, so the toolbar
        /// can dock on any edge of this control.
        /// </summary>
        private UltraToolbarsDockArea _ScrollablePanel_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _ScrollablePanel_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _ScrollablePanel_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _ScrollablePanel_Toolbars_Dock_Area_Bottom;

        /// <summary>
        /// The node whose label is currently being edited with an invalid value
        /// </summary>
        private UltraTreeNode nodeInEditState;

        /// <summary>
        /// Manages the event subscriptions
        /// </summary>
        private EventHelper eventHelper;

        /// <summary>
        /// Hosts the search text box
        /// </summary>
        private ElementHost searchTextBoxHost;

        /// <summary>
        /// Holds the search box host in row 0 and the tree in row 1.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel;

        private Container components;

        /// <summary>
        /// The filter provider for the tree
        /// </summary>
        private readonly ServerExplorerFilter filterProvider = new ServerExplorerFilter();

        /// <summary>
        /// Provides item helper methods
        /// </summary>
        public ServerExplorerItemHelper ServerExplorerItemHelper { get; set; }

        /// <summary>
        /// The search text box that allows filtering of the treeview
        /// </summary>
        private readonly SearchTextBox searchTextBox = new SearchTextBox(); 
        
        /// <summary>
        /// Used to manage tooltips for the tree
        /// </summary>
        private readonly System.Windows.Forms.ToolTip tooltip = new System.Windows.Forms.ToolTip();

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerExplorerTreeControl"/> class.
        /// </summary>
        public ServerExplorerTreeControl()
        {
            // Must run first: the two calls below dereference serverTreeView and
            // searchTextBoxHost, which only exist once InitializeComponent has created them.
            InitializeComponent();

            InitializeEventSubscriptions();
            InitializeSearchTextBox();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed teardown happens only on an explicit Dispose; the finalizer path goes
            // straight to the base class.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // Disposing the helper and detaching its mediator stops RefreshEvent from reaching
                // this control after disposal; EventMediator must not be used afterwards because
                // eventHelper becomes null.
                if (eventHelper != null)
                {
                    eventHelper.Dispose();
                    eventHelper.EventMediator = null;
                    eventHelper = null;
                }

                // Nodes are disposed depth-first before the collection is cleared, because Clear
                // would drop the references DisposeNodes walks.
                DisposeNodes(serverTreeView.Nodes);

                serverTreeView.ActiveNode = null;
                serverTreeView.Nodes.Clear();

                builder = null;

                // Tool tags, images and captions are stripped before the collections are cleared,
                // so the action delegates held in the tags are released.
                DisposeTools(toolBarsManager.Tools);

                toolBarsManager.Tools.Clear();
                // Each toolbar keeps its own tool list, separate from the manager's Tools
                // collection, so both are cleared.
                foreach (UltraToolbarBase toolbar in toolBarsManager.Toolbars)
                {
                    toolbar.Tools.Clear();
                }

                toolBarsManager.Toolbars.Clear();

                // Detaches the context menu that InitializeComponent bound to the tree under the
                // key "PopupMenuTool".
                toolBarsManager.SetContextMenuUltra(serverTreeView, null);

                // These two handlers are attached only by SetReadOnly; the rest were attached in
                // InitializeComponent and InitializeEventSubscriptions.
                serverTreeView.BeforeLabelEdit -= serverTreeView_BeforeLabelEdit;
                toolBarsManager.BeforeToolDropdown -= toolBarsManager_BeforeToolDropdown;

                serverTreeView.MouseEnterElement -= OnServerExplorerMouseEnterElement;
                serverTreeView.MouseLeaveElement -= OnServerExplorerMouseLeaveElement;
                serverTreeView.DragOver -= serverTreeView_DragOver;
                serverTreeView.AfterSelect -= serverTreeView_AfterSelect;
                serverTreeView.BeforeSelect -= serverTreeView_BeforeSelect;
                serverTreeView.MouseDown -= serverTreeView_MouseDown;
                serverTreeView.MouseMove -= serverTreeView_MouseMove;
                serverTreeView.DoubleClick -= serverTreeView_DoubleClick;
                serverTreeView.DragDrop -= serverTreeView_DragDrop;
                serverTreeView.ValidateLabelEdit -= serverTreeView_ValidateLabelEdit;

                toolBarsManager.BeforeToolbarListDropdown -= toolBarsManager_BeforeToolbarListDropdown;
                toolBarsManager.ToolClick -= toolBarsManager_ToolClick;

                // Guards against disposing the tree a second time.
                if (!serverTreeView.IsDisposed)
                    serverTreeView.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Disposes the tools beloning to the specified collection
        /// </summary>
        /// <param name="tools">The collection whose tools should be removed</param>
        private void DisposeTools(KeyedSubObjectsCollectionBase tools)
        {
            // Popup tools are recursed into so that buttons nested in submenus are also stripped.
            foreach (ToolBase tool in tools)
            {
                //recurse through popup tools to get all items
                var popup = tool as PopupMenuTool;
                if (popup != null)
                {
                    DisposeTools(popup.Tools);
                }

                //remove references to ActionDelegates
                tool.SharedProps.Tag = null;
                // Clearing the image and caption drops the remaining references held by each
                // tool's shared properties.
                tool.SharedProps.AppearancesSmall.Appearance.Image = null;
                tool.SharedProps.Caption = null;
            }
        }

        /// <summary>
        /// Disposes the nodes belonging to the specificed collection
        /// </summary>
        /// <param name="nodes">The collection whose nodes should be removed</param>
        private void DisposeNodes(TreeNodesCollection nodes)
        {
            // The foreach casts every node, so the tree is expected to hold only
            // AbstractExplorerItem nodes; any other node type would throw here.
            foreach (AbstractExplorerItem node in nodes)
            {
                // Children are handled before their parent, so each node is disposed only after
                // its whole subtree.
                DisposeNodes(node.Nodes);

                node.Dispose();
            }
        }

        /// <summary>
        /// Sets the server explorer builder
        /// </summary>
        public ServerExplorerBuilder Builder
        {
            // Write-only. LoadTree calls builder.BuildNodes and label validation calls
            // builder.FolderExists, so both need a builder set.
            set { builder = value; }
        }

        /// <summary>
        /// Passes straight through to the EventHelper created in the constructor, which holds the
        /// RefreshEvent subscription.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        /// <summary>
        /// Gets the selected node
        /// </summary>
        public AbstractExplorerItem SelectedNode
        {
            get
            {
                // With no active node there is nothing to cast; otherwise the "as" cast yields
                // null for a node that is not an explorer item.
                if (serverTreeView.ActiveNode == null)
                    return null;
                
                return serverTreeView.ActiveNode as AbstractExplorerItem;
            }
        }

        /// <summary>
        /// Gets a list of selected nodes
        /// </summary>
        public List<AbstractExplorerItem> SelectedNodes
        {
            // Builds a new list on each call, and Cast throws if any selected node is not an
            // AbstractExplorerItem.
            get { return serverTreeView.SelectedNodes.Cast<AbstractExplorerItem>().ToList(); }
        }

        /// <summary>
        /// Gets or sets if the server explorer should be read only
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                // The handlers attached by SetReadOnly read readOnly when their events fire, so
                // they cancel only while the flag is true.
                if (readOnly)
                {
                    SetReadOnly();
                }
            }
        }

        /// <summary>
        /// Filters the tree, removing any nodes that dont match the string search criteria 
        /// </summary>
        private void FilterTree()
        {
            // The filter gets the current text before the walk, so every node is judged against
            // the same search string.
            filterProvider.Text = searchTextBox.Text;

            // Each root is filtered on its own; a root stays visible only if it or some descendant
            // passes the filter.
            foreach (var node in serverTreeView.Nodes)
            {
                FilterNodes(node);
            }
        }

        /// <summary>
        /// Filters individual treenodes, via the root node provided, according to the search text
        /// </summary>
        /// <param name="node">Root node of the underlying treeview</param>
        /// <returns></returns>
        private bool FilterNodes(UltraTreeNode node)
        {
            // A node starts out visible when it passes the filter itself.
            var showNode = !filterProvider.IsFiltered(node as AbstractExplorerItem);

            foreach (var child in node.Nodes)
            {
                // The recursive call comes first so every child is visited even when showNode is
                // already true; with the operands swapped, short-circuiting would skip the
                // remaining children and leave their visibility stale. Example: a folder that
                // fails the filter but has one matching child stays visible, and a matching folder
                // with no matching children stays visible while those children are hidden.
                showNode = FilterNodes(child) || showNode;
            }

            // The result is returned so the parent can stay visible for a matching descendant.
            node.Visible = showNode;

            return showNode;
        }

        /// <summary>
        /// Sets the readonly settings for various parts of the control
        /// </summary>
        private void SetReadOnly()
        {
            // Hiding the toolbars manager removes the toolbar, and the dropdown handler below
            // cancels popup dropdowns.
            toolBarsManager.Visible = false;
            // With AllowDrop off, the tree does not take part in drops, so DragOver and DragDrop
            // no longer move items.
            serverTreeView.AllowDrop = false;
            serverTreeView.BeforeLabelEdit += serverTreeView_BeforeLabelEdit;
            toolBarsManager.BeforeToolDropdown += toolBarsManager_BeforeToolDropdown;
        }

        /// <summary>
        /// Initializes the event subscriptions
        /// </summary>
        private void InitializeEventSubscriptions()
        {
            // The tooltip handlers are attached here rather than in InitializeComponent; Dispose
            // detaches both groups.
            serverTreeView.MouseEnterElement += OnServerExplorerMouseEnterElement;
            serverTreeView.MouseLeaveElement += OnServerExplorerMouseLeaveElement;

            // RefreshEvent is the only application event this control listens for, and it is
            // routed to OnRefreshEvent.
            var eventSubscriptions = new IEventSubscription[]
            {
                new EventSubscription(typeof(RefreshEvent), OnRefreshEvent)
            };

            eventHelper = new EventHelper(eventSubscriptions);
        }

        /// <summary>
        /// Initializes the searchtextbox settings
        /// </summary>
        private void InitializeSearchTextBox()
        {
            // Each Search event runs FilterTree again over the whole tree.
            searchTextBox.Search += (sender, args) => FilterTree();
            // The WPF search box is hosted in the ElementHost, whose Child InitializeComponent
            // left null.
            searchTextBoxHost.Child = searchTextBox;
        }
        
        /// <summary>
        /// Loads the server explorer tree
        /// </summary>
        public void LoadTree()
        {
            log.Debug("LoadTree started");
            
            // Layout is suspended while nodes are replaced, sorted, filtered and expanded, and
            // resumed once at the end.
            serverTreeView.SuspendLayout();

            //clear tree
            serverTreeView.Nodes.Clear();
            // The node pinned by a failed rename has just been cleared out of the tree, so the pin
            // is dropped with it.
            nodeInEditState = null;

            // A null builder throws here, so Builder has to be set before the first load.
            AbstractExplorerItem[] nodes = builder.BuildNodes();

            // A null result leaves the tree empty, with no sort, filter or selection applied.
            if (nodes != null)
            {
                serverTreeView.Nodes.AddRange(nodes);
                // Sorting uses ServerExplorerTreeSortComparer and is set after the nodes are
                // added.
                serverTreeView.Override.Sort = SortType.Ascending;
                serverTreeView.Override.SortComparer = new ServerExplorerTreeSortComparer();
                // The current search text is applied again so a reload does not reveal nodes the
                // user had filtered out.
                FilterTree();
                // Expanding after filtering leaves the hidden nodes hidden.
                serverTreeView.ExpandAll();
                // The first root is selected so the tree starts with a selection whenever it has
                // nodes.
                if (serverTreeView.Nodes.Count > 0)
                    serverTreeView.Nodes[0].Selected = true;
            }
            serverTreeView.ResumeLayout();

            serverTreeView.Override.SelectionType = SelectType.Single;
            log.Debug("LoadTree completed");
        }

        /// <summary>
        /// Loads the settings
        /// </summary>
        public void LoadSettings()
        {
            // The stored object is read back under the same key and type that SaveSettings writes.
            var settings = (ServerExplorerSettings)Settings.LoadObjectSetting(SERVER_EXPLORER_SETTINGS, typeof(ServerExplorerSettings));

            if (settings != null)
            {
                // When nothing comes back, the control keeps its current size.
                Size = settings.Size;
            }
        }

        /// <summary>
        /// Saves the settings
        /// </summary>
        public void SaveSettings()
        {
            // Size is the only value persisted.
            var settings = new ServerExplorerSettings
            {
                Size = Size
            };

            Settings.SaveSetting(SERVER_EXPLORER_SETTINGS, settings);      
        }

        /// <summary>
        /// Sets the toolbar buttons for the specified selected nodes
        /// </summary>
        /// <param name="nodes">The nodes selected</param>
        private void SetNodeToolbar(SelectedNodesCollection nodes)
        {
            try
            {
                // nodes[0] needs a non-empty collection; AfterSelect calls this only when there is
                // at least one new selection.
                bool multiNodesSelected = nodes.Count > 1;
                // The first selected node alone decides which actions are offered; the other
                // selections only affect visibility through multiNodesSelected.
                AbstractExplorerItem firstNode = nodes[0] as AbstractExplorerItem;

                // The context menu is looked up by the key that InitializeComponent used for
                // SetContextMenuUltra.
                var rightClickMenu = toolBarsManager.Tools["PopupMenuTool"] as PopupMenuTool;

                if (rightClickMenu == null)
                    return;

                // The menu's items and the manager's tools are cleared, then the menu is added
                // back so its key lookup still succeeds on the next selection.
                rightClickMenu.Tools.Clear();

                toolBarsManager.BeginUpdate();
                toolBarsManager.Tools.Clear();
                toolBarsManager.Tools.Add(rightClickMenu);

                // "toolBar" is the key of the toolbar created in InitializeComponent.
                UltraToolbar uToolbar = toolBarsManager.Toolbars["toolBar"];
                uToolbar.Tools.Clear();

                // A node without action items leaves the toolbar and menu empty, and the menu is
                // then hidden below.
                if (firstNode != null && firstNode.ActionItems != null)
                {
                    foreach (ActionItem action in firstNode.ActionItems)
                    {
                        if (action.ActionDelegate != null)
                        {
                            // The same tool is placed on both the toolbar and the context menu, so
                            // both offer the same set of actions.
                            ButtonTool button = CreateButtonTool(action, multiNodesSelected, firstNode.HasPermission(action));

                            uToolbar.Tools.Add(button);
                            rightClickMenu.Tools.Add(button);
                        }
                        else
                        {
                            // note this code assumes it will be a group with child actions
                            var popupMenu = new PopupMenuTool(action.Key) {SharedProps = {AppearancesSmall = {Appearance = {Image = action.Painter.Image}}}};
                            popupMenu.SharedProps.Caption = action.Label;
                            popupMenu.DropDownArrowStyle = DropDownArrowStyle.Standard;

                            // A group's visibility follows only the multi-selection rule;
                            // permissions are checked for each child in CreateButtonTool.
                            bool visible = !multiNodesSelected || action.AllowMultiSelectedNodes;
                            popupMenu.SharedProps.Visible = visible;

                            // A group action is expected to have child action items, since this
                            // loop reads them without a null check.
                            foreach (var child in action.ActionItems)
                            {
                                var button = CreateButtonTool(child, multiNodesSelected, firstNode.HasPermission(child));
                                popupMenu.Tools.Add(button);
                            }

                            // The popup is registered with the manager before it is placed on the
                            // toolbar and the menu.
                            toolBarsManager.Tools.Add(popupMenu);
                            uToolbar.Tools.Add(popupMenu);
                            rightClickMenu.Tools.Add(popupMenu);
                        }
                    }
                }
                
                // An empty context menu is hidden so right-clicking shows nothing.
                rightClickMenu.SharedProps.Visible = rightClickMenu.Tools.Count != 0;
            }
            finally
            {
                // EndUpdate runs in finally so the manager is not left in update mode if building
                // the tools throws.
                toolBarsManager.EndUpdate();
            }
        }

        /// <summary>
        /// Creates a button on the toolbar that will execute an action/command based on the selected node
        /// </summary>
        /// <param name="actionItem">The action completed</param>
        /// <param name="multiNodesSelected">If more than one node is currently selected</param>
        /// <param name="hasPermission">If the user has permission to take the action</param>
        /// <returns></returns>
        private ButtonTool CreateButtonTool(ActionItem actionItem, bool multiNodesSelected, bool hasPermission)
        {
            // The action key becomes the tool key in the manager's keyed Tools collection, so keys
            // must be unique across a node's actions and child actions.
            ButtonTool buttonTool = new ButtonTool(actionItem.Key);
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = actionItem.Painter.Image;
            buttonTool.SharedProps.Caption = actionItem.Label;
            // ToolClick reads this tag back as an ActionHandler and runs it when one node is
            // selected.
            buttonTool.SharedProps.Tag = actionItem.ActionDelegate;
            
            // Example: with two nodes selected and AllowMultiSelectedNodes false, the button is
            // hidden. With one node selected, an action that needs a permission the user lacks is
            // also hidden. An action requiring Permissions.None ignores hasPermission.
            bool visible = !multiNodesSelected || actionItem.AllowMultiSelectedNodes;
            if (actionItem.RequredPermission != Permissions.None) visible &= hasPermission;
            buttonTool.SharedProps.Visible = visible;

            // Adding the button to the manager is what lets the caller put it on toolbars and
            // menus.
            toolBarsManager.Tools.Add(buttonTool);

            return buttonTool;
        }

        /// <summary>
        /// Creates and lays out the child controls
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ServerExplorerTreeControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            UltraToolbar ultraToolbar1 = new UltraToolbar("toolBar");
            PopupMenuTool popupMenuTool1 = new PopupMenuTool("PopupMenuTool");
            PopupMenuTool popupMenuTool2 = new PopupMenuTool("PopupMenuTool");
            serverTreeView = new Elvizo.ESD.Controls.TreeView();
            toolBarsManager = new Elvizo.ESD.Controls.ToolBarsManager();
            _ScrollablePanel_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            _ScrollablePanel_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            _ScrollablePanel_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            _ScrollablePanel_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            searchTextBoxHost = new ElementHost();
            tableLayoutPanel = new TableLayoutPanel();
            ((ISupportInitialize)serverTreeView).BeginInit();
            ((ISupportInitialize)toolBarsManager).BeginInit();
            tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // serverTreeView
            // 
            serverTreeView.AllowDrop = true;
            toolBarsManager.SetContextMenuUltra(serverTreeView, "PopupMenuTool");
            resources.ApplyResources(serverTreeView, "serverTreeView");
            serverTreeView.HideSelection = false;
            serverTreeView.ImageTransparentColor = Color.Magenta;
            serverTreeView.Name = "serverTreeView";
            serverTreeView.UseFlatMode = DefaultableBoolean.False;
            serverTreeView.UseOsThemes = DefaultableBoolean.True;
            serverTreeView.ViewStyle = ViewStyle.Standard;
            serverTreeView.AfterSelect += serverTreeView_AfterSelect;
            serverTreeView.BeforeSelect += serverTreeView_BeforeSelect;
            serverTreeView.ValidateLabelEdit += serverTreeView_ValidateLabelEdit;
            serverTreeView.DragDrop += serverTreeView_DragDrop;
            serverTreeView.DragOver += serverTreeView_DragOver;
            serverTreeView.DoubleClick += serverTreeView_DoubleClick;
            serverTreeView.MouseDown += serverTreeView_MouseDown;
            serverTreeView.MouseMove += serverTreeView_MouseMove;
            // 
            // toolBarsManager
            // 
            appearance1.BackColor = SystemColors.Control;
            appearance1.BackColor2 = SystemColors.Window;
            appearance1.BackGradientAlignment = GradientAlignment.Form;
            appearance1.BackGradientStyle = GradientStyle.Vertical;
            appearance1.ForeColor = SystemColors.MenuText;
            toolBarsManager.Appearance = appearance1;
            toolBarsManager.DesignerFlags = 1;
            toolBarsManager.DockWithinContainer = this;
            toolBarsManager.ImageTransparentColor = Color.Magenta;
            toolBarsManager.LockToolbars = true;
            appearance2.BackColor = SystemColors.Menu;
            toolBarsManager.MenuSettings.Appearance = appearance2;
            toolBarsManager.ShowFullMenusDelay = 500;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] { popupMenuTool1 });
            ultraToolbar1.Settings.AllowCustomize = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowFloating = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = DefaultableBoolean.False;
            ultraToolbar1.Settings.ToolDisplayStyle = ToolDisplayStyle.DefaultForToolType;
            resources.ApplyResources(ultraToolbar1, "ultraToolbar1");
            toolBarsManager.Toolbars.AddRange(new UltraToolbar[] { ultraToolbar1 });
            resources.ApplyResources(popupMenuTool2.SharedPropsInternal, "popupMenuTool2.SharedPropsInternal");
            popupMenuTool2.ForceApplyResources = "SharedPropsInternal";
            toolBarsManager.Tools.AddRange(new ToolBase[] { popupMenuTool2 });
            toolBarsManager.UseFlatMode = DefaultableBoolean.False;
            toolBarsManager.UseOsThemes = DefaultableBoolean.True;
            toolBarsManager.BeforeToolbarListDropdown += toolBarsManager_BeforeToolbarListDropdown;
            toolBarsManager.ToolClick += toolBarsManager_ToolClick;
            // 
            // _ScrollablePanel_Toolbars_Dock_Area_Left
            // 
            _ScrollablePanel_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            _ScrollablePanel_Toolbars_Dock_Area_Left.BackColor = SystemColors.Control;
            _ScrollablePanel_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            _ScrollablePanel_Toolbars_Dock_Area_Left.ForeColor = SystemColors.MenuText;
            resources.ApplyResources(_ScrollablePanel_Toolbars_Dock_Area_Left, "_ScrollablePanel_Toolbars_Dock_Area_Left");
            _ScrollablePanel_Toolbars_Dock_Area_Left.Name = "_ScrollablePanel_Toolbars_Dock_Area_Left";
            _ScrollablePanel_Toolbars_Dock_Area_Left.ToolbarsManager = toolBarsManager;
            // 
            // _ScrollablePanel_Toolbars_Dock_Area_Right
            // 
            _ScrollablePanel_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            _ScrollablePanel_Toolbars_Dock_Area_Right.BackColor = SystemColors.Control;
            _ScrollablePanel_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            _ScrollablePanel_Toolbars_Dock_Area_Right.ForeColor = SystemColors.MenuText;
            resources.ApplyResources(_ScrollablePanel_Toolbars_Dock_Area_Right, "_ScrollablePanel_Toolbars_Dock_Area_Right");
            _ScrollablePanel_Toolbars_Dock_Area_Right.Name = "_ScrollablePanel_Toolbars_Dock_Area_Right";
            _ScrollablePanel_Toolbars_Dock_Area_Right.ToolbarsManager = toolBarsManager;
            // 
            // _ScrollablePanel_Toolbars_Dock_Area_Top
            // 
            _ScrollablePanel_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            _ScrollablePanel_Toolbars_Dock_Area_Top.BackColor = SystemColors.Control;
            _ScrollablePanel_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            _ScrollablePanel_Toolbars_Dock_Area_Top.ForeColor = SystemColors.MenuText;
            resources.ApplyResources(_ScrollablePanel_Toolbars_Dock_Area_Top, "_ScrollablePanel_Toolbars_Dock_Area_Top");
            _ScrollablePanel_Toolbars_Dock_Area_Top.Name = "_ScrollablePanel_Toolbars_Dock_Area_Top";
            _ScrollablePanel_Toolbars_Dock_Area_Top.ToolbarsManager = toolBarsManager;
            // 
            // _ScrollablePanel_Toolbars_Dock_Area_Bottom
            // 
            _ScrollablePanel_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            _ScrollablePanel_Toolbars_Dock_Area_Bottom.BackColor = SystemColors.Control;
            _ScrollablePanel_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            _ScrollablePanel_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.MenuText;
            resources.ApplyResources(_ScrollablePanel_Toolbars_Dock_Area_Bottom, "_ScrollablePanel_Toolbars_Dock_Area_Bottom");
            _ScrollablePanel_Toolbars_Dock_Area_Bottom.Name = "_ScrollablePanel_Toolbars_Dock_Area_Bottom";
            _ScrollablePanel_Toolbars_Dock_Area_Bottom.ToolbarsManager = toolBarsManager;
            // 
            // searchTextBoxHost
            // 
            resources.ApplyResources(searchTextBoxHost, "searchTextBoxHost");
            searchTextBoxHost.Name = "searchTextBoxHost";
            searchTextBoxHost.Child = null;
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.Controls.Add(serverTreeView, 0, 1);
            tableLayoutPanel.Controls.Add(searchTextBoxHost, 0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // ServerExplorerTreeControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(tableLayoutPanel);
            Controls.Add(_ScrollablePanel_Toolbars_Dock_Area_Left);
            Controls.Add(_ScrollablePanel_Toolbars_Dock_Area_Right);
            Controls.Add(_ScrollablePanel_Toolbars_Dock_Area_Bottom);
            Controls.Add(_ScrollablePanel_Toolbars_Dock_Area_Top);
            MinimumSize = new Size(150, 250);
            Name = "ServerExplorerTreeControl";
            ((ISupportInitialize)serverTreeView).EndInit();
            ((ISupportInitialize)toolBarsManager).EndInit();
            tableLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #region Event Handlers

        /// <summary>
        /// Validates what the user typed during a label edit
        /// </summary>
        private void serverTreeView_ValidateLabelEdit(object sender, ValidateLabelEditEventArgs e)
        {
            // A root node has no parent, so parent is null and FolderExists receives null for
            // top-level names.
            AbstractExplorerItem eNode = (AbstractExplorerItem)e.Node;
            AbstractExplorerItem parent = (AbstractExplorerItem)e.Node.Parent;

            bool showMessage = false;
            string message = string.Empty;

            //make sure it is not empty
            if (String.IsNullOrEmpty(e.LabelEditText))
            {
                // An empty name is rejected with the blank-label message.
                message = Resources.BlankLabel;
                showMessage = true;
            }
            else if (e.LabelEditText != e.OriginalText && builder.FolderExists(e.LabelEditText, parent))
            {
                // The duplicate check is skipped when the text is unchanged, so keeping the
                // original name is never reported as a clash with itself.
                message = Resources.ExistsLabel;
                showMessage = true;
            }

            if (showMessage)
            {
                // The warning is shown before the label is reset and the node is pinned.
                MessageBox.Show(message, Resources.ServerExplorerCaption, MessageButtons.OK, MessageIcon.Warning);
                
                // Restoring the original label keeps a rejected name out of the node while the
                // editor stays open.
                eNode.Label = e.OriginalText;
                // This node is remembered so that BeforeSelect can block selection changes until a
                // valid name is entered. It is cleared again on the next valid edit, or when the
                // tree is reloaded or the node leaves it.
                nodeInEditState = e.Node;
            }
            else
            {
                // Only a name that passes both checks is written to the node and releases the pin.
                eNode.Label = e.LabelEditText;
                nodeInEditState = null;
            }

            // The editor stays open exactly when the name was rejected, so the user must correct
            // it.
            e.StayInEditMode = showMessage;
        }

        /// <summary>
        /// Handles AfterSelect events for the treeview
        /// </summary>
        private void serverTreeView_AfterSelect(object sender, SelectEventArgs e)
        {
            // Read-only mode skips the rebuild because its toolbar is hidden; an empty new
            // selection keeps the previous tools.
            if (!readOnly && e.NewSelections.Count > 0)
            {
                SetNodeToolbar(e.NewSelections);
            }
        }

        /// <summary>
        /// Handles BeforeSelect events for the treeview
        /// </summary>
        private void serverTreeView_BeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            // A pinned node that no longer belongs to this tree is forgotten, so it cannot block
            // selection indefinitely.
            if (nodeInEditState != null && nodeInEditState.Control != serverTreeView)
                nodeInEditState = null;

            // While a node is pinned, any selection whose first node is a different node is
            // cancelled and focus returns to the pinned node.
            if (nodeInEditState != null && !e.NewSelections[0].Equals(nodeInEditState))
            {
                serverTreeView.ActiveNode = nodeInEditState;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles MouseDown events for the treeview
        /// </summary>
        private void serverTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // bug 38427 - When a right mouse click occurs, make the node that was right clicked 
            // on the active node first --- make sure the right-click is on a node
            UltraTreeNode node = serverTreeView.GetNodeFromPoint(e.X, e.Y);
            // Clicks on empty space are ignored.
            if (node == null)
                return;

            MouseButtons buttonPressed = e.Button;
            switch (buttonPressed)
            {
                // A right click selects and activates the node under the cursor before the context
                // menu opens, so the menu applies to that node.
                case MouseButtons.Right:
                    node.Selected = true;
                    serverTreeView.ActiveNode = node;
                    break;
            }
        }

        /// <summary>
        /// Handles ToolClick events from the toolBarsManager
        /// </summary>
        private void toolBarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            // A label edit in progress is ended without cancelling before any action runs, so the
            // new name goes through validation first.
            if (serverTreeView.ActiveNode != null && serverTreeView.ActiveNode.IsEditing)
            {
                serverTreeView.ActiveNode.EndEdit(false);
            }

            // Popup group tools carry no tag, so action is null for them.
            ActionHandler action = e.Tool.SharedProps.Tag as ActionHandler;
            
            int count = serverTreeView.SelectedNodes.Count;
            // With no selection, an error is shown and nothing runs.
            if (count == 0)
            {
                MessageBox.Show(Resources.MustSelectItem, Resources.ServerExplorerCaption, MessageButtons.OK, MessageIcon.Error);
                return;
            }

            // With one node selected, the tag's delegate runs and nothing else happens.
            if (count == 1 && action != null)
            {
                action();
                return;
            }

            // Otherwise only dataflow, process flow and folder items are collected for the bulk
            // operations.
            List<AbstractExplorerItem> items = new List<AbstractExplorerItem>();
            foreach (AbstractExplorerItem item in serverTreeView.SelectedNodes)
            {
                if (item is DataflowNodeItem || item is ProcessFlowNodeItem || item is FolderNodeItem)
                {
                    items.Add(item);
                }
            }

            // Bulk operations are chosen by comparing the tool caption with the localized Delete
            // and Export strings; any other caption does nothing. Example: with three items
            // selected, clicking the Export tool calls ExportItems with all three.
            string key = e.Tool.SharedProps.Caption;

            if (key.Equals(Resources.Delete))
            {
                // ServerExplorerItemHelper has to be set by the owner before a bulk Delete or
                // Export is clicked.
                ServerExplorerItemHelper.DeleteItems(items);
            }
            else if(key.Equals(Resources.Export))
            {
                ServerExplorerItemHelper.ExportItems(items);
            }
        }

        /// <summary>
        /// Handles BeforeToolbarListDropdown events from the toolbarsManager
        /// </summary>
        private void toolBarsManager_BeforeToolbarListDropdown(object sender, BeforeToolbarListDropdownEventArgs e)
        {
            // Hides the customize entry from the toolbar list dropdown.
            e.ShowCustomizeMenuItem = false;
        }   

        /// <summary>
        /// Handles drag overs for the tree
        /// </summary>
        private void serverTreeView_DragOver(object sender, DragEventArgs e)
        {
            // Drag coordinates are in screen space, so they are converted to tree coordinates
            // before the hit test.
            Point p = serverTreeView.PointToClient(new Point(e.X, e.Y));
            UltraTreeNode node = serverTreeView.GetNodeFromPoint(p);

            if (node == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            AbstractExplorerItem targetNode = node as AbstractExplorerItem;

            // The payload is the list stored by MouseMove under the AbstractExplorerItem type key.
            var objects = e.Data.GetData(typeof(AbstractExplorerItem)) as List<AbstractExplorerItem>;

            if (objects == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // A single item that fails any check rejects the whole drop.
            foreach (var draggedItem in objects)
            {
                if (draggedItem == null)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                // An item cannot be dropped on itself or on its current parent, where the move
                // would change nothing.
                if (draggedItem == targetNode)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                if (targetNode == draggedItem.Parent)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                // This rejects a drop onto a direct child of the dragged item; deeper descendants
                // are rejected in DragDrop through IsDescendent.
                if (draggedItem == targetNode.Parent)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                // When an ancestor of an item is also selected, the item already moves with that
                // ancestor, so the drag is refused.
                if (IsAnyParentSelected(draggedItem))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }

            // The target decides whether it accepts drops at all.
            if (!targetNode.IsDropable)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Move matches the only effect MouseMove allows in DoDragDrop.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// REturns whether any parent of the node was selected
        /// </summary>
        /// <param name="node">The node to check the parents of</param>
        /// <returns>True if any parent was selected, otherwise false</returns>
        private bool IsAnyParentSelected(AbstractExplorerItem node)
        {
            // Walks up the ancestors until it reaches a root or a node that is not an explorer
            // item.
            AbstractExplorerItem parent = node.Parent as AbstractExplorerItem;
            bool isSelected = false;

            while (parent != null)
            {
                if (parent.Selected)
                {
                    isSelected = true;
                    break;
                }

                parent = parent.Parent as AbstractExplorerItem;
            }

            return isSelected;
        }

        /// <summary>
        /// Handles drag drops for the tree
        /// </summary>
        private void serverTreeView_DragDrop(object sender, DragEventArgs e)
        {
            // The drop point is converted from screen to tree coordinates, as in DragOver.
            Point p = serverTreeView.PointToClient(new Point(e.X, e.Y));

            UltraTreeNode node = serverTreeView.GetNodeFromPoint(p);
            AbstractExplorerItem draggedItem = null;

            if (node == null)
                return;

            AbstractExplorerItem targetNode = node as AbstractExplorerItem;

            // Only data stored under the AbstractExplorerItem type key is handled.
            if (e.Data.GetDataPresent(typeof(AbstractExplorerItem)))
            {
                var objects = e.Data.GetData(typeof(AbstractExplorerItem)) as List<AbstractExplorerItem>;
                
                for (int i = 0; i < objects.Count; i++)
                {
                    draggedItem = objects[i];
                    
                    // These checks repeat the item checks in DragOver but use a full descendant
                    // test. Example: dragging folder A onto A/B/C is refused because C's ancestors
                    // are B and then A.
                    if (draggedItem != null &&
                        draggedItem != targetNode &&
                        targetNode != draggedItem.Parent &&
                        !IsDescendent(targetNode, draggedItem))
                    {
                        // Each item is handed to the target on its own, in selection order.
                        targetNode.ObjectDropped(draggedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if dropItem is a descendant of dragItem
        /// </summary>
        private bool IsDescendent(AbstractExplorerItem dropItem, AbstractExplorerItem dragItem)
        {
            // Walks the ancestors of dropItem and returns true as soon as dragItem is found among
            // them.
            var parent = dropItem.Parent as AbstractExplorerItem;
            while (parent != null)
            {
                if (parent == dragItem)
                    return true;

                parent = parent.Parent as AbstractExplorerItem;
            }

            return false;
        }

        /// <summary>
        /// Handles MouseMove events from the treeview 
        /// </summary>
        private void serverTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves over empty space never start a drag.
            if (serverTreeView.GetNodeFromPoint(e.X, e.Y) == null)
                return;

            MouseButtons buttonPressed = e.Button;
            switch (buttonPressed)
            {
                // Any move with the left button held over a node starts a drag straight away.
                case MouseButtons.Left:
                    {
                        int count = serverTreeView.SelectedNodes.Count;
                        if (count == 0)
                            return;

                        var items = new List<AbstractExplorerItem>();
                        for (int i = 0; i < count; i++)
                        {
                            // Items that are not draggable are left out of the payload.
                            var item = serverTreeView.SelectedNodes[i] as AbstractExplorerItem;

                            if (item != null && item.IsDraggable)
                            {
                                items.Add(item);
                            }
                        }

                        DataObject dataObject = new DataObject();
                        // The list is stored under the type key that DragOver and DragDrop read.
                        dataObject.SetData(typeof(AbstractExplorerItem), items);
                        // DoDragDrop does not return until the drag operation ends.
                        DoDragDrop(dataObject, DragDropEffects.Move);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles double click events from the treeview
        /// </summary>
        private void serverTreeView_DoubleClick(object sender, EventArgs e)
        {
            // DoubleClick carries no position, so the current cursor position is hit-tested
            // instead.
            var p = serverTreeView.PointToClient(Control.MousePosition);
            var node = serverTreeView.GetNodeFromPoint(p);

            if (node == null)
                return;

            AbstractExplorerItem item = node as AbstractExplorerItem;

            // The clicked node becomes active before its default action runs.
            serverTreeView.ActiveNode = item;

            if (item != null && item.DefaultAction != null)
            {
                item.DefaultAction.ActionDelegate();
            }
        }

        /// <summary>
        /// Catches BeforeLabelEdit events for the treeview
        /// </summary>
        private void serverTreeView_BeforeLabelEdit(object sender, CancelableNodeEventArgs e)
        {
            // Cancels label editing while the control is read-only.
            if (readOnly)
                e.Cancel = true;
        }

        /// <summary>
        /// Catches BeforeToolDropdown events for the toolBarsManager
        /// </summary>
        private void toolBarsManager_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            // Cancels toolbar dropdowns while the control is read-only.
            if (readOnly)
                e.Cancel = true;
        }

        /// <summary>
        /// Loads the tree upon receipt of a RefreshEvent
        /// </summary>
        private void OnRefreshEvent(IApplicationEvent applicationEvent)
        {
            //Defect 339260 - the refresh event is fired from two sources, Dataflow import and 
            //file processor upon completion of a batch.  The server explorer panel should only reload if it visible
            if (!Visible)
                return;

            //load the tree on a RefreshEvent
            log.Debug("Recived RefreshEvent");
            // An open label edit is ended first, because LoadTree clears every node, including the
            // one being edited.
            if (serverTreeView.ActiveNode != null && serverTreeView.ActiveNode.IsEditing)
            {
                serverTreeView.ActiveNode.EndEdit(false);
            }

            // Rebuilds the tree and applies the current search text again.
            LoadTree();
        }

        /// <summary>
        /// Display tooltip when the mouse enters an element
        /// </summary>
        private void OnServerExplorerMouseEnterElement(object sender, UIElementEventArgs e)
        {
            // The tree shares a single tooltip, whose text is swapped for each node the mouse
            // enters.
            if (e.Element is TreeNodeUIElement)
            {
                var item = (TreeNodeUIElement)e.Element;
                var node = item.Node as AbstractExplorerItem;

                if (node != null && node.ShowTooltip)
                {
                    // Nodes with ShowTooltip false leave the previous text in place but do not
                    // reactivate the tooltip.
                    tooltip.SetToolTip(serverTreeView, node.Tooltip);
                    tooltip.Active = true;
                }
            }
        }

        /// <summary>
        /// hide the tooltip when the mouse leaves an element
        /// </summary>
        private void OnServerExplorerMouseLeaveElement(object sender, UIElementEventArgs e)
        {
            if (e.Element is TreeNodeUIElement)
            {
                // Leaving any node deactivates the tooltip until a node with ShowTooltip is
                // entered.
                tooltip.Active = false;
            }
        }

        #endregion
    }
}
