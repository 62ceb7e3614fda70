using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The ports of a stored stage.
    /// </summary>
    [Serializable]
    public class PortDefinitionCollection : List<PortDefinition>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public PortDefinitionCollection()
        {
        }

        /// <summary>
        /// Returns the first port made from the port specification with the name, or null.
        /// </summary>
        public PortDefinition Find(string portName)
        {
            return Find(port => port != null && port.portName == portName);
        }
    }
}
