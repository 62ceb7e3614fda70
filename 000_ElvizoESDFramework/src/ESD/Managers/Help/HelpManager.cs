using System.Collections.Generic;
using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Managers.Help
{
    /// <summary>
    /// Records, per view, which help topic (and which assembly holding it) belongs to the view.
    /// </summary>
    public class HelpManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HelpManager));

        private readonly Dictionary<string, DefaultHelp> entries = new Dictionary<string, DefaultHelp>();

        /// <summary>
        /// Records the help of a view that names its own topic, held by the given assembly.
        /// </summary>
        public void AddHelp(string viewID, IHelpTopic helpTopic, IHelpAssembly helpAssembly)
        {
            AddHelp(viewID, helpTopic == null ? null : helpTopic.GetType().Name,
                helpTopic == null ? null : helpTopic.Topic,
                helpAssembly == null ? null : helpAssembly.AssemblyName);
        }

        /// <summary>
        /// Records the help of a view, replacing any recorded before for it. A null view ID is ignored.
        /// </summary>
        /// <param name="viewID">The view's ID.</param>
        /// <param name="viewTypeName">The name of the view's type.</param>
        /// <param name="helpTopic">The help topic.</param>
        /// <param name="assemblyName">The name of the assembly that holds the topic.</param>
        public void AddHelp(string viewID, string viewTypeName, string helpTopic, string assemblyName)
        {
            if (viewID == null)
            {
                return;
            }
            entries[viewID] = new DefaultHelp { HelpTopic = helpTopic, AssemblyName = assemblyName };
            log.DebugFormat("Help of view {0} ({1}): topic {2} in {3}", viewID, viewTypeName, helpTopic, assemblyName);
        }

        /// <summary>
        /// Forgets the help of a view; an unknown or null ID is ignored.
        /// </summary>
        public void Remove(string viewID)
        {
            if (viewID != null)
            {
                entries.Remove(viewID);
            }
        }
    }
}
