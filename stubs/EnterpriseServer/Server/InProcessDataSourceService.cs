// Stands in for the enterprise server's data source service: the data source connections of ServerData.xml.
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The data source connections of the in-process server.
    /// </summary>
    public class InProcessDataSourceService : DataSourceService
    {
        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessDataSourceService(ServerState state)
        {
            this.state = state;
        }

        public override List<string> GetConnectionNames()
        {
            return (state.Data.dataSources ?? new string[0]).ToList();
        }
    }
}
