using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// What changed about a field. Values combine as flags; a change of the field's type or of its
    /// logical type also carries the Updated flag.
    /// </summary>
    [Flags]
    public enum FieldChangeType
    {

        /// <summary>The field was added.</summary>
        Added = 1,

        /// <summary>The field was removed.</summary>
        Removed = 2,

        /// <summary>The field still exists but changed.</summary>
        Updated = 4,

        /// <summary>The CLR type of the field's values changed.</summary>
        Type = Updated | 8,

        /// <summary>The named (logical) data type of the field changed.</summary>
        LogicalType = Updated | 16,

        /// <summary>The set of fields reaching a port changed as a whole, e.g. a new link.</summary>
        Structure = 32
    }

    /// <summary>
    /// Tests of a <see cref="FieldChangeType"/> value.
    /// </summary>
    public static class FieldChangeTypeExtensions
    {
        /// <summary>
        /// True when the change includes an added field.
        /// </summary>
        public static bool IsAdd(this FieldChangeType changeType)
        {
            return (changeType & FieldChangeType.Added) == FieldChangeType.Added;
        }

        /// <summary>
        /// True when the change includes a removed field.
        /// </summary>
        public static bool IsDelete(this FieldChangeType changeType)
        {
            return (changeType & FieldChangeType.Removed) == FieldChangeType.Removed;
        }

        /// <summary>
        /// True when the field's type or logical type changed.
        /// </summary>
        public static bool IsFieldTypeChange(this FieldChangeType changeType)
        {
            const FieldChangeType typeBits = (FieldChangeType.Type | FieldChangeType.LogicalType) & ~FieldChangeType.Updated;
            return (changeType & typeBits) != 0;
        }
    }
}
