using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The permissions on a dataflow entity (flags).
    /// </summary>
    [Flags]
    public enum DataflowEntityPermissions
    {
        Browse = 1
    }
}
