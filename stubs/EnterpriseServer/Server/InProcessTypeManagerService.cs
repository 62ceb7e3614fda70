// Stands in for the enterprise server's type manager: the field types of ServerData.xml and which of them convert to which.
using System;
using System.Linq;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESD.WebServiceProxies.TypeManagerService;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The field types of the in-process server.
    /// </summary>
    public class InProcessTypeManagerService : ITypeManagerService
    {
        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessTypeManagerService(ServerState state)
        {
            this.state = state;
        }

        public typeDescriptor[] ListTypes()
        {
            return (state.Data.types ?? new ServerFieldType[0]).Select(type => new typeDescriptor
            {
                name = type.name,
                childDescriptors = type.children == null || type.children.Length == 0
                    ? null : type.children.Select(child => new typeDescriptor { name = child }).ToArray()
            }).ToArray();
        }

        /// <summary>
        /// Whether the from type lists the to type among those its values convert to; a type
        /// always converts to itself.
        /// </summary>
        public bool CanConvert(string fromType, string toType)
        {
            if (string.Equals(fromType, toType, StringComparison.Ordinal))
            {
                return true;
            }
            ServerFieldType type = (state.Data.types ?? new ServerFieldType[0]).FirstOrDefault(candidate => candidate.name == fromType);
            return type != null && type.convertsTo != null
                && type.convertsTo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Contains(toType);
        }
    }
}
