/*
 * Treats two fields as equal when their names match, so LINQ set operations pair field versions by
 * name. A null name hashes like an empty string.
 */
using System.Collections.Generic;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    class FieldNameComparer : EqualityComparer<IField>
    {
        public override bool Equals(IField x, IField y)
        {
            return x.Name == y.Name;
        }

        public override int GetHashCode(IField obj)
        {
            return obj.Name == null ? string.Empty.GetHashCode() : obj.Name.GetHashCode();
        }
    }
}
