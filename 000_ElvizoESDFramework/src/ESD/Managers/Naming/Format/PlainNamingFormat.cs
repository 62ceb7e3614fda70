using System.Globalization;

namespace Elvizo.ESD.Managers.Naming.Format
{
    /// <summary>
    /// "PlainFormat": the base name itself, then the base name followed by a space and the number
    /// ("Sort", "Sort 2", "Sort 3", ...).
    /// </summary>
    internal class PlainNamingFormat : NamingFormat
    {
        public override string Name
        {
            get { return "PlainFormat"; }
        }

        public override string Format(string baseName, int number)
        {
            return number == 1 ? baseName : baseName + " " + number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
