/*
 * Infragistics editor data filter that lets a DateTime-based editor work with cells stored as the
 * Time type. The editor's DateTime becomes a Time on the way to the owner, and a Time becomes a
 * DateTime on the way to the editor.
 */
using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Infragistics.Win;

namespace Elvizo.ESD.Dataflows.Fields.DataFilters
{
    public class DateTimeToTimeConverter : IEditorDataFilter
    {
        #region IEditorDataFilter Members
        object IEditorDataFilter.Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            ConversionDirection direction = conversionArgs.Direction;
            switch (direction)
            {
                // System.DateTime -> Time
                case ConversionDirection.EditorToOwner:
                    if (conversionArgs.Value is DateTime)
                    {
                        DateTime dt = (DateTime)conversionArgs.Value;
                        Time value = new Time(dt);
                        // Setting Handled and IsValid reports that this filter converted the
                        // value.
                        conversionArgs.Handled = true;
                        conversionArgs.IsValid = true;
                        return value;
                    }
                    break;
                case ConversionDirection.OwnerToEditor:
                    // Time -> System.DateTime
                    if (conversionArgs.Value is Time)
                    {
                        DateTime dt = ((Time)conversionArgs.Value).ToDateTime();
                        conversionArgs.Handled = true;
                        conversionArgs.IsValid = true;
                        return dt;
                    }
                    break;
            }
            // Unmatched directions and non-matching value types, including null, are returned
            // unchanged with the flags untouched.
            return conversionArgs.Value;
        }
        #endregion
    }
}
