// Stands in for the enterprise server's record of a stored flow: the definition, its versions, who has it checked out and whether it is exposed.
using System;
using System.Collections.Generic;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.DataTypes.Versioning;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// A stored flow: its current definition, the export XML and comment of each saved version (the
    /// version ID is "flow ID;number"), the user holding it checked out, and whether it is exposed.
    /// </summary>
    public class FlowRecord<T> where T : class, IFlowDefinition
    {
        /// <summary>
        /// Creates the record of a flow.
        /// </summary>
        public FlowRecord(T definition)
        {
            Definition = definition;
            Versions = new List<KeyValuePair<VersionHistory, string>>();
        }

        /// <summary>
        /// The stored definition (the server's own copy).
        /// </summary>
        public T Definition { get; set; }

        /// <summary>
        /// The user who holds the flow checked out; null when nobody does.
        /// </summary>
        public string CheckedOutBy { get; set; }

        /// <summary>
        /// Whether the flow is exposed (published).
        /// </summary>
        public bool Exposed { get; set; }

        /// <summary>
        /// The saved versions, oldest first: the version (its ID and comment) and export XML.
        /// </summary>
        public List<KeyValuePair<VersionHistory, string>> Versions { get; private set; }

        /// <summary>
        /// Takes the definition as the stored one, stamped with who saved it and when (one that
        /// replaces another keeps its creation), and records it as the next version in the XML the
        /// writer makes of it.
        /// </summary>
        public void Store(T stored, string userName, Func<T, string> write)
        {
            DateTime now = DateTime.Now;
            stored.CreatedBy = Definition == null ? userName : Definition.CreatedBy;
            stored.CreatedDate = Definition == null ? now : Definition.CreatedDate;
            stored.LastModifiedBy = userName;
            stored.LastModifiedDate = now;
            Definition = stored;
            AddVersion(write, null);
        }

        /// <summary>
        /// Records the stored definition as the flow's next version, with the comment given.
        /// </summary>
        public VersionHistory AddVersion(Func<T, string> write, string comment)
        {
            VersionHistory version = new VersionHistory { FlowId = Definition.ID, VersionId = Definition.ID + ";" + (Versions.Count + 1), Comment = comment };
            Versions.Add(new KeyValuePair<VersionHistory, string>(version, write(Definition)));
            return new VersionHistory { FlowId = version.FlowId, VersionId = version.VersionId, Comment = comment };
        }
    }
}
