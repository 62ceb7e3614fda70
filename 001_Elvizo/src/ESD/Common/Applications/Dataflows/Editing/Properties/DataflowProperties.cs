using System;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Common.Applications.Editing.Flows.Properties;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Properties
{
    /// <summary>
    /// Exposes dataflow metadata as flow properties. Version edits are kept locally until
    /// UpdateValues writes them back; the other values are read from the metadata each time.
    /// </summary>
    class DataflowProperties : IFlowProperties
    {
        private readonly DataflowMetadata metadata;
        private String version = String.Empty;

        public DataflowProperties(DataflowMetadata dataflowMetadata)
        {
            if (dataflowMetadata == null)
            {
                throw new ArgumentNullException("dataflowMetadata");
            }

            metadata = dataflowMetadata;
            version = metadata.Version;
        }

        #region IFlowProperties Members
        /// <summary>
        /// Returns true. Version is always available for a Dataflow
        /// </summary>
        public bool IsVersionAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Version of the Dataflow.
        /// </summary>
        public String Version
        {
            get { return version; }
            set
            {
                string newValue = value;
                // Null is kept as null; any other value is trimmed, so " 1.2 " becomes "1.2".
                if (newValue != null)
                {
                    newValue = newValue.Trim();
                }
                version = newValue;
            }
        }

        /// <summary>
        /// Who created the dataflow.
        /// </summary>
        public String CreatedBy
        {
            get { return metadata.CreatedBy; }
        }

        /// <summary>
        /// When the dataflow was created.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return metadata.CreatedOn; }
        }

        /// <summary>
        /// Who modified the dataflow.
        /// </summary>
        public String LastModifiedBy
        {
            get { return metadata.ModifiedBy; }
        }

        /// <summary>
        /// When the dataflow was last modified.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get { return metadata.ModifiedOn; }
        }
        #endregion

        public void UpdateValues()
        {
            // Until this runs, the metadata keeps its previous version.
            metadata.Version = version;
        }

    }
}
