/*
 * Converts strings into typed values through a shared IConversionService, using the service's
 * locale and the pattern it holds for each kind of value. To picks a typed method from the target
 * type and returns the string unchanged for any type it does not list. Each typed method catches
 * any exception from the service, logs it at debug level, and then parses the service's default
 * string for that type, or returns null when no default is set. The service sits in a static
 * field, so replacing it through ConversionService changes the result of every later call in the
 * process.
 */
using System;
using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.Services;
using BigDecimal = Elvizo.ESD.EnterpriseServer.PlugInSDK.Base.BigDecimal;

namespace Elvizo.ESD.Dataflows.ExtensionMethods
{
    public static class StringExtensions
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(StringExtensions));
        /// <summary>
        /// Read once when the type is initialized; a different service published later by
        /// ServiceFacade is not picked up unless it is assigned through the setter.
        /// </summary>
        private static IConversionService conversionService = ServiceFacade.Instance.ConversionService;

        public static IConversionService ConversionService {
            get { return conversionService; }
            set { conversionService = value; }
        }

        /// <summary>
        /// The result is boxed, and a failed conversion with no default gives null. For example,
        /// "12" with typeof(int) gives a boxed 12 if the service parses it, while typeof(bool) or
        /// typeof(string) returns the same string instance.
        /// </summary>
        public static object To(this string data, Type dataType)
        {
            if (dataType == typeof(Date))
                return ToDate(data);
            if (dataType == typeof(Time))
                return ToTime(data);
            if (dataType == typeof(DateTime))
                return ToDateTime(data);
            if (dataType == typeof(int))
                return ToInt(data);
            if (dataType == typeof(long))
                return ToLong(data);
            if (dataType == typeof(float))
                return ToFloat(data);
            if (dataType == typeof(double))
                return ToDouble(data);
            if (dataType == typeof(BigDecimal))
                return ToBigDecimal(data);
            return data;
        }

        public static Date? ToDate(this string s)
        {
            try
            {
                return conversionService.ConvertToDate(s, conversionService.Locale, conversionService.DatePattern);
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to Date", e);
                // The default is parsed with Date.Parse, not with the service's pattern. An
                // exception from that parse is thrown inside the catch block and so reaches the
                // caller.
                if (!string.IsNullOrEmpty(conversionService.DefaultDateValue))
                    return Date.Parse(conversionService.DefaultDateValue);
                return null;
            }
        }

        public static Time? ToTime(this string s)
        {
            try
            {
                return conversionService.ConvertToTime(s, conversionService.Locale, conversionService.TimePattern);
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to Time", e);
                if (!string.IsNullOrEmpty(conversionService.DefaultTimeValue))
                    return Time.Parse(conversionService.DefaultTimeValue);
                return null;
            }
        }

        public static DateTime? ToDateTime(this string s)
        {
            try
            {
                return conversionService.ConvertToDateTime(s, conversionService.Locale, conversionService.DateTimePattern);
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to DateTime", e);
                if (!string.IsNullOrEmpty(conversionService.DefaultDateTimeValue))
                    return DateTime.Parse(conversionService.DefaultDateTimeValue);
                return null;
            }
        }

        public static int? ToInt(this string s)
        {
            try
            {
                // An int goes through ConvertToLong and then Convert.ToInt32, so an out-of-range
                // value fails there. For example, "3000000000" parses as a long, Convert.ToInt32
                // throws OverflowException, and the catch returns the default or null.
                return Convert.ToInt32(conversionService.ConvertToLong(s, conversionService.Locale, conversionService.WholesPattern));
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to int", e);
                if (!string.IsNullOrEmpty(conversionService.DefaultIntegerValue))
                    return Convert.ToInt32(conversionService.DefaultIntegerValue);
                return null;
            }
        }

        public static long? ToLong(this string s)
        {
            try
            {
                return Convert.ToInt64(conversionService.ConvertToLong(s, conversionService.Locale, conversionService.WholesPattern));
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to long", e);
                if (!string.IsNullOrEmpty(conversionService.DefaultLongValue))
                    return Convert.ToInt64(conversionService.DefaultLongValue);
                return null;
            }
        }

        public static float? ToFloat(this string s)
        {
            try
            {
                // A float is parsed with the double pattern. Converting that double to float gives
                // infinity rather than throwing when it is out of float range.
                return Convert.ToSingle(conversionService.ConvertToDouble(s, conversionService.Locale, conversionService.DecimalsPattern));
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to float", e);
                if (!string.IsNullOrEmpty(conversionService.DefaultFloatValue))
                    return Convert.ToSingle(conversionService.DefaultFloatValue);
                return null;
            }
        }

        public static double? ToDouble(this string s)
        {
            try
            {
                return Convert.ToDouble(conversionService.ConvertToDouble(s, conversionService.Locale, conversionService.DecimalsPattern));
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to double", e);
                if (!string.IsNullOrEmpty(conversionService.DefaultDoubleValue))
                    return Convert.ToDouble(conversionService.DefaultDoubleValue);
                return null;
            }
        }

        public static BigDecimal? ToBigDecimal(this string s)
        {
            try
            {
                // BigDecimal shares DecimalsPattern with float and double, so changing that
                // pattern affects all three.
                return conversionService.ConvertToBigDecimal(s, conversionService.Locale, conversionService.DecimalsPattern);
            }
            catch (Exception e)
            {
                log.Debug("Error converting string to BigDecimal", e);
                if (!string.IsNullOrEmpty(conversionService.DefaultBigDecimalValue))
                    return BigDecimal.Parse(conversionService.DefaultBigDecimalValue);
                return null;
            }
        }
    }
}
