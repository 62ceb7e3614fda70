/*
 * Builds conversion settings in two ways: a snapshot of the conversion service's system-wide
 * values, or that snapshot with each value overridden by the matching property in a dataflow
 * definition. The dataflow overload always calls the parameterless Create first, so a setting the
 * definition lacks keeps the system value. Read looks up one property and falls back when it is
 * absent. The locale is the exception: it is only replaced when its property holds a non-empty
 * string, which ParseLocale splits on underscores.
 */
using System;
using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.SAL
{
    /// <summary>
    /// Builds <see cref="ConversionMetadata"/>: the system-wide settings from the conversion
    /// service, or a dataflow's own settings from the "type_converter.*" and "null.value.action.*"
    /// properties its definition stores.
    /// </summary>
    public class ConversionMetadataFactory
    {
        /// <summary>
        /// Used only by ParseLocale, to log each locale a dataflow's definition sets.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ConversionMetadataFactory));

        /// <summary>
        /// Every value Create copies is read from this service, once per call.
        /// </summary>
        private readonly IConversionService conversionService;

        /// <summary>
        /// Creates a factory over the conversion service.
        /// </summary>
        public ConversionMetadataFactory(IConversionService conversionService)
        {
            // A null service is refused here, so Create can read the service without checking it.
            if (conversionService == null)
            {
                throw new ArgumentNullException("conversionService");
            }
            this.conversionService = conversionService;
        }

        /// <summary>
        /// The system-wide settings, as the conversion service holds them now.
        /// </summary>
        public ConversionMetadata Create()
        {
            // Each call builds a new object from the service's current values, so the dataflow
            // overload can overwrite fields of its copy without touching other callers' results.
            return new ConversionMetadata
            {
                DefaultAction = conversionService.DefaultAction,
                DatePattern = conversionService.DatePattern,
                TimePattern = conversionService.TimePattern,
                DateTimePattern = conversionService.DateTimePattern,
                WholesPattern = conversionService.WholesPattern,
                DecimalsPattern = conversionService.DecimalsPattern,
                Locale = conversionService.Locale,
                NullActionString = conversionService.NullActionString,
                NullActionBoolean = conversionService.NullActionBoolean,
                NullActionNumeric = conversionService.NullActionNumeric,
                NullActionDates = conversionService.NullActionDates,
                DefaultBooleanValue = conversionService.DefaultBooleanValue,
                DefaultDateValue = conversionService.DefaultDateValue,
                DefaultDateTimeValue = conversionService.DefaultDateTimeValue,
                DefaultDoubleValue = conversionService.DefaultDoubleValue,
                DefaultFloatValue = conversionService.DefaultFloatValue,
                DefaultIntegerValue = conversionService.DefaultIntegerValue,
                DefaultLongValue = conversionService.DefaultLongValue,
                DefaultStringValue = conversionService.DefaultStringValue,
                DefaultTimeValue = conversionService.DefaultTimeValue
            };
        }

        /// <summary>
        /// The dataflow's own settings, read from its definition's properties. A setting the
        /// definition does not store takes the system-wide value.
        /// </summary>
        public ConversionMetadata Create(DataflowDefinition dataflowDefinition)
        {
            // A null definition throws rather than falling back to the system settings.
            if (dataflowDefinition == null)
            {
                throw new ArgumentNullException("dataflowDefinition");
            }
            // Starting from the system snapshot is what gives every setting the definition does
            // not store its system-wide value.
            ConversionMetadata metadata = Create();
            DefinitionPropertyCollection properties = dataflowDefinition.properties;
            // A definition with no property collection yields the system settings unchanged.
            if (properties == null)
            {
                return metadata;
            }

            // Each line passes the current value as the fallback, so a missing property leaves it
            // as copied from the service; a present property replaces it even when its value is
            // null or empty.
            metadata.DefaultAction = Read(properties, "type_converter.default.action", metadata.DefaultAction);
            metadata.DatePattern = Read(properties, "type_converter.date.pattern", metadata.DatePattern);
            metadata.TimePattern = Read(properties, "type_converter.time.pattern", metadata.TimePattern);
            metadata.DateTimePattern = Read(properties, "type_converter.datetime.pattern", metadata.DateTimePattern);
            // The "integer" key feeds WholesPattern and, below, the "float" key feeds
            // DecimalsPattern.
            metadata.WholesPattern = Read(properties, "type_converter.integer.pattern", metadata.WholesPattern);
            metadata.DecimalsPattern = Read(properties, "type_converter.float.pattern", metadata.DecimalsPattern);
            // Unlike the other settings, the locale is read with a null fallback and only applied
            // when non-empty, so an empty "type_converter.default.locale" keeps the system locale.
            string locale = Read(properties, "type_converter.default.locale", null);
            if (!string.IsNullOrEmpty(locale))
            {
                // The stored text is parsed into a new Locale rather than copied as a string.
                metadata.Locale = ParseLocale(locale);
            }
            // The four null actions are plain strings taken as stored.
            metadata.NullActionString = Read(properties, "null.value.action.string", metadata.NullActionString);
            metadata.NullActionBoolean = Read(properties, "null.value.action.boolean", metadata.NullActionBoolean);
            metadata.NullActionNumeric = Read(properties, "null.value.action.numeric", metadata.NullActionNumeric);
            metadata.NullActionDates = Read(properties, "null.value.action.dates", metadata.NullActionDates);
            metadata.DefaultBooleanValue = Read(properties, "type_converter.boolean.default.value", metadata.DefaultBooleanValue);
            metadata.DefaultDateValue = Read(properties, "type_converter.date.default.value", metadata.DefaultDateValue);
            metadata.DefaultDateTimeValue = Read(properties, "type_converter.datetime.default.value", metadata.DefaultDateTimeValue);
            metadata.DefaultDoubleValue = Read(properties, "type_converter.double.default.value", metadata.DefaultDoubleValue);
            metadata.DefaultFloatValue = Read(properties, "type_converter.float.default.value", metadata.DefaultFloatValue);
            metadata.DefaultIntegerValue = Read(properties, "type_converter.integer.default.value", metadata.DefaultIntegerValue);
            metadata.DefaultLongValue = Read(properties, "type_converter.long.default.value", metadata.DefaultLongValue);
            metadata.DefaultStringValue = Read(properties, "type_converter.string.default.value", metadata.DefaultStringValue);
            metadata.DefaultTimeValue = Read(properties, "type_converter.time.default.value", metadata.DefaultTimeValue);
            return metadata;
        }

        /// <summary>
        /// Returns the stored value of the named property, or the fallback when Find returns null.
        /// </summary>
        private static string Read(DefinitionPropertyCollection properties, string name, string fallback)
        {
            DefinitionProperty property = properties.Find(name);
            return property != null ? property.value : fallback;
        }

        /// <summary>
        /// Reads a locale written as "language_COUNTRY_variant".
        /// </summary>
        private static Locale ParseLocale(string text)
        {
            // Example: "en_US_POSIX" gives language "en", country "US" and variant "POSIX"; "en"
            // alone gives country as the empty string and no variant. Parts after the third are
            // ignored, so "a_b_c_d" sets variant "c".
            string[] parts = text.Split('_');
            // The country is passed as the empty string, not null, when the text has no
            // underscore.
            Locale locale = new Locale(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
            // The variant is only set when a third part exists; otherwise the Locale keeps
            // whatever its constructor gave it.
            if (parts.Length > 2)
            {
                locale.Variant = parts[2];
            }
            // Logs the parsed locale through its ToString at debug level.
            log.DebugFormat("Dataflow conversion locale {0}", locale);
            return locale;
        }
    }
}
