using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The dataflows the server lists.
    /// </summary>
    [Serializable]
    public class DataflowDescriptorCollection : List<DataflowDescriptor>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public DataflowDescriptorCollection()
        {
        }

        /// <summary>
        /// Whether a dataflow with the ID is in the list.
        /// </summary>
        public bool ContainsID(string id)
        {
            return Exists(descriptor => descriptor.ID == id);
        }
    }
}
