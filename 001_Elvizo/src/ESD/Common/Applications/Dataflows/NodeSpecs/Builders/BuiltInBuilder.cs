using System;

using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Common.Applications.Dataflows.Properties;

using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders
{
    /// <summary>
    /// Builds the built-in Input and Output nodes through the factory and hands each one the
    /// current event mediator.
    /// </summary>
    public class BuiltInBuilder
    {

        #region Constructors

        public BuiltInBuilder(BuiltInNodeFactory builtInNodeFactory)
        {
            if (builtInNodeFactory == null)
            {
                throw new ArgumentNullException("builtInNodeFactory");
            }
            this.factory = builtInNodeFactory;
        }

        #endregion

        #region Attributes

        private static readonly ILog log = LogManager.GetLogger(typeof(BuiltInBuilder));

        private IEventMediator eventMediator;
        /// <summary>
        /// Read only when a node is built, so it must be set before ConstructBuiltIn is called.
        /// Nodes built earlier keep the mediator they were given.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        private BuiltInNodeFactory factory;

        #endregion

        #region Methods

        /// <summary>
        /// Builds a built-in node based on the built-in node spec, set any non-initial 
        /// (i.e. control and layout information) attributes (such as the location) 
        /// later.
        /// </summary>
        /// <param name="spec">specification of the built-in spec</param>
        /// <returns></returns>
        public DataflowInterface ConstructBuiltIn(BuiltInSpec spec)
        {
            if (spec == null)
            {
                throw new ArgumentNullException("spec");
            }

            // The name overload returns null for any name it does not recognise; here that null
            // becomes a BuilderException carrying the spec.
            DataflowInterface iface = ConstructBuiltIn(spec.Name);
            if (iface == null)
            {
                throw new BuilderException(spec);
            }
            return iface;
        }

        /// <summary>
        /// Builds a built-in node based on the built-in node name, set any 
        /// non-initial (i.e. control and layout information) attributes 
        /// (such as the location) later.
        /// </summary>
        /// <param name="name">name of the built-in spec to build</param>
        /// <returns></returns>
        public DataflowInterface ConstructBuiltIn(string name)
        {

            log.Debug("ConstructBuiltIn");

            DataflowInterface iface = null;

            // Names are compared exactly against the resource strings, so a spec whose name
            // differs in case or spelling builds nothing and null is returned.
            if (name == Resources.InputName)
            {
                log.Debug("Building Input");
                iface = factory.CreateInput();
            }
            else if (name == Resources.OutputName)
            {
                log.Debug("Building Output");
                iface = factory.CreateOutput();
            }

            // The mediator is assigned only when a node was built; with no matching name nothing
            // is touched and null goes back to the caller.
            if (iface != null)
            {
                iface.EventMediator = eventMediator;
            }

            return iface;
        }

        #endregion

    }
}
