using System;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing.NodeSpecs;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs
{
    /// <summary>
    /// Information about the Activities that appear on the ActivityCanvas
    /// </summary>
    public class ActivitySpec : ICanvasNodeSpec
    {
        //strings
        private string name = string.Empty;

        //ints
        private int numberOfInputPorts;
        private int numberOfOutputPorts;

        /// <summary>
        /// Both default to BranchType.Any when the caller gives no branch types.
        /// </summary>
        private BranchType joinType;
        private BranchType splitType;

        /// <summary>
        /// Constructs an ActivitySpec
        /// </summary>
        /// <param name="name">the name of the activity</param>
        public ActivitySpec(string name)
            : this(name, 0, 0)
        {
        }

        /// <summary>
        /// Constructs an ActivitySpec
        /// </summary>
        /// <param name="name">the name of the activity</param>
        /// <param name="numberOfInputPorts">the number of InputPorts</param>
        /// <param name="numberOutputPorts">the number of OutputPorts</param>
        public ActivitySpec(string name, int numberOfInputPorts, int numberOutputPorts)
            : this(name, numberOfInputPorts, numberOutputPorts, BranchType.Any, BranchType.Any)
        {
        }

        /// <summary>
        /// Constructs an ActivitySpec
        /// </summary>
        /// <param name="name">the name of the activity</param>
        /// <param name="numberOfInputPorts">the number of InputPorts</param>
        /// <param name="numberOutputPorts">the number of OutputPorts</param>
        /// <param name="joinType">how incoming branches are joined</param>
        /// <param name="splitType">how outgoing branches are split</param>
        public ActivitySpec(string name, int numberOfInputPorts, int numberOutputPorts , BranchType joinType, BranchType splitType)
        {
            // Only null is rejected. An empty name is accepted, so Name never returns null.
            if (name == null)
                throw new ArgumentNullException("name");

            // Zero ports is allowed, and the name-only constructor passes 0 and 0; only negative
            // counts are rejected.
            if( numberOfInputPorts < 0)
                throw new ArgumentException(Resources.NumberOfInputPortException);

            // Each count is checked on its own, so the exception message names the port side that
            // failed.
            if( numberOutputPorts < 0)
                throw new ArgumentException(Resources.NumberOfOutputPortException);

            // These fields are set only here and are exposed read-only, so a spec cannot change
            // after it is built.
            this.name = name;
            this.numberOfInputPorts = numberOfInputPorts;
            this.numberOfOutputPorts = numberOutputPorts;
            this.joinType = joinType;
            this.splitType = splitType;

        }

        #region ICanvasNodeSpec Members

        /// <summary>
        /// The name of the activity
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// The number of input ports this activity has
        /// </summary>
        public int InputPortCount
        {
            get
            {
                return numberOfInputPorts;
            }
        }
        /// <summary>
        /// The number of output ports this activity has.
        /// </summary>
        public int OutputPortCount
        {
            get
            {
                return numberOfOutputPorts;
            }
        }

        /// <summary>
        /// How incoming branches are joined.
        /// </summary>
        public BranchType JoinType
        {
            get
            {
                return joinType;
            }
        }
        /// <summary>
        /// How outgoing branches are split. This is Any unless set through the five-argument
        /// constructor.
        /// </summary>
        public BranchType SplitType
        {
            get
            {
                return splitType;
            }
        }
        #endregion
    }
}
