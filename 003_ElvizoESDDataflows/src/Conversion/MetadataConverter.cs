/*
 * Copies dataflow-level settings between the UI dataflow's DataflowMetadata and a
 * DataflowDefinition, in both directions. Most fields map one to one, and the dataflow type is
 * translated between the two enums. The maximum malformed records count and the type-conversion
 * settings are written as named string entries in the definition's properties collection, and
 * reading them back rebuilds the conversion settings through a factory. Converting to the UI model
 * also asks the dataflow service whether the flow is exposed. Both directions require
 * dataflow.Metadata to be a DataflowMetadata, because each method casts it and uses the result
 * without a null check.
 */
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.Dataflows.Conversion
{
    /// <summary>
    /// Converts between Dataflow metadata in UI model and Dataflow metadata in the other Dataflow model definition.
    /// </summary>
    public class MetadataConverter
    {
        /// <summary>
        /// Used only when reading a definition, to look up whether its ID is exposed.
        /// </summary>
        private readonly IDataflowService dataflowManager;

        /// <summary>
        /// The service is not null-checked here; a null one fails only when ConvertToDataflow
        /// reaches the exposure lookup.
        /// </summary>
        public MetadataConverter(IDataflowService dataflowManager)
        {
            this.dataflowManager = dataflowManager;
        }

        public void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            // The as-cast yields null for any other metadata type, and the first assignment then
            // throws NullReferenceException.
            DataflowMetadata metadata = dataflow.Metadata as DataflowMetadata;

            dataflowDefinition.ID = metadata.ID;
            dataflowDefinition.options = metadata.DataflowOptions;
            dataflowDefinition.version = metadata.Version;
            dataflowDefinition.vendor = metadata.Vendor;
            dataflowDefinition.CreatedBy = metadata.CreatedBy;
            dataflowDefinition.CreatedDate = metadata.CreatedOn;
            dataflowDefinition.LastModifiedBy = metadata.ModifiedBy;
            dataflowDefinition.LastModifiedDate = metadata.ModifiedOn;
            dataflowDefinition.reportConfiguration = metadata.ReportOptions;
            dataflowDefinition.notifications = dataflow.Metadata.Notifications;
            dataflowDefinition.serviceExposures = metadata.ServiceExposures;

            // Properties are appended after the plain fields, and the definition type is set last,
            // from the UI dataflow type.
            AddDefinitionProperties(dataflow, dataflowDefinition);
            this.ToDataflowDefinitionExposure(dataflow, dataflowDefinition);
        }

        public void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            DataflowMetadata metadata = dataflow.Metadata as DataflowMetadata;

            metadata.ID = dataflowDefinition.ID;
            metadata.DataflowOptions = dataflowDefinition.options;
            metadata.Version = dataflowDefinition.version;
            metadata.Vendor = dataflowDefinition.vendor;
            metadata.CreatedBy = dataflowDefinition.CreatedBy;
            metadata.CreatedOn = dataflowDefinition.CreatedDate;
            metadata.ModifiedBy = dataflowDefinition.LastModifiedBy;
            metadata.ModifiedOn = dataflowDefinition.LastModifiedDate;
            metadata.ReportOptions = dataflowDefinition.reportConfiguration;
            metadata.Notifications = dataflowDefinition.notifications;
            metadata.ServiceExposures = dataflowDefinition.serviceExposures;

            // Reads back the properties written by AddDefinitionProperties, then sets the Exposed
            // flag and the dataflow type.
            ExtractDefinitionProperties(dataflowDefinition, dataflow);
            this.FromDataflowDefinitionExposure(dataflow, dataflowDefinition);
        }

        /// <summary>
        /// Sets the <see cref="DataflowDefinition"/> exposure based on the Flow exposure.
        /// </summary>
        /// <param name="dataflow">The flow to get the exposure from.</param>
        /// <param name="dataflowDefinition">The flow definition to convert to.</param>
        private void ToDataflowDefinitionExposure(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            DataflowMetadata metadata = dataflow.Metadata as DataflowMetadata;
            // Job, Service and Subflow map to JOB, SERVICE and SUBFLOW; any other value has no
            // case, so the definition's type is left as it was.
            switch (metadata.DataflowType)
            {
                case Dataflows.DataflowType.Job:
                    dataflowDefinition.type = Elvizo.ESD.SAL.DataTypes.DataflowType.JOB;
                    break;

                case Dataflows.DataflowType.Service:
                    dataflowDefinition.type = Elvizo.ESD.SAL.DataTypes.DataflowType.SERVICE;
                    break;

                case Dataflows.DataflowType.Subflow:
                    dataflowDefinition.type = Elvizo.ESD.SAL.DataTypes.DataflowType.SUBFLOW;
                    break;
            }
        }

        /// <summary>
        /// Sets the Flow exposure based on the <see cref="DataflowDefinition"/> exposure.
        /// </summary>
        /// <param name="dataflow">The flow to convert to.</param>
        /// <param name="dataflowDefinition">The flow definition to get the exposure from.</param>
        private void FromDataflowDefinitionExposure(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            DataflowMetadata metadata = dataflow.Metadata as DataflowMetadata;
            // Exposed comes from the dataflow service by definition ID, not from the definition
            // itself, so the result depends on the service's current state.
            metadata.Exposed = this.dataflowManager.IsExposed(dataflowDefinition.ID);
            // A definition type without a case leaves the metadata's DataflowType unchanged.
            switch (dataflowDefinition.type)
            {
                case Elvizo.ESD.SAL.DataTypes.DataflowType.JOB:
                    metadata.DataflowType = Dataflows.DataflowType.Job;
                    break;  

                case Elvizo.ESD.SAL.DataTypes.DataflowType.SERVICE:
                    metadata.DataflowType = Dataflows.DataflowType.Service;
                    break;

                case Elvizo.ESD.SAL.DataTypes.DataflowType.SUBFLOW:
                    metadata.DataflowType = Dataflows.DataflowType.Subflow;
                    break;
            }
        }

        private static void AddDefinitionProperties(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            DataflowMetadata metadata = dataflow.Metadata as DataflowMetadata;

            // The count is written only when it differs from the USE_GLOBAL_DEFAULT marker; for
            // example, a setting of 50 becomes a property whose Value is the string "50".
            // Otherwise no entry is added, and reading the definition back leaves the metadata's
            // value as it was.
            if (metadata.MaximumMalformedRecords != DataflowMetadata.USE_GLOBAL_DEFAULT)
            {
                // The collection is created only when there is something to add, so a dataflow
                // with no count override and no conversion settings leaves properties null;
                // entries already present are kept and the new ones are appended.
                if (dataflowDefinition.properties == null)
                {
                    dataflowDefinition.properties = new DefinitionPropertyCollection();
                }

                DefinitionProperty property = new DefinitionProperty();

                property.Name = DataflowMetadata.MAXIMUM_MALFORMED_RECORDS_PROPERTY;
                property.Value = metadata.MaximumMalformedRecords.ToString();

                dataflowDefinition.properties.Add(property);
            }

            //Conversion
            ConversionMetadata conversionMetadata = metadata.ConversionMetadata;

            // With conversion settings present, thirteen entries are always written: the default
            // action, seven patterns, the locale and four null-value actions.
            if (conversionMetadata != null)
            {
                if (dataflowDefinition.properties == null)
                {
                    dataflowDefinition.properties = new DefinitionPropertyCollection();
                }

                DefinitionProperty defaultActionProp = new DefinitionProperty();
                // ExtractDefinitionProperties looks for this key to decide whether conversion
                // settings exist, so renaming it here stops them from being read back.
                defaultActionProp.Name = "type_converter.default.action";
                defaultActionProp.Value = conversionMetadata.DefaultAction;
                dataflowDefinition.properties.Add(defaultActionProp);

                DefinitionProperty datePatternProp = new DefinitionProperty();
                datePatternProp.Name = "type_converter.date.pattern";
                datePatternProp.Value = conversionMetadata.DatePattern;
                dataflowDefinition.properties.Add(datePatternProp);

                DefinitionProperty timePatternProp = new DefinitionProperty();
                timePatternProp.Name = "type_converter.time.pattern";
                timePatternProp.Value = conversionMetadata.TimePattern;
                dataflowDefinition.properties.Add(timePatternProp);

                DefinitionProperty dateTimePatternProp = new DefinitionProperty();
                dateTimePatternProp.Name = "type_converter.datetime.pattern";
                dateTimePatternProp.Value = conversionMetadata.DateTimePattern;
                dataflowDefinition.properties.Add(dateTimePatternProp);

                // The integer and long patterns both come from WholesPattern, so they are always
                // written with the same value.
                DefinitionProperty integerPatternProp = new DefinitionProperty();
                integerPatternProp.Name = "type_converter.integer.pattern";
                integerPatternProp.Value = conversionMetadata.WholesPattern;
                dataflowDefinition.properties.Add(integerPatternProp);

                DefinitionProperty longPatternProp = new DefinitionProperty();
                longPatternProp.Name = "type_converter.long.pattern";
                longPatternProp.Value = conversionMetadata.WholesPattern;
                dataflowDefinition.properties.Add(longPatternProp);

                // Both decimal-type patterns are written from DecimalsPattern.
                DefinitionProperty doublePatternProp = new DefinitionProperty();
                doublePatternProp.Name = "type_converter.float.pattern";
                doublePatternProp.Value = conversionMetadata.DecimalsPattern;
                dataflowDefinition.properties.Add(doublePatternProp);

                DefinitionProperty floatPatternProp = new DefinitionProperty();
                floatPatternProp.Name = "type_converter.double.pattern";
                floatPatternProp.Value = conversionMetadata.DecimalsPattern;
                dataflowDefinition.properties.Add(floatPatternProp);

                DefinitionProperty defaultLocaleProp = new DefinitionProperty();
                defaultLocaleProp.Name = "type_converter.default.locale";
                defaultLocaleProp.Value = conversionMetadata.Locale.ToString();
                dataflowDefinition.properties.Add(defaultLocaleProp);

                // The null-value actions go under the null.value.action prefix rather than
                // type_converter.
                DefinitionProperty nullActionStringProp = new DefinitionProperty();
                nullActionStringProp.Name = "null.value.action.string";
                nullActionStringProp.Value = conversionMetadata.NullActionString;
                dataflowDefinition.properties.Add(nullActionStringProp);

                DefinitionProperty nullActionBoolProp = new DefinitionProperty();
                nullActionBoolProp.Name = "null.value.action.boolean";
                nullActionBoolProp.Value = conversionMetadata.NullActionBoolean;
                dataflowDefinition.properties.Add(nullActionBoolProp);

                DefinitionProperty nullActionNumberProp = new DefinitionProperty();
                nullActionNumberProp.Name = "null.value.action.numeric";
                nullActionNumberProp.Value = conversionMetadata.NullActionNumeric;
                dataflowDefinition.properties.Add(nullActionNumberProp);

                DefinitionProperty nullActionDateProp = new DefinitionProperty();
                nullActionDateProp.Name = "null.value.action.dates";
                nullActionDateProp.Value = conversionMetadata.NullActionDates;
                dataflowDefinition.properties.Add(nullActionDateProp);

                // Exact, case-sensitive match: only when the default action is "UseDefaultValue"
                // are the ten per-type default values added, which gives 23 conversion entries
                // instead of 13.
                if (conversionMetadata.DefaultAction == "UseDefaultValue")
                {
                    DefinitionProperty boolValueProp = new DefinitionProperty();
                    boolValueProp.Name = "type_converter.boolean.default.value";
                    boolValueProp.Value = conversionMetadata.DefaultBooleanValue;
                    dataflowDefinition.properties.Add(boolValueProp);

                    DefinitionProperty dateValueProp = new DefinitionProperty();
                    dateValueProp.Name = "type_converter.date.default.value";
                    dateValueProp.Value = conversionMetadata.DefaultDateValue;
                    dataflowDefinition.properties.Add(dateValueProp);

                    DefinitionProperty dateTimeValueProp = new DefinitionProperty();
                    dateTimeValueProp.Name = "type_converter.datetime.default.value";
                    dateTimeValueProp.Value = conversionMetadata.DefaultDateTimeValue;
                    dataflowDefinition.properties.Add(dateTimeValueProp);

                    DefinitionProperty doubleValueProp = new DefinitionProperty();
                    doubleValueProp.Name = "type_converter.double.default.value";
                    doubleValueProp.Value = conversionMetadata.DefaultDoubleValue;
                    dataflowDefinition.properties.Add(doubleValueProp);

                    DefinitionProperty floatValueProp = new DefinitionProperty();
                    floatValueProp.Name = "type_converter.float.default.value";
                    floatValueProp.Value = conversionMetadata.DefaultFloatValue;
                    dataflowDefinition.properties.Add(floatValueProp);

                    DefinitionProperty decimalValueProp = new DefinitionProperty();
                    decimalValueProp.Name = "type_converter.bigdecimal.default.value";
                    decimalValueProp.Value = conversionMetadata.DefaultFloatValue;
                    dataflowDefinition.properties.Add(decimalValueProp);

                    DefinitionProperty integerValueProp = new DefinitionProperty();
                    integerValueProp.Name = "type_converter.integer.default.value";
                    integerValueProp.Value = conversionMetadata.DefaultIntegerValue;
                    dataflowDefinition.properties.Add(integerValueProp);

                    DefinitionProperty longValueProp = new DefinitionProperty();
                    longValueProp.Name = "type_converter.long.default.value";
                    longValueProp.Value = conversionMetadata.DefaultLongValue;
                    dataflowDefinition.properties.Add(longValueProp);

                    DefinitionProperty stringValueProp = new DefinitionProperty();
                    stringValueProp.Name = "type_converter.string.default.value";
                    stringValueProp.Value = conversionMetadata.DefaultStringValue;
                    dataflowDefinition.properties.Add(stringValueProp);

                    DefinitionProperty timeValueProp = new DefinitionProperty();
                    timeValueProp.Name = "type_converter.time.default.value";
                    timeValueProp.Value = conversionMetadata.DefaultTimeValue;
                    dataflowDefinition.properties.Add(timeValueProp);
                }
            }
        }

        private static void ExtractDefinitionProperties(DataflowDefinition dataflowDefinition, Dataflow dataflow)
        {
            // Without a properties collection nothing is read, so both the malformed record count
            // and the conversion settings keep their current values.
            if (dataflowDefinition.properties != null)
            {
                // This direct cast throws InvalidCastException for any other metadata type, unlike
                // the as-casts elsewhere in this class.
                DataflowMetadata metadata = (DataflowMetadata)dataflow.Metadata;
                DefinitionProperty maxRecords = dataflowDefinition.properties.Find(DataflowMetadata.MAXIMUM_MALFORMED_RECORDS_PROPERTY);

                if (maxRecords != null)
                {
                    // int.Parse throws FormatException if the stored value is not an integer,
                    // which stops the whole conversion; a stored "50" reads back as 50.
                    metadata.MaximumMalformedRecords = int.Parse(maxRecords.Value);
                }

                //Conversion
                DefinitionProperty defaultAction = dataflowDefinition.properties.Find("type_converter.default.action");

                // The default action entry marks that conversion settings were written; without it
                // ConversionMetadata is left untouched.
                if (defaultAction != null)
                {
                    // The factory reads the settings from the whole definition, using the
                    // conversion service from the ServiceFacade singleton.
                    ConversionMetadataFactory factory = new ConversionMetadataFactory(ServiceFacade.Instance.ConversionService);

                    metadata.ConversionMetadata = factory.Create(dataflowDefinition);
                    // Set after Create, so the stored default action is the one that applies,
                    // whatever the factory produced.
                    metadata.ConversionMetadata.DefaultAction = defaultAction.Value;
                }
            }
        }
    }
}
