/*
 * Indexes a DataflowDefinition into lookup tables so that ports, channels and stages can be found
 * by ID, and the ports at each end of a channel can be found from the channel. The constructor
 * fills every table once, by scanning dataflow inputs, outputs, stage definitions and channels.
 * The tables are never updated afterwards, so later edits to the definition are not seen.
 * ScanChannels only adds a null transform entry where none is recorded, so a channel wired to a
 * transformer stage keeps that stage.
 */
using System.Collections;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Conversion
{
    public class DataflowDefinitionHelper
    {
        private DataflowDefinition dataflowDef;
        public DataflowDefinition DataflowDefinition
        {
            get { return this.dataflowDef; }
        }

        // ReSharper disable InconsistentNaming
        #region State

        private Hashtable inputPortsByID = new Hashtable();
        /// <summary>
        /// Like inputPortsByID, keyed by port id; on a duplicate id the port scanned last is kept,
        /// because the Hashtable indexer overwrites.
        /// </summary>
        private Hashtable outputPortsByID = new Hashtable();
        private Hashtable channelsByID = new Hashtable();

        /// <summary>
        /// Keyed by the port's channel value, which the Find*ByChannel methods match against
        /// ChannelDefinition.id; if several ports name one channel, only the last one scanned is
        /// kept.
        /// </summary>
        private Hashtable outputPortsByChannel = new Hashtable();
        private Hashtable inputPortsByChannel = new Hashtable();

        private Hashtable stagesByID = new Hashtable();

        /// <summary>
        /// Holds three states per channel id: absent when neither a port nor the channel list names
        /// it, null when the channel is known but not attached to a transformer stage, or the
        /// transformer StageDefinition itself.
        /// </summary>
        private Hashtable channelsConnectedToTransforms = new Hashtable();
        #endregion

        // ReSharper restore InconsistentNaming

        public DataflowDefinitionHelper(DataflowDefinition dataflowDefinition)
        {
            if (dataflowDefinition == null)
            {
                throw new System.ArgumentNullException("dataflowDefinition");
            }

            this.dataflowDef = dataflowDefinition;

            // The order decides duplicates: a stage port with the same id or channel as a dataflow
            // input or output port replaces it in the tables.
            this.ScanInputs();
            this.ScanOutputs();
            this.ScanStageDefinitions();
            this.ScanChannels();
        }

        #region Scans

        private void ScanInputs()
        {
            if (this.dataflowDef.inputs != null)
            {
                foreach (DataflowInput di in this.dataflowDef.inputs)
                {
                    // A dataflow input's port goes into the output-port tables, and a dataflow
                    // output's port into the input-port tables; each such port must be non-null,
                    // or this throws NullReferenceException.
                    this.outputPortsByID[di.outputPort.id] = di.outputPort;

                    if (di.outputPort.channel != null)
                    {
                        this.outputPortsByChannel[di.outputPort.channel] = di.outputPort;
                    }
                }
            }
        }

        private void ScanOutputs()
        {
            if (this.dataflowDef.outputs != null)
            {
                foreach (DataflowOutput dof in this.dataflowDef.outputs)
                {
                    this.inputPortsByID[dof.inputPort.id] = dof.inputPort;
                    if (dof.inputPort.channel != null)
                    {
                        this.inputPortsByChannel[dof.inputPort.channel] = dof.inputPort;
                    }
                }
            }
        }

        private void ScanStageDefinitions()
        {
            if (this.dataflowDef.stages != null)
            {
                foreach (StageDefinition stage in this.dataflowDef.stages)
                {
                    // A null stage id makes the Hashtable indexer throw ArgumentNullException.
                    this.stagesByID[stage.id] = stage;

                    if (stage.inputPorts != null)
                    {
                        foreach (PortDefinition inPortDef in stage.inputPorts)
                        {
                            this.inputPortsByID[inPortDef.id] = inPortDef;
                            if (inPortDef.channel != null)
                            {
                                this.inputPortsByChannel[inPortDef.channel] = inPortDef;

                                // Only an exact, case-sensitive stageName of "transformer" marks
                                // its channels; if a channel touches ports of two transformers,
                                // the stage scanned last is kept.
                                if (stage.stageName == "transformer")
                                {
                                    this.channelsConnectedToTransforms[inPortDef.channel] = stage;
                                }
                            }
                        }
                    }
                    if (stage.outputPorts != null)
                    {
                        foreach (PortDefinition outPortDef in stage.outputPorts)
                        {
                            this.outputPortsByID[outPortDef.id] = outPortDef;
                            if (outPortDef.channel != null)
                            {
                                this.outputPortsByChannel[outPortDef.channel] = outPortDef;

                                if (stage.stageName == "transformer")
                                {
                                    this.channelsConnectedToTransforms[outPortDef.channel] = stage;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ScanChannels()
        {
            // Without a channel list, channelsByID stays empty and the transform table holds only
            // the entries added from transformer ports.
            if (this.dataflowDef.channels == null)
                return;

            foreach (ChannelDefinition channel in this.dataflowDef.channels)
            {
                this.channelsByID[channel.id] = channel;

                // Make sure we don't override a channel that is already mapped to a transform
                if (!this.channelsConnectedToTransforms.Contains(channel.id))
                {
                    this.channelsConnectedToTransforms[channel.id] = null;
                }
            }
        }

        #endregion

        #region Find*

        /// <summary>
        /// Finds a <see cref="PortDefinition" /> given a port's ID value.
        /// </summary>
        /// <param name="portID">The port's ID.</param>
        /// <returns>An instance of <see cref="PortDefinition" />, otherwise null.</returns>
        public PortDefinition FindPortDefinitionByID(string portID)
        {
            PortDefinition result = null;

            // Input ports are checked first, so an id shared by an input and an output port
            // returns the input port; a null portID makes Contains throw ArgumentNullException.
            if (this.inputPortsByID.Contains(portID))
            {
                result = this.inputPortsByID[portID] as PortDefinition;
            }
            else if (this.outputPortsByID.Contains(portID))
            {
                result = this.outputPortsByID[portID] as PortDefinition;
            }

            return result;
        }

        /// <summary>
        /// Finds a <see cref="ChannelDefinition" /> given a channel ID value.
        /// </summary>
        /// <param name="channelID">The channel's ID.</param>
        /// <returns>An instance of <see cref="ChannelDefinition" />, otherwise null.</returns>
        public ChannelDefinition FindChannelByID(string channelID)
        {
            ChannelDefinition result = null;
            if (this.channelsByID.Contains(channelID))
            {
                result = this.channelsByID[channelID] as ChannelDefinition;
            }
            return result;
        }

        public PortDefinition FindFromPortDefinitionByChannel(ChannelDefinition channel)
        {
            PortDefinition result = null;
            // Returns the port from the output-port tables (a stage output port or a dataflow
            // input's port) that names this channel, or null; a null channel throws
            // NullReferenceException.
            if (this.outputPortsByChannel.Contains(channel.id))
            {
                result = this.outputPortsByChannel[channel.id] as PortDefinition;
            }
            return result;
        }

        public PortDefinition FindToPortDefinitionByChannel(ChannelDefinition channel)
        {

            PortDefinition result = null;

            // Mirrors FindFromPortDefinitionByChannel over the input-port tables: returns a stage
            // input port or a dataflow output's port, or null.
            if (this.inputPortsByChannel.Contains(channel.id))
            {
                result = this.inputPortsByChannel[channel.id] as PortDefinition;
            }

            return result;
        }

        /// <summary>
        /// Finds a <see cref="StageDefinition"/> given an ID.
        /// </summary>
        /// <param name="stageID">The Stage ID.</param>
        /// <returns>An instance of <see cref="StageDefinition"/> if found, otherwise <c>null</c>.</returns>
        public StageDefinition FindStageByID(string stageID)
        {
            StageDefinition result = null;

            if (this.stagesByID.Contains(stageID))
            {
                result = this.stagesByID[stageID] as StageDefinition;
            }

            return result;
        }

        public bool IsChannelConnectedToTransform(ChannelDefinition channelDefinition)
        {
            bool result = false;

            // Example: a channel that is listed in channels but wired only to non-transformer
            // stages maps to null and gives false; one named by a transformer port gives true,
            // even if it is absent from the channel list.
            if (this.channelsConnectedToTransforms.Contains(channelDefinition.id))
            {
                result = this.channelsConnectedToTransforms[channelDefinition.id] != null;
            }

            return result;
        }

        public StageDefinition FindTransformForChannelDefinition(ChannelDefinition channelDefinition)
        {
            StageDefinition result = null;

            // Returns null both for unknown channels and for known channels not attached to a
            // transformer.
            if (this.channelsConnectedToTransforms.Contains(channelDefinition.id))
            {
                result = this.channelsConnectedToTransforms[channelDefinition.id] as StageDefinition;
            }

            return result;
        }
        #endregion
    }
}
