/*
 * Holds the settings of one report inside a dataflow: its type, format and default format,
 * parameters, template options, data sets, required table names, tablespace id and the data source
 * connection for an embedded query. The constructor sets every reference property to null, gives
 * the model a fresh GUID as its tracking ID and makes it a deployed report. IsDeployedReport
 * compares the report type with that default value. Connection names are read through a data
 * source service that is fetched lazily from the service facade. Shutdown only drops the dataflow
 * reference.
 */
using System;
using System.Collections.Generic;
using Elvizo.ESD.CM;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using log4net;

namespace Elvizo.ESD.Dataflows.Reports.Models
{
    /// <summary>
    /// Report Model
    /// </summary>
    public class ReportModel : IModel
    {
        /// <summary>
        /// Report type given to new models; IsDeployedReport treats only this exact, case-sensitive
        /// value as deployed.
        /// </summary>
        public const string DefaultReportType = "deployed";

        #region fields

        /// <summary>
        /// Set once per instance in the constructor and exposed through ID; it is not one of the
        /// report's stored settings.
        /// </summary>
        private readonly String Id = string.Empty;
        /// <summary>
        /// Null until GetConnectionNames is first read; it is then filled from the service facade
        /// once and reused afterwards.
        /// </summary>
        private DataSourceService DataSourceService;
        #endregion fields

        #region constructors

        public ReportModel()
        {
            // initialize fields
            TablespaceId = null;
            Tablenames = null;
            Dataflow = null;
            DefaultReportFormat = null;
            ReportFormat = null;
            TemplateParameters = null;
            Parameters = null;

            Id = Guid.NewGuid().ToString();
            ReportType = DefaultReportType;
            HasEmbeddedQuery = false;
            UseEmbeddedQuery = false;
        }

        #endregion constructors

        #region properties

        public string DataSourceConnectionName { get; set; }

        // ID used for tracking these models; don't save
        public string ID { get { return Id; } }

        /// <summary>
        /// Type of report (embedded or deployed)
        /// </summary>
        public string ReportType { get; set; }

        /// <summary>
        /// All Report Parameters
        /// </summary>
        public DefinitionProperty[] Parameters { get; set; }

        /// <summary>
        /// Template specific options
        /// </summary>
        public ReportTemplateParameter[] TemplateParameters { get; set; }

        /// <summary>
        /// Report format
        /// </summary>
        public String ReportFormat { get; set; }

        /// <summary>
        /// Default report format
        /// </summary>
        public String DefaultReportFormat { get; set; }

        /// <summary>
        /// Data Flow
        /// </summary>
        public Dataflow Dataflow { get; set; }

        /// <summary>
        /// Report Request for Table Names
        /// </summary>
        public String[] Tablenames { get; set; }
        /// <summary>
        /// Table Space Id
        /// </summary>
        public String TablespaceId { get; set; }

        public DataSetDescriptor[] DataSets { get; set; }

        public bool HasEmbeddedQuery { get; set; }

        public bool UseEmbeddedQuery { get; set; }

        public List<string> GetConnectionNames
        {
            // When the facade supplies no service, a new empty list is returned instead of
            // querying.
            get
            {
                InitializeDataSourceService();
                if (DataSourceService == null)
                {
                    return new List<string>();
                }
                else
                {
                    return DataSourceService.GetConnectionNames();
                }
            }
        }
        #endregion properties


        #region implementation of IModel

        public void Initialize()
        {
        }

        public void Shutdown()
        {
            Dataflow = null;
        }

        #endregion implementation of IModel
        private void InitializeDataSourceService()
        {
            if (DataSourceService == null)
            {
                DataSourceService = ServiceFacade.Instance.DataSourceService;
            }
        }

        public bool IsDeployedReport()
        {
            return DefaultReportType.Equals(ReportType);
        }
    }
}
