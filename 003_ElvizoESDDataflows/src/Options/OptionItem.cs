namespace Elvizo.ESD.Dataflows.Options
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    using Elvizo.ESD.SAL.DataTypes;

    using SAL = Elvizo.ESD.SAL;

    /// <summary>
    /// Maintains a object for the option sets collection.
    /// </summary>
    [
    Serializable(),
    ]
    public class OptionItem : ICloneable
    {
        #region OptionApplies
        /// <summary>
        /// Option Applies To enumeration
        /// </summary>
        public enum ApplysTo
        {
            /// <summary>
            /// Applies to all stages
            /// </summary>
            AllStages = 0,

            /// <summary>
            /// Applies to the selected stages
            /// </summary>
            SelectedStages = 1,
        }
        #endregion

        #region Private Members
        /// <summary>
        /// All field types must be serializable, because Clone round-trips the whole object through
        /// BinaryFormatter.
        /// </summary>
        private Option _option;
        private ApplysTo _optionTarget;
        private bool _includesTransforms;
        private OptionTargetCollection _targets;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public OptionItem()
        {
            // By default an item has a non-null legal values list, targets selected stages,
            // excludes transforms and has an empty target collection.
            this._option = new Option();
            this._option.legalValues = new LegalValueCollection();
            this._optionTarget = ApplysTo.SelectedStages;
            this._includesTransforms=false;
            this._targets = new OptionTargetCollection();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public OptionItem(Option Option, ApplysTo OptionTarget, bool IncludesTransforms, OptionTargetCollection Targets)
        {
            // The arguments are stored as given, with no copy and no null check.
            this._option = Option;
            this._optionTarget = OptionTarget;
            this._includesTransforms = IncludesTransforms;
            this._targets = Targets;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns / set the option value.
        /// </summary>
        public Option Option
        {
            get { return this._option; }
            set { this._option = value; }
        }

        /// <summary>
        /// Returns / sets the target value.
        /// </summary>
        public ApplysTo OptionTarget
        {
            get { return this._optionTarget; }
            set { this._optionTarget = value; }
        }

        /// <summary>
        /// Returns / sets the includes transform flag.
        /// </summary>
        public bool IncludesTransforms
        {
            get { return this._includesTransforms; }
            set { this._includesTransforms = value; }
        }

        /// <summary>
        /// Returns / sets the targets of the dataflow.
        /// </summary>
        public OptionTargetCollection Targets
        {
            get { return this._targets; }
            set { this._targets = value; }
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Produces a deep copy of this object, by using the BinaryFormatter and MemoryStream
        /// to make a copy of the object.
        /// </summary>
        /// <returns>A deep copy of the OptionItem object.</returns>
        public object Clone()
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            // Without the Serializable attribute on this type and its fields, Serialize throws
            // SerializationException.
            bf.Serialize(ms, this);
            ms.Flush();
            // The position is reset to the start so that Deserialize reads what was just written.
            // Left at the end, nothing would be read.
            ms.Position = 0;

            // The returned object must be cast to OptionItem. It shares no references with the
            // source.
            return(bf.Deserialize(ms));
        }
        #endregion

    }
}
