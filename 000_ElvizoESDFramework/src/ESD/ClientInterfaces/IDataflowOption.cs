namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// An option a dataflow declares for its stages and jobs.
    /// </summary>
    public interface IDataflowOption
    {
    }
}
