using System.Collections.Generic;

namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// Implemented by stage models whose options are not all declared by the stage's descriptor.
    /// </summary>
    public interface IDynamicOptions
    {
        /// <summary>
        /// Gets the further options: option name to default value.
        /// </summary>
        IDictionary<string, string> DynamicOptions { get; }
    }
}
