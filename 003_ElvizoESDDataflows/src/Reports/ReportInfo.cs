using System;
using log4net;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Reports
{
    /// <summary>
    /// Information about report template definitions.
    /// </summary>
    /// 	<remarks>
    /// This class represents information about report template definitions.  Objects
    /// of this type are intended to be used in collections such as ReportInfoMap.
    /// </remarks>
    /// <seealso cref="ReportInfoMap">ReportInfoMap</seealso>
    public class ReportInfo
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ReportInfo));

        private ReportTemplateDescriptor descriptor;

        /// <summary>
        /// The name of the report stage definition.
        /// </summary>
        public string Name
        {
            // Reads and writes the descriptor itself, so renaming a ReportInfo renames the
            // template descriptor too.
            get { return descriptor.reportName; }
            set { descriptor.reportName = value; }
        }

        /// <summary>
        /// The descriptor.
        /// </summary>
        public ReportTemplateDescriptor Descriptor
        {
            get { return descriptor; }
        }

        /// <summary>
        /// Construct a new instance from a ReportTemplateDescriptor.
        /// </summary>
        /// <param name="descriptor">The report template descriptor.</param>
        public ReportInfo(ReportTemplateDescriptor descriptor)
        {
            // A null descriptor is refused, because Name and every caller use it without checking.
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }

            this.descriptor = descriptor;

            log.DebugFormat("ReportInfo constructed. Descriptor - {0}", Name);
        }
    }
}
