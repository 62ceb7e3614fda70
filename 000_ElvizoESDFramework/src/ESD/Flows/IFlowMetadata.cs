using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Flows
{
    /// <summary>
    /// What every flow's metadata has: the ID it is stored under, whether it is exposed as a service,
    /// and the notifications sent when it runs.
    /// </summary>
    public interface IFlowMetadata
    {
        string ID { get; set; }

        bool Exposed { get; set; }

        NotificationDefinition[] Notifications { get; set; }
    }
}
