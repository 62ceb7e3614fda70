using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A query for jobs or processes: filter expression, its variables, joins and sort order.
    /// </summary>
    [Serializable]
    public class WebServiceQuery
    {
        /// <summary>
        /// The filter expression.
        /// </summary>
        public string filter { get; set; }

        /// <summary>
        /// The joins the filter needs.
        /// </summary>
        public string join { get; set; }

        /// <summary>
        /// The filter's variables.
        /// </summary>
        public MapEntry[] variables { get; set; }

        /// <summary>
        /// The sort order.
        /// </summary>
        public ESDSortOrder[] ordering { get; set; }
    }
}
