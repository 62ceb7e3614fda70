using System;
using System.Collections.Generic;
using System.Drawing;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;
using Northwoods.Go;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A port drawn as a small square on the left (input) or right (output) side of a node. Its
    /// position follows the node; links end at its centre.
    /// </summary>
    public class CanvasPort : GoObject, ICanvasPort
    {
        /// <summary>
        /// Width and height of the port square.
        /// </summary>
        internal const float PortSize = 8f;

        private readonly string id = Guid.NewGuid().ToString();
        private readonly List<CanvasLink> links = new List<CanvasLink>();
        private bool isInput;

        /// <summary>
        /// Creates a port for the input (left) or output (right) side; it is on no node until a
        /// node adds it.
        /// </summary>
        public CanvasPort(bool input)
        {
            isInput = input;
            Name = string.Empty;
        }

        #region ICanvasPort Members

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// The node the port is on, or null.
        /// </summary>
        public ICanvasNode CanvasNode
        {
            get { return Owner as ICanvasNode; }
        }

        public ICanvasLink[] CanvasLinks
        {
            get { return links.ToArray(); }
        }

        public bool IsInputPort
        {
            get { return Owner != null && isInput; }
        }

        public bool IsOutputPort
        {
            get { return Owner != null && !isInput; }
        }

        /// <summary>
        /// The centre of the port in document coordinates. It follows the node, so setting it has
        /// no effect.
        /// </summary>
        public override PointF Location
        {
            get { return Owner != null ? Owner.Ports.GetPosition(this) : base.Location; }
            set { }
        }

        #endregion

        /// <summary>
        /// The port's name, shown as its tool tip.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// True for a port that need not be linked.
        /// </summary>
        public bool Optional { get; set; }

        /// <summary>
        /// True for a report port.
        /// </summary>
        public bool Report { get; set; }

        /// <summary>
        /// The canvas the port's node is on, or null.
        /// </summary>
        public ICanvas DiagramDocument
        {
            get { return View != null ? View.Document : null; }
        }

        #region Internal

        /// <summary>
        /// The node or subgraph holding the port.
        /// </summary>
        internal IPortOwner Owner { get; set; }

        internal DiagramView View
        {
            get { return Owner != null ? Owner.View : null; }
        }

        internal bool IsInputSide
        {
            get { return isInput; }
            set { isInput = value; }
        }

        internal List<CanvasLink> Links
        {
            get { return links; }
        }

        internal RectangleF Bounds
        {
            get
            {
                PointF c = Location;
                return new RectangleF(c.X - PortSize / 2, c.Y - PortSize / 2, PortSize, PortSize);
            }
        }

        internal void Paint(Graphics g)
        {
            RectangleF r = Bounds;
            Color fill = Report ? Color.Goldenrod : (Optional ? Color.White : Color.SteelBlue);
            using (Brush brush = new SolidBrush(fill))
            {
                if (Report)
                {
                    PointF[] diamond =
                    {
                        new PointF(r.Left + r.Width / 2, r.Top), new PointF(r.Right, r.Top + r.Height / 2),
                        new PointF(r.Left + r.Width / 2, r.Bottom), new PointF(r.Left, r.Top + r.Height / 2)
                    };
                    g.FillPolygon(brush, diamond);
                    g.DrawPolygon(Pens.DimGray, diamond);
                }
                else
                {
                    g.FillRectangle(brush, r);
                    g.DrawRectangle(Pens.DimGray, r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        #endregion

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? id : Name;
        }
    }

    /// <summary>
    /// What a port needs from the node or subgraph that holds it.
    /// </summary>
    internal interface IPortOwner
    {
        DiagramView View { get; }

        PortList Ports { get; }

        /// <summary>
        /// The rectangle whose left and right edges carry the ports.
        /// </summary>
        RectangleF Body { get; }
    }

    /// <summary>
    /// The input and output ports of a node, with their placement along the node's sides.
    /// </summary>
    internal sealed class PortList
    {
        /// <summary>
        /// Vertical room each port takes on a side.
        /// </summary>
        internal const float PortSpacing = 14f;

        private readonly IPortOwner owner;
        private readonly List<CanvasPort> inputs = new List<CanvasPort>();
        private readonly List<CanvasPort> outputs = new List<CanvasPort>();

        internal PortList(IPortOwner owner)
        {
            this.owner = owner;
        }

        internal List<CanvasPort> Inputs
        {
            get { return inputs; }
        }

        internal List<CanvasPort> Outputs
        {
            get { return outputs; }
        }

        internal int MaxCount
        {
            get { return Math.Max(inputs.Count, outputs.Count); }
        }

        internal IEnumerable<CanvasPort> All
        {
            get
            {
                foreach (CanvasPort port in inputs)
                {
                    yield return port;
                }
                foreach (CanvasPort port in outputs)
                {
                    yield return port;
                }
            }
        }

        internal void Add(CanvasPort port, bool input)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }
            if (port.Owner != null && port.Owner != owner)
            {
                throw new InvalidOperationException("The port is already on another node.");
            }
            inputs.Remove(port);
            outputs.Remove(port);
            port.IsInputSide = input;
            port.Owner = owner;
            (input ? inputs : outputs).Add(port);
            Changed();
        }

        /// <summary>
        /// Adds a port for each specification (its label, optional and report flags) on the side.
        /// </summary>
        internal void Add(CanvasPortDescriptor[] specifications, bool input)
        {
            if (specifications == null)
            {
                return;
            }
            foreach (CanvasPortDescriptor specification in specifications)
            {
                CanvasPort port = new CanvasPort(input);
                if (specification != null)
                {
                    port.Name = specification.Label ?? string.Empty;
                    port.Optional = specification.Optional;
                    port.Report = specification.Report;
                }
                Add(port, input);
            }
        }

        /// <summary>
        /// Takes the port off the node; its links are taken off the canvas.
        /// </summary>
        internal void Remove(ICanvasPort port, bool input)
        {
            CanvasPort canvasPort = port as CanvasPort;
            if (canvasPort == null || !(input ? inputs : outputs).Remove(canvasPort))
            {
                return;
            }
            DiagramView view = owner.View;
            foreach (CanvasLink link in canvasPort.Links.ToArray())
            {
                if (view != null)
                {
                    view.RemoveObject(link);
                }
                else
                {
                    link.Detach();
                }
            }
            canvasPort.Owner = null;
            Changed();
        }

        internal void RemoveUnconnected()
        {
            foreach (CanvasPort port in inputs.ToArray())
            {
                if (port.Links.Count == 0)
                {
                    Remove(port, true);
                }
            }
            foreach (CanvasPort port in outputs.ToArray())
            {
                if (port.Links.Count == 0)
                {
                    Remove(port, false);
                }
            }
        }

        /// <summary>
        /// The centre of a port: spread evenly down the left (inputs) or right (outputs) edge.
        /// </summary>
        internal PointF GetPosition(CanvasPort port)
        {
            RectangleF body = owner.Body;
            List<CanvasPort> side = port.IsInputSide ? inputs : outputs;
            int index = side.IndexOf(port);
            float y = body.Top + body.Height * (index + 1) / (side.Count + 1);
            return new PointF(port.IsInputSide ? body.Left : body.Right, y);
        }

        internal CanvasPort FindPort(PointF docPoint)
        {
            foreach (CanvasPort port in All)
            {
                RectangleF r = port.Bounds;
                r.Inflate(2, 2);
                if (r.Contains(docPoint))
                {
                    return port;
                }
            }
            return null;
        }

        internal void Changed()
        {
            DiagramView view = owner.View;
            if (view != null)
            {
                view.DocumentChanged();
            }
        }
    }
}
