// Stand-in for Infragistics.Win.UltraWinDataSource.UltraDataSource: an in-memory list of rows with typed columns and child bands, bindable to a grid.
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>
    /// An in-memory data source: a root band of columns (with child bands) and its rows. Grids bind to it and
    /// follow its changes through <see cref="DataChanged"/>.
    /// </summary>
    public class UltraDataSource : Component, ISupportInitialize
    {
        private readonly UltraDataBand band;
        private readonly UltraDataRowsCollection rows;
        private int initCount;

        public UltraDataSource()
        {
            band = new UltraDataBand("Band 0");
            band.Source = this;
            rows = new UltraDataRowsCollection(band, null);
        }

        public UltraDataSource(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>
        /// Raised after rows, values or columns change.
        /// </summary>
        public event EventHandler<UltraDataSourceChangedEventArgs> DataChanged;

        /// <summary>
        /// The root band: its columns and child bands.
        /// </summary>
        public UltraDataBand Band
        {
            get { return band; }
        }

        /// <summary>
        /// The rows of the root band.
        /// </summary>
        public UltraDataRowsCollection Rows
        {
            get { return rows; }
        }

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0 && --initCount == 0)
            {
                OnDataChanged(null, true);
            }
        }

        internal void OnDataChanged(UltraDataRow row, bool structureChanged)
        {
            if (initCount == 0)
            {
                DataChanged?.Invoke(this, new UltraDataSourceChangedEventArgs(row, structureChanged));
            }
        }
    }

    /// <summary>
    /// What changed: a row's values (<see cref="Row"/> set), the rows of a list, or the columns and bands.
    /// </summary>
    public class UltraDataSourceChangedEventArgs : EventArgs
    {
        public UltraDataSourceChangedEventArgs(UltraDataRow row, bool structureChanged)
        {
            Row = row;
            StructureChanged = structureChanged;
        }

        public UltraDataRow Row { get; private set; }

        public bool StructureChanged { get; private set; }
    }
}
