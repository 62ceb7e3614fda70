using System;

using Elvizo.ESD.Managers.Painters;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// The work an <see cref="ActionItem"/> does when the user picks it.
    /// </summary>
    public delegate void ActionHandler();

    /// <summary>
    /// One entry of a context menu or toolbar: a key, the text and image shown, and either the work
    /// to do or, for a submenu, its child entries.
    /// </summary>
    public class ActionItem : IDisposable
    {
        private readonly string key;
        private readonly string label;
        private readonly IPainter painter;
        private readonly ActionHandler actionDelegate;
        private readonly ActionItem[] actionItems;
        private readonly bool separatorShown;

        /// <summary>
        /// An entry that runs <paramref name="handler"/> when picked.
        /// </summary>
        /// <param name="key">The key that names the entry among its siblings.</param>
        /// <param name="label">The text shown.</param>
        /// <param name="painter">Gives the image shown.</param>
        /// <param name="handler">The work to do.</param>
        /// <param name="SeparatorShown">True to show a separator line before the entry.</param>
        public ActionItem(string key, string label, IPainter painter, ActionHandler handler, bool SeparatorShown = false)
        {
            this.key = key;
            this.label = label;
            this.painter = painter;
            this.actionDelegate = handler;
            this.separatorShown = SeparatorShown;
        }

        /// <summary>
        /// A submenu entry that opens <paramref name="children"/>.
        /// </summary>
        public ActionItem(string key, string label, IPainter painter, params ActionItem[] children)
        {
            this.key = key;
            this.label = label;
            this.painter = painter;
            this.actionItems = children;
        }

        public string Key
        {
            get { return key; }
        }

        public string Label
        {
            get { return label; }
        }

        public IPainter Painter
        {
            get { return painter; }
        }

        /// <summary>
        /// <summary>
        /// The work to do; null for a submenu entry.
        /// </summary>
        public ActionHandler ActionDelegate
        {
            get { return actionDelegate; }
        }

        /// <summary>
        /// The entries of a submenu; null for an entry that does work.
        /// </summary>
        public ActionItem[] ActionItems
        {
            get { return actionItems; }
        }

        /// <summary>
        /// True when a separator line goes before the entry.
        /// </summary>
        public bool SeparatorShown
        {
            get { return separatorShown; }
        }

        /// <summary>
        /// The permission the user needs on the item for the entry to show; 0 for none.
        /// </summary>
        public int RequredPermission { get; set; }

        /// <summary>
        /// True when the entry also shows while several items are selected.
        /// </summary>
        public bool AllowMultiSelectedNodes { get; set; }

        /// <summary>
        /// Shuts the painter down and disposes the sub-items.
        /// </summary>
        public void Dispose()
        {
            if (painter != null)
            {
                painter.Shutdown();
            }
            if (actionItems != null)
            {
                foreach (ActionItem child in actionItems)
                {
                    child.Dispose();
                }
            }
        }
    }
}
