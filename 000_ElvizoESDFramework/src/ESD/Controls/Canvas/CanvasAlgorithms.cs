using System;
using System.Collections.Generic;
using System.Drawing;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas
{
    /// <summary>
    /// Geometry and graph questions about the objects on a canvas.
    /// </summary>
    public class CanvasAlgorithms
    {
        /// <summary>
        /// How far from a link's line a point may be and still count as on the link.
        /// </summary>
        private const float LinkTolerance = 6f;

        /// <summary>
        /// True when the point lies on the to-port half of the link (the link's input side), false
        /// for the from-port half.
        /// </summary>
        public bool IsInputChannel(ICanvasLink link, PointF point)
        {
            if (link == null)
            {
                throw new ArgumentNullException("link");
            }
            PointF[] path = GetPath(link);
            if (path.Length < 2)
            {
                return false;
            }
            float total = 0, along = 0, best = float.MaxValue;
            for (int i = 1; i < path.Length; i++)
            {
                float segment = CanvasLink.Distance(path[i - 1], path[i]);
                float distance = CanvasLink.DistanceToSegment(point, path[i - 1], path[i]);
                if (distance < best)
                {
                    best = distance;
                    along = total + CanvasLink.Distance(path[i - 1], Project(point, path[i - 1], path[i]));
                }
                total += segment;
            }
            return total > 0 && along > total / 2;
        }

        /// <summary>
        /// True when the point lies on (within a few pixels of) the link's line.
        /// </summary>
        public bool IsInRegion(PointF point, ICanvasLink link)
        {
            if (link == null)
            {
                return false;
            }
            PointF[] path = GetPath(link);
            for (int i = 1; i < path.Length; i++)
            {
                if (CanvasLink.DistanceToSegment(point, path[i - 1], path[i]) <= LinkTolerance)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the link closes a loop: following links onwards from its to-port leads back
        /// to its from-port. A subgraph counts as two stops, its input side leading to its output
        /// side, so links from its input ports to its children and from its children to its output
        /// ports make no loop.
        /// </summary>
        internal bool HasCycle(ICanvasLink link, IEnumerable<CanvasLink> links)
        {
            if (link == null || link.FromCanvasPort == null || link.ToCanvasPort == null)
            {
                return false;
            }
            Dictionary<object, List<object>> edges = new Dictionary<object, List<object>>();
            foreach (CanvasLink other in links)
            {
                if (other.FromCanvasPort != null && other.ToCanvasPort != null)
                {
                    AddEdge(edges, Stop(other.FromCanvasPort, true), Stop(other.ToCanvasPort, false));
                    AddThrough(edges, other.FromCanvasPort.CanvasNode as CanvasSubGraph);
                    AddThrough(edges, other.ToCanvasPort.CanvasNode as CanvasSubGraph);
                }
            }
            AddEdge(edges, Stop(link.FromCanvasPort, true), Stop(link.ToCanvasPort, false));
            AddThrough(edges, link.FromCanvasPort.CanvasNode as CanvasSubGraph);
            AddThrough(edges, link.ToCanvasPort.CanvasNode as CanvasSubGraph);

            object start = Stop(link.ToCanvasPort, false), goal = Stop(link.FromCanvasPort, true);
            HashSet<object> seen = new HashSet<object>();
            Stack<object> pending = new Stack<object>();
            pending.Push(start);
            while (pending.Count > 0)
            {
                object current = pending.Pop();
                if (current.Equals(goal))
                {
                    return true;
                }
                List<object> next;
                if (seen.Add(current) && edges.TryGetValue(current, out next))
                {
                    foreach (object n in next)
                    {
                        pending.Push(n);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The stop a link end belongs to: the node, or for a subgraph its input or output side.
        /// </summary>
        private static object Stop(ICanvasPort port, bool linkLeaves)
        {
            ICanvasNode node = port.CanvasNode;
            if (node is CanvasSubGraph)
            {
                // A link leaving an input port starts inside the subgraph at its input side; a
                // link arriving at an output port ends at its output side.
                return new KeyValuePair<ICanvasNode, bool>(node, port.IsInputPort);
            }
            return (object)node ?? port;
        }

        private static void AddThrough(Dictionary<object, List<object>> edges, CanvasSubGraph subGraph)
        {
            if (subGraph != null)
            {
                AddEdge(edges, new KeyValuePair<ICanvasNode, bool>(subGraph, true), new KeyValuePair<ICanvasNode, bool>(subGraph, false));
            }
        }

        private static void AddEdge(Dictionary<object, List<object>> edges, object from, object to)
        {
            List<object> list;
            if (!edges.TryGetValue(from, out list))
            {
                list = new List<object>();
                edges[from] = list;
            }
            if (!list.Contains(to))
            {
                list.Add(to);
            }
        }

        private static PointF[] GetPath(ICanvasLink link)
        {
            CanvasLink canvasLink = link as CanvasLink;
            if (canvasLink != null)
            {
                return canvasLink.GetPath();
            }
            if (link.FromCanvasPort == null || link.ToCanvasPort == null)
            {
                return new PointF[0];
            }
            return new[] { link.FromCanvasPort.Location, link.ToCanvasPort.Location };
        }

        private static PointF Project(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0)
            {
                return a;
            }
            float t = Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared));
            return new PointF(a.X + t * dx, a.Y + t * dy);
        }
    }
}
