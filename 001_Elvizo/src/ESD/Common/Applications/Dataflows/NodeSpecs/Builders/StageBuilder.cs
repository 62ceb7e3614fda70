using System;

using log4net;

using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders
{
	/// <summary>
	/// Builds stages from the stage factory by stage info name. Positions and other per-instance
	/// values are left for the caller to set.
	/// </summary>
	public class StageBuilder
	{

		#region Constructors

		public StageBuilder(StageFactory newStageFactory)
		{
			if (newStageFactory == null)
			{
				throw new ArgumentNullException("newStageFactory");
			}
			this.stageFactory = newStageFactory;
		}

		#endregion

		#region Attributes

		private static readonly ILog log = LogManager.GetLogger(typeof(StageBuilder));

		/// <summary>
		/// A reference to a stage factory.
		/// </summary>
		private StageFactory stageFactory;
		#endregion

		#region Methods

		/// <summary>
		/// Uses the prototype factory to build a stage based on its stage spec.  
		/// Any non-spec attributes, such as x, y positions, that were not 
		/// initalized by the factory will be updated later.
		/// </summary>
		/// <param name="spec">stage specification</param>
		/// <returns></returns>
		public Stage ConstructStage(StageSpec spec)
		{
			// A null spec throws NullReferenceException; no argument check is made.
			log.Debug(string.Format("ConstructStage with spec {0}", spec.Name));
			Stage stage = stageFactory.CreateStage(spec.Name);
			return stage;
		}

		/// <summary>
		/// Uses the prototype factory to build a stage based on its stage spec.
		/// This constructor helps to handle the copy-on-paste of Composite Stages
		/// Any non-spec attributes, such as x, y positions, that were not 
		/// initalized by the factory will be updated later.
		/// </summary>
		/// <param name="spec">stage specification</param>
		/// <returns></returns>
		public Stage ConstructStage(StageSpec spec, Dataflow childFlow)
		{
			log.Debug(string.Format("ConstructStage with spec {0}", spec.Name));
			// The child flow is passed to the factory so a pasted composite stage gets that flow
			// rather than a fresh one.
			Stage stage = stageFactory.CreateStage(spec.Name, childFlow);
			return stage;
		}

		/// <summary>
		/// Uses the prototype factory to build a stage based on an existing stage.  
		/// Any non-spec attributes, such as x, y positions, that were not 
		/// initalized by the factory will be updated later.
		/// </summary>
		/// <param name="stage">stage to copy</param>
		/// <returns></returns>
		public Stage ConstructStage(Stage stage)
		{
			// Only the stage info name is taken from the existing stage, so the new stage does not
			// receive its settings. A composite stage copied this way gets no child flow; use the
			// overload that takes one.
			log.Debug(string.Format("ConstructStage with spec {0}", stage.StageMetadata.StageInfo.Name));
			Stage newStage = stageFactory.CreateStage(stage.StageMetadata.StageInfo.Name);
			return newStage;
		}

		/// <summary>
		/// Uses the prototype factory to build a stage based on its name.  
		/// Any non-spec attributes, such as x, y positions, that were not 
		/// initalized by the factory will be updated later.
		/// </summary>
		/// <returns></returns>
		public Stage ConstructStage(string stageInfoName)
		{
			log.Debug(string.Format("ConstructStage with spec {0}", stageInfoName));
			Stage newStage = stageFactory.CreateStage(stageInfoName);
			return newStage;
		}

		#endregion

	}
}
