namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// One open flow in the designer, as the validators, savers and openers see it: the controller
    /// that binds the flow to its canvas.
    /// </summary>
    public interface IEditingContext
    {
        IFlowController FlowController { get; }
    }
}
