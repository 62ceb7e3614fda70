namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// The outcome of a validation: whether it passed and the messages it produced.
    /// </summary>
    public interface IValidationResult
    {
        /// <summary>
        /// Gets a value indicating whether the validated input is valid.
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Gets the messages of the validation, one per problem.
        /// </summary>
        string[] Messages { get; }
    }
}
