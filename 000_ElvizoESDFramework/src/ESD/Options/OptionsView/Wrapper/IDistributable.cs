namespace Elvizo.ESD.Options.OptionsView.Wrapper
{
    /// <summary>
    /// A view whose stage can be distributed over several servers.
    /// </summary>
    public interface IDistributable
    {
        bool IsDistributable { get; set; }
    }
}
