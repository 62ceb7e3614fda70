using System;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.SAL.DataTypes.Versioning;
using Infragistics.Win.UltraWinDock;

namespace Elvizo.ESD.Dataflows.Events.Versioning
{
    /// <summary>
    /// Represents an event which toggles the exposed state of a <see cref="VersionHistory"/>.
    /// </summary>
    public class VersionExposeToggleEvent : AbstractEvent
    {
        /// <summary>
        /// Gets the <see cref="VersionHistory"/> to toggle.
        /// </summary>
        public VersionHistory Version { get; private set; }

        /// <summary>
        /// Gets or sets the new <see cref="VersionHistory"/> exposure state.
        /// </summary>
        public bool? Exposed { get; set; }

        /// <summary>
        /// Gets or sets whether to display an error message on validation failure.
        /// </summary>
        public bool ShowError { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="DockablePaneBase"/> to use when displaying a validation failure error message.
        /// </summary>
        public DockablePaneBase ValidateControlPane { get; set; }

        /// <summary>
        /// The parameterless form shows errors by default, leaving Version unset for the handler or
        /// caller to fill in.
        /// </summary>
        public VersionExposeToggleEvent()
        {
            this.ShowError = true;
        }

        /// <summary>
        /// Callers pass showError false to toggle exposure without an error message on validation
        /// failure.
        /// </summary>
        public VersionExposeToggleEvent(VersionHistory version, bool showError)
        {
            this.Version = version;
            this.ShowError = showError;
        }
    }
}
