using System;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Dataflows.Stages
{
  /// <summary>
  /// This class exposes client data structures associated with a server stage definition.
  /// </summary>
  public class StageInfo
  {

    // log4net logger
    private static readonly ILog log = LogManager.GetLogger(typeof(StageInfo));

    private StageDescriptor descriptor = null;

    private ConsoleItem consoleItem = null;

    private string name = null;

    private StageInfoHelper stageInfoHelper = null;

    /// <summary>
    /// Write-only. It is never set before a constructor body runs, so the constructors cannot use
    /// it.
    /// </summary>
    public StageInfoHelper StageInfoHelper
    {
      set { stageInfoHelper = value; }
    }


    /// <summary>
    /// Name of the stage info. 
    /// </summary>
    public string Name
    {
      get
      {
        return name;
      }
    }

    /// <summary>
    /// States if this stage appears on the palette.
    /// </summary>
    public bool PaletteItem
    {
      get
      {
        return descriptor.paletteItem;
      }
    }
    /// <summary>
    /// The descriptor from the Server domain which struct defines the Stage.
    /// </summary>
    public StageDescriptor Descriptor
    {
      get
      {
        return descriptor;
      }
    }

    /// <summary>
    /// The console item from the Client domain which struct defines a Palette entry.
    /// </summary>
    public ConsoleItem ConsoleItem
    {
      get
      {
        return consoleItem;
      }
    }

    /// <summary>
    /// This returns the ServerId of the 1st ServerStageDefaults for this stage
    /// Not sure why ServerId is an attribute on ServerStageDefaults and an element of StageInfo, but we're stickin' with it for now...
    /// </summary>
    public string ServerId
    {
      // Index 0 throws when the descriptor lists no server defaults.
      get { return descriptor.serverStageDefaults[0].serverId; }
    }

    /// <summary>
    /// Should this stage be replicated in a distributed environment when appropriate?
    /// </summary>
    public bool IsDistributable
    {
      get { return descriptor.distributable; }
    }


    /// <summary>
    /// Do we consider the stage descriptor neither source nor sink, AND
    /// doesn't have any Dynamic ports, AND
    /// doesn't violate the writableSink flag?
    /// </summary>
    /// <returns>True, if so.</returns>
    public bool IsPrimaryStage()
    {
      if (Descriptor == null)
      {
        return false;
      }
      // Source and/or Sink
      if (Descriptor.stageInterface.inputPorts == null)
      {
        return false;
      }
      if (Descriptor.stageInterface.inputPorts.Count == 0)
      {
        return false;
      }
      if (Descriptor.stageInterface.outputPorts == null)
      {
        return false;
      }
      if (Descriptor.stageInterface.outputPorts.Count == 0)
      {
        return false;
      }
      // Hacks to get around the JRT UI.
      if (Descriptor.name.CompareTo("sorter") == 0)
      {
        return false;
      }
      if (Descriptor.name.CompareTo("transformer") == 0)
      {
        return false;
      }
      // Dynamic ports.
      if (Descriptor.allowDynamicInputPorts)
      {
        return false;
      }
      if (Descriptor.allowDynamicOutputPorts)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Constructor for the stage info object.
    /// </summary>
    /// <param name="name">Name of the stage.</param>
    /// <param name="descriptor">The required descriptor element.</param>
    /// <param name="consoleItem">The required console item.</param>
    public StageInfo(string name, StageDescriptor descriptor, ConsoleItem consoleItem)
    {
      Initialize(name, descriptor, consoleItem);
    }

    
    /// <summary>
    /// Constructor for the stage info object of an emptry stage.
    /// </summary>
    /// <param name="name">Name of the stage.</param>
    /// <param name="emptyStageDescriptor">The required descriptor element.</param>
    public StageInfo(string name, EmptyStageDescriptor emptyStageDescriptor)
    {
      if (stageInfoHelper != null)
      {
        ConsoleItem consoleItem = stageInfoHelper.CreateErrorStageConsoleItem(emptyStageDescriptor.name);
        Initialize(name, emptyStageDescriptor, consoleItem);
      }
    }
    
    private void Initialize(string stageInfoName, StageDescriptor stageDescriptor, ConsoleItem stageConsoleItem)
    {
      if (stageDescriptor == null)
      {
        throw new ArgumentNullException("stageDescriptor");
      }
      if (stageConsoleItem == null)
      {
        throw new ArgumentNullException("stageConsoleItem");
      }

      // Only an exact empty string falls back to the descriptor name; a null name stays null.
      name = (stageInfoName == string.Empty) ? stageDescriptor.name : stageInfoName;
      descriptor = stageDescriptor;
      consoleItem = stageConsoleItem;
      log.DebugFormat("StageInfo constructed. Descriptor - {0}, console item - {1}", descriptor.name, consoleItem.Name);
    }
  }
}
