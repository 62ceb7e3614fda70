// Stand-in for Infragistics.Shared.ResourceCustomizer: replaces the built-in texts a control shows (tooltips, dialog captions).
using System.Collections.Generic;

namespace Infragistics.Shared
{
    /// <summary>
    /// Texts a program puts in place of a control library's own, by name.
    /// </summary>
    public class ResourceCustomizer
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public void SetCustomizedString(string name, string value)
        {
            strings[name] = value;
        }

        /// <summary>
        /// The customized text of <paramref name="name"/>, or <paramref name="defaultValue"/>.
        /// </summary>
        public string GetCustomizedString(string name, string defaultValue)
        {
            string value;
            return strings.TryGetValue(name, out value) ? value : defaultValue;
        }
    }
}
