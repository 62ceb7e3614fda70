/*
 * Asks the user for a new process flow ID through a ServiceIDDialog, and keeps asking until the
 * service reports that the ID does not exist yet or the user cancels. Both public overloads first
 * set the dialog's captions and expose state from the metadata, then run the shared loop. On
 * acceptance that loop writes the ID into the metadata and the chosen expose setting into the
 * SaveOptions.
 */
using log4net;
using System;
using System.Windows.Forms;

using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.SAL;
using MessageBox = Elvizo.ESD.CM.MessageBox;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Saving
{
	public class ProcessFlowIDHelper
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowIDHelper));

		private readonly ServiceIDDialog idDialog;

		public ProcessFlowIDHelper(ServiceIDDialog dialog)
		{
			if (dialog == null)
			{
				throw new ArgumentNullException(nameof(dialog));
			}

			idDialog = dialog;
		}

		public bool GetProcessFlowID(ProcessFlowMetadata metadata, string defaultName, bool showExposeFlag)
		{
			ChangeDialogByType(metadata);
			// Assigned after ChangeDialogByType, so the caller's flag overrides the AllowExposed =
			// true that method sets for unexposed flows.
			idDialog.AllowExposed = showExposeFlag;
			return GetProcessFlowIDInternal(metadata, new SaveOptions() { DefaultName = defaultName });
		}

		public bool GetProcessFlowID(ProcessFlowMetadata metadata, SaveOptions options)
		{
			ChangeDialogByType(metadata);
			return GetProcessFlowIDInternal(metadata, options);
		}

		private void ChangeDialogByType(ProcessFlowMetadata metadata)
		{
			idDialog.Text = Resources.SaveAs;
			idDialog.InformationLabel = Resources.SaveProcessflowLabel;
			idDialog.ExposeCheckBoxText = Resources.ExposeProcessflowMessage;
			idDialog.Exposed = metadata.Exposed;
			if (metadata.Exposed == false)
			{
				idDialog.AllowExposed = true;
			}
		}

		private bool GetProcessFlowIDInternal(ProcessFlowMetadata metadata, SaveOptions options)
		{
			// A flow that is already exposed, or a save that asks to expose it, starts with the
			// box ticked.
			idDialog.Exposed = metadata.Exposed || options.Expose;
			idDialog.SetEditorText(options.DefaultName);

			bool gotGoodID = false;
			// Any dialog result other than OK or Cancel shows the dialog again, and an OK with a
			// duplicate ID warns and loops too.
			while (gotGoodID == false)
			{
				DialogResult result = idDialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					if (ValidateID(idDialog.ServiceID))
					{
						gotGoodID = true;
						options.Expose = idDialog.Exposed;
					}
				}
				else if (result == DialogResult.Cancel)
				{
					break;
				}
			}

			if (gotGoodID)
			{
				// Metadata changes only when an ID was accepted, so cancelling leaves the old ID
				// in place.
				metadata.ID = idDialog.ServiceID;
				log.Debug($"New ID is {metadata.ID}");
			}

			return gotGoodID;
		}

		private bool ValidateID(string ID)
		{
			bool goodID = true;
			if (ServiceFacade.Instance.ProcessflowService.ProcessFlowExists(ID))
			{
				MessageBox.Show(Resources.DuplicateProcessflowIDMsg, Resources.SaveID, MessageButtons.OK, MessageIcon.Warning);
				goodID = false;
			}

			return goodID;
		}
	}
}
