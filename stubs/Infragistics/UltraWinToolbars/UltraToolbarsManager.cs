// Stand-in for Infragistics.Win.UltraWinToolbars.UltraToolbarsManager: toolbars and context menus of tools, shown with WinForms ToolStrips and ContextMenuStrips.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// Holds the tools (by key) and toolbars of a form. Toolbars show as ToolStrips in the dock areas that name
    /// this manager; a popup menu tool becomes a control's ContextMenuStrip through <see cref="SetContextMenuUltra"/>.
    /// Menus are filled from the tools each time they open, after BeforeToolDropdown; clicks raise ToolClick.
    /// </summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly ToolsCollection tools;
        private readonly UltraToolbarsCollection toolbars;
        private readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();
        private readonly Dictionary<Control, ContextMenuStrip> contextMenus = new Dictionary<Control, ContextMenuStrip>();
        private int updateCount;
        private bool rebuildPending;

        public UltraToolbarsManager()
        {
            tools = new ToolsCollection(this, null);
            toolbars = new UltraToolbarsCollection(this);
            MenuSettings = new MenuSettings();
        }

        public UltraToolbarsManager(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public event ToolClickEventHandler ToolClick;

        public event BeforeToolDropdownEventHandler BeforeToolDropdown;

        /// <summary>
        /// This stub never raises BeforeToolbarListDropdown, unlike Infragistics, which raises it
        /// before showing the list of toolbars the user can hide or show.
        /// </summary>
        public event BeforeToolbarListDropdownEventHandler BeforeToolbarListDropdown;

        /// <summary>
        /// The root tools: every tool by key.
        /// </summary>
        public ToolsCollection Tools
        {
            get { return tools; }
        }

        public UltraToolbarsCollection Toolbars
        {
            get { return toolbars; }
        }

        public Control DockWithinContainer { get; set; }

        public Appearance Appearance { get; set; } = new Appearance();

        public MenuSettings MenuSettings { get; private set; }

        /// <summary>
        /// LockToolbars only hides the grip of each ToolStrip built here, while in Infragistics it
        /// stops the user from moving or re-docking the toolbars.
        /// </summary>
        public bool LockToolbars { get; set; }

        /// <summary>
        /// ShowQuickCustomizeButton, ShowFullMenusDelay, ImageTransparentColor, UseFlatMode and
        /// UseOsThemes are only stored in this stub and change nothing shown, unlike Infragistics,
        /// where they change the toolbars' buttons, menu timing, image transparency and drawing
        /// style.
        /// </summary>
        public bool ShowQuickCustomizeButton { get; set; }

        public int ShowFullMenusDelay { get; set; }

        public Color ImageTransparentColor { get; set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        public bool Visible { get; set; } = true;

        public int DesignerFlags { get; set; }

        public void BeginInit()
        {
            updateCount++;
        }

        public void EndInit()
        {
            EndUpdate();
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
            {
                InvalidateToolbars();
            }
        }

        /// <summary>
        /// Makes the popup menu tool <paramref name="popupMenuKey"/> the context menu of <paramref name="control"/>;
        /// a null key removes it.
        /// </summary>
        public void SetContextMenuUltra(Control control, string popupMenuKey)
        {
            if (control == null)
            {
                return;
            }
            ContextMenuStrip old;
            if (contextMenus.TryGetValue(control, out old))
            {
                if (control.ContextMenuStrip == old)
                {
                    control.ContextMenuStrip = null;
                }
                contextMenus.Remove(control);
                old.Dispose();
            }
            if (string.IsNullOrEmpty(popupMenuKey))
            {
                return;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Opening += (s, e) =>
            {
                PopupMenuTool popup = tools.Exists(popupMenuKey) ? tools[popupMenuKey] as PopupMenuTool : null;
                if (popup == null || !popup.SharedProps.Visible)
                {
                    e.Cancel = true;
                    return;
                }
                BeforeToolDropdownEventArgs args = new BeforeToolDropdownEventArgs(popup);
                OnBeforeToolDropdown(args);
                if (args.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                FillItems(menu.Items, popup);
                e.Cancel = menu.Items.Count == 0;
            };
            contextMenus[control] = menu;
            control.ContextMenuStrip = menu;
        }

        /// <summary>
        /// The tool whose properties a tool instance shows: the root tool with its key, or itself.
        /// </summary>
        internal ToolBase Resolve(ToolBase tool)
        {
            return tool.Key != null && tools.Exists(tool.Key) ? tools[tool.Key] : tool;
        }

        /// <summary>
        /// Puts menu items for the popup's tools into <paramref name="items"/>.
        /// </summary>
        private void FillItems(ToolStripItemCollection items, PopupMenuTool popup)
        {
            items.Clear();
            foreach (ToolBase instance in popup.Tools)
            {
                ToolBase tool = Resolve(instance);
                if (!tool.SharedProps.Visible)
                {
                    continue;
                }
                ToolStripMenuItem item = new ToolStripMenuItem(tool.SharedProps.Caption, tool.SharedProps.AppearancesSmall.Appearance.ImageResolved)
                {
                    Enabled = tool.SharedProps.Enabled,
                    ToolTipText = tool.SharedProps.ToolTipText,
                    Tag = tool
                };
                PopupMenuTool childPopup = tool as PopupMenuTool;
                if (childPopup != null)
                {
                    // A placeholder makes the arrow show; the children are filled when it opens.
                    item.DropDownItems.Add(new ToolStripMenuItem());
                    item.DropDownOpening += (s, e) =>
                    {
                        BeforeToolDropdownEventArgs args = new BeforeToolDropdownEventArgs(childPopup);
                        OnBeforeToolDropdown(args);
                        if (args.Cancel)
                        {
                            item.DropDownItems.Clear();
                            return;
                        }
                        FillItems(item.DropDownItems, childPopup);
                    };
                }
                else
                {
                    item.Click += (s, e) => OnToolClick(new ToolClickEventArgs(tool));
                }
                items.Add(item);
            }
        }

        internal void AddDockArea(UltraToolbarsDockArea area)
        {
            if (!dockAreas.Contains(area))
            {
                dockAreas.Add(area);
            }
            InvalidateToolbars();
        }

        internal void RemoveDockArea(UltraToolbarsDockArea area)
        {
            dockAreas.Remove(area);
        }

        /// <summary>
        /// Shows the toolbars again in their dock areas.
        /// </summary>
        internal void InvalidateToolbars()
        {
            if (updateCount > 0 || rebuildPending)
            {
                return;
            }
            // Many changes come in a row (a toolbar refilled tool by tool), so a shown toolbar is redrawn once after them.
            UltraToolbarsDockArea shown = dockAreas.Find(a => a.IsHandleCreated);
            if (shown != null)
            {
                rebuildPending = true;
                shown.BeginInvoke((MethodInvoker)delegate
                {
                    rebuildPending = false;
                    RebuildToolbars();
                });
                return;
            }
            RebuildToolbars();
        }

        private void RebuildToolbars()
        {
            foreach (UltraToolbarsDockArea area in dockAreas)
            {
                area.SuspendLayout();
                foreach (Control old in new List<Control>(ControlsOf(area)))
                {
                    area.Controls.Remove(old);
                    old.Dispose();
                }
                foreach (UltraToolbar toolbar in toolbars)
                {
                    if (toolbar.Visible && toolbar.DockedPosition == area.DockedPosition)
                    {
                        area.Controls.Add(CreateToolStrip(toolbar, area));
                    }
                }
                area.ResumeLayout();
            }
        }

        private static IEnumerable<Control> ControlsOf(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
            }
        }

        private ToolStrip CreateToolStrip(UltraToolbar toolbar, UltraToolbarsDockArea area)
        {
            bool vertical = area.DockedPosition == DockedPosition.Left || area.DockedPosition == DockedPosition.Right;
            ToolStrip strip = new ToolStrip
            {
                Dock = vertical ? DockStyle.Left : DockStyle.Top,
                GripStyle = LockToolbars ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible,
                LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow,
                Text = toolbar.Text,
                Tag = toolbar
            };
            if (!Appearance.BackColor.IsEmpty)
            {
                strip.BackColor = Appearance.BackColor;
            }
            foreach (ToolBase instance in toolbar.Tools)
            {
                ToolBase tool = Resolve(instance);
                if (!tool.SharedProps.Visible)
                {
                    continue;
                }
                Image image = tool.SharedProps.AppearancesSmall.Appearance.ImageResolved;
                ToolDisplayStyle style = tool.SharedProps.DisplayStyle != ToolDisplayStyle.DefaultForToolType ? tool.SharedProps.DisplayStyle : toolbar.Settings.ToolDisplayStyle;
                ToolStripItemDisplayStyle display = image == null || style == ToolDisplayStyle.TextOnlyAlways ? ToolStripItemDisplayStyle.Text
                    : style == ToolDisplayStyle.ImageAndText ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
                PopupMenuTool popup = tool as PopupMenuTool;
                ToolStripItem item;
                if (popup != null)
                {
                    ToolStripDropDownButton dropDown = new ToolStripDropDownButton(tool.SharedProps.Caption, image) { ShowDropDownArrow = popup.DropDownArrowStyle != DropDownArrowStyle.None };
                    dropDown.DropDownItems.Add(new ToolStripMenuItem());
                    dropDown.DropDownOpening += (s, e) =>
                    {
                        BeforeToolDropdownEventArgs args = new BeforeToolDropdownEventArgs(popup);
                        OnBeforeToolDropdown(args);
                        if (args.Cancel)
                        {
                            dropDown.DropDownItems.Clear();
                            return;
                        }
                        FillItems(dropDown.DropDownItems, popup);
                    };
                    item = dropDown;
                }
                else
                {
                    item = new ToolStripButton(tool.SharedProps.Caption, image, (s, e) => OnToolClick(new ToolClickEventArgs(tool)));
                }
                item.DisplayStyle = display;
                item.Enabled = tool.SharedProps.Enabled;
                item.ToolTipText = tool.SharedProps.ToolTipText ?? tool.SharedProps.Caption;
                item.Tag = tool;
                strip.Items.Add(item);
            }
            return strip;
        }

        protected virtual void OnToolClick(ToolClickEventArgs e)
        {
            ToolClick?.Invoke(this, e);
        }

        protected virtual void OnBeforeToolDropdown(BeforeToolDropdownEventArgs e)
        {
            BeforeToolDropdown?.Invoke(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (ContextMenuStrip menu in contextMenus.Values)
                {
                    menu.Dispose();
                }
                contextMenus.Clear();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The look of menus; kept only.
    /// </summary>
    public class MenuSettings
    {
        public Appearance Appearance { get; set; } = new Appearance();
    }
}
