using System.Collections.Generic;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The data source connections the server knows, which reports can read instead of a stage's
    /// tablespace.
    /// </summary>
    public abstract class DataSourceService
    {
        /// <summary>
        /// The names of the connections.
        /// </summary>
        public abstract List<string> GetConnectionNames();
    }
}
