using System.Collections.Generic;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// The context a plug-in runs in: the services the host gives it (view state, dialog factory,
    /// event mediator, ...), found by their interface, and the server its stage runs on.
    /// </summary>
    public class PlugInContext : IPlugInContext
    {
        private readonly List<object> services = new List<object>();

        /// <summary>
        /// Creates a context offering the given services; null entries are left out.
        /// </summary>
        public PlugInContext(params object[] services)
        {
            foreach (object service in services)
            {
                if (service != null)
                {
                    this.services.Add(service);
                }
            }
        }

        /// <summary>
        /// Gets or sets the id of the server the plug-in's stage runs on.
        /// </summary>
        public string ServerId { get; set; }

        /// <summary>
        /// Returns the first service that is a T, or null when the context has none.
        /// </summary>
        public T GetInterface<T>()
        {
            foreach (object service in services)
            {
                if (service is T)
                {
                    return (T)service;
                }
            }
            return default(T);
        }
    }
}
