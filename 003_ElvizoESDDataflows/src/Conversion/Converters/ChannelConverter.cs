/*
 * Translates the channels that link dataflow stages to and from the ChannelDefinition form of a
 * DataflowDefinition. Saving runs in two passes: first, every channel not touching a report gets a
 * definition with its field transformers; then a DataflowDefinitionHelper built over the filled
 * definition finds each channel's two port definitions and stamps the channel id on them, which is
 * how connections are recorded. Loading reverses this by resolving each channel definition's port
 * definitions through the helper, finding the live ports already in the dataflow structure and
 * creating the channel through ChannelFactory. Field renames and type changes are serialized as
 * named transformers, and ReportConverter reuses the same helpers for report inputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.SAL.DataTypes;
using log4net;
using System.Linq;

namespace Elvizo.ESD.Dataflows.Conversion.Converters
{
    public class ChannelConverter : IDataflowConverter
    {
        #region members

        /// <summary>
        /// Creates channels while loading; the constructor guarantees it is not null.
        /// </summary>
        private readonly ChannelFactory channelFactory;
        private static readonly ILog log = LogManager.GetLogger(typeof (ChannelConverter));
        /// <summary>
        /// Set at the start of each public conversion and cleared at its end. The private connect
        /// and convert methods dereference it, so they only work inside those calls, and calls on
        /// one instance must not overlap.
        /// </summary>
        private DataflowDefinitionHelper helper;

        #endregion

        #region constructors

        public ChannelConverter(ChannelFactory channelFactory)
        {
            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }

            this.channelFactory = channelFactory;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Fills a <see cref="DataflowDefinition"/> with the channels of a <see cref="Dataflow"/>
        /// </summary>
        public void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            log.Debug("ConvertToDataflowDefinition");
            //Convert channels to channel definitions
            foreach (IDataflowChannel idataflowChannel in dataflow.Structure.Channels)
            {
                // Channels touching a report return early inside this call and get no definition
                // here; ReportConverter writes them as report inputs instead.
                ConvertChannelToChannelDefinition(idataflowChannel as Channel, dataflowDefinition);
            }
            helper =
                new DataflowDefinitionHelper(dataflowDefinition); //This needs to occur here, because ConvertChannelToChannelDefinition can potentially create a new dataflow definition.
            //now connect all the ports in the definitions
            foreach (IDataflowChannel idataflowChannel in dataflow.Structure.Channels)
            {
                Channel channel = idataflowChannel as Channel;
                // Report channels reach this second pass as well, even though the first pass wrote
                // no definition for them.
                ConnectChannelDefinitions(channel);
            }
            helper = null;
        }

        /// <summary>
        /// Inits the channels of a <see cref="Dataflow"/> from a <see cref="DataflowDefinition"/>
        /// </summary>
        public void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            helper = new DataflowDefinitionHelper(dataflowDefinition);
            // Channels in a CHILD dataflow are marked as internal; every other dataflow type gets
            // regular channels.
            var addAsInternalChannel = dataflowDefinition.type == Elvizo.ESD.SAL.DataTypes.DataflowType.CHILD;
            if (dataflowDefinition.channels != null)
            {
                foreach (ChannelDefinition channelDef in dataflowDefinition.channels)
                {
                    ConvertChannelDefinitionToChannel(channelDef, dataflow, addAsInternalChannel);
                }
                // Sorting runs once, after all channels have been added, and only when the
                // definition had a channels collection.
                dataflow.Structure.SortChannels();
            }
            helper = null;
        }

        #endregion

        #region Private methods

        private static void ConvertChannelToChannelDefinition(Channel channel, DataflowDefinition dataflowDef)
        {
            log.Debug(string.Format("Converting channel: {0}", channel.ID));
            if (IsConnectedToReport(channel))
            {
                return;
            }

            if (dataflowDef.channels == null)
            {
                dataflowDef.channels = new ChannelDefinitionCollection();
            }

            var channelDefinition = new ChannelDefinition
                                        {
                                            id = channel.ID
                                        };

            dataflowDef.channels.Add(channelDefinition);

            // Transformers are filled in after the definition is already in the collection; the
            // result is an empty array, not null, when the channel has no renames or type changes.
            channelDefinition.fieldTransformers = ConvertFieldTransformers(channel);
        }

        /// <summary>
        /// Public and static so that ReportConverter serializes the transformers of report channels
        /// the same way. For example, two renames and three type changes give four entries: one
        /// columnMapping holding both renames, followed by three converter entries. A null channel
        /// gives an empty array.
        /// </summary>
        public static FieldTransformerDefinition[] ConvertFieldTransformers(Channel channel)
        {
            var fieldTransformerDefinitions = new List<FieldTransformerDefinition>();

            if (channel != null)
            {
                if (channel.FieldRenames != null && channel.FieldRenames.Count > 0)
                {
                    fieldTransformerDefinitions.Add(ConvertFieldRenamesToFieldTransform(channel.FieldRenames));
                }

                if (channel.FieldTypeChanges != null && channel.FieldTypeChanges.Count > 0)
                {
                    fieldTransformerDefinitions.AddRange(channel.FieldTypeChanges.Select(ConvertFieldTypeChangeToFieldTransform));
                }
            }

            return fieldTransformerDefinitions.ToArray();
        }

        /// <summary>
        /// All renames collapse into a single transformer whose settings string comes from
        /// ColumnMappingFieldTransformerSettings; AddFieldTransformers reads it back through the
        /// matching CreateSettings.
        /// </summary>
        private static FieldTransformerDefinition ConvertFieldRenamesToFieldTransform(List<FieldRename> fieldRenames)
        {
            var settings = new ColumnMappingFieldTransformerSettings();
            foreach (var fieldRename in fieldRenames)
            {
                var columnMapping = new ColumnMapping
                                        {
                                            NewName = fieldRename.NewName,
                                            OriginalName = fieldRename.OriginalName
                                        };
                settings.ColumnMappings.Add(columnMapping);
            }
            return new FieldTransformerDefinition
                       {
                           name = "columnMapping",
                           settings = ColumnMappingFieldTransformerSettings.SerializeSettings(settings)
                       };
        }

        /// <summary>
        /// Each type change becomes its own converter transformer that carries the field name,
        /// source and target types, locale and pattern.
        /// </summary>
        private static FieldTransformerDefinition ConvertFieldTypeChangeToFieldTransform(FieldTypeChange typeChange)
        {
            var settings = new ConverterFieldTransformerSettings
                               {
                                   FieldName = typeChange.FieldName,
                                   FromType = typeChange.FromType,
                                   ToType = typeChange.ToType,
                                   Locale = typeChange.Locale,
                                   Pattern = typeChange.Pattern
                               };
            return new FieldTransformerDefinition
                       {
                           name = "converter",
                           settings = ConverterFieldTransformerSettings.SerializeSettings(settings)
                       };
        }

        /// <summary>
        /// Records a connection by writing the channel definition id into the channel property of
        /// both the from and to port definitions; loading finds the ports again through that
        /// property. Missing pieces are logged rather than thrown, so saving continues with the
        /// next channel.
        /// </summary>
        private void ConnectChannelDefinitions(Channel channel)
        {
            log.Debug(string.Format("Connecting channel: {0}", channel.ID));
            ChannelDefinition channelDef = helper.FindChannelByID(channel.ID);
            if (channelDef == null)
            {
                log.Error(string.Format("Could not find channel with id {0}", channel.ID));
                return;
            }

            Port fromPort = channel.FromPort as Port;
            Port toPort = channel.ToPort as Port;

            // A channel missing either end is logged and gets no port links.
            if (fromPort != null && toPort != null)
            {
                PortDefinition fromPortDef = helper.FindPortDefinitionByID(fromPort.ID);
                PortDefinition toPortDef = helper.FindPortDefinitionByID(toPort.ID);
                if (fromPortDef != null)
                {
                    fromPortDef.channel = channelDef.id;
                }
                else
                {
                    log.ErrorFormat("Could not find from port definition: port id = {0}", fromPort.ID);
                }

                if (toPortDef != null)
                {
                    toPortDef.channel = channelDef.id;
                }
                else
                {
                    log.ErrorFormat("Could not find to port definition: port id = {0}", toPort.ID);
                }
            }
            else
            {
                log.Error(string.Format("Found channel that isn't connected to anything! id = {0}", channel.ID));
            }
        }

        /// <summary>
        /// Wires a channel only when both port definitions that refer to it are found and both live
        /// ports exist in the dataflow structure, so the nodes owning those ports must already have
        /// been added. The from side is looked up among output ports and the to side among input
        /// ports.
        /// </summary>
        private void ConvertChannelDefinitionToChannel(ChannelDefinition channelDef, Dataflow dataflow, bool isInternalChannel)
        {
            // Ends true on each path where the channel could not be wired, and true triggers the
            // error log below; a fully wired channel leaves it false.
            bool isChannelOk = false;

            PortDefinition portDefFrom = helper.FindFromPortDefinitionByChannel(channelDef);
            PortDefinition portDefTo = helper.FindToPortDefinitionByChannel(channelDef);

            if (portDefFrom != null && portDefTo != null)
            {
                IDataflowPort portFrom = dataflow.Structure.FindOutputPortByID(portDefFrom.id);
                IDataflowPort portTo = dataflow.Structure.FindInputPortByID(portDefTo.id);

                if (portFrom != null && portTo != null)
                {
                    Channel channel = CreateChannel(channelDef, dataflow);
                    if (channel != null)
                    {
                        channel.IsInternalChannel = isInternalChannel;
                        channel.FromPort = portFrom;
                        channel.ToPort = portTo;
                    }
                    else
                    {
                        isChannelOk = true;
                    }
                }
                else
                {
                    isChannelOk = true;
                }
            }
            else
            {
                isChannelOk = true;
            }

            if (isChannelOk)
            {
                log.Error(string.Format("Received a channel from the server that wasn't connected: id = {0}", channelDef.id));
            }
        }

        private Channel CreateChannel(ChannelDefinition channelDef, Dataflow dataflow)
        {
            var channel = channelFactory.CreateChannel(channelDef.id);

            AddFieldTransformers(channel, channelDef.fieldTransformers);

            // The channel is added to the structure after its transformers are restored but before
            // the caller sets its ports.
            dataflow.Structure.Add(channel);
            return channel;
        }

        /// <summary>
        /// Reverses ConvertFieldTransformers: columnMapping entries append FieldRenames, converter
        /// entries append FieldTypeChanges, and any other name is ignored. Entries are added to
        /// whatever the channel already holds, and a null sequence adds nothing.
        /// </summary>
        public static void AddFieldTransformers(Channel channel, IEnumerable<FieldTransformerDefinition> fieldTransformers)
        {
            if (fieldTransformers == null)
            {
                return;
            }
            foreach (FieldTransformerDefinition transformerDef in fieldTransformers)
            {
                switch (transformerDef.name)
                {
                    case "columnMapping":
                        ColumnMappingFieldTransformerSettings settings =
                            ColumnMappingFieldTransformerSettings.CreateSettings(transformerDef.settings);
                        foreach (var columnMapping in settings.ColumnMappings)
                        {
                            channel.FieldRenames.Add(new FieldRename(columnMapping.OriginalName, columnMapping.NewName));
                        }
                        break;
                    case "converter":
                        var converterSettings = ConverterFieldTransformerSettings.CreateSettings(transformerDef.settings);
                        // A converter entry whose settings deserialize to null is skipped.
                        if (converterSettings != null)
                        {
                            channel.FieldTypeChanges.Add(new FieldTypeChange
                                                             {
                                                                 FieldName = converterSettings.FieldName,
                                                                 FromType = converterSettings.FromType,
                                                                 ToType = converterSettings.ToType,
                                                                 Pattern = converterSettings.Pattern,
                                                                 Locale = converterSettings.Locale
                                                             });
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// True when either end is a port flagged IsReport; an unset end counts as not being a
        /// report.
        /// </summary>
        private static bool IsConnectedToReport(Channel channel)
        {
            bool isReport = false;
            IDataflowPort fromPort = channel.FromPort;
            IDataflowPort toPort = channel.ToPort;

            if ((fromPort != null && fromPort.IsReport) || (toPort != null && toPort.IsReport))
            {
                isReport = true;
            }

            return isReport;
        }
        #endregion
    }
}
