// Stands in for the enterprise server and its client facade: one server in this process ("localhost", URL from the EnterpriseServerUrl setting) with a root folder and the catalogs of ServerData.xml, over in-memory state for one run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The program's way to the in-process server: every service works on one
    /// <see cref="ServerState"/>. The program's start creates it and sets
    /// <see cref="ServiceFacade.Instance"/> to it.
    /// </summary>
    public class InProcessServer : IServiceFacade
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InProcessServer));

        /// <summary>
        /// The namespace of the SAL data types, into which wire values are converted back.
        /// </summary>
        private const string DataTypesNamespace = "Elvizo.ESD.SAL.DataTypes";

        /// <summary>
        /// The data types each wire value was converted from, so the server reads a converted
        /// value as the caller wrote it.
        /// </summary>
        private readonly ConditionalWeakTable<object, object> convertedFrom = new ConditionalWeakTable<object, object>();

        private readonly InProcessDataflowService dataflowService;
        private readonly InProcessProcessflowService processflowService;
        private readonly InProcessJobService jobService;
        private readonly InProcessFolderService folderService;
        private readonly InProcessAclService aclService;
        private readonly InProcessReportService reportService;
        private readonly InProcessConversionService conversionService;
        private readonly InProcessStageService stageService;
        private readonly InProcessTypeManagerService typeManagerService;
        private readonly InProcessServerService serverService;
        private readonly InProcessDataSourceService dataSourceService;
        private readonly InProcessServerConnection connection;

        /// <summary>
        /// Starts a server with the data file beside this assembly (or in the program's folder).
        /// </summary>
        public InProcessServer()
            : this(ServerData.Load(FindDataFile()))
        {
        }

        /// <summary>
        /// Starts a server with the given catalogs and settings.
        /// </summary>
        public InProcessServer(ServerData data)
        {
            State = new ServerState(data);
            dataflowService = new InProcessDataflowService(State, this);
            processflowService = new InProcessProcessflowService(State);
            jobService = new InProcessJobService(State);
            folderService = new InProcessFolderService(State);
            aclService = new InProcessAclService(State);
            reportService = new InProcessReportService(State);
            conversionService = new InProcessConversionService(State);
            stageService = new InProcessStageService(State);
            typeManagerService = new InProcessTypeManagerService(State);
            serverService = new InProcessServerService(State);
            dataSourceService = new InProcessDataSourceService(State);
            connection = new InProcessServerConnection(State);
        }

        /// <summary>
        /// The state the services share.
        /// </summary>
        public ServerState State { get; private set; }

        public IDataflowService DataFlowService
        {
            get { return dataflowService; }
        }

        public IProcessflowService ProcessflowService
        {
            get { return processflowService; }
        }

        public IJobService JobService
        {
            get { return jobService; }
        }

        public IFolderService FolderServices
        {
            get { return folderService; }
        }

        public IAclService AclService
        {
            get { return aclService; }
        }

        public IReportService ReportService
        {
            get { return reportService; }
        }

        public IConversionService ConversionService
        {
            get { return conversionService; }
        }

        /// <summary>
        /// The stage catalog; it is also the stage descriptor and view archive retriever the
        /// program's StageInfoMap takes.
        /// </summary>
        public IStageService StageService
        {
            get { return stageService; }
        }

        public ITypeManagerService TypeManagerService
        {
            get { return typeManagerService; }
        }

        public IServerService ServerService
        {
            get { return serverService; }
        }

        public DataSourceService DataSourceService
        {
            get { return dataSourceService; }
        }

        public IServerConnection Connection
        {
            get { return connection; }
        }

        /// <summary>
        /// Converts a data type into the type of the same name in the web-service namespace by
        /// copying the members both have; members whose types differ are converted the same way,
        /// and values without a web-service type stay as they are.
        /// </summary>
        public object ConvertToWS(object value, string webServiceNamespace)
        {
            object converted = Convert(value, webServiceNamespace);
            if (converted != null && !ReferenceEquals(converted, value) && !converted.GetType().IsValueType)
            {
                convertedFrom.Remove(converted);
                convertedFrom.Add(converted, value);
            }
            return converted;
        }

        /// <summary>
        /// The data type a wire value stands for: the value it was converted from, or else the
        /// value converted back into the SAL data types.
        /// </summary>
        public T ConvertFromWS<T>(object wireValue) where T : class
        {
            if (wireValue == null)
            {
                return null;
            }
            object original;
            if (convertedFrom.TryGetValue(wireValue, out original) && original is T)
            {
                return (T)original;
            }
            return Convert(wireValue, DataTypesNamespace) as T;
        }

        private static object Convert(object value, string targetNamespace)
        {
            if (value == null)
            {
                return null;
            }
            Type sourceType = value.GetType();
            if (sourceType.IsPrimitive || value is string || value is decimal || value is DateTime || sourceType.IsEnum)
            {
                return value;
            }

            Type targetType = FindType(targetNamespace + "." + sourceType.Name);
            if (targetType == null || targetType == sourceType || targetType.GetConstructor(Type.EmptyTypes) == null)
            {
                return value;
            }

            object target = Activator.CreateInstance(targetType);
            foreach (PropertyInfo property in targetType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.CanWrite && property.GetIndexParameters().Length == 0))
            {
                PropertyInfo source = sourceType.GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (source == null || !source.CanRead || source.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object converted = ConvertMember(source.GetValue(value, null), property.PropertyType, targetNamespace);
                if (converted == null || property.PropertyType.IsInstanceOfType(converted))
                {
                    if (converted != null || !property.PropertyType.IsValueType)
                    {
                        property.SetValue(target, converted, null);
                    }
                }
            }
            return target;
        }

        private static object ConvertMember(object value, Type targetType, string targetNamespace)
        {
            if (value == null || targetType.IsInstanceOfType(value))
            {
                return value;
            }
            if (targetType.IsEnum && value.GetType().IsEnum)
            {
                return Enum.Parse(targetType, value.ToString());
            }

            IEnumerable items = value as IEnumerable;
            if (items != null && !(value is string))
            {
                Type itemType = targetType.IsArray ? targetType.GetElementType()
                    : targetType.IsGenericType ? targetType.GetGenericArguments()[0]
                    : (targetType.BaseType != null && targetType.BaseType.IsGenericType ? targetType.BaseType.GetGenericArguments()[0] : null);
                if (itemType == null)
                {
                    return value;
                }
                List<object> convertedItems = items.Cast<object>().Select(item => ConvertMember(item, itemType, targetNamespace)).ToList();
                if (targetType.IsArray)
                {
                    Array array = Array.CreateInstance(itemType, convertedItems.Count);
                    for (int i = 0; i < convertedItems.Count; i++)
                    {
                        array.SetValue(convertedItems[i], i);
                    }
                    return array;
                }
                if (targetType.GetConstructor(Type.EmptyTypes) == null)
                {
                    return value;
                }
                IList list = Activator.CreateInstance(targetType) as IList;
                if (list == null)
                {
                    return value;
                }
                foreach (object item in convertedItems)
                {
                    list.Add(item);
                }
                return list;
            }

            return Convert(value, targetNamespace);
        }

        private static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// The data file: beside this assembly, or else in the program's folder.
        /// </summary>
        private static string FindDataFile()
        {
            string besideAssembly = Path.Combine(Path.GetDirectoryName(typeof(InProcessServer).Assembly.Location) ?? string.Empty, ServerData.FileName);
            string path = File.Exists(besideAssembly) ? besideAssembly : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServerData.FileName);
            log.DebugFormat("Reading the server data from {0}", path);
            return path;
        }
    }
}
