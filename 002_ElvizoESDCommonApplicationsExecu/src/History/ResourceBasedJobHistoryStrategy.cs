/*
 * Narrows job-history results to the resource types in ResourceTypes, in two stages: BaseFilter
 * and BaseJoin supply query text that keeps only jobs with a resource bundle of one of those
 * types, and PostQueryFilter then strips each returned job's bundles down to those same types. The
 * remaining members report fixed settings: no delete, resume, pause, detail, cancel or auto
 * refresh, but a hierarchical view. ResourceTypes must be set to a non-null array before either
 * stage runs.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Elvizo.ESD.Common.Applications.Execution.Properties;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// Job history strategy that restricts the jobs and their resource bundles
    /// to the given resource types.
    /// </summary>
    public class ResourceBasedJobHistoryStrategy : IJobHistoryStrategy
    {
        private string[] resourceTypes;
        private const string BASE_FILTER_AND = " and ( {0} )";
        private const string BASE_FILTER_OR = " or";
        private const string BASE_FILTER = " rb.type = '{0}'";
        /// <summary>
        /// The alias rb declared here is the one BASE_FILTER refers to, so the two strings must
        /// change together.
        /// </summary>
        private const string BASE_JOIN = "join this.resourceBundles as rb";

        private string userFilterValue = string.Empty;

        private UserFilter userFilter;


        public ResourceBasedJobHistoryStrategy()
        {
        }

        #region IJobHistoryStrategy Members

        public string BaseFilter
        {
            get
            {
                // Example: types A and B give " and (  rb.type = 'A' or rb.type = 'B' )". Single
                // quotes inside a type are doubled so the value stays within its quoted literal.
                StringBuilder builder = new StringBuilder();
                for (int index = 0; index < ResourceTypes.Length; index++)
                {
                    string type = ResourceTypes[index]?.Replace("'", "''");
                    builder.Append(string.Format(BASE_FILTER, type));
                    if (index < ResourceTypes.Length - 1)
                    {
                        builder.Append(BASE_FILTER_OR);
                    }
                }
                return string.Format(BASE_FILTER_AND, builder.ToString());
            }
        }

        public bool AllowDelete
        {
            get { return false; }
        }

        public bool AllowResume
        {
            get { return false; }
        }

        public bool AllowPause
        {
            get { return false; }
        }

        public bool AllowDetail
        {
            get { return false; }
        }

        public bool AllowCancel
        {
            get { return false; }
        }
        

        public bool AutoRefresh
        {
            get { return false; }
        }

        public bool Hierachical
        {
            get { return true; }
        }

        public string[] ResourceTypes
        {
            get { return resourceTypes; }
            set { resourceTypes = value; }
        }

        public string BaseJoin
        {
            get { return BASE_JOIN; }
        }

        public string UserFilterValue
        {
            get { return userFilterValue; }
            set { userFilterValue = value; }
        }

        public UserFilter UserFilter
        {
            get { return userFilter; }
            set { userFilter = value; }
        }

        public JobResultCollection PostQueryFilter(JobResultCollection results)
        {
            // Each job is changed in place: its bundle array is replaced by a new one holding only
            // the matching bundles, in their original order, and the same collection is returned.
            foreach (JobResult result in results)
            {
                List<ResourceBundleDescriptor> newBundles = new List<ResourceBundleDescriptor>();
                foreach (ResourceBundleDescriptor descriptor in result.resourceBundles)
                {
                    if (IsValidType(descriptor.type))
                        newBundles.Add(descriptor);
                }
                result.resourceBundles = newBundles.ToArray();
            }
            return results;
        }

        /// <summary>
        /// Matching is an exact, case-sensitive comparison against each configured type, so a
        /// bundle type that differs only in letter case is dropped.
        /// </summary>
        private bool IsValidType(string resourceType)
        {
            foreach (string type in resourceTypes)
            {
                if (type.Equals(resourceType))
                    return true;
            }
            return false;
        }
        #endregion
    }
}
