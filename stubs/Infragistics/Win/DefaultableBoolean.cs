// Stand-in for Infragistics.Win.DefaultableBoolean: a three-state flag (default, true, false).
namespace Infragistics.Win
{
    /// <summary>
    /// A boolean setting that can also be left at its default.
    /// </summary>
    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }
}
