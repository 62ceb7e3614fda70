using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's system-wide type-conversion settings and its conversions and formats.
    /// </summary>
    public interface IConversionService
    {
        /// <summary>
        /// What a failed conversion does.
        /// </summary>
        string DefaultAction { get; }

        /// <summary>
        /// The date pattern.
        /// </summary>
        string DatePattern { get; }

        /// <summary>
        /// The time pattern.
        /// </summary>
        string TimePattern { get; }

        /// <summary>
        /// The date-time pattern.
        /// </summary>
        string DateTimePattern { get; }

        /// <summary>
        /// The integer and long pattern.
        /// </summary>
        string WholesPattern { get; }

        /// <summary>
        /// The float and double pattern.
        /// </summary>
        string DecimalsPattern { get; }

        /// <summary>
        /// The locale.
        /// </summary>
        Locale Locale { get; }

        /// <summary>
        /// What a null string does.
        /// </summary>
        string NullActionString { get; }

        /// <summary>
        /// What a null boolean does.
        /// </summary>
        string NullActionBoolean { get; }

        /// <summary>
        /// What a null number does.
        /// </summary>
        string NullActionNumeric { get; }

        /// <summary>
        /// What a null date does.
        /// </summary>
        string NullActionDates { get; }

        /// <summary>
        /// The default boolean value.
        /// </summary>
        string DefaultBooleanValue { get; }

        /// <summary>
        /// The default date value.
        /// </summary>
        string DefaultDateValue { get; }

        /// <summary>
        /// The default time value.
        /// </summary>
        string DefaultTimeValue { get; }

        /// <summary>
        /// The default date-time value.
        /// </summary>
        string DefaultDateTimeValue { get; }

        /// <summary>
        /// The default integer value.
        /// </summary>
        string DefaultIntegerValue { get; }

        /// <summary>
        /// The default long value.
        /// </summary>
        string DefaultLongValue { get; }

        /// <summary>
        /// The default float value.
        /// </summary>
        string DefaultFloatValue { get; }

        /// <summary>
        /// The default double value.
        /// </summary>
        string DefaultDoubleValue { get; }

        /// <summary>
        /// The default big-decimal value.
        /// </summary>
        string DefaultBigDecimalValue { get; }

        /// <summary>
        /// The default string value.
        /// </summary>
        string DefaultStringValue { get; }

        /// <summary>
        /// The locales the server supports.
        /// </summary>
        LocaleDescriptor[] LocaleDescriptors { get; }

        /// <summary>
        /// The text read as a date.
        /// </summary>
        Date ConvertToDate(string value, Locale locale, string pattern);

        /// <summary>
        /// The text read as a time.
        /// </summary>
        Time ConvertToTime(string value, Locale locale, string pattern);

        /// <summary>
        /// The text read as a date-time.
        /// </summary>
        DateTime ConvertToDateTime(string value, Locale locale, string pattern);

        /// <summary>
        /// The text read as a whole number.
        /// </summary>
        long ConvertToLong(string value, Locale locale, string pattern);

        /// <summary>
        /// The text read as a decimal number.
        /// </summary>
        double ConvertToDouble(string value, Locale locale, string pattern);

        /// <summary>
        /// The text read as a big decimal.
        /// </summary>
        BigDecimal ConvertToBigDecimal(string value, Locale locale, string pattern);

        /// <summary>
        /// A sample date written with the pattern in the locale.
        /// </summary>
        string FormatDate(Locale locale, string pattern);

        /// <summary>
        /// A sample time written with the pattern in the locale.
        /// </summary>
        string FormatTime(Locale locale, string pattern);

        /// <summary>
        /// A sample date-time written with the pattern in the locale.
        /// </summary>
        string FormatDateTime(Locale locale, string pattern);

        /// <summary>
        /// A sample whole number written with the pattern in the locale.
        /// </summary>
        string FormatLong(Locale locale, string pattern);

        /// <summary>
        /// A sample decimal number written with the pattern in the locale.
        /// </summary>
        string FormatDouble(Locale locale, string pattern);
    }
}
