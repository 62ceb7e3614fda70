namespace Elvizo.ESD.Managers.Help
{
    /// <summary>
    /// Names the assembly that holds the help of what it belongs to (a node's painter, for instance).
    /// </summary>
    public interface IHelpAssembly
    {
        /// <summary>
        /// The name of the assembly that holds the help.
        /// </summary>
        string AssemblyName { get; }
    }
}
