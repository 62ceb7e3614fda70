/*
 * Builds the main form and routes user commands from it. Menu and toolbar items either turn a
 * click into a new application event for the shared IEventMediator, or raise one of four plain
 * events that the shell handles for the active editor. AddDockPane places each pane in one of
 * three side areas, each a hidden panel holding a TabControl beside a splitter. Panes are found
 * again by key through dockPanes or the tab page names. A side area becomes visible when a visible
 * pane docks there or when ShowDockPane selects one of its tabs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Events;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The main window: menus and a toolbar whose items raise the parts' command events, dock
    /// areas on the left, right and bottom for the panes, and a tab area for the editors.
    /// </summary>
    public class MainWindow : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MainWindow));

        private readonly IEventMediator eventMediator;
        private readonly MenuStrip menu = new MenuStrip();
        private readonly ToolStrip toolBar = new ToolStrip();
        private readonly TabControl editors = new TabControl();
        /// <summary>
        /// Holds only the Bottom, Right and Left areas that the constructor creates; AddDockPane
        /// sends any other side to the left area.
        /// </summary>
        private readonly Dictionary<DockStyle, TabControl> dockAreas = new Dictionary<DockStyle, TabControl>();
        /// <summary>
        /// Keyed by pane key; docking a second pane with the same key replaces this entry while
        /// both tab pages remain.
        /// </summary>
        private readonly Dictionary<string, DockPane> dockPanes = new Dictionary<string, DockPane>();

        public MainWindow(IEventMediator eventMediator)
        {
            this.eventMediator = eventMediator;

            Text = "Elvizo ESD Designer";
            Size = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterScreen;

            // WinForms docks controls from the last added to the first. The editors, added first,
            // fill whatever is left. The left area, added after bottom and right, takes the full
            // height. The menu and toolbar, added last, span the full width on top, with the menu
            // uppermost.
            editors.Dock = DockStyle.Fill;
            Controls.Add(editors);
            AddDockArea(DockStyle.Bottom, 180);
            AddDockArea(DockStyle.Right, 240);
            AddDockArea(DockStyle.Left, 260);
            Controls.Add(toolBar);
            Controls.Add(menu);
            MainMenuStrip = menu;

            BuildMenus();
        }

        /// <summary>
        /// The tabs of the open editors.
        /// </summary>
        public TabControl Editors
        {
            get { return editors; }
        }

        /// <summary>
        /// Shows the pane's control in the dock area of its side.
        /// </summary>
        public void AddDockPane(DockPane pane)
        {
            TabControl area;
            if (!dockAreas.TryGetValue(pane.DockStyle, out area))
            {
                area = dockAreas[DockStyle.Left];
            }

            TabPage page = new TabPage(pane.Caption);
            // The control fills its tab page, and the page's Name is the key that ShowDockPane
            // looks up.
            page.Name = pane.Key;
            pane.Control.Dock = DockStyle.Fill;
            page.Controls.Add(pane.Control);
            area.TabPages.Add(page);
            dockPanes[pane.Key] = pane;
            // area.Parent is the area's holder panel; this line only ever turns it on, so a hidden
            // pane alone leaves the side hidden until ShowDockPane shows it.
            area.Parent.Visible = area.Parent.Visible || pane.Visible;
            log.Debug("Docked " + pane.Key);
        }

        /// <summary>
        /// Raised by File, Save: the shell saves the active editor.
        /// </summary>
        public event EventHandler SaveRequested;

        /// <summary>
        /// Raised by File, Close: the shell closes the active editor.
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Raised by File, Export: the shell exports the active editor's flow.
        /// </summary>
        public event EventHandler ExportRequested;

        /// <summary>
        /// Raised by File, Save As: the shell saves the active editor's flow under a new name.
        /// </summary>
        public event EventHandler SaveAsRequested;

        /// <summary>
        /// Shows the docked pane under key, bringing its tab to the front.
        /// </summary>
        public void ShowDockPane(string key)
        {
            // Every area is searched, and TabPages[key] matches the page Name, giving null when
            // absent; an unknown key changes nothing, and a key found in several areas shows each
            // of them.
            foreach (TabControl area in dockAreas.Values)
            {
                TabPage page = area.TabPages[key];
                if (page != null)
                {
                    area.Parent.Visible = true;
                    area.SelectedTab = page;
                }
            }
        }

        /// <summary>
        /// The docked pane under key, or null.
        /// </summary>
        public DockPane GetDockPane(string key)
        {
            DockPane pane;
            // TryGetValue leaves pane null when the key is missing; a null key throws
            // ArgumentNullException.
            dockPanes.TryGetValue(key, out pane);
            return pane;
        }

        private void AddDockArea(DockStyle side, int size)
        {
            Panel holder = new Panel();
            holder.Dock = side;
            // The bottom area takes size as its height, 180 pixels, and the sides take it as
            // width, 240 on the right and 260 on the left.
            if (side == DockStyle.Bottom)
                holder.Height = size;
            else
                holder.Width = size;
            holder.Visible = false;

            TabControl area = new TabControl();
            area.Dock = DockStyle.Fill;
            area.Alignment = side == DockStyle.Bottom ? TabAlignment.Bottom : TabAlignment.Top;
            holder.Controls.Add(area);

            // The splitter is added before the holder, so the holder docks to the outer edge and
            // the splitter sits on its inner side, letting the user resize the area.
            Splitter splitter = new Splitter();
            splitter.Dock = side;

            Controls.Add(splitter);
            Controls.Add(holder);
            dockAreas[side] = area;
        }

        private void BuildMenus()
        {
            // Items given a null command fire nothing on click: New and Change to only open
            // submenus, and Exit gets its own handler that closes the form.
            ToolStripMenuItem file = AddMenu("&File");
            ToolStripMenuItem newMenu = AddItem(file, "&New", null, Keys.None);
            AddItem(newMenu, "&Job", () => new NewJobEvent(), Keys.Control | Keys.N);
            AddItem(newMenu, "S&ervice", () => new NewServiceEvent(), Keys.None);
            AddItem(newMenu, "&Subflow", () => new NewSubflowEvent(), Keys.None);
            AddItem(newMenu, "&Process Flow", () => new NewProcessFlowEvent(), Keys.None);
            AddItem(newMenu, "&Folder", () => new NewFolderEvent(), Keys.None);
            AddItem(file, "&Open...", () => new OpenEvent(), Keys.Control | Keys.O);
            // The lambda reads the event field at click time, so handlers subscribed after the
            // constructor are called; passing the field's value here would capture its null state
            // from construction.
            AddRequest(file, "&Save", () => SaveRequested, Keys.Control | Keys.S);
            AddRequest(file, "Save &As...", () => SaveAsRequested, Keys.None);
            AddRequest(file, "&Close", () => CloseRequested, Keys.Control | Keys.W);
            AddRequest(file, "&Export...", () => ExportRequested, Keys.None);
            file.DropDownItems.Add(new ToolStripSeparator());
            ToolStripMenuItem exit = AddItem(file, "E&xit", null, Keys.Alt | Keys.F4);
            exit.Click += delegate { Close(); };

            ToolStripMenuItem flow = AddMenu("F&low");
            AddItem(flow, "&Validate", () => new ValidateEvent(), Keys.F7);
            AddItem(flow, "&Run", () => new RunCurrentJobEvent(), Keys.F5);
            AddItem(flow, "E&xpose", () => new ExposeToggleEvent(), Keys.None);
            ToolStripMenuItem changeTo = AddItem(flow, "&Change to", null, Keys.None);
            AddItem(changeTo, "&Job", () => new ChangeToJobEvent(), Keys.None);
            AddItem(changeTo, "&Service", () => new ChangeToServiceEvent(), Keys.None);
            AddItem(changeTo, "Su&bflow", () => new ChangeToSubflowEvent(), Keys.None);

            ToolStripMenuItem options = AddMenu("&Options");
            AddItem(options, "&Dataflow Options...", () => new EditDataflowOptionsEvent(), Keys.None);
            AddItem(options, "&Job Options...", () => new EditJobOptionsEvent(), Keys.None);
            AddItem(options, "&Notifications...", () => new EditNotificationEvent(), Keys.None);
            AddItem(options, "&Type Conversion...", () => new EditTypeConversionOptionsEvent(), Keys.None);
            AddItem(options, "&Web Services...", () => new EditWebServiceOptionsEvent(), Keys.None);

            ToolStripMenuItem view = AddMenu("&View");
            AddItem(view, "&Execution History", () => new ShowJobManagerEvent(), Keys.Control | Keys.H);
            AddItem(view, "&Refresh", () => new RefreshEvent(), Keys.Control | Keys.R);

            // Toolbar buttons reuse the same event factories as their menu items.
            AddTool("New Job", () => new NewJobEvent());
            AddTool("Open", () => new OpenEvent());
            AddTool("Run", () => new RunCurrentJobEvent());
            AddTool("Refresh", () => new RefreshEvent());
        }

        private ToolStripMenuItem AddMenu(string text)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            menu.Items.Add(item);
            return item;
        }

        private ToolStripMenuItem AddItem(ToolStripMenuItem parent, string text, Func<IApplicationEvent> command, Keys shortcut)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            if (shortcut != Keys.None)
                item.ShortcutKeys = shortcut;
            if (command != null)
                item.Click += delegate { Fire(command()); };
            parent.DropDownItems.Add(item);
            return item;
        }

        private void AddRequest(ToolStripMenuItem parent, string text, Func<EventHandler> request, Keys shortcut)
        {
            ToolStripMenuItem item = AddItem(parent, text, null, shortcut);
            // With no subscribers the click does nothing; the window is passed as the sender.
            item.Click += delegate { request()?.Invoke(this, EventArgs.Empty); };
        }

        private void AddTool(string text, Func<IApplicationEvent> command)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.Click += delegate { Fire(command()); };
            toolBar.Items.Add(button);
        }

        private void Fire(IApplicationEvent applicationEvent)
        {
            // The event must not be null, since its type name is logged before it goes to the
            // mediator.
            log.Debug("Command " + applicationEvent.GetType().Name);
            eventMediator.FireEvent(applicationEvent);
        }
    }
}
