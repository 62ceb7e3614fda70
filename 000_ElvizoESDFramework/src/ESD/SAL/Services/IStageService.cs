namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's stage catalog.
    /// </summary>
    public interface IStageService
    {
        /// <summary>
        /// Loads the stage catalog.
        /// </summary>
        void Initialize();
    }
}
