/*
 * Creates Stage instances from metadata built by a StageMetadataFactory and gives each stage the
 * factory's event mediator. All three creation paths assign that mediator, so it should be set on
 * the factory before stages are created, since Stage.Refresh fires events through it.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using log4net;

namespace Elvizo.ESD.Dataflows.Stages
{
  /// <summary>
  /// This class is used to create Stage instances.
  /// </summary>
  public class StageFactory
  {
    // Instance fields.
    private IEventMediator eventMediator = null;

    private StageMetadataFactory stageMetadataFactory;

    // log4net logger
    private static readonly ILog log = LogManager.GetLogger(typeof(StageFactory));

    /// <summary>
    /// The eventing mediator.
    /// </summary>
    public IEventMediator EventMediator
    {
      set
      {
        eventMediator = value;
      }
      get
      {
        return eventMediator;
      }
    }

    public StageFactory(StageMetadataFactory newStageMetadataFactory)
    {
      if (newStageMetadataFactory == null)
      {
        throw new ArgumentNullException("stageMetadataFactory");
      }

      stageMetadataFactory = newStageMetadataFactory;
    }

    public Stage CreateStage(string stageInfoName)
    {
      log.Debug(string.Format("CreateStage with name {0}", stageInfoName));
      // The object initializer runs after the constructor, so the mediator is assigned only after
      // ports and model are set up.
      Stage stage = new Stage(stageMetadataFactory.CreateStageMetadata(stageInfoName)) { EventMediator = this.eventMediator };
      return stage;
    }

    public Stage CreateStage(string stageInfoName, Dataflow childFlow)
    {
      log.Debug(string.Format("CreateStage with name {0}", stageInfoName));
      Stage stage = new Stage(stageMetadataFactory.CreateStageMetadata(stageInfoName),childFlow) {EventMediator = this.eventMediator};
      return stage;
    }
    
    public Stage CreateStageFromDefinition(StageMetadata stageMetadata, SAL.DataTypes.StageDefinition stageDefinition)
    {
      // The mediator is assigned after the static factory has finished restoring the stage.
      Stage stage = Stage.CreateStageFromDefinition(stageMetadata, stageDefinition);
      stage.EventMediator = this.eventMediator;
      return stage;
    }

  }
  // END class StageFactory
}
