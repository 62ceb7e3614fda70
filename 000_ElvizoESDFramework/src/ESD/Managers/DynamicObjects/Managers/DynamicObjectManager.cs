using System;
using System.Collections.Generic;
using log4net;
using Spring.Context;

namespace Elvizo.ESD.Managers.DynamicObjects.Managers
{
    /// <summary>
    /// Keeps objects by their own IDs and makes new ones from the object definitions of the
    /// application context it is given.
    /// </summary>
    /// <typeparam name="T">The kind of object kept.</typeparam>
    public abstract class DynamicObjectManager<T> : IDynamicObjectManager<T>, IApplicationContextAware where T : class
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DynamicObjectManager<T>));

        private readonly Dictionary<string, T> objects = new Dictionary<string, T>();

        /// <summary>
        /// The context whose object definitions <see cref="Add(string)"/> makes objects from; set by
        /// the context that makes this manager.
        /// </summary>
        public IApplicationContext ApplicationContext { get; set; }

        /// <summary>
        /// The ID the object carries.
        /// </summary>
        protected abstract string GetID(T managedObject);

        public string Add(string definitionName)
        {
            if (string.IsNullOrEmpty(definitionName))
            {
                throw new ArgumentNullException("definitionName");
            }
            if (ApplicationContext == null)
            {
                throw new InvalidOperationException("No application context to make '" + definitionName + "' from.");
            }
            object made = ApplicationContext.GetObject(definitionName);
            T managedObject = made as T;
            if (managedObject == null)
            {
                throw new InvalidOperationException(string.Format("Object definition '{0}' made a {1}, not a {2}.",
                    definitionName, made == null ? "null" : made.GetType().FullName, typeof(T).Name));
            }
            log.DebugFormat("Made {0} from definition {1}", managedObject.GetType().Name, definitionName);
            return Add(managedObject);
        }

        public string Add(T managedObject)
        {
            if (managedObject == null)
            {
                return null;
            }
            string id = GetID(managedObject);
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("The object has no ID.", "managedObject");
            }
            objects[id] = managedObject;
            return id;
        }

        public T Get(string id)
        {
            T managedObject = null;
            if (id != null)
            {
                objects.TryGetValue(id, out managedObject);
            }
            return managedObject;
        }

        public void Remove(T managedObject)
        {
            if (managedObject != null)
            {
                string id = GetID(managedObject);
                if (id != null)
                {
                    objects.Remove(id);
                }
            }
        }
    }
}
