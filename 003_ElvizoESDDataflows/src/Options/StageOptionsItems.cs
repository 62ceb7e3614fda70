namespace Elvizo.ESD.Dataflows.Options
{
    using System;
    using System.Collections;

    /// <summary>
    /// Represents a collection of StageOptionsItem objects.
    /// </summary>
    public class StageOptionsItems : CollectionBase
    {
        /// <summary>
        /// Default contructor
        /// </summary>
        public StageOptionsItems() : base()
        {
            // This is a typed wrapper over CollectionBase. It is not serializable and has no
            // Clone, unlike OptionItems.
            ;
        }

        /// <summary>
        /// retrieve or stores object in the list.
        /// </summary>
        public StageOptionsItem this[int Index]
        {
            // The cast fails if a non-StageOptionsItem entered through the untyped IList
            // interface.
            get { return (StageOptionsItem)List[Index]; }
            set { List[Index] = value; }
        }

        /// <summary>
        /// Adds the object to the collection.
        /// </summary>
        /// <param name="Item">StageOptionsItem object.</param>
        /// <returns>Index of the added object.</returns>
        public int Add(StageOptionsItem Item)
        {
            // Duplicates are not rejected, so the same stage can appear twice.
            return List.Add(Item);
        }

        /// <summary>
        /// Returns the index of the matched object.
        /// </summary>
        /// <param name="Item">StageOptionsItem object.</param>
        /// <returns>Index of the object.</returns>
        public int IndexOf(StageOptionsItem Item)
        {
            // StageOptionsItem does not override Equals, so lookups here match only the same
            // instance and never an equal-looking copy.
            return List.IndexOf(Item);
        }

        /// <summary>
        /// Inserts the object in the collection.
        /// </summary>
        /// <param name="Index">Collection object index.</param>
        /// <param name="Item">StageOptionsItem object.</param>
        public void Insert(int Index, StageOptionsItem Item)
        {
            List.Insert(Index, Item);
        }

        /// <summary>
        /// Removes the object that matches the parameter.
        /// </summary>
        /// <param name="Item">StageOptionsItem object.</param>
        public void Remove(StageOptionsItem Item)
        {
            List.Remove(Item);
        }

        /// <summary>
        /// Returns true/false if the given object is contained in the collection.
        /// </summary>
        /// <param name="Item">StageOptionsItem object.</param>
        /// <returns>True/false if the given object is contained in the collection.</returns>
        public bool Contains(StageOptionsItem Item)
        {
            return List.Contains(Item);
        }
    }
}
