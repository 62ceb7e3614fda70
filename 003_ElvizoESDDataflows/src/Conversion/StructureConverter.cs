/*
 * Runs a configurable list of IDataflowConverter instances over a dataflow and its definition, in
 * array order, in the one direction chosen by the public entry point. Every converter works on the
 * same pair of objects, so later converters see what earlier ones wrote.
 */
using System;
using Elvizo.ESD.Dataflows.Conversion.Converters;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Dataflows.Conversion
{
    public class StructureConverter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (StructureConverter));

        /// <summary>
        /// A null array means no conversion at all, only a warning; an empty array runs nothing and
        /// logs no warning.
        /// </summary>
        public IDataflowConverter[] DataflowConverters { get; set; }

        public void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            this.Convert(dataflow, dataflowDefinition, true);
        }

        public void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            this.Convert(dataflow, dataflowDefinition, false);
        }

        /// <summary>
        /// True calls ConvertToDataflowDefinition on each converter; false calls ConvertToDataflow.
        /// </summary>
        private void Convert(Dataflow dataflow, DataflowDefinition dataflowDefinition, Boolean toDefinition)
        {
            log.Debug("Starting conversion.");

            if (this.DataflowConverters != null)
            {
                foreach (IDataflowConverter converter in this.DataflowConverters)
                {
                    // The first converter to throw stops the loop, so the converters after it
                    // never run.
                    try
                    {
                        if (toDefinition)
                        {
                            converter.ConvertToDataflowDefinition(dataflow, dataflowDefinition);
                        }
                        else
                        {
                            converter.ConvertToDataflow(dataflow, dataflowDefinition);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing converter is logged and the error is passed on to the caller,
                        // so a partly converted result is never returned as if complete.
                        log.Error(String.Format("Converter {0} had an error: {1}", converter.GetType().FullName, e));
                        throw;
                    }
                }
            }
            else
            {
                log.Warn("StructureConverter doesn't have any converters registered!");
            }
        }
    }
}
