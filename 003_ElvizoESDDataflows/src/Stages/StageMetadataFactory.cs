using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using log4net;
using Spring.Context;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Help;

using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Stages.Views;
using Elvizo.ESD.Dataflows.Stages.Views.Options;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

using Elvizo.ESD.Options.OptionsView.ErrorView;

using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages
{
	/// <summary>
	/// Creates stage metadata from stage info names or stage definitions.
	/// </summary>
	public class StageMetadataFactory : IApplicationContextAware
	{
		#region Log
		///Global reference to log4net logging
		private static readonly log4net.ILog log =
				log4net.LogManager.GetLogger(typeof(StageMetadataFactory));
		#endregion
		

		/// <summary>
		/// Every stage info the factory reads comes from this map. Unknown names from definitions
		/// are added to it as stubs, so the map grows as definitions are read.
		/// </summary>
		private StageInfoMap stageInfoMap;
		private EventHelper eventHelper = null;
		private IApplicationContext applicationContext = null;

		/// <summary>
		/// Gets or sets the stage info helper
		/// </summary>
		/// <value>The stage info helper.</value>
		public StageInfoHelper StageInfoHelper { get; set; }

		///<summary>
		/// The service's EventMediator for publishing events.
		///</summary>
		///<value>Returns the EventMediator, also sets the object to be used as the EventMediator.
		///It will throw an argument exception if the value is null.</value>
		public IEventMediator EventMediator
		{
			// eventHelper is created in the constructor, so both accessors work as soon as the
			// object exists.
			get
			{
				return eventHelper.EventMediator;
			}
			set
			{
				eventHelper.EventMediator = value;
			}
		}

		/// <summary>
		/// Gets or sets the model manager.
		/// </summary>
		/// <value>The model manager.</value>
		public ModelManager ModelManager { get; set; }

		/// <summary>
		/// Gets or sets the view manager.
		/// </summary>
		/// <value>The view manager.</value>
		public ViewManager ViewManager { get; set; }

		/// <summary>
		/// Gets or sets the painter manager.
		/// </summary>
		/// <value>The painter manager.</value>
		public PainterManager PainterManager { get; set; }

		/// <summary>
		/// Gets or sets the help manager.
		/// </summary>
		/// <value>The help manager.</value>
		public HelpManager HelpManager { get; set; }

		/// <summary>
		/// stage info map.
		/// </summary>
		/// <param name="newStageInfoMap">New stage info map.</param>
		public StageMetadataFactory(StageInfoMap newStageInfoMap)
		{
			HelpManager = null;
			PainterManager = null;
			ViewManager = null;
			ModelManager = null;
			StageInfoHelper = null;
			
			// A null map throws ArgumentNullException, because every lookup below depends on it.
			if (newStageInfoMap == null)
			{
				throw new ArgumentNullException("newStageInfoMap");
			}

			this.stageInfoMap = newStageInfoMap;
    	
			// Subscribes to view and painter change events, so a stage built here gets its view,
			// help or painter rebuilt when those events fire.
			InitializeEventSubscriptions();
    	
			log.Debug("Constructed");
		}

		/// <summary>
		/// Initializes the event subscriptions.
		/// </summary>
		private void InitializeEventSubscriptions()
		{
			IEventSubscription[] subscriptions =
				new IEventSubscription[]
					{
						new EventSubscription(typeof(NodeViewChangedEvent), new EventFiredHandler(OnNodeViewChangedEvent)),
						new EventSubscription(typeof(NodePainterChangedEvent), new EventFiredHandler(OnNodePainterChangedEvent))
					};
			eventHelper = new EventHelper(subscriptions);
		}

		/// <summary>
		/// Creates the stage metadata.
		/// </summary>
		/// <param name="stageInfoName">Name of the stage info.</param>
		/// <returns></returns>
		public StageMetadata CreateStageMetadata(string stageInfoName)
		{
			log.Debug(string.Format("CreateStageMetadata with name {0}", stageInfoName));
			// Starts from a known name, so stageInfoMap should already hold it. Unlike the
			// definition overload, no stub is created here.
			StageMetadata stageMetadata = new StageMetadata(this.stageInfoMap, stageInfoName);
			stageMetadata.EventMediator = EventMediator;
			
			//Diagnose the stage info provided coming in
			StageInfo stageInfo = stageInfoMap[stageInfoName];
			
			// Set the model for the new stage
			SetModel(stageMetadata, stageInfo);

			// Set the stage options model
			IStageOptionsModel optionsModel = SetupOptionsModel(stageMetadata, stageInfo,
				1, false,
				10000, null);

			// Set the view for the new stage
			string viewID = SetView(stageMetadata, stageInfo, optionsModel);

			// Set the painter for the new stage
			string painterID = SetPainter(stageMetadata, stageInfo, stageInfo.Descriptor.configurable);

			// Set the help for the new stage
			SetHelp(viewID, painterID, stageMetadata, stageInfo);

			return stageMetadata;
		}

		/// <summary>
		/// Creates the stage metadata.
		/// </summary>
		/// <param name="stageDef">a stage definition in a script file.</param>
		/// <returns></returns>
		public StageMetadata CreateStageMetadata(StageDefinition stageDef)
		{
			// When the definition has no stageItemName, one is derived: "source" becomes
			// "fileSource", "sink" becomes "fileSink", and any other stage keeps its stage name.
			// The derived property is not added back to the definition.
			DefinitionProperty stageItemName = stageDef.properties.Find("stageItemName");
			if (stageItemName == null)
			{
				stageItemName = new DefinitionProperty();
				stageItemName.Name = "stageItemName";
				if (stageDef.stageName == "source")
				{
					stageItemName.Value = "fileSource";
				}
				else if (stageDef.stageName == "sink")
				{
					stageItemName.Value = "fileSink";
				}
				else
				{
					stageItemName.Value = stageDef.stageName;
				}
			}
			log.Debug(string.Format("CreateStageMetadata from stage definition with name {0}", stageItemName.Value));
			string stageInfoName = stageDef.stageName;
			// An unknown stage name gets an EmptyStageDescriptor stub so the lookup below still
			// succeeds. HasMissingStageInfo later reports such stubs as missing.
			if (!stageInfoMap.Contains(stageInfoName))
			{
				CreateMissingStageInfo(stageInfoName, stageDef);
			}
			
			//Diagnose the stage info provided coming in
			StageInfo stageInfo = stageInfoMap[stageInfoName];
			StageMetadata stageMetadata = new StageMetadata(stageDef.id, this.stageInfoMap,
			                                                stageInfoName);
			// ServerId must be set before SetModel, which only fills it from the stage info while
			// it is still null.
			if (stageDef.serverIdSpecified && stageDef.serverId != null)
			{
				stageMetadata.ServerId = stageDef.serverId;
			}
			
			// Set the model for the new stage
			SetModel(stageMetadata, stageInfo);
			
			// Set the stage options model
			SetupOptionsModel(stageMetadata, stageInfo, stageDef);
			
			// Set the stage settings model
			SetupSettingsModel(stageMetadata, stageDef);
			
			bool isUnconfig = IsStageUnconfig(stageInfo, stageDef);
			// Set the painter for the new stage
			string painterID = SetPainter(stageMetadata, stageInfo, isUnconfig);
			// The label is assigned after SetPainter, which overwrites it with a generated one. A
			// null label becomes an empty string rather than keeping the generated value.
			if (stageDef.label != null)
			{
				stageMetadata.Label = stageDef.label;
			}
			else
			{
				stageMetadata.Label = string.Empty;
			}
			
			// Set the view for the new stage
			string viewID = SetView(stageMetadata, stageInfo);

			stageMetadata.EventMediator = EventMediator;
			
			// Set the help for the new stage
			SetHelp(viewID, painterID, stageMetadata, stageInfo);
			
			return stageMetadata;
		}

		/// <summary>
		/// Determines whether this stage is unconfigured
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is stage unconfig the specified stageInfo stageDef; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='stageInfo'>
		/// Stage info.
		/// </param>
		/// <param name='stageDef'>
		/// Stage def.
		/// </param>
		private bool IsStageUnconfig(StageInfo stageInfo, StageDefinition stageDef)
		{
			bool unconfig = false;
			StageDescriptor descriptor = stageInfo.Descriptor;
			// Rules: a stage that is not configurable is never unconfigured. With settings, an
			// empty or null settings text makes it unconfigured. Without settings and not a
			// service, it is unconfigured when the descriptor declares options but the definition
			// supplies none. A configurable service without settings is never unconfigured.
			if (descriptor.configurable)
			{
				if (descriptor.hasSettings)
				{
					// if the stage has settings, it is unconfigured when the given settings is empty
					if (string.IsNullOrEmpty(stageDef.settings))
					{
						unconfig = true;
					}
				}
				else if (!descriptor.service)
				{
					// if the stage has no settings, it is unconfigured when its options config definition is not empty, 
					// but stageDef options is empty
					if (descriptor.stageInterface.options.Count > 0 && stageDef.options.Count == 0)
					{
						unconfig = true;
					}
				}
			}

			return unconfig;
		}

		/// <summary>
		/// Determines whether the specified stage info exists in the map.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the specified stage name has missing stage info; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='stageInfoName'>
		/// Stage info name.
		/// </param>
		public bool HasMissingStageInfo(string stageInfoName)
		{
			bool ret = false;
			if (!stageInfoMap.Contains(stageInfoName))
			{
				ret = true;
			}
			else
			{
				StageInfo stageInfo = stageInfoMap[stageInfoName];
				// A stub made by CreateMissingStageInfo stays in the map, so a name counts as
				// missing both when it is absent and when it maps to an EmptyStageDescriptor.
				if (stageInfo != null && stageInfo.Descriptor != null && stageInfo.Descriptor is EmptyStageDescriptor)
				{
					ret = true;
				}
			}

			return ret;
		}

		public void ReloadStageInfoMap()
		{
			this.stageInfoMap.Load();
		}

		private void SetupSettingsModel(StageMetadata stageMetadata, StageDefinition stageDef)
		{
			log.Debug("SetupSettingsModel");
			
			// Only models implementing IStageSettingsModel take these values. The runtime values
			// are copied again here, so a model implementing both interfaces gets the definition's
			// values through each.
			IStageSettingsModel stageSettingsModel = stageMetadata.StageModel as IStageSettingsModel;
			if (stageSettingsModel != null)
			{
				log.Debug(string.Format("Setting stage settings: {0}", stageDef.settings));
				
				stageSettingsModel.Settings = stageDef.settings;
				stageSettingsModel.NumberOfRuntimeInstances = stageDef.numInstances;
				stageSettingsModel.BatchSize = stageDef.batchSize;
				stageSettingsModel.Distributed = stageDef.distributed;
				stageSettingsModel.GroupFieldName = stageDef.groupFieldName;
				stageSettingsModel.IsDistributable = stageMetadata.IsDistributable;
			}
		}

		/// <summary>
		/// Create and add a missing stage info of name stageName
		/// </summary>
		/// <param name='stageName'>
		/// Stage name.
		/// </param>
		private void CreateMissingStageInfo(string stageName, StageDefinition stageDef)
		{
			log.Error(string.Format("Creating missing stage info for stage {0}", stageName));
			// Logged at error level because the name is absent from the map. The stub keeps the
			// definition it came from.
			EmptyStageDescriptor stageDescriptor = new EmptyStageDescriptor(stageName, stageDef);
			StageInfo stageInfo = this.StageInfoHelper.CreateEmptyStageInfo(stageName, stageDescriptor);
			stageInfoMap.Add(stageInfo);
		}

		/// <summary>
		/// Sets the model.
		/// </summary>
		/// <param name="stageMetadata">The stage metadata.</param>
		/// <param name="stageInfo">The stage info.</param>
		private void SetModel(StageMetadata stageMetadata, StageInfo stageInfo)
		{
			log.DebugFormat("SetModel for {0}", stageInfo.Name);
			// Without a ModelManager, no model is assigned here.
			if (ModelManager != null)
			{
				string modelID = ModelManager.Add(stageInfo.ConsoleItem.ModelDefinition);
				IStageModel stageModel = ModelManager.Get(modelID) as IStageModel;
				// A model that is not an IStageModel throws InvalidOperationException, but it has
				// already been added to ModelManager by then.
				if (stageModel != null)
				{
					stageMetadata.StageModel = stageModel;
					// A ServerId already taken from the definition wins. The stage info's ServerId
					// is used only when the descriptor lists server defaults.
					if (stageMetadata.ServerId == null && stageInfo.Descriptor.serverStageDefaults != null)
					{
						stageMetadata.ServerId = stageInfo.ServerId;	
					}
				}
				else
				{
					throw new InvalidOperationException("Given model is not an IStageModel");
				}
			}
		}

		/// <summary>
		/// Sets up the options model.
		/// </summary>
		/// <param name="stageMetadata">The stage metadata.</param>
		/// <param name="stageInfo">The stage info.</param>
		/// <param name="numberOfRuntimeInstance">number of runtime instances</param>
		/// <param name="batchSize">batch size</param>
		/// <param name="distributed">support partitioning</param>
		/// <param name="groupFieldName">the field name that is used for partitioning</param>
		/// <returns>the stage options model</returns>
		private IStageOptionsModel SetupOptionsModel(StageMetadata stageMetadata,
													StageInfo stageInfo,
													int numberOfRuntimeInstance,
													bool distributed, int batchSize, string groupFieldName)
		{
			log.DebugFormat("SetupOptionsModel for {0}", stageInfo.Name);
			IStageOptionsModel stageOptionsModel = stageMetadata.StageModel as IStageOptionsModel;
			if (stageOptionsModel != null)
			{
				stageOptionsModel.NumberOfRuntimeInstances = numberOfRuntimeInstance;
				stageOptionsModel.BatchSize = batchSize;
				stageOptionsModel.Distributed = distributed;
				stageOptionsModel.GroupFieldName = groupFieldName;
				stageOptionsModel.IsDistributable = stageMetadata.IsDistributable;
				
				//Set the default option values from StageInfo
				StageDescriptor stageDescriptor = stageInfo.Descriptor;
				
				// The descriptor defaults go in first. The definition overload then overwrites
				// them through OverrideModelOptionValues.
				stageMetadata.SetModelOptionValues(stageOptionsModel, stageDescriptor);
				
				// Set Options Metadata
				SetModelOptionValuesSchema(stageOptionsModel, stageDescriptor);
			}
				
			return stageOptionsModel;
		} // SetupOptionsModel()

		private void SetupOptionsModel(StageMetadata stageMetadata, StageInfo stageInfo, StageDefinition stageDef)
		{
			log.DebugFormat("SetupOptionsModel for {0}", stageInfo.Name);
			
			// First setup the options model with default settings from StageInfo
			SetupOptionsModel(stageMetadata, stageInfo, stageDef.numInstances, stageDef.distributed, stageDef.batchSize, stageDef.groupFieldName);
			
			// Then, override the model preference with that from the given stage definition                           
			OverrideModelOptionValues(stageMetadata.StageModel as IStageOptionsModel, stageDef);
		}

		/// <summary>
		/// Sets the model options.
		/// </summary>
		///	<param name="stageOptionsModel">The options model.</param>
		/// <param name="stageDescriptor">The stage descriptor.</param>
		private void SetModelOptionValuesSchema(IStageOptionsModel stageOptionsModel,
										StageDescriptor stageDescriptor)
		{
			// OptionMetadata is always replaced, with an empty schema when the descriptor declares
			// no options. There is one field per option, in descriptor order.
			FieldDefinitionCollection optionsSchema = new FieldDefinitionCollection();
			OptionCollection optionsDefinitionCollection = stageDescriptor.stageInterface.options;
			if (optionsDefinitionCollection != null)
			{
				foreach (Option optionConfigurationDef in optionsDefinitionCollection)
				{
					FieldDefinition fieldDefinition = new FieldDefinition(optionConfigurationDef);
					optionsSchema.AddFieldDefinition(fieldDefinition);
				}
			}
			stageOptionsModel.OptionMetadata = optionsSchema;
		}

		private void OverrideModelOptionValues(IStageOptionsModel stageOptionsModel, StageDefinition stageDef)
		{
			if (stageOptionsModel != null && stageDef != null)
			{
				DefinitionPropertyCollection optionsDefinitionCollection = stageDef.options;

				Hashtable optionValues = stageOptionsModel.OptionValues;
					
				// First iteration: set Options model values from StageDefinition option values
				if (optionsDefinitionCollection.Count > 0)
				{
					// Set whenever the definition lists any option, even if none of its names
					// matches a known option.
					stageOptionsModel.IsGlobalOptionsOverriden = true;

					foreach (DefinitionProperty definitionProperty in optionsDefinitionCollection)
					{
						// A null value is turned into an empty string on the definition itself,
						// not only in the model.
						if (definitionProperty.value == null)
						{
							definitionProperty.value = string.Empty;
						}
						// Only names already present from the descriptor defaults are overwritten.
						// Unknown names in the definition are dropped.
						if (optionValues.Contains(definitionProperty.name))
						{
							optionValues[definitionProperty.name] = definitionProperty.value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the view.
		/// </summary>
		/// <param name="stageMetadata">The stage metadata.</param>
		/// <param name="stageInfo">The stage info.</param>
		private string SetView(StageMetadata stageMetadata, StageInfo stageInfo, IStageOptionsModel model)
		{
			log.DebugFormat("SetView for {0}", stageInfo.Name);
			string viewID;

			//Create error view, when looking at console-type definition, it does not exist
			bool isStageError = ErrorView.ERROR_VIEW.Equals(stageInfo.ConsoleItem.ViewDefinition);
			// A console item whose view definition is the error view marks the stage as missing.
			// It gets an error view that names the stage label.
			if (isStageError)
			{
				viewID = SetMissingStageErrorView(stageMetadata, stageInfo);
			}
			else if (model != null && (stageInfo.ConsoleItem.ModelDefinition == "DefaultStageModel" || stageInfo.ConsoleItem.ModelDefinition == "DefaultSettingsStageModel"))
			{
				viewID = SetDataflowNodeOptionsView(stageInfo);
			}
			else
			{
				viewID = SetNormalView(stageInfo);
			}
			
			if (viewID != null)
			{
				// Remove existing view from help and view manager
				if (stageMetadata.StageView != null && isStageError == false)
				{
					this.HelpManager.Remove(stageMetadata.StageView.ID);
					this.ViewManager.Remove (stageMetadata.StageView);
		
					//Dispose the current view to get rid of the IOptionView
					var disposableView = stageMetadata.StageView as IDisposable;
					if (disposableView != null)
					{
						disposableView.Dispose();
					} 
				}
				var stageView = this.ViewManager.Get(viewID);
				stageMetadata.StageView = stageView;
			}

			return viewID;
		}

		/// <summary>
		/// Sets the view.
		/// </summary>
		/// <param name="stageMetadata">The stage metadata.</param>
		/// <param name="stageInfo">The stage info.</param>
		private string SetView(StageMetadata stageMetadata, StageInfo stageInfo)
		{
			return SetView(stageMetadata, stageInfo, stageMetadata.StageModel as IStageOptionsModel);
		}

		/// <summary>
		/// sets the data flow node view
		/// </summary>
		/// <param name="stageInfo">stage info</param>
		private string SetDataflowNodeOptionsView(StageInfo stageInfo)
		{
			// Without a ViewManager this returns null, so SetView assigns no view.
			if (ViewManager == null)
			{
				return null;
			}

			string viewID = ViewManager.Add(stageInfo.ConsoleItem.ViewDefinition);
			IView view = ViewManager.Get(viewID);
			bool hasOptions = (stageInfo.Descriptor.stageInterface.options.Count > 0);
			var dataflowNodeOptionsView = new DataflowNodeOptionsView(view as ESD.Options.OptionsView.Wrapper.IOptionView,
					                                          stageInfo.ConsoleItem.ModelDefinition, hasOptions)
			{
				ModelManager = this.ModelManager,
				ViewManager = this.ViewManager,
				EventMediator = this.EventMediator
			};
			ViewManager.Add(dataflowNodeOptionsView);

			// The flags go on both the inner view and its wrapper. The wrapper's ID is returned,
			// so StageView and help refer to the wrapper.
			SetHasRuntimeInstances(stageInfo, view);
			SetHasRuntimeInstances(stageInfo, dataflowNodeOptionsView);
			SetIsDistributable(stageInfo, view);
			SetIsDistributable(stageInfo, dataflowNodeOptionsView);

			return dataflowNodeOptionsView.ID;
		}

		/// <summary>
		/// sets the normal view
		/// </summary>
		/// <param name="stageInfo">stage info</param>
		private string SetNormalView(StageInfo stageInfo)
		{
			log.DebugFormat("SetView for {0}", stageInfo.Name);
			
			// The view definition is the set used for the stage view settings dialog.
			string viewID = null;
			if (ViewManager != null)
			{
				viewID = ViewManager.Add(stageInfo.ConsoleItem.ViewDefinition);
			}
			if (ViewManager != null&& viewID != null)
			{
				var view = ViewManager.Get(viewID);
				SetHasRuntimeInstances(stageInfo, view);
				SetIsDistributable(stageInfo, view);
			}

			return viewID;
		}
		
		/// <summary>
		/// sets if the hasRuntimeInstances property on IHasRuntimeInstances
		/// </summary>
		/// <param name="stageInfo">stage info</param>
		/// <param name="view">iview that gets set as a IHasRuntimeInstances</param>
		
		private void SetHasRuntimeInstances(StageInfo stageInfo, IView view)
		{
			// HasRuntimeInstances mirrors the descriptor's passthrough flag.
			if (view != null && view is ESD.Options.OptionsView.Wrapper.IHasRuntimeInstances)
			{
				((ESD.Options.OptionsView.Wrapper.IHasRuntimeInstances) view).HasRuntimeInstances = stageInfo.Descriptor.passthrough;
			}
		}
		
		/// <summary>
		/// sets if the isDictributable property on IHasRuntimeInstances
		/// </summary>
		/// <param name="stageInfo">stage info</param>
		/// <param name="view">iview that gets set as a IHasRuntimeInstances</param>
		private void SetIsDistributable(StageInfo stageInfo, IView view)
		{
			if (view != null && view is ESD.Options.OptionsView.Wrapper.IDistributable)
			{
				((ESD.Options.OptionsView.Wrapper.IDistributable) view).IsDistributable = stageInfo.Descriptor.distributable;
			}
		}
		
		
		

		/// <summary>
		/// Sets the missing stage error view.
		/// </summary>
		/// <param name="stageMetadata">The stage metadata.</param>
		/// <param name="stageInfo">The stage info.</param>
		private string SetMissingStageErrorView(StageMetadata stageMetadata, StageInfo stageInfo)
		{
			string[] parameters = new string[] { stageMetadata.Label };
			return SetErrorView(ErrorView.MessageId.MissingStage, parameters);
		}


		private string SetErrorView(ErrorView.MessageId messageId, string[] parameters)
		{
			string viewID = null;
			if (ViewManager != null)
			{
				var errorView = new ErrorView(messageId, parameters);
				ViewManager.Add(errorView);
				viewID = errorView.ID;
			
			}
			return viewID;
		}

		/// <summary>
		/// Sets the help.
		/// </summary>
		/// <param name="stageMetadata">The stage metadata.</param>
		/// <param name="stageInfo">The stage info.</param>
		private void SetHelp(string viewID, string painterID, StageMetadata stageMetadata, StageInfo stageInfo)
		{
			if (ViewManager != null)
			{
				var view = this.ViewManager.Get(viewID);
				// PainterManager must be set whenever ViewManager is, because it is used here
				// without a check.
				var painter = this.PainterManager.Get(painterID);
				if (view != null && painter != null && this.HelpManager != null)
				{
					var helpTopic = view as IHelpTopic;
					var helpAssembly = painter as IHelpAssembly;
					// Help comes from the view and painter when both carry it. Otherwise it comes
					// from the console item's help, if any.
					if (helpTopic != null && helpAssembly != null)
					{
						this.HelpManager.AddHelp(view.ID, helpTopic, helpAssembly);
					}
					else
					{
						stageMetadata.StageView = view;
						if (stageInfo.ConsoleItem.Help != null && !stageInfo.ConsoleItem.Help.IsEmpty)
						{
							this.HelpManager.AddHelp(view.ID, view.GetType().Name, stageInfo.ConsoleItem.Help.HelpTopic, stageInfo.ConsoleItem.Help.AssemblyName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the painter.
		/// </summary>
		/// <param name="stageMetadata">The stage metadata.</param>
		/// <param name="stageInfo">The stage info.</param>
		private string SetPainter(StageMetadata stageMetadata, StageInfo stageInfo, bool unconfig)
		{
			log.DebugFormat("SetPainter for {0}", stageInfo.Name);
			string painterID = null;
			IPainter painter = CreatePainter(stageInfo);

			//Add the status painter around the painter, and add it to the painter manager because it may have been a different painter before
			if (painter != null)
			{
				// The returned ID is that of the inner painter, not the StatusPainter wrapper, so
				// help is looked up on the registered painter.
				painterID = painter.ID;

				StatusPainter statusPainter = CreateStatusPainter(stageMetadata, painter, unconfig);
				SetStagePainter(stageMetadata, statusPainter);
			}

			return painterID;
		}

		/// <summary>
		/// Creates the painter.
		/// </summary>
		/// <param name="stageInfo">The stage info.</param>
		/// <returns></returns>
		private IPainter CreatePainter(StageInfo stageInfo)
		{
			IPainter painter = null;
			if (PainterManager != null)
			{
				string painterID = this.PainterManager.Add(stageInfo.ConsoleItem.PainterDefinition);
				painter = this.PainterManager.Get(painterID);
			}
			return painter;
		}

		private StatusPainter CreateStatusPainter(StageMetadata stageMetadata, IPainter painter, bool unconfig)
		{
			StatusPainter statusPainter = new StatusPainter(painter);
			statusPainter.StageUnConfig = unconfig;
			
			//determine if the stage is a remote server...
			ServerStageDefaultsCollection serverStageDefColl = stageMetadata.StageInfo.Descriptor.serverStageDefaults;
			// The server is chosen in this order: the stage's ServerId if set, else the local
			// server, else the first entry. Only a remote choice marks the painter remote.
			if (serverStageDefColl != null)
			{
				serverStageDefaults serverStageDef = null;
				if (stageMetadata.ServerId != null)
				{
					serverStageDef = serverStageDefColl.GetByServerId(stageMetadata.ServerId);
				}
				else
				{
					serverStageDef = serverStageDefColl.GetLocalServer();
				}
				if (serverStageDef == null)
				{
					serverStageDef  = serverStageDefColl[0];
				}
				if (serverStageDef != null && serverStageDef.remote)
				{
					statusPainter.RemoteServer = true;
				}
			}
			return statusPainter;
		}


		private void SetStagePainter(StageMetadata stageMetadata, StatusPainter statusPainter)
		{
			stageMetadata.StagePainter = statusPainter;
			// Each call gives the stage a new unique label. For example, a painter labelled "Sort"
			// yields "Sort-" followed by a new GUID.
			stageMetadata.Label = statusPainter.Label + "-" + Guid.NewGuid();
			// The painter is initialized only when a model exists.
			if (stageMetadata.StagePainter != null && stageMetadata.StageModel != null)
			{
				stageMetadata.StagePainter.Initialize(stageMetadata.StageModel);
			}
		}


		/// <summary>
		/// Called when the event broker fires the NodeViewChangedEvent.
		/// </summary>
		private void OnNodeViewChangedEvent(IApplicationEvent applicationEvent)
		{
			log.Debug("Recived NodeViewChangedEvent");
			NodeViewChangedEvent nodeViewChangedEvent = applicationEvent as NodeViewChangedEvent;
			if (nodeViewChangedEvent != null)
			{
				Stage stage = nodeViewChangedEvent.DataflowNode as Stage;
				if (stage != null)
				{
					StageMetadata stageMetadata = stage.StageMetadata;
					string viewID = SetView(stageMetadata, stageMetadata.StageInfo);
					// Help is refreshed only when the stage already has a painter.
					if (stage.StagePainter != null)
					{
						SetHelp(viewID, stage.StagePainter.ID, stageMetadata, stageMetadata.StageInfo);
					}
				}
			}
		}

		/// <summary>
		/// Called when the event broker fires the NodePainterChangedEvent.
		/// </summary>
		private void OnNodePainterChangedEvent(IApplicationEvent applicationEvent)
		{
			NodePainterChangedEvent nodePainterChangedEvent = applicationEvent as NodePainterChangedEvent;
			if (nodePainterChangedEvent != null)
			{
				Stage stage = nodePainterChangedEvent.DataflowNode as Stage;
				if (stage != null)
				{
					StageMetadata stageMetadata = stage.StageMetadata;
					StageInfo stageInfo = stageMetadata.StageInfo;
					IPainter painter = CreatePainter(stageInfo);
					if (painter != null)
					{
						StatusPainter statusPainter;
						// Keeps the stage's current unconfigured state. Unlike SetStagePainter,
						// this leaves the label alone and does not initialize the new painter with
						// the model.
						statusPainter = CreateStatusPainter(stageMetadata, painter, stage.VisualCue.StageUnConfig);
						stageMetadata.StagePainter = statusPainter;
					}
					//This event is used to update edit properties of stage icon
					eventHelper.FireEvent(new StagePainterChangedEvent(stage));
				}
			}
		}

		/// <summary>
		/// The Spring IoC <see cref="IApplicationContext"/> that this object runs in.
		/// </summary>
		/// <remarks>
		/// <note type="inherit">Subclasses can override this property to perform
		/// custom initialization logic.</note>
		/// </remarks>
		public IApplicationContext ApplicationContext
		{
			get { return applicationContext; }
			set { applicationContext = value; }
		}

	}
	
}
