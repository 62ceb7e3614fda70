using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.SAL
{
    /// <summary>
    /// The program's way to the server: one service of each kind, the connection, and the
    /// conversion of data types into their web-service form.
    /// </summary>
    public interface IServiceFacade
    {
        /// <summary>
        /// The dataflow store.
        /// </summary>
        IDataflowService DataFlowService { get; }

        /// <summary>
        /// The process flow store and runner.
        /// </summary>
        IProcessflowService ProcessflowService { get; }

        /// <summary>
        /// The job runner and job history.
        /// </summary>
        IJobService JobService { get; }

        /// <summary>
        /// The server explorer's folders.
        /// </summary>
        IFolderService FolderServices { get; }

        /// <summary>
        /// The access control.
        /// </summary>
        IAclService AclService { get; }

        /// <summary>
        /// The report templates and report settings.
        /// </summary>
        IReportService ReportService { get; }

        /// <summary>
        /// The system-wide type-conversion settings.
        /// </summary>
        IConversionService ConversionService { get; }

        /// <summary>
        /// The stage catalog.
        /// </summary>
        IStageService StageService { get; }

        /// <summary>
        /// The field types.
        /// </summary>
        ITypeManagerService TypeManagerService { get; }

        /// <summary>
        /// The remote servers.
        /// </summary>
        IServerService ServerService { get; }

        /// <summary>
        /// The data source connections reports can read.
        /// </summary>
        DataSourceService DataSourceService { get; }

        /// <summary>
        /// Where the server is and who is logged on.
        /// </summary>
        IServerConnection Connection { get; }

        /// <summary>
        /// Converts a data type (e.g. a DataflowDefinition) into the web-service type of the same
        /// name in the given namespace (e.g. "Elvizo.ESD.WebServiceProxies.Dataflow").
        /// </summary>
        object ConvertToWS(object value, string webServiceNamespace);
    }
}
