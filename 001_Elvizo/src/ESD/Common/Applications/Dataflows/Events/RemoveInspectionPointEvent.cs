/*
 * Assembly-internal event that carries one inspection point to remove; the point is required and
 * exposed read-only.
 */
using System;

using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    internal class RemoveInspectionPointEvent : AbstractEvent
    {
		/// <summary>
		/// Only the constructor writes this field, so it is never null once the event exists.
		/// </summary>
		private Inspection.InspectionPoint.InspectionPoint inspectionPoint;
        public Inspection.InspectionPoint.InspectionPoint InspectionPoint
		{
			get { return inspectionPoint; }
		}
		
        public RemoveInspectionPointEvent(Inspection.InspectionPoint.InspectionPoint inspectionPoint)
		{
            if (inspectionPoint == null)
                throw new ArgumentNullException("inspectionPoint");
            
            this.inspectionPoint = inspectionPoint;
		}
    }
}
