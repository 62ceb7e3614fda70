/*
 * Exposes a dataflow's own type conversion settings (date, time and number patterns, locale and
 * null actions) through IDataflowTypeConversionOptions. Each getter reads the dataflow's
 * conversion metadata at call time and forwards one value. It returns null when the dataflow is
 * null or its metadata is not a DataflowMetadata. Nothing is cached, so a change to the dataflow's
 * metadata shows on the next read.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.TypeConversion
{
    /// <summary>
    /// Dataflow's implementation of IDataflowTypeConversionOptions
    /// </summary>
    public class DataflowTypeConversionOptionsImpl : IDataflowTypeConversionOptions
    {
        /// <summary>
        /// May be null, since the constructor does not check it; the getters treat a null dataflow
        /// as having no settings.
        /// </summary>
        private readonly Dataflow dataflow;

        public DataflowTypeConversionOptionsImpl(Dataflow dataflow)
        {
            this.dataflow = dataflow;
        }

        /// <summary>
        /// Null unless the dataflow exists and its Metadata is a DataflowMetadata. A
        /// DataflowMetadata whose ConversionMetadata is null also gives null, and the getters below
        /// treat both cases the same.
        /// </summary>
        private ConversionMetadata ConversionMetadata
        {
            get
            {
                if (dataflow != null
                    && dataflow.Metadata is DataflowMetadata)
                {
                    return ((DataflowMetadata)dataflow.Metadata).ConversionMetadata;
                }

                return null;
            }
        }

        public string DatePattern
        {
            get
            {
                // A null return means no dataflow-level value. This class never substitutes the
                // system value that SystemTypeConversionOptionsImpl reports.
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.DatePattern;
            }
        }

        public string TimePattern
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.TimePattern;
            }
        }

        public string DateTimePattern
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.DateTimePattern;
            }
        }

        public string WholesPattern
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.WholesPattern;
            }
        }

        public string DecimalsPattern
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.DecimalsPattern;
            }
        }

        public Locale Locale
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.Locale;
            }
        }

        public string NullActionString
        {
            get
            {
                // The four NullAction getters follow the same rule: each returns the metadata's
                // string as stored, or null when there is no conversion metadata.
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.NullActionString;
            }
        }

        public string NullActionBoolean
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.NullActionBoolean;
            }
        }

        public string NullActionNumeric
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.NullActionNumeric;
            }
        }

        public string NullActionDates
        {
            get
            {
                if (ConversionMetadata == null)
                {
                    return null;
                }

                return ConversionMetadata.NullActionDates;
            }
        }
    }
}
