using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// Page navigator user control.
    /// It can be used to provide paging functions in a data grid.
    /// The following properties can be get or set to define the appearance and behavior of 
    /// the paging renderer:
    ///     TotalItems              = get/set total items
    ///     ItemsPerPage            = get/set number of items per page
    ///     ActivePage              = get/set active page
    ///     EnableForwardButtons    = set only, true to enable buttons moving next or last page
    ///     EnableBackwardButtons   = set only, true to enable buttons moving previous or first page
    /// Event must defined for handling the following events fired by controller:
    ///     RefreshEvent        = fired when the parent should refresh its data
    ///     PageUpdateEvent     = fired right after any page information has been updated 
    ///     PageFirstEvent      = fired when Move First button is clicked
    ///     PageLastEvent       = fired when Move Last button is clicked
    ///     PageNextEvent       = fired when Move Next button is clicked
    ///     PagePreviousEvent   = fired when Move Previous button is clicked
    /// </summary>
    public partial class PageNavigator : UserControl
    {
        /// <summary>
        /// Upper bound for rows per page; larger combo box values are clamped to it, and zero or
        /// negative values are ignored.
        /// </summary>
        private const int MAX_ITEMS_PER_PAGE = 10000;

        private int _totalItems;    // total items, pages can be derived 
        private int _itemsPerPage = 25;   // default rows (items) per page

        // Property: Active page, default 1
        public int ActivePage { get; set; } = 1;

        // Read only properties from internal fields 
        public int TotalPages
        {
            // Ceiling division, so a partial last page counts as a page. For example, 51 items at
            // 25 per page gives 2 whole pages plus a remainder, so 3 pages. No items gives 0
            // pages.
            get {
                if (_itemsPerPage <= 0)
                {
                    return 0;
                }
                int totalPages = _totalItems / _itemsPerPage;
                if (_totalItems % _itemsPerPage != 0)
                {
                    totalPages++;
                }
                return totalPages;
            }
        }

        // public properties may trigger refresh 
        public int TotalItems
        {
            get { return _totalItems; }
            set
            {
                // The page count is taken before and after the change. The active page and the
                // button states are recomputed only when the count changes, but the record label
                // is always refreshed.
                int prevPages = TotalPages;
                _totalItems = value;
                int tempPages = TotalPages;
                if (tempPages != prevPages)
                {
                    // Example: going from 100 to 30 items at 25 per page drops the page count from
                    // 4 to 2, so active page 4 becomes 2, and the parent is told so that it asks
                    // for that page.
                    if (ActivePage > tempPages)
                    {
                        ActivePage = tempPages;   // force active page to the last page
                        PageUpdateEvent?.Invoke(this, EventArgs.Empty);
                    }
                    UpdatePageInformation();
                }
                UpdateItemInformation();
            }
        }
        public int ItemsPerPage
        {
            get { return _itemsPerPage; }
            // Negative values are stored as 0. Unlike the combo box path, this setter does not
            // recompute pages, update the label or raise any event.
            set { _itemsPerPage = (value > 0 ? value : 0); }
        }

        public bool EnableForwardButtons
        {
            // The next call to EnablePageControls, made on every page move or page count change,
            // overwrites what is set here.
            set { bindingNavigatorMoveNextItem.Enabled = value;
                  bindingNavigatorMoveLastItem.Enabled = value; }
        }
        public bool EnableBackwardButtons
        {
            set { bindingNavigatorMovePreviousItem.Enabled = value;
                  bindingNavigatorMoveFirstItem.Enabled = value; }
        }

        // Specify controller events
        public event EventHandler RefreshEvent;
        public event EventHandler PageFirstEvent;
        public event EventHandler PageLastEvent;
        public event EventHandler PageNextEvent;
        public event EventHandler PagePreviousEvent;
        public event EventHandler PageUpdateEvent;

        // default constructor
        public PageNavigator()
        {
            InitializeComponent();
            Initialize();
        }
        /// <summary>
        /// Intialize the page navigator user control 
        /// </summary>
        private void Initialize()
        {
            // TotalItems is still 0 here, so the label shows 0 of 0.
            UpdateRecordCount();
            toolStripLabelRowsPerPage.Text = Properties.Resources.NavigatorRowsPerPage;
            toolStripComboBoxRowsPerPage.Items.AddRange(new object[] { 
                                                        5,10,15,20,25,30,35,40,45,50});
            // This raises SelectedIndexChanged. Because _itemsPerPage already defaults to 25,
            // nothing changes, and no page or refresh events fire during construction.
            toolStripComboBoxRowsPerPage.SelectedItem = 25;  // initial value
            toolStripComboBoxRowsPerPage.ComboBox.FlatStyle = FlatStyle.Standard;
        }

        /// <summary>
        /// Adjust page number to be within 0 up to total pages.
        /// </summary>
        /// <param name="page">page number</param>
        /// <returns>page number</returns>
        private int AdjustPageNumber(int page)
        {
            int totalPages = TotalPages;
            if (page < 1)
            {
                // With no pages the active page is 0, otherwise it is clamped to the range 1 to
                // totalPages.
                return (totalPages == 0) ? 0 : 1;   // Active page = 0 or 1
            }
            else if (page > totalPages)
            {
                return totalPages;    
            }
            return page;
        }
        /// <summary>
        /// Update record count   
        /// </summary>
        private void UpdateRecordCount()
        {
            string format = Properties.Resources.NavigatorShowingRecords;
            // Shows the smaller of the page size and the total. For example, 10 items at 25 per
            // page shows 10 of 10, and 60 items shows 25 of 60.
            int count = (ItemsPerPage > TotalItems) ? TotalItems : ItemsPerPage;
            toolStripLabelCount.Text = string.Format(format, count, TotalItems);
        }
        /// <summary>
        /// Validate event handler for item per page validation.
        /// </summary>
        private void ValiateAndUpdateItemsPerPage()
        {
            int itemsPerPage = (int)toolStripComboBoxRowsPerPage.SelectedItem;
            int currItemsPerPage = _itemsPerPage;
            // Values of zero or less leave the current page size in place.
            if (itemsPerPage > 0 && itemsPerPage <= MAX_ITEMS_PER_PAGE)
            {
                _itemsPerPage = itemsPerPage;
            }
            else if (itemsPerPage > MAX_ITEMS_PER_PAGE)
            {
                _itemsPerPage = MAX_ITEMS_PER_PAGE;
            }
            // Page state and the label are updated first, then PageUpdateEvent and then
            // RefreshEvent, so listeners see the new paging before the parent reloads.
            if (currItemsPerPage != _itemsPerPage)
            {
                UpdatePageInformation();
                UpdateItemInformation();
                PageUpdateEvent?.Invoke(this, null);
                Refresh(null);
            }
        }
        /// <summary>
        /// Update page and item information and apply do events
        /// </summary>
        private void UpdateInformation()
        {
            UpdatePageInformation();
            UpdateItemInformation();
            // Pumps pending window messages, including further clicks, before the caller raises
            // its events, so the handlers can be re-entered at this point.
            Application.DoEvents();
        }
        /// <summary>
        /// Update item information.
        /// </summary>
        private void UpdateItemInformation()
        {
            UpdateRecordCount();
        }
        /// <summary>
        /// Update page information and control settings
        /// </summary>
        private void UpdatePageInformation()
        {
            // The page must be clamped before the buttons are enabled, because EnablePageControls
            // compares the active page against the total.
            ActivePage = AdjustPageNumber(ActivePage);
            EnablePageControls();
        }
        /// <summary>
        /// Enable/disable page control buttons 
        /// </summary>
        private void EnablePageControls()
        {
            int totalPages = TotalPages;
            int activePage = ActivePage;
            // With zero pages the active page is 0, which equals totalPages, so every button is
            // disabled. With one page both pairs are disabled as well.
            bool zeroPages = (totalPages == 0);
            bool lastPage = (activePage == totalPages);
            bool firstPage = (zeroPages || activePage == 1);
            bindingNavigatorMoveNextItem.Enabled = (lastPage == false);
            bindingNavigatorMovePreviousItem.Enabled = (firstPage == false);
            bindingNavigatorMoveFirstItem.Enabled = (firstPage == false);
            bindingNavigatorMoveLastItem.Enabled = (lastPage == false);
        }

        private void MoveIntoFirstPage(EventArgs e)
        {
            // UpdateInformation turns this into 0 when there are no pages.
            ActivePage = 1;
            UpdateInformation();
            PageUpdateEvent?.Invoke(this, e);
            PageFirstEvent?.Invoke(this, e);
            Refresh(null);
        }
        /// <summary>
        /// Call refresh of it's parent.
        /// </summary>
        /// <param name="e"></param>
        private void Refresh(EventArgs e)
        {
            RefreshEvent?.Invoke(this, e);
        }
        /// <summary>
        /// This method will move navigator into first page 
        /// </summary>
        public void MoveIntoFirstPage()
        {
            MoveIntoFirstPage(null);
        }
        /// <summary>
        /// Adjust location of toolstrips based on width
        /// </summary>
        /// <param name="width">width</param>
        public void AdjustDockingPosition(int width)
        {
            int recordsWidth = toolStripShowingRecords.Width;
            int rowsWidth = toolStripRowsPerPage.Width;
            int barWidth = bindingNavigatorMain.Width;
            int totalWidth = recordsWidth + rowsWidth + barWidth;
            // Centres the three strips with an equal gap before each of the last two. For example,
            // with Width 681 and strip widths 112, 195 and 113, the gap is (681 - 420) >> 1 = 130,
            // the rows strip moves to 242 and the bar moves to 567. The records strip is not
            // moved.
            int newLeft = (Width - totalWidth) >> 1;
            int rowsNewLeft = recordsWidth + newLeft;
            // The strips are moved only when the computed position differs from the current one.
            if (rowsNewLeft != toolStripRowsPerPage.Left)
            {
                toolStripRowsPerPage.Location = new Point(rowsNewLeft, 0);
                int barNewLeft = rowsWidth + rowsNewLeft + newLeft;
                bindingNavigatorMain.Location = new Point(barNewLeft, 0);
            }
        }

        /// <summary>
        /// SelectedItemChanged event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void toolStripComboBoxRowsPerPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValiateAndUpdateItemsPerPage();
        }

        #region bindingNavigatorMain handler methods

        /// <summary>
        /// Binding navigator move first click
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void bindingNavigatorMoveFirstItem_Click(object sender, EventArgs e)
        {
            MoveIntoFirstPage(e);
        }

        /// <summary>
        /// Binding navigator move previous item click
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void bindingNavigatorMovePreviousItem_Click(object sender, EventArgs e)
        {
            // This can reach 0. UpdateInformation clamps it back into range before the events
            // fire.
            ActivePage--;
            UpdateInformation();
            PageUpdateEvent?.Invoke(this, e);
            PagePreviousEvent?.Invoke(this, e);
            Refresh(null);
        }

        /// <summary>
        /// Binding navigator move next item click
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void bindingNavigatorMoveNextItem_Click(object sender, EventArgs e)
        {
            // This can pass the last page. UpdateInformation clamps it back before the events
            // fire.
            ActivePage++;
            UpdateInformation();
            PageUpdateEvent?.Invoke(this, e);
            PageNextEvent?.Invoke(this, e);
            Refresh(null);
        }

        /// <summary>
        /// Binding navigator move last item click
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void bindingNavigatorMoveLastItem_Click(object sender, EventArgs e)
        {
            ActivePage = TotalPages;
            UpdateInformation();
            PageUpdateEvent?.Invoke(this, e);
            PageLastEvent?.Invoke(this, e);
            Refresh(null);
        }
        #endregion
    }
}
