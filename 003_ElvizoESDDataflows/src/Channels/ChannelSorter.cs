namespace Elvizo.ESD.Dataflows.Channels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using Elvizo.ESD.ClientInterfaces;

    /// <summary>
    /// Sorts a collection of channels.
    /// </summary>
    public class ChannelSorter
    {
        #region Private Fields

        /// <summary>
        /// The channels being sorted.
        /// </summary>
        private ArrayList channels;

        /// <summary>
        /// Logger object
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(typeof(ChannelSorter));

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSorter"/> class.
        /// </summary>
        /// <param name="channels">The channels to sort.</param>
        public ChannelSorter(ArrayList channels)
        {
            // The list is held by reference, so Sort reorders the caller's own collection in place
            // rather than returning a copy.
            this.channels = channels;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sorts the channels in the collection.
        /// </summary>
        public void Sort()
        {
            // get the channels connected to sources; it is these channels that we will 
            // sort from

            if (this.channels != null)
            {
                try
                {
                    // create a list in which to contain the sorted channels
                    List<IDataflowChannel> sorted = new List<IDataflowChannel>();

                    // first get all the channels connected to sources
                    List<IDataflowChannel> connectedToSources =
                        this.GetChannelsConnectedToSources(this.channels);

                    // sort the channels connected to sources
                    this.SortChannels(connectedToSources, sorted);

                    // if the sorted channels contains all the channels
                    if (this.channels.Count == sorted.Count)
                    {
                        // clear the channels and re-add them in the new sorted order
                        this.channels.Clear();
                        // Reached only when every channel was visited; if any channel is
                        // unreachable from a source the count differs and the original order is
                        // kept untouched.
                        this.channels.AddRange(sorted);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during the walk is logged and swallowed, leaving the list as it
                    // was, since Clear has not yet run.
                    this.log.Error("Error sorting channels.", ex);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sorts the source channels into the sortedChannels collection.
        /// </summary>
        /// <param name="sourceChannels">The source channels.</param>
        /// <param name="sortedChannels">The sorted channels.</param>
        private void SortChannels(IList<IDataflowChannel> sourceChannels, IList<IDataflowChannel> sortedChannels)
        {
            foreach (IDataflowChannel channel in sourceChannels)
            {
                this.SortChannel(channel, sortedChannels);
            }
        }

        /// <summary>
        /// Sorts the channel along with all downstream channels (including the outputs of multiple inputs).
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="sortedChannels">The sorted channels.</param>
        private void SortChannel(IDataflowChannel channel, IList<IDataflowChannel> sortedChannels)
        {
            if (channel != null)
            {
                if (!sortedChannels.Contains(channel))
                {
                    // A channel is added the first time it is reached and never moved, so its
                    // position reflects the earliest path that found it.
                    sortedChannels.Add(channel);
                }

                // if this node has multiple inputs then we need to be sure they're sorted to the
                // top of the list if they're upstream of the current branch
                if (channel.ToPort != null &&
                    channel.ToPort.DataflowNode.InputPorts != null &&
                    channel.ToPort.DataflowNode.InputPorts.Length > 1)
                {
                    // For a node with several inputs, the channels leaving each input's source are
                    // placed before the walk continues downstream, so a join comes after all
                    // branches feeding it.
                    foreach (IDataflowPort inPort in channel.ToPort.DataflowNode.InputPorts)
                    {
                        IDataflowNode source = this.FindSource(inPort);

                        if (source != null)
                        {
                            // sort all outputs of the source node to the top of the list
                            foreach (IDataflowPort outPort in source.OutputPorts)
                            {
                                if (!sortedChannels.Contains(outPort.Channel))
                                {
                                    // The Contains check stops a source's outputs being walked
                                    // twice; the recursion itself does not guard against cycles,
                                    // so a loop with no already-sorted channel would recurse
                                    // without end.
                                    this.SortChannel(outPort.Channel, sortedChannels);
                                }
                            }
                        }
                    }
                }

                if (channel.ToPort != null && channel.ToPort.DataflowNode.OutputPorts != null)
                {
                    foreach (IDataflowPort outPort in channel.ToPort.DataflowNode.OutputPorts)
                    {
                        // Output ports are walked even if their channel is already sorted, so
                        // downstream channels can be revisited; the null check in SortChannel
                        // covers unconnected ports.
                        this.SortChannel(outPort.Channel, sortedChannels);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the channels that are connected to sources.
        /// </summary>
        /// <param name="channels">The channels to search.</param>
        /// <returns>A list of channels that are on the input side of a source.</returns>
        private List<IDataflowChannel> GetChannelsConnectedToSources(ArrayList channels)
        {
            List<IDataflowChannel> sourceChannels = new List<IDataflowChannel>();

            foreach (IDataflowChannel channel in channels)
            {
                // A channel with no FromPort, or whose upstream node has no inputs, is treated as
                // a starting point for the sort.
                if (channel.FromPort == null || channel.FromPort.DataflowNode.InputPorts == null ||
                    channel.FromPort.DataflowNode.InputPorts.Length == 0)
                {
                    sourceChannels.Add(channel);
                }
            }

            return sourceChannels;
        }

        /// <summary>
        /// Finds the source node, i.e. the first node that has no input ports.
        /// </summary>
        /// <param name="port">The port from which to start the process.</param>
        /// <returns>The source node.</returns>
        private IDataflowNode FindSource(IDataflowPort port)
        {
            IDataflowNode source = null;

            if (port.Channel != null)
            {
                // Stops at a port with no upstream channel or at a node that splits into more than
                // one output, treating that node as the branch's source.
                if (port.Channel.FromPort == null ||
                    (port.DataflowNode.OutputPorts != null && port.DataflowNode.OutputPorts.Length > 1))
                {
                    source = port.DataflowNode;
                }
                else if (port.Channel.FromPort.DataflowNode.InputPorts == null ||
                         port.Channel.FromPort.DataflowNode.InputPorts.Length == 0)
                {
                    source = port.Channel.FromPort.DataflowNode;
                }
                else
                {
                    // Only the first input is followed upward, so for a node with several inputs
                    // the source found is the one on its first branch.
                    source = this.FindSource(port.Channel.FromPort.DataflowNode.InputPorts[0]);
                }
            }

            return source;
        }

        #endregion
    }
}
