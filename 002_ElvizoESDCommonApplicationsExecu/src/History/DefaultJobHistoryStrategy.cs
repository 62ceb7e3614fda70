/*
 * Describes a plain job history view that adds no base filter or join, allows every job action and
 * auto-refresh, and lists jobs flat rather than as a hierarchy. The user filter value and filter
 * kind are only stored here; callers assign them and read them back. Query results pass through
 * `PostQueryFilter` untouched.
 */
using Elvizo.ESD.Common.Applications.Execution.Properties;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Execution.History 
{
    public class DefaultJobHistoryStrategy : IJobHistoryStrategy
    {
        /// <summary>
        /// Static and read-only, so every instance returns this same value from `BaseFilter`.
        /// </summary>
        private static readonly string BASE_FILTER = string.Empty;
        private static readonly string BASE_JOIN = string.Empty;
        private string userFilterValue = string.Empty;
        /// <summary>
        /// StartedToday until a caller assigns one. Nothing here sets it.
        /// </summary>
        private UserFilter userFilter = 0;


        #region IJobHistoryStrategy Members

        public string BaseFilter
        {
            get { return BASE_FILTER; }
        }

        public bool AllowDelete
        {
            get { return true; }
        }

        public bool AllowResume
        {
            get { return true; }
        }

        public bool AllowPause
        {
            get { return true; }
        }

        public bool AllowDetail
        {
            get { return true; }
        }

        public bool AllowCancel
        {
            get { return true; }
        }

        public bool AutoRefresh
        {
            get { return true; }
        }

        /// <summary>
        /// Fixed at false, so a consumer reading this property never gets a nested job listing from
        /// this strategy.
        /// </summary>
        public bool Hierachical
        {
            get { return false; }
        }

        public string BaseJoin
        {
            get { return BASE_JOIN; }
        }

        /// <summary>
        /// A plain stored string; nothing in this class reads or checks it.
        /// </summary>
        public string UserFilterValue
        {
            get
            {
                return this.userFilterValue;
            }
            set
            {
                this.userFilterValue = value;
            }
        }

        public UserFilter UserFilter
        {
            get
            {
                return this.userFilter;
            }
            set
            {
                this.userFilter = value;
            }
        }

        /// <summary>
        /// Returns the same collection instance it receives, with no items removed or copied, so
        /// any caller-side changes to it remain visible.
        /// </summary>
        public JobResultCollection PostQueryFilter(JobResultCollection results)
        {
            return results;
        }

        #endregion
    }
}
