namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// Common base of the field types.
    /// </summary>
    public abstract class FieldType : IFieldType
    {
        /// <summary>
        /// Gets or sets the type's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Returns the type's name.
        /// </summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
