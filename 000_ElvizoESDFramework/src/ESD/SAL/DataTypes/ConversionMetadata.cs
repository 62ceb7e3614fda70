using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A dataflow's type-conversion settings (or the system ones): patterns, locale, null actions and default values.
    /// </summary>
    [Serializable]
    public class ConversionMetadata
    {
        /// <summary>
        /// What a failed conversion does ("UseDefaultValue", ...).
        /// </summary>
        public string DefaultAction { get; set; }

        /// <summary>
        /// The date pattern.
        /// </summary>
        public string DatePattern { get; set; }

        /// <summary>
        /// The time pattern.
        /// </summary>
        public string TimePattern { get; set; }

        /// <summary>
        /// The date-time pattern.
        /// </summary>
        public string DateTimePattern { get; set; }

        /// <summary>
        /// The integer and long pattern.
        /// </summary>
        public string WholesPattern { get; set; }

        /// <summary>
        /// The float and double pattern.
        /// </summary>
        public string DecimalsPattern { get; set; }

        /// <summary>
        /// The locale.
        /// </summary>
        public Locale Locale { get; set; }

        /// <summary>
        /// What a null string does.
        /// </summary>
        public string NullActionString { get; set; }

        /// <summary>
        /// What a null boolean does.
        /// </summary>
        public string NullActionBoolean { get; set; }

        /// <summary>
        /// What a null number does.
        /// </summary>
        public string NullActionNumeric { get; set; }

        /// <summary>
        /// What a null date does.
        /// </summary>
        public string NullActionDates { get; set; }

        /// <summary>
        /// The default boolean value.
        /// </summary>
        public string DefaultBooleanValue { get; set; }

        /// <summary>
        /// The default date value.
        /// </summary>
        public string DefaultDateValue { get; set; }

        /// <summary>
        /// The default date-time value.
        /// </summary>
        public string DefaultDateTimeValue { get; set; }

        /// <summary>
        /// The default double value.
        /// </summary>
        public string DefaultDoubleValue { get; set; }

        /// <summary>
        /// The default float and big-decimal value.
        /// </summary>
        public string DefaultFloatValue { get; set; }

        /// <summary>
        /// The default integer value.
        /// </summary>
        public string DefaultIntegerValue { get; set; }

        /// <summary>
        /// The default long value.
        /// </summary>
        public string DefaultLongValue { get; set; }

        /// <summary>
        /// The default string value.
        /// </summary>
        public string DefaultStringValue { get; set; }

        /// <summary>
        /// The default time value.
        /// </summary>
        public string DefaultTimeValue { get; set; }
    }
}
