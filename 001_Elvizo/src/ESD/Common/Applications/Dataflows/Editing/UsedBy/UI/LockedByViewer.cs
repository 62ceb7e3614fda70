/*
 * Shows the IDs of a set of flow descriptors as one sorted, headerless column in a grid-based
 * list. Assigning Results rebuilds the list at once through the overridden Refresh, which clears
 * it, adds each descriptor's ID and sorts ascending. A null array leaves the list empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Elvizo.ESD.Controls;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI
{
    public class LockedByViewer : Controls.UserControl
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Field Declarations
        private Elvizo.ESD.Controls.ListBox resultsList;
        private Controls.Label errorLabel;
        #endregion

        #region Properties
        IEventMediator eventMediator;
        public IEventMediator EventMediator
        {
            get
            {
                return this.eventMediator;
            }
            set
            {
                this.eventMediator = value;
            }
        }

        FlowDescriptor[] results;
        public FlowDescriptor[] Results
		{
            get
            {
                return this.results;
            }
            set
            {
                this.results = value;
                // Setting Results redraws the list immediately, so callers need no separate
                // Refresh call.
                Refresh();
            }
        }
        #endregion

        public override void Refresh()
        {
            this.resultsList.Clear();
            foreach (FlowDescriptor id in this.results ?? new FlowDescriptor[0])
            {
                this.resultsList.AddItem(id.ID);
            }
            // The list is sorted after all IDs are added, so the shown order depends only on the
            // IDs, not on the array order.
            this.resultsList.Sort(SortOrder.Ascending);
        }

        #region Constructor
        public LockedByViewer()
        {
            // Required designer code
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
                if ( components != null )
                    components.Dispose();
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Configures the list as a single band with no column headers, row selectors or deletions,
        /// and single-row selection on click.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LockedByViewer));
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            this.resultsList = new Elvizo.ESD.Controls.ListBox();
            this.errorLabel = new Elvizo.ESD.Controls.Label();
            ((System.ComponentModel.ISupportInitialize)(this.resultsList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // resultsList
            // 
            this.resultsList.AllowDrop = true;
            this.resultsList.DisplayGridLines = false;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            appearance1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.resultsList.DisplayLayout.AddNewBox.ButtonAppearance = appearance1;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            this.resultsList.DisplayLayout.Appearance = appearance2;
            this.resultsList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridBand1.ColHeadersVisible = false;
            this.resultsList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            appearance3.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            this.resultsList.DisplayLayout.CaptionAppearance = appearance3;
            this.resultsList.DisplayLayout.MaxRowScrollRegions = 1;
            this.resultsList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.resultsList.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            this.resultsList.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            this.resultsList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            appearance6.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            this.resultsList.DisplayLayout.Override.HeaderAppearance = appearance6;
            this.resultsList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance4.BorderColor = System.Drawing.SystemColors.Window;
            this.resultsList.DisplayLayout.Override.RowAppearance = appearance4;
            appearance7.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.resultsList.DisplayLayout.Override.RowSelectorAppearance = appearance7;
            this.resultsList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance5.BackColor = System.Drawing.SystemColors.Highlight;
            appearance5.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            appearance5.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.resultsList.DisplayLayout.Override.SelectedRowAppearance = appearance5;
            this.resultsList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.resultsList.DisplayLayout.Override.TipStyleCell = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            this.resultsList.DisplayLayout.Override.TipStyleScroll = Infragistics.Win.UltraWinGrid.TipStyle.Hide;
            appearance9.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            scrollBarLook1.Appearance = appearance9;
            this.resultsList.DisplayLayout.ScrollBarLook = scrollBarLook1;
            this.resultsList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.resultsList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.resultsList.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.resultsList.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.resultsList, "resultsList");
            this.resultsList.Name = "resultsList";
            this.resultsList.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.resultsList.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // 
            // errorLabel
            // 
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.Name = "errorLabel";
            // 
            // LockedByViewer
            // 
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.resultsList);
            this.Name = "LockedByViewer";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.resultsList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
