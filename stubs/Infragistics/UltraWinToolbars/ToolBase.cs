// Stand-in for Infragistics.Win.UltraWinToolbars.ToolBase and its shared properties: a command of a toolbars manager, found by key.
using System;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// A tool (button or popup menu) with a key. Tools in toolbars and menus with the key of a tool in the
    /// manager's root Tools take that tool's properties and children.
    /// </summary>
    public abstract class ToolBase : Shared.IKeyedSubObject
    {
        private readonly SharedProps sharedProps;

        protected ToolBase(string key)
        {
            Key = key;
            sharedProps = new SharedProps(this);
        }

        public string Key { get; private set; }

        /// <summary>
        /// Caption, image, visibility and the like, shared by every instance of the tool.
        /// </summary>
        public SharedProps SharedProps
        {
            get { return sharedProps; }
        }

        /// <summary>
        /// The same as <see cref="SharedProps"/>; the designer applies resources to it.
        /// </summary>
        public SharedProps SharedPropsInternal
        {
            get { return sharedProps; }
        }

        /// <summary>
        /// Designer hint naming properties to take from resources; kept only.
        /// </summary>
        public string ForceApplyResources { get; set; }

        /// <summary>
        /// The manager of the collection the tool was last added to.
        /// </summary>
        public UltraToolbarsManager ToolbarsManager { get; internal set; }

        internal void Changed()
        {
            if (ToolbarsManager != null)
            {
                ToolbarsManager.InvalidateToolbars();
            }
        }

        public override string ToString()
        {
            return Key;
        }
    }

    /// <summary>
    /// The properties all instances of a tool share.
    /// </summary>
    public class SharedProps
    {
        private readonly ToolBase tool;
        private string caption;
        private bool visible = true;
        private bool enabled = true;

        internal SharedProps(ToolBase tool)
        {
            this.tool = tool;
            AppearancesSmall = new AppearancesHolder(tool);
            AppearancesLarge = new AppearancesHolder(tool);
        }

        public string Caption
        {
            get { return caption ?? tool.Key; }
            set { caption = value; tool.Changed(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; tool.Changed(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; tool.Changed(); }
        }

        public object Tag { get; set; }

        public string ToolTipText { get; set; }

        public ToolDisplayStyle DisplayStyle { get; set; }

        public AppearancesHolder AppearancesSmall { get; private set; }

        public AppearancesHolder AppearancesLarge { get; private set; }
    }

    /// <summary>
    /// The appearance of a tool at one image size.
    /// </summary>
    public class AppearancesHolder
    {
        private readonly ToolBase tool;
        private Appearance appearance = new Appearance();

        internal AppearancesHolder(ToolBase tool)
        {
            this.tool = tool;
        }

        public Appearance Appearance
        {
            get { return appearance; }
            set { appearance = value ?? new Appearance(); tool.Changed(); }
        }
    }

    /// <summary>
    /// How a tool shows in toolbars and menus.
    /// </summary>
    public enum ToolDisplayStyle { DefaultForToolType, TextOnlyAlways, ImageAndText }

    /// <summary>
    /// A tool that runs a command when clicked.
    /// </summary>
    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key)
            : base(key)
        {
        }
    }

    /// <summary>
    /// A tool that opens a menu of tools.
    /// </summary>
    public class PopupMenuTool : ToolBase
    {
        private readonly ToolsCollection tools;

        public PopupMenuTool(string key)
            : base(key)
        {
            tools = new ToolsCollection(null, this);
        }

        public ToolsCollection Tools
        {
            get { return tools; }
        }

        public DropDownArrowStyle DropDownArrowStyle { get; set; }
    }
}
