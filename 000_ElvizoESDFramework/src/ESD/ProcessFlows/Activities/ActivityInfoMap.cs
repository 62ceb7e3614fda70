using System;
using System.Collections;
using System.Collections.Generic;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.DataTypes.Dataflow;
using log4net;

namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// The catalog of the activities a process flow can be built from, by name: the built-in end
    /// activity <see cref="SUCCESS_ACTIVITY_NAME"/> and one activity for each job stored on the
    /// server. It loads itself when first read, and again on every <see cref="RefreshEvent"/>.
    /// </summary>
    public class ActivityInfoMap : DictionaryBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityInfoMap));

        /// <summary>
        /// The activity a process flow must end in to be run; it has no outgoing transitions.
        /// </summary>
        public const string SUCCESS_ACTIVITY_NAME = "success";

        private const string SuccessImage = "success.png";
        private const string JobImage = "job.png";
        private const string JobStatusVariable = "status";

        private readonly EventHelper eventHelper;
        private bool loaded;

        public ActivityInfoMap()
        {
            eventHelper = new EventHelper(new IEventSubscription[]
                {
                    new EventSubscription(typeof(RefreshEvent), OnRefreshEvent)
                });
        }

        /// <summary>
        /// Needed before the map reloads itself on refresh.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        /// <summary>
        /// The activity of the name, or null when the catalog has none.
        /// </summary>
        public ActivityInfo this[string name]
        {
            get
            {
                EnsureLoaded();
                return name == null ? null : InnerHashtable[name] as ActivityInfo;
            }
        }

        /// <summary>
        /// The activities, sorted by name, as the toolbox lists them.
        /// </summary>
        public ActivityInfo[] Values
        {
            get
            {
                EnsureLoaded();
                var values = new List<ActivityInfo>();
                foreach (object value in InnerHashtable.Values)
                {
                    values.Add((ActivityInfo)value);
                }
                values.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
                return values.ToArray();
            }
        }

        private void Add(ActivityInfo activityInfo)
        {
            if (activityInfo == null)
            {
                throw new ArgumentNullException("activityInfo");
            }
            InnerHashtable[activityInfo.Name] = activityInfo;
        }

        /// <summary>
        /// Fills the catalog again: the end activity, then the jobs the server holds.
        /// </summary>
        public void Load()
        {
            loaded = true;
            Clear();
            Add(new ActivityInfo(new ActivityDescriptor(SUCCESS_ACTIVITY_NAME, SuccessImage,
                new ActivityTypeMetadata { DynamicOutputs = false })));

            IServiceFacade facade = ServiceFacade.Instance;
            if (facade == null)
            {
                log.Warn("No server connection; only the built-in activities are listed");
                return;
            }
            DataflowDescriptorCollection descriptors = facade.DataFlowService.GetDataflowDescriptors();
            if (descriptors != null)
            {
                foreach (DataflowDescriptor descriptor in descriptors)
                {
                    if (descriptor != null && !string.IsNullOrEmpty(descriptor.ID) && descriptor.Type == (int)DataflowConstants.JOB && !InnerHashtable.ContainsKey(descriptor.ID))
                    {
                        Add(new ActivityInfo(new ActivityDescriptor(descriptor.ID, JobImage,
                            new ActivityTypeMetadata { Variables = new[] { JobStatusVariable } })));
                    }
                }
            }
            log.DebugFormat("Activity catalog loaded with {0} activities", Count);
        }

        private void EnsureLoaded()
        {
            if (!loaded)
            {
                Load();
            }
        }

        private void OnRefreshEvent(IApplicationEvent applicationEvent)
        {
            Load();
        }
    }
}
