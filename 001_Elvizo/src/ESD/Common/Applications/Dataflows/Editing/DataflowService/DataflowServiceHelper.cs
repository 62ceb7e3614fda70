using System;
using System.Collections;

using Elvizo.ESD.CM;
using Elvizo.ESD.SAL;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Opening;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.SAL.DataTypes;

using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService
{
    /// <summary>
    /// This class is used to interact with SAL DataflowService use
    /// </summary>
    public class DataflowServiceHelper : IDataflowDefinitionRetriever
    {
        private const string SPACE = " ";

	    private static readonly ILog log = LogManager.GetLogger(typeof(DataflowServiceHelper));

	    private Hashtable checkedOutDataflows;

	    public DataflowServiceHelper()
	    {
		    // Keep track of checked out dataflows
		    checkedOutDataflows = new Hashtable();
	    }

        /// <summary>
        /// Get dataflow given an Id and whether or not to check it out
        /// </summary>
        /// <param name="dataflowID">id of the dataflow</param>
        /// <param name="checkOut">whether to check the dataflow out</param>
        /// <returns>the dataflow definition</returns>
        public DataflowDefinition Get(String dataflowID, bool checkOut)
        {
            DataflowDefinition metadataXmlDef = null;

            if (checkOut)
            {
                metadataXmlDef = CheckOut(dataflowID);
                // A failed check-out returns null (after any message), so the flow is then fetched
                // read-only.
                if (metadataXmlDef == null)
                {
                    // The server will throw an error on this condition now.  Depending on the
                    // SAL, and requirements, this could be changed, but for now we will just
                    // re-invoke with the "checkOut" flag set to false
                    metadataXmlDef = Get(dataflowID, false);
                }
            }
            else
            {
                log.Debug(String.Format("Get: id = {0}", dataflowID));
                metadataXmlDef = ServiceFacade.Instance.DataFlowService.GetDataflow(dataflowID);
            }

            return metadataXmlDef;
        }

        public Boolean IsCheckedOut(String dataflowID)
        {
            // Only check-outs made through this instance are tracked.
            return checkedOutDataflows.Contains(dataflowID);
        }

        public Boolean HasDependencies(String dataflowID)
        {
            Boolean hasDependencies = ServiceFacade.Instance.DataFlowService.IsConnectedToFlow(dataflowID);
            return hasDependencies;
        }

        public FlowDescriptor[] UnpublishConnectedFlows(String dataflowID)
        {
            FlowDescriptor[] flows = ServiceFacade.Instance.DataFlowService.UnpublishConnectedFlows(dataflowID);
            return flows;
        }

        public FlowDescriptor[] GetUsedBy(String dataflowID)
        {
            FlowDescriptor[] types = ServiceFacade.Instance.DataFlowService.ListConnectedFlows(dataflowID);
            return types;
        }

        //Given a dataflowId the boolean return value indicates whether the flow is used as a subflow
        public bool IsUsedSubflow(String usedSubflowId, String superDataflowId)
        {
            bool usedAsSubflow = false;
            FlowDescriptor[] flows = GetUsedBy(usedSubflowId);

            // Returns true if any connected flow that is a dataflow has the given super flow id;
            // other descriptor kinds are ignored.
            if (flows.Length > 0)
            {
                //Look in flows to see if the Id matches
                foreach (var flow in flows)
                {
                    DataflowDescriptor dataflow = flow as DataflowDescriptor;
                    if (dataflow != null)
                    {
                        if (dataflow.ID.Equals(superDataflowId))
                        {
                            log.DebugFormat("Subflow '{0}' is used by dataflow '{1}'", usedSubflowId, superDataflowId);                            
                            usedAsSubflow = true;
                        }
                    }
                }
            }
            return usedAsSubflow;
        }

        /// <summary>
        /// Check-in is refused for flows this instance did not check out, and the flow is dropped
        /// from tracking only after the server call succeeds.
        /// </summary>
        public void CheckIn(String dataflowID)
        {
            // Verify that we are checking in something that we checked out
            if (!checkedOutDataflows.Contains(dataflowID))
            {
                throw new InvalidOperationException("Trying to check in dataflow that wasn't checked out");
            }

            log.Debug(String.Format("Check-in: id = {0}", dataflowID));

            // Check in the dataflow
            ServiceFacade.Instance.DataFlowService.CheckIn(dataflowID);

            // Remove from the list of checked out dataflows
            checkedOutDataflows.Remove(dataflowID);
        }

        public DataflowDefinition CheckOut(String dataflowID)
        {
            log.Debug(String.Format("Check-out: id = {0}", dataflowID));

            DataflowDefinition metadataXmlDef = null;

            try
            {
                metadataXmlDef = ServiceFacade.Instance.DataFlowService.CheckOut(dataflowID);

                // Keep track of checked out dataflow
                metadataXmlDef.CheckedOut = true;
                // Recorded only when the server call succeeded, so IsCheckedOut and CheckIn follow
                // real check-outs.
                checkedOutDataflows[dataflowID] = metadataXmlDef;
            }
            catch (Exception e)
            {
                log.Error(String.Format("Error attempting check-out of dataflow: {0}", e));

                // Verify the error was due to trying to check out something already checked out
                if (e.Message.IndexOf("checked") > 0)
                {
                    // Extract who has it checked out
                    String whoHasIt = e.Message.Substring(e.Message.IndexOf(Resources.ServerCheckedOutTo) + Resources.ServerCheckedOutTo.Length + 1);

                    MessageBox.Show(
                        String.Format(Resources.CheckedOutTo,
                        whoHasIt),
                        Resources.UnableToCheckoutDataflow,
                        MessageButtons.OK,
                        MessageIcon.Error);
                }
            }
            return metadataXmlDef;
        }

        public bool DeleteDataflow(String dataflowID)
        {
            log.Debug(String.Format("Delete: id = {0}", dataflowID));

            bool success = true;

            try
            {
                ServiceFacade.Instance.DataFlowService.DeleteDataflow(dataflowID);

                // A deleted flow is also no longer tracked as checked out.
                checkedOutDataflows.Remove(dataflowID);
            }
            catch (Exception e)
            {
                success = false;
                log.Error("Unable to delete data flow", e);
                MessageBox.ShowError(Resources.UnableToDeleteDataflow + SPACE + Resources.ErrorOnTheServer, e);
            }
            return success;
        }
    }
}
