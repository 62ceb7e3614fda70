using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A notification as the server would send it: subject and message with the placeholders filled in.
    /// </summary>
    [Serializable]
    public class Notification
    {
        /// <summary>
        /// The addresses.
        /// </summary>
        public string[] destinations { get; set; }

        /// <summary>
        /// The subject.
        /// </summary>
        public string subject { get; set; }

        /// <summary>
        /// The message.
        /// </summary>
        public string message { get; set; }
    }
}
