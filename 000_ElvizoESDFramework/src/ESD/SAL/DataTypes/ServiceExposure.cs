using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One way a service dataflow is exposed.
    /// </summary>
    [Serializable]
    public abstract class ServiceExposure
    {
    }
}
