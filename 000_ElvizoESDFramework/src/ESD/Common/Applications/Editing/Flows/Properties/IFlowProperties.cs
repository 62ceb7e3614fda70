using System;

namespace Elvizo.ESD.Common.Applications.Editing.Flows.Properties
{
    /// <summary>
    /// The header values of an open flow shown in its properties: who made and changed it and when,
    /// and its version where the flow kind has one.
    /// </summary>
    public interface IFlowProperties
    {
    }
}
