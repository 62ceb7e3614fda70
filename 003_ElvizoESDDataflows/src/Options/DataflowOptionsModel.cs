using System;
using System.Collections;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
namespace Elvizo.ESD.Dataflows.Options
{
	/// <summary>
	/// The view model for Dataflow option management.
	/// </summary>
	public class DataflowOptionsModel
	{
		#region Attributes

		private Dataflow dataflow;
		private DataflowOptionCollection dataflowOptions;
		private OptionItems optionItems;
		private StageOptionsItems stageOptionsItems;
		private Hashtable stageIDSNames;

		#endregion

		#region Constructor(s)

		/// <summary>
		/// View model constructor.
		/// </summary>
		/// <param name="dataflow"></param>
		public DataflowOptionsModel(Dataflow dataflow)
		{
			// The constructor loads everything up front, so the dataflow and its Metadata must be
			// non-null and the metadata must be a DataflowMetadata; otherwise the cast yields null
			// and the next line throws.
			this.dataflow = dataflow;
			DataflowMetadata metadata = dataflow.Metadata as DataflowMetadata;
			this.dataflowOptions = metadata.DataflowOptions;

			// Option items are loaded before stage items, but neither step reads the other's
			// results, so the order is free.
			LoadOptionItems();
			LoadStageItems();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Option items for the Dataflow.
		/// </summary>
		public OptionItems Options
		{
			get {return optionItems;}
		}

		/// <summary>
		/// Stage option items for the Dataflow. 
		/// </summary>
		public StageOptionsItems StageOptions
		{
			get {return stageOptionsItems;}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns a stage name for a given stage ID.
		/// </summary>
		/// <param name="StageID"></param>
		/// <returns></returns>
		public string GetStageName(string StageID)
		{
			// Returns null for an unknown ID, because Hashtable indexing does not throw on a
			// missing key.
			return (string)stageIDSNames[StageID];
		}

		/// <summary>
		/// Determines whether a stage is in the the list of stages available for targeting.
		/// </summary>
		/// <param name="StageID"></param>
		/// <returns></returns>
		public bool StageExists(string StageID)
		{
			// A stage whose Label is null counts as absent here even though its ID was added.
			if (stageIDSNames[StageID] != null) 
				return true;
			return false;
		}

		/// <summary>
		/// Validates the name and default value of the optionItem and returns the validation messages.
		/// </summary>
		/// <param name="optionItem"></param>
		/// <param name="Modifying"></param> 
		/// <returns></returns>
		public ArrayList ValidateOptionItem(OptionItem optionItem, bool Modifying)
		{
			ArrayList MessageArray = new ArrayList();
			
			ValidateOptionName(optionItem, MessageArray, Modifying);
			ValidateOptionDefault(optionItem, MessageArray);

			return MessageArray;
		}

		/// <summary>
		/// Persists the dataflow options information into the dataflow.
		/// </summary>
		public void Save()
		{
			// Save rebuilds the option list from optionItems every time, so any option removed
			// from optionItems disappears from the dataflow.
			DataflowMetadata dataflowMetadata = dataflow.Metadata as DataflowMetadata;
			
			//Clear the current option values
			if (dataflowMetadata.DataflowOptions != null)
			{
				dataflowMetadata.DataflowOptions.Clear();
			}
			else
			{
				dataflowMetadata.DataflowOptions = new DataflowOptionCollection();
			}

			foreach(OptionItem item in optionItems)
			{
				OptionTargetCollection targets = new OptionTargetCollection();
				DataflowOption option = new DataflowOption();

				//Add includes transforms if calculated 
				if (item.IncludesTransforms)
				{
					// The "transforms" group target goes first, ahead of "all" or the individual
					// stage targets.
					targets.Add(new GroupTarget("transforms"));
				}

				//Add the rest of the targets
				if (item.OptionTarget == OptionItem.ApplysTo.AllStages)
				{
					// With AllStages set, any stage targets still held in item.Targets are
					// dropped.
					targets.Add(new GroupTarget("all"));
				}
				else
				{
					//Add all of the stages
					foreach(OptionTarget target in item.Targets)
						targets.Add(target);
				}

				option.Option = item.Option;
				
				// create a new targets object on the Option if it doesn't already exist
				// so we don't hit a null reference exception when adding targets later
				if (option.Targets == null)
					option.Targets = new DataflowOptionTargets();
				
				option.Targets.Items = targets.ToArray();
				
				((dataflow.Metadata as DataflowMetadata)).DataflowOptions.Add(option);
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Checks that the default is entered and is a legal value when legal values are defined.
		/// </summary>
		/// <param name="optionItem"></param>
		/// <param name="MessageArray"></param>
		private void ValidateOptionDefault(OptionItem optionItem, ArrayList MessageArray)
		{
			// The default is only checked when legal values exist; free-form options may keep a
			// blank default.
			if (optionItem.Option.legalValues.Count > 0)
			{
				if (optionItem.Option.defaultValue.Trim() == "")
				{	MessageArray.Add(DataflowOptions.BlankDefaultMsg);
				}
				else if (!optionItem.Option.legalValues.ContainsValue(optionItem.Option.defaultValue))
				{	MessageArray.Add(DataflowOptions.DefaultNotLegalMsg);
				}
			}

		}

		/// <summary>
		/// Checks that the option name is entered.
		/// </summary>
		/// <param name="optionItem"></param>
		/// <param name="MessageArray"></param>
		/// <param name="Modifying"></param>
		private void ValidateOptionName(OptionItem optionItem, ArrayList MessageArray, bool Modifying)
		{
			// Throws if the option name is null rather than reporting a blank-name message;
			// Modifying is not used here.
			if (optionItem.Option.name.Trim() == "")
			{	MessageArray.Add(DataflowOptions.BlankNameMsg);
			}
		}

		/// <summary>
		/// Load existing dataflow options.
		/// </summary>
		private void LoadOptionItems()
		{
			optionItems = new OptionItems();
			if (dataflowOptions != null)
			{
				LoadOptionList();
			}			
		}

		/// <summary>
		/// Load existing option overrides for stages.
		/// </summary>
		private void LoadStageItems()
		{
			stageOptionsItems = new StageOptionsItems();
			// Used a hashtable to take advantage of its uniqueness checking.
			stageIDSNames = new Hashtable();

			// Every structure node is expected to be non-null; Nodes itself must be non-null for
			// Length to be read.
			if (dataflow.Structure.Nodes.Length > 0)
				LoadStageOptionsList();
		}

		private void LoadStageOptionsList()
		{
			foreach (IDataflowNode node in dataflow.Structure.Nodes)
			{
				if (node is IDataflowStage)
				{
					StageOptionsItem stageOptionsItem = null;

					Stage stage = node as Stage;
					if (stage != null)
					{
						// Hashtable.Add throws on a duplicate key, so two stages sharing a StageID
						// stop the load.
						stageIDSNames.Add(stage.StageMetadata.StageID, stage.StageMetadata.Label);
						
						// transformer stages are hidden from the list.
						if (stage.StageMetadata.DescriptorName != "transformer")
						{
							if (stage.Model != null)
							{
								// include options declared in the stage interface options
								if (stage.Model is IStageOptionsModel)
								{
									stageOptionsItem = new StageOptionsItem
										(
										stage.StageMetadata.StageID,
										stage.StageMetadata.Label,
										ConvertToFieldDefs(stage.StageMetadata.StageInfo.Descriptor.stageInterface.options)
										);
								}
								
								// If it is a dynamic option model, check for any dynamic options
								IDynamicOptions dynamicOp = stage.Model as IDynamicOptions;
								if (dynamicOp != null)
								{
									// An item built from the interface options above is reused, so
									// dynamic options are appended to it rather than replacing it.
									if (stageOptionsItem == null)
										stageOptionsItem = new StageOptionsItem
											(
											stage.StageMetadata.StageID,
											stage.StageMetadata.Label,
											ConvertToFieldDefs(stage.StageMetadata.StageInfo.Descriptor.stageInterface.options)
											);

									ExtractDynamicOptions(stageOptionsItem, dynamicOp);
								}

								// If it is an embedded flow stage, add options from the child flow
								if (stage.IsEmbeddedFlow)
								{
									if (stageOptionsItem == null)
										stageOptionsItem = CreateStageOptionsItem(stage);

									AddEmbeddedFlowOptions(stage, stageOptionsItem);
								}
							}
							
							// Every non-transformer stage gets an entry, even one with no model or
							// options, so the list shows every visible stage.
							if (stageOptionsItem == null)
								stageOptionsItem = CreateStageOptionsItem(stage);
							
							stageOptionsItems.Add(stageOptionsItem);
						}
					}
				}
			}
		}

		private StageOptionsItem CreateStageOptionsItem(Stage stage)
		{
			StageOptionsItem stageOptionsItem = new StageOptionsItem();
			stageOptionsItem.StageID = stage.StageMetadata.StageID;
			stageOptionsItem.StageLabel = stage.StageMetadata.Label;

			// create an option collection because while they may not be options exposed by the stage,
			// there may exist some level of options associated with them being the stage of a child flow
			stageOptionsItem.Options = new FieldDefinitionCollection();

			return stageOptionsItem;
		}

		private void AddEmbeddedFlowOptions(Stage stage, StageOptionsItem stageOptionsItem) 
		{ 
			Dataflow childFlow = stage.ChildDataflow;
			// Each missing link in the child flow chain leaves the stage's options as they are
			// instead of failing.
			if (childFlow == null)
				return;

			DataflowMetadata meta = childFlow.Metadata as DataflowMetadata;
			if (meta == null)
				return;

			DataflowOptionCollection options = meta.DataflowOptions;
			if (options == null)
				return;

			FieldDefinitionCollection fields = stageOptionsItem.Options;

			//otherwise the options are converted to field definitions and loaded
			foreach (DataflowOption option in options)
			{
				// Only the child flow's option definitions are listed; their targets are ignored.
				FieldDefinition field = new FieldDefinition(option.Option);
				fields.AddFieldDefinition(field);
			}
		}

		private FieldDefinitionCollection ConvertToFieldDefs(OptionCollection options)
		{
			FieldDefinitionCollection newFields = new FieldDefinitionCollection();

			if (options != null)
			{
				foreach (Option option in options)
				{
					FieldDefinition newField = new FieldDefinition(option);
					newFields.AddFieldDefinition(newField);
				}
			}

			return newFields;
		}

		private void ExtractDynamicOptions(StageOptionsItem stageOptionsItem, IDynamicOptions dynamicOptions)
		{
			if (dynamicOptions != null)
			{
				if (dynamicOptions.DynamicOptions != null)
				{
					// The DynamicOptions property maps option names to default values.  Since the FieldDefinition
					// is what we want to put in the collection, and since its properties are fixed, we have to
					// build a bunch of FieldDefinitions to match the key and value given in each dynamic option.
					foreach (string optionName in dynamicOptions.DynamicOptions.Keys)
					{
						FieldDefinition newField =
							new FieldDefinition
							(
							new Option
							{
								Name = optionName,
								Label = optionName,
								DefaultValue = dynamicOptions.DynamicOptions[optionName],
								LegalValues = new LegalValueCollection()
							}
							);

						stageOptionsItem.Options.AddFieldDefinition(newField);
					}
				}
			}
		}

		private void LoadOptionList()
		{
			OptionItem optionItem;

			foreach (DataflowOption dataflowOption in dataflowOptions)
			{
				optionItem = new OptionItem();

				// Option Target from DataflowOption construction.
				optionItem.Option = (Option)dataflowOption.Option.Clone();

				// Every stored option must have non-null Targets, or this line throws.
				OptionTargetCollection targetCollection = new OptionTargetCollection(dataflowOption.Targets.Items);

				optionItem.IncludesTransforms = targetCollection.IncludesTransforms();

				// An "all" target wins over any individual stage targets stored alongside it.
				if (targetCollection.ApplysToAllStages())
				{
					optionItem.OptionTarget = OptionItem.ApplysTo.AllStages;
				}
				else
				{
					optionItem.OptionTarget = OptionItem.ApplysTo.SelectedStages;
					optionItem.Targets = targetCollection.StageTargets();
				}
                optionItems.Add(optionItem);
			}
		}
		#endregion
	}
}
