using System.Collections.Generic;

namespace Elvizo.ESD.Dataflows.Stages
{
  /// <summary>
  /// This is the class that wraps an ArrayList of StageInfo objects.
  /// </summary>
  public class StageInfoCollection : System.Collections.CollectionBase
  {
    /// <summary>
    /// The constructor
    /// </summary>
    public StageInfoCollection()
    {
    }

    /// <summary>
    /// Adds a StageInfo object to the collection.
    /// </summary>
    /// <param name="stageInfo">The StageInfo object to add.</param>
    /// <returns>The index at which the StageInfo was added.</returns>
    public int Add(StageInfo stageInfo)
    {
      // Returns the index the item was added at.
      return List.Add(stageInfo);
    }

    /// <summary>
    /// Removes a StageInfo object from the collection.
    /// </summary>
    /// <param name="stageInfo">The StageInfo object to remove.</param>
    public void Remove(StageInfo stageInfo)
    {
      // Removes the first equal item; does nothing when the item is absent.
      List.Remove(stageInfo);
    }

    /// <summary>
    /// Inserts a StageInfo object into the collection at the specified index.
    /// </summary>
    /// <param name="index">The index to insert the StageInfo into.</param>
    /// <param name="stageInfo">The StageInfo instance to insert.</param>
    public void Insert(int index, StageInfo stageInfo)
    {
      // Throws ArgumentOutOfRangeException when index is above Count.
      List.Insert(index, stageInfo);
    }

    /// <summary>
    /// Gets or sets a StageInfo at a given index.
    /// </summary>
    /// <param name="index">The index of the StageInfo to find.</param>
    /// <returns>The StageInfo with the specified index.</returns>
    public StageInfo this[int index]
    {
      get
      {
        return this.List[index] as StageInfo;
      }
      set
      {
        List[index] = value;
      }
    }

  }

}
