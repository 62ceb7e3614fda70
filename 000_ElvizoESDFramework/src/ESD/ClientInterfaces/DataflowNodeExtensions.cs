using System.Collections;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// Look-ups of single fields on a dataflow node.
    /// </summary>
    public static class DataflowNodeExtensions
    {
        /// <summary>
        /// Returns the field of the given name that the node takes in on an input port, or null.
        /// </summary>
        public static IField GetInputField(this IDataflowNode node, string portID, string fieldName)
        {
            return FindByName(node.GetInputFields(portID), fieldName);
        }

        /// <summary>
        /// Returns the field of the given name that the node puts out on an output port, or null.
        /// </summary>
        public static IField GetOutputField(this IDataflowNode node, string portID, string fieldName)
        {
            return FindByName(node.GetOutputFields(portID), fieldName);
        }

        private static IField FindByName(IList fields, string fieldName)
        {
            if (fields != null)
            {
                foreach (object item in fields)
                {
                    IField field = item as IField;
                    if (field != null && field.Name == fieldName)
                    {
                        return field;
                    }
                }
            }
            return null;
        }
    }
}
