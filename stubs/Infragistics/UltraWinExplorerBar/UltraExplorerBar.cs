// Stand-in for Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar: a scrolling panel of collapsible groups of link items.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    /// <summary>
    /// An explorer bar: each group is a header button (clicking it collapses or expands the group, after
    /// GroupCollapsing agrees) over its items as link labels (a click raises ItemClick) or separator lines.
    /// </summary>
    public class UltraExplorerBar : Control, System.ComponentModel.ISupportInitialize
    {
        private readonly FlowLayoutPanel panel;
        private readonly UltraExplorerBarGroupsCollection groups;
        private readonly ToolTip toolTip = new ToolTip();
        private int initCount;

        public UltraExplorerBar()
        {
            groups = new UltraExplorerBarGroupsCollection(this);
            GroupSettings = new UltraExplorerBarGroupSettings();
            ItemSettings = new UltraExplorerBarItemSettings();
            // Groups and items appear here as ordinary WinForms controls in this panel, and the
            // panel is rebuilt on every change. The real UltraExplorerBar draws its groups and
            // items itself, as Infragistics UI elements.
            panel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoScroll = true,
                BackColor = SystemColors.Window
            };
            panel.SizeChanged += (s, e) => FitWidths();
            Controls.Add(panel);
        }

        public event GroupCollapsingEventHandler GroupCollapsing;

        public event ItemClickEventHandler ItemClick;

        public UltraExplorerBarGroupsCollection Groups
        {
            get { return groups; }
        }

        public UltraExplorerBarGroupSettings GroupSettings { get; private set; }

        public UltraExplorerBarItemSettings ItemSettings { get; private set; }

        public Appearance Appearance { get; set; } = new Appearance();

        /// <summary>
        /// ScrollBarLook, Scrollbars, Style, ViewStyle, the flat and theme flags,
        /// ImageTransparentColor and ShowDefaultContextMenu are only stored. Nothing in this stub
        /// reads them, while the real control changes its look and behaviour by them.
        /// </summary>
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; set; }

        public ScrollbarStyle Scrollbars { get; set; }

        public UltraExplorerBarStyle Style { get; set; }

        public UltraExplorerBarViewStyle ViewStyle { get; set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        public Color ImageTransparentColor { get; set; }

        public bool ShowDefaultContextMenu { get; set; }

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0 && --initCount == 0)
            {
                Rebuild();
            }
        }

        /// <summary>
        /// Lays the groups and items out again.
        /// </summary>
        internal void Rebuild()
        {
            if (initCount > 0)
            {
                return;
            }
            panel.SuspendLayout();
            foreach (Control old in panel.Controls)
            {
                toolTip.SetToolTip(old, null);
            }
            while (panel.Controls.Count > 0)
            {
                Control old = panel.Controls[0];
                panel.Controls.RemoveAt(0);
                old.Dispose();
            }
            if (!Appearance.BackColor.IsEmpty)
            {
                panel.BackColor = Appearance.BackColor;
            }
            foreach (UltraExplorerBarGroup group in groups)
            {
                if (!group.Visible)
                {
                    continue;
                }
                panel.Controls.Add(CreateHeader(group));
                if (!group.Expanded)
                {
                    continue;
                }
                foreach (UltraExplorerBarItem item in group.Items)
                {
                    if (item.Visible)
                    {
                        panel.Controls.Add(CreateItem(item));
                    }
                }
            }
            FitWidths();
            panel.ResumeLayout();
        }

        private Control CreateHeader(UltraExplorerBarGroup group)
        {
            Button header = new Button
            {
                Text = group.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                FlatStyle = FlatStyle.Flat,
                Height = 24,
                Margin = new Padding(2, 4, 2, 2),
                BackColor = SystemColors.ControlLight,
                Font = new Font(Font, FontStyle.Bold),
                Tag = group
            };
            header.FlatAppearance.BorderSize = 0;
            header.Click += (s, e) => ToggleGroup(group);
            return header;
        }

        private Control CreateItem(UltraExplorerBarItem item)
        {
            ItemStyle style = item.Settings.Style != ItemStyle.Default ? item.Settings.Style : ItemSettings.Style;
            if (style == ItemStyle.Separator)
            {
                return new Label { Height = 2, BorderStyle = BorderStyle.Fixed3D, Margin = new Padding(8, 2, 8, 2), Tag = item };
            }
            LinkLabel link = new LinkLabel
            {
                Text = item.Text,
                AutoSize = false,
                Height = 20,
                Margin = new Padding(12, 1, 2, 1),
                LinkBehavior = LinkBehavior.HoverUnderline,
                Enabled = item.Enabled,
                Tag = item
            };
            link.LinkClicked += (s, e) => ItemClick?.Invoke(this, new ItemEventArgs(item));
            if (!string.IsNullOrEmpty(item.ToolTipText))
            {
                toolTip.SetToolTip(link, item.ToolTipText);
            }
            return link;
        }

        private void ToggleGroup(UltraExplorerBarGroup group)
        {
            if (group.Expanded)
            {
                CancelableGroupEventArgs args = new CancelableGroupEventArgs(group);
                GroupCollapsing?.Invoke(this, args);
                if (args.Cancel)
                {
                    return;
                }
            }
            group.Expanded = !group.Expanded;
        }

        private void FitWidths()
        {
            int width = Math.Max(20, panel.ClientSize.Width - 6);
            foreach (Control control in panel.Controls)
            {
                control.Width = width - control.Margin.Horizontal + 4;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// How groups look.
    /// </summary>
    public class UltraExplorerBarGroupSettings
    {
        /// <summary>
        /// Rebuild reads none of these group settings, so every group header looks the same here.
        /// The real control applies them to its groups.
        /// </summary>
        public ExplorerBarAppearances AppearancesLarge { get; private set; } = new ExplorerBarAppearances();

        public ExplorerBarAppearances AppearancesSmall { get; private set; } = new ExplorerBarAppearances();

        public UIElementBorderStyle BorderStyleItemArea { get; set; }

        public UIElementButtonStyle HeaderButtonStyle { get; set; }

        public DefaultableBoolean HotTracking { get; set; }

        public DefaultableBoolean NavigationAllowHide { get; set; }

        public DefaultableBoolean ShowExpansionIndicator { get; set; }

        public GroupStyle Style { get; set; }
    }
}
