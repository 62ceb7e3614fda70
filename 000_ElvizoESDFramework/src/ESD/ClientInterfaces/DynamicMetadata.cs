using System.Collections.Generic;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// Reads the fields a port declares in its schema.
    /// </summary>
    public static class DynamicMetadata
    {
        /// <summary>
        /// Returns the fields of a port's schema, read anew on each call so later changes to the
        /// schema show; an empty array when there is no schema.
        /// </summary>
        /// <param name="schema">The port's schema.</param>
        /// <param name="node">The node the port belongs to.</param>
        public static IField[] GetFields(Schema schema, IDataflowNode node)
        {
            List<IField> fields = new List<IField>();

            if (schema != null && schema.fields != null)
            {
                foreach (object item in schema.fields)
                {
                    IField field = item as IField;
                    if (field != null)
                    {
                        fields.Add(field);
                    }
                }
            }

            return fields.ToArray();
        }
    }
}
