using System;
using System.Globalization;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// A calendar date without a time of day, the value of a "date" field.
    /// </summary>
    [Serializable]
    public struct Date : IEquatable<Date>, IComparable<Date>
    {
        private const string Format = "yyyy-MM-dd";

        private readonly DateTime value;

        /// <summary>
        /// Creates the date of the given date-time; its time of day is dropped.
        /// </summary>
        public Date(DateTime dateTime)
        {
            value = dateTime.Date;
        }

        /// <summary>
        /// Returns the date as a date-time at midnight.
        /// </summary>
        public DateTime ToDateTime()
        {
            return value;
        }

        /// <summary>
        /// Reads a date from text: "yyyy-MM-dd", or any date the invariant culture reads.
        /// </summary>
        /// <exception cref="FormatException">The text is not a date.</exception>
        public static Date Parse(string s)
        {
            DateTime dateTime;
            if (!DateTime.TryParseExact(s, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                dateTime = DateTime.Parse(s, CultureInfo.InvariantCulture);
            }
            return new Date(dateTime);
        }

        /// <summary>
        /// Returns the date as "yyyy-MM-dd".
        /// </summary>
        public override string ToString()
        {
            return value.ToString(Format, CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public bool Equals(Date other)
        {
            return value == other.value;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is Date && Equals((Date)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <inheritdoc />
        public int CompareTo(Date other)
        {
            return value.CompareTo(other.value);
        }
    }
}
