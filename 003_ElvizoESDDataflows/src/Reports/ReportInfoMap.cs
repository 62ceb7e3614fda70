using System;
using System.Collections;
using System.Collections.Specialized;
using log4net;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Reports
{
    /// <summary>
    /// An object to hold and retrieve information about report task definitions.
    /// </summary>
    /// <remarks>
    /// This class represents a map of report task definitions where the key
    /// is the report task name, and the value is a ReportInfo object with
    /// information about that task.
    /// </remarks>
    /// <seealso cref="ReportInfo">ReportInfo</seealso>
    public class ReportInfoMap : DictionaryBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ReportInfoMap));

        private IReportDescriptorRetriever reportDescriptorRetriever;
        private EventHelper eventHelper;

        /// <summary>
        /// ReportDescriptorRetriever.
        /// </summary>
        public IReportDescriptorRetriever ReportDescriptorRetriever
        {
            get { return reportDescriptorRetriever; }
        }

        /// <summary>
        /// The EventMediator. Needs to be set before this object can use
        /// events to subscribe/publish.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        /// <summary>
        /// Index into a ReportInfoMap.
        /// </summary>
        /// <param name="index">The index (the report task name).</param>
        /// <returns>The ReportInfo.</returns>
        public ReportInfo this[string index]
        {
            get
            {
                // Returns null for an unknown name rather than throwing. A null name throws.
                return InnerHashtable[index] as ReportInfo;
            }
        }

        /// <summary>
        /// Get the "keys" of the map.
        /// </summary>
        public StringCollection Keys
        {
            get
            {
                StringCollection keys = new StringCollection();
                // Builds a new snapshot on each read, so changes to it do not reach the map.
                foreach (object key in InnerHashtable.Keys)
                {
                    if (key is string)
                    {
                        keys.Add(key as string);
                    }
                }
                return keys;
            }
        }

        /// <summary>
        /// Get the "values" of the map.
        /// </summary>
        public ReportInfoCollection Values
        {
            get
            {
                // A new snapshot on each read; its order follows the hashtable, not insertion
                // order.
                ReportInfoCollection values = new ReportInfoCollection();
                foreach (object info in InnerHashtable.Values)
                {
                    if (info is ReportInfo)
                    {
                        values.Add(info as ReportInfo);
                    }
                }
                return values;
            }
        }



        /// <summary>
        /// Construct a new ReportInfoMap.
        /// </summary>
        /// <param name="descriptorRetriever">the report descriptor retriever.</param>
        public ReportInfoMap(IReportDescriptorRetriever descriptorRetriever)
        {
            if (descriptorRetriever == null)
            {
                throw new ArgumentNullException("reportDescriptorRetriever");
            }

            reportDescriptorRetriever = descriptorRetriever;
            
            // The refresh subscription is set up here but becomes active only once EventMediator
            // is assigned.
            InitializeEventSubscriptions();
        }

        /// <summary>
        /// Add a new key/value to the map.
        /// </summary>
        /// <param name="reportInfo">The object to store.</param>
        public void Add(ReportInfo reportInfo)
        {
            // Keyed by the name at the moment of adding. A duplicate name throws
            // ArgumentException, and a later rename does not change the key.
            InnerHashtable.Add(reportInfo.Name, reportInfo);
        }

        /// <summary>
        /// Remove an item from the map.
        /// </summary>
        /// <param name="reportInfoName">The key to remove.</param>
        public void Remove(string reportInfoName)
        {
            InnerHashtable.Remove(reportInfoName);
        }

        /// <summary>
        /// See if the map contains a key.
        /// </summary>
        /// <param name="reportInfoName">The key.</param>
        /// <returns>True if found.</returns>
        public bool ContainsKey(string reportInfoName)
        {
            return InnerHashtable.ContainsKey(reportInfoName);
        }

        /// <summary>
        /// See if the map contains a value.
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>True if found.</returns>
        public bool ContainsValue(ReportInfo value)
        {
            return InnerHashtable.ContainsValue(value);
        }

        /// <summary>
        /// A wrapper for ContainsKey.
        /// </summary>
        /// <param name="reportInfoName">The key.</param>
        /// <returns>True if found.</returns>
        public bool Contains(string reportInfoName)
        {
            return ContainsKey(reportInfoName);
        }

        /// <summary>
        /// Get a ReportInfo by task descriptor name rather than by task name.
        /// </summary>
        /// <param name="descriptorName">The task descriptor name</param>
        /// <returns>The ReportInfo.</returns>
        public ReportInfo GetByDescriptorName(string descriptorName)
        {
            ReportInfo rtn = null;

            foreach (ReportInfo reportInfo in Values)
            {
                // Scans the values snapshot; the first match in hashtable order wins.
                if (reportInfo.Descriptor.reportName == descriptorName)
                {
                    rtn = reportInfo;
                    break;
                }
            }

            return rtn;
        }

        private void InitializeEventSubscriptions()
        {
            IEventSubscription[] eventSubscriptions = new IEventSubscription[]
                {
                    new EventSubscription(typeof(RefreshEvent), 
                                          new EventFiredHandler(OnRefreshEvent))
                };
            eventHelper = new EventHelper(eventSubscriptions);
        }

        private void OnRefreshEvent(IApplicationEvent applicationEvent)
        {
            log.Debug("Received RefreshEvent");
            // A refresh replaces every entry, so Reports looking templates up by name see the new
            // objects, and placeholders added for missing templates are removed.
            Load();
        }

        /// <summary>
        /// Clear and load.
        /// </summary>
        public void Load()
        {
            // Cleared before fetching, so a retriever that fails leaves the map empty.
            Clear();
            var rtps = reportDescriptorRetriever.GetReportDescriptors();
            foreach (ReportTemplateDescriptor rtp in rtps)
            {
                ReportInfo reportInfo = new ReportInfo(rtp);
                // Two descriptors with the same report name make Add throw partway through,
                // leaving the map only partly loaded.
                Add(reportInfo);
            }
        }
    }
}
