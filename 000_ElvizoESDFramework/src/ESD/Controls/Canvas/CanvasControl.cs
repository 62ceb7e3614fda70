using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;
using Elvizo.ESDCommonUI;
using log4net;
using WinForms = System.Windows.Forms;

namespace Elvizo.ESD.Controls.Canvas
{
    /// <summary>
    /// The diagram canvas of a flow editor. It shows a <see cref="DiagramView"/> and is the
    /// document of canvas objects the editors build and change. What the user does on it is
    /// reported through <see cref="EventMediator"/> as canvas events tagged with <see cref="ID"/>;
    /// it takes objects off when a <see cref="DeleteObjectEvent"/> names them.
    /// </summary>
    public class CanvasControl : WinForms.UserControl, ICanvas, ICanvasFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CanvasControl));

        private readonly string id = Guid.NewGuid().ToString();
        private readonly DiagramView view;
        private readonly EventHelper eventHelper;

        public CanvasControl()
        {
            view = new DiagramView(this) { Dock = WinForms.DockStyle.Fill };
            Controls.Add(view);
            eventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(DeleteObjectEvent), OnDeleteObject)
            });
        }

        #region Properties

        /// <summary>
        /// Unique ID of this canvas; every event it raises carries it.
        /// </summary>
        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// The mediator the canvas raises its events through and listens on for
        /// <see cref="DeleteObjectEvent"/>.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        /// <summary>
        /// The strategies that turn data dragged onto the canvas into canvas objects, tried in
        /// order.
        /// </summary>
        public IDropStrategy[] DropStrategies { get; set; }

        /// <summary>
        /// When true the user can look, select, open menus and double-click, but not change the
        /// diagram.
        /// </summary>
        public bool IsReadOnly
        {
            get { return view.IsReadOnly; }
            set { view.IsReadOnly = value; }
        }

        /// <summary>
        /// The document point of the last context click, as recorded by its handler.
        /// </summary>
        public Point PointClicked { get; set; }

        /// <summary>
        /// The objects on the top level of the canvas.
        /// </summary>
        public ICanvasObject[] CanvasObjects
        {
            get { return view.TopLevelObjects; }
        }

        #endregion

        #region Document

        /// <summary>
        /// Puts an object (node, subgraph, link or inspection point) on the canvas.
        /// </summary>
        public void Add(ICanvasObject canvasObject)
        {
            view.AddObject(canvasObject);
        }

        /// <summary>
        /// True when the object is on the canvas, on the top level or inside a subgraph.
        /// </summary>
        public bool Contains(ICanvasObject canvasObject)
        {
            return view.ContainsObject(canvasObject);
        }

        /// <summary>
        /// Takes an object off the canvas (a node with its links, a subgraph with its contents).
        /// No event is raised.
        /// </summary>
        public void Delete(ICanvasObject canvasObject)
        {
            view.RemoveObject(canvasObject);
        }

        /// <summary>
        /// Takes every object off the canvas.
        /// </summary>
        public void Clear()
        {
            view.ClearAll();
        }

        /// <summary>
        /// Creates a link between two ports and puts it on the canvas (inside the subgraph that
        /// holds both ends, if any). No event is raised.
        /// </summary>
        public ICanvasLink CreateLink(ICanvasPort fromPort, ICanvasPort toPort)
        {
            return view.CreateLink(fromPort, toPort);
        }

        /// <summary>
        /// True when the link closes a loop in the diagram.
        /// </summary>
        public bool HasCycle(ICanvasLink link)
        {
            return view.HasCycle(link);
        }

        public ICanvasNode CreateNode(CanvasNodeDescriptor descriptor)
        {
            return view.CreateNode(descriptor);
        }

        public ICanvasNode CreateSubGraphNode(CanvasSubGraphDescriptor descriptor)
        {
            return view.CreateSubGraphNode(descriptor);
        }

        #endregion

        #region Selection

        /// <summary>
        /// Selects an object, adding it to the selection or replacing it.
        /// </summary>
        public void SetSelection(ICanvasObject canvasObject, bool addToSelection)
        {
            view.SetSelection(canvasObject, addToSelection);
        }

        public void ClearSelection()
        {
            view.ClearSelection();
        }

        /// <summary>
        /// Scrolls the object into view and selects it.
        /// </summary>
        public void MakeVisible(ICanvasObject canvasObject)
        {
            view.MakeVisible(canvasObject);
        }

        /// <summary>
        /// Selects every node with the label and scrolls to the first.
        /// </summary>
        public void SelectNode(string label)
        {
            List<ICanvasNode> nodes = view.AllNodes.Where(n => LabelOf(n) == label).ToList();
            if (nodes.Count == 0)
            {
                return;
            }
            view.MakeVisible(nodes[0]);
            foreach (ICanvasNode node in nodes.Skip(1))
            {
                view.SetSelection(node, true);
            }
        }

        /// <summary>
        /// Selects only the first node with the name and scrolls to it.
        /// </summary>
        public void SelectSingleNode(string name)
        {
            ICanvasNode node = view.AllNodes.FirstOrDefault(n => LabelOf(n) == name);
            if (node != null)
            {
                view.MakeVisible(node);
            }
        }

        /// <summary>
        /// Selects only the link with the ID and scrolls to it.
        /// </summary>
        public void SelectLink(string linkID)
        {
            CanvasLink link = view.AllLinks.FirstOrDefault(l => l.ID == linkID);
            if (link != null)
            {
                view.MakeVisible(link);
            }
        }

        private static string LabelOf(ICanvasNode node)
        {
            if (node is CanvasNode)
            {
                return ((CanvasNode)node).Text;
            }
            if (node is CanvasSubGraph)
            {
                return ((CanvasSubGraph)node).Text;
            }
            return null;
        }

        #endregion

        #region Context menu

        /// <summary>
        /// Shows the actions as a context menu at a point of the canvas's view (as given in the
        /// context-click events).
        /// </summary>
        public void ShowContextMenu(ActionItem[] actions, Point viewPoint)
        {
            if (actions == null || actions.Length == 0)
            {
                return;
            }
            List<WinForms.ToolStripItem> items = new List<WinForms.ToolStripItem>();
            foreach (ActionItem action in actions.Where(a => a != null))
            {
                if (action.SeparatorShown && items.Count > 0)
                {
                    items.Add(new WinForms.ToolStripSeparator());
                }
                items.Add(CreateMenuItem(action));
            }
            view.ShowContextMenu(items.ToArray(), viewPoint);
        }

        private static WinForms.ToolStripItem CreateMenuItem(ActionItem action)
        {
            WinForms.ToolStripMenuItem item = new WinForms.ToolStripMenuItem(action.Label);
            if (action.Painter != null)
            {
                item.Image = action.Painter.Image;
            }
            if (action.ActionItems != null)
            {
                foreach (ActionItem child in action.ActionItems)
                {
                    if (child != null)
                    {
                        item.DropDownItems.Add(CreateMenuItem(child));
                    }
                }
            }
            ActionHandler handler = action.ActionDelegate;
            if (handler != null)
            {
                item.Click += (sender, e) => Invoke(handler, action);
            }
            return item;
        }

        private static void Invoke(ActionHandler handler, ActionItem action)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                log.Error("Menu action " + action.Label + " failed", ex);
            }
        }

        #endregion

        private void OnDeleteObject(IApplicationEvent applicationEvent)
        {
            DeleteObjectEvent deleteEvent = applicationEvent as DeleteObjectEvent;
            if (deleteEvent != null && view.ContainsObject(deleteEvent.CanvasObject))
            {
                // As a delete by key, the object leaves with an ObjectDeletedEvent, so a delete
                // from a menu reaches the same operators.
                view.DeleteObject(deleteEvent.CanvasObject);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                eventHelper.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
