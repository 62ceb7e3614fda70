using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using log4net;
using Elvizo.ESD.Core;

namespace Elvizo.ESD.Utilities
{
    /// <summary>
    /// Gives the program's images by file name. An image is read once from
    /// <see cref="ApplicationPaths.Images"/> and then shared; a name with no image file gives a blank
    /// (transparent) placeholder, sized by the number the name ends with ("error_32.png" is 32 pixels
    /// square) or 16 pixels square.
    /// </summary>
    public static class ImageManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ImageManager));

        private const int DefaultSize = 16;

        private static readonly Regex SizeSuffix = new Regex(@"(\d+)\.\w+$");

        private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);

        private static readonly object sync = new object();

        /// <summary>
        /// The image of the given file name; never null for a non-empty name.
        /// </summary>
        public static Image GetImage(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            lock (sync)
            {
                Image image;
                if (!images.TryGetValue(name, out image))
                {
                    image = Load(name) ?? CreatePlaceholder(name);
                    images[name] = image;
                }
                return image;
            }
        }

        private static Image Load(string name)
        {
            string path = Path.Combine(ApplicationPaths.Images.FullName, name);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                // Read through memory so the file is not kept open.
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                using (var loaded = Image.FromStream(stream))
                {
                    return new Bitmap(loaded);
                }
            }
            catch (Exception ex)
            {
                log.Warn("Cannot read image " + path, ex);
                return null;
            }
        }

        private static Image CreatePlaceholder(string name)
        {
            int size = DefaultSize;
            Match match = SizeSuffix.Match(name);
            int suffix;
            if (match.Success && int.TryParse(match.Groups[1].Value, out suffix) && suffix >= 8 && suffix <= 256)
            {
                size = suffix;
            }
            log.DebugFormat("No image {0}; using a blank {1}x{1} placeholder", name, size);
            var placeholder = new Bitmap(size, size, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(placeholder))
            {
                graphics.Clear(Color.Transparent);
            }
            return placeholder;
        }
    }
}
