using System.Globalization;
using System.Text.RegularExpressions;

namespace Elvizo.ESD.Managers.Naming.Format
{
    /// <summary>
    /// The format for naming copies: the number a name ends with is dropped and numbering starts again
    /// from the rest, so copies of "Sort 2" are named "Sort 3", "Sort 4", ... rather than "Sort 2 2".
    /// </summary>
    public class CopyNamingFormat : NamingFormat
    {
        /// <summary>
        /// The name the format is asked for by.
        /// </summary>
        public const string COPY_FORMAT_NAME = "CopyFormat";

        private static readonly Regex NumberSuffix = new Regex(@" \d+$");

        public override string Name
        {
            get { return COPY_FORMAT_NAME; }
        }

        public override string Format(string baseName, int number)
        {
            string stem = NumberSuffix.Replace(baseName, string.Empty);
            if (stem.Length == 0)
            {
                stem = baseName;
            }
            return number == 1 ? stem : stem + " " + number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
