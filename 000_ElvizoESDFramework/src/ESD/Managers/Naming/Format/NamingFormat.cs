namespace Elvizo.ESD.Managers.Naming.Format
{
    /// <summary>
    /// A way of making numbered names from a base name.
    /// </summary>
    public abstract class NamingFormat
    {
        /// <summary>
        /// The name the format is asked for by.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The candidate name for the number (1, 2, 3, ...).
        /// </summary>
        public abstract string Format(string baseName, int number);
    }
}
