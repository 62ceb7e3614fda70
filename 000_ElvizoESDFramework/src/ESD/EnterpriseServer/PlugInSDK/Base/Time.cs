using System;
using System.Globalization;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// A time of day without a date, the value of a "time" field.
    /// </summary>
    [Serializable]
    public struct Time : IEquatable<Time>, IComparable<Time>
    {
        private const string Format = "HH:mm:ss";

        /// <summary>
        /// The date a time is placed on when it is turned into a date-time.
        /// </summary>
        private static readonly DateTime baseDate = new DateTime(1970, 1, 1);

        private readonly TimeSpan value;

        /// <summary>
        /// Creates the time of day of the given date-time; its date is dropped.
        /// </summary>
        public Time(DateTime dateTime)
        {
            value = dateTime.TimeOfDay;
        }

        /// <summary>
        /// Returns the time as a date-time on 1 January 1970.
        /// </summary>
        public DateTime ToDateTime()
        {
            return baseDate.Add(value);
        }

        /// <summary>
        /// Reads a time from text: "HH:mm:ss", or any time the invariant culture reads.
        /// </summary>
        /// <exception cref="FormatException">The text is not a time.</exception>
        public static Time Parse(string s)
        {
            DateTime dateTime;
            if (!DateTime.TryParseExact(s, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                dateTime = DateTime.Parse(s, CultureInfo.InvariantCulture);
            }
            return new Time(dateTime);
        }

        /// <summary>
        /// Returns the time as "HH:mm:ss".
        /// </summary>
        public override string ToString()
        {
            return ToDateTime().ToString(Format, CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public bool Equals(Time other)
        {
            return value == other.value;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return obj is Time && Equals((Time)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <inheritdoc />
        public int CompareTo(Time other)
        {
            return value.CompareTo(other.value);
        }
    }
}
