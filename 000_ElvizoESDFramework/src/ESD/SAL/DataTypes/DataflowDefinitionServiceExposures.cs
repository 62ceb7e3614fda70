using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// How a service dataflow is exposed.
    /// </summary>
    [Serializable]
    public class DataflowDefinitionServiceExposures
    {
        /// <summary>
        /// The exposures.
        /// </summary>
        [XmlElement("soap", typeof(SOAPServiceExposure)), XmlElement("rest", typeof(RESTServiceExposure))]
        public ServiceExposure[] Items { get; set; }
    }
}
