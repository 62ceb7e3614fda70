using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// The state a plug-in view is shown in: read-only or editable, active or not. Views hear of
    /// changes through the events, with the view state as sender.
    /// </summary>
    public interface IViewState
    {
        /// <summary>
        /// Gets a value indicating whether the view may only be looked at.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets a value indicating whether the view is the one in use.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Raised after <see cref="IsReadOnly"/> changed.
        /// </summary>
        event EventHandler ReadOnlyChanged;

        /// <summary>
        /// Raised after <see cref="IsActive"/> changed.
        /// </summary>
        event EventHandler ActiveChanged;
    }
}
