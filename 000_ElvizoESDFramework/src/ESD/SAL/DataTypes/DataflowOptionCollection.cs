using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The options of a dataflow.
    /// </summary>
    [Serializable]
    public class DataflowOptionCollection : List<DataflowOption>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public DataflowOptionCollection()
        {
        }

        /// <summary>
        /// Points the stage targets at new stage IDs (old ID to new ID), after the stages were given new IDs.
        /// </summary>
        public void RemapTargets(IDictionary<string, string> map)
        {
            foreach (DataflowOption option in this)
            {
                if (option.Targets == null || option.Targets.Items == null)
                {
                    continue;
                }
                foreach (OptionTarget target in option.Targets.Items)
                {
                    StageTarget stageTarget = target as StageTarget;
                    string newId;
                    if (stageTarget != null && stageTarget.StageId != null && map.TryGetValue(stageTarget.StageId, out newId))
                    {
                        stageTarget.StageId = newId;
                    }
                }
            }
        }
    }
}
