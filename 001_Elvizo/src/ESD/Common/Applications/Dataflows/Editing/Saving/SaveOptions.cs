/*
 * Carries per-save choices into DataflowIDHelper; the constructor defaults ValidateID to true,
 * while Expose starts false.
 */
using Elvizo.ESD.Dataflows;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving
{
    public class SaveOptions
    {
        public SaveOptions()
        {
            ValidateID = true;
        }

        public bool Expose { get; set; }
        public string DefaultName { get; set; }
        public bool ValidateID { get; set; }
    }
}
