/*
 * Wraps the process flow service reached through ServiceFacade to fetch, check out, check in and
 * delete flows. It also records, in a table keyed by flow ID, which flows this instance has
 * checked out. CheckOut adds an entry only after the service call succeeds, CheckIn and
 * DeleteProcessFlow remove it, and IsCheckedOut reads it, so the table reflects only calls made
 * through this object.
 */
using log4net;
using System;
using System.Collections;

using Elvizo.ESD.CM;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ProcessFlowService
{
	public class ProcessFlowServiceHelper
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowServiceHelper));

		private const string SPACE = " ";

		/// <summary>
		/// Maps each flow ID to the ProcessFlowDefinition returned by its check-out.
		/// </summary>
		private Hashtable checkedOutProcessFlows;

		public ProcessFlowServiceHelper()
		{
			checkedOutProcessFlows = new Hashtable();
		}

		public ProcessFlowDefinition GetDefinition(string flowID, bool checkOut)
		{
			ProcessFlowDefinition processFlowDefinition = null;
			if (checkOut)
			{
				processFlowDefinition = CheckOut(flowID);
			}
			else
			{
				log.Debug($"Get: id = {flowID}");
				processFlowDefinition = ServiceFacade.Instance.ProcessflowService.GetDefinition(flowID);
			}

			return processFlowDefinition;
		}

		public bool IsCheckedOut(string flowID)
		{
			return checkedOutProcessFlows.Contains(flowID);
		}

		public void CheckIn(string flowID)
		{
			// Throws for any ID not recorded by CheckOut here; the entry is removed only after the
			// service check-in returns, so a failing check-in leaves it tracked.
			if (!checkedOutProcessFlows.Contains(flowID))
			{
				throw new InvalidOperationException("Trying to check in process flow that wasn't checked out");
			}

			log.Debug($"Check-in: id = {flowID}");
			ServiceFacade.Instance.ProcessflowService.CheckIn(flowID);
			checkedOutProcessFlows.Remove(flowID);
		}

		public ProcessFlowDefinition CheckOut(string flowID)
		{
			log.Debug($"Check-out: id = {flowID}");
			ProcessFlowDefinition processFlowDefinition = null;
			// Any failure is logged and yields null instead of an exception; the save helper
			// treats null as not checked out.
			try
			{
				processFlowDefinition = ServiceFacade.Instance.ProcessflowService.CheckOut(flowID);
				processFlowDefinition.CheckedOut = true;
				checkedOutProcessFlows[flowID] = processFlowDefinition;
			}
			catch (Exception e)
			{
				log.Error($"Error attempting check-out of process flow: {e}");
				// When the message contains "checked" after its first character, the text
				// following the ServerCheckedOutTo marker plus one more character is shown to the
				// user as the holder of the check-out.
				if (e.Message.IndexOf("checked") > 0)
				{
					string arg = e.Message.Substring(e.Message.IndexOf(Resources.ServerCheckedOutTo) + Resources.ServerCheckedOutTo.Length + 1);
					MessageBox.Show(string.Format(Resources.ProcessflowCheckedOutTo, arg), Resources.UnableToCheckoutProcessflow, MessageButtons.OK, MessageIcon.Error);
				}
			}

			return processFlowDefinition;
		}

		public bool DeleteProcessFlow(string processFlowID)
		{
			log.Debug($"Delete: id = {processFlowID}");
			bool success = true;
			try
			{
				ServiceFacade.Instance.ProcessflowService.DeleteProcessFlow(processFlowID);
				// Runs only after the service delete succeeds; removing an ID that was never
				// checked out does nothing in a Hashtable.
				checkedOutProcessFlows.Remove(processFlowID);
			}
			catch (Exception efex)
			{
				success = false;
				log.Error("Unable to delete process flow", efex);
				MessageBox.ShowError(Resources.UnableToDeleteProcessflow + SPACE + Resources.UnableToDeleteServerProblem, efex);
			}

			return success;
		}
	}
}
