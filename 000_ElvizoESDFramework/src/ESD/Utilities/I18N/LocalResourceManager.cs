using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using log4net;

namespace Elvizo.ESD.Utilities.I18N
{
    /// <summary>
    /// Looks up localized strings in the resources of one assembly: in one named resource, or in every
    /// resource the assembly embeds. A key found nowhere gives the key itself.
    /// </summary>
    public class LocalResourceManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LocalResourceManager));

        private readonly List<ResourceManager> resourceManagers = new List<ResourceManager>();

        /// <summary>
        /// Looks up strings in every resource embedded in the calling assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalResourceManager()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            foreach (string manifestName in assembly.GetManifestResourceNames())
            {
                if (manifestName.EndsWith(".resources", StringComparison.Ordinal))
                {
                    string baseName = manifestName.Substring(0, manifestName.Length - ".resources".Length);
                    resourceManagers.Add(new ResourceManager(baseName, assembly));
                }
            }
        }

        /// <summary>
        /// Looks up strings in the named resource of the named assembly.
        /// </summary>
        /// <param name="baseName">The resource's name without ".resources", e.g. "My.Namespace.Strings".</param>
        /// <param name="assemblyName">The (full) name of the assembly that embeds it.</param>
        public LocalResourceManager(string baseName, string assemblyName)
        {
            resourceManagers.Add(new ResourceManager(baseName, Assembly.Load(assemblyName)));
        }

        /// <summary>
        /// The string of the key in the current UI culture, or the key when no resource has it.
        /// </summary>
        public string GetString(string key)
        {
            foreach (ResourceManager resourceManager in resourceManagers)
            {
                try
                {
                    string value = resourceManager.GetString(key);
                    if (value != null)
                    {
                        return value;
                    }
                }
                catch (MissingManifestResourceException ex)
                {
                    log.Warn("Missing resource " + resourceManager.BaseName, ex);
                }
                catch (InvalidOperationException)
                {
                    // The resource holds something other than a string under this key.
                }
            }
            log.WarnFormat("No resource string {0}", key);
            return key;
        }
    }
}
