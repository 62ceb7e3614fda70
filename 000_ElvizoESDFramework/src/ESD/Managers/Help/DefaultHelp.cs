namespace Elvizo.ESD.Managers.Help
{
    /// <summary>
    /// A help reference given in configuration: a topic and the assembly that holds it.
    /// </summary>
    public class DefaultHelp
    {
        /// <summary>
        /// The help topic, e.g. a page name.
        /// </summary>
        public string HelpTopic { get; set; }

        /// <summary>
        /// The name of the assembly that holds the topic.
        /// </summary>
        public string AssemblyName { get; set; }

        /// <summary>
        /// True when no topic is given.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(HelpTopic); }
        }
    }
}
