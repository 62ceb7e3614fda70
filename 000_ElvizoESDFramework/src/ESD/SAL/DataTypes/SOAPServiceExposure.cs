using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// Exposure of a service dataflow as a SOAP web service.
    /// </summary>
    [Serializable]
    public class SOAPServiceExposure : ServiceExposure
    {
    }
}
