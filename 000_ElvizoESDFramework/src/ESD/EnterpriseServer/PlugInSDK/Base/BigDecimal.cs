using System;
using System.Globalization;
using Elvizo.ESD.SAL.Utilities;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// An exact decimal number, the value of a "bigdecimal" field.
    /// </summary>
    [Serializable]
    public struct BigDecimal : IEquatable<BigDecimal>, IComparable<BigDecimal>
    {
        private readonly decimal value;

        /// <summary>
        /// Creates the number of the given decimal value.
        /// </summary>
        public BigDecimal(decimal value)
        {
            this.value = value;
        }

        /// <summary>
        /// Reads a number written with a dot as decimal separator and an optional exponent.
        /// </summary>
        /// <exception cref="FormatException">The text is not a number.</exception>
        public static BigDecimal Parse(string s)
        {
            return new BigDecimal(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the number in the given formatter's form, e.g. the server's internal form.
        /// </summary>
        public string ToString(IInternalDataTypeFormatter formatter)
        {
            return formatter.Format(this);
        }

        /// <summary>
        /// Returns the number written with a dot as decimal separator.
        /// </summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public bool Equals(BigDecimal other)
        {
            return value == other.value;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is BigDecimal && Equals((BigDecimal)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <inheritdoc />
        public int CompareTo(BigDecimal other)
        {
            return value.CompareTo(other.value);
        }
    }
}
