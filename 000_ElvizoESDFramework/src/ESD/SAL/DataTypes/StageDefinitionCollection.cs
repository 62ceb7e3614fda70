using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The stages of a stored dataflow.
    /// </summary>
    [Serializable]
    public class StageDefinitionCollection : List<StageDefinition>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public StageDefinitionCollection()
        {
        }
    }
}
