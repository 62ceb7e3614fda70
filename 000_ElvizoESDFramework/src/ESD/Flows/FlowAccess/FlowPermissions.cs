using System;

namespace Elvizo.ESD.Flows.FlowAccess
{
    /// <summary>
    /// What may be done with an open flow. <see cref="Write"/> has the value of the server's write
    /// permission, so it can be passed to the access-control service as it is.
    /// </summary>
    [Flags]
    public enum FlowPermissions
    {
        None = 0,

        /// <summary>
        /// The flow may be changed (and its changes mark it dirty); the server's write permission.
        /// </summary>
        Write = 2,

        /// <summary>
        /// Objects may be added, pasted and removed through the editor's menus.
        /// </summary>
        Edit = 1 << 4,

        /// <summary>
        /// The settings of the flow's nodes may be changed.
        /// </summary>
        Modify = 1 << 5,

        /// <summary>
        /// Referenced subflows may be opened for editing from this flow.
        /// </summary>
        Modifier = 1 << 6,

        /// <summary>
        /// The canvas changes made by the user are recorded.
        /// </summary>
        Compose = 1 << 7,

        /// <summary>
        /// The canvas may be changed.
        /// </summary>
        UpdateFlow = 1 << 8
    }
}
