namespace Elvizo.ESD.Managers.Painters
{
    /// <summary>
    /// A painter that marks its node's state on the image.
    /// </summary>
    public interface IStatusPainter : IPainter
    {
        /// <summary>
        /// True when the node has not been configured yet.
        /// </summary>
        bool StageUnConfig { get; set; }

        /// <summary>
        /// True when the node has validation errors.
        /// </summary>
        bool StageError { get; set; }
    }
}
