/*
 * Model behind Input and Output nodes. It holds the fields the interface exposes, a schema name
 * that starts as "Row", and a back-reference to its node. AllFields combines exposed fields with
 * the fields on the node's only port: output port 0 for Input, input port 0 for Output. It also
 * records exposed fields missing from that port as custom fields in the node's DataflowInfo.
 * DataflowInterfaceModelDefinition supplies the class name, empty constructor arguments and
 * assembly file name for this model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.Stages.Models;

namespace Elvizo.ESD.Dataflows.BuiltIns.Models {

    /// <summary>
    /// ClassName is the full name of DataflowInterfaceModel. AssemblyName appends ".dll" to the
    /// executing assembly's name, so an assembly named X yields "X.dll".
    /// </summary>
    public class DataflowInterfaceModelDefinition {
        public string ClassName
        {
            get { return "Elvizo.ESD.Dataflows.BuiltIns.Models.DataflowInterfaceModel"; }
        }
        public object[] ConstructorArguments
        {
            get { return new object[] { }; }

        }
        public string AssemblyName
        {
            get { return Assembly.GetExecutingAssembly().GetName().Name + ".dll"; }
        }
    }

    [Serializable]
    public class DataflowInterfaceModel : IStageModel {
         private static readonly ILog log = LogManager.GetLogger(typeof(DataflowInterfaceModel));

        private readonly string id = string.Empty;
        private string schemaName = "Row";
        private FieldCollection fields;
        private DataflowInterface dataflowInterface;

        public FieldCollection InterfaceFields {
            get { return fields; }
            set { fields = value; }
        }

        public string SchemaName {
            get { return schemaName; }
            set { schemaName = value; }
        }

        public FieldCollection CustomFields {
            get { return GetCustomFields(); }
        }

        /// <summary>
        /// The setter throws for anything that is not a DataflowInterface, null included, so the
        /// link cannot be cleared here. Shutdown clears the field directly instead.
        /// </summary>
        public IDataflowNode DataflowNode {
            get { return dataflowInterface; }
            set {
                dataflowInterface = value as DataflowInterface;
                if (dataflowInterface == null) {
                    throw new InvalidOperationException(Properties.Resources.InvalidOperationException);
                }
            }
        }

        /// <summary>
        /// The id is fixed once per instance. The field list starts empty rather than null.
        /// </summary>
        public DataflowInterfaceModel() {
            id = Guid.NewGuid().ToString();
            fields = new FieldCollection();
            log.Debug("Constructed");
        }

        public string ID {
            get { return id; }
        }

        public void Initialize() {
            log.Debug("Initialized");
        }

        public void Shutdown() {
            fields = null;
            dataflowInterface = null;
        }

        /// <summary>
        /// Example: exposed {A,B} and port fields {B,C} give custom fields {A}, which are pushed
        /// into DataflowInfo. The result is a new collection from {A,B} merged with {B,C}. With no
        /// Input or Output linked, the result is built from the exposed fields only. Each call
        /// registers the custom fields again.
        /// </summary>
        public FieldCollection AllFields() {
            FieldCollection newCollection = new FieldCollection(fields);

            if (dataflowInterface is Input) {
                IList stageFields = DataflowNode.OutputPorts[0].GetAllFields();
                FieldCollection customFields = FindCustomFields(fields, stageFields);

                dataflowInterface.DataflowInfo.AddCustomInputFields(customFields);
                newCollection.Merge(stageFields);
                log.Debug("Input stage fields count=" + newCollection.Count);
            } else if (dataflowInterface is Output) {
                IList stageFields = DataflowNode.InputPorts[0].GetAllFields();
                FieldCollection customFields = FindCustomFields(fields, stageFields);

                dataflowInterface.DataflowInfo.AddCustomOutputFields(customFields);
                newCollection.Merge(stageFields);
                log.Debug("Output stage fields count=" + newCollection.Count);
            }
            return newCollection;
        }

        /// <summary>
        /// Matching is by exact, case-sensitive Name equality. Each exposed field is checked
        /// against every stage field, and only fields with no match are returned.
        /// </summary>
        private static FieldCollection FindCustomFields(FieldCollection exposedFields, IList stageFields) {
            FieldCollection customFields = new FieldCollection();
            foreach (IField field in exposedFields) {
                bool isFound = false;
                foreach (IField stageField in stageFields) {
                    if (field.Name.Equals(stageField.Name))
                    {
                        isFound = true;
                        break;
                    }
                }
                if (!isFound) {
                    customFields.Add( field );
                }
            }
            return customFields;
        }

        /// <summary>
        /// Routes to the input or output custom list by node type. It does nothing when no node is
        /// linked.
        /// </summary>
        public void AddCustomFields(FieldCollection customFields) {
            log.Debug("AddCustomFields");
            if (dataflowInterface is Input) {
                dataflowInterface.DataflowInfo.AddCustomInputFields(customFields);
            } else if (dataflowInterface is Output) {
                dataflowInterface.DataflowInfo.AddCustomOutputFields(customFields);
            }
        }

        /// <summary>
        /// Returns null when no Input or Output is linked. Otherwise it builds a new
        /// FieldCollection from the matching DataflowInfo list.
        /// </summary>
        private FieldCollection GetCustomFields() {
            FieldCollection newCollection = null;
            if (dataflowInterface is Input) {
                newCollection = new FieldCollection(dataflowInterface.DataflowInfo.CustomInputFields);
            } else if (dataflowInterface is Output) {
                newCollection = new FieldCollection(dataflowInterface.DataflowInfo.CustomOutputFields);
            }
            return newCollection;
        }

        /// <summary>
        /// Metadata queries are not supported on this model, and any call throws.
        /// </summary>
        public IList GetInputMetadata(string portID, IList currentFields) {
            throw new NotSupportedException();
        }

        public IList GetOutputMetadata(string portID, IList currentFields) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Channel and field change notifications are ignored by this model.
        /// </summary>
        public void OnChannelConnected(bool isInput, int portIndex) {
        }

        public void OnChannelDisconnected(bool isInput, int portIndex) {
        }

        public void OnFieldChanged( FieldChangedEventArgs e ){
        }
    }
}
