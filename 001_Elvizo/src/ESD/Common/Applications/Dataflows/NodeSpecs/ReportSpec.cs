/*
 * Holds the name of a report node as a canvas node spec; the name is set once at construction and
 * cannot change afterwards.
 */
using System;
using Elvizo.ESD.Common.Applications.Editing.NodeSpecs;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs
{
    public class ReportSpec : ICanvasNodeSpec
    {
        private string name = string.Empty;

        public ReportSpec(string newName)
        {
            // A null name is refused, but an empty one is accepted.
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
