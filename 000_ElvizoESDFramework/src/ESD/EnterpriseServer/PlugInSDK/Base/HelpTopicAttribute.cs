using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// Marks a view or control as having a help page. Without a topic the page is the one the
    /// class gives through <see cref="Interfaces.IHelpTopic"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class HelpTopicAttribute : Attribute
    {
        /// <summary>
        /// Marks a class whose help page it names itself.
        /// </summary>
        public HelpTopicAttribute()
        {
        }

        /// <summary>
        /// Marks a class with the given help page.
        /// </summary>
        /// <param name="topic">The help page, e.g. "Use_Job_Manager.html".</param>
        public HelpTopicAttribute(string topic)
        {
            Topic = topic;
        }

        /// <summary>
        /// Gets the help page given in the attribute; null when none is given.
        /// </summary>
        public string Topic { get; private set; }
    }
}
