using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// One entry of a list of data types to choose from: the name it is shown by and the type.
    /// Entries sort by name.
    /// </summary>
    public class TypeListInfo : IComparable<TypeListInfo>
    {
        /// <summary>
        /// Creates an entry for a type that exists already.
        /// </summary>
        public TypeListInfo(string name, IFieldType fieldType)
            : this(name, fieldType, false)
        {
        }

        /// <summary>
        /// Creates an entry.
        /// </summary>
        /// <param name="name">The name the type is shown by.</param>
        /// <param name="fieldType">The type.</param>
        /// <param name="isNew">Whether the type is being created rather than one that exists.</param>
        public TypeListInfo(string name, IFieldType fieldType, bool isNew)
        {
            Name = name;
            FieldType = fieldType;
            IsNew = isNew;
        }

        /// <summary>
        /// Gets the name the type is shown by.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public IFieldType FieldType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the type is being created rather than one that exists.
        /// </summary>
        public bool IsNew { get; private set; }

        /// <summary>
        /// Orders entries by name, ignoring case.
        /// </summary>
        public int CompareTo(TypeListInfo other)
        {
            return other == null ? 1 : string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the name the type is shown by.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
