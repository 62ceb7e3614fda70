using System;
using System.Xml.Serialization;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// A locale the server supports for type conversion.
    /// </summary>
    [Serializable]
    public class LocaleDescriptor
    {
        /// <summary>
        /// The locale.
        /// </summary>
        public Locale Locale { get; set; }

        /// <summary>
        /// The locale's name as shown.
        /// </summary>
        [XmlAttribute]
        public string DisplayName { get; set; }
    }
}
