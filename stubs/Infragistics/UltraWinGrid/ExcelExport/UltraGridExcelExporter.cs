// Stand-in for Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter: writes a grid's rows to a spreadsheet file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using Infragistics.Documents.Excel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    /// <summary>
    /// Exports what a grid shows: band 0's visible column headers in bold, then every row with its values, each
    /// child row (with its band's headers) under its parent and indented one column per level.
    /// The file is an Excel 2003 XML spreadsheet.
    /// </summary>
    public class UltraGridExcelExporter : Component
    {
        public UltraGridExcelExporter(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>
        /// Writes the grid to <paramref name="fileName"/> and returns the workbook written.
        /// </summary>
        public Workbook Export(UltraGrid grid, string fileName)
        {
            // Unlike the library's exporter, this stub raises no export events while it writes, so
            // no handler can change rows, cells or formats along the way.
            Workbook workbook = new Workbook();
            string sheetName = grid.DisplayLayout.Bands.Count > 0 && !string.IsNullOrEmpty(grid.DisplayLayout.Bands[0].Key)
                ? grid.DisplayLayout.Bands[0].Key
                : Path.GetFileNameWithoutExtension(fileName);
            Worksheet sheet = workbook.AddWorksheet(sheetName);
            int rowIndex = 0;
            if (grid.DisplayLayout.Bands.Count > 0)
            {
                List<UltraGridColumn> columns = grid.DisplayLayout.Bands[0].GetVisibleColumns();
                WriteHeaders(sheet, columns, rowIndex++, 0);
                for (int i = 0; i < columns.Count; i++)
                {
                    sheet.SetColumnWidth(i, Math.Max(40, columns[i].Width * 3 / 4));
                }
                foreach (UltraGridRow row in grid.Rows)
                {
                    rowIndex = WriteRow(sheet, row, rowIndex, 0);
                }
            }
            workbook.Save(fileName);
            return workbook;
        }

        private static void WriteHeaders(Worksheet sheet, List<UltraGridColumn> columns, int rowIndex, int indent)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                sheet.SetCellValue(rowIndex, indent + i, columns[i].Header.Caption);
            }
            sheet.SetRowBold(rowIndex);
        }

        private static int WriteRow(Worksheet sheet, UltraGridRow row, int rowIndex, int indent)
        {
            if (row.Hidden)
            {
                return rowIndex;
            }
            List<UltraGridColumn> columns = row.Band.GetVisibleColumns();
            for (int i = 0; i < columns.Count; i++)
            {
                UltraGridCell cell = row.Cells[columns[i]];
                object value = cell.Value;
                bool plain = value == null || value == DBNull.Value || value is string || value is DateTime || value is bool || value.GetType().IsPrimitive || value is decimal;
                sheet.SetCellValue(rowIndex, indent + i, columns[i].ValueList != null || !plain ? cell.Text : value);
            }
            rowIndex++;
            foreach (UltraGridChildBand childBand in row.ChildBands)
            {
                if (childBand.Band.Hidden || childBand.Rows.Count == 0)
                {
                    continue;
                }
                WriteHeaders(sheet, childBand.Band.GetVisibleColumns(), rowIndex++, indent + 1);
                foreach (UltraGridRow child in childBand.Rows)
                {
                    rowIndex = WriteRow(sheet, child, rowIndex, indent + 1);
                }
            }
            return rowIndex;
        }
    }
}
