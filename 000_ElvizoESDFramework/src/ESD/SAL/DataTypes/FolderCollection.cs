using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The sub-folders and flow items of a folder, or the root folders.
    /// </summary>
    [Serializable]
    public class FolderCollection : List<Folder>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public FolderCollection()
        {
        }
    }
}
