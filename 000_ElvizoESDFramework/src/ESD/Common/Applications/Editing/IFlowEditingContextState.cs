namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// Tracks whether an open flow has unsaved changes and which kinds.
    /// </summary>
    public interface IFlowEditingContextState
    {
        /// <summary>
        /// The kinds of change made since the last save, as flags.
        /// </summary>
        ChangeTypes DirtyType { get; set; }

        /// <summary>
        /// Records a change: <see cref="ChangeTypes.None"/> clears the state, any other value is
        /// added to <see cref="DirtyType"/> and makes the flow dirty.
        /// </summary>
        void SetState(ChangeTypes changeType);
    }
}
