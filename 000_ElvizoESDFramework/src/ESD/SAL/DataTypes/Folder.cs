using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A folder of the server explorer, holding sub-folders and flow items.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(FolderItem))]
    public class Folder
    {
        /// <summary>
        /// The folder's ID.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// The folder's name.
        /// </summary>
        [XmlAttribute]
        public string label { get; set; }

        /// <summary>
        /// Whether the folder can be renamed.
        /// </summary>
        [XmlAttribute]
        public bool editable { get; set; }

        /// <summary>
        /// Whether the folder can be deleted.
        /// </summary>
        [XmlAttribute]
        public bool deleteable { get; set; }

        /// <summary>
        /// The sub-folders and flow items.
        /// </summary>
        public FolderCollection items { get; set; }
    }
}
