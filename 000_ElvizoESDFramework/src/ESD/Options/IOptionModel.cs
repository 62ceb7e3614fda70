using System.Collections;

namespace Elvizo.ESD.Options
{
    /// <summary>
    /// A model that holds a stage's options as values by option name.
    /// </summary>
    public interface IOptionModel
    {
        /// <summary>
        /// The option values by option name.
        /// </summary>
        Hashtable OptionValues { get; set; }
    }
}
