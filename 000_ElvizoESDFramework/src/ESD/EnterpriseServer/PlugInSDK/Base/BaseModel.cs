using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;
using Elvizo.ESD.SAL;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// Base of plug-in models: the context the plug-in runs in, the permission its data needs,
    /// and permission checks against the server's access control.
    /// </summary>
    public abstract class BaseModel : IPlugInModel
    {
        /// <summary>
        /// Gets or sets the context the plug-in runs in.
        /// </summary>
        public IPlugInContext Context { get; set; }

        /// <summary>
        /// Gets or sets the permission that guards the model's data; null when none does.
        /// </summary>
        public Permission Permission { get; protected set; }

        /// <summary>
        /// Returns a copy of the model.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Returns whether the user holds the model's permission; true when the model has none.
        /// </summary>
        public virtual bool HasPermission()
        {
            return Permission == null || HasPermission(Permission.Name, Permission.Name, Permission.GetPermissionMask());
        }

        /// <summary>
        /// Returns whether the user may delete the entity of the given id under the model's
        /// permission; false when the model has no permission.
        /// </summary>
        public virtual bool HasDeletePermission(string id)
        {
            return Permission != null && HasPermission(id, Permission.Name, Permissions.Delete);
        }

        /// <summary>
        /// Sets up what the model needs before use; models that fetch services do it here.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Asks the server's access control whether the user holds the rights of the mask on an
        /// entity.
        /// </summary>
        /// <param name="id">The entity's id.</param>
        /// <param name="type">The entity type, a <see cref="Interfaces.Security.Permission.Name"/>.</param>
        /// <param name="permission">Mask of <see cref="Permissions"/> values.</param>
        protected bool HasPermission(string id, string type, int permission)
        {
            return ServiceFacade.Instance.AclService.HasPermission(id, type, permission);
        }
    }
}
