// Stand-in for the Infragistics.Win.UltraWinGrid UI elements: the grid parts a hit test returns (rows, cells, headers).
using System;
using System.Drawing;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The whole grid; ElementFromPoint gives the row selector, cell or header under a point.
    /// </summary>
    public class GridUIElement : UIElement
    {
        private readonly UltraGridBase grid;

        internal GridUIElement(UltraGridBase grid)
            : base(null)
        {
            this.grid = grid;
            Rect = grid.ClientRectangle;
            PrimaryContext = grid.DisplayLayout;
        }

        public override UIElement ElementFromPoint(Point point)
        {
            return grid.ClientRectangle.Contains(point) ? grid.HitTest(this, point) : null;
        }
    }

    /// <summary>
    /// A row; its context is the <see cref="UltraGridRow"/>.
    /// </summary>
    public class RowUIElement : UIElement
    {
        internal RowUIElement(UIElement parent, UltraGridRow row)
            : base(parent)
        {
            PrimaryContext = row;
        }
    }

    /// <summary>
    /// The selector box in front of a row.
    /// </summary>
    public class RowSelectorUIElement : UIElement
    {
        internal RowSelectorUIElement(UIElement parent)
            : base(parent)
        {
        }
    }

    /// <summary>
    /// The cells part of a row.
    /// </summary>
    public class RowCellAreaUIElement : UIElement
    {
        internal RowCellAreaUIElement(UIElement parent)
            : base(parent)
        {
        }
    }

    /// <summary>
    /// A cell; its contexts are the cell and its column.
    /// </summary>
    public class CellUIElement : UIElement
    {
        internal CellUIElement(UIElement parent, UltraGridCell cell)
            : base(parent)
        {
            PrimaryContext = cell;
        }

        protected override object ContextOf(Type type)
        {
            UltraGridCell cell = (UltraGridCell)PrimaryContext;
            if (type.IsInstanceOfType(cell.Column))
            {
                return cell.Column;
            }
            return base.ContextOf(type);
        }
    }

    /// <summary>
    /// A column or band header; its context is the header.
    /// </summary>
    public class HeaderUIElement : UIElement
    {
        public HeaderUIElement(UIElement parent)
            : base(parent)
        {
        }

        protected override object ContextOf(Type type)
        {
            ColumnHeader header = PrimaryContext as ColumnHeader;
            if (header != null && type.IsInstanceOfType(header.Column))
            {
                return header.Column;
            }
            return base.ContextOf(type);
        }
    }

    /// <summary>
    /// The strip of column headers of one band.
    /// </summary>
    public class BandHeadersUIElement : UIElement
    {
        public BandHeadersUIElement(UIElement parent, UltraGridBand band, bool isFixed, RowsCollection rows)
            : base(parent)
        {
            Band = band;
            Rows = rows;
            PrimaryContext = band;
        }

        public UltraGridBand Band { get; private set; }

        public RowsCollection Rows { get; private set; }
    }

    /// <summary>
    /// Where a row scroll region crosses a column scroll region: the area rows are drawn in.
    /// </summary>
    public class RowColRegionIntersectionUIElement : UIElement
    {
        public RowColRegionIntersectionUIElement(UIElement parent, RowScrollRegion rowScrollRegion, ColScrollRegion colScrollRegion)
            : base(parent)
        {
            RowScrollRegion = rowScrollRegion;
            ColScrollRegion = colScrollRegion;
        }

        public RowScrollRegion RowScrollRegion { get; private set; }

        public ColScrollRegion ColScrollRegion { get; private set; }

        protected override object ContextOf(Type type)
        {
            if (type.IsInstanceOfType(ColScrollRegion))
            {
                return ColScrollRegion;
            }
            if (type.IsInstanceOfType(RowScrollRegion))
            {
                return RowScrollRegion;
            }
            return base.ContextOf(type);
        }
    }
}
