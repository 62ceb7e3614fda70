using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// An option shown as a field in the option editors.
    /// </summary>
    [Serializable]
    public class FieldDefinition
    {
        /// <summary>
        /// The option's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The option's label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The option's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The option's default value.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// The values the option may take.
        /// </summary>
        public LegalValueCollection LegalValues { get; set; }

        /// <summary>
        /// Creates an empty field definition.
        /// </summary>
        public FieldDefinition()
        {
            LegalValues = new LegalValueCollection();
        }

        /// <summary>
        /// Creates the field definition of the option.
        /// </summary>
        public FieldDefinition(Option option)
        {
            Name = option.name;
            Label = option.label;
            Description = option.description;
            DefaultValue = option.defaultValue;
            LegalValues = option.legalValues ?? new LegalValueCollection();
        }
    }
}
