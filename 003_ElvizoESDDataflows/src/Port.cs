/*
 * Connects a dataflow node to a channel and works out which fields are visible at that port. The
 * port's own fields come from its schema, resolved against the owning node. GetAllFields then
 * merges in the fields carried by the attached channel, renamed by the channel. For ports on an
 * Input or fileSource node, it instead walks every node downstream to collect the input fields
 * they need that nothing upstream produces. The DataflowNode setter requires the port to be listed
 * in the new node's port lists before assignment, and removed from the old node's lists first. A
 * static flag shared by all ports stops a second downstream walk from starting while one is
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using log4net;

using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows
{
#region Port class definition

    public class Port : IDataflowPort, IDataflowIDObject
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Port));

        public Schema PortSchema { get; set; }

        public IField[] PortFields
        {
            get
            {
                // Recomputed on each read from the current schema and node, so changing PortSchema
                // or DataflowNode changes the result at once.
                return DynamicMetadata.GetFields(this.PortSchema,this.dataflowNode);
            }
        }

        private IDataflowNode dataflowNode;

        public IDataflowNode DataflowNode
        {
            get
            {
                return this.dataflowNode;
            }
            set
            {
                // Assignment goes through SetDataflowNode, which throws when the attach/detach
                // order is not kept.
                this.SetDataflowNode(value);
            }
        }

        public string Label { get; set; }

        public string Name { get; set; }

        public bool IsDynamic { get; private set; }

        public bool IsOptional { get; private set; }

        public bool IsReport { get; set; }

        public string ID { get; private set; }

        public IDataflowChannel Channel { get; set; }

        public Port()
        {
            this.Channel = null;
            this.Name = String.Empty;
            this.Label = String.Empty;
            // The ID is a new GUID string; only the (id, portSpec) constructor lets a caller
            // choose it.
            this.ID = Guid.NewGuid().ToString();
            this.PortSchema = CreateDefaultPortSchema();
            this.IsDynamic = true;
            this.IsOptional = false;
            this.IsReport = false;
        }

        public Port(PortSpecification portSpec)
            : this(Guid.NewGuid().ToString(),portSpec)
        {
        }

        /// <summary>
        /// The id is stored as given, with no check, while a null spec throws. IsReport keeps its
        /// default of false.
        /// </summary>
        public Port(string id,PortSpecification portSpec)
        {
            this.Channel = null;

            if (portSpec == null)
            {
                throw new System.ArgumentNullException("portSpec");
            }

            this.ID = id;

            // A spec with no label shows its name as the label; for example, name "out1" with
            // label null gives Label "out1".
            this.Label = portSpec.label ?? portSpec.name;

            // A spec without a schema gets an empty field collection, so PortFields and
            // GetAllFields still have a schema to read.
            this.PortSchema = portSpec.schema ?? this.CreateDefaultPortSchema();

            this.Name = portSpec.name;
            this.IsDynamic = portSpec.Dynamic;
            this.IsOptional = portSpec.Optional;
        }

        private Schema CreateDefaultPortSchema()
        {
            Schema schema = new Schema() { fields = new FieldCollection() };

            return schema;
        }

        public IDataflowNode GetOtherNode()
        {
            IDataflowNode otherNode = null;

            // Returns null when the port has no channel or the channel reports no port at the
            // other end. Otherwise it returns the node owning that other port, which may itself be
            // null.
            if (this.Channel != null && this.Channel.GetOtherPort(this) != null)
            {
                otherNode = this.Channel.GetOtherPort(this).DataflowNode;
            }

            return otherNode;
        }

        /// <summary>
        /// The port's own fields go in first, so on a name clash the overload below keeps them and
        /// drops the channel's field of that name.
        /// </summary>
        public virtual IList GetAllFields()
        {
            FieldCollection allFields = new FieldCollection(this.PortFields);

            this.GetAllFields(allFields, this.Channel);

            // The name list is built only when debug logging is on.
            if (log.IsDebugEnabled)
            {
                StringBuilder strBuilder = new StringBuilder();
                foreach (IField field in allFields)
                {
                    strBuilder.AppendFormat("{0} ", field.Name);
                }
                log.Debug(String.Format("All fields: {0}", strBuilder.ToString()));
            }

            return allFields;
        }

        /// <summary>
        /// Appends to result the fields arriving over dataflowChannel; a null channel adds nothing.
        /// </summary>
        public void GetAllFields(FieldCollection result,IDataflowChannel dataflowChannel)
        {
            if (dataflowChannel != null)
            {
                Channel channel = dataflowChannel as Channel;

                // Ignore access channels
                if (channel == null)
                {
                    // Only the concrete Channel type carries the model and the renaming used
                    // below, so any other IDataflowChannel adds nothing.
                    return;
                }

                // forward is true when this port is the channel's receiving end, so the fields
                // wanted are those flowing toward it from upstream.
                bool forward = dataflowChannel.ToPort == this;

                FieldCollection fields = null;
                IList channelFields = null;

                Elvizo.ESD.Dataflows.Channels.ChannelNodeModel channelNode = channel.Model as Elvizo.ESD.Dataflows.Channels.ChannelNodeModel;

                // Ports on an Input or fileSource node take their fields from the downstream walk.
                // If that walk returns an empty list, for example because another walk is already
                // running, channelFields is non-null and nothing falls through to the other port.
                if (this.IsInputSource())
                {
                    channelFields = this.GetAllDownStreamInputFields();
                }
                else if (channelNode != null)
                {
                    // ChannelNodeModel fields take priority; a null list here falls through to
                    // asking the other port.
                    channelFields = ((forward) ? channelNode.UpStreamFields : channelNode.DownStreamFields);
                }

                if (channelFields != null)
                { 
                    fields = new FieldCollection(channelFields);
                }
                else
                {
                    // Without model fields, a receiving port takes the other port's output fields
                    // and a sending port takes the other port's input fields.
                    IDataflowPort otherPort = dataflowChannel.GetOtherPort(this);

                    // Get the Fields that the node is expecting
                    fields = (forward) ? new FieldCollection(FieldHelper.FindOutputFields(otherPort, channel.IsInternalChannel))
                                       : new FieldCollection(FieldHelper.FindInputFields(otherPort, channel.IsInternalChannel));
                }

                // Now add the Fields in the order that the source channel provided them
                foreach (IField field in fields)
                {
                    if (field != null)
                    {
                        // NewFieldName gives the channel's rename for a field; an empty string
                        // means no rename. For example, with result holding A and channel fields
                        // [A, B] where B is renamed to C, A is skipped as already present and a
                        // copy of B named C is added.
                        string name = channel.NewFieldName(field.Name);

                        if (name == String.Empty)
                        {
                            name = field.Name;
                        }

                        // First name wins: a field whose name is already in result is skipped. A
                        // renamed field is a copy, so the other node's own field keeps its name.
                        if (result.FindByName(name) == null)
                        {
                            IField added = (name == field.Name) ? field : FieldHelper.CopyField(field);
                            added.Name = name;
                            result.Add(added);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the node is a input source (ie. File Source or Input node)
        /// </summary>
        private bool IsInputSource()
        {
            // True for a node of type Input or a Stage whose ConsoleItemName is exactly
            // "fileSource" (case-sensitive). Any other node, or no node, gives false.
            bool isInputSource = false;

            if ( this.dataflowNode is Input)
            {
                isInputSource = true;
            }
            else if ( this.dataflowNode is Stage && ((Stage)this.dataflowNode).ConsoleItemName.Equals("fileSource") )
            {
                isInputSource = true;
            }

            return isInputSource;
        }

        /// <summary>
        /// Enforces attach/detach order. A port that is already attached can be moved or cleared
        /// only after its current node has dropped it from both port lists, and it can be attached
        /// only to a node that already lists it. Setting the same node again while that node still
        /// lists the port therefore throws.
        /// </summary>
        private void SetDataflowNode(IDataflowNode node)
        {
            if (this.dataflowNode != null && this.NodeContainsPort(this.dataflowNode))
            {
                throw new System.InvalidOperationException(Properties.Resources.PortsMayNotExistInvalidOperationException);
            }

            if (node != null && !this.NodeContainsPort(node))
            {
                throw new System.InvalidOperationException(Properties.Resources.PortsMustAddedInvalidOperationException);
            }

            this.dataflowNode = node;
        }

        /// <summary>
        /// Compares by reference, checking input ports first and then output ports.
        /// </summary>
        private bool NodeContainsPort(IDataflowNode node)
        {
            bool found = false;

            foreach (IDataflowPort port in node.InputPorts)
            {
                if (port == this)
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                foreach (IDataflowPort port in node.OutputPorts)
                {
                    if (port == this)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// True only when the owning node lists this exact instance among its input ports; false
        /// when there is no node.
        /// </summary>
        public bool IsInputPort
        {
            get
            {
                bool isInput = false;

                if (this.dataflowNode != null)
                {
                    foreach (IDataflowPort port in this.dataflowNode.InputPorts)
                    {
                        if (port == this)
                        {
                            isInput = true;
                        }
                    }
                }

                return isInput;
            }
        }

        /// <summary>
        /// Same check against the node's output ports. A port listed in neither reports false for
        /// both.
        /// </summary>
        public bool IsOutputPort
        {
            get
            {
                bool isOutput = false;

                if (this.dataflowNode != null)
                {
                    foreach (IDataflowPort port in this.dataflowNode.OutputPorts)
                    {
                        if (port == this)
                        {
                            isOutput = true;
                        }
                    }
                }

                return isOutput;
            }
        }

        /// <summary>
        /// Gives the port a new GUID ID and logs the old and new values at debug level. Anything
        /// keyed by the old ID no longer matches this port.
        /// </summary>
        public void RegenerateID()
        {
            string oldId = this.ID;
            this.ID = Guid.NewGuid().ToString();
            log.Debug(String.Format("Changed id from {0} to {1}",oldId,this.ID));
        }

        /// <summary>
        /// Static, so shared by every Port: while any port's downstream walk is running, a call to
        /// GetAllDownStreamInputFields on any port returns an empty list instead of walking.
        /// </summary>
        private static bool walkingDownStream = false;
        /// <summary>
        /// Collects the distinct input fields needed by nodes downstream of this port, leaving out
        /// those that a node visited earlier in the walk outputs. upstreamOutputs accumulates those
        /// outputs during the walk and is then discarded.
        /// </summary>
        public IList GetAllDownStreamInputFields()
        {
            List<IField> fields = new List<IField>();
            List<IField> upstreamOutputs = new List<IField>();

            // The flag is reset even if GetDownStreamFields throws.
            if (walkingDownStream == false)
            {
                walkingDownStream = true;
                try
                {
                    GetDownStreamFields(this,fields,upstreamOutputs);
                }
                finally
                {
                    walkingDownStream = false;
                }
            }
            return fields;
        }

        /// <summary>
        /// Depth-first walk: from port, it follows the channel to the receiving node, records that
        /// node's input and output fields, then recurses into each of its output ports, ending at a
        /// port with no channel. Example: node X has inputs A, B and outputs A, C, and the next
        /// node Y has inputs C, D. fieldsIn becomes A, B, D, since C was already output by X.
        /// </summary>
        private void GetDownStreamFields(IDataflowPort port, List<IField> fieldsIn, List<IField> fieldsOut)
        {
            if (port.Channel != null)
            {
                IList inputFields = null;
                IList outputFields = null;
                Stage childStage;

                childStage = port.Channel.ToPort.DataflowNode as Stage;

                if (childStage != null)
                {
                    // Collector, router, broadcaster and combiner stages contribute no fields of
                    // their own, but the walk still continues through their output ports below.
                    if (childStage.ConsoleItemName != "collector"
                            && childStage.ConsoleItemName != "router"
                            && childStage.ConsoleItemName != "broadcaster" 
                            && childStage.ConsoleItemName != "combiner")
                    {
                        foreach (IDataflowPort nextInPort in childStage.InputPorts)
                        {
                            // All of a node's inputs are added before its outputs are recorded, so
                            // a node's own outputs never hide its own inputs.
                            inputFields = childStage.GetInputFields(nextInPort.ID);
                            AddFieldsToList(inputFields, fieldsIn, fieldsOut);
                        }

                        foreach (IDataflowPort nextOutPort in childStage.OutputPorts)
                        {
                            outputFields = childStage.GetOutputFields(nextOutPort.ID);
                            AddFieldsToList(outputFields, fieldsOut);
                        }
                    }
                }
                else
                {
                    // Non-Stage nodes are always read in full, in the same input-then-output
                    // order.
                    foreach (IDataflowPort nextInPort in port.Channel.ToPort.DataflowNode.InputPorts)
                    {
                        inputFields = port.Channel.ToPort.DataflowNode.GetInputFields(nextInPort.ID);
                        AddFieldsToList(inputFields, fieldsIn, fieldsOut);
                    }

                    foreach (IDataflowPort nextOutPort in port.Channel.ToPort.DataflowNode.OutputPorts)
                    {
                        outputFields = port.Channel.ToPort.DataflowNode.GetOutputFields(nextOutPort.ID);
                        AddFieldsToList(outputFields, fieldsOut);
                    }
                }

                foreach (IDataflowPort downStreamPort in port.Channel.ToPort.DataflowNode.OutputPorts)
                {
                    GetDownStreamFields(downStreamPort, fieldsIn, fieldsOut);
                }
            }
        }

        /// <summary>
        /// Adds fields whose names are not yet in targetList, so the first field seen with a name
        /// is kept. A null list adds nothing, and names are compared case-sensitively.
        /// </summary>
        private void AddFieldsToList(IList fields, List<IField> targetList)
        {
            // Return all unique input fields in the dataflow
            if (fields != null)
            {
                foreach (IField field in fields)
                {
                    if (!targetList.Exists(f => f.Name == field.Name))
                    {
                        targetList.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// Like the two-argument form, but also drops any field whose name appears in
        /// upstreamOutputs.
        /// </summary>
        private void AddFieldsToList(IList fields, List<IField> targetList, List<IField> upstreamOutputs)
        {
            // Return all unique input fields in the dataflow not included or previously output
            if (fields != null)
            {
                foreach (IField field in fields)
                {
                    string fieldName = field.Name;
                    if (!upstreamOutputs.Exists(upfield => upfield.Name.Equals(fieldName))
                        && !targetList.Exists(inputField => inputField.Name.Equals(fieldName)))
                    {
                        targetList.Add(field);
                    }
                }
            }
        }

    }

#endregion
}
