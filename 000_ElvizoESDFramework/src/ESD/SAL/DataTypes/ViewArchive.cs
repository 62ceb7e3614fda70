using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// An archive holding the option views of stages.
    /// </summary>
    [Serializable]
    public class ViewArchive
    {
    }
}
