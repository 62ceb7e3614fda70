/*
 * Holds a stage's ID and label together with its option definitions; every property can be read
 * and replaced freely. The default constructor leaves all three values null, so code reading
 * Options must handle that case.
 */
namespace Elvizo.ESD.Dataflows.Options
{
    using Elvizo.ESD.SAL.DataTypes;
    using Elvizo.ESD.SAL;

    /// <summary>
    /// Maintains a stage level option object.
    /// </summary>
    public class StageOptionsItem
    {
        #region Private Members
        private string  _stageID;
        private string  _stageLabel;
        private FieldDefinitionCollection _options;
        #endregion

        #region Constructors
        /// <summary>
        /// Default contructor
        /// </summary>
        public StageOptionsItem()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="StageID">Stage ID.</param>
        /// <param name="StageLabel">Stage label.</param>
        /// <param name="Options">Stage options.</param>
        public StageOptionsItem(
            string StageID, 
            string StageLabel,
            FieldDefinitionCollection Options)
        {
            // Values are stored as given, with no null or empty checks.
            this._stageID = StageID;
            this._stageLabel = StageLabel;
            this._options = Options;

        }
        #endregion

        #region Public Properties
        public string StageID
        {
            get { return this._stageID; }
            set { this._stageID = value; }
        }
        
        public string StageLabel
        {
            get { return this._stageLabel; }
            set { this._stageLabel = value; }
        }

        public FieldDefinitionCollection Options
        {
            get { return this._options; }
            set { this._options = value; }
        }
        #endregion
    }
}
