using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The targets of a dataflow option.
    /// </summary>
    [Serializable]
    public class OptionTargetCollection : List<OptionTarget>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public OptionTargetCollection()
        {
        }

        /// <summary>
        /// Creates a collection holding the given items. An option stored with no targets comes
        /// back from the server's XML with none (null): it gives an empty collection.
        /// </summary>
        public OptionTargetCollection(IEnumerable<OptionTarget> items)
            : base(items ?? new OptionTarget[0])
        {
        }

        /// <summary>
        /// Whether the "all" group is among the targets.
        /// </summary>
        public bool ApplysToAllStages()
        {
            return HasGroup(GroupTarget.All);
        }

        /// <summary>
        /// Whether the "transforms" group is among the targets.
        /// </summary>
        public bool IncludesTransforms()
        {
            return HasGroup(GroupTarget.Transforms);
        }

        /// <summary>
        /// The stage targets alone.
        /// </summary>
        public OptionTargetCollection StageTargets()
        {
            OptionTargetCollection result = new OptionTargetCollection();
            foreach (OptionTarget target in this)
            {
                if (target is StageTarget)
                {
                    result.Add(target);
                }
            }
            return result;
        }

        private bool HasGroup(string name)
        {
            foreach (OptionTarget target in this)
            {
                GroupTarget group = target as GroupTarget;
                if (group != null && group.Name == name)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
