/*
 * Turns grid values into typed web-service value objects, chosen by a simple field type name, and
 * sets up UltraGrid columns for editing with that same name. The GetDataEntryItem overloads all
 * end in the string-keyed version. There, boolean and numeric types parse the item's text and give
 * null on failure, and date types tell a blank value (DBNull or empty string) apart from a set
 * one. SetupColumnBehavior applies per-type editors, masks, ranges and alignment. The editor
 * instances are static and shared by every column configured here.
 */
using System;
using System.Data;
using Elvizo.ESD.Controls;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.Utilities;
using Elvizo.ESD.WebServiceProxies.Dataflow;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using BigDecimal = Elvizo.ESD.EnterpriseServer.PlugInSDK.Base.BigDecimal;

namespace Elvizo.ESD.Dataflows.Fields
{
    public static class FieldValueHelper
    {
        /// <summary>
        /// Used only to write BigDecimal values in their internal text form for the server.
        /// </summary>
        private static readonly IInternalDataTypeFormatter internalDataTypeFormatter = 
            new SAL.DataTypes.Formatters.InternalDataTypeFormatter();
        /// <summary>
        /// The editor works with DateTime while the cells hold Date; the data filter converts in
        /// both directions.
        /// </summary>
        private static readonly DateEditor dateEditor = new DateEditor() { DataFilter = new DataFilters.DateTimeToDateConverter() };
        private static readonly DateTimeEditor dateTimeEditor = new DateTimeEditor();
        private static readonly TimeEditor timeEditor = new TimeEditor() { DataFilter = new DataFilters.DateTimeToTimeConverter() };
        private static readonly BigDecimalEditorFactory bigDecimalEditorFactory = new BigDecimalEditorFactory();

        #region Data Entry

        public static object GetDataEntryItem(DataColumn column, DataRow row)
        {
            // The column's CLR type is mapped to a simple field type name, and the cell is read by
            // column name.
            return GetDataEntryItem(row[column.ColumnName], SimpleFieldType.GetNameFor(column.DataType));
        }

        public static object GetDataEntryItem(object item, SimpleFieldType fieldType)
        {
            return GetDataEntryItem(item, fieldType.Name);
        }

        /// <summary>
        /// The item must not be null for the boolean, numeric and bigdecimal cases, because
        /// ToString is called on it. Any unrecognised name falls to the default branch.
        /// </summary>
        public static object GetDataEntryItem(object item, string simpleFieldType)
        {
            object ret = null;
            switch (simpleFieldType)
            {
                case "boolean":
                    bool bval;
                    // A parse failure leaves ret null. For example, "yes" gives null because
                    // bool.TryParse accepts only true or false in any letter case.
                    if (bool.TryParse(item.ToString(), out bval))
                        ret = new BooleanValue { value = bval };
                    break;
                case "double":
                    double dval;
                    // TryParse uses the current culture, so the same text can parse differently on
                    // machines with other decimal separators.
                    if (double.TryParse(item.ToString(), out dval))
                        ret = new DoubleValue { value = dval };
                    break;
                case "float":
                    float fval;
                    if (float.TryParse(item.ToString(), out fval))
                        ret = new FloatValue { value = fval };
                    break;
                case "bigdecimal":
                    // Only a real BigDecimal is formatted with the internal formatter; any other
                    // item is sent as its ToString text without validation.
                    if (item is BigDecimal)
                        ret = new BigDecimalValue { value = ((BigDecimal) item).ToString(internalDataTypeFormatter) };
                    else
                        ret = new BigDecimalValue { value = item.ToString() };
                    break;
                case "integer":
                    int ival;
                    if (int.TryParse(item.ToString(), out ival))
                        ret = new IntegerValue { value = ival };
                    break;
                case "long":
                    long lval;
                    if (long.TryParse(item.ToString(), out lval))
                        ret = new LongValue { value = lval };
                    break;
                case "date":
                    // An empty string or a blank cell (a database null) means no value:
                    // valueSpecified false tells the server the date was left blank.
                    if (item is Date)
                        ret = new DateValue { value = ((Date)item).ToDateTime(), valueSpecified = true };
                    else if (item is DBNull || (item is string && string.IsNullOrEmpty((string) item)))
                        ret = new DateValue { valueSpecified = false };
                    else
                        ret = new DateValue { value = Convert.ToDateTime(item), valueSpecified = true };
                    break;
                case "datetime":
                    // Exceptions from Convert.ToDateTime for text that is not a date are not
                    // caught here and reach the caller.
                    if (item is DateTime)
                        ret = new DateTimeValue { value = (DateTime)item, valueSpecified = true };
                    else if (item is DBNull || (item is string && string.IsNullOrEmpty((string)item)))
                        ret = new DateTimeValue { valueSpecified = false };
                    else
                        ret = new DateTimeValue { value = Convert.ToDateTime(item), valueSpecified = true };
                    break;
                case "time":
                    // A Time is sent to the server as a DateTime, with valueSpecified set to true.
                    if (item is Time)
                        ret = new TimeValue { value = ((Time) item).ToDateTime(), valueSpecified = true };
                    else if (item is DBNull || (item is string && string.IsNullOrEmpty((string)item)))
                        ret = new TimeValue { valueSpecified = false };
                    else
                        ret = new TimeValue { value = Convert.ToDateTime(item), valueSpecified = true };
                    break;
                default:
                    // Non-string items give a StringValue with a null value. For example, an int 5
                    // under an unknown type name is sent with no value.
                    ret = new StringValue { value = item as string };
                    break;
            }
            return ret;
        }
        #endregion

