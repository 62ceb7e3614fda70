// Stand-in for Infragistics.Win.UltraWinGrid.UltraGridLayout: the grid's bands, overall settings and value lists.
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The layout of a grid: its bands (made from the bound data, taking the designer's band settings),
    /// grid-wide settings, the value lists cells choose from, and the element tree used for hit tests.
    /// </summary>
    public class UltraGridLayout
    {
        private readonly BandsCollection bands = new BandsCollection();
        private readonly List<UltraGridBand> bandsSerializer = new List<UltraGridBand>();
        private readonly UltraGridOverride layoutOverride = new UltraGridOverride();
        private readonly ValueListsCollection valueLists = new ValueListsCollection();
        private readonly GroupByBox groupByBox = new GroupByBox();
        private readonly EmptyRowSettings emptyRowSettings = new EmptyRowSettings();
        private readonly AddNewBox addNewBox = new AddNewBox();

        internal UltraGridLayout(UltraGridBase grid)
        {
            Grid = grid;
        }

        internal UltraGridBase Grid { get; private set; }

        public BandsCollection Bands
        {
            get { return bands; }
        }

        /// <summary>
        /// The bands the designer declared; bands made from the data take their columns' settings by key.
        /// </summary>
        public List<UltraGridBand> BandsSerializer
        {
            get { return bandsSerializer; }
        }

        public UltraGridOverride Override
        {
            get { return layoutOverride; }
        }

        public ValueListsCollection ValueLists
        {
            get { return valueLists; }
        }

        public GroupByBox GroupByBox
        {
            get { return groupByBox; }
        }

        public EmptyRowSettings EmptyRowSettings
        {
            get { return emptyRowSettings; }
        }

        public AddNewBox AddNewBox
        {
            get { return addNewBox; }
        }

        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance CaptionAppearance { get; set; } = new Appearance();
        public DefaultableBoolean CaptionVisible { get; set; }
        public AutoFitStyle AutoFitStyle { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public Color RowConnectorColor { get; set; }
        public RowConnectorStyle RowConnectorStyle { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; set; }
        public TabNavigation TabNavigation { get; set; }
        public ViewStyle ViewStyle { get; set; } = ViewStyle.MultiBand;
        public ViewStyleBand ViewStyleBand { get; set; }

        /// <summary>
        /// False: this is the grid's own layout, not a copy made for printing.
        /// </summary>
        public bool IsPrintLayout
        {
            get { return false; }
        }

        public bool UseFixedHeaders { get; set; }

        public UltraGridRow ActiveRow
        {
            get { return Grid.ActiveRow; }
            set { Grid.ActiveRow = value; }
        }

        /// <summary>
        /// The grid's element, for finding the row, cell or header under a point.
        /// </summary>
        public UIElement UIElement
        {
            get { return Grid.CreateUIElement(); }
        }

        internal void OnChanged()
        {
            Grid.OnLayoutChanged();
        }
    }

    /// <summary>
    /// The box rows are grouped by in Outlook view; only its look is set.
    /// </summary>
    public class GroupByBox
    {
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance BandLabelAppearance { get; set; } = new Appearance();
        public Appearance PromptAppearance { get; set; } = new Appearance();
        public UIElementBorderStyle BorderStyle { get; set; }
    }

    /// <summary>
    /// How the space under the last row looks; kept only.
    /// </summary>
    public class EmptyRowSettings
    {
        public EmptyRowStyle Style { get; set; }
    }

    /// <summary>
    /// The add-new buttons box; kept only.
    /// </summary>
    public class AddNewBox
    {
        public Appearance ButtonAppearance { get; set; } = new Appearance();
    }

    /// <summary>
    /// The value lists of a layout, by index or key.
    /// </summary>
    public class ValueListsCollection : IEnumerable<ValueList>
    {
        private readonly List<ValueList> lists = new List<ValueList>();

        public ValueList this[int index]
        {
            get { return lists[index]; }
        }

        public ValueList this[string key]
        {
            get { return lists.Find(l => l.Key == key); }
        }

        public ValueList Add(string key)
        {
            ValueList list = new ValueList { Key = key };
            lists.Add(list);
            return list;
        }

        public void AddRange(ValueList[] newLists)
        {
            lists.AddRange(newLists);
        }

        public IEnumerator<ValueList> GetEnumerator()
        {
            return lists.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
