using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The parts of an archived report's file name (flags of ReportConfiguration.archiveOutputFilenameTemplateBitmask).
    /// </summary>
    [Flags]
    public enum NamingTemplate
    {
        STAGE = 1,
        SOURCE = 2,
        DATE = 4
    }
}
