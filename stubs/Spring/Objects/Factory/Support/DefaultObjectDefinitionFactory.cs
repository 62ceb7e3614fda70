// Stand-in for Spring.NET's Spring.Objects.Factory.Support.DefaultObjectDefinitionFactory: makes an object definition for a type named by string.
using System;
using Spring.Objects.Factory.Config;

namespace Spring.Objects.Factory.Support
{
    /// <summary>
    /// Makes object definitions for types given by name.
    /// </summary>
    public class DefaultObjectDefinitionFactory
    {
        /// <summary>
        /// A per-request definition for the named type, looked up in the assemblies loaded into the domain.
        /// </summary>
        /// <param name="typeName">The type's full name, or its assembly-qualified name.</param>
        /// <param name="parent">The name of a parent definition; not supported, must be null.</param>
        /// <param name="domain">The domain whose assemblies are searched.</param>
        public IObjectDefinition CreateObjectDefinition(string typeName, string parent, AppDomain domain)
        {
            if (parent != null)
            {
                throw new NotSupportedException("Parent object definitions are not supported: " + parent);
            }
            Type type = Type.GetType(typeName);
            if (type == null)
            {
                foreach (var assembly in (domain ?? AppDomain.CurrentDomain).GetAssemblies())
                {
                    type = assembly.GetType(typeName);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            if (type == null)
            {
                throw new TypeLoadException("Cannot find type '" + typeName + "' for an object definition.");
            }
            return new ObjectDefinition(type);
        }
    }
}
