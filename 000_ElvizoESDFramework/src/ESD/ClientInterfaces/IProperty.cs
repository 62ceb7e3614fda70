namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// A named value, e.g. one option value of a stage.
    /// </summary>
    public interface IProperty
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        string Value { get; }
    }
}
