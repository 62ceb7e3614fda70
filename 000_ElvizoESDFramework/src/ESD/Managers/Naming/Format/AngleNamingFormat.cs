using System.Globalization;

namespace Elvizo.ESD.Managers.Naming.Format
{
    /// <summary>
    /// "AngleFormat": the base name followed by the number in angle brackets ("Dataflow &lt;1&gt;",
    /// "Dataflow &lt;2&gt;", ...), for things that have no name of their own yet.
    /// </summary>
    internal class AngleNamingFormat : NamingFormat
    {
        public override string Name
        {
            get { return "AngleFormat"; }
        }

        public override string Format(string baseName, int number)
        {
            return baseName + " <" + number.ToString(CultureInfo.InvariantCulture) + ">";
        }
    }
}
