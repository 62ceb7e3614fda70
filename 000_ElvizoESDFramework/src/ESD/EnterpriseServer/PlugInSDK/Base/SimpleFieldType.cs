using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// A single-valued type known by name, e.g. "string", "integer" or "date". Names the type
    /// manager defines as sub-types (e.g. a zip code as an integer) are held as strings unless
    /// they are one of the basic names.
    /// </summary>
    public class SimpleFieldType : FieldType
    {
        /// <summary>
        /// Basic type names and the CLR types that hold their values, in one table for both ways.
        /// </summary>
        private static readonly Tuple<string, Type>[] typeNames =
        {
            Tuple.Create("string", typeof(string)),
            Tuple.Create("boolean", typeof(bool)),
            Tuple.Create("integer", typeof(int)),
            Tuple.Create("long", typeof(long)),
            Tuple.Create("float", typeof(float)),
            Tuple.Create("double", typeof(double)),
            Tuple.Create("bigdecimal", typeof(BigDecimal)),
            Tuple.Create("date", typeof(Date)),
            Tuple.Create("datetime", typeof(DateTime)),
            Tuple.Create("time", typeof(Time))
        };

        /// <summary>
        /// Creates a type without a name; its values are strings.
        /// </summary>
        public SimpleFieldType()
        {
        }

        /// <summary>
        /// Creates the type of the given name.
        /// </summary>
        /// <param name="name">The type's name, e.g. "integer".</param>
        public SimpleFieldType(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the CLR type that holds values of this type: the one of its basic name, otherwise
        /// string.
        /// </summary>
        public Type Type
        {
            get
            {
                foreach (Tuple<string, Type> entry in typeNames)
                {
                    if (entry.Item1 == Name)
                    {
                        return entry.Item2;
                    }
                }
                return typeof(string);
            }
        }

        /// <summary>
        /// Returns the basic type name whose values the given CLR type holds, e.g. "integer" for
        /// System.Int32; "string" for any type without a name of its own.
        /// </summary>
        /// <param name="type">The CLR type of a value or column.</param>
        public static string GetNameFor(Type type)
        {
            foreach (Tuple<string, Type> entry in typeNames)
            {
                if (entry.Item2 == type)
                {
                    return entry.Item1;
                }
            }
            return "string";
        }
    }
}
