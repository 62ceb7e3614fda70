using System;
using System.Collections.Generic;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// Fields at a port changed: which port, what kind of change and the fields before and after.
    /// Passed along from node to channel to node as the change travels downstream.
    /// </summary>
    public class FieldChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the id of the port whose fields changed.
        /// </summary>
        public string PortId { get; set; }

        /// <summary>
        /// Gets or sets the name of the port whose fields changed.
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// Gets or sets what changed.
        /// </summary>
        public FieldChangeType ChangeType { get; set; }

        /// <summary>
        /// Gets or sets the changed fields.
        /// </summary>
        public IList<ChangeInfo<IField>> Fields { get; set; }
    }
}
