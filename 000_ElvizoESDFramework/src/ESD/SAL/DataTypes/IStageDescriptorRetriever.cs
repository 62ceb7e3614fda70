namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// Where the stage catalog gets the stage descriptors from.
    /// </summary>
    public interface IStageDescriptorRetriever
    {
        /// <summary>
        /// The stage descriptors.
        /// </summary>
        StageDescriptorCollection GetStageDescriptors();
    }
}
