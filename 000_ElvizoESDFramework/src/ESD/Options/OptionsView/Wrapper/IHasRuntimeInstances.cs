namespace Elvizo.ESD.Options.OptionsView.Wrapper
{
    /// <summary>
    /// A view whose stage can run as several runtime instances.
    /// </summary>
    public interface IHasRuntimeInstances
    {
        bool HasRuntimeInstances { get; set; }
    }
}
