/*
 * Wraps a StageMetadata as a node on a dataflow canvas, routing name, settings, options, model,
 * view and painter through that metadata and its stage model. The public constructors bind the
 * model to this node and build ports from the descriptor interface; CreateStageFromDefinition
 * instead restores a saved stage's label, options, view data and tablespace. Field lists per port
 * come from the stage model on first request and stay cached until ClearInputOutputFields. Refresh
 * re-reads descriptor information, updates subflow port schemas and the unconfigured cue, then
 * fires events through the mediator, so EventMediator must be set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers;
using Elvizo.ESD.Options.OptionsView;
using Elvizo.ESD.Managers.Help;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Events;

namespace Elvizo.ESD.Dataflows.Stages
{
  /// <summary>
  /// This class represents the concept of a Stage within a Flow, as displayed on a Canvas, in the Dataflows perspective.
  /// </summary>
  public class Stage : AbstractDataflowNode, IDataflowStage
  {
    // Instance fields
    protected StageMetadata stageMetadata = null;
    /// <summary>
    /// Shared with stageMetadata through the EventMediator setter; RefreshView and RefreshPainter
    /// fire their events through it.
    /// </summary>
    private IEventMediator eventMediator = null;
    /// <summary>
    /// Filled from a "ViewData" property of a stored definition in CreateStageFromDefinition, or
    /// through the ViewData setter.
    /// </summary>
    private string viewData;
    private string tablespaceId;
    /// <summary>
    /// Cache of field lists keyed by input port ID, filled lazily by GetInputFields and emptied by
    /// ClearInputOutputFields; outputFields plays the same role for output ports.
    /// </summary>
    private readonly Dictionary<string, IList> inputFields = new Dictionary<string, IList>();
    private readonly Dictionary<string, IList> outputFields = new Dictionary<string, IList>();

    // log4net logger
    private static readonly ILog log = LogManager.GetLogger(typeof(Stage));

    /// <summary>
    /// When set before ports are built, predefined ports become DataflowSubGraphPort instances
    /// instead of Port; it is also the source of DataflowOptions.
    /// </summary>
    public Dataflow ChildDataflow { get; set; }
   

    public string ChildViewData { get; set; }

    public override string Name
    {
      get
      {
        // The node name is stored as the metadata label, so renaming the stage changes that label.
        return stageMetadata.Label;
      }
      set
      {
        stageMetadata.Label = value;
      }
    }

    public string Settings
    {
      get
      {
        log.Debug("get_Settings");
        string settings = null;
        // Yields null when the stage model does not expose settings; the setter likewise drops the
        // value in that case.
        IStageSettingsModel model = stageMetadata.StageModel as IStageSettingsModel;
        if (model != null)
        {
          settings = model.Settings;
        }
        return settings;
      }
      set
      {
        log.Debug("set_Settings");
        IStageSettingsModel model = stageMetadata.StageModel as IStageSettingsModel;
        if (model != null)
        {
          model.Settings = value;
        }
      }
    }

    public string ViewData
    {
    	set
    	{
    		viewData = value;
    	}
    	get
    	{
    		return viewData;
    	}
    }

    public string DescriptorName
    {
      get
      {
        return stageMetadata.DescriptorName;
      }
    }

    public string ConsoleItemName
    {
      get
      {
        return stageMetadata.ConsoleItemName;
      }
    }

    public IList Options
    {
      get
      {

        // Stays null when the model is not an options model, so callers get null rather than an
        // empty list.
        IList returnOptions = null;
        IStageOptionsModel model = stageMetadata.StageModel as IStageOptionsModel;
        if (model != null)
        {
          returnOptions = new ArrayList();
          Hashtable properties = model.OptionValues;
          // Each hashtable entry becomes a DefinitionProperty; list order follows hashtable
          // enumeration, not the order options were set.
          foreach (object key in properties.Keys)
          {
            DefinitionProperty property = new DefinitionProperty();
            property.Name = key as string;
            property.Value = properties[key] as string;
            returnOptions.Add(property);
          }
        }
        return returnOptions;
      }
      set
      {
       IStageOptionsModel model = stageMetadata.StageModel as IStageOptionsModel;
        if (model != null)
        {
          // A fresh table is built, so the model's option values are replaced as a whole rather
          // than merged.
          Hashtable valuePairs = new Hashtable();
          foreach (object element in value)
          {
            // Temporary hack around the fact that this means different things depending on what view you are presenting.
            if (element is IProperty)
            {
              IProperty property = element as IProperty;
              // Only IProperty elements are kept, and a repeated name keeps its last value, e.g.
              // [a=1, a=2] yields a=2.
              if (valuePairs.ContainsKey(property.Name))
              {
                valuePairs[property.Name] = property.Value;
              }
              else
              {
                valuePairs.Add(property.Name, property.Value);
              }
            }
          }
          model.OptionValues = valuePairs;
        }
      }
    }

    public string Configuration
    {
      get
      {
        return stageMetadata.Configuration;
      }
    }

    public override IEventMediator EventMediator
    {
      get
      {
        return eventMediator;
      }
      set
      {
        eventMediator = value;
        // Pushing the mediator down to the metadata keeps both on the same event channel.
        stageMetadata.EventMediator = value;
      }
    }

    public override IModel Model
    {
      get { return stageMetadata.StageModel; }
    }


    public override IView View
    {
      get { return stageMetadata.StageView; }
    }

    public override IPainter StagePainter
    {
      get { return stageMetadata.StagePainter; }
    }

    public override string ID
    {
      get
      {
        return stageMetadata.StageID;
      }
    }

    public StageMetadata StageMetadata
    {
      get
      {
        return stageMetadata;
      }
    }

    public string TablespaceId
    {
      set { tablespaceId = value; }
      get { return tablespaceId; }
    }

    public string Version
    {
      get
      {
        return StageMetadata.StageInfo.Descriptor.version.version;
      }
    }

    public string ServerId
    {
      set
      {
        stageMetadata.ServerId = value;
      }
      get
      {
        return stageMetadata.ServerId;
      }
    }

    public bool IsEmbeddedFlow
    {
      get
      {
        return EmbeddedFlow.Accepts(DescriptorName);
      }
    }

    public bool IsRemote
    {
      get
      {
        // Picks the server defaults entry matching this stage's ServerId; with no ServerId, or no
        // matching entry, it falls back to the first entry and reports that entry's remote flag.
        ServerStageDefaultsCollection serverStageDefaults = this.StageMetadata.StageInfo.Descriptor.serverStageDefaults;
        serverStageDefaults serverStage = null;
        if (ServerId != null)
        {
          serverStage = serverStageDefaults.GetByServerId(ServerId);
        }
        if (serverStage == null)
        {
          serverStage = serverStageDefaults[0];
        }

        return serverStage.remote;
      }
    }

    public bool IsEmptyDescriptor
    {
      get
      {
        return StageMetadata.IsEmptyDescriptor;
      }
    }

    /// <summary>
    /// Required default constructor.
    /// </summary>
    private Stage()
    {
    }

    /// <summary>
    /// Metadata must be non-null; the model is bound to this node and ports are built before the
    /// painter's unconfigured state is copied to the visual cue.
    /// </summary>
    public Stage(StageMetadata newStageMetadata)
    {
      InitializeMetaData(newStageMetadata);
      SetStagePainter(this);
    }

    public Stage(StageMetadata newStageMetadata, Dataflow childFlow)
    {
      // Assigned before InitializeMetaData because SetupPredefinedPorts reads ChildDataflow to
      // choose the port type.
      ChildDataflow = childFlow;
      InitializeMetaData(newStageMetadata);
      SetStagePainter(this);
    }

    private void SetStagePainter(Stage stage)
    {
      // Only a StatusPainter carries the unconfigured flag; with any other painter the visual cue
      // is left as it was.
      StatusPainter stagePainter = stage.StagePainter as StatusPainter;
      if (stagePainter != null)
      {
        stage.VisualCue.StageUnConfig = stagePainter.StageUnConfig;
      }
    }

    private void InitializeMetaData(StageMetadata newStageMetadata)
    {
      if (newStageMetadata == null)
      {
        throw new ArgumentNullException("newStageMetadata");
      }

      stageMetadata = newStageMetadata;
      if (stageMetadata.StageModel != null)
      {
        // The model receives its owning node before Initialize runs, so initialization can reach
        // back to this stage.
        stageMetadata.StageModel.DataflowNode = this;
        stageMetadata.StageModel.Initialize();
      }
      InitializePorts();
    }

    private void InitializePorts()
    {
      StageInterface stageInterface = stageMetadata.StageInfo.Descriptor.stageInterface;

      // Get the predefined, ie. static, input and output ports
      SetupPredefinedPorts(new AddPortMethod(this.AddInputPort), stageInterface.inputPorts);
      // Predefined outputs are added before SetupReportPorts runs, so the report port comes after
      // every predefined output port.
      SetupPredefinedPorts(new AddPortMethod(this.AddOutputPort), stageInterface.outputPorts);

      if (stageMetadata.IsReportable)
      {
        SetupReportPorts(stageInterface.outputPorts);
      }
    }

    private void SetupPredefinedPorts(AddPortMethod addPortMethod, PortSpecificationCollection newPorts)
    {
      if (newPorts != null)
      {
        foreach (PortSpecification portSpecification in newPorts)
        {
          IDataflowPort dataflowPort = null;
          if (ChildDataflow != null)
          {
            dataflowPort = new DataflowSubGraphPort(portSpecification);
          }
          else
          {
            dataflowPort = new Port(portSpecification);
          }
          addPortMethod(dataflowPort);
        }
      }
    }

    private void SetupReportPorts(PortSpecificationCollection outputPortSpecs)
    {
      // register a new report port marked as a report, with a schema containing all output port fields
      Port reportPort = new Port();
      // The report port collects the fields of every output port spec, e.g. specs with fields a,b
      // and c yield a report schema a, b, c.
      AddOutputPort(reportPort);
      reportPort.IsReport = true;
      reportPort.Label = "report_port";
      
      Schema reportPortSchema = reportPort.PortSchema;
      // If the new port has no schema it stays registered, but no fields are copied into it.
      if (reportPortSchema == null)
        return;

      foreach (PortSpecification outputPortSpec in outputPortSpecs)
      {
        Schema schema = outputPortSpec.schema;
        if (schema != null)
        {
          FieldCollection specFields = schema.fields;
          if (specFields != null)
          {
            foreach (IField outputPortSpecField in specFields)
            {
              reportPortSchema.AddField(outputPortSpecField);
            }
          }
        }
      }
    }

    public IList<IDataflowOption> DataflowOptions
    {
      get
      {
        IList<IDataflowOption> dataflowOptions = new List<IDataflowOption>();
        if (ChildDataflow != null)
        {
          // Returns an empty list, not null, when there is no child flow or its metadata is not a
          // DataflowMetadata.
          DataflowMetadata dataflowMetadata = ChildDataflow.Metadata as DataflowMetadata;
          if (dataflowMetadata != null)
          {
            DataflowOptionCollection options = dataflowMetadata.DataflowOptions;
            for (int i = 0; options != null && (i < options.Count); i++)
            {
              dataflowOptions.Add(options[i].Option);
            }
          }
        }
        return dataflowOptions;
      }
    }

    public override IList GetInputFields(string portID)
    {
      // The model receives the port's own fields and returns the list to cache, so later calls for
      // the same port skip the model.
      if (!inputFields.ContainsKey(portID))
      {
        IDataflowPort port = GetInputPort(portID);
        IList portFields = GetPortFields(port);
        IStageModel model = this.Model as IStageModel;
        if (model != null)
        {
          IList list = model.GetInputMetadata(portID, portFields);
          try
          {
            // Checked again before Add so an entry already present is not added twice; any
            // exception is logged and not rethrown.
            if (!inputFields.ContainsKey(portID))
            {
              inputFields.Add(portID, list);
            }
          }
          catch (Exception e)
          {
            log.Error(e);
          }
        }
      }
      return inputFields[portID];
    }

    public override IList GetOutputFields(string portID)
    {
      if (!outputFields.ContainsKey(portID))
      {
        IDataflowPort port = GetOutputPort(portID);
        IList portFields = GetPortFields(port);
        IStageModel model = this.Model as IStageModel;
        if (model != null)
        {
          IList list = model.GetOutputMetadata(portID, portFields);
          try
          {
            if (!outputFields.ContainsKey(portID))
            {
            outputFields.Add(portID, list);

            }
          }
          catch (Exception e)
          {
            log.Error(e);
          }
        }
      }
      return outputFields[portID];
    }

    public void ClearInputOutputFields()
    {
      // Emptying both caches makes the next GetInputFields or GetOutputFields call ask the model
      // again.
      inputFields.Clear();
      outputFields.Clear();
    }


    /// <summary>
    /// Restores a stage from a saved definition without running InitializeMetaData, so no ports are
    /// created here from the descriptor interface.
    /// </summary>
    public static Stage CreateStageFromDefinition(StageMetadata stageMetadata, StageDefinition stageDefinition)
    {
      log.Debug(string.Format("CreateStageFromDefinition stagename = {0}, id = {1}", stageDefinition.stageName, stageDefinition.id));

      //Create a new "empty" stage for the given stage metadata.
      Stage stage = new Stage();
      stage.stageMetadata = stageMetadata;
      
      //Give the StageMetadata a reference to the new Stage instance.
      if (stage.Model != null)
      {
        log.Debug("Setting dataflow node");
        IStageModel model = stage.Model as IStageModel;
        if (model != null)
        {
          // As in InitializeMetaData, the node is assigned before Initialize; options from the
          // definition are applied only after initialization.
          model.DataflowNode = stage;
          model.Initialize();

          // If the model is an options model, need to process the options in the definition.
          if (model is IStageOptionsModel)
          {
            SetupStageOptionsModel(model as IStageOptionsModel, stageDefinition);
          }
        }
      }

      // Writes the base node's name field directly; unlike the Name setter this leaves the
      // metadata label unchanged.
      stage.name = stageDefinition.label;

      //Extract additional attrib
      foreach (DefinitionProperty prop in stageDefinition.properties)
      {
        // Only the "ViewData" property is read; if it appears more than once, the last value wins.
        if (prop.Name == "ViewData")
        {
          stage.viewData = prop.Value;
        }
      }

      stage.tablespaceId = stageDefinition.tablespaceId;

      // Visual indicator to know if the flow content is generated to a Tablespace
      StatusPainter stagePainter = stage.StagePainter as StatusPainter;
      if (stagePainter != null)
      {
        // Any non-null tablespace ID, even an empty one, switches on the painter's report
        // indicator.
        if (stage.tablespaceId != null)
        {
          // Reusing report feature. we should rename report to more appropriate names like persisted/tablespace pressence.
          stagePainter.Report = true;
        }
        stage.VisualCue.StageUnConfig = stagePainter.StageUnConfig;
      }

      //Check that the stage descriptor and stage definitions versions are equal
      stage.CheckVersion(stageDefinition);

      return stage;
    }

    /// <summary>
    /// Only logs: exits quietly when the definition has no version or the descriptor has no version
    /// object, and warns when the strings differ exactly, e.g. "1.0" against "1.00".
    /// </summary>
    public void CheckVersion(StageDefinition stageDefinition)
    {
      string stageDefinitionVersion = stageDefinition.stageVersion;
      if (stageDefinitionVersion == null)
      {
        return;
      }
      log.DebugFormat("StageDefinition version={0}", stageDefinitionVersion);
      if (StageMetadata.StageInfo.Descriptor.version == null)
      {
        return;
      }
      
      string stageDescriptorVersion = Version;
      if (stageDescriptorVersion != null)
      {
        if (!stageDescriptorVersion.Equals(stageDefinitionVersion))
        {
          log.DebugFormat("StageDescriptor version={0}", stageDescriptorVersion);
          log.WarnFormat("The StageDefinition version ('{0}') differs from the StageDescriptor version ('{1}') for stage '{2}'", stageDefinition.stageVersion, stageDescriptorVersion, stageDefinition.stageName);
        }
      }
    }

    private static void SetupStageOptionsModel(IStageOptionsModel model, StageDefinition stageDefinition)
    {
      // Options stored in the definition mark the model as overriding global options; a repeated
      // name keeps its last value through the indexer.
      if (stageDefinition.options != null && stageDefinition.options.Count > 0)
      {
        model.IsGlobalOptionsOverriden = true;
        Hashtable properties = new Hashtable();
        foreach (DefinitionProperty property in stageDefinition.options)
        {
          properties[property.Name] = property.Value;
        }
        model.OptionValues = properties;
      }
    }

    /// <summary>
    /// The stage ID changes first, then every input and output port ID, each followed by a settings
    /// rewrite.
    /// </summary>
    public override void RegenerateID() 
    {
      stageMetadata.RegenerateID();
      RegeneratePortIDs();
    }

    protected override void RegeneratePortIDs() 
    {
      foreach(IDataflowPort port in InputPorts) 
      {
        RegeneratePortID(port);
      }
      foreach(IDataflowPort port in OutputPorts) 
      {
        RegeneratePortID(port);
      }
    }

    private void RegeneratePortID(IDataflowPort port) 
    {
      IDataflowIDObject idObj = port as IDataflowIDObject;

      if (idObj != null)
      {
        // Old and new IDs are both captured so UpdateSettings can replace references to the old
        // one.
        string oldID = idObj.ID; 
        idObj.RegenerateID();
        string newID = idObj.ID;
      
        UpdateSettings(oldID, newID);
      }
    }

    public void UpdateSettings(string oldID, string newID)
    {
      // Only router and combiner stages keep port IDs in their settings; Replace swaps every
      // occurrence, e.g. settings "in=p1" with p1 renamed p7 become "in=p7".
      if ((ConsoleItemName.CompareTo("router") == 0) ||
          (ConsoleItemName.CompareTo("combiner") == 0))
      {
        // Editing Router/Combiner has a settings attrib that contains the
        // source port ID. Need to replace old ID with new so links to these
        // stages do not get disconnected.

        string settings = Settings;
        if (!string.IsNullOrEmpty(oldID) && !string.IsNullOrEmpty(settings))
        {
          Settings = settings.Replace(oldID, newID);
        }
      }
    }

    /// <summary>
    /// Order matters: the map is completed first, then metadata is refreshed, and ports, painter
    /// and view read the updated StageInfo.
    /// </summary>
    public void Refresh(StageInfoMap infoMap)
    {
      // refresh this stage based on updated information in the new info map
      if (infoMap != null)
      {
        StageInfo stageInfo = stageMetadata.StageInfo;
        // When the map no longer knows this descriptor, an error placeholder is added; the "" name
        // makes StageInfo take the descriptor's own name.
        if (stageInfo != null && infoMap.GetByDescriptorName(stageInfo.Descriptor.name) == null)
        {
          EmptyStageDescriptor emptyStageDescriptor = new EmptyStageDescriptor(stageInfo.Descriptor);
          StageInfo emptyStageInfo = new StageInfo("", emptyStageDescriptor, infoMap.StageInfoHelper.CreateErrorStageConsoleItem(emptyStageDescriptor.name));
          infoMap.Add(emptyStageInfo);
        }
      }

      stageMetadata.Refresh(infoMap);

      RefreshPorts();

      RefreshPainter();

      RefreshView();
    }

    private void RefreshView()
    {
      if (stageMetadata.StageInfo != null)
      {
        // Requires EventMediator to have been set, as RefreshPainter does as well.
        eventMediator.FireEvent(new NodeViewChangedEvent(this));
      }
    }
    
    private void RefreshPainter()
    {
      StageInfo stageInfo = stageMetadata.StageInfo;
      if (stageInfo != null)
      {
        // The cue is recomputed from the refreshed descriptor before listeners are told the
        // painter changed.
        VisualCue.StageUnConfig = IsStageUnconfig(stageInfo);
        eventMediator.FireEvent(new NodePainterChangedEvent(this));
      }
    }

    private bool IsStageUnconfig(StageInfo stageInfo)
    {
      bool stageUnconfig = false;

      //Check UnConfig
      StageDescriptor sd = stageInfo.Descriptor;
      // A configurable stage counts as unconfigured when it has settings but they are empty, or,
      // if it is not a service, when the descriptor declares options but the stage holds none.
      if (sd.configurable)
      {
        if (sd.hasSettings)
        {
          if (string.IsNullOrEmpty(Settings))
            stageUnconfig = true;
        }
        else if (!sd.service)
        {
          if (sd.stageInterface.options.Count > 0 && this.Options.Count == 0)
            stageUnconfig = true;
        }
      }
      return stageUnconfig;
    }

    private void RefreshPorts()
    {
      // Only subflow stages get their port schemas replaced from the descriptor interface.
      if (stageMetadata.IsSubflow)
      {
        StageInfo stageInfo = stageMetadata.StageInfo;
        if (stageInfo == null)
          return;

        PortSpecificationCollection outputPortSpecs = stageInfo.Descriptor.stageInterface.outputPorts;
        foreach (IDataflowPort outputPort in outputPorts)
        {
          RefreshPortSchema(outputPort, outputPortSpecs);
        }

        PortSpecificationCollection inputPortSpecs = stageInfo.Descriptor.stageInterface.inputPorts;
        foreach (IDataflowPort inputPort in inputPorts)
        {
          RefreshPortSchema(inputPort, inputPortSpecs);
        }
      }
    }

    private void RefreshPortSchema(IDataflowPort dataflowPort, PortSpecificationCollection interfacePorts)
    {
      // set port schema to that defined in stageInterface output ports
      foreach (PortSpecification interfacePortSpec in interfacePorts)
      {
        // Ports match specs by name and the first match wins; a matching port that is not a Port,
        // or no match at all, leaves the schema unchanged.
        if (dataflowPort.Name.Equals(interfacePortSpec.name))
        {
          Port simplePort = dataflowPort as Port;
          if (simplePort == null)
            break;

          simplePort.PortSchema = interfacePortSpec.schema;
          return;
        }
      }
    }

    public bool IsDynamicStage()
    {
      return stageMetadata.IsDynamicStage();
    }

    public string GetStageDisplayName()
    {
      // Example: label "CSV", typeName "delimited", DescriptorName "delimited.reader" gives
      // "CSV.reader"; when DescriptorName lacks typeName it replaces the label entirely.
      string displayName = StagePainter.Label;
      // in case that we have something specific. Just like, name=csv.reader, typeName=delimited, descriptorName=delimited.reader.reader
      string typeName = StageMetadata.StageInfo.Descriptor.typeName;
      if( !string.IsNullOrEmpty(typeName) && ! typeName.Equals(DescriptorName) )
      {
        if (DescriptorName.Contains(typeName))
        {
          // usually descriptorName is the union of typeName and something else
          displayName += DescriptorName.Substring(typeName.Length);
        }
        else
        {// we should avoid it happen
          displayName = DescriptorName;
        }
      }
      return displayName;
    }

    public List<string> GetInputFieldName()
    {
      List<string> inputFieldName = new List<string>();

      // Collects distinct field names in first-seen order across all input ports, filling the
      // input field cache as a side effect.
      foreach (IDataflowPort port in InputPorts)
      {
        IList fields = GetInputFields(port.ID);
        foreach (IField field in fields)
        {
          if (! inputFieldName.Contains(field.Name))
          {
            inputFieldName.Add(field.Name);
          }
        }
      }
      return inputFieldName;
    }

  }
  // END class Stage
}
