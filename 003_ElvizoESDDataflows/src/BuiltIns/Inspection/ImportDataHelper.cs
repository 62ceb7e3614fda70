using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.Dataflows.ExtensionMethods;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.SAL.DataTypes;


namespace Elvizo.ESD.Dataflows.BuiltIns.Inspection
{
    /// <summary>
    /// Helper class used to import data from Text files and add them to the datatable.
    /// </summary>
    public class ImportDataHelper
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ImportDataHelper));

        /// <summary>
        /// Zero until set; with zero the import loop reads no records and the no-usable-data
        /// warning is shown.
        /// </summary>
        private int maxRows;

        /// <summary>
        /// Maximum number of rows to import.
        /// </summary>
        public int MaxRows
        {
            get { return maxRows; }
            set { maxRows = value; }
        }

        /// <summary>
        /// Creates the input grid's schema (dataset).
        /// </summary>
        /// <param name="dataSet1">Data set.</param>
        /// <param name="requiredFields">List of fields the map expects.</param>
        /// <param name="fileName">File name.</param>
        public void CreateInputDataTable(DataSet dataSet1, FieldCollection requiredFields, string fileName)
        {
            int databaseErrors = 0;

            try
            {
                // The whole file is read with this one encoding and the delimiter guessed from its
                // first line.
                using (var reader = new StreamReader(fileName, Encoding.Default))
                {
                    int good = 0;
                    string currentLine = reader.ReadLine();
                    // An empty file returns before the schema is touched, so the grid keeps its
                    // previous columns and rows.
                    if (currentLine == null)
                    {
                        ShowWarningMessage(string.Format(Resources.EmptySampleDataFileMessage, fileName));
                        reader.Close();
                        return;
                    }

                    char delimiter = GuessDelimiter(currentLine);
                    List<string> columnNames = Split(delimiter, currentLine);
                    int numFields = columnNames.Count;
                    // A header ending in a delimiter splits to one extra empty field, which
                    // AddStringToList stores as null. For example, "a,b,c," gives four entries,
                    // and dropping the null one leaves three columns.
                    if (string.IsNullOrEmpty(columnNames[numFields - 1])) // check last column name since it has a delimiter after it
                    {
                        columnNames.RemoveAt(numFields - 1);
                        --numFields;
                    }

                    // Existing rows are cleared here, before any record is read, so a file with no
                    // usable lines still leaves an empty grid.
                    UpdateDataSchema(dataSet1, requiredFields, columnNames);

                    // records counts every line read, including skipped ones, so maxRows caps
                    // lines read rather than rows added. With maxRows 100 and 10 malformed lines,
                    // at most 90 rows are added.
                    for (int records = 0; records < maxRows; records++)
                    {
                        currentLine = reader.ReadLine();
                        if (currentLine == null)
                        {
                            break;
                        }

                        // A blank line or a line with no delimiter splits to an empty list, so it
                        // is counted as malformed below.
                        List<string> fields = Split(delimiter, currentLine);
                        int numRecordFields = fields.Count;
                        if (numFields > numRecordFields)
                        {
                            ++databaseErrors;
                            continue;
                        }
                        
                        // A line with more fields than the header is also skipped, for example a
                        // line ending in a delimiter when the header did not.
                        if (numFields < numRecordFields)
                        {
                            ++databaseErrors;
                            continue;
                        }
                        
                        // At this point numRecordFields equals numFields, so every column receives
                        // exactly one value.
                        CreateNewDataRecord(dataSet1, numRecordFields, columnNames, fields);

                        ++good;
                    }

                    // Both this warning and the malformed-line warning can appear for the same
                    // file.
                    if (good == 0)
                    {
                        ShowWarningMessage(string.Format(Resources.NoUseableSampleDataMessage, fileName));
                    }

                    if (databaseErrors > 0)
                    {
                        ShowWarningMessage(string.Format(Resources.MalformedMessage, databaseErrors));
                    }

                    reader.Close();
                }
            }
            catch (Exception e)
            {
                // Any failure reaches this point, including I/O errors and a value that cannot be
                // converted. Rows added before the failure stay in the table.
                log.Warn("Error importing data", e);
                MessageBox.Show(
                    Resources.ImportFailedMessage,
                    Resources.WarningTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
        }

        /// <summary>
        /// Updates the data schema.
        /// </summary>
        /// <param name="dataSet1">Data set.</param>
        /// <param name="requiredFields">List of fields the map expects.</param>
        /// <param name="columnNames">List of column names.</param>
        private void UpdateDataSchema(DataSet dataSet1, FieldCollection requiredFields, List<string> columnNames)
        {
            // The data set must already hold at least one table, and the first table is the grid's
            // table.
            DataTable dataTable1 = dataSet1.Tables[0];
            // Rows are cleared before columns are removed, so no row holds values for columns that
            // are about to go.
            dataTable1.Rows.Clear();
            RemoveOldColumns(dataTable1, requiredFields);
            AddNewColumns(dataTable1, columnNames);
        }

        /// <summary>
        /// Removes the old columns.
        /// </summary>
        /// <param name="dataTable1">Data table.</param>
        /// <param name="requiredFields">List of fields the map expects.</param>
        private void RemoveOldColumns(DataTable dataTable1, FieldCollection requiredFields)
        {
            // With no required fields, nothing is removed, and columns from an earlier file stay
            // beside the new ones.
            if (requiredFields != null && requiredFields.Count > 0)
            {
                // ToList takes a snapshot, because removing from Columns while enumerating it
                // would break the enumeration.
                foreach (DataColumn column in dataTable1.Columns.Cast<DataColumn>().Where(
                    column => requiredFields.FindByName(column.ColumnName) == null).ToList())
                {
                    dataTable1.Columns.Remove(column);
                }
            }
        }

        /// <summary>
        /// Adds the new columns.
        /// </summary>
        /// <param name="dataTable1">Data table.</param>
        /// <param name="columnNames">List of column names.</param>
        private void AddNewColumns(DataTable dataTable1, List<string> columnNames)
        {
            foreach (string name in columnNames)
            {
                // A column that already exists, such as a kept required field, is reused with its
                // current data type.
                if (!dataTable1.Columns.Contains(name))
                {
                    // The caption wraps the name in parentheses, so "Name" is shown as "(Name)".
                    dataTable1.Columns.Add(new DataColumn(name) { Caption = string.Format("({0})", name) });
                }
            }
        } 

        /// <summary>
        /// Creates a new data record.
        /// </summary>
        /// <param name="dataSet">Data set.</param>
        /// <param name="numFields">Total number of fields.</param>
        /// <param name="columnNames">List of column names.</param>
        /// <param name="fields">Fields.</param>
        private void CreateNewDataRecord(DataSet dataSet, int numFields, List<string> columnNames, List<string> fields)
        {
            DataTable dataTable1 = dataSet.Tables[0];
            DataRow row = dataTable1.NewRow();
            for (int index = 0; index < numFields; index++)
            {
                row[columnNames[index]] = fields[index].To(dataTable1.Columns[columnNames[index]].DataType);
            }

            dataTable1.Rows.Add(row);
        }

        /// <summary>
        /// Shows the warning message.
        /// </summary>
        /// <param name="message">Warning message.</param>
        private static void ShowWarningMessage(string message)
        {
            MessageBox.Show(message, Resources.WarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Guesses the delimiter (tab, pipe, comma, semicolon).
        /// </summary>
        /// <param name="line">Line.</param>
        /// <returns>Returns the delimiter.</returns>
        private static char GuessDelimiter(string line)
        {
            /* The delimiter is guessed from the header line and then used for the whole file.
             * Lines which have different numbers of columns to the header line are assumed
             * to be errors, and are ignored.*/

            int tabCount = CountChars(line, '\t');
            int pipeCount = CountChars(line, '|');
            int commaCount = CountChars(line, ',');
            int semiCount = CountChars(line, ';');

            // Tab wins only with a strict majority. Ties fall through to pipe, then semicolon,
            // then comma. For example, "a\tb|c" gives pipe.
            if ((tabCount) > (pipeCount) && (tabCount) > (commaCount) && (tabCount) > (semiCount))
            {
                return '\t';
            }

            if ((pipeCount) > (semiCount) && (pipeCount) > (commaCount))
            {
                return '|';
            }

            // A tie between semicolon and comma, including none of either, gives comma.
            return (semiCount > commaCount) ? ';' : ',';
        }


        /// <summary>
        /// Counts the occurrences of a char.
        /// </summary>
        /// <param name="line">Line.</param>
        /// <param name="chMatch">Character to match.</param>
        /// <returns>Returns the total number of matches.</returns>
        private static int CountChars(string line, char chMatch)
        {
            int count = 0;

            foreach (char ch in line)
            {
                if (ch == chMatch)
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Splits the specified delimiter.
        /// </summary>
        /// <param name="delimiter">Delimiter.</param>
        /// <param name="line">Line.</param>
        /// <returns>Returns a list of split values.</returns>
        private List<string> Split(char delimiter, string line)
        {
            /* This function splits an input string into fields based on 
             * the delimiter, while ensuring that quoted values containing the delimiter
             * are correctly handled as a single field (since the delimiter is quoted by
             * the neighbouring " characters). It also unescapes any pairs of double-quotes created
             * by Excel's CSV export routine */
            var fields = new List<string>();

            var build = new StringBuilder();

            // state only takes StartOfField or MiddleOfQuotedField, and prevState only takes
            // LiteralChar or FoundQuote.
            var state = CsvParseState.StartOfField;
            var prevState = CsvParseState.LiteralChar;
            foreach (var ch in line)
            {
                if (ch == '"')
                {
                    // found a doublequote
                    if (state == CsvParseState.StartOfField)
                    {
                        // start of a quoted field
                        state = CsvParseState.MiddleOfQuotedField;
                        prevState = CsvParseState.LiteralChar;
                    }
                    else if (state == CsvParseState.MiddleOfQuotedField)
                    {
                        // A second quote straight after a quote inside a quoted field is an
                        // escaped quote, so "a""b" yields a"b.
                        if (prevState == CsvParseState.FoundQuote)
                        {
                            // a pair of quotes
                            build.Append(ch);
                            prevState = CsvParseState.LiteralChar;
                        }
                        else
                        {
                            // Held until the next character: another quote makes it a literal
                            // quote, while a delimiter ends the field.
                            prevState = CsvParseState.FoundQuote;
                        }
                    }
                    else
                    {
                        build.Append(ch);
                    }
                }
                else if (ch == delimiter)
                {
                    // A delimiter inside quotes is kept. One after the closing quote ends the
                    // field, so "x,y",z gives x,y and z.
                    if (state == CsvParseState.MiddleOfQuotedField && prevState != CsvParseState.FoundQuote)
                    {
                        // this is an internal delimiter, so pass it through
                        build.Append(ch);
                    }
                    else
                    {
                        AddStringToList(build, fields);
                        // The builder is reused for every field and must be emptied after each
                        // one.
                        build.Length = 0;

                        state = CsvParseState.StartOfField;
                        prevState = CsvParseState.LiteralChar;
                    }
                }
                else
                {
                    prevState = CsvParseState.LiteralChar;
                    build.Append(ch);
                }
            }

            // only add the last field if fields have already been picked up
            if (fields.Count > 0)
            {
                AddStringToList(build, fields);
            }

            return fields;
        }

        /// <summary>
        /// Adds the string to the list.
        /// </summary>
        /// <param name="build">Building string.</param>
        /// <param name="list">List.</param>
        private void AddStringToList(StringBuilder build, List<string> list)
        {
            // An empty field becomes null, while a whitespace-only field has length and becomes ""
            // after trimming.
            list.Add(build.Length > 0 ? build.ToString().Trim() : null);
        }

        /// <summary>
        /// CSV file parsing states.
        /// </summary>
        private enum CsvParseState
        {
            LiteralChar,
            StartOfField,
            MiddleOfQuotedField,
            FoundQuote
        }
    }
}
