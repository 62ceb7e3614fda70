/*
 * Builds a report template descriptor from a report definition that has no descriptor of its own.
 * If the definition has no report inputs, it is marked as having an embedded query and gets no
 * data sets. Otherwise it is typed "imported" and gets one required data set per input. Each data
 * set's fields come from replaying that input's field transformers in order: column mappings add
 * fields, and converters retype fields already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Reports
{
    public class EmptyReportTemplateDescriptor : ReportTemplateDescriptor
    {
        /// <summary>
        /// Constructor for EmptyReportTemplateDescriptor
        /// </summary>
        /// <param name="reportDefinition"></param>
        public EmptyReportTemplateDescriptor(ReportDefinition reportDefinition)
        {
            base.reportName = reportDefinition.reportTemplateName;
            base.tablenames = null;
            base.parameters = null;
            var reportInputs = reportDefinition.reportInputs;

            // With no inputs, dataSets and type are left unset, and only the embedded-query flag
            // is set.
            if (reportInputs == null)
            {
                base.hasEmbeddedQuery = true;
            }
            else
            {
                SetDataSets(reportInputs);
                base.type = "imported";
            }
        }

        ///<summary>
        /// Sets the dataset(s).
        /// </summary>
        /// <param name="reportInputs">Dataset(s) to add to the current report template.</param>
        private void SetDataSets(ReportInput[] reportInputs)
        {
            var length = reportInputs.Length;
            base.dataSets = new DataSetDescriptor[length];
            for (var i = 0; i < length; i++)
            {
                // Pick all the column mappings fields
                List<Field> fields = new List<Field>();
                // Order matters here: a converter can only retype a field added by an earlier
                // columnMapping transformer in the same list. Transformers with any other name are
                // ignored.
                foreach (FieldTransformerDefinition transformer in reportInputs[i].field_transformers)
                {
                    if (transformer.name == "columnMapping")
                    {
                        List<ColumnMapping> mappings = ColumnMappingFieldTransformerSettings.CreateSettings(transformer.settings).ColumnMappings;

                        // Each mapping adds one field named after its NewName. For example,
                        // mappings A→X and B→Y add fields X and Y, in that order.
                        fields.AddRange(mappings.Select(columnMapping => new Field() { Name = columnMapping.NewName, FieldType = new SimpleFieldType() }));
                    }
                    else if (transformer.name == "converter")
                    {
                        ConverterFieldTransformerSettings settings = ConverterFieldTransformerSettings.CreateSettings(transformer.settings);
                        foreach (Field field in fields)
                        {
                            // Only the first field whose name matches exactly is retyped. Any
                            // later duplicates keep their type.
                            if (field.Name.Equals(settings.FieldName))
                            {
                                var temp = field.FieldType;

                                if (temp == null)
                                {
                                    break;
                                }

                                temp.Name = settings.ToType;
                                break;
                            }
                        }
                    }
                }
                // Each data set index matches its input index, so dataSets[i] describes
                // reportInputs[i].
                base.dataSets[i] = new DataSetDescriptor() { required = true, fields = fields.ToArray() };
            }
        }
    }
}
