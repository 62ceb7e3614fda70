using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The jobs a query returned.
    /// </summary>
    [Serializable]
    public class JobResultCollection : List<JobResult>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public JobResultCollection()
        {
        }
    }
}
