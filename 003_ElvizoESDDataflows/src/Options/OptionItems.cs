namespace Elvizo.ESD.Dataflows.Options
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// Maintains a collection objects for option sets.
    /// </summary>
    [
    Serializable(),
    ]
     public class OptionItems : CollectionBase, ICloneable
    {
        /// <summary>
        /// Default contructor
        /// </summary>
        public OptionItems() : base()
        {
            // This is a typed wrapper over CollectionBase. It is serializable so that Clone works,
            // which requires every stored OptionItem to be serializable too.
            ;
        }

        #region Public Methods
        /// <summary>
        /// retrieve or stores the item in the list.
        /// </summary>
        public OptionItem this[int Index]
        {
            // The cast fails if a non-OptionItem entered through the untyped IList interface.
            get { return (OptionItem)List[Index]; }
            set { List[Index] = value; }
        }

        /// <summary>
        /// Adds the item to the collection.
        /// </summary>
        /// <param name="Item">Option item.</param>
        /// <returns>Index of the added item.</returns>
        public int Add(OptionItem Item)
        {
            // Duplicates are not rejected, so the same item can be added twice.
            return List.Add(Item);
        }

        /// <summary>
        /// Returns the index of the matched item.
        /// </summary>
        /// <param name="Item">Option item.</param>
        /// <returns>Index of item.</returns>
        public int IndexOf(OptionItem Item)
        {
            // Matching uses Equals, and OptionItem does not override it, so only the same instance
            // matches. Items from Clone never match their originals.
            return List.IndexOf(Item);
        }

        /// <summary>
        /// Inserts the item in the collection.
        /// </summary>
        /// <param name="Index">Collection item index.</param>
        /// <param name="Item">Option item.</param>
        public void Insert(int Index, OptionItem Item)
        {
            List.Insert(Index, Item);
        }

        /// <summary>
        /// Removes the item that matches the parameter.
        /// </summary>
        /// <param name="Item">Option item.</param>
        public void Remove(OptionItem Item)
        {
            List.Remove(Item);
        }

        /// <summary>
        /// Returns true/false if the given object is contained in the collection.
        /// </summary>
        /// <param name="Item">Option item.</param>
        /// <returns>True/false if the given object is contained in the collection.</returns>
        public bool Contains(OptionItem Item)
        {
            return List.Contains(Item);
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Produces a deep copy of this object, by using the BinaryFormatter and MemoryStream
        /// to make a copy of the collection.
        /// </summary>
        /// <returns>A deep copy of the collection.</returns>
        public object Clone()
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            // This deep-copies every item in the collection along with the list.
            bf.Serialize(ms, this);
            ms.Flush();
            // The position is reset so that Deserialize reads from the first byte.
            ms.Position = 0;

            return(bf.Deserialize(ms));
        }
        #endregion
    }
}
