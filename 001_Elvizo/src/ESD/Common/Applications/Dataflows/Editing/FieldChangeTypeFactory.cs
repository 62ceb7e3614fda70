/*
 * Works out which kinds of difference separate two versions of a field and returns them as
 * combined flags: Added or Removed when only one side exists, otherwise Type and LogicalType when
 * those properties differ.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    class FieldChangeTypeFactory
    {
        public static FieldChangeType Create(IField x, IField y)
        {
            // Starts from the type's default value, which is what comes back when nothing below
            // applies.
            var changeType = new FieldChangeType();

            if (x == null && y != null)
            {
                changeType |= FieldChangeType.Added;
            }
            else if (x != null && y == null)
            {
                changeType |= FieldChangeType.Removed;
            }
            else if (x != y)
            {
                if (x.Type != y.Type)
                {
                    changeType |= FieldChangeType.Type;
                }

                // LogicalType is set when FieldType exists on one side only, or when both exist
                // with different names.
                if (x.FieldType == null && y.FieldType != null ||
                    x.FieldType != null && y.FieldType == null ||
                    x.FieldType != null && y.FieldType != null && x.FieldType.Name != y.FieldType.Name)
                {
                    changeType |= FieldChangeType.LogicalType;
                }
            }

            return changeType;
        }
    }
}
