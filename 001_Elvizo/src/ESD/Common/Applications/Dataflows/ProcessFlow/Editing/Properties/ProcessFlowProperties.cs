/*
 * Supplies the flow header properties of a process flow by reading them from its
 * ProcessFlowMetadata, which the constructor requires to be non-null. The creator, creation date,
 * last modifier and last-modified date are passed straight through from the metadata. Versioning
 * is reported as unavailable.
 */
using System;

using Elvizo.ESD.ProcessFlows;

using Elvizo.ESD.Common.Applications.Editing.Flows.Properties;

namespace Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Editing.Properties
{
    public class ProcessFlowProperties
        : IFlowProperties
    {

        #region Constructors

        public ProcessFlowProperties(ProcessFlowMetadata processFlowMetadata)
        {
            if (processFlowMetadata == null)
            {
                throw new ArgumentNullException("processFlowMetadata");
            }
            metadata = processFlowMetadata;
        }
        #endregion

        #region Attributes

        private ProcessFlowMetadata metadata;

        #endregion

        #region IProcessFlowProperties Members

        /// <summary>
        /// Always false, because process flows here expose no version information.
        /// </summary>
        public bool IsVersionAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Always reads as null, and assigned values are discarded.
        /// </summary>
        public string Version
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Read from the metadata on each access, so changes to the metadata show up without
        /// calling UpdateValues.
        /// </summary>
        public string CreatedBy
        {
            get { return metadata.CreatedBy; }
        }


        public DateTime CreatedDate
        {
            get { return metadata.CreatedDate; }
        }

        public string LastModifiedBy
        {
            get { return metadata.LastModifiedBy; }
        }

        public DateTime LastModifiedDate
        {
            get { return metadata.LastModifiedDate; }
        }



        /// <summary>
        /// Updates the header values
        /// </summary>
        public void UpdateValues()
        {
        }

        #endregion
    }
}
