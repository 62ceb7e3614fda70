using System;

namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// An entry of the <see cref="ActivityInfoMap"/>: one kind of activity, known by its name.
    /// </summary>
    public class ActivityInfo
    {
        public ActivityInfo(ActivityDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }
            Descriptor = descriptor;
        }

        public string Name
        {
            get { return Descriptor.Name; }
        }

        public ActivityDescriptor Descriptor { get; private set; }
    }
}
