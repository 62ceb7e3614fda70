using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The options shown in an option editor.
    /// </summary>
    [Serializable]
    public class FieldDefinitionCollection : List<FieldDefinition>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public FieldDefinitionCollection()
        {
        }

        /// <summary>
        /// Adds the field definition, replacing one with the same name.
        /// </summary>
        public void AddFieldDefinition(FieldDefinition field)
        {
            int index = FindIndex(existing => existing.Name == field.Name);
            if (index >= 0)
            {
                this[index] = field;
            }
            else
            {
                Add(field);
            }
        }
    }
}
