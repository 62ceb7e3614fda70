using System.Collections;

namespace Elvizo.ESD.Dataflows.Reports
{
    /// <summary>
    /// A collection class to hold ReportInfo objects.
    /// </summary>
    /// 	<remarks>
    /// This class is a generic collection of strongly typed 
    /// ReportInfo objects.
    /// </remarks>
    /// <seealso cref="ReportInfo">ReportInfo</seealso>
    public class ReportInfoCollection : CollectionBase
    {
        /// <summary>
        /// An indexer into a ReportInfoCollection.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The ReportInfo.</returns>
        public ReportInfo this[int index]
        {
            get
            {
                // Returns null if the element is not a ReportInfo. An out-of-range index throws.
                return List[index] as ReportInfo;
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// The no argument constructor.
        /// </summary>
        public ReportInfoCollection()
            : base()
        { }

        /// <summary>
        /// An Add method for the ReportInfoCollection.
        /// </summary>
        /// <param name="stageInfo">The object to add.</param>
        /// <returns>An int.</returns>
        public int Add(ReportInfo stageInfo)
        {
            // Returns the position of the added item. Duplicates and nulls are not checked.
            return List.Add(stageInfo);
        }

        /// <summary>
        /// A Remove method for the ReportInfoCollection.
        /// </summary>
        /// <param name="stageInfo">The object to remove.</param>
        public void Remove(ReportInfo stageInfo)
        {
            // Removes only the first matching item.
            List.Remove(stageInfo);
        }


        /// <summary>
        /// An Insert method for the ReportInfoCollection.
        /// </summary>
        /// <param name="index">Where to insert.</param>
        /// <param name="stageInfo">The object to insert.</param>
        public void Insert(int index, ReportInfo stageInfo)
        {
            List.Insert(index, stageInfo);
        }
    }
}
