namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// Where the stage catalog gets the stage view archives from.
    /// </summary>
    public interface IViewArchiveRetriever
    {
        /// <summary>
        /// Reloads the archives.
        /// </summary>
        void Refresh();
    }
}
