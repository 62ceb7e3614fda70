/*
 * Stands in as a painter where nothing is to be drawn: each instance gets a fresh GUID as its ID,
 * and initializing and shutting down do nothing, so any model may be passed.
 */
using System;
using System.Drawing;
using Elvizo.ESD.Managers.Models;

namespace Elvizo.ESD.Managers.Painters
{
    /// <summary>
    /// A painter that paints nothing: no image, an empty label.
    /// </summary>
    public class NullPainter : IPainter
    {
        public NullPainter()
        {
            ID = Guid.NewGuid().ToString();
        }

        public string ID { get; private set; }

        public string Label
        {
            get { return string.Empty; }
        }

        public Image Image
        {
            get { return null; }
        }

        public void Initialize(IModel model)
        {
        }

        public void Shutdown()
        {
        }
    }
}
