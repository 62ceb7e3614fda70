namespace Elvizo.ESD.Managers.Naming
{
    /// <summary>
    /// Keeps a set of names in use and makes new names that are not in it.
    /// </summary>
    public interface INamingManager
    {
        /// <summary>
        /// Makes a name from the base name in the named format that is not in use, and marks it in use.
        /// </summary>
        /// <param name="formatName">"PlainFormat", "AngleFormat" or <see cref="Format.CopyNamingFormat.COPY_FORMAT_NAME"/>.</param>
        /// <param name="baseName">The name the new one is made from.</param>
        string GetName(string formatName, string baseName);

        /// <summary>
        /// Marks a name in use.
        /// </summary>
        void AddExistingName(string name);

        /// <summary>
        /// Marks a name no longer in use (once for each time it was marked in use).
        /// </summary>
        void RemoveExistingName(string name);
    }
}
