namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// What a kind of activity allows: whether it may get more outgoing transitions (an end activity
    /// may not), and the variables it publishes for the activities after it.
    /// </summary>
    public class ActivityTypeMetadata
    {
        public ActivityTypeMetadata()
        {
            DynamicOutputs = true;
            Variables = new string[0];
        }

        public bool DynamicOutputs { get; set; }

        public string[] Variables { get; set; }
    }
}
