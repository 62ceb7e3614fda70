using System;
using System.Collections.Generic;
using log4net;
using Elvizo.ESD.Managers.Naming.Format;

namespace Elvizo.ESD.Managers.Naming
{
    /// <summary>
    /// Keeps the names in use in one scope (the labels of a flow, the titles of editor windows) and
    /// makes new names that are not in use. Names are compared exactly (case and spaces count). A
    /// name marked in use twice stays in use until it is removed twice.
    /// </summary>
    public class NamingManager : INamingManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NamingManager));

        private readonly Dictionary<string, NamingFormat> formats = new Dictionary<string, NamingFormat>();

        private readonly Dictionary<string, int> existingNames = new Dictionary<string, int>(StringComparer.Ordinal);

        public NamingManager()
        {
            foreach (NamingFormat format in new NamingFormat[] { new PlainNamingFormat(), new AngleNamingFormat(), new CopyNamingFormat() })
            {
                formats.Add(format.Name, format);
            }
        }

        /// <summary>
        /// Tries the format's names for the numbers 1, 2, 3, ... and takes the first one not in use:
        /// with "PlainFormat", "Sort" gives "Sort" when it is free, else "Sort 2", "Sort 3", ...;
        /// with "AngleFormat", "Dataflow" gives "Dataflow &lt;1&gt;", "Dataflow &lt;2&gt;", ...; with
        /// <see cref="CopyNamingFormat.COPY_FORMAT_NAME"/>, "Sort 2" gives the first free of "Sort",
        /// "Sort 2", "Sort 3", ...
        /// </summary>
        /// <exception cref="ArgumentException">The format name is unknown.</exception>
        public string GetName(string formatName, string baseName)
        {
            NamingFormat format;
            if (formatName == null || !formats.TryGetValue(formatName, out format))
            {
                throw new ArgumentException("Unknown naming format: " + formatName, "formatName");
            }
            string name;
            int number = 1;
            do
            {
                name = format.Format(baseName ?? string.Empty, number++);
            }
            while (IsNameExisting(name));

            AddExistingName(name);
            log.DebugFormat("Name {0} made from {1} ({2})", name, baseName, formatName);
            return name;
        }

        public void AddExistingName(string name)
        {
            if (name == null)
            {
                return;
            }
            int count;
            existingNames.TryGetValue(name, out count);
            existingNames[name] = count + 1;
        }

        public void RemoveExistingName(string name)
        {
            int count;
            if (name != null && existingNames.TryGetValue(name, out count))
            {
                if (count > 1)
                {
                    existingNames[name] = count - 1;
                }
                else
                {
                    existingNames.Remove(name);
                }
            }
        }

        public bool IsNameExisting(string name)
        {
            return name != null && existingNames.ContainsKey(name);
        }
    }
}
