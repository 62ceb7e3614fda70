using System.Collections;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities
{
	/// <summary>
	/// This object is in charge of analyzing the current set of nodes defined on the current canvas.
	/// It finds the primary stages among them. 
	/// </summary>
	public class StageAnalyzer
	{
		/// <summary>
		/// Retrieves the collection of primary stages in the dataflow.
		/// </summary>
		/// <returns>The collection of primary stages.</returns>
		public ArrayList GetPrimaryStages( DataflowController controller )
		{
			ArrayList primaryStages = new ArrayList();

			// Nodes that are not Stage objects are skipped.
			foreach ( ClientInterfaces.IDataflowNode node in controller.Dataflow.Structure.Nodes )
			{
				Stage stage = node as Stage;
				if ( stage != null )
				{
					if ( IsPrimaryStage( stage ) )
					{
						primaryStages.Add( stage );
					}
				}
			}

			return primaryStages;
		}

		/// <summary>
		/// Gets a value indicating whether the stage is a primary stage.
		/// </summary>
		/// <returns>True if the stage is a primary stage.</returns>
		public bool IsPrimaryStage ( Stage stage )
		{
			// Throws if the stage's metadata or stage info is null.
			return stage.StageMetadata.StageInfo.IsPrimaryStage();
		}


		/// <summary>
		/// Gets a value indicating whether primary stages exist in the canvas.
		/// </summary>
		/// <returns>True if primary stages exist in the canvas.</returns>
		public bool HasPrimaryStages( DataflowController controller )
		{
			// Builds the full list just to count it; an empty dataflow gives false.
			return ( GetPrimaryStages( controller ).Count > 0 );
		}
	}
}
