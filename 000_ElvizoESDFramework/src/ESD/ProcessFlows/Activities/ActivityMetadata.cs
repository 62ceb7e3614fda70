using System;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.ProcessFlows.Activities.WrapperView;

namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// What an activity of a flow is made of: its ID, its label on the canvas, the kind of activity it
    /// is, the painter that draws it and the model of its settings.
    /// </summary>
    public class ActivityMetadata
    {
        public ActivityMetadata(ActivityInfo activityInfo, ActivityWrapperModel activityWrapperModel, IPainter activityPainter)
        {
            if (activityInfo == null)
            {
                throw new ArgumentNullException("activityInfo");
            }
            if (activityWrapperModel == null)
            {
                throw new ArgumentNullException("activityWrapperModel");
            }
            ID = Guid.NewGuid().ToString();
            Label = activityInfo.Name;
            ActivityInfo = activityInfo;
            ActivityWrapperModel = activityWrapperModel;
            ActivityPainter = activityPainter;
        }

        public string ID { get; set; }

        /// <summary>
        /// The activity's name in the flow, unique among its activities.
        /// </summary>
        public string Label { get; set; }

        public ActivityInfo ActivityInfo { get; private set; }

        public IPainter ActivityPainter { get; set; }

        public ActivityWrapperModel ActivityWrapperModel { get; private set; }
    }
}
