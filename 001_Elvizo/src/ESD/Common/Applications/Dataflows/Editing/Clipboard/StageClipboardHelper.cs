using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows;
using EventMediator = Elvizo.ESD.ApplicationShell.Events.Framework.EventMediator;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Dataflows.Stages.Views;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities;
using Elvizo.ESD.Utilities.I18N;
using System.Reflection;

using Elvizo.ESD.Controls.Canvas;


using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Dataflows.Stages.Views.NoOptions;
using Elvizo.ESD.ClientInterfaces;

using log4net;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard
{
    /// <summary>
    /// Represents a pair of associations between a canvas object node and a stage.
    /// </summary>
    public class CanvasNodeClipboardItem
    {
        private CanvasNode canvasNode;
        private Stage stage;

        /// <summary>
        /// The canvas node clipboard item
        /// </summary>
        /// <value>The canvas node.</value>
        public CanvasNode CanvasNode
        {
            get { return canvasNode; }
            set { canvasNode = value; }
        }

        /// <summary>
        /// The stage clipboard item.
        /// </summary>
        /// <value>The stage.</value>
        public Stage Stage
        {
            get { return stage; }
            set { stage = value; }
        }
    }


    /// <summary>
    /// Represents a pair of associations between a canvas object link and a channel.
    /// </summary>
    public class CanvasLinkClipboardItem
    {
        private CanvasLink canvasLink;
        private Channel channel;

        /// <summary>
        /// The canvas link clipboard item.
        /// </summary>
        /// <value>The canvas link.</value>
        public CanvasLink CanvasLink
        {
            get { return canvasLink; }
            set { canvasLink = value; }
        }

        /// <summary>
        /// The channel clipboard item.
        /// </summary>
        /// <value>The channel.</value>
        public Channel Channel
        {
            get { return channel; }
            set { channel = value; }
        }
    }

    /// <summary>
    /// Holds the copied stages and channels between a copy and a later paste. Copy state lives in
    /// instance fields, so a single helper serves as one shared clipboard.
    /// </summary>
    public class StageClipboardHelper
    {
        private LocalResourceManager locResourceManager = new LocalResourceManager(
         "Elvizo.ESD.Common.Applications.Dataflows.CommonApplicationsDataflows", Assembly.GetExecutingAssembly().GetName().FullName);
        private const string TERMINATOR_NAME = "terminator";
        private static readonly ILog log = LogManager.GetLogger(typeof(StageClipboardHelper));
        private static readonly Point DEFAULT_PASTE_POINT = new Point(100, 100);
        private static readonly int PASTE_OFFSET = 20;

        //head of the copied stages
        private Stage newStage;

        private Stage stageToPaste;
        private Stage sinkStage;
        private Stage sourceStage;
        private string copiedName;
        private StageBuilder stageBuilder;
        private StageAnalyzer stageAnalyzer;
        private CanvasObjectBuilder canvasObjectBuilder;
        private CanvasNode copiedCanvasNode;
        private StageCopier stageCopier;
        private EventMediator eventMediator;
        private IList copiedStages;
        private IList copiedChannels;

        /// <summary>
        /// These stage type names cannot be pasted into a Service flow. The same list is used both
        /// for a single stage and for multi-item copies.
        /// </summary>
        private readonly string[] ServicePasteCheck = new string[] { "source", "dbsource", "sink", "terminator" };

        public List<Stage> PastedStages
        {
          get;
          set;
        }

        public StageBuilder StageBuilder
        {
            get { return stageBuilder; }
            set { stageBuilder = value; }
        }

        public CanvasObjectBuilder CanvasObjectBuilder
        {
            get { return canvasObjectBuilder; }
            set { canvasObjectBuilder = value; }

        }

        public StageCopier StageCopier
        {
            get { return stageCopier; }
            set { stageCopier = value; }

        }

        public EventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        public StageAnalyzer StageAnalyzer
        {
            get { return stageAnalyzer; }
            set { stageAnalyzer = value; }
        }

        /// <summary>
        /// Copy the specified stage.
        /// </summary>
        /// <param name="stage">Represents the stage</param>
        public void Copy(Stage stage, CanvasNode canvasNode)
        {
            // Clears any earlier single or multi copy first, so the two modes never coexist. Paste
            // depends on this, because it checks newStage before copiedStages.
            ResetCopyVars();

            if (stage != null && canvasNode != null)
            {
                copiedCanvasNode = canvasNode;

                // The name is kept separately because Paste reassigns it onto the copy before
                // placing it.
                copiedName = ((AbstractDataflowNode)stage).Name;
                newStage = stageCopier.CopyStage(stage);

                //fire stage copied event
                eventMediator.FireEvent(new StageCopiedEvent());
            }

        }

        /// <summary>
        /// Two passes are needed because nodes fill oldNewPortAssociations, and channels then use
        /// that table to remap their ports. Copying a channel before its end nodes would find no
        /// mapping.
        /// </summary>
        public void CopyItems(ICanvasObject[] canvasObjects, Hashtable nodesToStages, Hashtable nodesToChannels)
        {

            ResetCopyVars();

            copiedStages = new ArrayList();
            copiedChannels = new ArrayList();

            Stage copiedStage = null;
            // Maps original ports to copied ports. It is shared across every CopyStage call in
            // this batch.
            Hashtable oldNewPortAssociations = new Hashtable();

            //copy nodes
            foreach (ICanvasObject canvasObject in canvasObjects)
            {
                if (canvasObject is CanvasNode)
                {
                    log.Debug("found canvas node in collection");

                    CanvasNode node = canvasObject as CanvasNode;

                    Stage oldStage = nodesToStages[node.ID] as Stage;
                    // Nodes with no stage entry in nodesToStages are skipped silently.
                    if (oldStage != null && node != null)
                    {

                        copiedCanvasNode = node;
                        copiedName = ((AbstractDataflowNode)oldStage).Name;
                        copiedStage = stageCopier.CopyStage(oldStage, oldNewPortAssociations);

                        CanvasNodeClipboardItem item = new CanvasNodeClipboardItem();
                        item.CanvasNode = copiedCanvasNode;
                        item.Stage = copiedStage;
                        ((AbstractDataflowNode)item.Stage).Name = copiedName;

                        copiedStages.Add(item);
                    }
                }
            }

            //copy channels
            foreach (ICanvasObject canvasObject in canvasObjects)
            {
                if (canvasObject is CanvasLink)
                {
                    log.Debug("found canvas link in collection");

                    // Links whose ID has no entry in nodesToChannels are dropped from the copy.
                    Channel oldChannel = nodesToChannels[canvasObject.ID] as Channel;
                    if (oldChannel != null)
                    {
                        CanvasLinkClipboardItem item = new CanvasLinkClipboardItem();
                        Channel channel = stageCopier.CopyChannel(oldChannel, oldNewPortAssociations);
                        item.CanvasLink = canvasObject as CanvasLink;
                        item.Channel = channel;

                        copiedChannels.Add(item);
                    }
                }
            }

            // The copied event fires only when at least one stage was captured. A selection made
            // only of links still replaces the clipboard, but fires no event.
            if ((copiedStages != null) && (copiedStages.Count > 0))
            {
                //fire stages copied event
                eventMediator.FireEvent(new StageCopiedEvent());
            }
        }

        /// <summary>
        /// Copy the specified stage as a data source.
        /// </summary>
        /// <param name="stage">Represents the data source</param>
        public Stage CopyAsSource(Stage stage, CanvasNode canvasNode)
        {
            // Settings are shared by reference, not copied, so the new source and the original
            // stage point at the same settings object. If stageBuilder is null, this returns
            // whatever sourceStage held before.
            copiedCanvasNode = canvasNode;
            if (stageBuilder != null)
            {
                sourceStage = stageBuilder.ConstructStage("source");
                sourceStage.Settings = stage.Settings;
                //so that you have a name to display other than "SourceStage"
                ((AbstractDataflowNode)sourceStage).Name = Resources.ReadFromFile;
            }

            return sourceStage;
        }

        /// <summary>
        /// Copy the specified stage as a data sink.
        /// </summary>
        /// <param name="stage">Represents the data sink</param>
        public Stage CopyAsSink(Stage stage, CanvasNode canvasNode)
        {
            // Settings are shared by reference, as in CopyAsSource. If stageBuilder is null, the
            // previous sinkStage is returned.
            copiedCanvasNode = canvasNode;
            if (stageBuilder != null)
            {
                sinkStage = stageBuilder.ConstructStage("sink");
                sinkStage.Settings = stage.Settings;
                //so that you have a name to display other than "SinkStage"
                ((AbstractDataflowNode)sinkStage).Name = Resources.WriteToFile;
            }

            return sinkStage;
        }

        /// <summary>
        /// Paste the stage to the controller at the default paste point
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        public void Paste(DataflowController controller, Stage parentNode, bool isSameName = false)
        {
            // Both branches paste at the same point. The split only means that nothing happens
            // when the clipboard is empty.
            if ((copiedStages != null) || (copiedChannels != null))
            {
                Paste(controller, GetPastePoint(controller), parentNode, isSameName);
            }
            else if (newStage != null)
            {
                Paste(controller, GetPastePoint(controller), parentNode, isSameName);
            }
        }

        /// <summary>
        /// Paste the stage to the controller's located in the given point
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        /// <param name="point">Point is to paste the stage at</param>
        public void Paste(DataflowController controller, Point point, Stage parentNode, bool isSameName = false)
        {
            //clear pasted stages
            if (PastedStages == null)
            {
                PastedStages = new List<Stage>();
            }
            else
            {
                PastedStages.Clear();
            }

            //get unconformed nodes
            ArrayList unconformedNodes = GetUnconformedNodes(controller);

            //clears previously selected objects
            controller.Canvas.ClearSelection();

            // The single-stage path wins whenever newStage is set. CheckCopyable rejects
            // service-forbidden stage types when the target is a Service flow.
            if (newStage != null && CheckCopyable(controller))
            {
                ((AbstractDataflowNode)newStage).Name = copiedName;
                CanvasNode node = stageCopier.CopyCanvasNode(newStage, copiedCanvasNode, controller.Canvas, controller, point, isSameName);
                // A fresh copy is made on every paste, so pasting the same clipboard twice never
                // adds the same stage object twice.
                stageToPaste = stageCopier.CopyStage(newStage);
                controller.InitializeExistingPortNames(stageToPaste, "input");
                controller.InitializeExistingPortNames(stageToPaste, "output");
                stageCopier.AddStage(controller, node, stageToPaste);
                PastedStages.Add(stageToPaste);

                bool isFireDocTreeUpdateEvent = true;
                // When pasting into a subflow, the stage is first added to the top-level dataflow
                // by AddStage. It is then moved into the child dataflow, so it must be removed
                // from the parent first to avoid being listed in both.
                if (parentNode != null)
                {
                    CanvasSubGraph subGraphView = controller.ModelViewAssociation
                                                .GetAssociatedCanvasObject(parentNode) as CanvasSubGraph;
                    if (subGraphView != null)
                    {
                        subGraphView.AddNode(node);

                        controller.Dataflow.RemoveNode(stageToPaste);
                        parentNode.ChildDataflow.AddNode(stageToPaste);
                        isFireDocTreeUpdateEvent = false;
                    }
                }

                // A single node-added event only fits a top-level add. After a move into a
                // subflow, the whole document tree is refreshed.
                if (isFireDocTreeUpdateEvent)
                {
                    controller.FireDocumentNodeAddedEvent(stageToPaste);
                }
                else
                {
                    controller.FireDocumentTreeUpdateEvent();
                }
            }
            else if (copiedStages != null)
            {
                Hashtable ports = new Hashtable();
                Hashtable linkPorts = new Hashtable();

                int copyCount = 1;

                // Multi-paste uses the raw clicked point, not GetPastePoint's offset point.
                Point location = controller.Canvas.PointClicked;

                // Only the smallest Y is tracked. X comes from that same topmost node, not from
                // the leftmost one. For example, if nodes sit at (50,10) and (5,40) and the click
                // is at (200,200), the offset is (150,190), so the nodes land at (200,200) and
                // (155,230).
                PointF minLoc = new PointF(float.MaxValue, float.MaxValue);

                //Get the top most node to be pasted
                foreach (CanvasNodeClipboardItem item in copiedStages)
                {
                    if (item.CanvasNode.Location.Y < minLoc.Y)
                    {
                        minLoc = item.CanvasNode.Location;
                    }
                }

                Point pasteOffset = new Point(location.X - (int)minLoc.X, location.Y - (int)minLoc.Y);


                //copy nodes and paste them
                foreach (CanvasNodeClipboardItem item in copiedStages)
                {
                    // The name is saved and restored so that pasting never alters the clipboard
                    // item. Later pastes then reuse the original name.
                    string saveName = ((AbstractDataflowNode)item.Stage).Name;

                    newStage = item.Stage;
                    ((AbstractDataflowNode)newStage).Name = ((AbstractDataflowNode)item.Stage).Name;

                    //CAL-2689 - paste casading causes misalignment
                    //Calculate the relative position based on the topmost x coordinate and paste offset
                    Point pasteLoc = new Point((int)item.CanvasNode.Location.X + pasteOffset.X,
                        (int)item.CanvasNode.Location.Y + pasteOffset.Y);

                    CanvasNode node = stageCopier.CopyCanvasNode(newStage, item.CanvasNode, controller.Canvas, controller, pasteLoc, isSameName);
                    // The ports and linkPorts tables collect the old-to-new port mappings. The
                    // channel pass below relies on them to reconnect the links.
                    stageToPaste = stageCopier.CopyStage(newStage, ports, linkPorts);
                    controller.InitializeExistingPortNames(stageToPaste, "input");
                    controller.InitializeExistingPortNames(stageToPaste, "output");

                    // Stages of a type the target flow forbids are still copied, but they are not
                    // added to the flow. Links that touch them find no canvas port below and are
                    // skipped.
                    if (unconformedNodes == null || (unconformedNodes != null && unconformedNodes.Contains(newStage) == false))
                    {
                        stageCopier.AddStage(controller, node, stageToPaste);
                        PastedStages.Add(stageToPaste);
                    }

                    ((AbstractDataflowNode)item.Stage).Name = saveName;

                    copyCount++;
                }

                controller.FireDocumentTreeUpdateEvent();

                // Clears newStage so that the last pasted item does not turn into a single-stage
                // clipboard entry. Without this, the next Paste would take the single-stage
                // branch.
                newStage = null;

                // Restore all renamed fields or type changed
                if (copiedChannels != null)
                {
                    foreach (CanvasLinkClipboardItem item in copiedChannels)
                    {
                        if (item.Channel != null)
                        {
                            // The from port is looked up in linkPorts and the to port in ports.
                            // Both tables are filled by CopyStage above.
                            IDataflowPort oldFromPort = linkPorts[item.Channel.FromPort.ID] as IDataflowPort;
                            IDataflowPort oldToPort = ports[item.Channel.ToPort.ID] as IDataflowPort;
                            log.DebugFormat("looking for port id {0} in mv assoc", item.Channel.FromPort.ID);
                            ICanvasPort originalFromPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(oldFromPort) as ICanvasPort;

                            log.DebugFormat("looking for port id {0} in mv assoc", item.Channel.ToPort.ID);
                            ICanvasPort originalToPort = controller.ModelViewAssociation.GetAssociatedCanvasObject(oldToPort) as ICanvasPort;
                            // A link is recreated only when both of its ends were pasted and have
                            // canvas ports.
                            if (originalFromPort != null && originalToPort != null)
                            {
                                //add the copied link
                                CanvasLink link = stageCopier.CopyCanvasLink(controller, originalFromPort, originalToPort);
                                stageCopier.AddChannel(controller, link, oldFromPort, oldToPort, item.Channel.FieldRenames, item.Channel.FieldTypeChanges);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paste the copied stage to the end of the stage in the same flow. A "Read From File" is created.
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        public void PasteAsSource(DataflowController controller)
        {
            PasteAsSource(controller, GetPastePoint(controller));
        }

        /// <summary>
        /// Paste the copied stage to the given location in the same flow. A "Read From File" is created.
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        /// <param name="point">Location the stage is to paste</param>
        public void PasteAsSource(DataflowController controller, Point point)
        {
            // Uses newStage from a single Copy. After a multi-item copy, newStage is null here.
            if (CheckCopyable(controller))
            {
                stageToPaste = CopyAsSource(newStage, copiedCanvasNode);
                CanvasNode node = stageCopier.CopyCanvasNode(stageToPaste, copiedCanvasNode, controller.Canvas, controller, point, false);
                stageCopier.AddStage(controller, node, stageToPaste);
                controller.FireDocumentNodeAddedEvent(stageToPaste);
                if (PastedStages == null)
                {
                    PastedStages = new List<Stage>();
                }
                PastedStages.Add(stageToPaste);
            }
        }

        /// <summary>
        /// Paste the copied stage to the end of the stage in the same flow. A "Write To File" is created.
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        public void PasteAsSink(DataflowController controller)
        {
            PasteAsSink(controller, GetPastePoint(controller));
        }

        /// <summary>
        /// Paste the copied stage to the given location in the same flow. A "Write To File" is created.
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        /// <param name="point">Location the stage is to paste</param>
        public void PasteAsSink(DataflowController controller, Point point)
        {
            if (CheckCopyable(controller))
            {
                stageToPaste = CopyAsSink(newStage, copiedCanvasNode);
                CanvasNode node = stageCopier.CopyCanvasNode(stageToPaste, copiedCanvasNode, controller.Canvas, controller, point, false);
                stageCopier.AddStage(controller, node, stageToPaste);
                controller.FireDocumentNodeAddedEvent(stageToPaste);
                if (PastedStages == null)
                {
                    PastedStages = new List<Stage>();
                }
                PastedStages.Add(stageToPaste);
            }
        }


        /// <summary>
        /// Determine if the clipboard has a stage to paste as a sink
        /// </summary>
        /// <returns>true if there is a stage to paste as a sink</returns>
        public bool HasSinkToPaste()
        {
            // Only a single-stage copy counts. Multi-item copies never report a sink or source.
            return newStage != null && newStage.StageMetadata.StageInfo.Name == "sink";
        }

        /// <summary>
        /// Determine if the clipboard has a stage to paste as a sink
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        /// <returns>true if there is a stage to paste as a sink</returns>
        public bool HasSinkToPaste(DataflowController controller)
        {
            return newStage != null && newStage.StageMetadata.StageInfo.Name == "sink" && CheckCopyable(controller);
        }


        /// <summary>
        /// Determine if the clipboard has a stage to paste as a source
        /// </summary>
        /// <returns>true if there is a stage to paste as a source</returns>
        public bool HasSourceToPaste()
        {
            return newStage != null && newStage.StageMetadata.StageInfo.Name == "source";
        }

        /// <summary>
        /// Determine if the clipboard has a stage to paste as a source
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        /// <returns>true if there is a stage to paste as a source</returns>
        public bool HasSourceToPaste(DataflowController controller)
        {
            return newStage != null && newStage.StageMetadata.StageInfo.Name == "source" && CheckCopyable(controller);
        }

        /// <summary>
        /// Check if there is anything we can paste.
        /// </summary>
        public bool HasItemToPaste()
        {
            return (newStage != null || copiedStages != null);
        }

        /// <summary>
        /// Check if there is anything we can paste.
        /// </summary>
        /// <param name="controller">DataflowController to paste to</param>
        /// <returns>true if there is anything to paste</returns>
        public bool HasItemToPaste(DataflowController controller)
        {
            // Multi-item copies always report something to paste, because type filtering happens
            // per stage during Paste.
            return (newStage != null && CheckCopyable(controller)) || copiedStages != null;
        }


        public ArrayList GetInputsOutputs()
        {
            ArrayList names = new ArrayList();

            foreach (CanvasNodeClipboardItem item in copiedStages)
            {
            }

            return names;
        }

        /// <summary>
        /// Gets all terminator stages from the clipboard
        /// </summary>
        public ArrayList GetTerminators()
        {
            StringCollection typeNames = new StringCollection();
            typeNames.Add(TERMINATOR_NAME);

            return GetNodes(typeNames);
        }

        #region Private Methods

        /// <summary>
        /// Also drops the record of the last paste, since it no longer matches the clipboard.
        /// </summary>
        private void ResetCopyVars()
        {
            newStage = null;
            copiedStages = null;
            copiedChannels = null;
            PastedStages = null;
        }

        /// <summary>
        /// Falls back to (100,100) when nothing was clicked. Otherwise it is shifted by 20 on each
        /// axis, so a click at (40,60) pastes at (60,80).
        /// </summary>
        private Point GetPastePoint(DataflowController controller)
        {
            Point location = DEFAULT_PASTE_POINT;

            Point clickedPoint = controller.Canvas.PointClicked;
            if (clickedPoint != Point.Empty)
            {
                location = new Point(clickedPoint.X + PASTE_OFFSET, clickedPoint.Y + PASTE_OFFSET);
            }

            return location;
        }

        /// <summary>
        /// Returns null when the flow has no DataflowMetadata or the type is not listed. Paste
        /// treats null as "nothing excluded". Job and Subflow pass an empty type list.
        /// </summary>
        private ArrayList GetUnconformedNodes(DataflowController controller)
        {
            // Get the unconformed nodes, which is to be removed from pasting.
            // For example, data source and data sink cannot be pasted to a subflow or job.
            ArrayList unconformedNodes = null;
            DataflowMetadata metadata = controller.Dataflow.Metadata as DataflowMetadata;
            if (metadata != null)
            {
                switch (metadata.DataflowType)
                {
                    case DataflowType.Job:
                        unconformedNodes = CheckPasteToJob();
                        break;

                    case DataflowType.Service:
                        unconformedNodes = CheckPasteToService();
                        break;

                    case DataflowType.Subflow:
                        unconformedNodes = CheckPasteToSubflow();
                        break;
                }
            }

            return unconformedNodes;
        }

        /// <summary>
        /// Only Service flows restrict single-stage pastes. Every other type, and missing metadata,
        /// allows the paste.
        /// </summary>
        private bool CheckCopyable(DataflowController controller)
        {

            DataflowMetadata metadata = controller.Dataflow.Metadata as DataflowMetadata;
            bool canPaste = true;
            if (metadata != null)
            {
                switch (metadata.DataflowType)
                {
                    case DataflowType.Job:
                        break;

                    case DataflowType.Service:
                        canPaste = IsServiceStage();
                        break;

                    case DataflowType.Subflow:
                        break;
                }
            }

            return canPaste;
        }

        private ArrayList CheckPasteToJob()
        {
            StringCollection typeNames = new StringCollection();
            return GetNodes(typeNames);
        }

        private ArrayList CheckPasteToService()
        {
            StringCollection typeNames = new StringCollection();
            foreach (string name in ServicePasteCheck)
            {
                typeNames.Add(name);
            }

            return GetNodes(typeNames);
        }

        /// <summary>
        /// Returns true when newStage is null. The single-stage match is made on DescriptorName,
        /// while GetNodes matches on metadata type.
        /// </summary>
        private bool IsServiceStage()
        {
            if (newStage != null)
            {
                foreach (string name in ServicePasteCheck)
                {
                    if (newStage.DescriptorName.Equals(name))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private ArrayList CheckPasteToSubflow()
        {
            StringCollection typeNames = new StringCollection();
            return GetNodes(typeNames);
        }

        /// <summary>
        /// Returns an empty list, never null, when the clipboard is empty or nothing matches. Items
        /// with null stage or metadata are left out.
        /// </summary>
        private ArrayList GetNodes(StringCollection typeNames)
        {
            ArrayList nodes = new ArrayList();

            if (copiedStages != null)
            {
                foreach (CanvasNodeClipboardItem item in copiedStages)
                {
                    if (item.Stage != null)
                    {
                        StageMetadata metadata = item.Stage.StageMetadata;
                        if (metadata != null)
                        {
                            if (metadata.IsType(typeNames) == true)
                            {
                                nodes.Add(item.Stage);
                            }
                        }
                    }
                }
            }

            return nodes;
        }

        #endregion
    }
}
