using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// Named values stored with a definition.
    /// </summary>
    [Serializable]
    public class DefinitionPropertyCollection : List<DefinitionProperty>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public DefinitionPropertyCollection()
        {
        }

        /// <summary>
        /// Returns the property with the name, or null.
        /// </summary>
        public DefinitionProperty Find(string name)
        {
            return Find(property => property != null && property.name == name);
        }
    }
}
