using System;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Properties
{
    /// <summary>
    /// The header values of an open flow shown in its properties: who made and changed it and when,
    /// and its version where the flow kind has one.
    /// </summary>
    public interface IFlowProperties
    {
        bool IsVersionAvailable { get; }

        /// <summary>
        /// The version; an edit is kept until <see cref="UpdateValues"/> writes it to the flow.
        /// </summary>
        string Version { get; set; }

        string CreatedBy { get; }

        DateTime CreatedDate { get; }

        string LastModifiedBy { get; }

        DateTime LastModifiedDate { get; }

        /// <summary>
        /// Writes the edited values back to the flow.
        /// </summary>
        void UpdateValues();
    }
}
