using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Elvizo.ESD.Managers.Models;

namespace Elvizo.ESD.Managers.Painters
{
    /// <summary>
    /// Wraps a node's painter and marks the node's state on its image: an error or "not configured"
    /// mark at the bottom right, a report mark at the top right and a remote-server mark at the top
    /// left. It shares the ID and label of the painter it wraps.
    /// </summary>
    public class StatusPainter : IStatusPainter
    {
        /// <summary>
        /// The smallest side of the marked image; smaller images are scaled up so the marks stay legible.
        /// </summary>
        private const int MinimumImageSize = 32;

        private readonly IPainter painter;
        private Image image;
        private bool stageUnConfig;
        private bool stageError;
        private bool report;
        private bool remoteServer;

        /// <summary>
        /// Wraps the painter; the report mark starts as a <see cref="DefaultPainter"/> sets it.
        /// </summary>
        public StatusPainter(IPainter painter)
        {
            if (painter == null)
            {
                throw new ArgumentNullException("painter");
            }
            this.painter = painter;
            var defaultPainter = painter as DefaultPainter;
            report = defaultPainter != null && defaultPainter.Report;
        }

        public string ID
        {
            get { return painter.ID; }
        }

        public string Label
        {
            get { return painter.Label; }
        }

        public bool StageUnConfig
        {
            get { return stageUnConfig; }
            set { SetMark(ref stageUnConfig, value); }
        }

        public bool StageError
        {
            get { return stageError; }
            set { SetMark(ref stageError, value); }
        }

        /// <summary>
        /// True when the node feeds a report (its data is kept for reporting).
        /// </summary>
        public bool Report
        {
            get { return report; }
            set { SetMark(ref report, value); }
        }

        /// <summary>
        /// True when the node runs on a remote server.
        /// </summary>
        public bool RemoteServer
        {
            get { return remoteServer; }
            set { SetMark(ref remoteServer, value); }
        }

        /// <summary>
        /// The wrapped painter's image with the node's marks; a new image each time a mark changes.
        /// </summary>
        public Image Image
        {
            get
            {
                if (image == null)
                {
                    image = Paint(painter.Image);
                }
                return image;
            }
        }

        public void Initialize(IModel model)
        {
            painter.Initialize(model);
            image = null;
        }

        public void Shutdown()
        {
            painter.Shutdown();
        }

        private void SetMark(ref bool mark, bool value)
        {
            if (mark != value)
            {
                mark = value;
                // Images already handed out stay as they are; the next read paints a new one.
                image = null;
            }
        }

        private Image Paint(Image baseImage)
        {
            int width = Math.Max(MinimumImageSize, baseImage == null ? 0 : baseImage.Width);
            int height = Math.Max(MinimumImageSize, baseImage == null ? 0 : baseImage.Height);
            var result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.Clear(Color.Transparent);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                if (baseImage != null)
                {
                    graphics.DrawImage(baseImage, new Rectangle(0, 0, width, height));
                }

                int mark = Math.Max(8, Math.Min(width, height) * 3 / 8);
                if (stageError)
                {
                    DrawErrorMark(graphics, new Rectangle(width - mark - 1, height - mark - 1, mark, mark));
                }
                else if (stageUnConfig)
                {
                    DrawUnConfigMark(graphics, new Rectangle(width - mark - 1, height - mark - 1, mark, mark));
                }
                if (report)
                {
                    DrawReportMark(graphics, new Rectangle(width - mark - 1, 0, mark, mark));
                }
                if (remoteServer)
                {
                    DrawRemoteMark(graphics, new Rectangle(0, 0, mark, mark));
                }
            }
            return result;
        }

        /// <summary>
        /// A red disc with a white cross.
        /// </summary>
        private static void DrawErrorMark(Graphics graphics, Rectangle bounds)
        {
            using (var fill = new SolidBrush(Color.Firebrick))
            using (var pen = new Pen(Color.White, Math.Max(1f, bounds.Width / 6f)))
            {
                graphics.FillEllipse(fill, bounds);
                int inset = bounds.Width / 4;
                graphics.DrawLine(pen, bounds.Left + inset, bounds.Top + inset, bounds.Right - inset, bounds.Bottom - inset);
                graphics.DrawLine(pen, bounds.Right - inset, bounds.Top + inset, bounds.Left + inset, bounds.Bottom - inset);
            }
        }

        /// <summary>
        /// A yellow triangle with an exclamation mark.
        /// </summary>
        private static void DrawUnConfigMark(Graphics graphics, Rectangle bounds)
        {
            var triangle = new[]
            {
                new Point(bounds.Left + bounds.Width / 2, bounds.Top),
                new Point(bounds.Right, bounds.Bottom),
                new Point(bounds.Left, bounds.Bottom)
            };
            using (var fill = new SolidBrush(Color.Gold))
            using (var outline = new Pen(Color.DarkGoldenrod))
            using (var pen = new Pen(Color.Black, Math.Max(1f, bounds.Width / 8f)))
            {
                graphics.FillPolygon(fill, triangle);
                graphics.DrawPolygon(outline, triangle);
                float x = bounds.Left + bounds.Width / 2f;
                graphics.DrawLine(pen, x, bounds.Top + bounds.Height * 0.35f, x, bounds.Top + bounds.Height * 0.7f);
                graphics.DrawLine(pen, x, bounds.Top + bounds.Height * 0.8f, x, bounds.Top + bounds.Height * 0.9f);
            }
        }

        /// <summary>
        /// A small white sheet with blue lines of text.
        /// </summary>
        private static void DrawReportMark(Graphics graphics, Rectangle bounds)
        {
            var sheet = Rectangle.Inflate(bounds, -bounds.Width / 6, 0);
            using (var fill = new SolidBrush(Color.White))
            using (var outline = new Pen(Color.SteelBlue))
            {
                graphics.FillRectangle(fill, sheet);
                graphics.DrawRectangle(outline, sheet);
                for (int line = 1; line <= 3; line++)
                {
                    int y = sheet.Top + sheet.Height * line / 4;
                    graphics.DrawLine(outline, sheet.Left + 2, y, sheet.Right - 2, y);
                }
            }
        }

        /// <summary>
        /// A green disc with a white arrow pointing away.
        /// </summary>
        private static void DrawRemoteMark(Graphics graphics, Rectangle bounds)
        {
            using (var fill = new SolidBrush(Color.SeaGreen))
            using (var pen = new Pen(Color.White, Math.Max(1f, bounds.Width / 8f)))
            {
                pen.EndCap = LineCap.ArrowAnchor;
                graphics.FillEllipse(fill, bounds);
                int inset = bounds.Width / 4;
                graphics.DrawLine(pen, bounds.Left + inset, bounds.Bottom - inset, bounds.Right - inset, bounds.Top + inset);
            }
        }
    }
}
