// Stand-in for Northwoods.Go.GoGroup (GoDiagram): an object that holds child objects and is their Parent.
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    /// <summary>
    /// A diagram object made of child objects; each child's <see cref="GoObject.Parent"/> is this group.
    /// </summary>
    public class GoGroup : GoObject, IEnumerable<GoObject>
    {
        private readonly List<GoObject> children = new List<GoObject>();

        /// <summary>
        /// Adds a child, taking it from the group that held it before.
        /// </summary>
        public virtual void Add(GoObject child)
        {
            if (child == null || child.Parent == this)
            {
                return;
            }
            child.Parent?.Remove(child);
            children.Add(child);
            child.Parent = this;
        }

        /// <summary>
        /// Removes a child; it becomes a top-level object.
        /// </summary>
        public virtual void Remove(GoObject child)
        {
            if (child != null && children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public IEnumerator<GoObject> GetEnumerator()
        {
            return children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
