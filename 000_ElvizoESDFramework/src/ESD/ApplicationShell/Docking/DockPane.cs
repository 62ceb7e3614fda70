using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESD.ApplicationShell.Docking
{
    /// <summary>
    /// A pane that the main window docks on one of its sides. The start puts the real control in
    /// <see cref="Control"/> and then calls <see cref="Initialize"/>.
    /// </summary>
    public abstract class DockPane
    {
        private readonly string key;
        private readonly string caption;
        private readonly DockStyle dockStyle;

        /// <summary>
        /// The control the pane shows.
        /// </summary>
        protected Control control;

        /// <summary>
        /// The icon of the pane's tab.
        /// </summary>
        protected Image image;

        protected DockPane(string key, string caption, DockStyle dockStyle)
        {
            this.key = key;
            this.caption = caption;
            this.dockStyle = dockStyle;
            Visible = true;
        }

        public string Key
        {
            get { return key; }
        }

        public string Caption
        {
            get { return caption; }
        }

        /// <summary>
        /// The side of the main window the pane docks to.
        /// </summary>
        public DockStyle DockStyle
        {
            get { return dockStyle; }
        }

        public Control Control
        {
            get { return control; }
            set { control = value; }
        }

        public Size MinimumSize { get; set; }

        /// <summary>
        /// False for a pane that starts hidden.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// True for a pane that shares its side with the others as one of a group of tabs.
        /// </summary>
        public bool IsTabGroup { get; set; }

        /// <summary>
        /// Called by the start once the pane's control is in place.
        /// </summary>
        public abstract void Initialize();
    }
}
