using System;
using System.Linq;

namespace Elvizo.ESD.Controls.FileBrowser
{
    /// <summary>
    /// Turns a place's location (directory names from the root down) into a path and back. Paths
    /// use '/' and start at the root: "/", "/reports/archive".
    /// </summary>
    public static class PathFormatter
    {
        private const char Separator = '/';

        /// <summary>
        /// The path of a location; "/" for the root.
        /// </summary>
        public static string FormatFullPath(string[] locationDescriptor)
        {
            if (locationDescriptor == null || locationDescriptor.Length == 0)
            {
                return Separator.ToString();
            }
            return Separator + string.Join(Separator.ToString(), locationDescriptor);
        }

        /// <summary>
        /// The location of a path. '\' counts as '/', and empty names are dropped.
        /// </summary>
        public static string[] Parse(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new string[0];
            }
            return path.Replace('\\', Separator)
                       .Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(name => name.Trim())
                       .Where(name => name.Length > 0)
                       .ToArray();
        }
    }
}
