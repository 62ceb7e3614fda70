namespace Elvizo.ESD.Dataflows.Channels
{
    using System.Collections;

    using Elvizo.ESD.ClientInterfaces;
    using Elvizo.ESD.Dataflows.Fields;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;


    /// <summary>
    /// Gets the field info for the specified channel.
    /// </summary>
    public class ChannelFieldHelper
    {
        /// <summary>
        /// The channel whose fields we want.
        /// </summary>
        private readonly Channel channel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelFieldHelper"/> class.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public ChannelFieldHelper(Channel channel)
        {
            this.channel = channel;
        }

        #region Public Methods

        /// <summary>
        /// Gets the fields of the upstream port/node.
        /// </summary>
        /// <returns>The array of fields for the upstream port/node.</returns>
        public IField[] GetUpStreamFields()
        {
            IDataflowPort fromPort = this.channel.FromPort;

            IList outputFields;

            // Report ports ask their node for the fields by port id; other ports go through
            // FieldHelper, which also considers whether the channel is internal.
            if (fromPort.IsReport)
            {
                outputFields =
                    fromPort.DataflowNode.GetOutputFields(
                        fromPort.ID);
            }
            else
            {
                // if this isn't a report, meaning this is a node, then look up the output
                // fields through the field helper
                outputFields =
                    FieldHelper.FindOutputFields(
                        fromPort, this.channel.IsInternalChannel);
            }

            if (outputFields == null)
            {
                // Null means the fields could not be looked up, which callers can tell apart from
                // an empty array meaning none were found.
                return null;
            }

            ArrayList fields = new ArrayList();

            foreach (object field in outputFields)
            {
                if (field != null)
                {
                    // Null entries are dropped, so the returned array may be shorter than the
                    // source list; a non-IField entry makes ToArray throw InvalidCastException.
                    fields.Add(field);
                }
            }

            return (IField[]) fields.ToArray(typeof(IField));
        }

        /// <summary>
        /// Gets the fields of the downstream port/node.
        /// </summary>
        /// <returns>The array of fields for the downstream port/node.</returns>
        public IField[] GetDownStreamFields()
        {
            // if there's no downstream port, then we can't select anything
            if (this.channel.ToPort == null)
            {
                // Unlike GetUpStreamFields, a missing port here gives null rather than throwing.
                return null;
            }

            // otherwise, get the fields from the downstream port
            IList inputFields =
                this.channel.ToPort.DataflowNode.GetInputFields(
                    this.channel.ToPort.ID);

            if (inputFields == null)
            {
                return null;
            }

            ArrayList fields = new ArrayList();

            foreach (object field in inputFields)
            {
                // As upstream, nulls are removed before converting the items to IField.
                if (field != null)
                {
                    fields.Add(field);
                }
            }

            return (IField[]) fields.ToArray(typeof(IField));
        }

        #endregion
    }
}
