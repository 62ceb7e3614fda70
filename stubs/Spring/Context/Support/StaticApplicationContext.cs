// Stand-in for Spring.NET's Spring.Context.Support.StaticApplicationContext: a container whose named objects are registered in code.
using System;
using System.Collections.Generic;
using Spring.Objects.Factory.Config;
using Spring.Objects.Factory.Support;

namespace Spring.Context.Support
{
    /// <summary>
    /// A container of named objects registered in code: ready instances, singletons made on first
    /// request, and per-request objects. Objects it makes or configures that are
    /// <see cref="IApplicationContextAware"/> are handed this container.
    /// </summary>
    public class StaticApplicationContext : IConfigurableApplicationContext, IObjectDefinitionRegistry
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, IObjectDefinition> definitions = new Dictionary<string, IObjectDefinition>();
        private readonly Dictionary<string, object> singletons = new Dictionary<string, object>();
        private readonly HashSet<string> inCreation = new HashSet<string>();

        #region Registration

        /// <summary>
        /// Registers a singleton made by the factory on first request and set up by the configurer
        /// (which may be null).
        /// </summary>
        public void RegisterSingleton(string name, Func<object> factory, Action<object> configurer = null)
        {
            RegisterObjectDefinition(name, new ObjectDefinition(factory, configurer, true));
        }

        /// <summary>
        /// Registers a per-request object: each request makes a new one with the factory and sets it up
        /// with the configurer (which may be null). <see cref="ConfigureObject"/> runs the configurer on
        /// an object made elsewhere.
        /// </summary>
        public void RegisterPrototype(string name, Func<object> factory, Action<object> configurer = null)
        {
            RegisterObjectDefinition(name, new ObjectDefinition(factory, configurer, false));
        }

        /// <summary>
        /// Registers the definition under the name, replacing whatever was registered there.
        /// </summary>
        public void RegisterObjectDefinition(string name, IObjectDefinition definition)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }
            lock (sync)
            {
                singletons.Remove(name);
                definitions[name] = definition;
            }
        }

        #endregion

        #region IConfigurableApplicationContext Members

        public IObjectDefinitionRegistry ObjectFactory
        {
            get { return this; }
        }

        public object GetObject(string name)
        {
            IObjectDefinition definition;
            lock (sync)
            {
                object instance;
                if (name != null && singletons.TryGetValue(name, out instance))
                {
                    return instance;
                }
                definition = FindDefinition(name);
                if (definition.IsSingleton)
                {
                    // Made under the lock so that two threads never make two instances.
                    instance = Create(name, definition);
                    singletons[name] = instance;
                    return instance;
                }
            }
            return Create(name, definition);
        }

        public object ConfigureObject(object target, string name)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            IObjectDefinition definition;
            lock (sync)
            {
                if (name == null || !definitions.TryGetValue(name, out definition))
                {
                    throw new InvalidOperationException("No object definition named '" + name + "' to configure an object with.");
                }
            }
            definition.Configurer?.Invoke(target);
            InjectContext(target);
            return target;
        }

        public bool ContainsObject(string name)
        {
            lock (sync)
            {
                return name != null && (definitions.ContainsKey(name) || singletons.ContainsKey(name));
            }
        }

        public bool ContainsObjectDefinition(string name)
        {
            lock (sync)
            {
                return name != null && definitions.ContainsKey(name);
            }
        }

        #endregion

        private IObjectDefinition FindDefinition(string name)
        {
            IObjectDefinition definition;
            if (name == null || !definitions.TryGetValue(name, out definition))
            {
                throw new InvalidOperationException("No object named '" + name + "' is defined.");
            }
            return definition;
        }

        private object Create(string name, IObjectDefinition definition)
        {
            lock (inCreation)
            {
                if (!inCreation.Add(name))
                {
                    throw new InvalidOperationException("Object '" + name + "' depends on itself while it is being made.");
                }
            }
            try
            {
                object instance = definition.Factory != null
                    ? definition.Factory()
                    : Activator.CreateInstance(definition.ObjectType, definition.ConstructorArgumentValues.ToArray());
                if (instance == null)
                {
                    throw new InvalidOperationException("The factory of object '" + name + "' returned null.");
                }
                definition.Configurer?.Invoke(instance);
                InjectContext(instance);
                return instance;
            }
            finally
            {
                lock (inCreation)
                {
                    inCreation.Remove(name);
                }
            }
        }

        private void InjectContext(object instance)
        {
            var aware = instance as IApplicationContextAware;
            if (aware != null)
            {
                aware.ApplicationContext = this;
            }
        }
    }
}
