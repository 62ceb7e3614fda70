using System.Collections;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    public class DataflowDependentHelper
    {
        #region Properties

        private IEventMediator eventMediator;

        public IEventMediator EventMediator
        {
            get
            {
                return eventMediator;
            }
            set
            {
                eventMediator = value;
            }
        }

        private CommonEditorDialogFactory commonEditorDialogFactory;

        public CommonEditorDialogFactory CommonEditorDialogFactory
        {
            get
            {
                return commonEditorDialogFactory;
            }
            set
            {
                commonEditorDialogFactory = value;
            }
        }

        #endregion



        /// <summary>
        /// Asks the service to unpublish flows that use dataflowID, then fires
        /// UnexposedDependentFlowsEvent with the dependents that were not reported locked.
        /// </summary>
        public void UnExposedDependentDataflows(string dataflowID)
        {
            // web service reference encapsulation class
            var helper = new DataflowServiceHelper();

            // find dependent flows that are exposed
            ArrayList unexposedDependentFlows = GetDependentExposedFlows(helper, dataflowID);

            // do not proceed if there are no exposed flows
            if ((unexposedDependentFlows != null) &&
                (unexposedDependentFlows.Count > 0))
            {
                bool retry = false;

                // loop until flow is unexposed or cancel is selected
                do
                {
                    retry = false;

                    // Each pass repeats the whole unpublish call, so Retry lets the user unlock
                    // flows elsewhere and try again.
                    var lockedbyFlows = helper.UnpublishConnectedFlows(dataflowID);

                    // Assumes the service returns an empty array, not null, when nothing is
                    // locked.
                    if (lockedbyFlows.Length != 0)
                    {
                        // some flows are locked, check with user first
                        DialogResult result = DisplayLockedByViewer(lockedbyFlows);

                        // if there are no locked flows or the cancel button is pressed an OK
                        // will be returned and still be null
                        if (result == DialogResult.OK)
                        {
                            retry = false;

                            // remove the locked by flows from the list
                            RemoveLockbyFlows(unexposedDependentFlows, lockedbyFlows);
                        }
                        else if (result == DialogResult.Retry)
                            retry = true;
                    }
                }
                while (retry);

                // tell other plugins to unexpose flows if any
                eventMediator.FireEvent(new UnexposedDependentFlowsEvent(unexposedDependentFlows));
            }
        }

        // find the exposed dependent flows
        private ArrayList GetDependentExposedFlows(DataflowServiceHelper helper, string dataflowID)
        {
            // Assumes GetUsedBy never returns null; a null would throw in the foreach.
            FlowDescriptor[] exposedDependentFlows = helper.GetUsedBy(dataflowID);
            var result = new ArrayList();

            foreach (FlowDescriptor desc in exposedDependentFlows)
            {
                result.Add(desc);
            }

            return result;
        }

        // remove lockby flows from unexposedDependentFlows list
        private void RemoveLockbyFlows(ArrayList unexposedDependentFlows, FlowDescriptor[] lockedbyFlows)
        {
            foreach (FlowDescriptor lockedFlow in lockedbyFlows)
            {
                foreach (FlowDescriptor desc in unexposedDependentFlows)
                {
                    // Breaking right after Remove avoids changing the ArrayList while it is still
                    // being enumerated, which would throw.
                    if (desc.ID == lockedFlow.ID)
                    {
                        unexposedDependentFlows.Remove(desc);
                        break;
                    }
                }
            }
        }

        // display the locked by flows
        private DialogResult DisplayLockedByViewer(FlowDescriptor[] desc)
        {
            var lockedByViewer = new LockedByViewer();
            lockedByViewer.Results = desc;

            // Requires CommonEditorDialogFactory to be assigned first.
            var dlg = (Form)CommonEditorDialogFactory.CreateCommonEditorDialog(lockedByViewer,
                                                                                       Resources.DataflowsLockTitle,
                                                                                       EditorButtons.Cancel
                                                                                       | EditorButtons.Ok
                                                                                       | EditorButtons.Retry);

            return dlg.ShowDialog();
        }
    }
}
