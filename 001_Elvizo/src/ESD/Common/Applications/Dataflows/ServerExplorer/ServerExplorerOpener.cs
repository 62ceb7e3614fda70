/*
 * Shows the server explorer tree in a modal dialog, reports which dataflow or process flow items
 * the user picked, and reacts to pre-open events for flows. Open and Manage both run
 * ShowServerExplorer. It gets the tree control from the Spring application context, wraps it in a
 * dialog from the injected factory and blocks until the dialog closes. While the dialog is open,
 * the OK-button handler copies the selected folder items into the id, type and node-list fields. A
 * pre-open event records the flow's id and type, then either closes a visible dialog or fires the
 * matching open event. ApplicationContext and CommonEditorDialogFactory must be set before Open or
 * Manage is called.
 */
#region UsingDirectives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinTree;
using log4net;
using Spring.Context;
using Spring.Context.Support;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.FileProcessor;
using Elvizo.ESD.Common.Applications.ProcessFlows;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
        public class ServerExplorerOpener : IApplicationContextAware
        {
            #region Constructor Definitions
            /// <summary>
            /// Initializes a new instance of the <see cref="ServerExplorerOpener"/> class.
            /// </summary>
            public ServerExplorerOpener()
            {
                // Creates eventHelper here, so the EventMediator property can delegate to it from
                // construction onward.
                InitializeEventSubscriptions();
            }
            #endregion

            #region IApplicationContextAware Members

            /// <summary>
            /// Sets the ApplicationContext that this object runs in.
            /// </summary>
            public IApplicationContext ApplicationContext
            {
                get { return applicationContext; }
                set { applicationContext = value; }
            }

            #endregion

            #region Constructor Properties
            /// <summary>
            /// Holds the nodes from the last dialog. It is cleared at the start of each
            /// ShowServerExplorer, then filled either by the OK handler or by the single fallback
            /// entry added after the dialog closes.
            /// </summary>
            readonly List<NodeInfo> list = new List<NodeInfo>();
            public List<NodeInfo> ListOfSelectedNodes
            {
                get { return list; }
            }

            /// <summary>
            /// Gets or sets the event mediator.
            /// </summary>
            /// <value>The event mediator.</value>
            public IEventMediator EventMediator
            {
                get { return eventHelper.EventMediator; }
                set { eventHelper.EventMediator = value; }
            }

            public CommonEditorDialogFactory CommonEditorDialogFactory
            {
                get { return this.commonEditorDialogFactory; }
                set { this.commonEditorDialogFactory = value; }
            }

            /// <summary>
            /// Set to string.Empty at the start of each ShowServerExplorer, then set by the OK
            /// handler or by a pre-open event; ShowServerExplorer returns it.
            /// </summary>
            string id;
            public string ID
            {
                get { return this.id; }
            }

            public bool IsProcessFlow
            {
                // type stays null until a selection or a pre-open event sets it, and calling
                // Equals on it before then throws.
                get { return this.type.Equals(FolderItem.FolderItemType.PROCESSFLOW.ToString()); }
            }

            public bool IsDataFlow
            {
                get { return this.type.Equals(FolderItem.FolderItemType.DATAFLOW.ToString()); }
            }
            #endregion

            #region Public Methods
            public string Open()
            {
                return ShowServerExplorer(true);
            }

            public string Manage()
            {
                return ShowServerExplorer(false);
            }

            /// <summary>
            /// Checks a caller-supplied type string against the enum name instead of the stored
            /// type; Type must not be null.
            /// </summary>
            public bool TypeIsProcessFlow(string Type)
            {
                return Type.Equals(FolderItem.FolderItemType.PROCESSFLOW.ToString());
            }

            public bool TypeIsDataFlow(string Type)
            {
                return Type.Equals(FolderItem.FolderItemType.DATAFLOW.ToString());
            }
            #endregion

            #region Constructor Fields
            private IApplicationContext applicationContext;
            private EventHelper eventHelper;
            private CommonEditorDialog editorDialog;
            private ServerExplorerTreeControl explorerControl;
            private CommonEditorDialogFactory commonEditorDialogFactory;
            #endregion

            #region Constructor Event Handlers
            /// <summary>
            /// The id changes only when the event really is a PreOpenProcessFlowEvent, but the type
            /// is set either way. If the dialog is visible, it is closed and no open event fires.
            /// ShowServerExplorer then resumes after ShowDialog and returns this id.
            /// </summary>
            void OnPreOpenProcessFlowEvent(IApplicationEvent applicationEvent)
            {
                PreOpenProcessFlowEvent preOpenProcessFlowEvent = applicationEvent as PreOpenProcessFlowEvent;
                if (preOpenProcessFlowEvent != null)
                {
                    this.id = preOpenProcessFlowEvent.FlowID;
                }       
                this.type = FolderItem.FolderItemType.PROCESSFLOW.ToString();
                if (IsDialogOpen())
                {
                    this.CloseEditorDialog();
                    return;
                }
                eventHelper.FireEvent(new OpenProcessFlowEvent(this.id));

            }
            /// <summary>
            /// Mirrors the process flow handler: it records a dataflow id and type, then closes a
            /// visible dialog or fires OpenDataflowEvent.
            /// </summary>
            void OnPreOpenDataflowEvent(IApplicationEvent applicationEvent)
            {
                PreOpenDataflowEvent preOpenDataflowEvent = applicationEvent as PreOpenDataflowEvent;
                if (preOpenDataflowEvent != null)
                {
                    this.id = preOpenDataflowEvent.DataflowID;
                }

                this.type = FolderItem.FolderItemType.DATAFLOW.ToString(); if (IsDialogOpen())
                {
                    this.CloseEditorDialog();
                    return;
                }
                eventHelper.FireEvent(new OpenDataflowEvent(this.id));
            }
            #endregion

            #region Constructor Methods
            void InitializeEventSubscriptions()
            {
                // Routes each pre-open event type to its handler through the EventHelper created
                // below.
                IEventSubscription[] list = { 
                                                new EventSubscription(typeof(PreOpenDataflowEvent), new EventFiredHandler(OnPreOpenDataflowEvent)),
                                                new EventSubscription(typeof(PreOpenProcessFlowEvent), new EventFiredHandler(OnPreOpenProcessFlowEvent))
                                            };

                eventHelper = new EventHelper(list);

            }
            #endregion

            #region Private Methods
            private void CloseEditorDialog()
            {
                if (editorDialog != null)
                {
                    editorDialog.Close();
                }
            }

            /// <summary>
            /// Checks to see whether the dialog is open or not
            /// To prevent multiple dialogs
            /// </summary>
            /// <returns>True if the dialog is open else false</returns>
            private bool IsDialogOpen()
            {
                // True only while a dialog exists and is visible. Between shows editorDialog is
                // null, so pre-open events then fire open events.
                bool dialogOpen=false;
                if (editorDialog != null)
                {
                    if (editorDialog.Visible)
                    {
                        dialogOpen=true;
                    }
                }
                return dialogOpen;
            }

            string type;
            /// <summary>
            /// isReadOnly is true for Open and false for Manage. It sets the control's ReadOnly
            /// flag and picks the dialog title and buttons. If the context holds no
            /// ServerExplorerTreeControl under that name, no dialog appears and the empty id is
            /// returned.
            /// </summary>
            string ShowServerExplorer(bool isReadOnly)
            {
                this.id = string.Empty;
                list.Clear();
                explorerControl = applicationContext.GetObject("ServerExplorerTreeControl") as ServerExplorerTreeControl;
                if (explorerControl != null)
                {
                    // The tree is loaded before the dialog is built, so it opens already
                    // populated.
                    explorerControl.LoadTree();
                    explorerControl.ReadOnly = isReadOnly;

                    if (isReadOnly)
                    {
                        editorDialog = commonEditorDialogFactory.CreateCommonEditorDialog(explorerControl, Properties.Resources.OpenTitle, EditorButtons.ButtonsCancelAndOK, EditorButton.Cancel, EditorButton.OK);
                    }
                    else
                    {
                        editorDialog = commonEditorDialogFactory.CreateCommonEditorDialog(explorerControl, Properties.Resources.ManageTitle, EditorButtons.CloseButton);
                    }
                    editorDialog.ButtonClicked += new CommonEditorDialog.CommonEditorEventHandler(editorDialog_ButtonClicked);
                    // Blocks until the dialog closes; editorDialog_ButtonClicked runs during this
                    // call and fills id, type and list.
                    editorDialog.ShowDialog();
                    // Covers an id that arrives without any node being added, such as one set by a
                    // pre-open event that closed the dialog. It stores that id with the current
                    // type as the single entry.
                    if (id != string.Empty)
                    {
                        if (list.Count == 0)
                        {
                            list.Add(new NodeInfo(id,type));
                        }
                    }
                    // Unsubscribes and disposes before nulling both fields, so a later
                    // IsDialogOpen reports false and the next show builds a fresh dialog.
                    editorDialog.ButtonClicked -= new CommonEditorDialog.CommonEditorEventHandler(editorDialog_ButtonClicked);
                    editorDialog.Dispose();
                    explorerControl.Dispose();
                    explorerControl = null;
                    editorDialog = null;
                }
                return id;
            }

            /// <summary>
            /// Acts only on OK with at least one selected node. It rebuilds list from every
            /// selected item whose ServerObject is a FolderItem and skips the rest. id and type end
            /// as the last such item, or keep their earlier values when none qualify.
            /// </summary>
            void editorDialog_ButtonClicked(object sender, CommonEditorEventArg e)
            {
                if (e.ButtonClicked == EditorResult.OK)
                {
                  if (this.explorerControl.SelectedNode  != null)
                  {
                      list.Clear();
                      foreach (AbstractExplorerItem item in this.explorerControl.SelectedNodes)
                      {
                          FolderItem folderItem = item.ServerObject as FolderItem;
                          if (folderItem != null)
                          {
                              id = folderItem.key;
                              type = folderItem.type;
                              list.Add(new NodeInfo(id, type));
                          }
                      }
                  }
                }
            }
            #endregion
        }


    #region Grid Settings
    /// <summary>
        /// Class for persisting the Grid Column State
        /// </summary>
        [Serializable]
        public class ServerExplorerSettings
        {
            #region Constructor Definition
            /// <summary>
            /// Initializes a new instance of the <see cref="ServerExplorerSettings"/> class.
            /// </summary>
            public ServerExplorerSettings()
            {
            }
            #endregion

            #region Constructor Properties
            /// <summary>
            /// Gets or sets the size.
            /// </summary>
            /// <value>The size.</value>
            public Size Size
            {
                // The size is the only state kept; the class is marked Serializable so instances
                // can go through .NET serialization.
                get { return size; }
                set { size = value; }
            }
            #endregion

            #region Construcor Fields
            private Size size;
            #endregion
        }
    #endregion

}
