// Stand-in for Spring.NET's Spring.Context.IApplicationContextAware: objects told which container made them.
namespace Spring.Context
{
    /// <summary>
    /// An object that the container hands itself to when it makes or configures the object.
    /// </summary>
    public interface IApplicationContextAware
    {
        /// <summary>
        /// Set by the container that makes or configures this object.
        /// </summary>
        IApplicationContext ApplicationContext { set; }
    }
}
