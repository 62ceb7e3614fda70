using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The stage descriptors the server offers.
    /// </summary>
    [Serializable]
    public class StageDescriptorCollection : List<StageDescriptor>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public StageDescriptorCollection()
        {
        }

        /// <summary>
        /// Returns the descriptor with the name, or null.
        /// </summary>
        public StageDescriptor FindByName(string name)
        {
            return Find(descriptor => descriptor.name == name);
        }
    }
}
