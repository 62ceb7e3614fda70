// Stand-in for Spring.NET's Spring.Context.Support.ContextHandler: the handler of the spring/context configuration section.
using System.Configuration;
using System.Xml;

namespace Spring.Context.Support
{
    /// <summary>
    /// Answers <c>ConfigurationManager.GetSection("spring/context")</c> with the context registered in
    /// <see cref="ContextRegistry"/>. No object definitions are read from the section. The configuration
    /// keeps the answer for the process's lifetime, so the answer passes each call on to the context that
    /// is current at the time of the call.
    /// </summary>
    public class ContextHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return new CurrentContext();
        }

        /// <summary>
        /// Forwards to <see cref="ContextRegistry.GetContext"/>.
        /// </summary>
        private class CurrentContext : IApplicationContext
        {
            public object GetObject(string name)
            {
                return ContextRegistry.GetContext().GetObject(name);
            }

            public object ConfigureObject(object target, string name)
            {
                return ContextRegistry.GetContext().ConfigureObject(target, name);
            }

            public bool ContainsObject(string name)
            {
                return ContextRegistry.GetContext().ContainsObject(name);
            }

            public bool ContainsObjectDefinition(string name)
            {
                return ContextRegistry.GetContext().ContainsObjectDefinition(name);
            }
        }
    }
}
