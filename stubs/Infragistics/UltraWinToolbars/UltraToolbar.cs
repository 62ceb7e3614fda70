// Stand-in for Infragistics.Win.UltraWinToolbars.UltraToolbar and its collection: a toolbar of tools, shown as a WinForms ToolStrip.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// The common part of toolbars.
    /// </summary>
    public abstract class UltraToolbarBase : Shared.IKeyedSubObject
    {
        private readonly ToolsCollection tools;

        protected UltraToolbarBase(string key)
        {
            Key = key;
            tools = new ToolsCollection(this);
        }

        public string Key { get; private set; }

        /// <summary>
        /// The tools shown on the toolbar.
        /// </summary>
        public ToolsCollection Tools
        {
            get { return tools; }
        }

        public UltraToolbarsManager ToolbarsManager { get; internal set; }
    }

    /// <summary>
    /// A toolbar docked in one of the manager's dock areas.
    /// </summary>
    public class UltraToolbar : UltraToolbarBase
    {
        private bool visible = true;

        public UltraToolbar(string key)
            : base(key)
        {
            Settings = new ToolbarSettings();
            DockedPosition = DockedPosition.Top;
        }

        /// <summary>
        /// The designer's name for <see cref="UltraToolbarBase.Tools"/>.
        /// </summary>
        public ToolsCollection NonInheritedTools
        {
            get { return Tools; }
        }

        public ToolbarSettings Settings { get; private set; }

        public string Text { get; set; }

        public int DockedColumn { get; set; }

        public int DockedRow { get; set; }

        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set
            {
                dockedPosition = value;
                if (ToolbarsManager != null)
                {
                    ToolbarsManager.InvalidateToolbars();
                }
            }
        }
        private DockedPosition dockedPosition;

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (ToolbarsManager != null)
                {
                    ToolbarsManager.InvalidateToolbars();
                }
            }
        }
    }

    /// <summary>
    /// What the user may do with a toolbar; kept only.
    /// </summary>
    public class ToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }

        public DefaultableBoolean AllowFloating { get; set; }

        public DefaultableBoolean AllowHiding { get; set; }

        public ToolDisplayStyle ToolDisplayStyle { get; set; }
    }

    /// <summary>
    /// The toolbars of a manager, by index or key.
    /// </summary>
    public class UltraToolbarsCollection : IEnumerable<UltraToolbar>
    {
        private readonly UltraToolbarsManager manager;
        private readonly List<UltraToolbar> toolbars = new List<UltraToolbar>();

        internal UltraToolbarsCollection(UltraToolbarsManager manager)
        {
            this.manager = manager;
        }

        public UltraToolbar this[string key]
        {
            get { return toolbars.Find(t => t.Key == key); }
        }

        /// <summary>
        /// Adds an empty toolbar with <paramref name="key"/>.
        /// </summary>
        public UltraToolbar AddToolbar(string key)
        {
            UltraToolbar toolbar = new UltraToolbar(key);
            AddRange(new[] { toolbar });
            return toolbar;
        }

        public void AddRange(UltraToolbar[] newToolbars)
        {
            foreach (UltraToolbar toolbar in newToolbars)
            {
                toolbar.ToolbarsManager = manager;
                foreach (ToolBase tool in toolbar.Tools)
                {
                    tool.ToolbarsManager = manager;
                }
                toolbars.Add(toolbar);
            }
            manager.InvalidateToolbars();
        }

        public void Clear()
        {
            toolbars.Clear();
            manager.InvalidateToolbars();
        }

        public IEnumerator<UltraToolbar> GetEnumerator()
        {
            return ((IEnumerable<UltraToolbar>)toolbars.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
