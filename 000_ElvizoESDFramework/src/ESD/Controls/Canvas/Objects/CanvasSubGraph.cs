using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;
using Elvizo.ESD.Managers.Painters;
using Northwoods.Go;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A container node (an iterator stage): a framed area holding child nodes and the links
    /// between them, with its own ports on the frame's left and right edges. The frame grows to
    /// hold its children; moving it moves them along.
    /// </summary>
    public class CanvasSubGraph : GoGroup, ICanvasNode, IPortOwner
    {
        /// <summary>
        /// Height of the title band.
        /// </summary>
        internal const float HeaderHeight = 20f;

        /// <summary>
        /// Space kept between the frame and its children.
        /// </summary>
        internal const float Padding = 16f;

        private static readonly SizeF MinimumSize = new SizeF(180, 110);

        private readonly string id = Guid.NewGuid().ToString();
        private readonly PortList ports;
        private string text = string.Empty;
        private PointF location;
        private SizeF size = MinimumSize;
        private DiagramView view;

        /// <summary>
        /// Creates a subgraph with the ports of the descriptor.
        /// </summary>
        public CanvasSubGraph(CanvasSubGraphDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }
            ports = new PortList(this);
            text = descriptor.Name ?? string.Empty;
            ports.Add(descriptor.InputPortSpecifications, true);
            ports.Add(descriptor.OutputPortSpecifications, false);
        }

        #region Properties

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// The top-left corner of the frame. Setting it moves the children by the same amount.
        /// </summary>
        public override PointF Location
        {
            get { return location; }
            set
            {
                float dx = value.X - location.X, dy = value.Y - location.Y;
                location = value;
                foreach (CanvasNode child in ChildNodes)
                {
                    child.Location = new PointF(child.Location.X + dx, child.Location.Y + dy);
                }
                Changed();
            }
        }

        /// <summary>
        /// The title shown in the frame's top band.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                Changed();
            }
        }

        /// <summary>
        /// The painter whose image is shown in the title band.
        /// </summary>
        public IPainter Painter { get; set; }

        /// <summary>
        /// The mediator the subgraph raises its own events through.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        public ICanvasPort[] InputCanvasPorts
        {
            get { return ports.Inputs.ToArray(); }
        }

        public ICanvasPort[] OutputCanvasPorts
        {
            get { return ports.Outputs.ToArray(); }
        }

        #endregion

        #region Children

        /// <summary>
        /// Puts a node into the subgraph, taking it off the canvas's top level. A node outside the
        /// frame's inner area is moved into it.
        /// </summary>
        public void AddNode(CanvasNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            RectangleF inner = InnerArea;
            if (!inner.Contains(node.Location))
            {
                int count = ChildNodes.Count;
                node.Location = new PointF(inner.Left + 3 * Padding + count * Padding, inner.Top + count * Padding);
            }
            Add(node);
        }

        /// <summary>
        /// Creates a link between two ports inside the subgraph.
        /// </summary>
        public ICanvasLink CreateLink(ICanvasPort fromPort, ICanvasPort toPort)
        {
            CanvasLink link = CanvasLink.Make(fromPort, toPort);
            Add(link);
            return link;
        }

        /// <summary>
        /// Adds a child node or link; it leaves the canvas's top level and the group it was in.
        /// </summary>
        public override void Add(GoObject child)
        {
            DiagramView holder = child is CanvasNode ? ((CanvasNode)child).View : (child is CanvasLink ? ((CanvasLink)child).View : null);
            if (holder != null)
            {
                holder.DetachTopLevel(child as ICanvasObject);
            }
            base.Add(child);
            if (child is CanvasLink)
            {
                ((CanvasLink)child).Attach();
            }
            SetChildView(child, view);
            Changed();
        }

        public override void Remove(GoObject child)
        {
            base.Remove(child);
            Changed();
        }

        public void RemoveInputPort(ICanvasPort port)
        {
            ports.Remove(port, true);
        }

        public void RemoveOutputPort(ICanvasPort port)
        {
            ports.Remove(port, false);
        }

        public void RemoveUnconnectedPorts()
        {
            ports.RemoveUnconnected();
        }

        #endregion

        public override string ToString()
        {
            return text;
        }

        #region Internal

        internal DiagramView View
        {
            get { return view; }
            set
            {
                view = value;
                foreach (GoObject child in this)
                {
                    SetChildView(child, value);
                }
            }
        }

        DiagramView IPortOwner.View
        {
            get { return view; }
        }

        PortList IPortOwner.Ports
        {
            get { return ports; }
        }

        internal List<CanvasNode> ChildNodes
        {
            get
            {
                List<CanvasNode> nodes = new List<CanvasNode>();
                foreach (GoObject child in this)
                {
                    if (child is CanvasNode)
                    {
                        nodes.Add((CanvasNode)child);
                    }
                }
                return nodes;
            }
        }

        internal List<CanvasLink> ChildLinks
        {
            get
            {
                List<CanvasLink> links = new List<CanvasLink>();
                foreach (GoObject child in this)
                {
                    if (child is CanvasLink)
                    {
                        links.Add((CanvasLink)child);
                    }
                }
                return links;
            }
        }

        /// <summary>
        /// The size the user last gave the frame; it still grows around its children.
        /// </summary>
        internal SizeF Size
        {
            get { return size; }
            set
            {
                size = new SizeF(Math.Max(MinimumSize.Width, value.Width), Math.Max(MinimumSize.Height, value.Height));
                Changed();
            }
        }

        /// <summary>
        /// The frame.
        /// </summary>
        internal RectangleF Body
        {
            get { return BodyWithout(null); }
        }

        /// <summary>
        /// The frame as it would be without one of its children (to tell whether that child has
        /// been dragged out).
        /// </summary>
        internal RectangleF BodyWithout(CanvasNode excluded)
        {
            float right = location.X + size.Width;
            float bottom = location.Y + Math.Max(size.Height, HeaderHeight + PortList.PortSpacing * ports.MaxCount + 6);
            foreach (CanvasNode child in ChildNodes)
            {
                if (child == excluded)
                {
                    continue;
                }
                RectangleF r = child.Bounds;
                right = Math.Max(right, r.Right + Padding);
                bottom = Math.Max(bottom, r.Bottom + Padding);
            }
            return new RectangleF(location.X, location.Y, right - location.X, bottom - location.Y);
        }

        RectangleF IPortOwner.Body
        {
            get { return Body; }
        }

        /// <summary>
        /// The part of the frame below the title band where children go.
        /// </summary>
        internal RectangleF InnerArea
        {
            get
            {
                RectangleF body = Body;
                return RectangleF.FromLTRB(body.Left + Padding, body.Top + HeaderHeight + Padding / 2,
                                           body.Right - Padding, body.Bottom - Padding / 2);
            }
        }

        internal RectangleF LabelBounds
        {
            get
            {
                RectangleF body = Body;
                SizeF textSize = CanvasStyle.MeasureLabel(text);
                return new RectangleF(body.Left + HeaderHeight + 4, body.Top + (HeaderHeight - textSize.Height) / 2,
                                      Math.Max(textSize.Width, 40), textSize.Height);
            }
        }

        internal RectangleF ResizeHandle
        {
            get
            {
                RectangleF body = Body;
                return new RectangleF(body.Right - 8, body.Bottom - 8, 8, 8);
            }
        }

        internal RectangleF Bounds
        {
            get
            {
                RectangleF r = Body;
                r.Inflate(CanvasPort.PortSize / 2 + 1, 1);
                return r;
            }
        }

        internal bool HitTest(PointF docPoint)
        {
            return Body.Contains(docPoint);
        }

        internal void Paint(Graphics g, bool selected)
        {
            RectangleF body = Body;
            using (GraphicsPath path = CanvasStyle.RoundedRectangle(body, 8))
            using (Brush fill = new SolidBrush(Color.FromArgb(236, 242, 250)))
            {
                g.FillPath(fill, path);
                g.DrawPath(Pens.SteelBlue, path);
            }
            RectangleF header = new RectangleF(body.Left, body.Top, body.Width, HeaderHeight);
            using (Brush band = new SolidBrush(Color.FromArgb(200, 216, 236)))
            {
                g.FillRectangle(band, header.Left + 1, header.Top + 1, header.Width - 2, header.Height - 1);
            }
            Image image = Painter != null ? Painter.Image : null;
            if (image != null)
            {
                g.DrawImage(image, body.Left + 2, body.Top + 2, HeaderHeight - 4, HeaderHeight - 4);
            }
            CanvasStyle.DrawLabel(g, text, LabelBounds, false);
            foreach (CanvasPort port in ports.All)
            {
                port.Paint(g);
            }
            if (selected)
            {
                CanvasStyle.DrawSelection(g, body);
                g.FillRectangle(Brushes.SteelBlue, ResizeHandle);
            }
        }

        private static void SetChildView(GoObject child, DiagramView childView)
        {
            if (child is CanvasNode)
            {
                ((CanvasNode)child).View = childView;
            }
            else if (child is CanvasLink)
            {
                ((CanvasLink)child).View = childView;
            }
        }

        private void Changed()
        {
            if (view != null)
            {
                view.DocumentChanged();
            }
        }

        #endregion
    }
}
