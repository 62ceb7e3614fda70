namespace Elvizo.ESD.Dataflows.Stages
{
    /// <summary>
    /// Supplies the console items (model, view and painter definitions) of the stages the
    /// server offers.
    /// </summary>
    public interface IStageItemRetriever
    {
        StageConsoleItemCollection GetStageItems();
    }
}
