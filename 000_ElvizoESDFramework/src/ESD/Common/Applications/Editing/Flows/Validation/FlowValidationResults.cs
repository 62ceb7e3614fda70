using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Validation
{
    /// <summary>
    /// The validation results of an open flow, gathered from the local checks and the server, each
    /// filed under the ID of the flow it was made for. The whole passes only when every part does.
    /// </summary>
    public class FlowValidationResults
    {
        private readonly List<KeyValuePair<string, ValidationResults>> results = new List<KeyValuePair<string, ValidationResults>>();

        /// <summary>
        /// Files a result under the flow's ID; several results may share an ID.
        /// </summary>
        public void Add(string flowID, ValidationResults validationResults)
        {
            if (validationResults != null)
            {
                results.Add(new KeyValuePair<string, ValidationResults>(flowID, validationResults));
            }
        }

        /// <summary>
        /// True when no result failed; an empty set passes.
        /// </summary>
        public bool Success
        {
            get { return results.All(result => result.Value.Success); }
        }

        /// <summary>
        /// The errors of every result, in the order the results were added.
        /// </summary>
        public ValidationError[] ValidationErrors
        {
            get
            {
                return results.Where(result => result.Value.ValidationErrors != null)
                              .SelectMany(result => result.Value.ValidationErrors)
                              .Where(error => error != null)
                              .ToArray();
            }
        }

        /// <summary>
        /// The results with the IDs they were filed under.
        /// </summary>
        public IList<KeyValuePair<string, ValidationResults>> Results
        {
            get { return results.AsReadOnly(); }
        }
    }
}
