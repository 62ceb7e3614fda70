/*
 * Assembles BuiltInMetadata for input or output interface nodes from managers injected through
 * properties. Each call gives the metadata an id and the factory's mediator, then fills in model,
 * view and painter in that order. A missing ModelManager or ViewManager only logs a warning and
 * leaves that part null. A model of the wrong type throws. The painter is built directly and does
 * not depend on a manager, so it is set on every call.
 */
using System;
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Help;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Dataflows.BuiltIns.Views;
using Elvizo.ESD.Dataflows.Stages.Models;

namespace Elvizo.ESD.Dataflows.BuiltIns {

    public class BuiltInMetadataFactory {
        private static readonly ILog log = LogManager.GetLogger(typeof(BuiltInMetadataFactory));

        private IEventMediator eventMediator;
        private ModelManager modelManager;
        private ViewManager viewManager;
        private PainterManager painterManager;
        private HelpManager helpManager;

        public IEventMediator EventMediator {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        public ModelManager ModelManager {
            get { return modelManager; }
            set { modelManager = value; }
        }

        public ViewManager ViewManager {
            get { return viewManager; }
            set { viewManager = value; }
        }

        public PainterManager PainterManager {
            get { return painterManager; }
            set { painterManager = value; }
        }

        public HelpManager HelpManager {
            get { return helpManager; }
            set { helpManager = value; }
        }

        /// <summary>
        /// A fresh GUID string is the id, so each call yields a distinct node identity.
        /// </summary>
        public BuiltInMetadata CreateBuiltInMetadata(bool input) {
            return CreateBuiltInMetadata(Guid.NewGuid().ToString(), input);
        }

        public BuiltInMetadata CreateBuiltInMetadata(string id, bool input) {
            BuiltInMetadata metadata = new BuiltInMetadata();
            metadata.ID = id;
            metadata.EventMediator = eventMediator;

            // The order matters because SetPainter initializes the painter with BuiltInModel. If
            // the model were set later, or stays null, the painter is never initialized.
            SetModel(metadata);
            SetView(metadata, input);
            SetPainter(metadata, input);
            return metadata;
        }

        /// <summary>
        /// Registers a new model under the type key "DataflowInterfaceModel" and looks it up by the
        /// returned id. The "as" cast yields null for any other model type, which raises
        /// InvalidOperationException after the model is already registered.
        /// </summary>
        private void SetModel(BuiltInMetadata metadata) {
            if (modelManager != null) {
                string modelID = modelManager.Add("DataflowInterfaceModel");
                metadata.BuiltInModel = modelManager.Get(modelID) as IStageModel;
                if (metadata.BuiltInModel != null) {
                    metadata.BuiltInModel.Initialize();
                } else {
                    throw new InvalidOperationException("Given model is not an IStageModel!");
                }
            } else {
                log.Warn("ModelManager not set");
            }
        }

        private void SetView(BuiltInMetadata metadata, bool isInput) {
            if (viewManager != null) {
                string viewID = viewManager.Add("DataflowInterfaceView");
                // This is a direct cast, so a registered view that is not a DataflowInterfaceView
                // raises InvalidCastException here rather than being skipped.
                DataflowInterfaceView view = (DataflowInterfaceView)viewManager.Get(viewID);

                // The view learns its direction first, then shares the metadata's mediator so both
                // raise events on the same channel.
                view.Initialize(isInput);
                view.EventMediator = eventMediator;
                metadata.BuiltInView = view;
            } else {
                log.Warn("ViewManager not set");
            }
        }

        /// <summary>
        /// The icon file and resource label depend on direction. The DefaultPainter is wrapped in a
        /// StatusPainter marked StageUnConfig.
        /// </summary>
        private void SetPainter(BuiltInMetadata metadata, bool input) {
            string iconFileName;
            if (input) {
                iconFileName = "document_into.png";
            } else {
                iconFileName = "document_out.png";
            }

            DefaultPainter defaultPainter = new DefaultPainter(iconFileName, false, GetLabel(input));
            StatusPainter painter = new StatusPainter(defaultPainter) { StageUnConfig = true };
            metadata.BuiltInPainter = painter;

            if (metadata.BuiltInModel != null) {
                metadata.BuiltInPainter.Initialize(metadata.BuiltInModel);
            }
        }

        /// <summary>
        /// Labels come from the assembly's resources, not literals, so they can be localized.
        /// </summary>
        private string GetLabel(bool isInput) {
            if (!isInput) {
                return Properties.Resources.OutputLabel;
            } else {
                return Properties.Resources.InputLabel;
            }
        }
    }
}
