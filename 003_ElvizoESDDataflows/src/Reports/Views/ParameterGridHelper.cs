/*
 * Builds a three-column grid of name, value and use-default flag from a report model's parameters,
 * and writes the user's edits back to those parameters. The value cell of each row is styled by
 * the parameter's type. That type comes from matching the row name to a template parameter and
 * mapping its class name through parameterValueType. Checking the default flag clears and disables
 * the value cell. Unchecking it enables the cell again. InitializeParameterGrid must run before
 * InitializeRow or SaveParameterGrid, because those read reportModel, which is only set there.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;
using Elvizo.ESD.Controls;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.SAL.DataTypes;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using Resources = Elvizo.ESD.Dataflows.Properties.Resources;

namespace Elvizo.ESD.Dataflows.Reports.Views
{
    public class ParameterGridHelper
    {
        private const string BOOLEAN_OPTIONS = "BooleanOptions";
        private const string BOOLEAN_TYPE = "bool";
        private const string DATETIME_TYPE = "DateTime";
        private const string LONG_TYPE = "long";
        private const string SHORT_TYPE = "short";
        private const string INT_TYPE = "int";
        private const string DOUBLE_TYPE = "double";
        private const string FLOAT_TYPE = "float";
        private const string DECIMAL_TYPE = "decimal";
        private const string STRING_TYPE = "string";

        private Grid parameterGrid;
        private ReportModel reportModel;                
        /// <summary>
        /// Maps template class names to the type keys that InitializeRow switches on.
        /// </summary>
        private HybridDictionary parameterValueType = new HybridDictionary();

        public ParameterGridHelper(Grid grid)
        {
            parameterGrid = grid;
            // The map and the BooleanOptions value list are set up once per helper, before any
            // model is bound.
            InitializeParameterValueType();
            InitializeValueLists();
        }

        public void InitializeParameterGrid(ReportModel model)
        {
            reportModel = model;

            DataTable parameterTable = new DataTable();
            parameterTable.Columns.Add(Resources.ColumnTitleName, typeof(string));
            // The value column is typed object so values of any parameter type fit in one column.
            parameterTable.Columns.Add(Resources.ColumnTitleValue, typeof(object));
            parameterTable.Columns.Add(Resources.ColumnTitleUserDefault, typeof(bool));

            foreach ( DefinitionProperty parameter in reportModel.Parameters )
            {
                // A parameter with no stored value starts with its default box checked. For
                // example, a value of "10" gives false and a null gives true.
                bool userDefault = true;
                if (parameter.value != null)
                {
                    userDefault = false;
                }
                parameterTable.Rows.Add(new object[] { parameter.name, parameter.value, userDefault });
            }

            parameterGrid.DataSource = parameterTable;
        }

        /// <summary>
        /// Rows are matched to model parameters by exact name. A checked default resets the
        /// parameter to null. Otherwise the parameter takes the cell's display text, not its typed
        /// value, but only when the cell's Value is not the same as its OriginalValue.
        /// </summary>
        public void SaveParameterGrid()
        {
            foreach( DefinitionProperty parameter in reportModel.Parameters )
            {
                foreach (UltraGridRow reportRow in parameterGrid.Rows)
	            {
                    if ( parameter.name.CompareTo(reportRow.Cells[Resources.ColumnTitleName].Text) == 0 )
                    {
                        if ((bool)reportRow.Cells[Resources.ColumnTitleUserDefault].Value)
                        {
                            parameter.value = null;
                        }
                        else
                        {
                            if (reportRow.Cells[Resources.ColumnTitleValue].Value != reportRow.Cells[Resources.ColumnTitleValue].OriginalValue)
                            {
                                parameter.value = reportRow.Cells[Resources.ColumnTitleValue].Text;
                            }
                        }
                        // Only the first row with a matching name is used. A parameter with no
                        // matching row keeps its current value.
                        break;
                    }
                }
            }
        }

        public void InitializeLayout(UltraGridBand band)
        {
            InitializeColumnLayouts(band);
        }

        public void InitializeRow(UltraGridRow row)
        {
            // The row's name decides the editor. A name with no template match is treated as a
            // string and gets no special style.
            switch (GetParamterType(row.Cells[Resources.ColumnTitleName].Value as string))
            {
                case DATETIME_TYPE:
                    row.Cells[Resources.ColumnTitleValue].Style = ColumnStyle.DropDownCalendar;
                    break;
                case BOOLEAN_TYPE:
                    row.Cells[Resources.ColumnTitleValue].Style = ColumnStyle.DropDownList;
                    // The True/False list registered by InitializeValueLists limits boolean cells
                    // to those two choices.
                    row.Cells[Resources.ColumnTitleValue].ValueList = parameterGrid.DisplayLayout.ValueLists[BOOLEAN_OPTIONS];
                    break;
                case LONG_TYPE:
                case SHORT_TYPE:
                case INT_TYPE:
                case DOUBLE_TYPE:
                case FLOAT_TYPE:
                case DECIMAL_TYPE:
                    // Format is set on the column, so it applies to the whole value column, not
                    // just this row.
                    row.Cells[Resources.ColumnTitleValue].Column.Format = "g";
                    break;
            }

            // This keeps a freshly bound row in line with the disabling that ChangeCell does on a
            // later check.
            if ((bool)row.Cells[Resources.ColumnTitleUserDefault].Value)
            {
                row.Cells[Resources.ColumnTitleValue].Activation = Activation.Disabled;
            }
        }

        /// <summary>
        /// Only edits to the default column act here. The check is a case-insensitive text compare
        /// with "true". Checking blanks the value to DBNull and locks the cell. Unchecking only
        /// unlocks it and does not bring back the earlier value.
        /// </summary>
        public void ChangeCell(UltraGridCell cell)
        {
            if (cell.Column.Key.CompareTo(Resources.ColumnTitleUserDefault) == 0)
            {
                UltraGridRow row = cell.Row;

                Activation activation = Activation.AllowEdit;

                if (cell.Text.ToLower().CompareTo("true") == 0)
                {
                    activation = Activation.Disabled;
                    row.Cells[Resources.ColumnTitleValue].Value = System.DBNull.Value;
                }

                row.Cells[Resources.ColumnTitleValue].Activation = activation;
            }
        }

        public void CheckAllUseDefaults()
        {
            foreach (UltraGridRow reportRow in parameterGrid.Rows)
            {
                // The flag, lock and blank value are set together so that each row matches what
                // ChangeCell would produce.
                reportRow.Cells[Resources.ColumnTitleUserDefault].Value = true;
                reportRow.Cells[Resources.ColumnTitleValue].Activation = Activation.Disabled;
                reportRow.Cells[Resources.ColumnTitleValue].Value = System.DBNull.Value;
            }
        }

        /// <summary>
        /// Values already cleared to DBNull stay blank. Only the flag and editability change.
        /// </summary>
        public void UncheckAllUseDefaults()
        {
            foreach (UltraGridRow reportRow in parameterGrid.Rows)
            {
                reportRow.Cells[Resources.ColumnTitleUserDefault].Value = false;
                reportRow.Cells[Resources.ColumnTitleValue].Activation = Activation.AllowEdit;
            }
        }

        private void InitializeValueLists()
        {
            // The list is created under its key, then filled with exactly two entries.
            parameterGrid.DisplayLayout.ValueLists.Add(BOOLEAN_OPTIONS);
            parameterGrid.DisplayLayout.ValueLists[BOOLEAN_OPTIONS].ValueListItems.Clear();
            parameterGrid.DisplayLayout.ValueLists[BOOLEAN_OPTIONS].ValueListItems.Add("True");
            parameterGrid.DisplayLayout.ValueLists[BOOLEAN_OPTIONS].ValueListItems.Add("False");
        }

        private void InitializeParameterValueType()
        {
            // Keys are Java class names and values are the type constants. An unknown class name
            // is absent and yields null on lookup.
            parameterValueType.Add("java.lang.String", STRING_TYPE);
            parameterValueType.Add("java.lang.Boolean", BOOLEAN_TYPE);
            parameterValueType.Add("java.util.Date", DATETIME_TYPE);
            parameterValueType.Add("java.lang.Long", LONG_TYPE);
            parameterValueType.Add("java.lang.Short", SHORT_TYPE);
            parameterValueType.Add("java.lang.Integer", INT_TYPE);
            parameterValueType.Add("java.lang.Double", DOUBLE_TYPE);
            parameterValueType.Add("java.lang.Float", FLOAT_TYPE);
            parameterValueType.Add("java.math.BigDecimal", DECIMAL_TYPE);
        }

        private void InitializeColumnLayouts(UltraGridBand tBand)
        {
            InitializeColumnParameterName(tBand.Columns[Resources.ColumnTitleName]);
            InitializeColumnParameterValue(tBand.Columns[Resources.ColumnTitleValue]);
            InitializeColumnParameterDefault(tBand.Columns[Resources.ColumnTitleUserDefault]);
        }

        private void InitializeColumnParameterName(UltraGridColumn theColumn)
        {
            theColumn.Width = 100;
            // Names are read-only because SaveParameterGrid finds each parameter by its row name.
            theColumn.CellActivation = Activation.NoEdit;
        }

        private void InitializeColumnParameterValue(UltraGridColumn theColumn)
        {
            theColumn.Width = 100;
        }

        private void InitializeColumnParameterDefault(UltraGridColumn theColumn)
        {
            // The checkbox style lets the bool flag be toggled directly in the grid.
            theColumn.Header.Caption = Resources.UserDefaultCaption;
            theColumn.Style = ColumnStyle.CheckBox;
        }

        /// <summary>
        /// Returns STRING_TYPE when no template parameter has this name. When a template matches
        /// but its class name is not in the map, the HybridDictionary indexer gives null, so
        /// InitializeRow applies no type-specific style.
        /// </summary>
        private string GetParamterType(string name)
        {
            string type = STRING_TYPE;

            foreach (ReportTemplateParameter param in reportModel.TemplateParameters)
	        {
                // The first template parameter with an equal name wins, and the loop stops there.
                if (param.name.CompareTo(name) == 0)
                {
                    type = parameterValueType[param.valueClassname] as string;
                    break;
                }
	        }

            return type;
        }
    }
}
