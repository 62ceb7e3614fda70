using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// One error the server found when validating a flow.
    /// </summary>
    [Serializable]
    public class ValidationError
    {
        /// <summary>
        /// The level ("ERROR", "WARNING").
        /// </summary>
        [XmlAttribute]
        public string Level { get; set; }

        /// <summary>
        /// The error's text.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// The path of the (embedded) flow the error is in.
        /// </summary>
        public string Flow { get; set; }

        /// <summary>
        /// The label of the item the error is on.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// What kind of error it is.
        /// </summary>
        public validationErrorType ErrorType { get; set; }

        /// <summary>
        /// Whether ErrorType is set.
        /// </summary>
        [XmlIgnore]
        public bool TypeSpecified { get; set; }
    }
}
