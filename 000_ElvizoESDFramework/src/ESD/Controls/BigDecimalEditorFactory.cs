using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// Sets up grid columns that hold <see cref="BigDecimal"/> values: right-aligned, edited as
    /// text and parsed back into a BigDecimal.
    /// </summary>
    public class BigDecimalEditorFactory
    {
        private readonly IEditorDataFilter dataFilter = new BigDecimalDataFilter();

        /// <summary>
        /// Sets up <paramref name="column"/>; in an input grid a new row starts at zero.
        /// </summary>
        public void Configure(UltraGridColumn column, bool input)
        {
            column.CellAppearance.TextHAlign = HAlign.Right;
            column.EditorDataFilter = dataFilter;
            if (input)
            {
                column.DefaultCellValue = new BigDecimal(0m);
            }
        }

        /// <summary>
        /// Turns the text typed in a cell into a BigDecimal and a BigDecimal into its text.
        /// </summary>
        private class BigDecimalDataFilter : IEditorDataFilter
        {
            public object Convert(EditorDataFilterConvertArgs conversionArgs)
            {
                switch (conversionArgs.Direction)
                {
                    case ConversionDirection.EditorToOwner:
                        var text = conversionArgs.Value as string;
                        if (text != null)
                        {
                            try
                            {
                                BigDecimal value = BigDecimal.Parse(text.Trim());
                                conversionArgs.Handled = true;
                                conversionArgs.IsValid = true;
                                return value;
                            }
                            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                            {
                                conversionArgs.Handled = true;
                                conversionArgs.IsValid = false;
                            }
                        }
                        break;
                    case ConversionDirection.OwnerToEditor:
                        if (conversionArgs.Value is BigDecimal)
                        {
                            conversionArgs.Handled = true;
                            conversionArgs.IsValid = true;
                            return conversionArgs.Value.ToString();
                        }
                        break;
                }
                return conversionArgs.Value;
            }
        }
    }
}
