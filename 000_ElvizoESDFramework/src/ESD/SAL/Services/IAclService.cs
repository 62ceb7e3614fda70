namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's access control.
    /// </summary>
    public interface IAclService
    {
        /// <summary>
        /// Whether the current user holds the permission (bit mask) on the entity.
        /// </summary>
        bool HasPermission(string entityId, string entityType, int permission);
    }
}
