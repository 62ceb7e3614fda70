using System;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.DataTypes.Versioning;

namespace Elvizo.ESD.Dataflows.Events.Versioning
{
    /// <summary>
    /// Represents the event when a request is made to add a version to a flow.
    /// </summary>
    public class AddVersionEvent : AbstractEvent
    {
        /// <summary>
        /// Gets the <see cref="IFlowDefinition"/> to version.
        /// </summary>
        public IFlowDefinition FlowDefinition { get; private set; }

        /// <summary>
        /// Gets the comment to use for the version.
        /// </summary>
        public String Comment { get; private set; }

        /// <summary>
        /// Gets or sets the new version.
        /// </summary>
        public VersionHistory Version { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddVersionEvent"/> class.
        /// </summary>
        /// <param name="flowDefinition">The flow to version.</param>
        /// <param name="comment">The comment to use for the version.</param>
        public AddVersionEvent(IFlowDefinition flowDefinition, String comment = null)
        {
            // No null check here; a handler receives whatever flow definition was passed.
            this.FlowDefinition = flowDefinition;
            // Comment defaults to null when the caller supplies none.
            this.Comment = comment;
        }
    }
}
