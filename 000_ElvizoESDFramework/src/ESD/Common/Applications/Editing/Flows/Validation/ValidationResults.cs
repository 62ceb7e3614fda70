using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Validation
{
    /// <summary>
    /// The outcome of validating one flow: whether it passed, the error texts, and the errors with
    /// where they are (flow path and node label).
    /// </summary>
    public class ValidationResults
    {
        public ValidationResults()
        {
            Success = true;
            Errors = new string[0];
            ValidationErrors = new ValidationError[0];
        }

        public bool Success { get; set; }

        public string[] Errors { get; set; }

        public ValidationError[] ValidationErrors { get; set; }
    }
}
