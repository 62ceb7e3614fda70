using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.ProcessFlows.Activities.WrapperView;
using Elvizo.ESD.ProcessFlows.Variables;
using log4net;

namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// Makes activities of the kinds the <see cref="ActivityInfoMap"/> lists, each with its settings
    /// model, its settings view and its painter, and registers those with the managers so that they
    /// are found by ID and released when the activity is deleted.
    /// </summary>
    public class ActivityFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityFactory));

        private const string UnknownActivityImage = "job.png";

        private readonly ActivityInfoMap activityInfoMap;

        public ActivityFactory(ActivityInfoMap activityInfoMap)
        {
            if (activityInfoMap == null)
            {
                throw new ArgumentNullException("activityInfoMap");
            }
            this.activityInfoMap = activityInfoMap;
        }

        /// <summary>
        /// The application's mediator, given to the activities and their views.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        public ViewManager ViewManager { get; set; }

        public PainterManager PainterManager { get; set; }

        public ModelManager ModelManager { get; set; }

        /// <summary>
        /// A new activity of the kind, labelled with the kind's name. A kind the catalog does not list
        /// (e.g. a job removed from the server) still gives an activity, so stored flows open.
        /// </summary>
        public Activity Create(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            ActivityInfo info = activityInfoMap[name];
            if (info == null)
            {
                log.WarnFormat("Activity '{0}' is not in the catalog", name);
                info = new ActivityInfo(new ActivityDescriptor(name, UnknownActivityImage, new ActivityTypeMetadata()));
            }

            var model = new ActivityWrapperModel();
            IPainter painter = new StatusPainter(new DefaultPainter(info.Descriptor.ImageName, false, name));
            var view = new ActivityWrapperView { EventMediator = EventMediator };

            var activity = new Activity(new ActivityMetadata(info, model, painter))
                {
                    View = view,
                    EventMediator = EventMediator
                };

            foreach (string variable in info.Descriptor.ActivityMetadata.Variables)
            {
                model.ActivityVariables.Add(new ActivityVariable(activity, variable));
            }

            if (ViewManager != null)
            {
                ViewManager.Add(view);
            }
            if (PainterManager != null)
            {
                PainterManager.Add(painter);
            }
            if (ModelManager != null)
            {
                ModelManager.Add(model);
            }
            return activity;
        }
    }
}
