using System.Collections.Generic;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    /// <summary>
    /// Provides a custom algorithm for EqualityComparer<IField>.Equals and .GetHashCode.
    /// This custom will return the Field as equal if its Updated of Removed/not found
    /// in the second comparand.
    /// </summary>
    internal class FieldChangedComparer : EqualityComparer<IField>
    {

        public override bool Equals(IField x, IField y)
        {
            //This is checked in Except, so no need to check
            // the two params for null.

            //Fields with different names shouldn't be equal
            if (x != null && y != null && x.Name != y.Name)
            {
                return false;
            }
            
            FieldChangeType fieldChangeType = FieldChangeTypeFactory.Create(x, y);

            return ((fieldChangeType & FieldChangeType.Removed) == FieldChangeType.Removed) ||
                   ((fieldChangeType & FieldChangeType.Updated) == FieldChangeType.Updated);
        }

        // If Equals() returns true for a pair of objects, GetHashCode()
        // must return the same value for these objects.
        public override int GetHashCode(IField obj)
        {
            // Hashes by name only, matching Equals, which never returns true for two non-null
            // fields with different names.
            if (obj != null && obj.Name != null)
            {
                return obj.Name.GetHashCode();
            }
            else
            {
                return string.Empty.GetHashCode();
            }

        }
    }
}
