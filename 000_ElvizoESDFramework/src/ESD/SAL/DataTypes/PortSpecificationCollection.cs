using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The ports of a kind of stage.
    /// </summary>
    [Serializable]
    public class PortSpecificationCollection : List<PortSpecification>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public PortSpecificationCollection()
        {
        }
    }
}
