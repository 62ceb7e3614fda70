using System;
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
    /// A node drawn as an icon (the image of its painter) with its label underneath, input ports on
    /// the left and output ports on the right. <see cref="GoObject.Location"/> is the top-left
    /// corner of the icon box.
    /// </summary>
    public class CanvasNode : GoObject, ICanvasNode, IPortOwner
    {
        /// <summary>
        /// Width of the icon box.
        /// </summary>
        internal const float BodyWidth = 48f;

        /// <summary>
        /// Least height of the icon box: with its label under it, a node with up to two ports a
        /// side fits in the 50 the canvas generator steps its rows by.
        /// </summary>
        internal const float BodyHeight = 34f;

        /// <summary>
        /// Largest size the painter's image is drawn at.
        /// </summary>
        internal const float ImageSize = 32f;

        private readonly string id = Guid.NewGuid().ToString();
        private readonly PortList ports;
        private readonly NodeLabel label;
        private string text = string.Empty;
        private Image image;
        private PointF location;

        /// <summary>
        /// Creates a node with the ports and flags of the descriptor.
        /// </summary>
        public CanvasNode(CanvasNodeDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }
            ports = new PortList(this);
            label = new NodeLabel(this);
            text = descriptor.Name ?? string.Empty;
            AllowDynamicInputPorts = descriptor.AllowDynamicInputPorts;
            AllowDynamicOutputPorts = descriptor.AllowDynamicOutputPorts;
            ports.Add(descriptor.InputPortSpecifications, true);
            ports.Add(descriptor.OutputPortSpecifications, false);
        }

        #region Properties

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// The top-left corner of the icon box in document coordinates.
        /// </summary>
        public override PointF Location
        {
            get { return location; }
            set
            {
                location = value;
                Changed();
            }
        }

        /// <summary>
        /// The label drawn under the node.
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
        /// The node's label.
        /// </summary>
        public NodeLabel Label
        {
            get { return label; }
        }

        /// <summary>
        /// The painter whose image the node shows; <see cref="SetImage"/> takes the image over.
        /// </summary>
        public IPainter Painter { get; set; }

        /// <summary>
        /// The mediator the node raises its own events through (ports it creates).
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

        #region Ports

        /// <summary>
        /// Makes a new port for the input or output side; the port joins the node when passed to
        /// <see cref="AddLeftPort"/> or <see cref="AddRightPort"/>.
        /// </summary>
        public ICanvasPort MakePort(bool input)
        {
            return new CanvasPort(input);
        }

        /// <summary>
        /// Adds an input port below the existing ones.
        /// </summary>
        public void AddLeftPort(CanvasPort port)
        {
            ports.Add(port, true);
        }

        /// <summary>
        /// Adds an output port below the existing ones.
        /// </summary>
        public void AddRightPort(CanvasPort port)
        {
            ports.Add(port, false);
        }

        /// <summary>
        /// The input port at the index, or null.
        /// </summary>
        public CanvasPort GetLeftPort(int index)
        {
            return index >= 0 && index < ports.Inputs.Count ? ports.Inputs[index] : null;
        }

        /// <summary>
        /// The output port at the index, or null.
        /// </summary>
        public CanvasPort GetRightPort(int index)
        {
            return index >= 0 && index < ports.Outputs.Count ? ports.Outputs[index] : null;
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

        /// <summary>
        /// Takes the current image of <see cref="Painter"/> and redraws the node.
        /// </summary>
        public void SetImage()
        {
            image = Painter != null ? Painter.Image : null;
            Changed();
        }

        public override string ToString()
        {
            return text;
        }

        #region Internal

        internal bool AllowDynamicInputPorts { get; set; }

        internal bool AllowDynamicOutputPorts { get; set; }

        internal DiagramView View { get; set; }

        DiagramView IPortOwner.View
        {
            get { return View; }
        }

        internal PortList Ports
        {
            get { return ports; }
        }

        PortList IPortOwner.Ports
        {
            get { return ports; }
        }

        /// <summary>
        /// The icon box: ports sit on its left and right edges.
        /// </summary>
        internal RectangleF Body
        {
            get
            {
                float height = Math.Max(BodyHeight, PortList.PortSpacing * ports.MaxCount + 6);
                return new RectangleF(location.X, location.Y, BodyWidth, height);
            }
        }

        RectangleF IPortOwner.Body
        {
            get { return Body; }
        }

        /// <summary>
        /// Where the label is drawn, centred under the icon box.
        /// </summary>
        internal RectangleF LabelBounds
        {
            get
            {
                RectangleF body = Body;
                SizeF size = CanvasStyle.MeasureLabel(text);
                return new RectangleF(body.Left + (body.Width - size.Width) / 2, body.Bottom + 2, size.Width, size.Height);
            }
        }

        /// <summary>
        /// Everything the node draws, ports and label included.
        /// </summary>
        internal RectangleF Bounds
        {
            get
            {
                RectangleF r = RectangleF.Union(Body, LabelBounds);
                r.Inflate(CanvasPort.PortSize / 2 + 1, 1);
                return r;
            }
        }

        internal bool HitTest(PointF docPoint)
        {
            return Body.Contains(docPoint) || LabelBounds.Contains(docPoint);
        }

        internal void Paint(Graphics g, bool selected)
        {
            RectangleF body = Body;
            PaintBody(g, body);
            if (image != null)
            {
                float scale = Math.Min(1f, Math.Min(ImageSize / image.Width, ImageSize / image.Height));
                float w = image.Width * scale, h = image.Height * scale;
                g.DrawImage(image, body.Left + (body.Width - w) / 2, body.Top + (body.Height - h) / 2, w, h);
            }
            RectangleF labelBounds = LabelBounds;
            if (selected)
            {
                using (Brush highlight = new SolidBrush(CanvasStyle.SelectionFill))
                {
                    g.FillRectangle(highlight, labelBounds);
                }
            }
            CanvasStyle.DrawLabel(g, text, labelBounds, selected);
            foreach (CanvasPort port in ports.All)
            {
                port.Paint(g);
            }
            if (selected)
            {
                CanvasStyle.DrawSelection(g, body);
            }
        }

        /// <summary>
        /// Draws the icon box behind the image.
        /// </summary>
        internal virtual void PaintBody(Graphics g, RectangleF body)
        {
            using (GraphicsPath path = CanvasStyle.RoundedRectangle(body, 6))
            {
                g.FillPath(Brushes.WhiteSmoke, path);
                g.DrawPath(Pens.Gray, path);
            }
        }

        private void Changed()
        {
            if (View != null)
            {
                View.DocumentChanged();
            }
        }

        #endregion

        /// <summary>
        /// The label of a node: its text.
        /// </summary>
        public class NodeLabel
        {
            private readonly CanvasNode node;

            internal NodeLabel(CanvasNode node)
            {
                this.node = node;
            }

            /// <summary>
            /// The label text; the same as the node's <see cref="CanvasNode.Text"/>.
            /// </summary>
            public string Text
            {
                get { return node.Text; }
                set { node.Text = value; }
            }

            public override string ToString()
            {
                return node.Text;
            }
        }
    }
}
