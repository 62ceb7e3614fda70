using System;
using Elvizo.ESD.Flows;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.ProcessFlows
{
    /// <summary>
    /// What a process flow has besides its activities and transitions: its ID on the server, the
    /// header values, the checkout, exposure and notifications.
    /// </summary>
    public class ProcessFlowMetadata : IFlowMetadata
    {
        public ProcessFlowMetadata()
        {
            ID = string.Empty;
            CheckedOutUser = string.Empty;
        }

        public string ID { get; set; }

        public bool Exposed { get; set; }

        public NotificationDefinition[] Notifications { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string LastModifiedBy { get; set; }

        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// The user who holds the server's checkout, or empty.
        /// </summary>
        public string CheckedOutUser { get; set; }

        /// <summary>
        /// Gives the notifications new IDs, so that a copy of the flow shares none with its source.
        /// </summary>
        public void RegenerateAllIDs()
        {
            if (Notifications != null)
            {
                foreach (NotificationDefinition notification in Notifications)
                {
                    notification.id = Guid.NewGuid().ToString();
                }
            }
        }
    }
}
