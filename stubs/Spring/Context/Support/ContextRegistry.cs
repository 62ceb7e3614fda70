// Stand-in for Spring.NET's Spring.Context.Support.ContextRegistry: the program's current container.
using System;

namespace Spring.Context.Support
{
    /// <summary>
    /// Holds the container the program's start registered, for code that finds it through the
    /// configuration (<see cref="ContextHandler"/>).
    /// </summary>
    public static class ContextRegistry
    {
        private static volatile IApplicationContext current;

        /// <summary>
        /// Makes the context the current one, replacing any registered before.
        /// </summary>
        public static void RegisterContext(IApplicationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            current = context;
        }

        /// <summary>
        /// The current context.
        /// </summary>
        /// <exception cref="InvalidOperationException">No context has been registered.</exception>
        public static IApplicationContext GetContext()
        {
            IApplicationContext context = current;
            if (context == null)
            {
                throw new InvalidOperationException("No application context has been registered.");
            }
            return context;
        }
    }
}
