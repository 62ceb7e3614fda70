using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support
{
    /// <summary>
    /// A view state that its owner sets; each change is announced to the views.
    /// </summary>
    public class ViewStateImpl : IViewState
    {
        private bool isReadOnly;
        private bool isActive;

        /// <summary>
        /// Creates a view state.
        /// </summary>
        /// <param name="isReadOnly">Whether the view may only be looked at.</param>
        /// <param name="isActive">Whether the view is the one in use.</param>
        public ViewStateImpl(bool isReadOnly, bool isActive)
        {
            this.isReadOnly = isReadOnly;
            this.isActive = isActive;
        }

        /// <inheritdoc />
        public event EventHandler ReadOnlyChanged;

        /// <inheritdoc />
        public event EventHandler ActiveChanged;

        /// <summary>
        /// Gets or sets whether the view may only be looked at; a change raises ReadOnlyChanged.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                if (isReadOnly != value)
                {
                    isReadOnly = value;
                    ReadOnlyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the view is the one in use; a change raises ActiveChanged.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    ActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
