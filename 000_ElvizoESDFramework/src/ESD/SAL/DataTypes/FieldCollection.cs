using System.Collections;
using System.Collections.Generic;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A list of fields, searched by name.
    /// </summary>
    public class FieldCollection : List<IField>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public FieldCollection()
        {
        }

        /// <summary>
        /// Creates a collection holding the fields of the list, in order; entries that are not
        /// fields are skipped. A null list gives an empty collection.
        /// </summary>
        public FieldCollection(IList fields)
        {
            if (fields != null)
            {
                foreach (object item in fields)
                {
                    IField field = item as IField;
                    if (field != null)
                    {
                        Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first field with the name, or null.
        /// </summary>
        public IField FindByName(string name)
        {
            return Find(field => field != null && field.Name == name);
        }

        /// <summary>
        /// Appends the fields of the list whose names this collection does not hold yet.
        /// </summary>
        public void Merge(IList fields)
        {
            if (fields == null)
            {
                return;
            }
            foreach (object item in fields)
            {
                IField field = item as IField;
                if (field != null && FindByName(field.Name) == null)
                {
                    Add(field);
                }
            }
        }
    }
}
