// Stand-in for Infragistics.Win.UltraWinToolbars.ToolsCollection: the tools of a manager, toolbar or popup menu, by index or key.
using System;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// Tools by index or key. In a manager's root collection a tool replaces the one with the same key.
    /// </summary>
    public class ToolsCollection : Shared.KeyedSubObjectsCollectionBase
    {
        private readonly UltraToolbarsManager manager;
        private readonly PopupMenuTool ownerPopup;
        private readonly UltraToolbarBase ownerToolbar;

        internal ToolsCollection(UltraToolbarsManager manager, PopupMenuTool ownerPopup)
        {
            this.manager = manager;
            this.ownerPopup = ownerPopup;
        }

        internal ToolsCollection(UltraToolbarBase ownerToolbar)
        {
            this.ownerToolbar = ownerToolbar;
        }

        internal UltraToolbarsManager Manager
        {
            get
            {
                if (manager != null)
                {
                    return manager;
                }
                if (ownerPopup != null)
                {
                    return ownerPopup.ToolbarsManager;
                }
                return ownerToolbar == null ? null : ownerToolbar.ToolbarsManager;
            }
        }

        public ToolBase this[string key]
        {
            get { return (ToolBase)GetItem(key); }
        }

        public ToolBase Add(ToolBase tool)
        {
            // A tool whose key is already in the manager's root collection silently replaces the
            // old one in this stub, unlike Infragistics, which throws when a key is added twice.
            if (manager != null && Exists(tool.Key))
            {
                InternalRemove(GetItem(tool.Key));
            }
            if (Manager != null)
            {
                tool.ToolbarsManager = Manager;
            }
            InternalAdd(tool);
            return tool;
        }

        public void AddRange(ToolBase[] tools)
        {
            foreach (ToolBase tool in tools)
            {
                Add(tool);
            }
        }

        public void Clear()
        {
            InternalClear();
        }

        protected override void OnChanged()
        {
            UltraToolbarsManager owner = Manager;
            if (owner != null)
            {
                owner.InvalidateToolbars();
            }
        }
    }
}
