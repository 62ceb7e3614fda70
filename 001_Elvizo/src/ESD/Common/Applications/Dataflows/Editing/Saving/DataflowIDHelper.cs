/*
 * Asks the user, through one shared ServiceIDDialog, for a new dataflow or embedded-flow ID and
 * writes it to the metadata only once it passes a uniqueness check. The GetDataflowID overloads
 * first set the dialog's caption, label and expose checkbox through ChangeDialogByType.
 * GetDataflowIDInternal then shows the dialog in a loop until the user presses OK with an ID that
 * ValidateID accepts, or presses Cancel. GetEmbeddedflowID runs the same loop but checks the ID
 * against the stage IDs of the parent flow instead of the service. Because the dialog instance is
 * reused, any property a call does not set keeps the value left by the previous call.
 */
using System;

using log4net;

using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.CM;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.SAL;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving
{
    public class DataflowIDHelper
    {
        /// <summary>
        /// The one dialog every call reuses; the constructor rejects null, so no method has to
        /// check it.
        /// </summary>
        private readonly ServiceIDDialog idDialog;
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public DataflowIDHelper(ServiceIDDialog dialog)
        {
            if (dialog == null)
                throw new ArgumentNullException("dialog");

            this.idDialog = dialog;
        }

        


        #region Public Methods


        /// <summary>
        /// Wraps the name in a fresh SaveOptions, so Expose starts false and the checkbox starts
        /// from metadata.Exposed alone.
        /// </summary>
        public bool GetDataflowID(DataflowMetadata metadata, bool showExposeFlag, string defaultName)
        {
            return GetDataflowID(metadata, showExposeFlag, new SaveOptions() { DefaultName = defaultName });
        }



        private bool GetDataflowID(DataflowMetadata metadata, bool showExposeFlag, SaveOptions options)
        {
            this.ChangeDialogByType(metadata);
            // This runs after ChangeDialogByType so the caller's flag wins. A non-exposed Service
            // gets AllowExposed true there, but a showExposeFlag of false turns it back off here.
            this.idDialog.AllowExposed = showExposeFlag;


            return GetDataflowIDInternal(metadata, options);
        }

        /// <summary>
        /// Leaves AllowExposed as ChangeDialogByType or an earlier call set it. On return,
        /// options.Expose holds the checkbox state the user last left.
        /// </summary>
        public bool GetDataflowID(DataflowMetadata metadata, SaveOptions options)
        {
            this.ChangeDialogByType(metadata);

            return GetDataflowIDInternal(metadata, options);
        }

        /// <summary>
        /// Returns true only when an ID was accepted; on Cancel, metadata.ID is left untouched.
        /// </summary>
        bool GetDataflowIDInternal(DataflowMetadata metadata, SaveOptions options)
        {
            // ChangeDialogByType sets Exposed only for the three known types; setting it here
            // covers every type, and a save asked to expose starts with the box ticked.
            this.idDialog.Exposed = metadata.Exposed || options.Expose;
            this.idDialog.SetEditorText(options.DefaultName);
            bool bServiceIDAssigned = false;

            // OK with an ID already in use, or any result other than OK or Cancel, shows the
            // dialog again.
            while (!bServiceIDAssigned)
            {
                // Assign the serice ID from the dialog box
                System.Windows.Forms.DialogResult result = this.idDialog.ShowDialog();

                // Copied after every showing, even a cancelled one, so the caller sees the last
                // checkbox state.
                options.Expose = this.idDialog.Exposed;

                if (result == System.Windows.Forms.DialogResult.OK && 
                    ValidateID(this.idDialog.ServiceID) == true)
                    bServiceIDAssigned = true;
                else if (result == System.Windows.Forms.DialogResult.Cancel)
                    break;
            }

            if (bServiceIDAssigned)
            {
                metadata.ID = this.idDialog.ServiceID;
                log.Debug(String.Format("New ID is {0}", metadata.ID));
            }

            return bServiceIDAssigned;

        }

        #endregion




        #region Private Methods
        /// <summary>
        /// Asks the dataflow service whether the ID is taken. A duplicate shows an error box and
        /// yields false, which keeps the save loop running.
        /// </summary>
        public bool ValidateID(string ID)
        {
            // Determine is the proposed service ID already exists
            bool bServiceIDValid = true;

            if (ServiceFacade.Instance.DataFlowService.DataflowExists(ID))
            {
                ESD.CM.MessageBox.Show(Resources.DuplicateDataflowIDMsg,
                    Resources.SaveID, MessageButtons.OK, MessageIcon.Error);
                bServiceIDValid = false;
            }
            return bServiceIDValid;
        }

        /// <summary>
        /// Sets the label and Exposed only for Subflow, Service and Job; for any other type only
        /// the caption and checkbox text change, and the label keeps its previous value.
        /// AllowExposed is only ever raised here, for non-exposed flows, and never lowered.
        /// </summary>
        void ChangeDialogByType(DataflowMetadata metadata)
        {
            this.idDialog.ExposeCheckBoxText = Resources.ExposeDataflowMessage;

            this.idDialog.Text = Resources.SaveAs;

            switch (metadata.DataflowType)
            {
                case DataflowType.Subflow:
                    {
                        this.idDialog.InformationLabel =
                            String.Format(Resources.SaveInformationLabel,
                                            Resources.Subflow);

                        this.idDialog.Exposed = metadata.Exposed;

                        // if not exposed allow subflows to be exposed too
                        if (metadata.Exposed == false)
                        {
                            this.idDialog.AllowExposed = true;
                        }

                        break;
                    }
                case DataflowType.Service:
                    {
                        this.idDialog.InformationLabel =
                            String.Format(Resources.SaveInformationLabel,
                                            Resources.Service);

                        this.idDialog.Exposed = metadata.Exposed;

                        // if not exposed allow subflows to be exposed too
                        if (metadata.Exposed == false)
                        {
                            this.idDialog.AllowExposed = true;
                        }
                        break;
                    }
                case DataflowType.Job:
                    {
                        this.idDialog.InformationLabel =
                                String.Format(Resources.SaveInformationLabel,
                                                Resources.Job);

                        this.idDialog.Exposed = metadata.Exposed;

                        // if not exposed allow subflows to be exposed too
                        if (metadata.Exposed == false)
                        {
                            this.idDialog.AllowExposed = true;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the expose option and loops like GetDataflowIDInternal. A clash with an existing
        /// stage ID re-shows the dialog without any message.
        /// </summary>
        public bool GetEmbeddedflowID(
            Dataflow parentFlow,
            DataflowMetadata metadata,
            string defaultName)
        {
            this.idDialog.InformationLabel = Resources.EmbeddedFlow;
            this.idDialog.Text = Resources.NameEmbeddedFlowTitle;
            this.idDialog.AllowExposed = false;
            this.idDialog.Exposed = metadata.Exposed;
            this.idDialog.SetEditorText(defaultName);


            bool bServiceIDAssigned = false;

            while (!bServiceIDAssigned)
            {
                // Assign the serice ID from the dialog box
                System.Windows.Forms.DialogResult result = this.idDialog.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK && 
                    this.ValidateEmbeddedStageId(parentFlow, idDialog.ServiceID))
                    bServiceIDAssigned = true;
                else if (result == System.Windows.Forms.DialogResult.Cancel)
                    break;
            }

            if (bServiceIDAssigned)
            {
                metadata.ID = this.idDialog.ServiceID;
                log.Debug(String.Format("New ID is {0}", metadata.ID));
            }

            return bServiceIDAssigned;
        }

        /// <summary>
        /// Uses case-sensitive string equality against every node of the parent's structure, so a
        /// flow with no nodes accepts any ID.
        /// </summary>
        bool ValidateEmbeddedStageId(Dataflow dataflow, string Id)
        {
            bool bStageIDValid = true;

            foreach (IDataflowNode stage in dataflow.Structure.Nodes)
            {
                if (stage.ID == Id)
                {
                    bStageIDValid = false;
                    break;
                }
            }

            return  bStageIDValid;
        }

        #endregion

    }
}
