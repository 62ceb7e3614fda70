using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Execution.Properties;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// Navigation control for navigation through pages of displayed database results
    /// </summary>
    public class NavigationControl : UserControl
    {
        #region ---------- Constants --------------------------------------------------------------

        /// <summary>
        /// the maximal number of items per page, to prevent the total memory overload
        /// </summary>
        private const int MAX_ITEMS_PER_PAGE = 10000;

        #endregion Constants

        #region ---------- Variables --------------------------------------------------------------
        /// <summary>
        /// Flag, indicating when results are in refresh, ie. to not cause the refresh
        /// event due to changes in the UI when performing refresh on query.
        /// </summary>
        private bool _isInRefresh;

        /// <summary>
        /// Items per page
        /// </summary>
        private int _itemsPerPage = 25;

        /// <summary>
        /// Active page
        /// </summary>
        public int ActivePage { get; set; } = 1;

        /// <summary>
        /// Total items
        /// </summary>
        private int _totalItems;

        /// <summary>
        /// Total width of the tool strip items, used to center the paging control
        /// </summary>
        private int _totalToolStripWidth;
        #endregion Variables

        #region ---------- Events -----------------------------------------------------------------

        /// <summary>
        /// Event raised when is needed to refresh results in the view
        /// </summary>
        public event EventHandler RefreshEvent;

        /// <summary>
        /// Event raised when moving into the first page
        /// </summary>
        public event EventHandler PageFirstEvent;

        /// <summary>
        /// Event raised when moving into the last page
        /// </summary>
        public event EventHandler PageLastEvent;

        /// <summary>
        /// Event raised when moving to the next page
        /// </summary>
        public event EventHandler PageNextEvent;

        /// <summary>
        /// Event raised when moving to the previous page
        /// </summary>
        public event EventHandler PagePreviousEvent;

        /// <summary>
        /// Event raised when page update is needed
        /// </summary>
        public event EventHandler PageUpdateEvent;

        #endregion Events

        #region ---------- Constructor ------------------------------------------------------------

        /// <summary>
        /// Constructor
        /// </summary>
        public NavigationControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it uses the text box created there.
            Initialize();
        }

        #endregion Constructor

        #region ---------- Properties -------------------------------------------------------------
        /// <summary>
        /// Getter for total pages
        /// </summary>
        public int TotalPages
        {
            get
            {
                // Ceiling division: 101 items at 25 per page give 4 full pages plus 1, so 5. 0
                // items give 0 pages. The divisor is never below 1, since every write of
                // _itemsPerPage stores at least 1.
                int total = _totalItems / _itemsPerPage;
                if (_totalItems % _itemsPerPage != 0)
                {
                    total++;
                }
                return total;
            }
        }

        /// <summary>
        /// Setter for total items
        /// </summary>
        public int TotalItems
        {
            get
            {
                return _totalItems;
            }
            set
            {
                // The old page count is read before the assignment so page information is redrawn
                // only when the number of pages changes.
                int totalPages = TotalPages;

                _totalItems = value;

                int newTotalPages = TotalPages;
                if (newTotalPages != totalPages)
                {
                    if (ActivePage > newTotalPages)
                    {
                        // With no items this sets ActivePage to 0, the value used throughout for
                        // an empty list.
                        ActivePage = newTotalPages;
                    }

                    UpdatePageInformation();
                }

                // Runs on every change, since the item total in the label changes even when the
                // page count does not.
                UpdateItemInformation();
            }
        }

        /// <summary>
        /// Items per page
        /// </summary>
        public int ItemsPerPage
        {
            get { return _itemsPerPage; }
            set
            {
                // Zero or negative values are stored as 1, keeping TotalPages from dividing by
                // zero. No page update or event is raised here.
                _itemsPerPage = (value > 0 ? value : 1);
                this.itemsPerPageTextBox.Text = _itemsPerPage.ToString();
            }
        }

        /// <summary>
        /// State set here lasts only until the next page update, when EnablePageControls recomputes
        /// all four buttons.
        /// </summary>
        public bool EnableForwardButtons
        {
            set
            {
                this.bindingNavigatorMoveNextItem.Enabled = value;
                this.bindingNavigatorMoveLastItem.Enabled = value;
            }
        }

        public bool EnableBackwardButtons
        {
            set
            {
                this.bindingNavigatorMovePreviousItem.Enabled = value;
                this.bindingNavigatorMoveFirstItem.Enabled = value;
            }
        }
        public void MoveIntoFirstPage()
        {
            // Handlers receive null EventArgs from this overload.
            MoveIntoFirstPage(null);
        }
        #endregion Properties

        #region ---------- Private functions ------------------------------------------------------
        /// <summary>
        /// Initialize components
        /// </summary>
        private void Initialize()
        {
            // Goes through the property so the text box shows the value too.
            ItemsPerPage =  25;
            // event to prevent invalid items per page
            this.itemsPerPageTextBox.Validating += new CancelEventHandler(itemsPerPageTextBox_Validating);
            // event to adjust items per page text box once it is left
            this.itemsPerPageTextBox.LostFocus += new EventHandler(ItemsPerPageTextBox_LostFocus);
        }

        /// <summary>
        /// Event when results per page text box losts focus
        /// </summary>
        private void ItemsPerPageTextBox_LostFocus(object sender, EventArgs e)
        {
            // prevent causing the refresh event
            _isInRefresh = true;
            ValiateItemsPerPage();
            _isInRefresh = false;
        }

        /// <summary>
        /// Event to control if the items per page is allowed
        /// </summary>
        private void itemsPerPageTextBox_Validating(object sender, CancelEventArgs e)
        {
            // e.Cancel is never set, so focus can leave on invalid input. The text is rewritten
            // instead.
            ValiateItemsPerPage();
        }

        /// <summary>
        /// Event when clicked to refresh button
        /// </summary>
        private void refreshButton_Click(object sender, EventArgs e)
        {
            Refresh(e);
        }

        /// <summary>
        /// Perform refresh
        /// </summary>
        private void Refresh(EventArgs e)
        {
            // Overload distinct from Control.Refresh(). The parameterless Refresh() repaints and
            // does not raise RefreshEvent. Several callers pass null, so handlers can receive null
            // EventArgs.
            RefreshEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Control the validity of items per page data
        /// </summary>
        private void ValiateItemsPerPage()
        {
            // 0 marks "no usable number". Empty text, non-numeric text and numbers too large for
            // int all end here, so 99999999999 keeps the previous size instead of being capped.
            int  newItemsPerPage = 0;
            bool isError = false;
            string valueRead = this.itemsPerPageTextBox.Text;

            // check if the items per page can be read and parse correctly
            if (!string.IsNullOrEmpty(valueRead) && int.TryParse(valueRead, out int value))
            {
                newItemsPerPage = value;
            }
            // in the case that the page needs the new update
            int  oldItemsPerPage = _itemsPerPage;
            // the given results did not pass the check, set the default one
            if (newItemsPerPage > 0 && newItemsPerPage <= MAX_ITEMS_PER_PAGE)
            {
                _itemsPerPage = newItemsPerPage;
            }
            else
            {
                // set in case of wrong given values
                if (newItemsPerPage > MAX_ITEMS_PER_PAGE)
                {
                    // Values above the limit are capped, e.g. 20000 becomes 10000. Other invalid
                    // input keeps the previous size. Either way the warning is shown.
                    _itemsPerPage = MAX_ITEMS_PER_PAGE;
                }

                this.itemsPerPageTextBox.Text = _itemsPerPage.ToString();
                isError = true;
            }

            // adjust controls if needed
            if (oldItemsPerPage != _itemsPerPage)
            {
                UpdatePageInformation();
                UpdateItemInformation();

                PageUpdateEvent?.Invoke(this, null);
                //active page can change
                Refresh(null);
            }

            // Called on every pass, so a valid entry clears an earlier warning.
            SetItemsPerPageError(isError);
        }

        /// <summary>
        /// Control the validity of active page
        /// </summary>
        /// <returns>TRUE if the page is valid, FALSE otherwise.</returns>
        private bool IsActivePageValid()
        {
            if (int.TryParse(this.toolStripTextBoxPage.Text, out int value))
            {
                // The equality check accepts "0" when there are no pages, which the range check
                // alone would reject.
                if (value == this.TotalPages || (value >= 1 && value <= this.TotalPages))
                {
                    return true;
                }
            }

            return false;
        }

        public void SetItemsPerPageError(bool isError)
        {
            string error = string.Empty;
            if (isError)
            {
                error = Resources.ItemsPerPageWarning;
            }

            // An empty string removes the error icon. ErrorProvider needs the hosted Control, not
            // the ToolStripItem.
            this.errorProvider1.SetError(this.itemsPerPageTextBox.Control, error);
        }

        /// <summary>
        /// Update page text box and total page label, when the page has to be updated
        /// </summary>
        private void UpdatePageInformation()
        {
            // Clamped before display, so an out-of-range ActivePage set from outside or by the
            // buttons is corrected here.
            ActivePage = AdjustPageNumber(ActivePage);

            this.toolStripTextBoxPage.Text = ActivePage.ToString();

            string text = string.Format(Resources.PageInformation, this.TotalPages);
            this.toolStripLabelPageInfo.Text = text;

            // Last, as it reads the clamped ActivePage.
            EnablePageControls();
        }

        /// <summary>
        /// Update items text box
        /// </summary>
        private void UpdateItemInformation()
        {
            // First item of the active page: page 3 at 25 per page gives 51.
            int currentItem = (ActivePage - 1) * ItemsPerPage + 1;
            // fix for potential faulty items display
            if (currentItem > this.TotalItems || currentItem < 1)
            {
                // Covers the empty list: page 0 gives -24, which is replaced by the total of 0.
                currentItem = this.TotalItems;
            }

            string text = string.Format(Resources.ItemInformation, currentItem, this.TotalItems);
            this.toolStripLabelItems.Text = text;
        }

        /// <summary>
        /// Set navigational controls to be accessible or not, according to
        /// total number of pages and total number of items. 
        /// </summary>
        /// <remarks>
        /// This covers the situation where total number of pages is not changed
        /// but total pages are (in UpdatePageInformation).</remarks>
        private void EnablePageControls()
        {
            int totalPages = this.TotalPages;
            int activePage = this.ActivePage;

            // With no pages ActivePage is 0, which equals totalPages, so both flags are true and
            // all four buttons are disabled. A single page does the same.
            bool isPageEmpty = totalPages == 0;
            bool isLastPage = activePage == totalPages;
            bool isFirstPage = isPageEmpty || activePage == 1;

            this.bindingNavigatorMoveNextItem.Enabled = !isLastPage;
            this.bindingNavigatorMovePreviousItem.Enabled = !isFirstPage;

            this.bindingNavigatorMoveFirstItem.Enabled = !isFirstPage;
            this.bindingNavigatorMoveLastItem.Enabled = !isLastPage;
        }

        /// <summary>
        /// Adjust page number according to total pages 
        /// </summary>
        /// <param name="page">Page number</param>
        /// <returns>Adjusted page number</returns>
        private int AdjustPageNumber(int page)
        {
            int totalPages = TotalPages;

            if (page < 1)
            {
                // Below 1 maps to 1, or 0 when there are no pages. Above the total maps to the
                // total. With 5 pages, -3 gives 1 and 9 gives 5. With none, every input gives 0.
                return totalPages == 0 ? 0 : 1;
            }
            else if (page > totalPages)
            {
                return totalPages;
            }
            return page;
        }

        /// <summary>
        /// Center the control toolstrip which contains the paging control
        /// </summary>
        /// <param name="width">Width of the form</param>
        internal void AdjustDockingPosition(int width)
        {
            _totalToolStripWidth =
                this.toolStripLabelItems.Width +
                this.itemsPerPageLabel.Width +
                this.itemsPerPageTextBox.Width +
                this.toolStripLabelPage.Width +
                this.toolStripTextBoxPage.Width +
                this.toolStripLabelPageInfo.Width +
                this.toolStripSeparatorFirst.Width +
                this.toolStripSeparatorSecond.Width +
                this.toolStripSeparatorLast.Width +
                160; // Fixed width of images for buttons;
            // when width is change there is use to calculate the change of the filler,
            // 160 comes into account because images have fixed width

            int newWidth = _totalToolStripWidth;
            // The spare width is split evenly: a 900 wide control and 500 of items give 200 on
            // each side. A narrower control gets 0.
            int fillerWidth = (width - newWidth) / 2;
            if (fillerWidth < 0)
            {
                fillerWidth = 0;
            }

            //fill space
            if (fillerWidth != this.toolStripLabelSpaceLeft.Width)
            {
                // Width is written only on change. Both spacers are set together, so comparing the
                // left one is enough.
                this.toolStripLabelSpaceLeft.Width = fillerWidth;
                this.toolStripLabelSpaceRight.Width = fillerWidth;
            }
        }
        #endregion Private functions

        #region ---------- Event handlers  --------------------------------------------------------
        /// <summary>
        /// Event when moved to the first page clicked
        /// </summary>
        private void bindingNavigatorMoveFirstItem_Click(object sender, EventArgs e)
        {
            MoveIntoFirstPage(e);
        }

        void MoveIntoFirstPage(EventArgs e)
        {
            // Set to 1 even when there are no pages. UpdateInformation then clamps it to 0.
            ActivePage = 1;
            UpdateInformation();

            // The display is updated before the events, so handlers read the clamped ActivePage.
            // Events fire in the order page update, the specific move, then RefreshEvent.
            PageUpdateEvent?.Invoke(this, e);
            PageFirstEvent?.Invoke(this, e);

            Refresh(null);
        }

        /// <summary>
        /// Event when moved to the previous page clicked
        /// </summary>
        private void bindingNavigatorMovePreviousItem_Click(object sender, EventArgs e)
        {
            // At page 1 this gives 0, which UpdateInformation clamps back to 1.
            ActivePage--;
            UpdateInformation();

            PageUpdateEvent?.Invoke(this, e);
            PagePreviousEvent?.Invoke(this, e);

            Refresh(null);
        }

        /// <summary>
        /// Event when moved to the next page clicked
        /// </summary>
        private void bindingNavigatorMoveNextItem_Click(object sender, EventArgs e)
        {
            // Past the last page UpdateInformation clamps back to TotalPages.
            ActivePage++;
            UpdateInformation();

            PageUpdateEvent?.Invoke(this, e);
            PageNextEvent?.Invoke(this, e);

            Refresh(null);
        }

        /// <summary>
        /// Event when moved to the last page clicked
        /// </summary>
        private void bindingNavigatorMoveLastItem_Click(object sender, EventArgs e)
        {
            // 0 when there are no items.
            ActivePage = TotalPages;
            UpdateInformation();

            PageUpdateEvent?.Invoke(this, e);
            PageLastEvent?.Invoke(this, e);

            Refresh(null);
        }

        /// <summary>
        /// Event when leaves the page textbox, to perform check for valid page integer
        /// </summary>
        private void toolStripTextBoxPage_Leave(object sender, EventArgs e)
        {
            bool hasToChangeTextState = false;
            int readPage;

            int oldPage = ActivePage;
            if (int.TryParse(toolStripTextBoxPage.Text, out readPage))
            {
                int newPage = AdjustPageNumber(readPage);
                // A clamped entry, e.g. 9 with 5 pages, rewrites the text and raises the events
                // even if the page ends unchanged.
                if (newPage != readPage)
                {
                    hasToChangeTextState = true;
                }

                ActivePage = newPage;

                if (hasToChangeTextState || oldPage != newPage)
                {
                    PageUpdateEvent?.Invoke(this, null);
                    Refresh(null);
                }
            }
            else
            {
                // Unparsable text, such as an empty box, is replaced by the current page without
                // raising events.
                hasToChangeTextState = true;
            }

            if (hasToChangeTextState)
            {
                this.toolStripTextBoxPage.Text = ActivePage.ToString();
            }
            else
            {
                UpdateInformation();
            }
        }

        /// <summary>
        /// Update page and item information and adjust the tool strip position
        /// </summary>
        private void UpdateInformation()
        {
            //active page can change
            UpdatePageInformation();
            // items are not depend on the number of pages
            UpdateItemInformation();

            // Pending window messages are processed before the widths are measured. Other
            // handlers, such as button clicks, can run within this call.
            Application.DoEvents();
            this.AdjustDockingPosition(this.ClientSize.Width);
        }

        /// <summary>
        /// Event for active page control
        /// </summary>
        private void toolStripTextBoxPage_Validating(object sender, CancelEventArgs e)
        {
            // Leave runs before Validating and rewrites unparsable or out-of-range text, so by now
            // the text is normally a valid page. Cancelling would keep focus in the box.
            if (!IsActivePageValid())
            {
                e.Cancel = true;
            }
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            Refresh(null);
        }

        private void toolStripTextBoxPage_KeyPress(object sender, KeyPressEventArgs e)
        {
            LimitToDigits(e);
        }

        private void itemsPerPageTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            LimitToDigits(e);
        }

        private void LimitToDigits(KeyPressEventArgs e)
        {
            // Control characters are allowed so Backspace and similar keys still work. Pasted text
            // bypasses KeyPress, so the parsing elsewhere still has to handle non-digits.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        #endregion Event handlers

        #region ---------- Designer ---------------------------------------------------------------

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The navigator's built-in Move, Position and Count items are set to null in
        /// InitializeComponent, so it wires no paging of its own. The buttons act only through the
        /// click handlers here.
        /// </summary>
        private BindingNavigator bindingNavigator1;
        private ToolStripButton bindingNavigatorMoveFirstItem;
        private ToolStripButton bindingNavigatorMovePreviousItem;
        private ToolStripSeparator bindingNavigatorSeparatorForth;
        private ToolStripButton bindingNavigatorMoveNextItem;
        private ToolStripButton bindingNavigatorMoveLastItem;
        private ToolStripLabel itemsPerPageLabel;
        private ToolStripTextBox itemsPerPageTextBox;
        private ErrorProvider errorProvider1;
        private ToolStripTextBox toolStripTextBoxPage;
        private ToolStripLabel toolStripLabelPageInfo;
        private ToolStripSeparator toolStripSeparatorLast;
        private ToolStripSeparator toolStripSeparatorFirst;
        private ToolStripLabel toolStripLabelPage;
        private ToolStripSeparator toolStripSeparatorSecond;
        private ToolStripLabel toolStripLabelSpaceLeft;
        private ToolStripLabel toolStripLabelSpaceRight;
        private ToolStripLabel toolStripLabelItems;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NavigationControl));
            this.bindingNavigator1 = new BindingNavigator(this.components);
            this.toolStripLabelItems = new ToolStripLabel();
            this.toolStripLabelSpaceLeft = new ToolStripLabel();
            this.itemsPerPageLabel = new ToolStripLabel();
            this.itemsPerPageTextBox = new ToolStripTextBox();
            this.toolStripSeparatorFirst = new ToolStripSeparator();
            this.toolStripLabelPage = new ToolStripLabel();
            this.toolStripTextBoxPage = new ToolStripTextBox();
            this.toolStripLabelPageInfo = new ToolStripLabel();
            this.toolStripLabelSpaceRight = new ToolStripLabel();
            this.toolStripSeparatorSecond = new ToolStripSeparator();
            this.bindingNavigatorMoveFirstItem = new ToolStripButton();
            this.bindingNavigatorMovePreviousItem = new ToolStripButton();
            this.bindingNavigatorSeparatorForth = new ToolStripSeparator();
            this.bindingNavigatorMoveNextItem = new ToolStripButton();
            this.bindingNavigatorMoveLastItem = new ToolStripButton();
            this.toolStripSeparatorLast = new ToolStripSeparator();
            this.errorProvider1 = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.bindingNavigator1)).BeginInit();
            this.bindingNavigator1.SuspendLayout();
            ((ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // bindingNavigator1
            // 
            this.bindingNavigator1.AddNewItem = null;
            this.bindingNavigator1.CountItem = null;
            this.bindingNavigator1.DeleteItem = null;
            this.bindingNavigator1.GripStyle = ToolStripGripStyle.Hidden;
            this.bindingNavigator1.Items.AddRange(new ToolStripItem[] {
                this.toolStripLabelItems,
                this.toolStripLabelSpaceLeft,
                this.itemsPerPageLabel,
                this.itemsPerPageTextBox,
                this.toolStripSeparatorFirst,
                this.toolStripLabelPage,
                this.toolStripTextBoxPage,
                this.toolStripLabelPageInfo,
                this.toolStripLabelSpaceRight,
                this.toolStripSeparatorSecond,
                this.bindingNavigatorMoveFirstItem,
                this.bindingNavigatorMovePreviousItem,
                this.bindingNavigatorSeparatorForth,
                this.bindingNavigatorMoveNextItem,
                this.bindingNavigatorMoveLastItem,
                this.toolStripSeparatorLast});
            resources.ApplyResources(this.bindingNavigator1, "bindingNavigator1");
            this.bindingNavigator1.MoveFirstItem = null;
            this.bindingNavigator1.MoveLastItem = null;
            this.bindingNavigator1.MoveNextItem = null;
            this.bindingNavigator1.MovePreviousItem = null;
            this.bindingNavigator1.Name = "bindingNavigator1";
            this.bindingNavigator1.PositionItem = null;
            this.bindingNavigator1.RenderMode = ToolStripRenderMode.System;
            // 
            // toolStripLabelItems
            // 
            resources.ApplyResources(this.toolStripLabelItems, "toolStripLabelItems");
            this.toolStripLabelItems.Name = "toolStripLabelItems";
            // 
            // toolStripLabelSpaceLeft
            // 
            resources.ApplyResources(this.toolStripLabelSpaceLeft, "toolStripLabelSpaceLeft");
            this.toolStripLabelSpaceLeft.Name = "toolStripLabelSpaceLeft";
            // 
            // itemsPerPageLabel
            // 
            this.itemsPerPageLabel.Margin = new Padding(10, 1, 0, 2);
            this.itemsPerPageLabel.Name = "itemsPerPageLabel";
            resources.ApplyResources(this.itemsPerPageLabel, "itemsPerPageLabel");
            // 
            // itemsPerPageTextBox
            // 
            this.itemsPerPageTextBox.AcceptsReturn = true;
            this.itemsPerPageTextBox.AcceptsTab = true;
            this.itemsPerPageTextBox.Margin = new Padding(1, 0, 0, 0);
            this.itemsPerPageTextBox.Name = "itemsPerPageTextBox";
            resources.ApplyResources(this.itemsPerPageTextBox, "itemsPerPageTextBox");
            this.itemsPerPageTextBox.KeyPress += new KeyPressEventHandler(this.itemsPerPageTextBox_KeyPress);
            // 
            // toolStripSeparatorFirst
            // 
            this.toolStripSeparatorFirst.Name = "toolStripSeparatorFirst";
            resources.ApplyResources(this.toolStripSeparatorFirst, "toolStripSeparatorFirst");
            // 
            // toolStripLabelPage
            // 
            this.toolStripLabelPage.Name = "toolStripLabelPage";
            resources.ApplyResources(this.toolStripLabelPage, "toolStripLabelPage");
            // 
            // toolStripTextBoxPage
            // 
            this.toolStripTextBoxPage.Name = "toolStripTextBoxPage";
            resources.ApplyResources(this.toolStripTextBoxPage, "toolStripTextBoxPage");
            this.toolStripTextBoxPage.Leave += new EventHandler(this.toolStripTextBoxPage_Leave);
            this.toolStripTextBoxPage.KeyPress += new KeyPressEventHandler(this.toolStripTextBoxPage_KeyPress);
            this.toolStripTextBoxPage.Validating += new CancelEventHandler(this.toolStripTextBoxPage_Validating);
            // 
            // toolStripLabelPageInfo
            // 
            resources.ApplyResources(this.toolStripLabelPageInfo, "toolStripLabelPageInfo");
            this.toolStripLabelPageInfo.Name = "toolStripLabelPageInfo";
            // 
            // toolStripLabelSpaceRight
            // 
            resources.ApplyResources(this.toolStripLabelSpaceRight, "toolStripLabelSpaceRight");
            this.toolStripLabelSpaceRight.Name = "toolStripLabelSpaceRight";
            // 
            // toolStripSeparatorSecond
            // 
            this.toolStripSeparatorSecond.Name = "toolStripSeparatorSecond";
            resources.ApplyResources(this.toolStripSeparatorSecond, "toolStripSeparatorSecond");
            // 
            // bindingNavigatorMoveFirstItem
            // 
            this.bindingNavigatorMoveFirstItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMoveFirstItem, "bindingNavigatorMoveFirstItem");
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            this.bindingNavigatorMoveFirstItem.Click += new EventHandler(this.bindingNavigatorMoveFirstItem_Click);
            // 
            // bindingNavigatorMovePreviousItem
            // 
            this.bindingNavigatorMovePreviousItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMovePreviousItem, "bindingNavigatorMovePreviousItem");
            this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
            this.bindingNavigatorMovePreviousItem.Click += new EventHandler(this.bindingNavigatorMovePreviousItem_Click);
            // 
            // bindingNavigatorSeparatorForth
            // 
            this.bindingNavigatorSeparatorForth.Name = "bindingNavigatorSeparatorForth";
            resources.ApplyResources(this.bindingNavigatorSeparatorForth, "bindingNavigatorSeparatorForth");
            // 
            // bindingNavigatorMoveNextItem
            // 
            this.bindingNavigatorMoveNextItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMoveNextItem, "bindingNavigatorMoveNextItem");
            this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
            this.bindingNavigatorMoveNextItem.Click += new EventHandler(this.bindingNavigatorMoveNextItem_Click);
            // 
            // bindingNavigatorMoveLastItem
            // 
            this.bindingNavigatorMoveLastItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMoveLastItem, "bindingNavigatorMoveLastItem");
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            this.bindingNavigatorMoveLastItem.Click += new EventHandler(this.bindingNavigatorMoveLastItem_Click);
            // 
            // toolStripSeparatorLast
            // 
            this.toolStripSeparatorLast.Name = "toolStripSeparatorLast";
            resources.ApplyResources(this.toolStripSeparatorLast, "toolStripSeparatorLast");
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // NavigationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.bindingNavigator1);
            this.Name = "NavigationControl";
            ((ISupportInitialize)(this.bindingNavigator1)).EndInit();
            this.bindingNavigator1.ResumeLayout(false);
            this.bindingNavigator1.PerformLayout();
            ((ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer
    }
}
