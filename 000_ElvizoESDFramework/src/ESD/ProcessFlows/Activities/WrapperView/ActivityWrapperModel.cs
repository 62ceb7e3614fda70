using System;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.ProcessFlows.Variables;

namespace Elvizo.ESD.ProcessFlows.Activities.WrapperView
{
    /// <summary>
    /// The settings of one activity, as its settings dialog edits them: the named parameters handed to
    /// what it runs, and the variables it publishes for the activities after it. A parameter may
    /// refer to another activity's variable as <c>${name}</c>.
    /// </summary>
    public class ActivityWrapperModel : IModel
    {
        private readonly List<IActivityVariable> activityVariables = new List<IActivityVariable>();
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public ActivityWrapperModel()
        {
            ID = Guid.NewGuid().ToString();
        }

        public string ID { get; private set; }

        /// <summary>
        /// The variables this activity publishes.
        /// </summary>
        public IList<IActivityVariable> ActivityVariables
        {
            get { return activityVariables; }
        }

        /// <summary>
        /// The parameters by name.
        /// </summary>
        public IDictionary<string, string> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// True when a parameter refers to the variable.
        /// </summary>
        public bool Uses(IActivityVariable variable)
        {
            string reference = GetReference(variable);
            return properties.Values.Any(value => value != null && value.Contains(reference));
        }

        /// <summary>
        /// Takes the references to the variable out of the parameters and gives how many held one.
        /// </summary>
        public int RemoveReferences(IActivityVariable variable)
        {
            string reference = GetReference(variable);
            int changed = 0;
            foreach (string key in properties.Keys.ToList())
            {
                string value = properties[key];
                if (value != null && value.Contains(reference))
                {
                    properties[key] = value.Replace(reference, string.Empty);
                    changed++;
                }
            }
            return changed;
        }

        public void Initialize()
        {
        }

        public void Shutdown()
        {
        }

        private static string GetReference(IActivityVariable variable)
        {
            return "${" + variable.Name + "}";
        }
    }
}
