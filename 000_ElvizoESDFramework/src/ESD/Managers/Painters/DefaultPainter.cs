using System;
using System.Drawing;
using log4net;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Utilities;

namespace Elvizo.ESD.Managers.Painters
{
    /// <summary>
    /// Paints with one image of the program's images (<see cref="ImageManager"/>), named by file name.
    /// </summary>
    public class DefaultPainter : IPainter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultPainter));

        private readonly string imageName;
        private Image image;

        /// <summary>
        /// A painter of the named image with an empty label.
        /// </summary>
        public DefaultPainter(string imageName)
            : this(imageName, false, string.Empty)
        {
        }

        /// <summary>
        /// A painter of the named image.
        /// </summary>
        /// <param name="imageName">The image's file name, e.g. "component.png".</param>
        /// <param name="report">True when the painted node starts marked as feeding a report.</param>
        /// <param name="label">The label new nodes are named after.</param>
        public DefaultPainter(string imageName, bool report, string label)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                throw new ArgumentNullException("imageName");
            }
            this.imageName = imageName;
            Report = report;
            Label = label ?? string.Empty;
            ID = Guid.NewGuid().ToString();
        }

        public string ID { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// True when the painted node starts marked as feeding a report; a <see cref="StatusPainter"/>
        /// around this painter starts with this mark.
        /// </summary>
        public bool Report { get; private set; }

        public Image Image
        {
            get
            {
                if (image == null)
                {
                    image = ImageManager.GetImage(imageName);
                }
                return image;
            }
        }

        public void Initialize(IModel model)
        {
            image = ImageManager.GetImage(imageName);
            log.DebugFormat("Initialized painter {0} with image {1}", Label, imageName);
        }

        /// <summary>
        /// Nothing to release: the image is shared through <see cref="ImageManager"/>.
        /// </summary>
        public void Shutdown()
        {
        }
    }
}
