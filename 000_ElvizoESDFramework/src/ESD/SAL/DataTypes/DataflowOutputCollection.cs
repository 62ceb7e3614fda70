using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The Output built-ins of a stored dataflow.
    /// </summary>
    [Serializable]
    public class DataflowOutputCollection : List<DataflowOutput>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public DataflowOutputCollection()
        {
        }
    }
}
