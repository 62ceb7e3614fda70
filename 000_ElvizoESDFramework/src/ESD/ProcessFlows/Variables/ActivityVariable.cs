using System;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.ProcessFlows.Variables
{
    /// <summary>
    /// A value published by an activity, named after the activity's label and the value
    /// (e.g. "Load.status"), so that the name follows a renamed activity.
    /// </summary>
    public class ActivityVariable : IActivityVariable
    {
        private readonly Activity activity;
        private readonly string valueName;

        public ActivityVariable(Activity activity, string valueName)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }
            if (string.IsNullOrEmpty(valueName))
            {
                throw new ArgumentNullException("valueName");
            }
            this.activity = activity;
            this.valueName = valueName;
        }

        public string Name
        {
            get { return activity.Name + "." + valueName; }
        }
    }
}
