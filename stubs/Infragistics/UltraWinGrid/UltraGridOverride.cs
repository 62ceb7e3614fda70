// Stand-in for Infragistics.Win.UltraWinGrid.UltraGridOverride: the behaviour and look settings of a whole grid or one band.
namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Settings a band takes unless it sets its own: editing, selecting, sorting and appearances.
    /// The grid reads the editing, selection and sort settings; appearances are used for row and cell colors.
    /// </summary>
    public class UltraGridOverride
    {
        /// <summary>
        /// These setters only store the value and notify nothing, unlike Infragistics, where
        /// setting an override property raises a change notification the grid reacts to.
        /// </summary>
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public AllowAddNew AllowAddNew { get; set; }
        public AllowColMoving AllowColMoving { get; set; }
        public AllowColSwapping AllowColSwapping { get; set; }
        public AllowMultiCellOperation AllowMultiCellOperations { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public int CellPadding { get; set; }
        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
        public ShowExpansionIndicator ExpansionIndicator { get; set; }
        public GroupByRowInitialExpansionState GroupByRowInitialExpansionState { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public int MaxSelectedCells { get; set; }
        public RowSelectorHeaderStyle RowSelectorHeaderStyle { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public RowSizing RowSizing { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeGroupByRow { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }
        public TipStyle TipStyleCell { get; set; }
        public TipStyle TipStyleScroll { get; set; }

        public Appearance ActiveCellAppearance { get; set; } = new Appearance();
        public Appearance ActiveRowAppearance { get; set; } = new Appearance();
        public Appearance AddRowCellAppearance { get; set; } = new Appearance();
        public Appearance CardAreaAppearance { get; set; } = new Appearance();
        public Appearance CellAppearance { get; set; } = new Appearance();
        public Appearance DataErrorCellAppearance { get; set; } = new Appearance();
        public Appearance DataErrorRowAppearance { get; set; } = new Appearance();
        public Appearance GroupByRowAppearance { get; set; } = new Appearance();
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public Appearance RowAppearance { get; set; } = new Appearance();
        public Appearance RowSelectorAppearance { get; set; } = new Appearance();
        public Appearance SelectedRowAppearance { get; set; } = new Appearance();
        public Appearance TemplateAddRowAppearance { get; set; } = new Appearance();
        public Appearance TemplateAddRowCellAppearance { get; set; } = new Appearance();
    }
}