        #region Grid Behavior

        /// <summary>
        /// Every column of every band is set up as an input column.
        /// </summary>
        public static void SetupColumnBehavior(BandsCollection bands)
        {
            foreach (UltraGridBand band in bands)
            {
                foreach (UltraGridColumn column in band.Columns)
                    SetupColumnBehavior(column, true);
            }
        }

        public static void SetupColumnBehavior(UltraGridColumn col, bool input)
        {
            // An invalid entry keeps its text and the focus stays in the cell, rather than the
            // value being reverted.
            col.InvalidValueBehavior = InvalidValueBehavior.RetainValueAndFocus;

            switch (SimpleFieldType.GetNameFor(col.DataType))
            {
                case "boolean":
                    // New rows start as false, and the drop-down list offers only false and true.
                    col.DefaultCellValue = false;
                    col.Style = ColumnStyle.DropDownList;
                    var valueList = new ValueList();
                    valueList.ValueListItems.Add(false);
                    valueList.ValueListItems.Add(true);
                    col.ValueList = valueList;
                    break;
                case "date":
                    col.EditorComponent = dateEditor;
                    break;
                case "datetime":
                    col.EditorComponent = dateTimeEditor;
                    break;
                case "double":
                    // Columns that are not for input only get right alignment, with no default,
                    // range or mask.
                    if (input)
                    {
                        col.DefaultCellValue = 0;
                        col.MinValue = double.MinValue;
                        col.MaxValue = double.MaxValue;
                        // A signed mask with 16 integer and 6 fraction digits; the prompt
                        // character is a space so empty positions show blank.
                        col.MaskInput = "{double:-16.6}";
                        col.PromptChar = ' ';
                    }
                    col.CellAppearance.TextHAlign = HAlign.Right;
                    break;
                case "float":
                    if (input)
                    {
                        col.DefaultCellValue = 0;
                        col.MinValue = float.MinValue;
                        col.MaxValue = float.MaxValue;
                        // Float uses the same mask as double, but MinValue and MaxValue bound the
                        // entry to float's range.
                        col.MaskInput = "{double:-16.6}";
                        col.PromptChar = ' ';
                    }
                    col.CellAppearance.TextHAlign = HAlign.Right;
                    break;
                case "integer":
                    if (input)
                    {
                        col.DefaultCellValue = 0;
                        col.MinValue = int.MinValue;
                        col.MaxValue = int.MaxValue;
                        // Ten integer digits match int.MaxValue, 2147483647, which has 10 digits.
                        col.MaskInput = "{double:-10.0}";
                        col.PromptChar = ' ';
                    }
                    col.CellAppearance.TextHAlign = HAlign.Right;
                    break;
                case "long":
                    if (input)
                    {
                        col.DefaultCellValue = 0;
                        col.MinValue = long.MinValue;
                        col.MaxValue = long.MaxValue;
                        // Nineteen digits match long.MaxValue, 9223372036854775807, which has 19
                        // digits.
                        col.MaskInput = "{double:-19.0}";
                        col.PromptChar = ' ';
                    }
                    col.CellAppearance.TextHAlign = HAlign.Right;
                    break;
                case "bigdecimal":
                    // BigDecimal column setup, including the input flag, is left entirely to the
                    // factory.
                    bigDecimalEditorFactory.Configure(col, input);
                    break;
                case "time":
                    // Type names with no case, such as string, keep only the invalid-value
                    // behaviour set above.
                    col.EditorComponent = timeEditor;
                    break;
            }
        }

        #endregion
    }
}
