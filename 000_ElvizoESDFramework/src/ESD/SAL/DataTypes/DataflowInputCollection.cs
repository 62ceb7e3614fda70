using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The Input built-ins of a stored dataflow.
    /// </summary>
    [Serializable]
    public class DataflowInputCollection : List<DataflowInput>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public DataflowInputCollection()
        {
        }
    }
}
