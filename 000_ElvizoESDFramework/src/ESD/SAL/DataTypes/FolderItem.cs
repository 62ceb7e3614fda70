using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A flow filed in a folder of the server explorer.
    /// </summary>
    [Serializable]
    public class FolderItem : Folder
    {
        /// <summary>
        /// The flow's ID.
        /// </summary>
        [XmlAttribute]
        public string key { get; set; }

        /// <summary>
        /// The flow's kind (FolderItemType name).
        /// </summary>
        [XmlAttribute]
        public string type { get; set; }

        /// <summary>
        /// The kinds of flow a folder item stands for.
        /// </summary>
        public enum FolderItemType
        {
            DATAFLOW,
            PROCESSFLOW
        }
    }
}
