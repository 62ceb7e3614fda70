using System;

using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Dataflows.BuiltIns.Views
{
    /// <summary>
    /// Wraps a field for display in the field view.
    /// </summary>
    public class FieldWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldWrapper"/> class.
        /// </summary>
        /// <param name="newField">Field to wrap.</param>
        /// <param name="expose">True if the field is exposed.</param>
        public FieldWrapper(IField newField, bool expose)
        {
            // This check keeps Field non-null, which TypeName, IsSupportedType and ToString rely
            // on without their own checks.
            if (newField == null)
            {
                throw new ArgumentNullException("newField");
            }

            // Field is set only here. IsCustom is not set by the constructor and stays false until
            // a caller sets it.
            Field = newField;
            IsExposed = expose;
        }

        /// <summary>
        /// Gets the wrapped field.
        /// </summary>
        public IField Field { get; private set; }

        /// <summary>
        /// Gets or sets whether the field is exposed.
        /// </summary>
        public bool IsExposed { get; set; }

        /// <summary>
        /// Gets or sets whether the field is a custom field.
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// Gets the name of the field's type.
        /// </summary>
        public string TypeName
        {
            get { return FieldHelper.GetTypeName(Field.FieldType); }
        }

        /// <summary>
        /// Gets whether the field's type is supported.
        /// </summary>
        public bool IsSupportedType
        {
            get { return FieldHelper.IsSupportedType(Field.FieldType); }
        }

        /// <summary>
        /// Returns the field name, or a placeholder if the field has no name.
        /// </summary>
        /// <returns>Display text.</returns>
        public override string ToString()
        {
            string name = Field.Name;
            // ToString is the display text, so a null or empty name shows a placeholder instead of
            // a blank entry.
            if (string.IsNullOrEmpty(name))
            {
                name = Resources.UnnamedField;
            }

            return name;
        }
    }
}
