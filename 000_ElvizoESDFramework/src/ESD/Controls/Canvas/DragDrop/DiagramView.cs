using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;
using log4net;
using Northwoods.Go;
using WinForms = System.Windows.Forms;

namespace Elvizo.ESD.Controls.Canvas.DragDrop
{
    /// <summary>
    /// The drawing surface of a <see cref="CanvasControl"/>: a double-buffered, scrolling control
    /// that holds the canvas objects, paints them, and turns the user's mouse and keyboard work
    /// (drops from the toolbox, drawing and relinking links, selecting, moving, resizing, renaming,
    /// deleting, right- and double-clicks) into changes and canvas events.
    /// </summary>
    public class DiagramView : WinForms.ScrollableControl, ICanvasFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DiagramView));

        private const float DragThreshold = 3f;
        private const float HandleTolerance = 6f;
        private const float LinkTolerance = 4f;
        private const float DynamicPortZone = 8f;
        private const int ScrollMargin = 60;

        private enum DragMode
        {
            None,
            Move,
            Link,
            Relink,
            Resize,
            Band
        }

        private readonly CanvasControl canvas;
        private readonly List<ICanvasObject> objects = new List<ICanvasObject>();
        private readonly List<ICanvasObject> selection = new List<ICanvasObject>();
        private readonly CanvasAlgorithms algorithms = new CanvasAlgorithms();
        private readonly WinForms.ToolTip toolTip = new WinForms.ToolTip();
        private string toolTipText = string.Empty;

        /// <summary>
        /// The document point at the top left of the scroll area: the origin, or further up or
        /// left where an object lies there.
        /// </summary>
        private PointF docOrigin;

        private DragMode dragMode = DragMode.None;
        private bool dragStarted;
        private PointF dragStart;
        private PointF dragCurrent;
        private readonly Dictionary<ICanvasObject, PointF> moveOrigins = new Dictionary<ICanvasObject, PointF>();
        private ICanvasObject renameCandidate;
        private CanvasPort linkStartPort;
        private CanvasNode linkStartNode;
        private CanvasLink relinkLink;
        private bool relinkToEnd;
        private CanvasSubGraph resizeSubGraph;

        private WinForms.TextBox editBox;
        private ICanvasObject editTarget;
        private readonly WinForms.Timer editDelay = new WinForms.Timer();
        private ICanvasObject pendingEdit;

        internal DiagramView(CanvasControl canvas)
        {
            this.canvas = canvas;
            SetStyle(WinForms.ControlStyles.AllPaintingInWmPaint | WinForms.ControlStyles.OptimizedDoubleBuffer |
                     WinForms.ControlStyles.UserPaint | WinForms.ControlStyles.ResizeRedraw |
                     WinForms.ControlStyles.Selectable, true);
            BackColor = Color.White;
            AutoScroll = true;
            AllowDrop = true;
            TabStop = true;
            // A click on the label of a selected object opens the edit box only once it is clear
            // the click is not the first half of a double-click.
            editDelay.Interval = WinForms.SystemInformation.DoubleClickTime;
            editDelay.Tick += OnEditDelayTick;
        }

        #region Public members

        /// <summary>
        /// The ID of the canvas this view draws.
        /// </summary>
        public string ID
        {
            get { return canvas.ID; }
        }

        /// <summary>
        /// The canvas whose objects this view draws.
        /// </summary>
        public ICanvas Document
        {
            get { return canvas; }
        }

        /// <summary>
        /// Turns a point in the view's client coordinates into document coordinates.
        /// </summary>
        public PointF ConvertViewToDoc(Point viewPoint)
        {
            return new PointF(viewPoint.X - AutoScrollPosition.X + docOrigin.X, viewPoint.Y - AutoScrollPosition.Y + docOrigin.Y);
        }

        /// <summary>
        /// Turns a document point into the view's client coordinates.
        /// </summary>
        public Point ConvertDocToView(PointF docPoint)
        {
            return new Point((int)Math.Round(docPoint.X - docOrigin.X) + AutoScrollPosition.X, (int)Math.Round(docPoint.Y - docOrigin.Y) + AutoScrollPosition.Y);
        }

        public ICanvasNode CreateNode(CanvasNodeDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }
            if (descriptor is CanvasSubGraphDescriptor)
            {
                return new CanvasSubGraph((CanvasSubGraphDescriptor)descriptor);
            }
            if (descriptor is CanvasActivityDescriptor)
            {
                return new CanvasActivityNode((CanvasActivityDescriptor)descriptor);
            }
            if (descriptor is CanvasReportDescriptor)
            {
                return new CanvasReportNode((CanvasReportDescriptor)descriptor);
            }
            return new CanvasNode(descriptor);
        }

        public ICanvasNode CreateSubGraphNode(CanvasSubGraphDescriptor descriptor)
        {
            return CreateNode(descriptor);
        }

        #endregion

        #region Document

        internal bool IsReadOnly { get; set; }

        internal ICanvasObject[] TopLevelObjects
        {
            get { return objects.ToArray(); }
        }

        internal void AddObject(ICanvasObject canvasObject)
        {
            if (canvasObject == null)
            {
                throw new ArgumentNullException("canvasObject");
            }
            if (ContainsObject(canvasObject))
            {
                return;
            }
            GoObject goObject = canvasObject as GoObject;
            if (goObject != null && goObject.Parent != null)
            {
                goObject.Parent.Remove(goObject);
            }
            if (canvasObject is CanvasNode)
            {
                ((CanvasNode)canvasObject).View = this;
            }
            else if (canvasObject is CanvasSubGraph)
            {
                ((CanvasSubGraph)canvasObject).View = this;
            }
            else if (canvasObject is CanvasLink)
            {
                CanvasLink link = (CanvasLink)canvasObject;
                link.View = this;
                link.Attach();
            }
            else if (canvasObject is CanvasInspectionPoint)
            {
                ((CanvasInspectionPoint)canvasObject).View = this;
            }
            else
            {
                throw new ArgumentException("This kind of object cannot be put on a canvas: " + canvasObject.GetType().FullName);
            }
            objects.Add(canvasObject);
            DocumentChanged();
        }

        internal bool ContainsObject(ICanvasObject canvasObject)
        {
            if (canvasObject == null)
            {
                return false;
            }
            if (objects.Contains(canvasObject))
            {
                return true;
            }
            GoObject goObject = canvasObject as GoObject;
            return goObject != null && goObject.Parent is CanvasSubGraph && ContainsObject((ICanvasObject)goObject.Parent);
        }

        /// <summary>
        /// Takes an object off the canvas: a node with the links on its ports, a subgraph with its
        /// contents. No event is raised.
        /// </summary>
        internal void RemoveObject(ICanvasObject canvasObject)
        {
            if (!ContainsObject(canvasObject))
            {
                return;
            }
            if (canvasObject == editTarget)
            {
                EndEdit(false);
            }
            if (canvasObject is CanvasSubGraph)
            {
                CanvasSubGraph subGraph = (CanvasSubGraph)canvasObject;
                foreach (CanvasLink link in subGraph.ChildLinks)
                {
                    RemoveObject(link);
                }
                foreach (CanvasNode child in subGraph.ChildNodes)
                {
                    RemoveObject(child);
                }
            }
            IPortOwner owner = canvasObject as IPortOwner;
            if (owner != null)
            {
                foreach (CanvasPort port in owner.Ports.All)
                {
                    foreach (CanvasLink link in port.Links.ToArray())
                    {
                        RemoveObject(link);
                    }
                }
            }
            if (canvasObject is CanvasLink)
            {
                ((CanvasLink)canvasObject).Detach();
                ((CanvasLink)canvasObject).View = null;
            }
            else if (canvasObject is CanvasNode)
            {
                ((CanvasNode)canvasObject).View = null;
            }
            else if (canvasObject is CanvasSubGraph)
            {
                ((CanvasSubGraph)canvasObject).View = null;
            }
            else if (canvasObject is CanvasInspectionPoint)
            {
                ((CanvasInspectionPoint)canvasObject).View = null;
            }
            if (!objects.Remove(canvasObject))
            {
                GoObject goObject = canvasObject as GoObject;
                if (goObject != null && goObject.Parent != null)
                {
                    goObject.Parent.Remove(goObject);
                }
            }
            selection.Remove(canvasObject);
            DocumentChanged();
        }

        /// <summary>
        /// Takes an object off the top level when a subgraph takes it in.
        /// </summary>
        internal void DetachTopLevel(ICanvasObject canvasObject)
        {
            if (canvasObject != null && objects.Remove(canvasObject))
            {
                selection.Remove(canvasObject);
            }
        }

        internal void ClearAll()
        {
            EndEdit(false);
            CancelDrag();
            foreach (ICanvasObject canvasObject in objects.ToArray())
            {
                RemoveObject(canvasObject);
            }
            objects.Clear();
            selection.Clear();
            AutoScrollPosition = Point.Empty;
            docOrigin = PointF.Empty;
            DocumentChanged();
        }

        /// <summary>
        /// Creates a link between two ports and puts it on the canvas: inside a subgraph when both
        /// ends are in it (or on its frame), otherwise on the top level.
        /// </summary>
        internal CanvasLink CreateLink(ICanvasPort fromPort, ICanvasPort toPort)
        {
            CanvasSubGraph container = CommonSubGraph(fromPort, toPort);
            if (container != null)
            {
                return (CanvasLink)container.CreateLink(fromPort, toPort);
            }
            CanvasLink link = CanvasLink.Make(fromPort, toPort);
            AddObject(link);
            return link;
        }

        private static CanvasSubGraph CommonSubGraph(ICanvasPort fromPort, ICanvasPort toPort)
        {
            CanvasSubGraph fromInside = InsideOf(fromPort, true);
            CanvasSubGraph toInside = InsideOf(toPort, false);
            return fromInside != null && fromInside == toInside ? fromInside : null;
        }

        /// <summary>
        /// The subgraph a link end lies inside: the subgraph of a child node, or the subgraph itself
        /// for its input port (link leaving) or output port (link arriving).
        /// </summary>
        private static CanvasSubGraph InsideOf(ICanvasPort port, bool linkLeaves)
        {
            CanvasSubGraph frame = port.CanvasNode as CanvasSubGraph;
            if (frame != null)
            {
                return (linkLeaves ? port.IsInputPort : port.IsOutputPort) ? frame : null;
            }
            GoObject node = port.CanvasNode as GoObject;
            return node != null ? node.Parent as CanvasSubGraph : null;
        }

        internal IEnumerable<CanvasLink> AllLinks
        {
            get
            {
                foreach (ICanvasObject canvasObject in objects)
                {
                    if (canvasObject is CanvasLink)
                    {
                        yield return (CanvasLink)canvasObject;
                    }
                    else if (canvasObject is CanvasSubGraph)
                    {
                        foreach (CanvasLink link in ((CanvasSubGraph)canvasObject).ChildLinks)
                        {
                            yield return link;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every node and subgraph, children of subgraphs included.
        /// </summary>
        internal IEnumerable<ICanvasNode> AllNodes
        {
            get
            {
                foreach (ICanvasObject canvasObject in objects)
                {
                    if (canvasObject is CanvasNode)
                    {
                        yield return (CanvasNode)canvasObject;
                    }
                    else if (canvasObject is CanvasSubGraph)
                    {
                        yield return (CanvasSubGraph)canvasObject;
                        foreach (CanvasNode child in ((CanvasSubGraph)canvasObject).ChildNodes)
                        {
                            yield return child;
                        }
                    }
                }
            }
        }

        internal bool HasCycle(ICanvasLink link)
        {
            return algorithms.HasCycle(link, AllLinks);
        }

        /// <summary>
        /// Repaints and resizes the scroll area after a change.
        /// </summary>
        internal void DocumentChanged()
        {
            RectangleF extent = RectangleF.Empty;
            foreach (ICanvasObject canvasObject in objects)
            {
                RectangleF bounds = BoundsOf(canvasObject);
                extent = extent.IsEmpty ? bounds : RectangleF.Union(extent, bounds);
            }
            // The scroll area takes in objects up or left of the origin too. The view keeps showing
            // the same part of the document, so the area takes in what it shows there as well.
            PointF shown = ConvertViewToDoc(Point.Empty);
            PointF origin = new PointF((float)Math.Floor(Math.Min(Math.Min(0, extent.Left), shown.X)),
                                       (float)Math.Floor(Math.Min(Math.Min(0, extent.Top), shown.Y)));
            Size minimum = new Size(ScrollLength(origin.X, extent.Right, shown.X, ClientSize.Width),
                                    ScrollLength(origin.Y, extent.Bottom, shown.Y, ClientSize.Height));
            if (AutoScrollMinSize != minimum)
            {
                AutoScrollMinSize = minimum;
            }
            if (origin != docOrigin)
            {
                docOrigin = origin;
                AutoScrollPosition = new Point((int)(shown.X - origin.X), (int)(shown.Y - origin.Y));
            }
            Invalidate();
        }

        /// <summary>
        /// The length of the scroll area along one axis, from its start to the end of the objects
        /// and a margin; a view scrolled along the axis keeps its place, so then the area reaches
        /// the far side of what it shows too.
        /// </summary>
        private static int ScrollLength(float start, float objectsEnd, float shown, int viewLength)
        {
            float end = Math.Max(0, objectsEnd) + ScrollMargin;
            return (int)((shown > start ? Math.Max(end, shown + viewLength) : end) - start);
        }

        private static RectangleF BoundsOf(ICanvasObject canvasObject)
        {
            if (canvasObject is CanvasNode)
            {
                return ((CanvasNode)canvasObject).Bounds;
            }
            if (canvasObject is CanvasSubGraph)
            {
                return ((CanvasSubGraph)canvasObject).Bounds;
            }
            if (canvasObject is CanvasLink)
            {
                return ((CanvasLink)canvasObject).Bounds;
            }
            if (canvasObject is CanvasInspectionPoint)
            {
                return ((CanvasInspectionPoint)canvasObject).Bounds;
            }
            return new RectangleF(canvasObject.Location, SizeF.Empty);
        }

        #endregion

        #region Selection and scrolling

        internal void SetSelection(ICanvasObject canvasObject, bool addToSelection)
        {
            if (!addToSelection)
            {
                selection.Clear();
            }
            if (canvasObject != null && ContainsObject(canvasObject) && !selection.Contains(canvasObject))
            {
                selection.Add(canvasObject);
            }
            Invalidate();
        }

        internal void ClearSelection()
        {
            selection.Clear();
            Invalidate();
        }

        /// <summary>
        /// Scrolls the object into view and selects it.
        /// </summary>
        internal void MakeVisible(ICanvasObject canvasObject)
        {
            if (!ContainsObject(canvasObject))
            {
                return;
            }
            RectangleF bounds = BoundsOf(canvasObject);
            Point topLeft = ConvertDocToView(bounds.Location);
            Point bottomRight = ConvertDocToView(new PointF(bounds.Right, bounds.Bottom));
            if (!ClientRectangle.Contains(topLeft) || !ClientRectangle.Contains(bottomRight))
            {
                AutoScrollPosition = new Point(Math.Max(0, (int)(bounds.Left - docOrigin.X) - ScrollMargin), Math.Max(0, (int)(bounds.Top - docOrigin.Y) - ScrollMargin));
            }
            SetSelection(canvasObject, false);
        }

        #endregion

        #region Context menu

        /// <summary>
        /// Shows a menu of the actions at a point of the view.
        /// </summary>
        internal void ShowContextMenu(WinForms.ToolStripItem[] items, Point viewPoint)
        {
            if (items == null || items.Length == 0)
            {
                return;
            }
            WinForms.ContextMenuStrip menu = new WinForms.ContextMenuStrip();
            menu.Items.AddRange(items);
            menu.Closed += (sender, e) => BeginInvokeIfCreated(menu.Dispose);
            menu.Show(this, viewPoint);
        }

        private void BeginInvokeIfCreated(Action action)
        {
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        #endregion

        #region Painting

        protected override void OnPaint(WinForms.PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TranslateTransform(AutoScrollPosition.X - docOrigin.X, AutoScrollPosition.Y - docOrigin.Y);
            try
            {
                foreach (CanvasSubGraph subGraph in objects.OfType<CanvasSubGraph>())
                {
                    subGraph.Paint(g, selection.Contains(subGraph));
                }
                foreach (CanvasLink link in AllLinks)
                {
                    if (link != relinkLink || !dragStarted)
                    {
                        link.Paint(g, selection.Contains(link));
                    }
                }
                foreach (ICanvasNode node in AllNodes)
                {
                    CanvasNode canvasNode = node as CanvasNode;
                    if (canvasNode != null)
                    {
                        canvasNode.Paint(g, selection.Contains(canvasNode));
                    }
                }
                foreach (CanvasInspectionPoint point in objects.OfType<CanvasInspectionPoint>())
                {
                    point.Paint(g, selection.Contains(point));
                }
                PaintDragFeedback(g);
            }
            catch (Exception ex)
            {
                log.Error("Painting the canvas failed", ex);
            }
        }

        private void PaintDragFeedback(Graphics g)
        {
            if (!dragStarted)
            {
                return;
            }
            using (Pen pen = new Pen(CanvasStyle.SelectionColor, 1.5f) { DashStyle = DashStyle.Dash })
            {
                switch (dragMode)
                {
                    case DragMode.Band:
                        RectangleF band = Band;
                        using (Brush fill = new SolidBrush(Color.FromArgb(30, CanvasStyle.SelectionColor)))
                        {
                            g.FillRectangle(fill, band);
                        }
                        g.DrawRectangle(pen, band.X, band.Y, band.Width, band.Height);
                        break;
                    case DragMode.Link:
                        PointF start = linkStartPort != null
                                           ? linkStartPort.Location
                                           : new PointF(linkStartNode.Body.Right, dragStart.Y);
                        g.DrawLines(pen, CanvasLink.Route(start, dragCurrent));
                        break;
                    case DragMode.Relink:
                        PointF fixedEnd = relinkToEnd ? relinkLink.FromCanvasPort.Location : relinkLink.ToCanvasPort.Location;
                        g.DrawLines(pen, relinkToEnd ? CanvasLink.Route(fixedEnd, dragCurrent) : CanvasLink.Route(dragCurrent, fixedEnd));
                        break;
                }
            }
        }

        private RectangleF Band
        {
            get
            {
                return RectangleF.FromLTRB(Math.Min(dragStart.X, dragCurrent.X), Math.Min(dragStart.Y, dragCurrent.Y),
                                           Math.Max(dragStart.X, dragCurrent.X), Math.Max(dragStart.Y, dragCurrent.Y));
            }
        }

        protected override void OnScroll(WinForms.ScrollEventArgs se)
        {
            EndEdit(true);
            base.OnScroll(se);
            Invalidate();
        }

        #endregion

        #region Hit testing

        /// <summary>
        /// The object under a document point: inspection points first, then nodes (children of
        /// subgraphs before the subgraphs), then links, then subgraph frames.
        /// </summary>
        private ICanvasObject HitObject(PointF docPoint)
        {
            foreach (CanvasInspectionPoint point in objects.OfType<CanvasInspectionPoint>().Reverse())
            {
                if (point.HitTest(docPoint))
                {
                    return point;
                }
            }
            foreach (CanvasNode node in AllNodes.OfType<CanvasNode>().Reverse())
            {
                if (node.HitTest(docPoint))
                {
                    return node;
                }
            }
            foreach (CanvasLink link in AllLinks.Reverse())
            {
                if (link.HitTest(docPoint, LinkTolerance))
                {
                    return link;
                }
            }
            foreach (CanvasSubGraph subGraph in objects.OfType<CanvasSubGraph>().Reverse())
            {
                if (subGraph.HitTest(docPoint))
                {
                    return subGraph;
                }
            }
            return null;
        }

        private CanvasPort HitPort(PointF docPoint)
        {
            foreach (ICanvasNode node in AllNodes.Reverse())
            {
                CanvasPort port = ((IPortOwner)node).Ports.FindPort(docPoint);
                if (port != null)
                {
                    return port;
                }
            }
            return null;
        }

        private static RectangleF LabelBoundsOf(ICanvasObject canvasObject)
        {
            if (canvasObject is CanvasNode)
            {
                return ((CanvasNode)canvasObject).LabelBounds;
            }
            if (canvasObject is CanvasSubGraph)
            {
                return ((CanvasSubGraph)canvasObject).LabelBounds;
            }
            if (canvasObject is CanvasInspectionPoint)
            {
                return ((CanvasInspectionPoint)canvasObject).LabelBounds;
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// True when a link drawn from the port would leave it: output ports, and the input ports
        /// of a subgraph (towards its children).
        /// </summary>
        private static bool CanStartLink(CanvasPort port)
        {
            return port.IsOutputPort || (port.IsInputPort && port.CanvasNode is CanvasSubGraph);
        }

        /// <summary>
        /// True when a link may end at the port: a free input port, or a free output port of a
        /// subgraph (from its children).
        /// </summary>
        private static bool CanEndLink(CanvasPort port)
        {
            return port.Links.Count == 0 && (port.IsInputPort || (port.IsOutputPort && port.CanvasNode is CanvasSubGraph));
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(WinForms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            EndEdit(true);
            if (e.Button != WinForms.MouseButtons.Left || e.Clicks > 1)
            {
                return;
            }
            PointF doc = ConvertViewToDoc(e.Location);
            dragStart = dragCurrent = doc;
            dragStarted = false;
            renameCandidate = null;
            bool control = (ModifierKeys & WinForms.Keys.Control) != 0;

            if (!IsReadOnly && StartEditingDrag(doc))
            {
                return;
            }

            ICanvasObject hit = HitObject(doc);
            if (hit == null)
            {
                if (!control)
                {
                    ClearSelection();
                }
                dragMode = DragMode.Band;
                return;
            }
            bool wasSelected = selection.Contains(hit);
            if (control)
            {
                if (wasSelected)
                {
                    selection.Remove(hit);
                }
                else
                {
                    selection.Add(hit);
                }
            }
            else if (!wasSelected)
            {
                selection.Clear();
                selection.Add(hit);
            }
            Invalidate();
            if (!wasSelected && selection.Contains(hit))
            {
                Fire(new ObjectSelectedEvent(ID, hit));
            }
            if (!control && wasSelected && !IsReadOnly && LabelBoundsOf(hit).Contains(doc))
            {
                renameCandidate = hit;
            }
            if (!IsReadOnly && selection.Contains(hit) && !(hit is CanvasLink))
            {
                dragMode = DragMode.Move;
                moveOrigins.Clear();
                foreach (ICanvasObject selected in selection)
                {
                    if (selected is CanvasLink)
                    {
                        continue;
                    }
                    GoObject goObject = selected as GoObject;
                    if (goObject != null && goObject.Parent != null && selection.Contains(goObject.Parent as ICanvasObject))
                    {
                        // Moves with its subgraph.
                        continue;
                    }
                    moveOrigins[selected] = selected.Location;
                }
            }
        }

        /// <summary>
        /// Starts a relink, resize or link drag when the press is on a handle or port.
        /// </summary>
        private bool StartEditingDrag(PointF doc)
        {
            if (selection.Count == 1 && selection[0] is CanvasLink)
            {
                CanvasLink link = (CanvasLink)selection[0];
                PointF[] path = link.GetPath();
                if (path.Length > 1)
                {
                    if (CanvasLink.Distance(doc, path[path.Length - 1]) <= HandleTolerance)
                    {
                        relinkLink = link;
                        relinkToEnd = true;
                        dragMode = DragMode.Relink;
                        return true;
                    }
                    if (CanvasLink.Distance(doc, path[0]) <= HandleTolerance)
                    {
                        relinkLink = link;
                        relinkToEnd = false;
                        dragMode = DragMode.Relink;
                        return true;
                    }
                }
            }
            foreach (CanvasSubGraph subGraph in selection.OfType<CanvasSubGraph>())
            {
                if (subGraph.ResizeHandle.Contains(doc))
                {
                    resizeSubGraph = subGraph;
                    dragMode = DragMode.Resize;
                    return true;
                }
            }
            CanvasPort port = HitPort(doc);
            if (port != null && CanStartLink(port))
            {
                linkStartPort = port;
                linkStartNode = null;
                dragMode = DragMode.Link;
                return true;
            }
            CanvasNode node = HitObject(doc) as CanvasNode;
            if (node != null && node.AllowDynamicOutputPorts && node.Body.Contains(doc) && doc.X >= node.Body.Right - DynamicPortZone)
            {
                linkStartPort = null;
                linkStartNode = node;
                dragMode = DragMode.Link;
                return true;
            }
            return false;
        }

        protected override void OnMouseMove(WinForms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            PointF doc = ConvertViewToDoc(e.Location);
            if (dragMode == DragMode.None)
            {
                UpdateToolTip(doc);
                return;
            }
            dragCurrent = doc;
            if (!dragStarted)
            {
                if (CanvasLink.Distance(dragStart, doc) < DragThreshold)
                {
                    return;
                }
                dragStarted = true;
                renameCandidate = null;
            }
            switch (dragMode)
            {
                case DragMode.Move:
                    float dx = doc.X - dragStart.X, dy = doc.Y - dragStart.Y;
                    foreach (KeyValuePair<ICanvasObject, PointF> origin in moveOrigins)
                    {
                        origin.Key.Location = new PointF(origin.Value.X + dx, origin.Value.Y + dy);
                    }
                    FollowLinks();
                    break;
                case DragMode.Resize:
                    resizeSubGraph.Size = new SizeF(doc.X - resizeSubGraph.Location.X, doc.Y - resizeSubGraph.Location.Y);
                    FollowLinks();
                    break;
            }
            Invalidate();
        }

        protected override void OnMouseUp(WinForms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            PointF doc = ConvertViewToDoc(e.Location);
            if (e.Button == WinForms.MouseButtons.Right)
            {
                ContextClick(doc, e.Location);
                return;
            }
            if (e.Button != WinForms.MouseButtons.Left)
            {
                return;
            }
            DragMode mode = dragMode;
            bool started = dragStarted;
            try
            {
                if (!started)
                {
                    if (mode == DragMode.Move && renameCandidate != null)
                    {
                        pendingEdit = renameCandidate;
                        editDelay.Start();
                    }
                    return;
                }
                switch (mode)
                {
                    case DragMode.Move:
                        FinishMove();
                        break;
                    case DragMode.Link:
                        FinishLink(doc);
                        break;
                    case DragMode.Relink:
                        FinishRelink(doc);
                        break;
                    case DragMode.Resize:
                        Fire(new ObjectResizedEvent(ID, resizeSubGraph));
                        break;
                    case DragMode.Band:
                        SelectInBand(Band);
                        break;
                }
            }
            finally
            {
                CancelDrag();
                DocumentChanged();
            }
        }

        protected override void OnMouseDoubleClick(WinForms.MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button != WinForms.MouseButtons.Left)
            {
                return;
            }
            CancelDrag();
            editDelay.Stop();
            pendingEdit = null;
            ICanvasObject hit = HitObject(ConvertViewToDoc(e.Location));
            if (hit != null)
            {
                SetSelection(hit, false);
                Fire(new ObjectDoubleClickedEvent(ID, hit));
            }
        }

        private void ContextClick(PointF doc, Point viewPoint)
        {
            CancelDrag();
            ICanvasObject hit = HitObject(doc);
            if (hit != null)
            {
                if (!selection.Contains(hit))
                {
                    SetSelection(hit, false);
                }
                Fire(new ObjectContextClickedEvent(ID, hit, selection.ToArray(), doc, viewPoint));
            }
            else
            {
                Fire(new CanvasContextClickedEvent(ID, doc, viewPoint));
            }
        }

        private void CancelDrag()
        {
            dragMode = DragMode.None;
            dragStarted = false;
            moveOrigins.Clear();
            linkStartPort = null;
            linkStartNode = null;
            relinkLink = null;
            resizeSubGraph = null;
        }

        private void UpdateToolTip(PointF doc)
        {
            string text = string.Empty;
            CanvasPort port = HitPort(doc);
            if (port != null)
            {
                text = port.Name ?? string.Empty;
            }
            else
            {
                CanvasActivityLink link = AllLinks.OfType<CanvasActivityLink>().FirstOrDefault(l => l.HitTest(doc, LinkTolerance));
                if (link != null)
                {
                    text = link.ToolTip ?? string.Empty;
                }
            }
            if (text != toolTipText)
            {
                toolTipText = text;
                toolTip.SetToolTip(this, text);
            }
        }

        /// <summary>
        /// Puts the inspection points back on links whose ends have moved.
        /// </summary>
        private void FollowLinks()
        {
            foreach (CanvasInspectionPoint point in objects.OfType<CanvasInspectionPoint>())
            {
                if (!moveOrigins.ContainsKey(point))
                {
                    point.UpdatePosition();
                }
            }
        }

        #endregion

        #region Finishing drags

        private void FinishMove()
        {
            List<ICanvasObject> moved = new List<ICanvasObject>();
            foreach (KeyValuePair<ICanvasObject, PointF> origin in moveOrigins.ToArray())
            {
                ICanvasObject canvasObject = origin.Key;
                PointF newLocation = canvasObject.Location;
                if (newLocation == origin.Value)
                {
                    continue;
                }
                ObjectMoveEvent moveEvent = new ObjectMoveEvent(ID, canvasObject, origin.Value, newLocation);
                Fire(moveEvent);
                if (moveEvent.Cancel)
                {
                    canvasObject.Location = origin.Value;
                    continue;
                }
                if (moveEvent.NewLocation != newLocation)
                {
                    canvasObject.Location = moveEvent.NewLocation;
                }
                moved.Add(canvasObject);
            }
            foreach (CanvasNode node in moved.OfType<CanvasNode>())
            {
                Reparent(node);
            }
            FollowLinks();
            foreach (ICanvasObject canvasObject in moved)
            {
                Fire(new ObjectMovedEvent(ID, canvasObject));
            }
        }

        /// <summary>
        /// Moves a node into the subgraph it was dropped on, or out of the subgraph it was dragged
        /// out of, raising an <see cref="ObjectReparentEvent"/> before and after each change.
        /// </summary>
        private void Reparent(CanvasNode node)
        {
            RectangleF body = node.Body;
            PointF centre = new PointF(body.Left + body.Width / 2, body.Top + body.Height / 2);
            CanvasSubGraph current = node.Parent as CanvasSubGraph;
            CanvasSubGraph target = objects.OfType<CanvasSubGraph>().LastOrDefault(s => s != current && s.Body.Contains(centre));
            if (target == null && current != null && current.BodyWithout(node).Contains(centre))
            {
                return;
            }
            if (current != null)
            {
                Fire(new ObjectReparentEvent(ID, node, current, true, true));
                current.Remove(node);
                objects.Add(node);
                node.View = this;
                foreach (CanvasLink link in LinksOf(node))
                {
                    if (link.Parent == current)
                    {
                        current.Remove(link);
                        objects.Add(link);
                        link.View = this;
                    }
                }
                Fire(new ObjectReparentEvent(ID, node, current, true, false));
            }
            if (target != null)
            {
                Fire(new ObjectReparentEvent(ID, node, target, false, true));
                target.Add(node);
                foreach (CanvasLink link in LinksOf(node))
                {
                    if (link.Parent == null && CommonSubGraph(link.FromCanvasPort, link.ToCanvasPort) == target)
                    {
                        target.Add(link);
                    }
                }
                Fire(new ObjectReparentEvent(ID, node, target, false, false));
            }
        }

        private static IEnumerable<CanvasLink> LinksOf(CanvasNode node)
        {
            return node.Ports.All.SelectMany(p => p.Links).Distinct().ToList();
        }

        private void FinishLink(PointF doc)
        {
            ICanvasNode startNode = linkStartPort != null ? linkStartPort.CanvasNode : linkStartNode;
            CanvasPort targetPort = HitPort(doc);
            CanvasNode targetNode = null;
            if (targetPort == null || !CanEndLink(targetPort) || targetPort.CanvasNode == startNode)
            {
                targetPort = null;
                targetNode = HitObject(doc) as CanvasNode;
                if (targetNode == null || !targetNode.AllowDynamicInputPorts || targetNode == startNode)
                {
                    return;
                }
            }
            CanvasPort fromPort = linkStartPort;
            if (fromPort == null)
            {
                fromPort = new CanvasPort(false);
                linkStartNode.AddRightPort(fromPort);
                FirePortCreated(linkStartNode, fromPort);
            }
            if (targetPort == null)
            {
                targetPort = new CanvasPort(true);
                targetNode.AddLeftPort(targetPort);
                FirePortCreated(targetNode, targetPort);
            }
            CanvasLink link = CreateLink(fromPort, targetPort);
            SetSelection(link, false);
            Fire(new LinkCreatedEvent(ID, link));
        }

        private void FinishRelink(PointF doc)
        {
            CanvasLink link = relinkLink;
            ICanvasPort originalFrom = link.FromCanvasPort, originalTo = link.ToCanvasPort;
            ICanvasPort oldPort = relinkToEnd ? originalTo : originalFrom;
            ICanvasNode fixedNode = (relinkToEnd ? originalFrom : originalTo).CanvasNode;
            CanvasPort newPort = HitPort(doc);
            bool suitable = newPort != null && newPort != oldPort && newPort.CanvasNode != fixedNode &&
                            (relinkToEnd ? CanEndLink(newPort) : CanStartLink(newPort));
            if (!suitable)
            {
                newPort = null;
                CanvasNode node = HitObject(doc) as CanvasNode;
                if (node == null || node == fixedNode || node == oldPort.CanvasNode ||
                    !(relinkToEnd ? node.AllowDynamicInputPorts : node.AllowDynamicOutputPorts))
                {
                    return;
                }
                newPort = new CanvasPort(relinkToEnd);
                if (relinkToEnd)
                {
                    node.AddLeftPort(newPort);
                }
                else
                {
                    node.AddRightPort(newPort);
                }
                FirePortCreated(node, newPort);
            }
            if (relinkToEnd)
            {
                link.ToCanvasPort = newPort;
            }
            else
            {
                link.FromCanvasPort = newPort;
            }
            foreach (CanvasInspectionPoint point in objects.OfType<CanvasInspectionPoint>())
            {
                if (point.IsSameChannel(link))
                {
                    point.UpdatePosition();
                }
            }
            Fire(new LinkRemovedEvent(ID, link, oldPort));
            Fire(new LinkRelinkedEvent(ID, link, originalFrom, originalTo, relinkToEnd));
        }

        private void SelectInBand(RectangleF band)
        {
            foreach (ICanvasObject canvasObject in objects)
            {
                RectangleF bounds = canvasObject is CanvasLink ? ((CanvasLink)canvasObject).GetPath().Aggregate(RectangleF.Empty, (r, p) => r.IsEmpty ? new RectangleF(p, new SizeF(1, 1)) : RectangleF.Union(r, new RectangleF(p, new SizeF(1, 1)))) : BoundsOf(canvasObject);
                bool hit = canvasObject is CanvasLink ? band.Contains(bounds) : band.IntersectsWith(bounds);
                if (hit && !selection.Contains(canvasObject))
                {
                    selection.Add(canvasObject);
                }
            }
            Invalidate();
        }

        #endregion

        #region Keyboard and deleting

        protected override bool IsInputKey(WinForms.Keys keyData)
        {
            return keyData == WinForms.Keys.Delete || keyData == WinForms.Keys.F2 || keyData == WinForms.Keys.Escape || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(WinForms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case WinForms.Keys.Delete:
                    DeleteSelection();
                    e.Handled = true;
                    break;
                case WinForms.Keys.F2:
                    if (selection.Count == 1)
                    {
                        BeginEdit(selection[0]);
                    }
                    e.Handled = true;
                    break;
                case WinForms.Keys.Escape:
                    CancelDrag();
                    Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Deletes the selected objects: an <see cref="ObjectDeletingEvent"/> may cancel or narrow
        /// the deletion; each object then leaves the canvas with an <see cref="ObjectDeletedEvent"/>,
        /// the links on a deleted node first.
        /// </summary>
        internal void DeleteSelection()
        {
            if (IsReadOnly || selection.Count == 0)
            {
                return;
            }
            ObjectDeletingEvent deletingEvent = new ObjectDeletingEvent(ID, selection.ToArray());
            Fire(deletingEvent);
            if (deletingEvent.Cancel || deletingEvent.CanvasObjects == null)
            {
                return;
            }
            foreach (ICanvasObject canvasObject in deletingEvent.CanvasObjects)
            {
                DeleteObject(canvasObject);
            }
        }

        /// <summary>
        /// Takes the object (and the links on it first) off the canvas, each with an
        /// <see cref="ObjectDeletedEvent"/>; an object no longer on the canvas is left alone.
        /// </summary>
        internal void DeleteObject(ICanvasObject canvasObject)
        {
            if (!ContainsObject(canvasObject))
            {
                return;
            }
            IPortOwner owner = canvasObject as IPortOwner;
            if (owner != null)
            {
                foreach (CanvasLink link in owner.Ports.All.SelectMany(p => p.Links).Distinct().ToList())
                {
                    if (ContainsObject(link))
                    {
                        RemoveObject(link);
                        Fire(new ObjectDeletedEvent(ID, link));
                    }
                }
            }
            if (ContainsObject(canvasObject))
            {
                RemoveObject(canvasObject);
                Fire(new ObjectDeletedEvent(ID, canvasObject));
            }
        }

        #endregion

        #region Renaming

        /// <summary>
        /// Opens an edit box over the label of a node, subgraph or inspection point.
        /// </summary>
        private void BeginEdit(ICanvasObject canvasObject)
        {
            if (IsReadOnly || !(canvasObject is CanvasNode || canvasObject is CanvasSubGraph || canvasObject is CanvasInspectionPoint))
            {
                return;
            }
            EndEdit(true);
            RectangleF label = LabelBoundsOf(canvasObject);
            Point topLeft = ConvertDocToView(label.Location);
            editTarget = canvasObject;
            editBox = new WinForms.TextBox
            {
                Text = TextOf(canvasObject),
                Location = new Point(topLeft.X - 4, topLeft.Y - 2),
                Width = (int)Math.Max(80, label.Width + 8),
                BorderStyle = WinForms.BorderStyle.FixedSingle
            };
            editBox.KeyDown += OnEditBoxKeyDown;
            editBox.LostFocus += OnEditBoxLostFocus;
            Controls.Add(editBox);
            editBox.Focus();
            editBox.SelectAll();
        }

        private void OnEditDelayTick(object sender, EventArgs e)
        {
            editDelay.Stop();
            ICanvasObject target = pendingEdit;
            pendingEdit = null;
            if (target != null && selection.Count == 1 && selection[0] == target)
            {
                BeginEdit(target);
            }
        }

        private void OnEditBoxKeyDown(object sender, WinForms.KeyEventArgs e)
        {
            if (e.KeyCode == WinForms.Keys.Enter)
            {
                e.SuppressKeyPress = true;
                EndEdit(true);
                Focus();
            }
            else if (e.KeyCode == WinForms.Keys.Escape)
            {
                e.SuppressKeyPress = true;
                EndEdit(false);
                Focus();
            }
        }

        private void OnEditBoxLostFocus(object sender, EventArgs e)
        {
            EndEdit(true);
        }

        /// <summary>
        /// Closes the edit box; when committing a changed name, raises the rename event and keeps
        /// the name unless a handler cancels.
        /// </summary>
        private void EndEdit(bool commit)
        {
            WinForms.TextBox box = editBox;
            ICanvasObject target = editTarget;
            if (box == null)
            {
                return;
            }
            editBox = null;
            editTarget = null;
            box.KeyDown -= OnEditBoxKeyDown;
            box.LostFocus -= OnEditBoxLostFocus;
            string newName = box.Text;
            Controls.Remove(box);
            box.Dispose();
            if (!commit || target == null || newName == TextOf(target) || !ContainsObject(target))
            {
                return;
            }
            if (target is CanvasInspectionPoint)
            {
                ((CanvasInspectionPoint)target).Rename(ID, newName, canvas.EventMediator);
                return;
            }
            ObjectRenamedEvent renamedEvent = new ObjectRenamedEvent(ID, target, TextOf(target), newName);
            Fire(renamedEvent);
            if (!renamedEvent.Cancel)
            {
                if (target is CanvasNode)
                {
                    ((CanvasNode)target).Text = newName;
                }
                else if (target is CanvasSubGraph)
                {
                    ((CanvasSubGraph)target).Text = newName;
                }
            }
        }

        private static string TextOf(ICanvasObject canvasObject)
        {
            if (canvasObject is CanvasNode)
            {
                return ((CanvasNode)canvasObject).Text;
            }
            if (canvasObject is CanvasSubGraph)
            {
                return ((CanvasSubGraph)canvasObject).Text;
            }
            if (canvasObject is CanvasInspectionPoint)
            {
                return ((CanvasInspectionPoint)canvasObject).Text;
            }
            return string.Empty;
        }

        #endregion

        #region Drag and drop from outside

        protected override void OnDragEnter(WinForms.DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            drgevent.Effect = DropEffect(drgevent);
        }

        protected override void OnDragOver(WinForms.DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            drgevent.Effect = DropEffect(drgevent);
        }

        protected override void OnDragDrop(WinForms.DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            IDropStrategy strategy = FindDropStrategy(drgevent);
            if (strategy == null)
            {
                return;
            }
            ICanvasObject[] dropped = null;
            try
            {
                dropped = strategy.Drop(this, drgevent);
            }
            catch (Exception ex)
            {
                log.Error("Dropping on the canvas failed", ex);
            }
            if (dropped != null && dropped.Length > 0)
            {
                selection.Clear();
                selection.AddRange(dropped.Where(ContainsObject));
                Fire(new ObjectDroppedEvent(ID, dropped));
                Focus();
            }
            DocumentChanged();
        }

        private WinForms.DragDropEffects DropEffect(WinForms.DragEventArgs drgevent)
        {
            if (FindDropStrategy(drgevent) == null)
            {
                return WinForms.DragDropEffects.None;
            }
            return (drgevent.AllowedEffect & WinForms.DragDropEffects.Copy) != 0
                       ? WinForms.DragDropEffects.Copy
                       : drgevent.AllowedEffect & (WinForms.DragDropEffects.Move | WinForms.DragDropEffects.Link);
        }

        private IDropStrategy FindDropStrategy(WinForms.DragEventArgs drgevent)
        {
            if (IsReadOnly || canvas.DropStrategies == null)
            {
                return null;
            }
            return canvas.DropStrategies.FirstOrDefault(s => s != null && s.CanDrop(this, drgevent));
        }

        #endregion

        #region Events

        private void FirePortCreated(ICanvasNode node, CanvasPort port)
        {
            IEventMediator mediator = canvas.EventMediator;
            if (mediator == null && node is CanvasNode)
            {
                mediator = ((CanvasNode)node).EventMediator;
            }
            Fire(mediator, new PortCreatedEvent(ID, port));
        }

        internal void Fire(IApplicationEvent applicationEvent)
        {
            Fire(canvas.EventMediator, applicationEvent);
        }

        private static void Fire(IEventMediator mediator, IApplicationEvent applicationEvent)
        {
            if (mediator == null)
            {
                log.Debug("No event mediator; not raised: " + applicationEvent.GetType().Name);
                return;
            }
            try
            {
                mediator.FireEvent(applicationEvent);
            }
            catch (Exception ex)
            {
                log.Error("Handling " + applicationEvent.GetType().Name + " failed", ex);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EndEdit(false);
                editDelay.Dispose();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
