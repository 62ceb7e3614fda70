// Stand-in for Infragistics.Documents.Excel.Workbook: a spreadsheet workbook saved as SpreadsheetML 2003 XML, which Excel opens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// A workbook of worksheets; <see cref="Save"/> writes it as an Excel 2003 XML spreadsheet.
    /// </summary>
    public class Workbook
    {
        private const string SpreadsheetNs = "urn:schemas-microsoft-com:office:spreadsheet";
        private readonly List<Worksheet> worksheets = new List<Worksheet>();

        public Worksheet AddWorksheet(string name)
        {
            Worksheet sheet = new Worksheet(name);
            worksheets.Add(sheet);
            return sheet;
        }

        /// <summary>
        /// Writes the workbook to <paramref name="fileName"/>: numbers and dates as such, bold cells with a bold style.
        /// </summary>
        public void Save(string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartDocument();
                writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                writer.WriteStartElement(string.Empty, "Workbook", SpreadsheetNs);
                writer.WriteAttributeString("xmlns", "ss", null, SpreadsheetNs);

                writer.WriteStartElement(string.Empty, "Styles", SpreadsheetNs);
                WriteStyle(writer, "Default", null, null);
                WriteStyle(writer, "bold", true, null);
                WriteStyle(writer, "date", null, "General Date");
                writer.WriteEndElement();

                foreach (Worksheet sheet in worksheets)
                {
                    sheet.Write(writer, SpreadsheetNs);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        private static void WriteStyle(XmlWriter writer, string id, bool? bold, string numberFormat)
        {
            writer.WriteStartElement(string.Empty, "Style", SpreadsheetNs);
            writer.WriteAttributeString("ss", "ID", SpreadsheetNs, id);
            if (bold == true)
            {
                writer.WriteStartElement(string.Empty, "Font", SpreadsheetNs);
                writer.WriteAttributeString("ss", "Bold", SpreadsheetNs, "1");
                writer.WriteEndElement();
            }
            if (numberFormat != null)
            {
                writer.WriteStartElement(string.Empty, "NumberFormat", SpreadsheetNs);
                writer.WriteAttributeString("ss", "Format", SpreadsheetNs, numberFormat);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A sheet of cells addressed by zero-based row and column.
    /// </summary>
    public class Worksheet
    {
        private readonly SortedDictionary<int, SortedDictionary<int, object>> rows = new SortedDictionary<int, SortedDictionary<int, object>>();
        private readonly HashSet<int> boldRows = new HashSet<int>();
        private readonly Dictionary<int, int> columnWidths = new Dictionary<int, int>();

        internal Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void SetCellValue(int row, int column, object value)
        {
            SortedDictionary<int, object> cells;
            if (!rows.TryGetValue(row, out cells))
            {
                cells = new SortedDictionary<int, object>();
                rows[row] = cells;
            }
            cells[column] = value;
        }

        public void SetRowBold(int row)
        {
            boldRows.Add(row);
        }

        /// <summary>
        /// The width of a column in points.
        /// </summary>
        public void SetColumnWidth(int column, int width)
        {
            // The width goes out as the SpreadsheetML ss:Width attribute, which Excel reads in
            // points, whereas an Infragistics WorksheetColumn Width counts 256ths of the width of
            // the '0' character.
            columnWidths[column] = width;
        }

        internal void Write(XmlWriter writer, string ns)
        {
            writer.WriteStartElement(string.Empty, "Worksheet", ns);
            writer.WriteAttributeString("ss", "Name", ns, string.IsNullOrEmpty(Name) ? "Sheet1" : Name.Length > 31 ? Name.Substring(0, 31) : Name);
            writer.WriteStartElement(string.Empty, "Table", ns);
            int maxColumn = -1;
            foreach (int column in columnWidths.Keys)
            {
                maxColumn = Math.Max(maxColumn, column);
            }
            for (int column = 0; column <= maxColumn; column++)
            {
                writer.WriteStartElement(string.Empty, "Column", ns);
                writer.WriteAttributeString("ss", "Index", ns, (column + 1).ToString(CultureInfo.InvariantCulture));
                int width;
                if (columnWidths.TryGetValue(column, out width))
                {
                    writer.WriteAttributeString("ss", "Width", ns, width.ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteEndElement();
            }
            foreach (KeyValuePair<int, SortedDictionary<int, object>> row in rows)
            {
                writer.WriteStartElement(string.Empty, "Row", ns);
                writer.WriteAttributeString("ss", "Index", ns, (row.Key + 1).ToString(CultureInfo.InvariantCulture));
                foreach (KeyValuePair<int, object> cell in row.Value)
                {
                    WriteCell(writer, ns, cell.Key, cell.Value, boldRows.Contains(row.Key));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void WriteCell(XmlWriter writer, string ns, int column, object value, bool bold)
        {
            writer.WriteStartElement(string.Empty, "Cell", ns);
            writer.WriteAttributeString("ss", "Index", ns, (column + 1).ToString(CultureInfo.InvariantCulture));
            string type = "String";
            string text;
            if (value == null || value == DBNull.Value)
            {
                text = string.Empty;
            }
            else if (value is DateTime)
            {
                type = "DateTime";
                text = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
                if (!bold)
                {
                    writer.WriteAttributeString("ss", "StyleID", ns, "date");
                }
            }
            else if (value is bool)
            {
                type = "Boolean";
                text = (bool)value ? "1" : "0";
            }
            else if (value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal
                     || value is sbyte || value is ushort || value is uint || value is ulong)
            {
                type = "Number";
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else
            {
                text = value.ToString();
            }
            if (bold)
            {
                writer.WriteAttributeString("ss", "StyleID", ns, "bold");
            }
            writer.WriteStartElement(string.Empty, "Data", ns);
            writer.WriteAttributeString("ss", "Type", ns, type);
            writer.WriteString(text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
