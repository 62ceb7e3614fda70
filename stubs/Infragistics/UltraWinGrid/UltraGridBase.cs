// Stand-in for Infragistics.Win.UltraWinGrid.UltraGridBase: the hierarchical data grid, drawn by a WinForms DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A grid over a bound list (DataTable/DataView/DataSet, UltraDataSource or any IList). The list's fields become
    /// the columns of band 0; child lists (data relations, child bands) become child bands whose rows show under
    /// their expanded parent row. A DataGridView draws the rows: each row shows its band's visible columns, child
    /// rows indented, and clicking a parent's row selector expands or collapses it. Edits are written back to the
    /// bound items and raise the grid's events.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class UltraGridBase : Control, ISupportInitialize
    {
        private const int IndentWidth = 16;

        private readonly DataGridView view;
        private readonly UltraGridLayout layout;
        private readonly SelectedRows selected;
        private readonly HashSet<UltraGridRow> initializedRows = new HashSet<UltraGridRow>();
        private readonly List<UltraGridRow> displayed = new List<UltraGridRow>();
        private object dataSource;
        private IList boundList;
        private IBindingList observedList;
        private UltraDataSource observedSource;
        private RowsCollection rows;
        private bool rowsDirty;
        private bool rebuildPending;
        private bool initializing;
        private bool updating;
        private bool inInitializeRow;
        private UltraGridRow lastActiveRow;
        private int updateCount;
        private bool suppressListEvents;
        private bool binding;
        private bool layoutPending;
        private UltraGridCell changingCell;
        private object changingValue;
        private static readonly object AddRowMarker = new object();

        protected UltraGridBase()
        {
            layout = new UltraGridLayout(this);
            selected = new SelectedRows(this);
            view = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                AllowUserToOrderColumns = false,
                RowHeadersWidth = 24,
                RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing,
                SelectionMode = DataGridViewSelectionMode.RowHeaderSelect,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                BackgroundColor = SystemColors.Window,
                BorderStyle = BorderStyle.None,
                StandardTab = true
            };
            view.CurrentCellChanged += OnViewCurrentCellChanged;
            // This always reports UltraGridRow as the selected type, even when only cells are
            // selected. Infragistics passes the type of the item whose selection changed: a row, a
            // cell or a column header.
            view.SelectionChanged += (s, e) => OnAfterSelectChange(new AfterSelectChangeEventArgs(typeof(UltraGridRow)));
            view.CurrentCellDirtyStateChanged += OnViewCurrentCellDirtyStateChanged;
            view.CellValueChanged += OnViewCellValueChanged;
            view.CellContentClick += OnViewCellContentClick;
            view.CellBeginEdit += OnViewCellBeginEdit;
            view.CellEndEdit += (s, e) => OnAfterExitEditMode(EventArgs.Empty);
            // An edit left open when the grid's window closes would make Mono's next Rows.Clear throw.
            view.HandleDestroyed += (s, e) => view.EndEdit();
            view.MouseDown += OnViewRowHeaderMouseDown;
            view.ColumnHeaderMouseClick += OnViewColumnHeaderMouseClick;
            view.CellMouseClick += OnViewCellMouseClick;
            view.CellPainting += OnViewCellPainting;
            view.DataError += (s, e) => e.ThrowException = false;
            view.KeyDown += OnViewKeyDown;
            view.KeyUp += (s, e) => OnKeyUp(e);
            view.KeyPress += (s, e) => OnKeyPress(e);
            view.MouseDown += (s, e) => OnMouseDown(e);
            view.MouseUp += (s, e) => OnMouseUp(e);
            view.MouseMove += (s, e) => OnMouseMove(e);
            view.MouseClick += (s, e) => OnMouseClick(e);
            view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            view.MouseEnter += (s, e) => OnMouseEnter(e);
            view.MouseLeave += (s, e) => OnMouseLeave(e);
            view.Click += (s, e) => OnClick(e);
            view.DoubleClick += (s, e) => OnDoubleClick(e);
            view.DragOver += (s, e) => OnDragOver(e);
            view.DragDrop += (s, e) => OnDragDrop(e);
            view.DragEnter += (s, e) => OnDragEnter(e);
            view.CellToolTipTextNeeded += OnViewCellToolTipTextNeeded;
            Controls.Add(view);
        }

        #region events

        public event InitializeLayoutEventHandler InitializeLayout;
        public event InitializeRowEventHandler InitializeRow;
        public event EventHandler AfterRowActivate;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event BeforeSortChangeEventHandler BeforeSortChange;
        public event BandEventHandler AfterSortChange;
        public event BeforeColumnChooserDisplayedEventHandler BeforeColumnChooserDisplayed;
        public event CellEventHandler CellChange;
        public event CellEventHandler AfterCellUpdate;
        public event BeforeCellUpdateEventHandler BeforeCellUpdate;
        public event CellEventHandler ClickCellButton;
        public event CellEventHandler CellListSelect;
        public event CancelableCellEventHandler BeforeCellActivate;
        public event EventHandler AfterCellActivate;
        public event BeforeRowsDeletedEventHandler BeforeRowsDeleted;
        public event BeforeRowInsertEventHandler BeforeRowInsert;
        public event RowEventHandler AfterRowInsert;
        public event BeforeExitEditModeEventHandler BeforeExitEditMode;
        public event EventHandler AfterExitEditMode;

        #endregion

        #region properties

        public UltraGridLayout DisplayLayout
        {
            get { return layout; }
        }

        /// <summary>
        /// The bound data: a DataTable, DataView, DataSet (its first table), UltraDataSource or list.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                if (!initializing)
                {
                    Bind();
                }
            }
        }

        /// <summary>
        /// The rows of band 0.
        /// </summary>
        public RowsCollection Rows
        {
            get
            {
                if (rowsDirty)
                {
                    // The data changed since the rows were made: make and show them now, so the rows read
                    // here are the ones on screen.
                    RebuildDisplay();
                    EnsureRows();
                }
                return rows ?? (rows = new RowsCollection(this, null, null, null));
            }
        }

        public SelectedRows Selected
        {
            get { return selected; }
        }

        public UltraGridRow ActiveRow
        {
            get
            {
                DataGridViewRow current = view.CurrentRow;
                return current == null ? null : current.Tag as UltraGridRow;
            }
            set
            {
                if (value == null)
                {
                    view.CurrentCell = null;
                    return;
                }
                int index = DisplayIndexOf(value, true);
                if (index >= 0)
                {
                    DataGridViewCell cell = FirstVisibleCell(view.Rows[index]);
                    if (cell != null)
                    {
                        view.CurrentCell = cell;
                    }
                }
            }
        }

        public UltraGridCell ActiveCell
        {
            get
            {
                DataGridViewCell current = view.CurrentCell;
                return current == null ? null : current.Tag as UltraGridCell;
            }
            set
            {
                if (value == null)
                {
                    view.CurrentCell = null;
                    return;
                }
                int index = DisplayIndexOf(value.Row, true);
                if (index >= 0)
                {
                    foreach (DataGridViewCell cell in view.Rows[index].Cells)
                    {
                        if (cell.Tag == value && cell.Visible)
                        {
                            view.CurrentCell = cell;
                            return;
                        }
                    }
                }
            }
        }

        public RowScrollRegion ActiveRowScrollRegion
        {
            get { return new RowScrollRegion(this); }
        }

        public ColScrollRegion ActiveColScrollRegion
        {
            get { return new ColScrollRegion(this); }
        }

        /// <summary>
        /// This is only stored, because this stub never calls the filter while making elements.
        /// Infragistics calls it so it can add or replace an element's child elements.
        /// </summary>
        public IUIElementCreationFilter CreationFilter { get; set; }

        /// <summary>
        /// UseFlatMode and UseOsThemes are only stored here and change nothing in how the view is
        /// drawn. In Infragistics they change how the grid is drawn.
        /// </summary>
        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        /// <summary>
        /// This is only stored: an edited value reaches the bound item as soon as the view commits
        /// the cell, whatever this says. Infragistics uses it to choose when edits are written to
        /// the data source.
        /// </summary>
        public UpdateMode UpdateMode { get; set; }

        public bool DisplayGridLines
        {
            get { return view.CellBorderStyle != DataGridViewCellBorderStyle.None; }
            set { view.CellBorderStyle = value ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None; }
        }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set
            {
                base.AllowDrop = value;
                view.AllowDrop = value;
            }
        }

        internal int RowSelectorWidth
        {
            get { return view.RowHeadersVisible ? view.RowHeadersWidth : 0; }
        }

        internal DataGridView View
        {
            get { return view; }
        }

        #endregion

        #region public methods

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            if (dataSource != null)
            {
                Bind();
            }
            else
            {
                RebuildDisplay();
            }
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
            {
                RebuildDisplay();
            }
        }

        /// <summary>
        /// Deletes the selected rows, asking the user first.
        /// </summary>
        public bool DeleteSelectedRows()
        {
            return DeleteSelectedRows(true);
        }

        public bool DeleteSelectedRows(bool displayPrompt)
        {
            UltraGridRow[] toDelete = GetSelectedRows().ToArray();
            if (toDelete.Length == 0 && ActiveRow != null)
            {
                toDelete = new[] { ActiveRow };
            }
            return toDelete.Length > 0 && DeleteRows(toDelete, displayPrompt);
        }

        public bool PerformAction(UltraGridAction action)
        {
            return PerformAction(action, false, false);
        }

        /// <summary>
        /// Does a keyboard action: edit mode, or clipboard copy / cut / paste of the selected cells.
        /// </summary>
        public bool PerformAction(UltraGridAction action, bool shift, bool control)
        {
            switch (action)
            {
                case UltraGridAction.EnterEditMode:
                    return view.CurrentCell != null && view.Focus() && view.BeginEdit(true);
                case UltraGridAction.ExitEditMode:
                    return !view.IsCurrentCellInEditMode || view.EndEdit();
                case UltraGridAction.CopyCells:
                    return CopySelection(false);
                case UltraGridAction.CutCells:
                    return CopySelection(true);
                case UltraGridAction.PasteCells:
                    return PasteText(Clipboard.GetText());
                case UltraGridAction.NextRow:
                case UltraGridAction.PrevRow:
                    UltraGridRow active = ActiveRow;
                    int index = active == null ? -1 : displayed.IndexOf(active);
                    index += action == UltraGridAction.NextRow ? 1 : -1;
                    if (index >= 0 && index < displayed.Count && displayed[index] != null)
                    {
                        ActiveRow = displayed[index];
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        #endregion

        #region binding

        private void Bind()
        {
            Unobserve();
            boundList = ResolveList();
            Observe();
            binding = true;
            try
            {
                BuildBands();
                OnInitializeLayout(new InitializeLayoutEventArgs(layout));
            }
            finally
            {
                binding = false;
            }
            rowsDirty = true;
            EnsureRows();
            RebuildDisplay();
        }

        private IList ResolveList()
        {
            object source = dataSource;
            if (source == null)
            {
                return null;
            }
            UltraDataSource ultraDataSource = source as UltraDataSource;
            if (ultraDataSource != null)
            {
                return ultraDataSource.Rows;
            }
            DataSet dataSet = source as DataSet;
            if (dataSet != null)
            {
                return dataSet.Tables.Count > 0 ? dataSet.Tables[0].DefaultView : null;
            }
            return ListBindingHelper.GetList(source) as IList;
        }

        private void Observe()
        {
            observedSource = dataSource as UltraDataSource;
            if (observedSource != null)
            {
                observedSource.DataChanged += OnSourceDataChanged;
                return;
            }
            observedList = boundList as IBindingList;
            if (observedList != null)
            {
                observedList.ListChanged += OnListChanged;
            }
        }

        private void Unobserve()
        {
            if (observedSource != null)
            {
                observedSource.DataChanged -= OnSourceDataChanged;
                observedSource = null;
            }
            if (observedList != null)
            {
                observedList.ListChanged -= OnListChanged;
                observedList = null;
            }
        }

        private void OnSourceDataChanged(object sender, UltraDataSourceChangedEventArgs e)
        {
            if (suppressListEvents)
            {
                return;
            }
            if (e.Row != null && !e.StructureChanged)
            {
                foreach (UltraGridRow row in AllRows().Where(r => r.ListObject == e.Row).ToList())
                {
                    RefreshRow(row, true);
                }
                return;
            }
            if (e.StructureChanged && e.Row == null)
            {
                Bind();
                return;
            }
            ScheduleRebuild();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (suppressListEvents)
            {
                return;
            }
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex >= 0 && e.NewIndex < boundList.Count)
            {
                object item = boundList[e.NewIndex];
                foreach (UltraGridRow row in AllRows().Where(r => Equals(r.ListObject, item)).ToList())
                {
                    RefreshRow(row, true);
                }
                return;
            }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted
                || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                Bind();
                return;
            }
            ScheduleRebuild();
        }

        /// <summary>
        /// Makes the bands from the bound list's fields. Bands the designer or an earlier binding declared with the
        /// same key keep their settings and columns; their columns are matched to the fields by key.
        /// </summary>
        private void BuildBands()
        {
            List<UltraGridBand> previous = layout.Bands.ToList();
            layout.Bands.Clear();
            if (boundList == null)
            {
                return;
            }
            PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(boundList);
            BuildBand(RootKey(), properties, null, null, new PropertyDescriptor[0], previous, 0);
        }

        private void BuildBand(string key, PropertyDescriptorCollection properties, UltraGridBand parent, PropertyDescriptor parentDescriptor,
            PropertyDescriptor[] accessors, List<UltraGridBand> previous, int depth)
        {
            UltraGridBand band = FindBand(key, layout.Bands.Count, previous);
            band.Key = key;
            band.Layout = layout;
            band.ParentBand = parent;
            band.ParentDescriptor = parentDescriptor;
            layout.Bands.Add(band);

            List<UltraGridColumn> declared = band.Columns.ToList();
            band.Columns.Clear();
            List<PropertyDescriptor> childLists = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor property in properties)
            {
                if (IsChildList(property))
                {
                    childLists.Add(property);
                    continue;
                }
                UltraGridColumn column = declared.Find(c => string.Equals(c.Key, property.Name, StringComparison.OrdinalIgnoreCase))
                                         ?? new UltraGridColumn(property.Name);
                declared.Remove(column);
                column.Descriptor = property;
                band.Columns.Add(column);
            }
            // Columns added in code without a field (unbound) stay; the designer's columns the data lacks go.
            foreach (UltraGridColumn column in declared.Where(c => c.Descriptor == null && !IsDesignerColumn(c)))
            {
                band.Columns.Add(column);
            }

            if (depth > 4 || (layout.ViewStyle == ViewStyle.SingleBand))
            {
                return;
            }
            foreach (PropertyDescriptor childList in childLists)
            {
                PropertyDescriptor[] childAccessors = accessors.Concat(new[] { childList }).ToArray();
                PropertyDescriptorCollection childProperties = ListBindingHelper.GetListItemProperties(boundList, childAccessors);
                BuildBand(childList.Name, childProperties, band, childList, childAccessors, previous, depth + 1);
            }
        }

        private bool IsDesignerColumn(UltraGridColumn column)
        {
            return layout.BandsSerializer.Any(b => b.Columns.Contains(column));
        }

        private UltraGridBand FindBand(string key, int index, List<UltraGridBand> previous)
        {
            UltraGridBand band = previous.Find(b => string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase))
                                 ?? layout.BandsSerializer.Find(b => string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase));
            if (band == null && index < layout.BandsSerializer.Count && !previous.Contains(layout.BandsSerializer[index]))
            {
                band = layout.BandsSerializer[index];
            }
            return band ?? new UltraGridBand(key, -1);
        }

        private string RootKey()
        {
            UltraDataSource ultraDataSource = dataSource as UltraDataSource;
            if (ultraDataSource != null)
            {
                return ultraDataSource.Band.Key;
            }
            DataView dataView = boundList as DataView;
            if (dataView != null && dataView.Table != null)
            {
                return dataView.Table.TableName;
            }
            ITypedList typed = boundList as ITypedList;
            if (typed != null)
            {
                return typed.GetListName(null);
            }
            return ListBindingHelper.GetListItemType(boundList).Name;
        }

        private static bool IsChildList(PropertyDescriptor property)
        {
            Type type = property.PropertyType;
            return !type.IsArray && type != typeof(string) && typeof(IList).IsAssignableFrom(type)
                   || type == typeof(IBindingList);
        }

        private void EnsureRows()
        {
            if (!rowsDirty)
            {
                return;
            }
            rowsDirty = false;
            object activeItem = lastActiveRow == null ? null : lastActiveRow.ListObject;
            Dictionary<object, bool> expanded = AllRows().Where(r => r.Expanded && r.ListObject != null)
                                                         .GroupBy(r => r.ListObject).ToDictionary(g => g.Key, g => true);
            rows = layout.Bands.Count == 0 ? new RowsCollection(this, null, null, null) : new RowsCollection(this, layout.Bands[0], null, boundList);
            initializedRows.Clear();
            foreach (UltraGridRow row in rows)
            {
                if (row.ListObject != null && expanded.ContainsKey(row.ListObject))
                {
                    row.SetExpandedQuietly(true);
                }
            }
            lastActiveRow = activeItem == null ? null : rows.FirstOrDefault(r => Equals(r.ListObject, activeItem));
        }

        private void ScheduleRebuild()
        {
            rowsDirty = true;
            if (!IsHandleCreated)
            {
                return;
            }
            if (!rebuildPending)
            {
                rebuildPending = true;
                BeginInvoke((MethodInvoker)delegate
                {
                    rebuildPending = false;
                    if (rowsDirty)
                    {
                        EnsureRows();
                        RebuildDisplay();
                    }
                });
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (rowsDirty)
            {
                EnsureRows();
                RebuildDisplay();
            }
        }

        /// <summary>
        /// Every row made so far: band 0 rows and the child rows already asked for.
        /// </summary>
        internal IEnumerable<UltraGridRow> AllRows()
        {
            if (rows == null)
            {
                yield break;
            }
            Stack<UltraGridRow> stack = new Stack<UltraGridRow>(rows.InnerList.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                UltraGridRow row = stack.Pop();
                yield return row;
                foreach (UltraGridChildBand childBand in row.CreatedChildBands())
                {
                    foreach (UltraGridRow child in childBand.CreatedRows().Reverse())
                    {
                        stack.Push(child);
                    }
                }
            }
        }

        #endregion

        #region display

        /// <summary>
        /// Shows the rows again: band 0 rows in order, each expanded row followed by its child rows.
        /// </summary>
        internal void RebuildDisplay()
        {
            if (initializing || updateCount > 0)
            {
                return;
            }
            EnsureRows();
            UltraGridRow active = ActiveRow ?? lastActiveRow;
            int firstDisplayed = view.FirstDisplayedScrollingRowIndex;
            updating = true;
            try
            {
                view.SuspendLayout();
                view.Rows.Clear();
                displayed.Clear();
                BuildViewColumns();
                ApplyViewSettings();
                List<DataGridViewRow> viewRows = new List<DataGridViewRow>();
                if (rows != null)
                {
                    foreach (UltraGridRow row in rows)
                    {
                        AddDisplayRows(row, 0, viewRows);
                    }
                }
                AddTemplateRow(viewRows);
                view.Rows.AddRange(viewRows.ToArray());
                view.CurrentCell = null;
                view.ClearSelection();
            }
            finally
            {
                view.ResumeLayout();
                updating = false;
            }
            if (firstDisplayed >= 0 && firstDisplayed < view.Rows.Count)
            {
                view.FirstDisplayedScrollingRowIndex = firstDisplayed;
            }
            if (active != null && displayed.Contains(active))
            {
                updating = true;
                try
                {
                    ActiveRow = active;
                }
                finally
                {
                    updating = false;
                }
            }
        }

        private void AddDisplayRows(UltraGridRow row, int depth, List<DataGridViewRow> viewRows)
        {
            if (row.Hidden || row.IsDeletedItem)
            {
                return;
            }
            FireInitializeRow(row, false);
            DataGridViewRow viewRow = new DataGridViewRow { Tag = row };
            FillViewRow(viewRow, row, depth);
            viewRows.Add(viewRow);
            displayed.Add(row);
            if (!row.Expanded)
            {
                return;
            }
            foreach (UltraGridChildBand childBand in row.ChildBands)
            {
                if (childBand.Band.Hidden)
                {
                    continue;
                }
                foreach (UltraGridRow child in childBand.Rows)
                {
                    AddDisplayRows(child, depth + 1, viewRows);
                }
            }
        }

        /// <summary>
        /// The empty row the user types a new band 0 row into, when the band allows adding.
        /// </summary>
        private void AddTemplateRow(List<DataGridViewRow> viewRows)
        {
            if (layout.Bands.Count == 0 || view.Columns.Count == 0)
            {
                return;
            }
            UltraGridBand band = layout.Bands[0];
            // Only band 0 gets an add row, and only at the top or bottom of the whole view.
            // Infragistics can show a template add row for each band's rows.
            AllowAddNew allow = band.Override.AllowAddNew != AllowAddNew.Default ? band.Override.AllowAddNew : layout.Override.AllowAddNew;
            if (allow == AllowAddNew.Default || allow == AllowAddNew.No)
            {
                return;
            }
            DataGridViewRow viewRow = new DataGridViewRow { Tag = AddRowMarker };
            List<UltraGridColumn> columns = band.GetVisibleColumns();
            for (int i = 0; i < view.Columns.Count; i++)
            {
                UltraGridColumn column = i < columns.Count ? columns[i] : null;
                Type type = column == null ? typeof(string) : Nullable.GetUnderlyingType(column.DataType) ?? column.DataType;
                DataGridViewCell cell = type == typeof(bool) ? (DataGridViewCell)new DataGridViewCheckBoxCell { Value = false } : new DataGridViewTextBoxCell();
                cell.Tag = column;
                cell.ReadOnly = column == null || column.CellActivation != Activation.AllowEdit || (column.Descriptor != null && column.Descriptor.IsReadOnly);
                cell.Style.BackColor = SystemColors.Info;
                viewRow.Cells.Add(cell);
            }
            viewRow.HeaderCell.Value = "*";
            bool top = allow == AllowAddNew.FixedAddRowOnTop || allow == AllowAddNew.TemplateOnTop || allow == AllowAddNew.TemplateOnTopWithTabRepeat;
            if (top)
            {
                viewRows.Insert(0, viewRow);
                displayed.Insert(0, null);
            }
            else
            {
                viewRows.Add(viewRow);
                displayed.Add(null);
            }
        }

        /// <summary>
        /// Adds a new item to the band's list after BeforeRowInsert agrees, shows and activates its row and raises
        /// AfterRowInsert.
        /// </summary>
        internal UltraGridRow AddNewRow(UltraGridBand band)
        {
            EnsureRows();
            UltraGridRow parentRow = null;
            RowsCollection target = rows;
            if (band.ParentBand != null)
            {
                for (UltraGridRow r = ActiveRow ?? lastActiveRow; r != null; r = r.ParentRow)
                {
                    if (r.Band == band.ParentBand)
                    {
                        parentRow = r;
                        break;
                    }
                }
                if (parentRow == null)
                {
                    return null;
                }
                target = parentRow.ChildBands[band].Rows;
            }
            BeforeRowInsertEventArgs before = new BeforeRowInsertEventArgs(band, parentRow);
            OnBeforeRowInsert(before);
            if (before.Cancel || target == null || target.List == null)
            {
                return null;
            }
            object item;
            suppressListEvents = true;
            try
            {
                UltraDataRowsCollection dataRows = target.List as UltraDataRowsCollection;
                IBindingList bindingList = target.List as IBindingList;
                if (dataRows != null)
                {
                    item = dataRows.Add();
                }
                else if (bindingList != null && bindingList.AllowNew)
                {
                    item = bindingList.AddNew();
                    IEditableObject editable = item as IEditableObject;
                    if (editable != null)
                    {
                        editable.EndEdit();
                    }
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                suppressListEvents = false;
            }
            UltraGridRow row = new UltraGridRow(this, band, item, target.List.IndexOf(item), target);
            target.InnerList.Add(row);
            suppressListEvents = true;
            try
            {
                foreach (UltraGridColumn column in band.Columns)
                {
                    if (column.DefaultCellValue != null && column.Descriptor != null && !column.Descriptor.IsReadOnly)
                    {
                        row.Cells[column].Value = column.DefaultCellValue;
                    }
                }
            }
            finally
            {
                suppressListEvents = false;
            }
            if (parentRow != null)
            {
                parentRow.SetExpandedQuietly(true);
            }
            RebuildDisplay();
            ActiveRow = row;
            OnAfterRowInsert(new RowEventArgs(row));
            return row;
        }

        private void OnTemplateRowValueChanged(DataGridViewCell viewCell)
        {
            UltraGridColumn column = viewCell.Tag as UltraGridColumn;
            object value = viewCell.Value;
            if (column == null || layout.Bands.Count == 0 || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke((MethodInvoker)delegate
            {
                UltraGridRow row = AddNewRow(layout.Bands[0]);
                if (row == null)
                {
                    RebuildDisplay();
                    return;
                }
                UltraGridCell cell = row.Cells[column];
                try
                {
                    cell.Value = FromViewValue(cell, value);
                }
                catch (Exception)
                {
                    // A value the field cannot hold leaves the new row empty.
                }
                RefreshRow(row, true);
                ActiveCell = cell;
                OnAfterCellUpdate(new CellEventArgs(cell));
            });
        }

        private void FireInitializeRow(UltraGridRow row, bool reInitialize)
        {
            if (inInitializeRow || (!reInitialize && initializedRows.Contains(row)))
            {
                return;
            }
            initializedRows.Add(row);
            inInitializeRow = true;
            try
            {
                OnInitializeRow(new InitializeRowEventArgs(row));
            }
            finally
            {
                inInitializeRow = false;
            }
        }

        private int SlotCount()
        {
            int count = 0;
            foreach (UltraGridBand band in layout.Bands)
            {
                if (!band.Hidden)
                {
                    count = Math.Max(count, band.GetVisibleColumns().Count);
                }
            }
            return count;
        }

        private void BuildViewColumns()
        {
            int slots = SlotCount();
            List<UltraGridColumn> rootColumns = layout.Bands.Count > 0 ? layout.Bands[0].GetVisibleColumns() : new List<UltraGridColumn>();
            while (view.Columns.Count > slots)
            {
                view.Columns.RemoveAt(view.Columns.Count - 1);
            }
            while (view.Columns.Count < slots)
            {
                view.Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.Programmatic });
            }
            bool fill = layout.AutoFitStyle == AutoFitStyle.ResizeAllColumns;
            for (int i = 0; i < slots; i++)
            {
                DataGridViewColumn viewColumn = view.Columns[i];
                UltraGridColumn column = i < rootColumns.Count ? rootColumns[i] : null;
                // Every slot's header shows band 0's column, and child band rows line up under
                // those headers slot by slot. Infragistics gives each band its own column headers.
                viewColumn.HeaderText = column == null ? string.Empty : column.Header.Caption;
                viewColumn.Tag = column;
                viewColumn.AutoSizeMode = fill ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.NotSet;
                if (column != null)
                {
                    viewColumn.MinimumWidth = Math.Max(2, column.MinWidth);
                    if (fill)
                    {
                        viewColumn.FillWeight = Math.Max(1, column.Width);
                    }
                    else
                    {
                        viewColumn.Width = Math.Max(viewColumn.MinimumWidth, column.Width);
                    }
                    viewColumn.ToolTipText = column.Header.ToolTipText;
                    viewColumn.HeaderCell.SortGlyphDirection = column.SortIndicator == SortIndicator.Ascending ? SortOrder.Ascending
                        : column.SortIndicator == SortIndicator.Descending ? SortOrder.Descending : SortOrder.None;
                }
            }
        }

        private void ApplyViewSettings()
        {
            UltraGridOverride o = layout.Override;
            UltraGridOverride band0 = layout.Bands.Count > 0 ? layout.Bands[0].Override : new UltraGridOverride();
            view.ColumnHeadersVisible = layout.Bands.Count == 0 || layout.Bands[0].ColHeadersVisible;
            view.RowHeadersVisible = Resolve(band0.RowSelectors, o.RowSelectors) != DefaultableBoolean.False || layout.Bands.Count > 1;
            CellClickAction click = band0.CellClickAction != CellClickAction.Default ? band0.CellClickAction : o.CellClickAction;
            view.SelectionMode = click == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            SelectType selectType = band0.SelectTypeRow != SelectType.Default ? band0.SelectTypeRow : o.SelectTypeRow;
            view.MultiSelect = selectType != SelectType.Single && selectType != SelectType.None && selectType != SelectType.SingleAutoDrag;
            view.EditMode = click == CellClickAction.Edit || click == CellClickAction.EditAndSelectText
                ? DataGridViewEditMode.EditOnEnter
                : DataGridViewEditMode.EditOnKeystrokeOrF2;
            view.ScrollBars = ScrollBars.Both;
            Color back = layout.Appearance.BackColor;
            view.BackgroundColor = back.IsEmpty ? SystemColors.Window : back;
            view.TopLeftHeaderCell.Value = Resolve(band0.RowSelectorHeaderStyle, o.RowSelectorHeaderStyle) == RowSelectorHeaderStyle.ColumnChooserButton ? "..." : null;
        }

        private static DefaultableBoolean Resolve(DefaultableBoolean band, DefaultableBoolean grid)
        {
            return band != DefaultableBoolean.Default ? band : grid;
        }

        private static RowSelectorHeaderStyle Resolve(RowSelectorHeaderStyle band, RowSelectorHeaderStyle grid)
        {
            return band != RowSelectorHeaderStyle.Default ? band : grid;
        }

        private void FillViewRow(DataGridViewRow viewRow, UltraGridRow row, int depth)
        {
            List<UltraGridColumn> columns = row.Band.GetVisibleColumns();
            int slots = view.Columns.Count;
            viewRow.Cells.Clear();
            for (int i = 0; i < slots; i++)
            {
                if (i >= columns.Count)
                {
                    viewRow.Cells.Add(new DataGridViewTextBoxCell { Value = null });
                    continue;
                }
                UltraGridCell cell = row.Cells[columns[i]];
                DataGridViewCell viewCell = CreateViewCell(cell);
                viewCell.Tag = cell;
                viewRow.Cells.Add(viewCell);
                ApplyCellStyle(viewCell, cell, i == 0 ? depth : 0);
            }
            for (int i = 0; i < slots; i++)
            {
                DataGridViewCell viewCell = viewRow.Cells[i];
                UltraGridCell cell = viewCell.Tag as UltraGridCell;
                viewCell.ReadOnly = cell == null || !IsEditable(cell);
            }
            viewRow.HeaderCell.Value = layout.Bands.Any(b => b.ParentBand == row.Band) && row.HasChild() ? (row.Expanded ? "-" : "+") : null;
        }

        private DataGridViewCell CreateViewCell(UltraGridCell cell)
        {
            UltraGridColumn column = cell.Column;
            ValueList valueList = cell.ValueListResolved;
            ColumnStyle style = cell.Style != ColumnStyle.Default ? cell.Style : column.Style;
            if (cell.EditorComponentResolved is UltraWinEditors.UltraTextEditor)
            {
                style = ColumnStyle.Edit;
            }
            Type type = Nullable.GetUnderlyingType(column.DataType) ?? column.DataType;
            // A TriStateCheckBox style still gets a two-state DataGridViewCheckBoxCell, whose
            // ThreeState is off by default, so it shows no indeterminate state as Infragistics'
            // tri-state check box does.
            if (style == ColumnStyle.CheckBox || style == ColumnStyle.TriStateCheckBox || (type == typeof(bool) && valueList == null && style == ColumnStyle.Default))
            {
                object value = cell.Value;
                return new DataGridViewCheckBoxCell { Value = value is bool ? value : (object)string.Equals(Convert.ToString(value), "true", StringComparison.OrdinalIgnoreCase) };
            }
            if (valueList != null)
            {
                DataGridViewComboBoxCell combo = new DataGridViewComboBoxCell { FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton };
                foreach (ValueListItem item in valueList.ValueListItems)
                {
                    if (!combo.Items.Contains(item.DisplayText))
                    {
                        combo.Items.Add(item.DisplayText);
                    }
                }
                string text = valueList.GetText(cell.Value);
                if (!combo.Items.Contains(text))
                {
                    combo.Items.Add(text);
                }
                combo.Value = text;
                return combo;
            }
            if (style == ColumnStyle.EditButton || style == ColumnStyle.Button)
            {
                // An EditButton cell is a plain button here whose text cannot be typed into. In
                // Infragistics, EditButton gives an editable text area with a button beside it.
                return new DataGridViewButtonCell { Value = GetDisplayText(cell), FlatStyle = FlatStyle.Flat };
            }
            // Any other style, DropDownCalendar included, falls back to a plain text box here,
            // with no calendar drop-down as in Infragistics.
            return new DataGridViewTextBoxCell { Value = GetDisplayText(cell) };
        }

        private void ApplyCellStyle(DataGridViewCell viewCell, UltraGridCell cell, int depth)
        {
            DataGridViewCellStyle style = viewCell.Style;
            foreach (Appearance appearance in new[]
            {
                layout.Override.RowAppearance, cell.Band.Override.RowAppearance, layout.Override.CellAppearance, cell.Band.Override.CellAppearance,
                cell.Row.Appearance, cell.Column.CellAppearance, cell.Row.CellAppearance, cell.Appearance
            })
            {
                if (appearance == null)
                {
                    continue;
                }
                if (!appearance.BackColor.IsEmpty)
                {
                    style.BackColor = appearance.BackColor;
                }
                if (!appearance.ForeColor.IsEmpty)
                {
                    style.ForeColor = appearance.ForeColor;
                }
                if (appearance.FontData.Bold != DefaultableBoolean.Default || appearance.FontData.Underline != DefaultableBoolean.Default)
                {
                    style.Font = appearance.ResolveFont(style.Font ?? Font);
                }
                if (appearance.TextHAlign != HAlign.Default)
                {
                    style.Alignment = appearance.TextHAlign == HAlign.Left ? DataGridViewContentAlignment.MiddleLeft
                        : appearance.TextHAlign == HAlign.Center ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleRight;
                }
            }
            if (depth > 0)
            {
                // Child rows are indented only by a fixed left padding in their first cell, not by
                // the band's Indentation. In Infragistics the whole child band is shifted right by
                // its Indentation.
                style.Padding = new Padding(depth * IndentWidth, 0, 0, 0);
            }
        }

        private bool IsEditable(UltraGridCell cell)
        {
            if (cell.ActivationResolved != Activation.AllowEdit)
            {
                return false;
            }
            if (cell.Column.Descriptor != null && cell.Column.Descriptor.IsReadOnly)
            {
                return false;
            }
            DefaultableBoolean allowUpdate = Resolve(cell.Band.Override.AllowUpdate, layout.Override.AllowUpdate);
            if (allowUpdate == DefaultableBoolean.False)
            {
                return false;
            }
            CellClickAction click = cell.Column.CellClickAction != CellClickAction.Default ? cell.Column.CellClickAction
                : cell.Band.Override.CellClickAction != CellClickAction.Default ? cell.Band.Override.CellClickAction : layout.Override.CellClickAction;
            return click != CellClickAction.RowSelect && click != CellClickAction.CellSelect;
        }

        /// <summary>
        /// The text a cell shows: the value list's text, or the value formatted by the column's format.
        /// </summary>
        internal string GetDisplayText(UltraGridCell cell)
        {
            object value = cell == changingCell ? changingValue : cell.Value;
            ValueList valueList = cell.ValueListResolved;
            if (valueList != null)
            {
                return valueList.GetText(value);
            }
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            IEditorDataFilter filter = DataFilterOf(cell);
            if (filter != null)
            {
                EditorDataFilterConvertArgs args = new EditorDataFilterConvertArgs(value, ConversionDirection.OwnerToEditor);
                value = filter.Convert(args) ?? value;
            }
            IFormattable formattable = value as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(cell.Column.Format))
            {
                return formattable.ToString(cell.Column.Format, null);
            }
            return value.ToString();
        }

        /// <summary>
        /// Shows a row's values again (after a value or activation change).
        /// </summary>
        internal void RefreshRow(UltraGridRow row)
        {
            RefreshRow(row, false);
        }

        private void RefreshRow(UltraGridRow row, bool dataChanged)
        {
            if (dataChanged)
            {
                FireInitializeRow(row, true);
            }
            int index = displayed.IndexOf(row);
            if (index < 0 || updating || index >= view.Rows.Count)
            {
                return;
            }
            updating = true;
            try
            {
                DataGridViewRow viewRow = view.Rows[index];
                int depth = 0;
                for (UltraGridRow parent = row.ParentRow; parent != null; parent = parent.ParentRow)
                {
                    depth++;
                }
                int currentColumn = view.CurrentCell != null && view.CurrentCell.OwningRow == viewRow ? view.CurrentCell.ColumnIndex : -1;
                bool wasSelected = viewRow.Selected;
                List<DataGridViewCell> newCells = new List<DataGridViewCell>();
                List<UltraGridColumn> columns = row.Band.GetVisibleColumns();
                for (int i = 0; i < viewRow.Cells.Count; i++)
                {
                    UltraGridCell cell = viewRow.Cells[i].Tag as UltraGridCell;
                    if (cell == null || i == currentColumn && view.IsCurrentCellInEditMode)
                    {
                        continue;
                    }
                    DataGridViewCell fresh = CreateViewCell(cell);
                    if (fresh.GetType() == viewRow.Cells[i].GetType() && !(fresh is DataGridViewComboBoxCell))
                    {
                        viewRow.Cells[i].Value = fresh.Value;
                    }
                    else if (i != currentColumn)
                    {
                        fresh.Tag = cell;
                        // Taken out and put in: Mono's indexer setter inserts, so the row would grow as it is walked.
                        viewRow.Cells.RemoveAt(i);
                        viewRow.Cells.Insert(i, fresh);
                        ApplyCellStyle(fresh, cell, i == 0 ? depth : 0);
                    }
                    viewRow.Cells[i].ReadOnly = !IsEditable(cell);
                }
                viewRow.HeaderCell.Value = layout.Bands.Any(b => b.ParentBand == row.Band) && row.HasChild() ? (row.Expanded ? "-" : "+") : null;
                viewRow.Selected = wasSelected;
            }
            finally
            {
                updating = false;
            }
        }

        internal void OnRowsChanged()
        {
            if (!updating)
            {
                RebuildDisplay();
            }
        }

        /// <summary>
        /// Shows the layout change once the current batch of settings is done.
        /// </summary>
        internal void OnLayoutChanged()
        {
            if (updating || initializing || binding || layoutPending || !IsHandleCreated)
            {
                return;
            }
            layoutPending = true;
            BeginInvoke((MethodInvoker)delegate
            {
                layoutPending = false;
                RebuildDisplay();
            });
        }

        /// <summary>
        /// The shown index of a row; with <paramref name="expandParents"/> its parents are expanded to show it.
        /// </summary>
        private int DisplayIndexOf(UltraGridRow row, bool expandParents)
        {
            int index = displayed.IndexOf(row);
            if (index < 0 && expandParents && row.ParentRow != null)
            {
                for (UltraGridRow parent = row.ParentRow; parent != null; parent = parent.ParentRow)
                {
                    parent.SetExpandedQuietly(true);
                }
                RebuildDisplay();
                index = displayed.IndexOf(row);
            }
            return index;
        }

        private static DataGridViewCell FirstVisibleCell(DataGridViewRow viewRow)
        {
            foreach (DataGridViewCell cell in viewRow.Cells)
            {
                if (cell.Visible)
                {
                    return cell;
                }
            }
            return null;
        }

        #endregion

        #region sorting

        /// <summary>
        /// Sorts sibling rows by their band's sorted columns.
        /// </summary>
        internal void SortRows(RowsCollection collection)
        {
            if (collection.Band == null || collection.Band.SortedColumns.Count == 0)
            {
                return;
            }
            List<UltraGridColumn> sortColumns = collection.Band.SortedColumns.ToList();
            List<UltraGridRow> ordered = collection.InnerList.OrderBy(r => r, Comparer<UltraGridRow>.Create((a, b) =>
            {
                foreach (UltraGridColumn column in sortColumns)
                {
                    int result = CompareValues(a.Cells[column].Value, b.Cells[column].Value);
                    if (result != 0)
                    {
                        return column.SortIndicator == SortIndicator.Descending ? -result : result;
                    }
                }
                return a.ListIndex.CompareTo(b.ListIndex);
            })).ToList();
            collection.InnerList.Clear();
            collection.InnerList.AddRange(ordered);
        }

        private static int CompareValues(object a, object b)
        {
            bool aNull = a == null || a == DBNull.Value;
            bool bNull = b == null || b == DBNull.Value;
            if (aNull || bNull)
            {
                return aNull == bNull ? 0 : aNull ? -1 : 1;
            }
            if (a.GetType() == b.GetType() && a is IComparable)
            {
                return ((IComparable)a).CompareTo(b);
            }
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        internal void ApplySort(UltraGridBand band)
        {
            if (rows == null)
            {
                return;
            }
            if (rows.Band == band)
            {
                SortRows(rows);
            }
            foreach (UltraGridRow row in AllRows().ToList())
            {
                foreach (UltraGridChildBand childBand in row.CreatedChildBands())
                {
                    if (childBand.Band == band && childBand.HasRows)
                    {
                        SortRows(childBand.Rows);
                    }
                }
            }
            RebuildDisplay();
        }

        private void OnViewColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || layout.Bands.Count == 0)
            {
                return;
            }
            // A header click always sorts band 0, because the view's headers carry band 0's
            // columns. Infragistics sorts the band whose header was clicked.
            UltraGridBand band = layout.Bands[0];
            UltraGridColumn column = view.Columns[e.ColumnIndex].Tag as UltraGridColumn;
            HeaderClickAction action = band.Override.HeaderClickAction != HeaderClickAction.Default ? band.Override.HeaderClickAction : layout.Override.HeaderClickAction;
            if (column == null || column.SortIndicator == SortIndicator.Disabled
                || (action != HeaderClickAction.SortSingle && action != HeaderClickAction.SortMulti
                    && action != HeaderClickAction.ExternalSortSingle && action != HeaderClickAction.ExternalSortMulti))
            {
                return;
            }
            SortIndicator next = column.SortIndicator == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;
            bool multi = (action == HeaderClickAction.SortMulti || action == HeaderClickAction.ExternalSortMulti) && (ModifierKeys & Keys.Control) != 0;
            List<UltraGridColumn> sorted = multi ? band.SortedColumns.ToList() : new List<UltraGridColumn>();
            if (!sorted.Contains(column))
            {
                sorted.Add(column);
            }
            BeforeSortChangeEventArgs before = new BeforeSortChangeEventArgs(band, sorted.ToArray());
            OnBeforeSortChange(before);
            if (before.Cancel)
            {
                return;
            }
            foreach (UltraGridColumn old in band.SortedColumns.ToList())
            {
                if (!sorted.Contains(old))
                {
                    old.SetSortIndicator(SortIndicator.None);
                }
            }
            column.SetSortIndicator(next);
            band.SortedColumns.SetColumns(sorted);
            if (action == HeaderClickAction.ExternalSortSingle || action == HeaderClickAction.ExternalSortMulti)
            {
                RebuildDisplay();
            }
            else
            {
                ApplySort(band);
            }
            OnAfterSortChange(new BandEventArgs(band));
        }

        #endregion

        #region selection and editing

        internal bool IsRowSelected(UltraGridRow row)
        {
            int index = displayed.IndexOf(row);
            if (index < 0 || index >= view.Rows.Count)
            {
                return false;
            }
            DataGridViewRow viewRow = view.Rows[index];
            return viewRow.Selected;
        }

        internal void SelectRow(UltraGridRow row, bool select)
        {
            int index = DisplayIndexOf(row, select);
            if (index >= 0 && index < view.Rows.Count)
            {
                view.Rows[index].Selected = select;
            }
        }

        /// <summary>
        /// The selected rows in shown order: whole selected rows, or the rows of selected cells.
        /// </summary>
        internal List<UltraGridRow> GetSelectedRows()
        {
            HashSet<int> indexes = new HashSet<int>();
            foreach (DataGridViewRow viewRow in view.SelectedRows)
            {
                indexes.Add(viewRow.Index);
            }
            if (indexes.Count == 0)
            {
                foreach (DataGridViewCell cell in view.SelectedCells)
                {
                    indexes.Add(cell.RowIndex);
                }
            }
            return indexes.Where(i => i >= 0 && i < displayed.Count && displayed[i] != null).OrderBy(i => i).Select(i => displayed[i]).ToList();
        }

        /// <summary>
        /// Deletes rows from the bound lists after <see cref="BeforeRowsDeleted"/> agrees.
        /// </summary>
        internal bool DeleteRows(UltraGridRow[] toDelete, bool displayPrompt)
        {
            BeforeRowsDeletedEventArgs args = new BeforeRowsDeletedEventArgs(toDelete, displayPrompt);
            OnBeforeRowsDeleted(args);
            if (args.Cancel)
            {
                return false;
            }
            // The question is a fixed English text here. Infragistics takes its delete prompt from
            // its replaceable resource strings.
            if (args.DisplayPromptMsg && MessageBox.Show(this, "Delete " + toDelete.Length + " row(s)?", "Delete Rows", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return false;
            }
            foreach (UltraGridRow row in toDelete)
            {
                IList list = row.ParentCollection == null ? null : row.ParentCollection.List;
                if (list == null)
                {
                    continue;
                }
                DataRowView dataRowView = row.ListObject as DataRowView;
                if (dataRowView != null)
                {
                    dataRowView.Delete();
                }
                else if (list.Contains(row.ListObject))
                {
                    list.Remove(row.ListObject);
                }
            }
            rowsDirty = true;
            EnsureRows();
            RebuildDisplay();
            return true;
        }

        private void OnViewCurrentCellChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            UltraGridCell cell = ActiveCell;
            if (cell != null)
            {
                // This is raised only after the view has already made the cell current, and its
                // Cancel is ignored. In Infragistics, cancelling BeforeCellActivate keeps the cell
                // from becoming active.
                OnBeforeCellActivate(new CancelableCellEventArgs(cell));
                OnAfterCellActivate(EventArgs.Empty);
            }
            UltraGridRow row = ActiveRow;
            if (row != lastActiveRow)
            {
                lastActiveRow = row;
                if (row != null)
                {
                    OnAfterRowActivate(EventArgs.Empty);
                }
            }
        }

        private void OnViewCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridViewCell current = view.CurrentCell;
            if (view.IsCurrentCellDirty && (current is DataGridViewCheckBoxCell || current is DataGridViewComboBoxCell))
            {
                view.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void OnViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // No edit starts by itself (as the rows are bound or shown again), only on the user's click or key or
            // when asked: under Mono it would take the focus and enter the grid's parents, whose Enter handlers may
            // rebuild the grid in the middle of the edit.
            if (updating || !view.ContainsFocus && MouseButtons == MouseButtons.None)
            {
                e.Cancel = true;
                return;
            }
            if (view.Rows[e.RowIndex].Tag == AddRowMarker)
            {
                return;
            }
            UltraGridCell cell = view.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as UltraGridCell;
            if (cell == null || !IsEditable(cell))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Writes an edited value back: BeforeCellUpdate may cancel it, CellChange comes while the cell still holds
        /// its old value (its Text shows the new one), then the value goes to the bound item, unless a CellChange
        /// handler set the cell's value itself, and AfterCellUpdate follows.
        /// </summary>
        private void OnViewCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (updating || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewCell viewCell = view.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (view.Rows[e.RowIndex].Tag == AddRowMarker)
            {
                OnTemplateRowValueChanged(viewCell);
                return;
            }
            UltraGridCell cell = viewCell.Tag as UltraGridCell;
            if (cell == null)
            {
                return;
            }
            object newValue;
            try
            {
                newValue = FromViewValue(cell, viewCell.Value);
            }
            catch (Exception)
            {
                RestoreViewCell(viewCell, cell);
                return;
            }
            // This is raised only once a changed value is committed, not every time edit mode
            // ends. Here its Cancel puts the old value back, while in Infragistics it keeps the
            // cell in edit mode.
            BeforeExitEditModeEventArgs exit = new BeforeExitEditModeEventArgs();
            OnBeforeExitEditMode(exit);
            BeforeCellUpdateEventArgs before = new BeforeCellUpdateEventArgs(cell, newValue);
            OnBeforeCellUpdate(before);
            if (before.Cancel || exit.Cancel)
            {
                RestoreViewCell(viewCell, cell);
                return;
            }
            changingCell = cell;
            changingValue = newValue;
            // CellChange comes once per committed edit here. Infragistics raises CellChange as the
            // user types in the cell.
            OnCellChange(new CellEventArgs(cell));
            if (changingCell != cell)
            {
                RestoreViewCell(viewCell, cell);
            }
            else
            {
                changingCell = null;
                updating = true;
                try
                {
                    cell.Value = newValue;
                }
                catch (Exception)
                {
                    updating = false;
                    RestoreViewCell(viewCell, cell);
                    return;
                }
                finally
                {
                    updating = false;
                }
            }
            if (viewCell is DataGridViewComboBoxCell)
            {
                OnCellListSelect(new CellEventArgs(cell));
            }
            OnAfterCellUpdate(new CellEventArgs(cell));
        }

        /// <summary>
        /// A value set in code while CellChange is told of an edit takes the edited value's place.
        /// </summary>
        internal void OnCellValueSet(UltraGridCell cell)
        {
            if (cell == changingCell)
            {
                changingCell = null;
            }
        }

        private void RestoreViewCell(DataGridViewCell viewCell, UltraGridCell cell)
        {
            updating = true;
            try
            {
                viewCell.Value = CreateViewCell(cell).Value;
            }
            finally
            {
                updating = false;
            }
        }

        private static object FromViewValue(UltraGridCell cell, object viewValue)
        {
            ValueList valueList = cell.ValueListResolved;
            object value = valueList != null && viewValue is string ? valueList.GetValue((string)viewValue) : viewValue;
            IEditorDataFilter filter = DataFilterOf(cell);
            if (filter != null)
            {
                object converted;
                if (TryFilter(filter, value, out converted))
                {
                    return converted;
                }
                // Date and time editors hand their filter a DateTime, so typed text is tried as one too.
                DateTime parsed;
                if (value is string && DateTime.TryParse((string)value, out parsed) && TryFilter(filter, parsed, out converted))
                {
                    return converted;
                }
            }
            object result = UltraGridCell.ConvertTo(value, cell.Column.DataType);
            CheckRange(cell.Column, result);
            return result;
        }

        /// <summary>
        /// Converts an edited value through the filter; throws when the filter finds it invalid.
        /// </summary>
        private static bool TryFilter(IEditorDataFilter filter, object value, out object converted)
        {
            EditorDataFilterConvertArgs args = new EditorDataFilterConvertArgs(value, ConversionDirection.EditorToOwner);
            converted = filter.Convert(args);
            if (args.Handled && !args.IsValid)
            {
                throw new FormatException("Invalid value: " + value);
            }
            return args.Handled;
        }

        /// <summary>
        /// The data filter of the column, or of the cell's editor control (its DataFilter property).
        /// </summary>
        private static IEditorDataFilter DataFilterOf(UltraGridCell cell)
        {
            if (cell.Column.EditorDataFilter != null)
            {
                return cell.Column.EditorDataFilter;
            }
            Component editor = cell.EditorComponentResolved;
            if (editor == null)
            {
                return null;
            }
            PropertyDescriptor property = TypeDescriptor.GetProperties(editor)["DataFilter"];
            return property == null ? null : property.GetValue(editor) as IEditorDataFilter;
        }

        /// <summary>
        /// Throws when <paramref name="value"/> lies outside the column's MinValue..MaxValue.
        /// </summary>
        private static void CheckRange(UltraGridColumn column, object value)
        {
            if (!(value is IConvertible) || value is string || value is bool || value is DateTime || value is char
                || (column.MinValue == null && column.MaxValue == null))
            {
                return;
            }
            double number = Convert.ToDouble(value);
            if ((column.MinValue is IConvertible && number < Convert.ToDouble(column.MinValue))
                || (column.MaxValue is IConvertible && number > Convert.ToDouble(column.MaxValue)))
            {
                throw new ArgumentOutOfRangeException(column.Key, value, "Value out of range.");
            }
        }

        private void OnViewCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewCell viewCell = view.Rows[e.RowIndex].Cells[e.ColumnIndex];
            UltraGridCell cell = viewCell.Tag as UltraGridCell;
            if (cell != null && viewCell is DataGridViewButtonCell)
            {
                OnClickCellButton(new CellEventArgs(cell));
            }
        }

        /// <summary>
        /// A plain click on a row selector activates its row before the row is selected, as a click
        /// on one of its cells does, and opens or closes a row with children; Ctrl and Shift clicks
        /// only add to the selection.
        /// </summary>
        private void OnViewRowHeaderMouseDown(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = view.HitTest(e.X, e.Y);
            if (e.Button != MouseButtons.Left || hit.Type != DataGridViewHitTestType.RowHeader || hit.RowIndex < 0
                || hit.RowIndex >= displayed.Count || (ModifierKeys & (Keys.Control | Keys.Shift)) != Keys.None)
            {
                return;
            }
            UltraGridRow row = displayed[hit.RowIndex];
            if (row != null)
            {
                ActiveRow = row;
                // Mono raises no RowHeaderMouseClick: the click on the selector opens or closes the row.
                if (row.HasChild())
                {
                    row.Expanded = !row.Expanded;
                }
            }
        }

        private void OnViewCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1 && e.ColumnIndex == -1 && view.TopLeftHeaderCell.Value != null)
            {
                ShowColumnChooser();
            }
        }

        private void ShowColumnChooser()
        {
            if (layout.Bands.Count == 0)
            {
                return;
            }
            using (ColumnChooserDialog dialog = new ColumnChooserDialog(layout.Bands[0]))
            {
                BeforeColumnChooserDisplayedEventArgs args = new BeforeColumnChooserDisplayedEventArgs(dialog);
                OnBeforeColumnChooserDisplayed(args);
                if (!args.Cancel)
                {
                    dialog.ShowDialog(this);
                    RebuildDisplay();
                }
            }
        }

        private void OnViewKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
            if (e.Handled || e.KeyCode != Keys.Delete || view.IsCurrentCellInEditMode || layout.Bands.Count == 0)
            {
                return;
            }
            if (Resolve(layout.Bands[0].Override.AllowDelete, layout.Override.AllowDelete) == DefaultableBoolean.True)
            {
                UltraGridRow[] toDelete = GetSelectedRows().ToArray();
                if (toDelete.Length > 0)
                {
                    DeleteRows(toDelete, true);
                    e.Handled = true;
                }
            }
        }

        private void OnViewCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            UltraGridCell cell = view.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as UltraGridCell;
            Image image = cell == null ? null : (cell.Appearance.ImageResolved ?? cell.Column.CellAppearance.ImageResolved);
            if (image == null)
            {
                return;
            }
            e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
            int size = Math.Min(image.Height, e.CellBounds.Height - 2);
            e.Graphics.DrawImage(image, e.CellBounds.X + 2, e.CellBounds.Y + (e.CellBounds.Height - size) / 2, size, size);
            e.Handled = true;
        }

        private void OnViewCellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            UltraGridCell cell = view.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as UltraGridCell;
            if (cell != null && !string.IsNullOrEmpty(cell.ToolTipText))
            {
                e.ToolTipText = cell.ToolTipText;
            }
        }

        private bool CopySelection(bool cut)
        {
            List<UltraGridRow> selection = GetSelectedRows();
            if (selection.Count == 0)
            {
                return false;
            }
            List<string> lines = new List<string>();
            foreach (UltraGridRow row in selection)
            {
                // Each row that has a selected cell is copied whole, across all of its visible
                // columns. Infragistics copies only the selected cells when cells rather than rows
                // are selected.
                lines.Add(string.Join("\t", row.Band.GetVisibleColumns().Select(c => row.Cells[c].Text)));
            }
            Clipboard.SetText(string.Join(Environment.NewLine, lines));
            if (cut)
            {
                foreach (UltraGridRow row in selection)
                {
                    foreach (UltraGridColumn column in row.Band.GetVisibleColumns())
                    {
                        if (IsEditable(row.Cells[column]))
                        {
                            row.Cells[column].Value = null;
                        }
                    }
                }
            }
            return true;
        }

        private bool PasteText(string text)
        {
            UltraGridCell start = ActiveCell;
            if (start == null || string.IsNullOrEmpty(text))
            {
                return false;
            }
            int rowIndex = displayed.IndexOf(start.Row);
            List<UltraGridColumn> startColumns = start.Band.GetVisibleColumns();
            int columnIndex = startColumns.IndexOf(start.Column);
            foreach (string line in text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
            {
                if (rowIndex >= displayed.Count)
                {
                    break;
                }
                UltraGridRow row = displayed[rowIndex++];
                if (row == null)
                {
                    continue;
                }
                List<UltraGridColumn> columns = row.Band.GetVisibleColumns();
                string[] values = line.Split('\t');
                for (int i = 0; i < values.Length && columnIndex + i < columns.Count; i++)
                {
                    UltraGridCell cell = row.Cells[columns[columnIndex + i]];
                    if (IsEditable(cell))
                    {
                        cell.Value = FromViewValue(cell, values[i]);
                        OnAfterCellUpdate(new CellEventArgs(cell));
                    }
                }
            }
            return true;
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            view.ContextMenuStrip = ContextMenuStrip;
        }

        #endregion

        #region elements

        /// <summary>
        /// The grid's element; its ElementFromPoint finds the row selector, cell or header under a point.
        /// </summary>
        internal UIElement CreateUIElement()
        {
            return new GridUIElement(this);
        }

        /// <summary>
        /// The element under a point of the grid's client area.
        /// </summary>
        internal UIElement HitTest(UIElement root, Point point)
        {
            DataGridView.HitTestInfo hit = view.HitTest(point.X, point.Y);
            if (hit.RowIndex >= 0 && hit.RowIndex < displayed.Count && displayed[hit.RowIndex] != null)
            {
                UltraGridRow row = displayed[hit.RowIndex];
                Rectangle rowRect = view.GetRowDisplayRectangle(hit.RowIndex, false);
                RowUIElement rowElement = new RowUIElement(root, row) { Rect = rowRect };
                if (hit.Type == DataGridViewHitTestType.RowHeader)
                {
                    // Both the selector element and the row cell area element take the whole row's
                    // rectangle as their Rect. In Infragistics each covers only its own part of
                    // the row.
                    return new RowSelectorUIElement(rowElement) { Rect = rowRect };
                }
                if (hit.Type == DataGridViewHitTestType.Cell)
                {
                    RowCellAreaUIElement area = new RowCellAreaUIElement(rowElement) { Rect = rowRect };
                    UltraGridCell cell = view.Rows[hit.RowIndex].Cells[hit.ColumnIndex].Tag as UltraGridCell;
                    if (cell == null)
                    {
                        return area;
                    }
                    return new CellUIElement(area, cell) { Rect = view.GetCellDisplayRectangle(hit.ColumnIndex, hit.RowIndex, false) };
                }
                return rowElement;
            }
            if (hit.Type == DataGridViewHitTestType.ColumnHeader && hit.ColumnIndex >= 0)
            {
                UltraGridColumn column = view.Columns[hit.ColumnIndex].Tag as UltraGridColumn;
                HeaderUIElement header = new HeaderUIElement(root) { Rect = view.GetCellDisplayRectangle(hit.ColumnIndex, -1, false) };
                header.PrimaryContext = column == null ? null : column.Header;
                return header;
            }
            return root;
        }

        internal List<UltraGridRow> DisplayedRows
        {
            get
            {
                List<UltraGridRow> result = new List<UltraGridRow>();
                int first = view.FirstDisplayedScrollingRowIndex;
                if (first < 0)
                {
                    return result;
                }
                int count = view.DisplayedRowCount(true);
                for (int i = first; i < first + count && i < displayed.Count; i++)
                {
                    if (displayed[i] != null)
                    {
                        result.Add(displayed[i]);
                    }
                }
                return result;
            }
        }

        #endregion

        #region event raisers

        protected virtual void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            InitializeLayout?.Invoke(this, e);
        }

        protected virtual void OnInitializeRow(InitializeRowEventArgs e)
        {
            InitializeRow?.Invoke(this, e);
        }

        protected virtual void OnAfterRowActivate(EventArgs e)
        {
            AfterRowActivate?.Invoke(this, e);
        }

        protected virtual void OnAfterSelectChange(AfterSelectChangeEventArgs e)
        {
            if (!updating)
            {
                AfterSelectChange?.Invoke(this, e);
            }
        }

        protected virtual void OnBeforeSortChange(BeforeSortChangeEventArgs e)
        {
            BeforeSortChange?.Invoke(this, e);
        }

        protected virtual void OnAfterSortChange(BandEventArgs e)
        {
            AfterSortChange?.Invoke(this, e);
        }

        protected virtual void OnBeforeColumnChooserDisplayed(BeforeColumnChooserDisplayedEventArgs e)
        {
            BeforeColumnChooserDisplayed?.Invoke(this, e);
        }

        protected virtual void OnCellChange(CellEventArgs e)
        {
            CellChange?.Invoke(this, e);
        }

        protected virtual void OnAfterCellUpdate(CellEventArgs e)
        {
            AfterCellUpdate?.Invoke(this, e);
        }

        protected virtual void OnBeforeCellUpdate(BeforeCellUpdateEventArgs e)
        {
            BeforeCellUpdate?.Invoke(this, e);
        }

        protected virtual void OnClickCellButton(CellEventArgs e)
        {
            ClickCellButton?.Invoke(this, e);
        }

        protected virtual void OnCellListSelect(CellEventArgs e)
        {
            CellListSelect?.Invoke(this, e);
        }

        protected virtual void OnBeforeCellActivate(CancelableCellEventArgs e)
        {
            BeforeCellActivate?.Invoke(this, e);
        }

        protected virtual void OnAfterCellActivate(EventArgs e)
        {
            AfterCellActivate?.Invoke(this, e);
        }

        protected virtual void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            BeforeRowsDeleted?.Invoke(this, e);
        }

        protected virtual void OnBeforeRowInsert(BeforeRowInsertEventArgs e)
        {
            BeforeRowInsert?.Invoke(this, e);
        }

        protected virtual void OnAfterRowInsert(RowEventArgs e)
        {
            AfterRowInsert?.Invoke(this, e);
        }

        protected virtual void OnBeforeExitEditMode(BeforeExitEditModeEventArgs e)
        {
            BeforeExitEditMode?.Invoke(this, e);
        }

        protected virtual void OnAfterExitEditMode(EventArgs e)
        {
            AfterExitEditMode?.Invoke(this, e);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Unobserve();
            }
            base.Dispose(disposing);
        }
    }
}
