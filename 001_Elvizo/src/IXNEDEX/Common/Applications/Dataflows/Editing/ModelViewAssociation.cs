/*
 * Maps each canvas object, as a dictionary key, to its model object: a dataflow node, port,
 * channel, report, inspection point, or process-flow node or link. The node overloads also add or
 * remove each canvas port against the model port at the same index, so a remove must use the same
 * kind of model object as the matching add. The overloads that take object pick a typed overload
 * by runtime type and do nothing for other types. Canvas-to-model lookups go through the
 * dictionary, while model-to-canvas lookups scan every entry by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    /// <summary>
    /// A collection that associates the underlying model objects with their respective
    /// view elements on the canvas.
    /// </summary>

    public class ModelViewAssociation : DictionaryBase, IModelViewAssociation
    {
        /// <summary>
        /// One logger shared by all instances; every added association is logged at debug level.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ModelViewAssociation));

        #region Association Add Methods

        /// <summary>
        /// Uses the indexer rather than Add, so adding an existing canvas object replaces its model
        /// object instead of throwing.
        /// </summary>
        private void AddAssociationInternal(ICanvasObject canvasObject, Object dataflowObject)
        {
            Dictionary[canvasObject] = dataflowObject;
            log.Debug(String.Format("Added association between {0} and {1}", canvasObject, dataflowObject));
        }

        /// <summary>
        /// Pairs ports by index, so the model node needs at least as many input and output ports as
        /// the canvas node, or the array access throws.
        /// </summary>
        public void AddAssociation(ICanvasNode canvasNode, IDataflowNode dataflowNode)
        {
            AddAssociationInternal(canvasNode, dataflowNode);
            for (int i = 0; i < canvasNode.InputCanvasPorts.Length; i++)
            {
                AddAssociationInternal(canvasNode.InputCanvasPorts[i], dataflowNode.InputPorts[i]);
            }

            for (int i = 0; i < canvasNode.OutputCanvasPorts.Length; i++)
            {
                AddAssociationInternal(canvasNode.OutputCanvasPorts[i], dataflowNode.OutputPorts[i]);
            }
        }

        public void AddAssociation(ICanvasLink canvasLink, IDataflowChannel dataflowChannel)
        {
            AddAssociationInternal(canvasLink, dataflowChannel);
        }

        public void AddAssociation(ICanvasPort canvasPort, IDataflowPort dataflowPort)
        {
            AddAssociationInternal(canvasPort, dataflowPort);
        }


        public void AddAssociation(ICanvasInspectionPoint canvasInspectionPoint, InspectionPoint inspectionPoint)
        {
            AddAssociationInternal(canvasInspectionPoint, inspectionPoint);
        }

        /// <summary>
        /// Ports are paired only when the counts match; otherwise only the node itself is
        /// registered.
        /// </summary>
        public void AddAssociation(ICanvasNode canvasNode, Report reportNode)
        {
            AddAssociationInternal(canvasNode, reportNode);

            ICanvasPort[] cports = canvasNode.InputCanvasPorts;
            IDataflowPort[] dfports = reportNode.InputPorts;
            if (cports.Length == dfports.Length)
            {
                for (int i = 0; i < cports.Length; i++)
                {
                    AddAssociationInternal(cports[i], dfports[i]);
                }
            }
        }

        public void AddAssociation(ICanvasNode canvasNode, IProcessFlowNode processFlowNode)
        {
            AddAssociationInternal(canvasNode, processFlowNode);
        }

        public void AddAssociation(ICanvasLink canvasLink, IProcessFlowLink processFlowLink)
        {
            AddAssociationInternal(canvasLink, processFlowLink);
        }

        #endregion

        #region Association Remove Methods

        /// <summary>
        /// Only the canvas key is checked and removed, so the model object passed in does not
        /// affect the result. A missing key throws, which means removing the same association twice
        /// fails.
        /// </summary>
        private void RemoveAssociationInternal(ICanvasObject canvasObject, Object dataflowObject)
        {
            if (!Dictionary.Contains(canvasObject))
            {
                throw new InvalidOperationException(Resources.RemoveAssociationInvalidOperationException);
            }

            Dictionary.Remove(canvasObject);
        }

        /// <summary>
        /// Input ports are removed only when their counts match, as they were added.
        /// </summary>
        public void RemoveAssociation(ICanvasNode canvasNode, Report reportNode)
        {
            RemoveAssociationInternal(canvasNode, reportNode);

            // If the model isn't a ReportModel or the counts differ, the port entries stay in the
            // dictionary.
            ReportModel model = reportNode.Model as ReportModel;
            if (model != null && canvasNode.InputCanvasPorts.Length == reportNode.InputPorts.Length)
            {
                ESD.SAL.DataTypes.DataSetDescriptor[] dsets = model.DataSets;
                for (int i = 0; i < canvasNode.InputCanvasPorts.Length; i++)
                {
                    RemoveAssociationInternal(canvasNode.InputCanvasPorts[i], dsets[i]);
                }
            }
        }

        public void RemoveAssociation(ICanvasLink canvasLink, IDataflowChannel dataflowChannel)
        {
            RemoveAssociationInternal(canvasLink, dataflowChannel);
        }

        public void RemoveAssociation(ICanvasPort canvasPort, IDataflowPort dataflowPort)
        {
            RemoveAssociationInternal(canvasPort, dataflowPort);
        }

        public void RemoveAssociation(ICanvasInspectionPoint canvasInspectionPoint, InspectionPoint inspectionPoint)
        {
            RemoveAssociationInternal(canvasInspectionPoint, inspectionPoint);
        }

        /// <summary>
        /// Removes the node entry first, then each port, so a missing port key throws after the
        /// node entry is already gone.
        /// </summary>
        public void RemoveAssociation(ICanvasNode canvasNode, IDataflowNode dataflowNode)
        {
            RemoveAssociationInternal(canvasNode, dataflowNode);
            for (int i = 0; i < canvasNode.InputCanvasPorts.Length; i++)
            {
                RemoveAssociationInternal(canvasNode.InputCanvasPorts[i], dataflowNode.InputPorts[i]);
            }
            for (int i = 0; i < canvasNode.OutputCanvasPorts.Length; i++)
            {
                RemoveAssociationInternal(canvasNode.OutputCanvasPorts[i], dataflowNode.OutputPorts[i]);
            }
        }

        public void RemoveAssociation(ICanvasNode canvasNode, IProcessFlowNode processFlowNode)
        {
            RemoveAssociationInternal(canvasNode, processFlowNode);
        }

        public void RemoveAssociation(ICanvasLink canvasLink, IProcessFlowLink processFlowLink)
        {
            RemoveAssociationInternal(canvasLink, processFlowLink);
        }

        #endregion

        #region Association Check Methods

        /// <summary>
        /// Compares with == on object, which is a reference comparison, so an equal but distinct
        /// model object does not count as associated.
        /// </summary>
        public bool AreAssociated(ICanvasObject canvasObject, object dataflowObject)
        {
            bool objectExists = Dictionary.Contains(canvasObject);
            bool valuesAreEqual = false;
            if (objectExists)
            {
                valuesAreEqual = (Dictionary[canvasObject] == dataflowObject);
            }

            return (objectExists && valuesAreEqual);
        }

        /// <summary>
        /// A linear scan over all values using reference comparison.
        /// </summary>
        public bool IsAssociatedDataflowObject(Object dataflowObject)
        {
            bool exists = false;

            foreach (object o in Dictionary.Values)
            {
                if (o == dataflowObject)
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        /// <summary>
        /// Throws instead of returning null when the canvas object has no association.
        /// </summary>
        public Object GetAssociatedDataflowObject(ICanvasObject obj)
        {
            if (!Dictionary.Contains(obj))
            {
                throw new InvalidOperationException(
                    Resources.GetAssociateDataflowInvalidOperationException);
            }

            return Dictionary[obj];
        }

        #endregion


        #region IModelViewAssociation Members

        public void AddAssociation(ICanvasLink canvasLink, object modelObject)
        {
            if (modelObject is IDataflowChannel)
            {
                AddAssociation(canvasLink, modelObject as IDataflowChannel);
            }
            else if (modelObject is IProcessFlowLink)
            {
                AddAssociation(canvasLink, modelObject as IProcessFlowLink);
            }
        }

        /// <summary>
        /// Report is tested first, so a Report always takes the report-specific path, which pairs
        /// ports only when the counts match.
        /// </summary>
        public void AddAssociation(ICanvasNode canvasNode, object modelObject)
        {
            if (modelObject is Report)
            {
                AddAssociation(canvasNode, modelObject as Report);
            }
            else if (modelObject is IDataflowNode)
            {
                AddAssociation(canvasNode, modelObject as IDataflowNode);
            }
            else if (modelObject is IProcessFlowNode)
            {
                AddAssociation(canvasNode, modelObject as IProcessFlowNode);
            }
        }

        public void AddAssociation(ICanvasPort canvasPort, object modelObject)
        {
            if (modelObject is IDataflowPort)
            {
                AddAssociation(canvasPort, modelObject as IDataflowPort);
            }
        }

        public void AddAssociation(ICanvasInspectionPoint canvasInspectionPoint, object modelObject)
        {
            if (modelObject is InspectionPoint)
            {
                AddAssociation(canvasInspectionPoint, modelObject as InspectionPoint);
            }
        }

        /// <summary>
        /// Scans every entry. When several canvas objects map to the same model object, the last
        /// one enumerated is returned; when none do, null is returned.
        /// </summary>
        public ICanvasObject GetAssociatedCanvasObject(object modelObject)
        {
            ICanvasObject obj = null;
            foreach (object key in Dictionary.Keys)
            {
                if (Dictionary[key] == modelObject)
                {
                    obj = key as ICanvasObject;
                }
            }

            return obj;
        }

        public object GetAssociatedModelObject(ICanvasObject canvasObject)
        {
            return GetAssociatedDataflowObject(canvasObject);
        }

        /// <summary>
        /// Compares keys by reference in a linear scan, instead of using the dictionary's Contains
        /// lookup.
        /// </summary>
        public bool IsAssociatedCanvasObject(ICanvasObject canvasObject)
        {
            bool exists = false;

            foreach (object o in Dictionary.Keys)
            {
                if (o == canvasObject)
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        public bool IsAssociatedModelObject(object modelObject)
        {
            return IsAssociatedDataflowObject(modelObject);
        }

        /// <summary>
        /// Model objects that are neither channels nor process-flow links are ignored without an
        /// error.
        /// </summary>
        public void RemoveAssociation(ICanvasLink canvasLink, object modelObject)
        {
            if (modelObject is IDataflowChannel)
            {
                RemoveAssociation(canvasLink, modelObject as IDataflowChannel);
            }
            else if (modelObject is IProcessFlowLink)
            {
                RemoveAssociation(canvasLink, modelObject as IProcessFlowLink);
            }
        }

        /// <summary>
        /// Uses the same type order as the add overload, so a node is removed the same way it was
        /// added.
        /// </summary>
        public void RemoveAssociation(ICanvasNode canvasNode, object modelObject)
        {
            if (modelObject is Report)
            {
                RemoveAssociation(canvasNode, modelObject as Report);
            }
            else if (modelObject is IDataflowNode)
            {
                RemoveAssociation(canvasNode, modelObject as IDataflowNode);
            }
            else if (modelObject is IProcessFlowNode)
            {
                RemoveAssociation(canvasNode, modelObject as IProcessFlowNode);
            }
        }

        public void RemoveAssociation(ICanvasPort canvasPort, object modelObject)
        {
            if (modelObject is IDataflowPort)
            {
                RemoveAssociation(canvasPort, modelObject as IDataflowPort);
            }
        }

        public void RemoveAssociation(ICanvasInspectionPoint canvasInspectionPoint, object modelObject)
        {
            if (modelObject is InspectionPoint)
            {
                RemoveAssociation(canvasInspectionPoint, modelObject as InspectionPoint);
            }
        }
        #endregion
    }
}
