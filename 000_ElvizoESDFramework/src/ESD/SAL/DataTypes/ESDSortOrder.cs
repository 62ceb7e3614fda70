using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One key a server query sorts its results by: a field and its direction. Its members are
    /// named as the server writes them.
    /// </summary>
    [Serializable]
    public class ESDSortOrder
    {
        /// <summary>
        /// The name of the field to sort by.
        /// </summary>
        public string field { get; set; }

        /// <summary>
        /// True to sort from low to high.
        /// </summary>
        public bool ascending { get; set; }
    }
}
