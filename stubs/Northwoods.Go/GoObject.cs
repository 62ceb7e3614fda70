// Stand-in for Northwoods.Go.GoObject (GoDiagram): a diagram object with a location and the group that holds it.
using System.Drawing;

namespace Northwoods.Go
{
    /// <summary>
    /// An object on a diagram: where it sits and which group, if any, holds it.
    /// </summary>
    public class GoObject
    {
        /// <summary>
        /// The group that holds this object, or null for a top-level object. Set by <see cref="GoGroup.Add"/>.
        /// </summary>
        public GoGroup Parent { get; internal set; }

        /// <summary>
        /// The object's position in document coordinates.
        /// </summary>
        public virtual PointF Location { get; set; }
    }
}
