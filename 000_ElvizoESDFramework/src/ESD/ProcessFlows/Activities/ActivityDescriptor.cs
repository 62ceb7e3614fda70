namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// Describes one kind of activity of the catalog: its name (the built-in "success" end, or the ID
    /// of the job it runs), its image and what it allows.
    /// </summary>
    public class ActivityDescriptor
    {
        public ActivityDescriptor(string name, string imageName, ActivityTypeMetadata activityMetadata)
        {
            Name = name;
            ImageName = imageName;
            ActivityMetadata = activityMetadata ?? new ActivityTypeMetadata();
        }

        public string Name { get; private set; }

        /// <summary>
        /// The image the canvas and toolbox draw the activity with.
        /// </summary>
        public string ImageName { get; private set; }

        public ActivityTypeMetadata ActivityMetadata { get; private set; }
    }
}
