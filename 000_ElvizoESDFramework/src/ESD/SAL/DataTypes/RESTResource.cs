using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A resource of a REST exposure.
    /// </summary>
    [Serializable]
    public class RESTResource
    {
        /// <summary>
        /// The HTTP method.
        /// </summary>
        [XmlAttribute]
        public httpMethod httpMethod { get; set; }

        /// <summary>
        /// The adapter that reads the request.
        /// </summary>
        [XmlAttribute]
        public string inputAdapter { get; set; }

        /// <summary>
        /// The adapter that writes the response ("XML", "JSON").
        /// </summary>
        [XmlAttribute]
        public string outputAdapter { get; set; }

        /// <summary>
        /// The path of the result.
        /// </summary>
        [XmlAttribute]
        public string qualifierPath { get; set; }
    }
}
