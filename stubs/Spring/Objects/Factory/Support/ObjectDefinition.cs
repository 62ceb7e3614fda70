// Stand-in for Spring.NET's object definition classes (Spring.Objects.Factory.Support): one named object's recipe, set up in code.
using System;
using Spring.Objects.Factory.Config;

namespace Spring.Objects.Factory.Support
{
    /// <summary>
    /// How the container makes the object of one name: a type and its constructor arguments, or a
    /// factory; then an optional configurer.
    /// </summary>
    public class ObjectDefinition : IObjectDefinition
    {
        private readonly ConstructorArgumentValues constructorArgumentValues = new ConstructorArgumentValues();

        /// <summary>
        /// A definition that makes a new instance of the type, with its constructor arguments, for each
        /// request (set <see cref="IsSingleton"/> to share one).
        /// </summary>
        public ObjectDefinition(Type objectType)
        {
            if (objectType == null)
            {
                throw new ArgumentNullException("objectType");
            }
            ObjectType = objectType;
        }

        /// <summary>
        /// A definition that makes its object with the factory and then sets it up with the
        /// configurer (which may be null).
        /// </summary>
        public ObjectDefinition(Func<object> factory, Action<object> configurer, bool isSingleton)
        {
            Factory = factory;
            Configurer = configurer;
            IsSingleton = isSingleton;
        }

        public Type ObjectType { get; private set; }

        public ConstructorArgumentValues ConstructorArgumentValues
        {
            get { return constructorArgumentValues; }
        }

        public bool IsSingleton { get; set; }

        public Func<object> Factory { get; private set; }

        public Action<object> Configurer { get; private set; }
    }
}
