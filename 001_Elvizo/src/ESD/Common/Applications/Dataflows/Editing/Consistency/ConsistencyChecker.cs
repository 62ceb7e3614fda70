/*
 * Reconciles the ports of dataflow stages with the port specifications in the stage descriptors
 * held by a StageInfoMap, and reports whether anything changed. CheckController walks each stage
 * of a controller's dataflow that has a canvas node, while the public CheckStage handles one
 * stage; both route to the private CheckStage, which runs CheckPorts for inputs and then outputs.
 * CheckPorts adds spec ports the stage lacks, removes non-dynamic stage ports with no spec, and
 * compares field lists through CheckFields, keeping the stage model, canvas node and the
 * controller's model-view association in step. When a change is reported, the controller's field
 * cache is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Consistency
{
    /// <summary>
    /// Checks a dataflow and validates it againts updated model.
    /// </summary>
    public class ConsistencyChecker
    {
        /// <summary>
        /// Descriptor lookup indexed by a stage's DescriptorName; set in the constructor and never
        /// null afterwards.
        /// </summary>
        private StageInfoMap stageInfoMap;

        public ConsistencyChecker(StageInfoMap map)
        {
            if (map == null)
            {
                throw new ArgumentNullException(Resources.MapNullException);
            }
            else
            {
                stageInfoMap = map;
            }
        }

        public bool CheckController(DataflowController controller)
        {
            bool isChanged = false;

            foreach (IDataflowNode node in controller.Dataflow.Structure.Nodes)
            {
                Stage stage = node as Stage;
                if (stage != null)
                {
                    // Stages with no canvas node are skipped entirely: they are neither checked
                    // nor sent channel notifications.
                    CanvasNode canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
                    if (canvasNode != null)
                    {
                        bool stageChanged = CheckStage(controller, stage, canvasNode);
                        // Once any stage reports a change the flag stays true, but later stages
                        // are still checked so every one gets reconciled.
                        if (!isChanged && stageChanged)
                        {
                            isChanged = stageChanged;
                        }
                        // Send any channel notifications at the same time checking the stage
                        FieldChangedNotifier fieldChangedNotifier = new FieldChangedNotifier(stage);
                        // Runs for each stage with a canvas node whether or not the check found a
                        // change.
                        fieldChangedNotifier.SendChannelNotifications();
                    }
                }
            }

            if (isChanged)
            {
                // Cleared once after all stages rather than per stage, because ports may now
                // differ from what the cache holds.
                controller.ClearFieldCache();
            }

            return isChanged;
        }

        public bool CheckStage(DataflowController controller, Stage stage)
        {
            bool isChanged = false;

            if (stage != null)
            {
                CanvasNode canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage as Stage) as CanvasNode;

                if (canvasNode != null)
                {
                    isChanged = CheckStage(controller, stage, canvasNode);
                }
            }
            if (isChanged)
            {
                controller.ClearFieldCache();
            }

            return isChanged;
        }

        private bool CheckStage(DataflowController controller, Stage stage, CanvasNode canvasNode)
        {
            bool isChanged = false;
            // A stage whose descriptor the server no longer has keeps its ports: there is no
            // specification to check them against.
            if (stage.IsEmptyDescriptor)
            {
                return false;
            }
            // Both the input and output checks below read their port specifications from this one
            // StageInfo.
            StageInfo stageInfo = stageInfoMap[stage.DescriptorName];
            bool inputsChanged = CheckPorts(canvasNode, controller, stage, stageInfo, true /* inputs */);
            // The two checks are separate statements, so outputs are reconciled even when inputs
            // already changed; the results are combined afterwards.
            isChanged = CheckPorts(canvasNode, controller, stage, stageInfo, false /* outputs */);

            return (inputsChanged | isChanged);
        }

        /// <summary>
        /// Example: spec inputs A and B, stage inputs A and non-dynamic C. A is matched and its
        /// fields compared, B is queued as missing and C as extra. C is then removed, a new B is
        /// added, and true is returned.
        /// </summary>
        private bool CheckPorts(CanvasNode canvasNode, DataflowController controller, Stage stage, StageInfo stageInfo, bool isInput)
        {
            bool isChanged = false;
            // Keyed by Port instance; it marks which model ports matched a spec so the rest can be
            // found afterwards.
            Hashtable portsFound = new Hashtable();
            ArrayList missingPorts = new ArrayList();


            PortSpecificationCollection specPorts = isInput ? stageInfo.Descriptor.stageInterface.inputPorts : stageInfo.Descriptor.stageInterface.outputPorts;
            IDataflowPort[] portArray = isInput ? stage.InputPorts : stage.OutputPorts;

            //loop over the specification
            foreach (PortSpecification portSpec in specPorts)
            {
                // Matching is by name only, so a renamed port counts as missing and its old port
                // as extra.
                Port portModel = FindPort(portSpec, portArray);

                if (portModel == null)
                {
                    missingPorts.Add(portSpec);
                    isChanged = true;
                    continue;
                }
                

                IList portSpecFields = isInput ? stage.GetInputFields(portModel.ID) : stage.GetOutputFields(portModel.ID);
                // Fields are only compared, never modified, so once a change is seen the remaining
                // comparisons are skipped without affecting reconciliation.
                if (portSpecFields != null && !isChanged)
                {
                    isChanged = CheckFields(portSpecFields, portModel.PortFields);
                }

                // Keep track of model ports we find
                portsFound[portModel] = true;
            }

            // Find all port model which doesn't have a spec and add it to the extra list
            ArrayList extraPorts = new ArrayList();
            foreach (Port port in portArray)
            {
                // Dynamic ports are kept even though no specification describes them.
                if (!portsFound.Contains(port) && (!port.IsDynamic))
                {
                    extraPorts.Add(port);
                    isChanged = true;
                }
            }


            // Removal waits until the scan is done so the scan sees the whole original set; each
            // extra port leaves the canvas node before the stage.
            foreach (Port extraPort in extraPorts)
            {
                CanvasPort canvasPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(extraPort) as CanvasPort;
                if (isInput)
                {
                    canvasNode.RemoveInputPort(canvasPort);
                    stage.RemoveInputPort(extraPort);
                }
                else
                {
                    canvasNode.RemoveOutputPort(canvasPort);
                    stage.RemoveOutputPort(extraPort);
                }
            }

            foreach (Object o in missingPorts)
            {
                PortSpecification psc = o as PortSpecification;

                // New ports are built from the specification; their canvas ports go on the left
                // side for inputs and the right for outputs.
                Port port = new Port(psc);
                CanvasPort canvasPort = canvasNode.MakePort(isInput) as CanvasPort;
                if (isInput)
                {
                    stage.AddInputPort(port);
                    canvasNode.AddLeftPort(canvasPort);
                }
                else
                {
                    stage.AddOutputPort(port);
                    canvasNode.AddRightPort(canvasPort);
                }

                // Associate the model and the canvas
                controller.ModelViewAssociation.AddAssociation(canvasPort, port);
            }
            return isChanged;
        }

        private bool CheckFields(IList stageFields, IList portFields)
        {
            bool isChanged = false;

            if (stageFields != null)
            {
                // Status fields are ignored on both sides. Example: stage fields Status, Id, Name
                // against port fields Id, Name give counts 2 and 2, so the per-field check runs.
                if (GetFieldCount(stageFields) != GetFieldCount(portFields))
                {
                    isChanged = true;
                }
                else
                {
                    //check port and node's fields are the same
                    foreach (IField field in stageFields)
                    {
                        if (IsStatusField(field))
                        {
                            continue;
                        }

                        IField tempField = FindField(field, portFields);

                        // With equal counts, each remaining stage field must exist on the port by
                        // name with an equal Type; the first failure ends the loop.
                        if ((tempField == null) || (!tempField.Type.Equals(field.Type)))
                        {
                            isChanged = true;
                            break;
                        }
                    }
                }
            }

            return isChanged;
        }

        private IField FindField(IField field, IList fields)
        {
            IField foundField = null;

            foreach (IField tField in fields)
            {
                // Case-sensitive name equality; with duplicate names the first match wins.
                if (field.Name == tField.Name)
                {
                    foundField = tField;
                    break;
                }
            }

            return foundField;
        }

        private int GetFieldCount(IList fields)
        {
            int fieldCount = 0;

            foreach (IField field in fields)
            {
                if (IsStatusField(field))
                {
                    continue;
                }
                fieldCount++;
            }

            return fieldCount;
        }

        private bool IsStatusField(IField field)
        {
            // Only these three exact, case-sensitive names count as status fields.
            return field.Name.Equals("Status") ||
                field.Name.Equals("Status.Code") ||
                field.Name.Equals("Status.Description");
        }

        private Port FindPort(PortSpecification portSpec, IDataflowPort[] ports)
        {
            Port foundPort = null;

            foreach (IDataflowPort tPort in ports)
            {
                if (tPort.Name == portSpec.name)
                {
                    // A name match that is not a Port yields null, which the caller treats as a
                    // missing port.
                    foundPort = tPort as Port;
                    break;
                }
            }

            return foundPort;
        }
    }
}
