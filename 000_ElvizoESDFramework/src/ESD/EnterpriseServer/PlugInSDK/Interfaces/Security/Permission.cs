using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security
{
    /// <summary>
    /// Describes the rights on one kind of server entity: which rights the entity type knows of
    /// (the Can* flags) and which of them are asked for (Read, Write, Create, Delete, Execute).
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// Gets or sets the group the entity type belongs to, e.g. "Platform".
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets the entity type's display name, e.g. "Job Status".
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the entity type name the access control service knows the permission by: the group
        /// and the display name without blanks, joined by a dot ("Platform.JobStatus").
        /// </summary>
        public string Name
        {
            get
            {
                string displayName = (DisplayName ?? string.Empty).Replace(" ", string.Empty);
                return string.IsNullOrEmpty(Group) ? displayName : Group + "." + displayName;
            }
        }

        /// <summary>Gets or sets whether the entity type has a read right.</summary>
        public bool CanRead { get; set; }

        /// <summary>Gets or sets whether the entity type has a write right.</summary>
        public bool CanWrite { get; set; }

        /// <summary>Gets or sets whether the entity type has a create right.</summary>
        public bool CanCreate { get; set; }

        /// <summary>Gets or sets whether the entity type has a delete right.</summary>
        public bool CanDelete { get; set; }

        /// <summary>Gets or sets whether the entity type has an execute right.</summary>
        public bool CanExecute { get; set; }

        /// <summary>Gets or sets whether read is asked for.</summary>
        public bool Read { get; set; }

        /// <summary>Gets or sets whether write is asked for.</summary>
        public bool Write { get; set; }

        /// <summary>Gets or sets whether create is asked for.</summary>
        public bool Create { get; set; }

        /// <summary>Gets or sets whether delete is asked for.</summary>
        public bool Delete { get; set; }

        /// <summary>Gets or sets whether execute is asked for.</summary>
        public bool Execute { get; set; }

        /// <summary>
        /// Returns the asked-for rights that the entity type has, as a mask of
        /// <see cref="Permissions"/> values (read 1, write 2, create 4, delete 8, execute 16).
        /// </summary>
        public int GetPermissionMask()
        {
            int mask = Permissions.None;

            if (Read && CanRead)
            {
                mask |= Permissions.Read;
            }
            if (Write && CanWrite)
            {
                mask |= Permissions.Write;
            }
            if (Create && CanCreate)
            {
                mask |= Permissions.Create;
            }
            if (Delete && CanDelete)
            {
                mask |= Permissions.Delete;
            }
            if (Execute && CanExecute)
            {
                mask |= Permissions.Execute;
            }

            return mask;
        }
    }
}
