// Stand-in for Infragistics.Win.UIElement: one drawn part of a control (a row, a cell, a header) with its rectangle and context.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win
{
    /// <summary>
    /// A part of a control on screen: its rectangle, the object it shows (<see cref="PrimaryContext"/>) and its
    /// child parts. Controls build these on demand for hit testing.
    /// </summary>
    public class UIElement
    {
        private readonly List<UIElement> childElements = new List<UIElement>();

        public UIElement(UIElement parent)
        {
            Parent = parent;
        }

        public UIElement Parent { get; private set; }

        public Rectangle Rect { get; set; }

        /// <summary>
        /// The object this element shows (a row, a column header, a node).
        /// </summary>
        public object PrimaryContext { get; set; }

        public List<UIElement> ChildElements
        {
            get { return childElements; }
        }

        /// <summary>
        /// The context of the given type, from this element or the nearest parent holding one.
        /// </summary>
        public virtual object GetContext(Type type)
        {
            for (UIElement element = this; element != null; element = element.Parent)
            {
                object context = element.ContextOf(type);
                if (context != null)
                {
                    return context;
                }
            }
            return null;
        }

        /// <summary>
        /// The deepest element under <paramref name="point"/>, this one if no child holds it, null when outside.
        /// </summary>
        public virtual UIElement ElementFromPoint(Point point)
        {
            if (!Rect.Contains(point))
            {
                return null;
            }
            foreach (UIElement child in childElements)
            {
                UIElement hit = child.ElementFromPoint(point);
                if (hit != null)
                {
                    return hit;
                }
            }
            return this;
        }

        /// <summary>
        /// The context of this element alone that is of <paramref name="type"/>.
        /// </summary>
        protected virtual object ContextOf(Type type)
        {
            return PrimaryContext != null && type.IsInstanceOfType(PrimaryContext) ? PrimaryContext : null;
        }
    }

    /// <summary>
    /// Lets code add or replace the child elements a control creates.
    /// </summary>
    public interface IUIElementCreationFilter
    {
    }

    /// <summary>
    /// The element the mouse entered or left.
    /// </summary>
    public class UIElementEventArgs : EventArgs
    {
        public UIElementEventArgs(UIElement element)
        {
            Element = element;
        }

        public UIElement Element { get; private set; }
    }

    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);
}
