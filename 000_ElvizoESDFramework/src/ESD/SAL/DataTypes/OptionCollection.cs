using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The options a stage offers.
    /// </summary>
    [Serializable]
    public class OptionCollection : List<Option>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public OptionCollection()
        {
        }
    }
}
