/*
 * Shows a dataflow node's view inside a common editor dialog, and handles that dialog's OK and
 * Cancel buttons and an optional runtime options dialog. Initialize must run before ShowDialog: it
 * binds the node's view to the viewer control, builds the dialog, adds the runtime button when
 * needed, and records the plug-in context's server id. OK validates the view and publishes a
 * SaveViewEvent through EventMediator. Cancel writes the recorded server id back and reverts the
 * view. The runtime dialog's OK stores runtime options in the model and refreshes the main
 * dialog's title.
 */
using System;
using System.Windows.Forms;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Views.NoOptions;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Options.OptionsView.Wrapper;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Stages.Views.Options;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Adapters;
using Elvizo.ESD.Dataflows.Reports.Views;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Dataflows.Stages.Views.Runtime;
using Elvizo.ESD.Managers.Views.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.NodeViews
{
    /// <summary>
    /// Represents the dataflow node viewer.
    /// </summary>
    public class DataflowNodeViewer : IHasIView, IDisposable
    {
        /// <summary>
        /// Set only at the end of a successful Initialize, and checked by ShowDialog; if Initialize
        /// throws, it stays false.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Set by Initialize, and disposed and cleared by Dispose; ViewChanged reads through it.
        /// </summary>
        private DataflowNodeViewerControl viewerControl;
        /// <summary>
        /// Main dialog built in Initialize; its ButtonClicked event routes to OnOk or OnCancel.
        /// </summary>
        private CommonEditorDialog viewerDialog;
        /// <summary>
        /// Kept separately from View so a value set before Initialize is applied to the view once
        /// Initialize assigns it.
        /// </summary>
        private bool readOnly;
        /// <summary>
        /// Kept from Initialize so the runtime options dialog can be created later with the same
        /// factory.
        /// </summary>
        private CommonEditorDialogFactory commonEditorDialogFactory;
        /// <summary>
        /// Stays null unless the view reports runtime instances, distribution or remote routing;
        /// Dispose unhooks its Click handler.
        /// </summary>
        private Button runtimeButton;
        /// <summary>
        /// Server id read from the plug-in context at Initialize and written back to that context
        /// on Cancel, which undoes server id changes made in the runtime options dialog.
        /// </summary>
        private string contextServerID;
        /// <summary>
        /// Kept so SetViewDialogTitle can rebuild the title after remote routing changes.
        /// </summary>
        private string NodeName;

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="DataflowNodeViewer" />.
        /// </summary>
        public DataflowNodeViewer()
        {
            // View stays null until Initialize and EventMediator until the caller sets it; an
            // editable view's OK needs EventMediator, because OnOk calls FireEvent on it.
            View = null;
            EventMediator = null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns whether or not the view has changed since the "Changed" status
        /// has last been reset.
        /// </summary>
        public bool ViewChanged
        {
            // Returns false before Initialize or after Dispose, when there is no viewer control;
            // otherwise it returns the control's flag.
            get { return viewerControl != null && viewerControl.ViewChanged; }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        public IView View { get; private set; }

        /// <summary>
        /// Gets or sets the event mediator.
        /// </summary>
        /// <value>The event mediator.</value>
        public IEventMediator EventMediator { get; set; }

        /// <summary>
        /// Gets or sets whether or not the viewer should be read-only or not.
        /// </summary>
        public bool IsReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                // Before Initialize only the field changes; Initialize then copies it to the view.
                if (View != null)
                {
                    View.IsReadOnly = value;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the node options view dialog using the given node view control.
        /// A common editor dialog is created and initialized with the viewer control.
        /// After this method is called, you may attach to the dialog's ButtonClicked 
        /// event in order to process a ButtonClicked event arg's ButtonClicked property.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="control">The viewer control.</param>
        /// <param name="editorDialogFactory">The factory of editor dialogs.</param>
        /// <param name="helpPrefix">The help prefix of the dialog.</param>
        public void Initialize( IViewable node,
                                DataflowNodeViewerControl control,
                                CommonEditorDialogFactory editorDialogFactory,
                                string helpPrefix  )
        {
            // helpPrefix is not checked and is passed to the dialog as given.
            if( node == null )
            {
                throw new ArgumentNullException( "node" );
            }
            if( control == null )
            {
                throw new ArgumentNullException( "control" );
            }
            if( editorDialogFactory == null )
            {
                throw new ArgumentNullException( "editorDialogFactory" );
            }

            commonEditorDialogFactory = editorDialogFactory;

            // The view comes from the node, and the control is initialized with the same node; the
            // stored read-only flag is then applied before the buttons are chosen from it.
            View = node.View;
            viewerControl = control;
            viewerControl.Initialize( node );
            View.IsReadOnly = readOnly;
            NodeName = node.Name;

            string title = string.Format(Resources.ShowOptions, NodeName);
            // A read-only view gets only an OK button, so the Cancel revert path can't be reached
            // for it through this dialog.
            EditorButtons buttons = EditorButtons.OKCancel;
            if (View.IsReadOnly)
            {
                buttons = EditorButtons.OK;
            }

            // The dialog must exist before CreateRuntimeButton runs, because that method adds the
            // button to it and may reset its title.
            viewerDialog = editorDialogFactory.CreateCommonEditorDialog(viewerControl, title, buttons);

            // Create the runtime options button.
            CreateRuntimeButton();

            viewerDialog.HelpPrefix = helpPrefix;
            viewerDialog.ButtonClicked += OnViewerDialogButtonClicked;

            // Get the context server Id
            // this is used when OnCancel restore message handlers
            // use PlugInViewAdapter for this purpose
            if (View is DataflowNodeOptionsView)
            {
                // Both view kinds read the context through the matching GetPlugInContext overload;
                // if no context is found the server id is left as it was.
                var optionsView = View as DataflowNodeOptionsView;
                var context = GetPlugInContext(optionsView);
                if (context != null)
                {
                    contextServerID = context.ServerId;
                }
            }
            else if (View is PlugInViewAdapter)
            {
                var settingsView = View as PlugInViewAdapter;
                var context = GetPlugInContext(settingsView);
                if (context != null)
                {
                    contextServerID = context.ServerId;
                }
            }

            initialized = true;
        }

        /// <summary>
        /// Shows the dialog as a modal dialog of the given owner.
        /// </summary>
        /// <param name="parent">The owner.</param>
        /// <returns>Dialog result.</returns>
        public DialogResult ShowDialog( IWin32Window parent )
        {
            if( !initialized )
            {
                // Thrown when Initialize has not completed.
                throw new InvalidOperationException( Resources.NotInitializeException );
            }

            return viewerDialog.ShowDialog( parent );
        }

        #endregion

        private void OnViewerDialogButtonClicked( object sender, CommonEditorEventArg e )
        {
            // Buttons other than OK and Cancel are ignored.
            switch( e.ButtonClicked )
            {
                case EditorResult.OK:
                    OnOk( e );
                    break;

                case EditorResult.Cancel:
                    OnCancel( e );
                    break;
            }
        }

        private void OnOk(CommonEditorEventArg e)
        {
            var result = true;

            // A read-only view is neither validated nor saved; option views are only refreshed,
            // and result stays true so the view is still shut down.
            if (View.IsReadOnly)
            {
                // Refresh the OptionView UI.
                // This handles the case when OptionView has gone from having an error to NOT having an error
                // while it is read only.
                var optionsView = View as IOptionView;
                if (optionsView != null)
                {
                    optionsView.Refresh();
                }
            }
            else
            {
                // The view's own Validate decides whether the save event fires and whether the
                // click is cancelled.
                result = View.Validate();
                if (result)
                {
                    var saveViewEvent =
                        new SaveViewEvent(View.ID)
                        {
                            IsValid = true,
                            HasValidated = true,
                        };

                    // The event carries the view's ID and is marked as already validated and
                    // valid.
                    EventMediator.FireEvent(saveViewEvent);
                }
                // Marks the click as cancelled when validation fails.
                e.Cancel = !result;
            }

            if( result )
            {
                // Runs only for a valid or read-only view; an invalid view stays active.
                View.Shutdown();
            }
        }

        private void OnCancel(CommonEditorEventArg e)
        {
            // Drawing is suspended while the view reverts, and resumed after Shutdown.
            viewerDialog.SuspendDrawing();
            var optionsView = View as IOptionView;
            if (optionsView != null)
            {
                // A DataflowNodeOptionsView is checked before PlugInViewAdapter, and both branches
                // are reached only when the view is also an IOptionView.
                var nodeOptionsView = View as DataflowNodeOptionsView;
                if (nodeOptionsView != null)
                {
                    // Restore the plugin context server id to the original value.
                    var context = GetPlugInContext(nodeOptionsView);
                    if (context != null)
                    {
                        // Puts back the server id recorded at Initialize before the view's values
                        // are reverted.
                        context.ServerId = contextServerID;
                    }

                    nodeOptionsView.SetOverrideDefaultCheck();
                    View.Revert();
                }
                else if (View is PlugInViewAdapter)
                {
                    var settingsView = View as PlugInViewAdapter;
                    var context = GetPlugInContext(settingsView);
                    if (context != null)
                    {
                        context.ServerId = contextServerID;
                    }

                    View.Revert();
                }
                else
                {
                    // Other option views have no revert step here and are only refreshed.
                    optionsView.Refresh();
                }
            }
            else
            {
                // A view that is not an option view is reverted only when it is a ReportView; any
                // other view is just shut down.
                var reportView = View as ReportView;
                if(reportView != null)
                {
                    reportView.Revert();
                }
            }

            // Shutdown runs on every cancel, whichever branch was taken.
            View.Shutdown();
            viewerDialog.ResumeDrawing();
        }

        /// <summary>
        /// Implements <see cref="IDisposable.Dispose" />.
        /// </summary>
        public void Dispose()
        {
            // Every field is null-checked, so Dispose can run before Initialize.
            if (runtimeButton != null)
            {
                runtimeButton.Click -= OnRuntimeOptionsButtonClick;
                runtimeButton = null;
            }

            View = null;
            if (viewerControl != null)
            {
                viewerControl.Dispose();
            }
            viewerControl = null;

            if (viewerDialog != null)
            {
                viewerDialog.Dispose();
                viewerDialog.ButtonClicked -= OnViewerDialogButtonClicked;
                viewerDialog = null;
            }
        }

        #region Runtime Options

        private void CreateRuntimeButton()
        {
            // The three checks query the current View, so this must run after Initialize has
            // assigned it.
            if (HasRuntimeInstances() || IsDistributable() || HasRemoteRouting())
            {
                runtimeButton =
                    new Button
                    {
                        Text = Resources.RunTimeOptions
                    };

                runtimeButton.Click += OnRuntimeOptionsButtonClick;
                viewerDialog.AddUserButton(runtimeButton, 1);
                // May replace the title Initialize set, when the view already has remote routing.
                SetViewDialogTitle();
            }
        }

        private bool HasRuntimeInstances()
        {
            var hasRuntimeInstances = false;
            // Each of these three checks returns false when View is null or does not implement the
            // interface, and returns the view's flag otherwise.
            var hasRuntimeInstancesView = View as IHasRuntimeInstances;

            if (hasRuntimeInstancesView != null && hasRuntimeInstancesView.HasRuntimeInstances)
            {
                hasRuntimeInstances = true;
            }

            return hasRuntimeInstances;
        }

        private bool IsDistributable()
        {
            var isDistributable = false;
            var distributableView = View as IDistributable;

            if (distributableView != null && distributableView.IsDistributable)
            {
                isDistributable = true;
            }

            return isDistributable;
        }

        private bool HasRemoteRouting()
        {
            var hasRemoteRouting = false;
            var remoteRoutingView = View as IRemoteRouting;

            if (remoteRoutingView != null && remoteRoutingView.HasRemoteRouting)
            {
                hasRemoteRouting = true;
            }

            return hasRemoteRouting;
        }

        private void SetViewDialogTitle()
        {
            var remoteRoutingView = View as IRemoteRouting;
            // The title changes only while remote routing is on; otherwise the current title
            // stays.
            if (remoteRoutingView != null && remoteRoutingView.HasRemoteRouting)
            {
                var title = remoteRoutingView.GetRemoteStageTitle(NodeName);
                viewerDialog.Text = string.Format(Resources.ShowOptions, title);
            }
        }

        private void OnRuntimeOptionsButtonClick( object sender,
                                                  EventArgs e )
        {
            Control runtimeOptionsControl = null;
            // The runtime control is taken from the first matching view type: node options view,
            // then plug-in adapter, then no-options stage view. If none matches, no dialog opens.
            var nodeOptionsView = View as DataflowNodeOptionsView;

            if (nodeOptionsView != null)
            {
                runtimeOptionsControl = nodeOptionsView.RuntimeOptionsControl;
            }
            else
            {
                var isv = View as PlugInViewAdapter;
                if (isv != null)
                {
                    runtimeOptionsControl = isv.RuntimeOptionsControl;
                }
                else
                {
                    var noView = View as NoOptionsStageView;
                    if (noView != null)
                    {
                        runtimeOptionsControl = noView.RuntimeOptionsControl;
                    }
                }
            }

            if (runtimeOptionsControl != null)
            {
                var runtimeControl = runtimeOptionsControl as RuntimeOptionsControl; 
                if( runtimeControl != null)
                {
                    // Only a RuntimeOptionsControl gets the read-only flag; other controls are
                    // shown as they are.
                    runtimeControl.ReadOnly = View.IsReadOnly;
                }

                var buttons = EditorButtons.OKCancel;
                if (View.IsReadOnly)
                {
                    buttons = EditorButtons.OK;
                }

                // A new dialog is created and shown on each click, with OK only when the view is
                // read-only, and a handler is attached to that dialog.
                var runtimeDialog = commonEditorDialogFactory.CreateCommonEditorDialog(runtimeOptionsControl, Resources.RunTimeTitle, buttons);
                runtimeDialog.ButtonClicked += OnRuntimeDialogButtonClicked;
                runtimeDialog.ShowDialog();
            }
        }

        private void OnRuntimeDialogButtonClicked(object sender, CommonEditorEventArg e)
        {
            // Cancel and other buttons in the runtime dialog change nothing.
            if (e.ButtonClicked == EditorResult.OK)
            {
                var nodeOptionsView = View as DataflowNodeOptionsView;
                if (nodeOptionsView != null)
                {
                    nodeOptionsView.StoreRuntimeOptionsChangeToModel();
                    // The node options view is given its plug-in context, which may be null, while
                    // the adapter changes routing without one.
                    nodeOptionsView.ChangeRouting(GetPlugInContext(nodeOptionsView));
                }
                else
                {
                    var isv = View as PlugInViewAdapter;
                    if (isv != null)
                    {
                        isv.StoreRuntimeOptionsChangeToModel();
                        isv.ChangeRouting();
                    }
                    else
                    {
                        var noView = View as NoOptionsStageView;
                        if (noView != null)
                        {
                            // A no-options stage only stores its runtime options and has no
                            // routing step.
                            noView.StoreRuntimeOptionsChangeToModel();
                        }
                    }
                }

                // Refreshes the main dialog title, since routing may have been switched on by the
                // stored options.
                SetViewDialogTitle();
            }
        }

        /// <summary>
        /// Gets the plugin context from a StageOptionsView
        /// </summary>
        /// <param name="nodeOptionsView">the StageOptionsView</param>
        /// <returns>The context of the plugin</returns>
        public IPlugInContext GetPlugInContext(DataflowNodeOptionsView nodeOptionsView)
        {
            IPlugInContext context = null;
            // Returns null unless the stage options model is a PlugInModelAdapter whose plug-in
            // model is a BaseModel; the argument must not be null, because it is dereferenced
            // directly.
            var optionsModel = nodeOptionsView.StageOptionsModel as PlugInModelAdapter;
            if (optionsModel != null)
            {
                var model = optionsModel.PlugInModel as BaseModel;
                if (model != null)
                {
                    context = model.Context;
                }
            }

            return context;
        }

        /// <summary>
        /// Get the context of the plugin in the StageSettingsView
        /// </summary>
        /// <param name="nodeSettingView">the StageSettingView</param>
        /// <returns>the context of the plugin</returns>
        public IPlugInContext GetPlugInContext(PlugInViewAdapter nodeSettingView)
        {
            IPlugInContext context = null;
            // Same lookup through the settings model, which is used without a cast; a null
            // settings model or a plug-in model that is not a BaseModel gives null.
            var optionsModel = nodeSettingView.StageSettingModel;
            if (optionsModel != null)
            {
                var model = optionsModel.PlugInModel as BaseModel;
                if (model != null)
                {
                    context = model.Context;
                }
            }

            return context;
        }
        #endregion
    }
}
