/*
 * Abstract base for Input and Output nodes that forwards EventMediator, Model, View, StagePainter
 * and ID to its BuiltInMetadata. The constructor links a DataflowInterfaceModel back to this node,
 * which lets the model reach the node's ports and DataflowInfo. Fields and SchemaName read through
 * that model, and both directions expose the same field collection. RegenerateID swaps the id for
 * a new GUID and then regenerates port ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.BuiltIns.Models;

namespace Elvizo.ESD.Dataflows.BuiltIns {
    public abstract class DataflowInterface : AbstractDataflowNode {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowInterface));

        protected BuiltInMetadata builtInMetadata;
        private string schemaName;

        /// <summary>
        /// The model's DataflowNode setter accepts only a DataflowInterface, which this always is.
        /// A model of another type is left unlinked without error.
        /// </summary>
        public DataflowInterface(BuiltInMetadata metadata) {
            if (metadata == null) {
                throw new ArgumentNullException("metadata");
            }
            builtInMetadata = metadata;

            DataflowInterfaceModel model = builtInMetadata.BuiltInModel as DataflowInterfaceModel;
            if (model != null) {
                model.DataflowNode = this;
            }
        }

        override public IEventMediator EventMediator {
            get { return builtInMetadata.EventMediator; }
            set { builtInMetadata.EventMediator = value; }
        }

        override public IModel Model {
            get { return builtInMetadata.BuiltInModel; }
        }

        override public IView View {
            get { return builtInMetadata.BuiltInView; }
        }

        override public IPainter StagePainter {
            get { return builtInMetadata.BuiltInPainter; }
        }

        override public string ID
        {
            get { return builtInMetadata.ID; }
        }

        /// <summary>
        /// Returns null, not an empty collection, when the model is not a DataflowInterfaceModel.
        /// </summary>
        public FieldCollection Fields {
            get {
                FieldCollection collection = null;

                if (Model is DataflowInterfaceModel) {
                    collection = (Model as DataflowInterfaceModel).InterfaceFields;
                }
                return collection;
            }
        }

        /// <summary>
        /// The getter stores the model's value in schemaName on each read. When there is no
        /// DataflowInterfaceModel, it returns the last stored value, or null if none was ever read.
        /// The setter then does nothing.
        /// </summary>
        public string SchemaName {
            get {
                if (Model is DataflowInterfaceModel) {
                    DataflowInterfaceModel model = (Model as DataflowInterfaceModel);
                    schemaName = model.SchemaName;
                }
                return schemaName;
            }
            set {
                if (Model is DataflowInterfaceModel) {
                    (Model as DataflowInterfaceModel).SchemaName = value;
                }
            }
        }

        /// <summary>
        /// portID is ignored. Input and output queries return the same collection, so every port
        /// sees identical fields.
        /// </summary>
        override public IList GetInputFields(string portID) {
            return this.Fields;
        }

        override public IList GetOutputFields(string portID) {
            return this.Fields;
        }

        /// <summary>
        /// The id lives in the metadata, so reassigning it there changes ID. Port ids are
        /// regenerated afterwards via the base class.
        /// </summary>
        override public void RegenerateID() {
            string oldID = ID;
            builtInMetadata.ID = Guid.NewGuid().ToString();
            log.Debug(string.Format("Changed id from {0} to {1}", oldID, ID));
            RegeneratePortIDs();
        }
    }
}
