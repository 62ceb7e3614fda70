using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A local file that a job or process needs.
    /// </summary>
    [Serializable]
    public class FileResource
    {
    }
}
