// Stand-in for Spring.NET's Spring.Objects.Factory.Config.ConstructorArgumentValues: constructor arguments by position.
using System.Collections.Generic;
using System.Linq;

namespace Spring.Objects.Factory.Config
{
    /// <summary>
    /// The arguments of an object definition's constructor, by position.
    /// </summary>
    public class ConstructorArgumentValues
    {
        private readonly SortedDictionary<int, object> indexedValues = new SortedDictionary<int, object>();

        /// <summary>
        /// Sets the argument at the given position, replacing any set before.
        /// </summary>
        public void AddIndexedArgumentValue(int index, object value)
        {
            indexedValues[index] = value;
        }

        /// <summary>
        /// The arguments in position order.
        /// </summary>
        public object[] ToArray()
        {
            return indexedValues.Values.ToArray();
        }
    }
}
