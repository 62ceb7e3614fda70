/*
 * A user control that shows task groups in an Infragistics explorer bar and runs a task's handler
 * when its item is clicked. Construction runs the designer setup and then SetExplorerBarDefaults,
 * whose values win wherever both set the same property. Assigning TaskGroupProviders adds each
 * provider's non-null group to the bar, and Initialize later asks each provider to initialise, so
 * providers must be assigned first. Groups can never be collapsed, and a click is dispatched to
 * the clicked TaskItem's ActionHandler with the item's Tag.
 */
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.Controls;

namespace Elvizo.ESD.Common.Applications.Dataflows.Tasks
{
    public class TaskListControl : Elvizo.ESD.Controls.UserControl
    {
        private ExplorerBar explorerBar;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Null until TaskGroupProviders is assigned.
        /// </summary>
        private ITaskGroupProvider [] Providers;

        public TaskListControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent. It replaces the designer's ViewStyle, Office2003
            // becoming XPExplorerBar, and the item-area border, Solid becoming None, and it wires
            // the click and collapse handlers.
            SetExplorerBarDefaults();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the component container is disposed here on an explicit dispose; the explorer
            // bar, as a child in Controls, is disposed by the base control.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose (disposing);
        }

        /// <summary>
        /// Designer-style setup. Resources supply the layout values, and the bar is configured and
        /// added to Controls between BeginInit/EndInit and SuspendLayout/ResumeLayout so the
        /// settings apply as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskListControl));
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook3 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.explorerBar = new Elvizo.ESD.Controls.ExplorerBar();
            ((System.ComponentModel.ISupportInitialize)(this.explorerBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // explorerBar
            // 
            resources.ApplyResources(this.explorerBar, "explorerBar");
            this.explorerBar.GroupSettings.BorderStyleItemArea = ((Infragistics.Win.UIElementBorderStyle)(((int)(Infragistics.Win.UIElementBorderStyle.Solid))));
            this.explorerBar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.explorerBar.Name = "explorerBar";
            appearance4.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            scrollBarLook3.Appearance = appearance4;
            this.explorerBar.ScrollBarLook = scrollBarLook3;
            this.explorerBar.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.explorerBar.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.explorerBar.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2003;
            this.Controls.Add(this.explorerBar);
            this.Name = "TaskListControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.explorerBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #region Public Properties

        public ITaskGroupProvider [] TaskGroupProviders
        {
            get
            {
                return this.Providers;
            }
            set
            {
                // Groups are added in provider order. A provider whose TaskGroup is null stays in
                // the array but adds nothing to the bar.
                this.Providers = value;


                foreach(ITaskGroupProvider p in value)
                {
                        if(p.TaskGroup != null)
                        explorerBar.Groups.Add(p.TaskGroup);
                }
            }
        }
        #endregion

        /// <summary>
        /// This method should be called to tell the task list tell each provider
        /// to perform initialization. 
        /// 
        /// It has been made public so that the initialization can be delayed until
        /// you actually need it.
        /// </summary>
        public void Initialize() 
        {
            // Requires TaskGroupProviders to have been assigned, since Providers is null until
            // then; the providers are initialised in array order.
            foreach (ITaskGroupProvider p in this.Providers)
            {
                p.Initialize();
            }
        }

        #region Private and Protected Methods
        
        /// <summary>
        /// Second styling pass, applied after the designer setup inside the same init and
        /// layout-suspension pattern.
        /// </summary>
        private void SetExplorerBarDefaults()
        {

            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();

            ((System.ComponentModel.ISupportInitialize)(this.explorerBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            appearance1.BackColor = System.Drawing.Color.FromName("Window");
            appearance1.ForeColor = System.Drawing.Color.FromArgb(0,78,152);
            this.explorerBar.Appearance = appearance1;
            this.explorerBar.Scrollbars = Infragistics.Win.UltraWinExplorerBar.ScrollbarStyle.Default;
            appearance6.TextHAlign = Infragistics.Win.HAlign.Left;
            this.explorerBar.GroupSettings.AppearancesLarge.Appearance = appearance6;
            appearance11.BorderColor = System.Drawing.Color.White;
            appearance11.FontData.BoldAsString = "True";
            this.explorerBar.GroupSettings.AppearancesSmall.HeaderAppearance = appearance11;
            this.explorerBar.GroupSettings.BorderStyleItemArea = Infragistics.Win.UIElementBorderStyle.None;
            this.explorerBar.GroupSettings.HeaderButtonStyle = Infragistics.Win.UIElementButtonStyle.Popup;
            this.explorerBar.GroupSettings.HotTracking = Infragistics.Win.DefaultableBoolean.False;
            this.explorerBar.GroupSettings.NavigationAllowHide = Infragistics.Win.DefaultableBoolean.False;
            this.explorerBar.GroupSettings.ShowExpansionIndicator = Infragistics.Win.DefaultableBoolean.False;
            this.explorerBar.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.LargeImagesWithText;
            appearance17.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance17.FontData.BoldAsString = "True";
            appearance17.FontData.UnderlineAsString = "True";
            this.explorerBar.ItemSettings.AppearancesSmall.HotTrackAppearance = appearance17;
            this.explorerBar.ItemSettings.HotTrackBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.explorerBar.ItemSettings.HotTracking = Infragistics.Win.DefaultableBoolean.True;
            // Items look like hyperlinks: bold and underlined with a hand cursor on hover, and no
            // default image.
            this.explorerBar.ItemSettings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Hyperlink;
            this.explorerBar.ItemSettings.UseDefaultImage = Infragistics.Win.DefaultableBoolean.False;
            this.explorerBar.Location = new System.Drawing.Point(0, 0);
            this.explorerBar.ShowDefaultContextMenu = false;
            this.explorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.VisualStudio2005Toolbox;
            this.explorerBar.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.XPExplorerBar;
            // These handlers keep groups permanent and route item clicks to the task handlers.
            this.explorerBar.GroupCollapsing += new Infragistics.Win.UltraWinExplorerBar.GroupCollapsingEventHandler(this.explorerBar_GroupCollapsing);
            this.explorerBar.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler(this.explorerBar_ItemClick);

            ((System.ComponentModel.ISupportInitialize)(this.explorerBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Event handler for a group collapsing event.
        /// </summary>
        /// <param name="sender">The ExplorerBar</param>
        /// <param name="e">Contains the group being collapsed</param>
        private void explorerBar_GroupCollapsing(object sender, CancelableGroupEventArgs e)
        {
            // Don't allow groups to be collapsed or hidden..they remain persistent
            // at all times.
            e.Cancel = true;
        }

        /// <summary>
        /// Event handler when an item in the explorer bar is clicked.
        /// </summary>
        /// <param name="sender">The ExplorerBar</param>
        /// <param name="e">Contains the Item that was clicked</param>
        private void explorerBar_ItemClick(object sender, ItemEventArgs e)
        {
            // The item is cast to TaskItem, so items in provider groups are expected to be
            // TaskItems. A null item, or a TaskItem with no handler, does nothing.
            TaskItem item = (TaskItem)e.Item;

            if(item != null)
                if(item.ActionHandler != null)
                {
                    // The item's Tag is the only argument the handler receives.
                    item.ActionHandler(item.Tag);
                }
        }

        #region Private class fields
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TaskListControl));
        #endregion
    }
}
