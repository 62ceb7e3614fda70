/*
 * Infragistics editor data filter that lets a DateTime-based editor show and edit cells whose
 * values are stored as the Date type. Values leaving the editor are wrapped as Date, and Date
 * values coming from the owner are turned back into DateTime.
 */
using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Infragistics.Win;

namespace Elvizo.ESD.Dataflows.Fields.DataFilters
{
    public class DateTimeToDateConverter : IEditorDataFilter
    {
        #region IEditorDataFilter Members
        object IEditorDataFilter.Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            ConversionDirection direction = conversionArgs.Direction;
            switch (direction)
            {
                // System.DateTime -> DateOnly
                case ConversionDirection.EditorToOwner:
                    if (conversionArgs.Value is DateTime)
                    {
                        DateTime dt = (DateTime)conversionArgs.Value;
                        Date value = new Date(dt);
                        // Marking the value handled and valid tells the editor this filter did the
                        // conversion.
                        conversionArgs.Handled = true;
                        conversionArgs.IsValid = true;
                        return value;
                    }
                    break;
                case ConversionDirection.OwnerToEditor:
                    // DateOnly -> System.DateTime
                    if (conversionArgs.Value is Date)
                    {
                        DateTime dt = ((Date)conversionArgs.Value).ToDateTime();
                        conversionArgs.Handled = true;
                        conversionArgs.IsValid = true;
                        return dt;
                    }
                    break;
            }
            // Any other direction or value type, including null, passes through untouched and the
            // args flags are left as they were.
            return conversionArgs.Value;
        }
        #endregion
    }
}
