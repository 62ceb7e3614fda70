// Stands in for the enterprise server's conversion service: the system type-conversion settings and locales of ServerData.xml, and text read and written with date and number patterns in a locale.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The type conversion of the in-process server. Patterns are written as the server writes
    /// them (e.g. "yyyy-MM-dd hh:mm a", "#,##0.###") and applied with the locale's culture.
    /// </summary>
    public class InProcessConversionService : IConversionService
    {
        /// <summary>
        /// The whole number the number samples show.
        /// </summary>
        private const long SampleWhole = 1234567;

        /// <summary>
        /// The decimal number the number samples show.
        /// </summary>
        private const double SampleDecimal = 1234567.891;

        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessConversionService(ServerState state)
        {
            this.state = state;
        }

        private ServerConversionSettings Settings
        {
            get { return state.Data.conversion ?? new ServerConversionSettings(); }
        }

        public string DefaultAction { get { return Settings.DefaultAction; } }
        public string DatePattern { get { return Settings.DatePattern; } }
        public string TimePattern { get { return Settings.TimePattern; } }
        public string DateTimePattern { get { return Settings.DateTimePattern; } }
        public string WholesPattern { get { return Settings.WholesPattern; } }
        public string DecimalsPattern { get { return Settings.DecimalsPattern; } }
        public Locale Locale { get { return Settings.Locale == null ? null : new Locale(Settings.Locale.Language, Settings.Locale.Country) { Variant = Settings.Locale.Variant }; } }
        public string NullActionString { get { return Settings.NullActionString; } }
        public string NullActionBoolean { get { return Settings.NullActionBoolean; } }
        public string NullActionNumeric { get { return Settings.NullActionNumeric; } }
        public string NullActionDates { get { return Settings.NullActionDates; } }
        public string DefaultBooleanValue { get { return Settings.DefaultBooleanValue; } }
        public string DefaultDateValue { get { return Settings.DefaultDateValue; } }
        public string DefaultTimeValue { get { return Settings.DefaultTimeValue; } }
        public string DefaultDateTimeValue { get { return Settings.DefaultDateTimeValue; } }
        public string DefaultIntegerValue { get { return Settings.DefaultIntegerValue; } }
        public string DefaultLongValue { get { return Settings.DefaultLongValue; } }
        public string DefaultFloatValue { get { return Settings.DefaultFloatValue; } }
        public string DefaultDoubleValue { get { return Settings.DefaultDoubleValue; } }
        public string DefaultBigDecimalValue { get { return Settings.DefaultBigDecimalValue; } }
        public string DefaultStringValue { get { return Settings.DefaultStringValue; } }

        public LocaleDescriptor[] LocaleDescriptors
        {
            get
            {
                return (state.Data.locales ?? new LocaleDescriptor[0]).Select(descriptor => new LocaleDescriptor
                {
                    DisplayName = descriptor.DisplayName,
                    Locale = descriptor.Locale == null ? null : new Locale(descriptor.Locale.Language, descriptor.Locale.Country) { Variant = descriptor.Locale.Variant }
                }).ToArray();
            }
        }

        public Date ConvertToDate(string value, Locale locale, string pattern)
        {
            return new Date(ParseDateTime(value, locale, pattern ?? DatePattern));
        }

        public Time ConvertToTime(string value, Locale locale, string pattern)
        {
            return new Time(ParseDateTime(value, locale, pattern ?? TimePattern));
        }

        public DateTime ConvertToDateTime(string value, Locale locale, string pattern)
        {
            return ParseDateTime(value, locale, pattern ?? DateTimePattern);
        }

        public long ConvertToLong(string value, Locale locale, string pattern)
        {
            decimal number = ParseNumber(value, locale);
            if (decimal.Truncate(number) != number)
            {
                throw new FormatException(string.Format("'{0}' is not a whole number.", value));
            }
            return decimal.ToInt64(number);
        }

        public double ConvertToDouble(string value, Locale locale, string pattern)
        {
            return double.Parse(Trimmed(value), NumberStyles.Float | NumberStyles.AllowThousands, Culture(locale));
        }

        public BigDecimal ConvertToBigDecimal(string value, Locale locale, string pattern)
        {
            return new BigDecimal(ParseNumber(value, locale));
        }

        public string FormatDate(Locale locale, string pattern)
        {
            return DateTime.Now.ToString(NetPattern(pattern ?? DatePattern), Culture(locale));
        }

        public string FormatTime(Locale locale, string pattern)
        {
            return DateTime.Now.ToString(NetPattern(pattern ?? TimePattern), Culture(locale));
        }

        public string FormatDateTime(Locale locale, string pattern)
        {
            return DateTime.Now.ToString(NetPattern(pattern ?? DateTimePattern), Culture(locale));
        }

        public string FormatLong(Locale locale, string pattern)
        {
            return SampleWhole.ToString(pattern ?? WholesPattern ?? "0", Culture(locale));
        }

        public string FormatDouble(Locale locale, string pattern)
        {
            return SampleDecimal.ToString(pattern ?? DecimalsPattern ?? "0.###", Culture(locale));
        }

        private static DateTime ParseDateTime(string value, Locale locale, string pattern)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return DateTime.ParseExact(value.Trim(), NetPattern(pattern), Culture(locale), DateTimeStyles.AllowWhiteSpaces);
        }

        private static decimal ParseNumber(string value, Locale locale)
        {
            return decimal.Parse(Trimmed(value), NumberStyles.Number | NumberStyles.AllowExponent, Culture(locale));
        }

        private static string Trimmed(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return value.Trim();
        }

        /// <summary>
        /// The culture of the locale; the invariant culture when the system has none of that name.
        /// </summary>
        private static CultureInfo Culture(Locale locale)
        {
            if (locale == null || string.IsNullOrEmpty(locale.Language))
            {
                return CultureInfo.InvariantCulture;
            }
            try
            {
                return CultureInfo.GetCultureInfo(string.IsNullOrEmpty(locale.Country) ? locale.Language : locale.Language + "-" + locale.Country);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        /// <summary>
        /// The .NET form of a server date pattern: "a" (am/pm) becomes "tt", "E" (day name) "ddd"
        /// or "dddd", "S" (milliseconds) "f", "Z" / "z" the offset; quoted text stays.
        /// </summary>
        private static string NetPattern(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                return "G";
            }
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < pattern.Length)
            {
                char c = pattern[i];
                if (c == '\'')
                {
                    int end = pattern.IndexOf('\'', i + 1);
                    end = end < 0 ? pattern.Length - 1 : end;
                    result.Append(pattern, i, end - i + 1);
                    i = end + 1;
                    continue;
                }
                int run = 1;
                while (i + run < pattern.Length && pattern[i + run] == c)
                {
                    run++;
                }
                switch (c)
                {
                    case 'a':
                        result.Append("tt");
                        break;
                    case 'E':
                        result.Append(run >= 4 ? "dddd" : "ddd");
                        break;
                    case 'S':
                        result.Append(new string('f', Math.Min(run, 7)));
                        break;
                    case 'Z':
                    case 'z':
                        result.Append("zzz");
                        break;
                    case 'k':
                        result.Append(new string('H', Math.Min(run, 2)));
                        break;
                    case 'K':
                        result.Append(new string('h', Math.Min(run, 2)));
                        break;
                    default:
                        result.Append(c, run);
                        break;
                }
                i += run;
            }
            return result.ToString();
        }
    }
}
