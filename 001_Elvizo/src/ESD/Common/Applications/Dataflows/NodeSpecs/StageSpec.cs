/*
 * Lightweight canvas node spec for a stage that carries only its name, fixed once when constructed
 * and exposed read-only through Name.
 */
using System;
using Elvizo.ESD.Common.Applications.Editing.NodeSpecs;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs
{
    /// <summary>
    /// Lightweight information about the Stages that appear on the BinaryCanvas
    /// </summary>
    public class StageSpec : ICanvasNodeSpec
    {
        private string name = string.Empty;

        public StageSpec(string newName)
        {
            // Null is rejected here, so Name never returns null; an empty string still passes.
            if (newName == null)
                throw (new ArgumentNullException("newName"));

            name = newName;
        }


        #region ICanvasNodeSpec Members

        public string Name
        {
            get
            {
                return name;
            }
        }

        #endregion

    }
}
