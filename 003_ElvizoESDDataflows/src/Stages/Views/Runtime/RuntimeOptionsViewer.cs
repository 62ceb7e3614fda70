/*
 * Opens the run-time options dialog for one dataflow node and, after OK, commits the edits and
 * announces the save. The constructor loads the node's model into its view and subscribes to
 * ViewChangedEvent, so ViewChanged becomes true when the view with the same ID reports a change.
 * ShowView tells callers whether any run-time capability applies, by checking which interfaces the
 * view implements. ShowRuntime acts only when the view is a DataflowNodeOptionsView and
 * CommonEditorDialogFactory is set, and the save event goes out through EventMediator.
 */
namespace Elvizo.ESD.Dataflows.Stages.Views.Runtime
{
    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.Dataflows.Stages.Views.Options;
    using Elvizo.ESD.Managers.Views;
    using Elvizo.ESD.Managers.Views.Events;
    using Elvizo.ESD.Options.OptionsView.Wrapper;
    using Elvizo.ESDCommonUI;
    using System;
    using System.Windows.Forms;

    public class RuntimeOptionsViewer
    {
        private readonly IView View;
        private readonly string ViewId;
        /// <summary>
        /// Not readonly because it is assigned in InitializeEventSubscriptions rather than in the
        /// constructor body. The constructor calls that method, so the helper exists before
        /// EventMediator is used.
        /// </summary>
        private EventHelper EventHelper;

        #region Public Properties

        public IEventMediator EventMediator
        {
            get { return this.EventHelper.EventMediator; }
            set { this.EventHelper.EventMediator = value; }
        }

        public CommonEditorDialogFactory CommonEditorDialogFactory { get; set; }

        public bool ShowView
        {
            get
            {
                // True when at least one of the three capabilities is present.
                return HasRuntimeInstances() || IsDistributable() || HasRemoteRouting();
            }
        }

        /// <summary>
        /// In this class only OnViewChangedEvent sets this, and nothing here resets it to false.
        /// </summary>
        public bool ViewChanged { get; set; }

        public bool IsReadOnly { get; set; }
        #endregion

        /// <summary>
        /// Throws ArgumentNullException for a null node. A node without a view is accepted; ViewId
        /// then stays null, ShowRuntime does nothing, and the capability checks return false.
        /// </summary>
        public RuntimeOptionsViewer(IViewable node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            View = node.View;
            if (node.View != null)
            {
                ViewId = node.View.ID;
                node.View.Initialize(node.Model);
            }

            InitializeEventSubscriptions();
        }

        #region EventSubscriptions
        private void InitializeEventSubscriptions()
        {
            IEventSubscription[] subscriptions = new IEventSubscription[]
            {
                new EventSubscription(typeof(ViewChangedEvent),OnViewChangedEvent)
            };
            this.EventHelper = new EventHelper(subscriptions);
        }

        private void OnViewChangedEvent(IApplicationEvent applicationEvent)
        {
            ViewChangedEvent viewChangedEvent = applicationEvent as ViewChangedEvent;
            // Compares the event's ID with the cached view ID, so events for other views are
            // ignored.
            if (viewChangedEvent != null && viewChangedEvent.ViewID == this.ViewId)
            {
                ViewChanged = true;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Shows the Runtime options dialog for a dataflow node.
        /// </summary>
        public void ShowRuntime()
        {
            Control runtimeOptionsControl = null;
            var dataflowNodeOptionsView = View as DataflowNodeOptionsView;
            if (dataflowNodeOptionsView != null)
            {
                runtimeOptionsControl = dataflowNodeOptionsView.RuntimeOptionsControl;
            }

            // runtime options dialog
            if (runtimeOptionsControl != null && this.CommonEditorDialogFactory != null)
            {
                var runtimeControl = runtimeOptionsControl as RuntimeOptionsControl;
                // Only RuntimeOptionsControl supports ReadOnly; any other control is shown
                // unchanged.
                if (runtimeControl != null)
                {
                    runtimeControl.ReadOnly = IsReadOnly;
                }
                EditorButtons buttons = EditorButtons.OK | EditorButtons.Cancel | EditorButtons.Help;
                // Read-only mode leaves only Cancel and Help, so the user has no OK button to
                // commit with.
                if (IsReadOnly)
                {
                    buttons = EditorButtons.Cancel | EditorButtons.Help;
                }
                var dialog = this.CommonEditorDialogFactory.CreateCommonEditorDialog(runtimeOptionsControl, Properties.Dataflows.RunTimeTitle, buttons);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.OnRuntimeDialogButtonClicked();
                }
            }
        }

        private void OnRuntimeDialogButtonClicked()
        {
            var dataflowNodeOptionsView = View as DataflowNodeOptionsView;
            if (dataflowNodeOptionsView != null)
            {
                // Copies the control's values into the model before the save event announces them.
                dataflowNodeOptionsView.StoreRuntimeOptionsChangeToModel();
            }

            var viewEvent = new SaveViewEvent(View.ID);
            // The save event is marked as already validated and valid before it is fired.
            viewEvent.IsValid = true;
            viewEvent.HasValidated = true;
            this.EventMediator.FireEvent(viewEvent);
        }

        #endregion Public Methods

        #region Runtime Options

        /// <summary>
        /// Indicates whether the IHasRuntimeInstances interface has been set to true
        /// by one of the services.
        /// </summary>
        private bool HasRuntimeInstances()
        {
            bool result = false;
            // A null view, or one that does not implement IHasRuntimeInstances, yields false.
            var reasonCodeEditor = this.View as IHasRuntimeInstances;
            if (reasonCodeEditor != null)
            {
                if (reasonCodeEditor.HasRuntimeInstances)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Indicates whether the IDistributable interface has been set to true
        /// by one of the services.
        /// </summary>
        private bool IsDistributable()
        {
            bool result = false;
            var editor = this.View as IDistributable;
            if (editor != null)
            {
                if (editor.IsDistributable)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false when the view does not implement IRemoteRouting or is null; otherwise
        /// returns its HasRemoteRouting flag.
        /// </summary>
        private bool HasRemoteRouting()
        {
            bool result = false;
            var editor = View as IRemoteRouting;
            if (editor != null)
            {
                if (editor.HasRemoteRouting)
                {
                    result = true;
                }
            }
            return result;
        }

        #endregion
    }
}
