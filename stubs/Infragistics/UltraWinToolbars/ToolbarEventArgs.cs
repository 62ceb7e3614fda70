// Stand-in for the Infragistics.Win.UltraWinToolbars event arguments and handler types.
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// The tool the user clicked.
    /// </summary>
    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    /// <summary>
    /// A popup menu about to open (from a toolbar or as a control's context menu); Cancel keeps it closed.
    /// </summary>
    public class BeforeToolDropdownEventArgs : CancelEventArgs
    {
        public BeforeToolDropdownEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }

    public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);

    /// <summary>
    /// The list of toolbars about to open; ShowCustomizeMenuItem false leaves out the customize entry.
    /// </summary>
    public class BeforeToolbarListDropdownEventArgs : CancelEventArgs
    {
        public bool ShowCustomizeMenuItem { get; set; } = true;
    }

    public delegate void BeforeToolbarListDropdownEventHandler(object sender, BeforeToolbarListDropdownEventArgs e);

    /// <summary>
    /// The side of the form a dock area holds toolbars on.
    /// </summary>
    public enum DockedPosition { Top, Bottom, Left, Right }
}
