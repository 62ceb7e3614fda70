using System.Collections.Specialized;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving
{
    /// <summary>
    /// Container class containing the results of a save operation.
    /// </summary>
    public class SaveResults
    {

        public SaveResults()
        {
            // Defaults to success; savers must set Success to false explicitly on failure.
            Success = true;
            Errors = new StringCollection();
        }

        public StringCollection Errors { get; set; }
        public bool Success { get; set; }
    }
}
