using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Options.OptionsView;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages
{
    /// <summary>
    /// Represents a mapping between the names used by the console to refer to
    /// stages and the collection of StageInfo that describes them.
    /// </summary>
    public sealed class StageInfoMap : DictionaryBase
    {
        /// <summary>
        /// EventHelper
        /// </summary>
        private EventHelper EventHelper { get; set; }

        /// <summary>
        /// Event Mediator
        /// </summary>
        public IEventMediator EventMediator
        {
            get
            {
                // Throws NullReferenceException if read before the constructor has run
                // InitializeEventSubscriptions, because EventHelper is only created there.
                return EventHelper.EventMediator;
            }
            set
            {
                // Setting the mediator here is what lets the DataflowUpdatedEvent subscription
                // made in the constructor reach OnDataflowUpdatedEvent.
                EventHelper.EventMediator = value;
            }
        }

        // log4net logger
        private static readonly ILog log = LogManager.GetLogger(typeof(StageInfoMap));

        /// <summary>
        /// The StageInfoHelper to use when building stageInfos
        /// </summary>
        private StageInfoHelper stageInfoHelper;
        /// <summary>
        /// StageInfoHelper 
        /// </summary>
        public StageInfoHelper StageInfoHelper
        {
            get
            {
                return stageInfoHelper;
            }
            set
            {
                stageInfoHelper = value;
            }
        }

        private readonly IStageItemRetriever stageItemRetriever;
        /// <summary>
        /// Stage item retriever
        /// </summary>
        public IStageItemRetriever StageItemRetriever
        {
            get
            {
                return stageItemRetriever;
            }
        }

        private readonly IStageDescriptorRetriever stageDescriptorRetriever;
        /// <summary>
        /// stage descriptor retriever
        /// </summary>
        public IStageDescriptorRetriever StageDescriptorRetriever
        {
            get
            {
                return stageDescriptorRetriever;
            }
        }

        /// <summary>
        /// View archive retriever
        /// </summary>
        private readonly IViewArchiveRetriever viewArchiveRetriever;

        /// <summary>
        /// View archive retriever
        /// </summary>
        public IViewArchiveRetriever ViewArchiveRetriever
        {
            get
            {
                return viewArchiveRetriever;
            }
        }

        /// <summary>
        /// previou stage infos that were removed from the stage info map
        /// </summary>
        private StageInfoCollection previouStageInfos;

        /// <summary>
        /// Remote servers info map
        /// </summary>
        private readonly IRemoteServersInfoMap remoteServersInfoMap;


        /// <summary>
        /// Constructs a StageInfoMap.
        /// </summary>
        /// <param name="itemRetriever">The stageItemRetriever to use to retrieve stage items from the console.</param>
        /// <param name="descriptorRetriever">The descriptorRetriever to use to retrieve stage descriptors from the console.</param>
        /// <param name="viewArchiveRetriever">The viewArchiveRetriever to use to retrieve stage archives</param>
        /// <param name="serversInfoMap">The remote servers info map</param>
        public StageInfoMap(IStageItemRetriever itemRetriever, IStageDescriptorRetriever descriptorRetriever, IViewArchiveRetriever viewArchiveRetriever, IRemoteServersInfoMap serversInfoMap)
        {
            if (itemRetriever == null)
            {
                throw new ArgumentNullException("itemRetriever");
            }
            if (descriptorRetriever == null)
            {
                throw new ArgumentNullException("descriptorRetriever");
            }
            if (viewArchiveRetriever == null)
            {
                throw new ArgumentNullException("viewArchiveRetriever");
            }
            if (serversInfoMap == null)
            {
                throw new ArgumentNullException("serversInfoMap");
            }

            // Every dependency is checked above, so later code uses these fields without null
            // checks.
            this.viewArchiveRetriever = viewArchiveRetriever;
            stageItemRetriever = itemRetriever;
            stageDescriptorRetriever = descriptorRetriever;
            remoteServersInfoMap = serversInfoMap;

            // Runs last, so the map is subscribed to DataflowUpdatedEvent only once all its
            // retrievers are set.
            InitializeEventSubscriptions();
        }

        /// <summary>
        /// A collection of dirty Stage names
        /// </summary>
        private HashSet<string> dirtyStageNames = new HashSet<string>();


        /// <summary>
        /// Retrieves the StageInfo for the specified stage name
        /// </summary>
        /// <param name="index">The name of the stage for which to retrieve StageInfo.</param>
        /// <returns>The StageInfo of the stage with the specified name.</returns>
        public StageInfo this[string index]
        {
            get
            {
                // A name marked dirty by a DataflowUpdatedEvent triggers a full Load of every
                // entry, not just this one. Load also clears every dirty name, so one read
                // re-fetches the whole catalogue from the console.
                if ( dirtyStageNames.Contains(index) )
                {
                    Load();
                    
                }
                // Returns null rather than throwing when the name is missing, because the
                // Hashtable indexer returns null for an absent key.
                return InnerHashtable[index] as StageInfo;
            }
        }

        /// <summary>
        /// Retrieves all of the name keys in the StageInfoMap
        /// </summary>
        public StringCollection Keys
        {
            get
            {
                StringCollection keys = new StringCollection();
                // Returns a fresh copy, so callers may change the map while they enumerate the
                // result.
                foreach ( string key in InnerHashtable.Keys.OfType<string>() )
                {
                    keys.Add(key);
                }
                return keys;
            }
        }

        /// <summary>
        /// Retrieves all of the StageInfo values in the StageInfoMap
        /// </summary>
        public StageInfoCollection Values
        {
            get
            {
                StageInfoCollection values = new StageInfoCollection();
                // Copies the values so that Load can Clear the map while ClearForUpdate is still
                // iterating over them.
                foreach ( StageInfo value in InnerHashtable.Values.OfType<StageInfo>() )
                {
                    values.Add(value);
                }
                return values;
            }
        }


        /// <summary>
        /// Adds an entry to the StageInfoMap, mapping the supplied StageInfo's name
        /// to its value.
        /// </summary>
        /// <param name="stageInfo">The StageInfo to add to the StageInfoMap.</param>
        public void Add(StageInfo stageInfo)
        {
            // Throws ArgumentException if an entry with the same Name already exists. This is why
            // the build passes check Contains before they add.
            InnerHashtable.Add(stageInfo.Name, stageInfo);
        }

        /// <summary>
        /// Retrieves the stage info with a matching descriptor name.
        /// </summary>
        /// <param name="descriptorName">The name of the descriptor</param>
        /// <returns>
        /// The first match that was found. Returns null if the search failed.
        /// </returns>
        public StageInfo GetByDescriptorName(string descriptorName)
        {
            // Throws NullReferenceException if any entry has a null Descriptor.
            return (from StageInfo stageInfo in Values
                  where stageInfo.Descriptor.name == descriptorName
                  select stageInfo).FirstOrDefault();
        }

        /// <summary>
        /// Removes the entry with the given name from the StageInfoMap if it
        /// exists. Fails silently otherwise.
        /// </summary>
        /// <param name="stageInfoName">The name of the entry to remove.</param>
        public void Remove(string stageInfoName)
        {
            InnerHashtable.Remove(stageInfoName);
        }

        /// <summary>
        /// Determines whether or not an entry exists in the StageInfoMap with
        /// the supplied name.
        /// </summary>
        /// <param name="stageInfoName">The name to check.</param>
        /// <returns>True if the map contains an entry for the supplied name; false otherwise.</returns>
        public bool ContainsKey(string stageInfoName)
        {
            return InnerHashtable.ContainsKey(stageInfoName);
        }

        /// <summary>
        /// Determines whether or not the map contains an entry that corresponds
        /// to the supplied StageInfo.
        /// </summary>
        /// <param name="value">The StageInfo to check.</param>
        /// <returns>True if the map contains an entry for the StageInfoMap; false otherwise.</returns>
        public bool ContainsValue(StageInfo value)
        {
            return InnerHashtable.ContainsValue(value);
        }

        /// <summary>
        /// Determines whether or not an entry exists in the StageInfoMap with
        /// the supplied name.
        /// </summary>
        /// <param name="stageInfoName">The name to check.</param>
        /// <returns>True if the map contains an entry for the supplied name; false otherwise.</returns>
        public bool Contains(string stageInfoName)
        {
            return ContainsKey(stageInfoName);
        }

        /// <summary>
        /// Load old items, clean up, and remove all elements.
        /// </summary>
        private void ClearForUpdate()
        {
            // Load old items
            if (previouStageInfos == null)
            {
                // The collection may survive a Load, since CleanUp only nulls it when it is
                // non-empty, so infos from earlier loads can build up here.
                previouStageInfos = new StageInfoCollection();
            }

            // The current entries are snapshotted before Clear. BuildFromEmptyStageInfos needs
            // them to restore stages that disappear from the server.
            foreach (StageInfo stageInfo in Values)
            {
                previouStageInfos.Add(stageInfo);
            }

            // Clear cached archives
            viewArchiveRetriever.Refresh();

            // Clear cached server
            remoteServersInfoMap.Refresh();

            // clean up
            dirtyStageNames.Clear();

            // Remove current StageInfo elements
            Clear();

        }

        /// <summary>
        /// Re-requests stage descriptors and stage items from the console and creates
        /// a map relating the names of the stages to their descriptors and items
        /// </summary>
        public void Load()
        {
            // TickCount is in milliseconds. The start and end entries give the load duration; for
            // example, 1000 and 1450 mean 450 ms.
            log.DebugFormat("StageInfoMap Load() started at {0}", Environment.TickCount);
            // Remove all elements
            ClearForUpdate();

            // Get the stage items
            StageConsoleItemCollection stageItems = stageItemRetriever.GetStageItems();
            // The load only warns here and does not stop. A null collection still throws in the
            // build loops below, because they enumerate it directly.
            if (stageItems == null || stageItems.Count == 0)
            {
                log.Warn("No stage console items found");
            }

            // Get the stage descriptors
            StageDescriptorCollection stageDescriptors = stageDescriptorRetriever.GetStageDescriptors();
            if (stageDescriptors == null || stageDescriptors.Count == 0)
            {
                log.Warn("No stage descriptors found");
            }

            // Build the map, using stage item names
            log.Debug("Building from console items...");
            // Console items are processed first, so each item's descriptor name claims its key.
            // The descriptor pass then only fills in names that are still free.
            BuildFromConsoleItems(stageItems, stageDescriptors);

            // Build the map, using stage descriptor names
            log.Debug("Building from descriptors...");
            // Must run after BuildFromConsoleItems, because its Contains checks rely on the
            // entries that pass has already added.
            BuildFromStageDescriptors(stageItems, stageDescriptors);

            // Build the map, using exist stage information.
            BuildFromEmptyStageInfos();

            // Clean up
            CleanUp();

            log.DebugFormat("StageInfoMap Load() ended at {0}", Environment.TickCount);
        }

        /// <summary>
        /// Builds the internal StageInfo collection from console items.
        /// </summary>
        /// <param name="stageConsoleItems">The stage items retrieved from the console.</param>
        /// <param name="stageDescriptors">The stage descriptors retrieved from the console.</param>
        private void BuildFromConsoleItems(StageConsoleItemCollection stageConsoleItems, StageDescriptorCollection stageDescriptors)
        {
            // An item whose descriptor is not found is skipped without logging.
            foreach (ConsoleItem stageItem in stageConsoleItems)
            {
                // Find the corresponding descriptor
                StageDescriptor descriptor = stageDescriptors.FindByName(stageItem.DescriptorName);
                if (descriptor != null)
                {
                    // The stage is created if at least one server default is local or on an
                    // available remote server. If the descriptor has no server defaults, the stage
                    // is never created.
                    bool createStage = false;

                    // If local stage, then I'll always create a stage
                    foreach (serverStageDefaults stage in descriptor.serverStageDefaults)
                    {
                        // Find local stage first...
                        if (!stage.remote)
                        {
                            createStage = true;
                        }
                        // if this is a remote server, then check the remote server is available
                        else if (remoteServersInfoMap.IsRemoteServerAvailable(stage.serverId))
                        {
                            createStage = true;
                        }
                    }

                    if (createStage)
                    {
                        // The entry is keyed by the descriptor name, which saved stages are looked
                        // up by; a second item for the same descriptor is skipped.
                        if (!Contains(descriptor.name))
                        {
                            StageInfo stagedInfo = new StageInfo(descriptor.name, descriptor, stageItem);
                            Add(stagedInfo);
                        }
                    }
                    else
                    {
                        log.WarnFormat("Skip creating StageInfo for {0} because the server is not available!", stageItem.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the internal StageInfo collection from stage descriptors.
        /// </summary>
        /// <param name="stageConsoleItems">The stage items retrieved from the console.</param>
        /// <param name="stageDescriptors">The stage descriptors retrieved from the console.</param>
        /// <remarks>
        /// This method should only add StageInfo elements for descriptors that
        /// didn't manage to find console items.
        /// </remarks>
        private void BuildFromStageDescriptors(StageConsoleItemCollection stageConsoleItems, StageDescriptorCollection stageDescriptors)
        {
            foreach (StageDescriptor descriptor in stageDescriptors)
            {
                // Items are matched on the descriptor's typeName, whereas BuildFromConsoleItems
                // matches on DescriptorName.
                ConsoleItem[] consoleItems = stageConsoleItems.FindByDescriptorName(descriptor.typeName);

                // get the ConsoleItem of the stage, create one if we can't find any
                ConsoleItem consoleItem = null;
                if (consoleItems == null || consoleItems.Length == 0)
                {
                    log.DebugFormat("Generating console item for descriptor {0}", descriptor);
                    // With no matching item, a placeholder item is built so the descriptor still
                    // gets an entry.
                    consoleItem = stageInfoHelper.CreateEmptyStageConsoleItem(descriptor.name);
                }
                else if (consoleItems.Length == 1)
                {
                    consoleItem = consoleItems[0];
                }
                else if (consoleItems.Length > 1)
                {
                    log.Debug("Multiple console items found matching single descriptor");

                    // Picks the first item whose name is not yet a key. If all are taken,
                    // consoleItem stays null and the descriptor is skipped.
                    foreach (ConsoleItem item in consoleItems.Where(candidate => !Contains(candidate.Name)))
                    {
                        log.Debug("Using console item not previously found in StageInfoMap");
                        consoleItem = item;
                        break;
                    }
                    if (consoleItem == null)
                    {
                        log.Debug("All console items accounted for; not adding this descriptor");
                    }
                }
                if (consoleItem != null)
                {
                    // The Add below uses descriptor.name as the key, so a descriptor whose name
                    // is already present is skipped as well.
                    if (!Contains(consoleItem.Name) && !Contains(descriptor.name))
                    {
                        bool createStage = false;
                        // If local stage, then I'll always create a stage
                        foreach (serverStageDefaults stage in descriptor.serverStageDefaults)
                        {
                            // Find local stage first...
                            if (!stage.remote)
                            {
                                createStage = true;
                            }
                            // if this is a remote server, then check the remote server is available
                            else if (remoteServersInfoMap.IsRemoteServerAvailable(stage.serverId))
                            {
                                createStage = true;
                            }
                        }

                        if (createStage)
                        {
                            StageInfo stageInfo = new StageInfo(descriptor.name, descriptor, consoleItem);
                            Add(stageInfo);
                        }
                        else
                        {
                            log.WarnFormat("Skip creating StageInfo for {0} because the server is not available!", consoleItem.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Build the map, using the existing empty stage information
        /// </summary>
        private void BuildFromEmptyStageInfos()
        {
            // Throws NullReferenceException if this is null, though ClearForUpdate always sets it
            // before this point in Load.
            foreach (StageInfo stageInfo in this.previouStageInfos)
            {
                // Only names that vanished in this load are carried over, so stages already placed
                // still resolve to an entry.
                if (!this.Contains(stageInfo.Name))
                {
                    // Nothing to do here, it's already an empty stage
                    if (stageInfo.Descriptor is EmptyStageDescriptor)
                    {
                        // An entry that is already a placeholder is reused as is, instead of being
                        // wrapped again.
                        Add(stageInfo);
                    }
                    else
                    {
                        // generating the new empty stage descriptor and stage info
                        EmptyStageDescriptor stageDescriptor =
                            new EmptyStageDescriptor(stageInfo.Descriptor);

                        // The error console item is built from the descriptor name, but the entry
                        // keeps its old Name, so existing lookups by that name still work.
                        ConsoleItem stageItem = stageInfoHelper.CreateErrorStageConsoleItem(stageDescriptor.name);
                        StageInfo errorStageInfo = new StageInfo(stageInfo.Name, stageDescriptor, stageItem);

                        Add(errorStageInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Clean up after stage info map load
        /// </summary>
        private void CleanUp()
        {
            // When the collection is empty it is left non-null, and ClearForUpdate reuses it on
            // the next load.
            if (this.previouStageInfos != null && previouStageInfos.Count > 0)
            {
                this.previouStageInfos.Clear();
                this.previouStageInfos = null;
            }
        }

        /// <summary>
        /// Returns the stage infos with matching type names.
        /// </summary>
        /// <param name="typeName">The name of the type.</param>
        /// <returns>
        /// A collection of stage infos that have matching type names.
        /// </returns>
        public List<StageInfo> GetByTypeName(string typeName)
        {
            // Returns every match, unlike GetByDescriptorName, which returns only the first.
            return (from StageInfo stageInfo in Values
                  where stageInfo.Descriptor.typeName == typeName
                  select stageInfo).ToList();
        }

        #region Event Handling

        /// <summary>
        /// Register events invoked by this class
        /// </summary>
        private void InitializeEventSubscriptions()
        {
            IEventSubscription[] eventSubscriptions = new IEventSubscription[]
            {
                new EventSubscription(typeof(DataflowUpdatedEvent), OnDataflowUpdatedEvent)
            };

            EventHelper = new EventHelper(eventSubscriptions);
        }

        /// <summary>
        /// On Dataflow updated
        /// </summary>
        /// <param name="applicationEvent"></param>
        private void OnDataflowUpdatedEvent(IApplicationEvent applicationEvent)
        {
            // Properties changed from other dataflow
            DataflowUpdatedEvent dataflowUpdatedevent = applicationEvent as DataflowUpdatedEvent;
            if (dataflowUpdatedevent == null)
            {
                // Events of any other type are ignored.
                return;
            }

            // Mark stage info as dirty
            this.dirtyStageNames.Add(dataflowUpdatedevent.DataflowId);
        }
        #endregion
    }
}
