using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Options;
using Elvizo.ESD.Options.OptionsView;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Dataflows.Stages
{
    /// <summary>
    /// StageMetadata instance.
    /// </summary>
    public class StageMetadata
    {
        private const string TERMINATOR_NAME = "terminator";
        // log4net logger
        private static readonly ILog log = LogManager.GetLogger(typeof(StageMetadata));

        protected string id = String.Empty;
        protected string stageInfoName = String.Empty;
        protected string configuration = String.Empty;
        protected string label = String.Empty;
        protected string subflowID = String.Empty;
        protected StageInfoMap stageInfoMap;
        protected IEventMediator eventMediator;

        // Added for multiple views support
        // Do not serialize
        protected IView stageView;
        protected IStageModel stageModel;
        protected IPainter stagePainter;

        // server ID, need to save.
        private string serverID;

        /// <summary>
        /// Retrieves the StageInfo of the Stage.
        /// </summary>
        [Browsable(false)]
        public StageInfo StageInfo
        {
            get
            {
                // Each access goes through the map indexer, so it may trigger a reload and may
                // return null if the name is gone.
                return stageInfoMap[stageInfoName];
            }
        }

        /// <summary>
        /// Retrieves or sets the StageID of the Stage.
        /// </summary>
        public string StageID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Retrieves the Configuration of the Stage.
        /// </summary>
        [Browsable(false)]
        public string Configuration
        {
            get
            {
                return configuration;
            }
        }

        /// <summary>
        /// Retrieves the ConsoleItemName of the Stage.
        /// </summary>
        [Browsable(false)]
        public string ConsoleItemName
        {
            get
            {
                // Throws NullReferenceException when the stage name is no longer in the map.
                return StageInfo.ConsoleItem.Name;
            }
        }

        /// <summary>
        /// Gets the stage's descriptor name.
        /// </summary>
        [Browsable(false)]
        public string DescriptorName
        {
            get
            {
                return StageInfo.Descriptor.name;
            }
        }

        /// <summary>
        /// Indicates whether or not the stage is reportable.
        /// </summary>
        [Browsable(false)]
        public bool IsReportable
        {
            get
            {
                return StageInfo.Descriptor.reportable;
            }
        }

        /// <summary>
        /// Indicates whether or not the stage is distributable.
        /// </summary>
        [Browsable(false)]
        public bool IsDistributable
        {
            get
            {
                return StageInfo.IsDistributable;
            }
        }

        /// <summary>
        /// Is this stage a subflow?
        /// </summary>
        [Browsable(false)]
        public bool IsSubflow
        {
            get
            {
                // A stage counts as a subflow when its descriptor has a non-empty dataflow value,
                // which is copied at construction.
                return !String.IsNullOrEmpty(subflowID);
            }
        }

        /// <summary>
        /// Is this stage a terminator?
        /// </summary>
        [Browsable(false)]
        public bool IsTerminator
        {
            get
            {
                // Compares against the descriptor name, not the type name.
                StringCollection typeNames = new StringCollection();
                typeNames.Add(TERMINATOR_NAME);
                return IsType(typeNames);
            }
        }

        /// <summary>
        /// If the descriptor is empty
        /// </summary>
        public bool IsEmptyDescriptor
        {
            get
            {
                return StageInfo.Descriptor is EmptyStageDescriptor;
            }
        }


        /// <summary>
        /// Retrieves or sets the EventMediator off the Stage.
        /// </summary>
        [Browsable(false)]
        public IEventMediator EventMediator
        {
            get
            {
                return eventMediator;
            }
            set
            {
                eventMediator = value;
            }
        }

        /// <summary>
        /// Retrieves or sets the Label of the Stage.
        /// </summary>
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                SetLabel(value);
            }
        }

        /// <summary>
        /// Stage View
        /// </summary>
        [Browsable(false)]
        public IView StageView
        {
            get
            {
                return stageView;
            }
            set
            {
                stageView = value;
            }
        }

        /// <summary>
        /// Stage model
        /// </summary>
        [Browsable(false)]
        public IStageModel StageModel
        {
            get
            {
                return stageModel;
            }
            set
            {
                stageModel = value;
            }
        }

        /// <summary>
        /// Painter for all views
        /// </summary>
        [Browsable(false)]
        public IPainter StagePainter
        {
            get
            {
                return stagePainter;
            }
            set
            {
                stagePainter = value;
            }
        }

        // server ID
        /// <summary>
        /// Server ID.
        /// </summary>
        public string ServerId
        {
            get
            {
                return serverID;
            }
            set
            {
                serverID = value;
            }
        }

        /// <summary>
        /// Constructs an instance of StageMetadata.
        /// </summary>
        /// <param name="newStageInfoMap">The StageInfoMap to base the new StageMetadata on.</param>
        /// <param name="newStageInfoName">The new stage name.</param>
        public StageMetadata(StageInfoMap newStageInfoMap, string newStageInfoName)
            : this(Guid.NewGuid().ToString(), newStageInfoMap, newStageInfoName)
        {
        }

        /// <summary>
        /// Constructs an instance of StageMetadata.
        /// </summary>
        /// <param name="stageID">The ID of the stage.</param>
        /// <param name="newStageInfoMap">The StageInfoMap to base the new StageMetadata on.</param>
        /// <param name="newStageInfoName">The new stage name.</param>
        public StageMetadata(string stageID, StageInfoMap newStageInfoMap, string newStageInfoName)
        {
            if (null == newStageInfoMap)
            {
                throw new ArgumentNullException("newStageInfoMap");
            }

            this.id = stageID;
            this.stageInfoMap = newStageInfoMap;
            this.stageInfoName = newStageInfoName;
            // StageInfo is read here, so an unknown name makes the constructor throw
            // NullReferenceException. Configuration and subflowID are snapshots and are not
            // updated by Refresh.
            this.configuration = StageInfo.ConsoleItem.Configuration;
            this.subflowID = StageInfo.Descriptor.dataflow;

            log.Debug("Constructed");
        }

        /// <summary>
        /// Sets the label of this stage, firing an event detailing the old and
        /// new labels.
        /// </summary>
        /// <param name="newLabel">The new label.</param>
        private void SetLabel(string newLabel)
        {
            string oldLabel = this.label;
            // Assigning the same label again fires no event, and the event carries both the old
            // and the new label.
            if (newLabel != this.label)
            {
                label = newLabel;
                FireEvent(new NodeLabelChangedEvent(this.id, oldLabel, newLabel));
            }
        }

        private void FireEvent(IApplicationEvent applicationEvent)
        {
            // With no mediator set, label changes are applied silently.
            if (null != eventMediator)
            {
                eventMediator.FireEvent(applicationEvent);
            }
        }

        /// <summary>
        /// Regenerates the ID of this stage.
        /// </summary>
        public void RegenerateID()
        {
            string oldId = id;
            // The ID is replaced without firing any event, so anything that holds the old ID is
            // not told.
            id = Guid.NewGuid().ToString();
            log.Debug(String.Format("Changed id from {0} to {1}", oldId, id));
        }

        /// <summary>
        /// Refreshes this stage from the StageItem and descriptor it came from.
        /// </summary>
        public void Refresh(StageInfoMap infoMap)
        {
            // Passing null keeps the current map and only re-applies the option values.
            if (infoMap != null)
            {
                stageInfoMap = infoMap;
            }

            // Initial option value must be refreshed too.

            // only refresh option model value
            IStageOptionsModel stageOptionModel = this.stageModel as IStageOptionsModel;

            if (stageOptionModel != null && StageInfo != null)
            {
                // The initial values are always rebuilt. The current values are kept only if
                // global options are overridden.
                stageOptionModel.InitialOptionValues.Clear();

                if (false == stageOptionModel.IsGlobalOptionsOverriden)
                {
                    // this clears up the hanging duplicated stage use case
                    ((IOptionModel)stageOptionModel).OptionValues.Clear();
                }

                // Because the values were cleared above, SetModelOptionValues refills them with
                // the descriptor's defaults.
                this.SetModelOptionValues(stageOptionModel, StageInfo.Descriptor);
            }
        }


        /// <summary>
        /// Determines if this Stage is one of the types given in an
        /// input array.
        /// </summary>
        /// <param name="typeNames">A collection of names of stage types.</param>
        /// <returns>true if this Stage is one of the types; false otherwise.</returns>
        public bool IsType(StringCollection typeNames)
        {
            bool isType = false;

            // A null or empty collection always gives false.
            if (null != typeNames && typeNames.Count > 0)
            {
                string descriptorName = DescriptorName;

                foreach (string typeName in typeNames)
                {
                    // The comparison is culture-sensitive and must match exactly.
                    if (descriptorName.CompareTo(typeName) == 0)
                    {
                        isType = true;
                        break;
                    }
                }
            }
            return isType;
        }

        /// <summary>
        /// Set default value for stage model.
        /// </summary>
        /// <param name="stageOptionsModel"></param>
        /// <param name="stageDescriptor"></param>
        public void SetModelOptionValues(IStageOptionsModel stageOptionsModel, StageDescriptor stageDescriptor)
        {
            // Initialize default option values
            // 1) Set the defaults from the StageDescriptor
            DefinitionPropertyCollection initialOptionValues = stageDescriptor.optionValues;

            // The descriptor's own option values win. Interface option defaults are used only when
            // there are none.
            if ((((stageDescriptor.optionValues).Count == 0) && (stageDescriptor.stageInterface.options != null)))
            {
                // A new collection is built so the descriptor's empty list is left untouched.
                initialOptionValues = new DefinitionPropertyCollection();
                foreach (Option option in stageDescriptor.stageInterface.options)
                {
                    DefinitionProperty property = new DefinitionProperty();
                    property.name = option.name;
                    property.value = option.defaultValue;
                    initialOptionValues.Add(property);
                }

            }

            // Retrieve option value property
            IDictionary optionValues = (stageOptionsModel as IOptionModel).OptionValues;
            IDictionary previousInitialValues = stageOptionsModel.InitialOptionValues;

            foreach (DefinitionProperty property in initialOptionValues)
            {
                // A null value is replaced with empty in place, and for descriptor-supplied
                // properties that change stays on the descriptor.
                if (property.value == null)
                {
                    property.value = String.Empty;
                }

                // Set the global option definition value
                if (!optionValues.Contains(property.name))
                {
                    optionValues.Add(property.name, property.value);
                }

                // Set the initial option definition value
                if (!previousInitialValues.Contains(property.name))
                {
                    previousInitialValues.Add(property.name, property.value);
                }
            }

        }


        /// <summary>
        /// indentify if it's dynamic stage
        /// </summary>
        /// <returns></returns>
        public bool IsDynamicStage()
        {
            bool isDynamic = false;

            StageInfo stageInfo = this.StageInfo;
            if (stageInfo != null)
            {
                StageDescriptor descriptor = stageInfo.Descriptor;
                // A stage is dynamic when its descriptor name differs from its typeName.
                if (descriptor != null && 
                    (false == descriptor.name.Equals(descriptor.typeName)))
                {
                    isDynamic = true;
                }
            }
            return isDynamic;
        }

    }
}
