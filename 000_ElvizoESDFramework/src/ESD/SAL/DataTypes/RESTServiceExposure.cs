using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// Exposure of a service dataflow as a REST service.
    /// </summary>
    [Serializable]
    public class RESTServiceExposure : ServiceExposure
    {
        /// <summary>
        /// The path under which the resources are served.
        /// </summary>
        [XmlAttribute]
        public string basePath { get; set; }

        /// <summary>
        /// The resources.
        /// </summary>
        public RESTResource[] resources { get; set; }
    }
}
