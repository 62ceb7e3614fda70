using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.Managers.Naming;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Inspection
{
	using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

	/// <summary>
	/// Manages adding, deleting and editing of the inspection points on a dataflow diagram.
	/// </summary>
	public class InspectionManager
	{
		private static readonly ILog log = LogManager.GetLogger( typeof( InspectionManager ) );

		private INamingManager namingManager;
		private IEventMediator eventMediator;
		private CanvasAlgorithms canvasAlgorithms;

		/// <summary>
		/// Maximum number of inspection points 
		/// </summary>
		private const int MAX_INSPECTION_POINTS = 2;

		private List<CanvasInspectionPoint> inspectionPoints = new List<CanvasInspectionPoint>();
		private IModelViewAssociation modelViewAssociation;
		private ICanvas canvas;

		/// <summary>
		/// Constructs an instance of this class.
		/// </summary>
		public InspectionManager()
		{
			this.canvasAlgorithms = new CanvasAlgorithms();
			log.Debug( "Constructed" );
		}

		/// <summary>
		/// Gets or sets an IModelViewAssociation object.
		/// </summary>
		public IModelViewAssociation ModelViewAssociation
		{
			get
			{
				return this.modelViewAssociation;
			}
			set
			{
				this.modelViewAssociation = value;
			}
		}

		/// <summary>
		/// Gets or sets the canvas containing the links. 
		/// </summary>
		public ICanvas Canvas
		{
			get
			{
				return this.canvas;
			}
			set
			{
				this.canvas = value;
			}
		}

		/// <summary>
		/// Gets or sets the naming manager.
		/// </summary>
		public INamingManager NamingManager
		{
			get
			{
				return this.namingManager;
			}
			set
			{
				this.namingManager = value;
			}
		}

		/// <summary>
		/// Gets or sets an IEventMediator object.
		/// </summary>
		public IEventMediator EventMediator
		{
			get
			{
				return this.eventMediator;
			}
			set
			{
				this.eventMediator = value;
			}
		}

		/// <summary>
		/// Gets the inspection points held by this manager.
		/// </summary>
		public CanvasInspectionPoint[] InspectionPoints
		{
			get
			{
				return this.inspectionPoints.ToArray();
			}
		}

		/// <summary>
		/// Uses the canvas's last clicked point to decide which end of the link, input or output,
		/// is meant.
		/// </summary>
		private bool IsInputChannel ( ICanvasLink link )
		{
			return IsInputChannel( link, this.Canvas.PointClicked );
		}

		private bool IsInputChannel ( ICanvasLink link, PointF pointClicked )
		{
			return this.canvasAlgorithms.IsInputChannel( link, pointClicked );
		}

		private bool HasInspectionPoints ( ICanvasLink link )
		{
			return this.GetCanvasInspectionPoints( link ).Length != 0;
		}

		/// <summary>
		/// A link end is free only when no held point sits on the same link and channel side; the
		/// side comes from the last click, not from any stored point.
		/// </summary>
		private bool ChannelAvailable ( ICanvasLink link )
		{
			bool available = true;
			foreach ( CanvasInspectionPoint inspectionPoint in this.inspectionPoints )
			{
				if ( inspectionPoint.IsSamePosition( link, this.IsInputChannel( link ) ) )
				{
					available = false;
					break;
				}
			}
			return available;
		}

		/// <summary>
		/// Releases the label from the naming manager so the same name can be generated or chosen
		/// again later.
		/// </summary>
		private void RemoveInspectionPointLabel ( CanvasInspectionPoint point )
		{
			if ( point == null )
			{
				throw new ArgumentNullException( "point" );
			}

			if ( this.namingManager != null )
			{
				this.namingManager.RemoveExistingName( point.Text );
			}
		}

		/// <summary>
		/// Order matters: the name is released and the list entry removed before the association is
		/// dropped, and the delete event fires only when the point was both associated and still on
		/// the canvas.
		/// </summary>
		private void DeleteInspectionPoint ( CanvasInspectionPoint deletePoint )
		{
			RemoveInspectionPointLabel( deletePoint );

			this.inspectionPoints.Remove( deletePoint );

			if ( this.ModelViewAssociation.IsAssociatedCanvasObject( deletePoint ) )
			{
				// The model object must be read before the association is removed, because it can
				// no longer be looked up afterwards.
				InspectionPoint modelObject = (InspectionPoint) ModelViewAssociation.GetAssociatedModelObject( deletePoint );
				this.ModelViewAssociation.RemoveAssociation( deletePoint, modelObject );

				if ( this.Canvas.Contains( deletePoint ) )
				{
					log.Debug( "Deleting CanvasInspectionPoint - fire DeleteObjectEvent" );
					eventMediator.FireEvent( new DeleteObjectEvent( deletePoint ) );
				}
			}
		}

		/// <summary>
		/// Without a naming manager every point gets the same plain label, so names are only unique
		/// when a manager is set.
		/// </summary>
		private string GenerateInspectionPointLabelName ()
		{
			string name = Properties.Resources.PointLabel;

			if ( this.namingManager != null )
			{
				name = namingManager.GetName( "PlainFormat", Properties.Resources.PointLabel );
			}

			return name;
		}

		private CanvasInspectionPoint CreateInspectionPoint ( ICanvasLink link )
		{
			InspectionPoint inspectionPoint = new InspectionPoint();
			string text = GenerateInspectionPointLabelName();
			inspectionPoint.Name = text;

			// The point is added to the canvas before Initialize is called, and only then
			// associated with its model object.
			CanvasInspectionPoint canvasInspectionPoint = new CanvasInspectionPoint( link, this.IsInputChannel( link ), text, eventMediator );
			this.Canvas.Add( canvasInspectionPoint );
			canvasInspectionPoint.Initialize();

			this.ModelViewAssociation.AddAssociation( canvasInspectionPoint, inspectionPoint );

			return canvasInspectionPoint;
		}

		/// <summary>
		/// Get the corresponding Inspection Point model objects from a link
		/// </summary>
		/// <param name="link">The ICanvasLink object</param>
		/// <returns>The array of Inspection Point </returns>
		public InspectionPoint[] GetInspectionPoints ( ICanvasLink link )
		{
			// Every returned point is assumed to have an associated model object; the cast result
			// is added without a null check.
			CanvasInspectionPoint[] canvasInspectionPoints = this.GetCanvasInspectionPoints( link );
			List<InspectionPoint> arrayList = new List<InspectionPoint>();
			foreach ( CanvasInspectionPoint point in canvasInspectionPoints )
			{
				arrayList.Add( (InspectionPoint) this.ModelViewAssociation.GetAssociatedModelObject( point ) );
			}
			return arrayList.ToArray();
		}

		/// <summary>
		/// Get the corresponding Inspection Point ICanvasObject objects from a link
		/// </summary>
		/// <param name="link">The ICanvasLink object</param>
		/// <returns>The array of Inspection Point ICanvasObject</returns>
		public CanvasInspectionPoint[] GetCanvasInspectionPoints ( ICanvasLink link )
		{
			List<CanvasInspectionPoint> arrayList = new List<CanvasInspectionPoint>();
			foreach ( CanvasInspectionPoint point in inspectionPoints )
			{
				// Points removed from the canvas by other means stay in the list but are skipped
				// here, so they no longer count as attached to the link.
				if ( point.IsSameChannel( link ) && this.Canvas.Contains( point ) )
				{
					arrayList.Add( point );
				}
			}
			return arrayList.ToArray();
		}

		/// <summary>
		/// Gets a value indicating whether Inspection Point ICanvasObject object exist in this manager
		/// </summary>
		/// <param name="inspectionPoint">Object to check</param>
		/// <returns>True if Inspection Point ICanvasObject object exist in this manager</returns>
		public bool Contains ( InspectionPoint inspectionPoint )
		{
			return ModelViewAssociation.IsAssociatedModelObject( inspectionPoint );
		}

		/// <summary>
		/// Moves the Inspection Point ICanvasObject object from one link
		/// to another link if the drop point is valid.
		/// </summary>
		/// <param name="existingPoint">The master Inspection Point ICanvasObject object for the move.</param>
		/// <param name="newLink">The new link to move onto.</param>
		/// <param name="newLocation">The location on the link to move onto.</param>
		/// <returns>True if a move happened, false if the drop location was invalid.</returns>
		public bool MoveInspectionPoint ( ICanvasObject existingPoint, ICanvasLink newLink, PointF newLocation )
		{
			bool isMoveOk = false;

			CanvasInspectionPoint movedPoint = existingPoint as CanvasInspectionPoint;
			if ( movedPoint != null )
			{
				// The channel side is computed from the drop location, not the last click, so a
				// point can move between ends of the same link.
				bool movedInputChannel = IsInputChannel( newLink, newLocation );

				// Dropping a point where it already sits is treated as a failed move and returns
				// false.
				if ( movedPoint.IsSamePosition( newLink, movedInputChannel ) )
				{
					log.DebugFormat( "Trying to move inspection point '{0}' to its original location. Ignored.", movedPoint );
				}
				else
				{
					CanvasInspectionPoint occupyingPoint = null;
					foreach ( CanvasInspectionPoint otherPoint in GetCanvasInspectionPoints( newLink ) )
					{
						// The moved point itself is excluded by ID so it is not seen as occupying
						// its own target.
						if ( ! existingPoint.ID.Equals( otherPoint.ID ) && otherPoint.IsSamePosition( newLink, movedInputChannel ) )
						{
							occupyingPoint = otherPoint;
						}
					}

					if ( occupyingPoint != null )
					{
						log.DebugFormat( "Trying to move inspection point '{0}' onto inspection point '{1}'. Ignored.", movedPoint, occupyingPoint );
					}
					else
					{
						movedPoint.Move( newLink, movedInputChannel );
						log.DebugFormat( "Moved inspection point '{0}' onto link '{1}' IsInputChannel={2}.", movedPoint, newLink.ID, movedInputChannel );
						isMoveOk = true;
					}
				}
			}
			
			return isMoveOk;
		}

		/// <summary>
		/// Finds a link based on the mouse position at the end of a move event
		/// </summary>
		/// <param name="moveEvent">The canceled/finished move event</param>
		/// <returns>The link to add to or null if there wasnt one</returns>
		public ICanvasLink FindLink ( ObjectMoveEvent moveEvent )
		{
			ICanvasObject[] objectArray = Canvas.CanvasObjects;
			ICanvasLink returnLink = null;
			PointF finalLocation = moveEvent.NewLocation;
			log.DebugFormat( "New location x={0}, y={1}", finalLocation.X, finalLocation.Y );
			foreach ( ICanvasObject canvasObject in objectArray )
			{
				ICanvasLink link = canvasObject as ICanvasLink;
				if ( link != null && canvasAlgorithms.IsInRegion( finalLocation, link ) )
				{
					log.DebugFormat( "New location ( {0}, {1} ) is within region for link '{2}'.", finalLocation.X, finalLocation.Y, link.ID );
					returnLink = link;
					// Assigns the location back unchanged; the event keeps the value it already
					// had.
					moveEvent.NewLocation = finalLocation;
					break;
				}
			}
			if ( returnLink == null )
			{
				log.Debug( "No link could be found for new location" );
			}
			return returnLink;
		}

		/// <summary>
		/// Indicates whether an inspection point can be added to the specified link (it must be visible)
		/// </summary>
		/// <param name="link">The link.</param>
		/// <returns>True if allowed to add an inspection point to the link.</returns>
		public bool CanAddInspectionPoint ( ICanvasLink link )
		{
			// Logic for determining to add inspection point - maximum 2 - link has no inspection point
			return this.inspectionPoints.Count < MAX_INSPECTION_POINTS && ChannelAvailable( link );
		}

		/// <summary>
		/// Adds a new inspection point to the specified link and generates a default label for it.
		/// </summary>
		/// <param name="link">The link the inspection point will be based on</param>
		/// <returns>The view object representation of the newly added inspection point</returns>
		public ICanvasObject AddInspectionPoint ( ICanvasLink link )
		{
			// No limit or availability check is made here; callers are expected to check
			// CanAddInspectionPoint first.
			CanvasInspectionPoint newCanvasInspectionPoint;
			newCanvasInspectionPoint = this.CreateInspectionPoint( link );
			this.inspectionPoints.Add( newCanvasInspectionPoint );
			return newCanvasInspectionPoint;
		}

		/// <summary>
		/// Delete all inspection points
		/// </summary>
		public void ClearInspectionPoints ()
		{
			if ( this.inspectionPoints.Count > 0 )
			{
				CanvasInspectionPoint[] points = new CanvasInspectionPoint[this.inspectionPoints.Count];
				// Have to copy array... otherwise we would be modifying an array we are iterating over, which isn't allowed in .Net
				this.inspectionPoints.CopyTo( points );
				// Iterates over a snapshot because DeleteInspectionPoint removes entries from the
				// list.
				foreach ( CanvasInspectionPoint point in points )
				{
					DeleteInspectionPoint( point );
				}
			}
		}

		/// <summary>
		/// Determines whether a link has inspection points and we can
		/// can delete inspection points in the dataflow
		/// </summary>
		/// <param name="link">Link to check for inspection points</param>
		/// <returns>True if the link can delete inspection points</returns>
		public bool CanDeleteInspectionPoints ( ICanvasLink link )
		{
			return this.inspectionPoints.Count > 0 && HasInspectionPoints( link );
		}

		/// <summary>
		/// Deletes an inspection point view (canvas) object and removes it from the ModelViewAssociation.
		/// </summary>
		/// <param name="canvasObject">The inspectionPoint being deleted.</param>
		public void DeleteInspectionPoint ( ICanvasObject canvasObject )
		{
			// The resource text is passed as the parameter name, not as the message.
			if ( canvasObject == null )
			{
				throw new ArgumentNullException( Properties.Resources.CanvasObjectNullException );
			}

			// Objects that are not inspection points are ignored without error.
			CanvasInspectionPoint ip = canvasObject as CanvasInspectionPoint;
			if ( ip != null )
			{
				this.DeleteInspectionPoint( ip );
			}
		}

		/// <summary>
		/// Deletes all inspection point view (canvas) objects attached to a link  
		/// and removes them from the ModelViewAssociation.
		/// </summary>
		/// <param name="link">The link with the inspection points to be deleted.</param>
		/// <returns>The array of canvas objects that were removed</returns>
		public ICanvasObject[] DeleteInspectionPoints ( ICanvasLink link )
		{
			// Only points still on the canvas are found and deleted; the returned array lists
			// exactly those.
			ICanvasObject[] canvasObjects = GetCanvasInspectionPoints( link );
			foreach ( CanvasInspectionPoint ip in canvasObjects )
			{
				DeleteInspectionPoint( ip );
			}
			return canvasObjects;
		}

		/// <summary>
		/// Rename an existing inspection point
		/// </summary>
		/// <param name="canvasInspectionPoint">The existing inspection point ICanvasObject object</param>
		/// <param name="oldName">The old name.</param>
		/// <param name="newName">The new name.</param>
		public void RenameInspectionPoint ( ICanvasObject canvasInspectionPoint, string oldName, string newName )
		{
			// A direct cast throws InvalidCastException for other object types, so the null check
			// below covers only a null argument.
			CanvasInspectionPoint point = (CanvasInspectionPoint) canvasInspectionPoint;
			if ( point == null )
			{
				throw new ArgumentNullException( Properties.Resources.PointNullException );
			}
			if ( oldName == null || oldName == string.Empty )
			{
				throw new ArgumentNullException( Properties.Resources.OldNameNullException );
			}
			if ( newName == null || newName == string.Empty )
			{
				throw new ArgumentNullException( Properties.Resources.NewNameNullException );
			}

			// With no naming manager the rename is silently skipped: neither the canvas text nor
			// the model name changes.
			if ( this.namingManager != null )
			{
				this.namingManager.RemoveExistingName( oldName );
				this.namingManager.AddExistingName( newName );
				point.Text = newName;
				
				// Sync up the name with the model! 
				InspectionPoint pNew = (InspectionPoint)this.ModelViewAssociation.GetAssociatedModelObject( canvasInspectionPoint );
				pNew.Name = newName;

			}
		}

	}
}
