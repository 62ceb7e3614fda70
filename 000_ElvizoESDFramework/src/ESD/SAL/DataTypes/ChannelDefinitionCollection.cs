using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The channels of a stored dataflow.
    /// </summary>
    [Serializable]
    public class ChannelDefinitionCollection : List<ChannelDefinition>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public ChannelDefinitionCollection()
        {
        }
    }
}
