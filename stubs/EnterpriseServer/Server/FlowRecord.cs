// Stands in for the enterprise server's record of a stored flow: the definition, its versions, who has it checked out and whether it is exposed.
using System;
using System.Collections.Generic;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// A stored flow: its current definition, the export XML of each saved version (the version ID
    /// is "flow ID;number"), the user holding it checked out, and whether it is exposed.
    /// </summary>
    public class FlowRecord<T> where T : class
    {
        /// <summary>
        /// Creates the record of a flow.
        /// </summary>
        public FlowRecord(T definition)
        {
            Definition = definition;
            Versions = new List<KeyValuePair<string, string>>();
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
        /// The saved versions, oldest first: version ID and export XML.
        /// </summary>
        public List<KeyValuePair<string, string>> Versions { get; private set; }

        /// <summary>
        /// Records the XML as the flow's next version and returns the version's ID.
        /// </summary>
        public string AddVersion(string flowId, string xml)
        {
            string versionId = flowId + ";" + (Versions.Count + 1);
            Versions.Add(new KeyValuePair<string, string>(versionId, xml));
            return versionId;
        }
    }
}
