using Elvizo.ESD.WebServiceProxies.TypeManagerService;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's field types.
    /// </summary>
    public interface ITypeManagerService
    {
        /// <summary>
        /// The field types the server supports.
        /// </summary>
        typeDescriptor[] ListTypes();

        /// <summary>
        /// Whether values of the one type convert to the other.
        /// </summary>
        bool CanConvert(string fromType, string toType);
    }
}
