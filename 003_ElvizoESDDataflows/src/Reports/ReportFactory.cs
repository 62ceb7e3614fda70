/*
 * Builds Report nodes and attaches a model, view and painter to each through optional managers;
 * any manager left null makes its step a no-op. CreateReport works from a template name, while
 * CreateReportFromDefinition restores a saved definition. When the saved template is absent from
 * the map, CreateReportFromDefinition adds a placeholder entry, which later shows as an error view
 * and error icon. The order matters: template defaults go into the model first, saved values
 * overwrite them, then ports are built from the resulting model, and finally the view and painter
 * are created. The painter carries an "unconfigured" flag.
 */
using System;
using System.Collections.Generic;
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.EnterpriseServer.PlugInSDK;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Managers.Help;

using Elvizo.ESD.Options.OptionsView.ErrorView;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.Dataflows.Reports.Views;

namespace Elvizo.ESD.Dataflows.Reports
{
    /// <summary>
    /// The Report factory class.
    /// </summary>
    /// 	<remarks>
    /// An Report factory is responsible for making
    /// <see cref="Report"/>'s and providing them with
    /// references to "managers", for example, the model manager.
    /// </remarks>
    /// <seealso cref="Report">Report</seealso>
    public class ReportFactory
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ReportFactory));
        /// <summary>
        /// Shared with every report the factory creates, so all of them resolve templates through
        /// the same map.
        /// </summary>
        private readonly ReportInfoMap ReportInfoMap;

        /// <summary>
        /// EventMediator property.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        /// <summary>
        /// ModelManager property.
        /// </summary>
        public ModelManager ModelManager { get; set; }

        /// <summary>
        /// View property.
        /// </summary>
        public ViewManager ViewManager { get; set; }

        /// <summary>
        /// PainterManager property.
        /// </summary>
        public PainterManager PainterManager { get; set; }

        /// <summary>
        /// HelpManager property.
        /// </summary>
        public HelpManager HelpManager { get; set; }

        /// <summary>
        /// Construct a ReportFactory.
        /// </summary>
        /// <param name="newReportInfoMap">The ReportInfoMap to use to retrieve ReportInfo objects.</param>
        public ReportFactory(ReportInfoMap newReportInfoMap)
        {
            // All managers start null and are assigned by the caller; each create step checks its
            // own manager.
            HelpManager = null;
            PainterManager = null;
            ViewManager = null;
            ModelManager = null;
            EventMediator = null;

            if (newReportInfoMap == null)
            {
                throw new ArgumentNullException("newReportInfoMap");
            }

            ReportInfoMap = newReportInfoMap;
            Log.Debug("Constructed");
        }

        /// <summary>
        /// Create a new instance of a configured Report.
        /// </summary>
        /// <param name="reportInfoName">The name of the ReportInfo that this object should use to initialize itself.
        /// When the DescriptorName property is set, if it is different from this name, a new ReportInfo object will
        /// be created using this ReportInfoMap with the new name.
        /// </param>
        public Report CreateReport(string reportInfoName)
        {
            Log.Debug(string.Format("CreateStage with name {0}", reportInfoName));

            // The mediator is copied at creation; reassigning the factory's EventMediator later
            // does not reach existing reports.
            Report report = new Report(ReportInfoMap, reportInfoName)
                {
                    EventMediator = EventMediator
                };

            // reportInfoName must be a key in the map. Otherwise this is null, and building ports,
            // or the model when ModelManager is set, dereferences it.
            ReportInfo reportInfo = ReportInfoMap[reportInfoName];

            SetModel(report, reportInfo);
            report.InitializePorts();
            SetView(report);
            // Reports created from a template name are always painted as unconfigured.
            SetPainter(report, true);

            return report;
        }

        /// <summary>
        /// Create a new instance of a Report.
        /// </summary>
        /// <param name="reportDefinition">The definition to initialize the newly created object from.</param>
        public Report CreateReportFromDefinition(ReportDefinition reportDefinition)
        {
            Report rtn = Report.CreateReportFromDefinition(ReportInfoMap, reportDefinition);
            rtn.EventMediator = EventMediator;

            // Adds a ReportInfo wrapping an EmptyReportTemplateDescriptor. SetView and SetPainter
            // detect that type and show an error view and an error icon.
            if (!ReportInfoMap.Contains(reportDefinition.reportTemplateName))
            {
                CreateMissingReportInfo(reportDefinition);
            }

            ReportInfo reportInfo = ReportInfoMap[reportDefinition.reportTemplateName];

            // SetupModel resets the tablespace and gives every template parameter a null value;
            // OverrideModel must run after it, or the saved values would be wiped.
            SetModel(rtn, reportInfo);

            OverrideModel(rtn, reportDefinition);

            // Runs after the override, because the definition's useEmbeddedQuery decides through
            // HasInputPort whether input ports exist.
            rtn.InitializePorts();
            SetView(rtn);

            bool unConfig = isReportUnconfig(reportDefinition);
            SetPainter(rtn, unConfig);
            return rtn;
        }

        /// <summary>
        /// A definition counts as configured in three cases: it has a tablespaceId, it uses the
        /// embedded query with a non-empty connection name, or it uses no embedded query and has at
        /// least one report input. Example: tablespaceId null, useEmbeddedQuery true and connection
        /// name "" give unconfigured (true).
        /// </summary>
        private bool isReportUnconfig(ReportDefinition reportDefinition)
        {
            bool retVal = false;
            if (reportDefinition.tablespaceId != null)
            {
                retVal = true;
            }
            else
            {
                if (reportDefinition.useEmbeddedQuery)
                { 
                    if(!String.IsNullOrEmpty(reportDefinition.dataSourceConnectionName))
                     retVal = true;
                }
                else
                { 
                    ReportInput[] reportInputs = reportDefinition.reportInputs;
                    if (reportInputs != null && reportInputs.Length > 0)
                    {
                        retVal = true;
                    }
                }
            }

            // compute UnConfig state;
            return !retVal;
        }


        /// <summary>
        /// Create report info object with empty report descriptor.
        /// </summary>
        private void CreateMissingReportInfo(ReportDefinition reportDefinition)
        {
            ReportInfo reportInfo = new ReportInfo(new EmptyReportTemplateDescriptor(reportDefinition));
            ReportInfoMap.Add(reportInfo);
        }

        /// <summary>
        /// An existing model is reused; otherwise a new ReportModel is registered and attached.
        /// Without a ModelManager nothing happens, the model stays null, and HasInputPort then
        /// reports true.
        /// </summary>
        private void SetModel(Report report, ReportInfo reportInfo)
        {
            Log.DebugFormat("SetModel for {0}", report.Name);

            if (ModelManager != null)
            {
                IModel model = report.Model;
                if (model == null)
                {
                    model = new ReportModel();
                    ModelManager.Add(model);
                    report.Model = model;
                }

                report.Model.Initialize();
                SetupModel(report, reportInfo);
            }
        }

        private void SetupModel(Report report, ReportInfo reportInfo)
        {
            // reportInfo must be non-null; a missing template entry throws here.
            ReportTemplateDescriptor descriptor = reportInfo.Descriptor;

            DefinitionProperty[] parameters = null;
            ReportTemplateParameter[] templateParameters = descriptor.parameters;

            if (templateParameters != null)
            {
                // One parameter per template parameter, by name, with a null value; with no
                // template parameters, Parameters becomes null.
                parameters = new DefinitionProperty[templateParameters.Length];
                int index = 0;
                foreach (ReportTemplateParameter templateParameter in templateParameters)
                {
                    parameters[index] = new DefinitionProperty { name = templateParameter.name, value = null };
                    index++;
                }
            }

            ReportModel model = report.Model as ReportModel;
            if (model != null)
            {
                // Cleared so a reused model does not keep an old tablespace; OverrideModel
                // restores it from a definition.
                model.TablespaceId = null;
                model.Tablenames = descriptor.tablenames;
                model.Parameters = parameters;
                model.TemplateParameters = templateParameters;
                model.ReportType = descriptor.type;
                model.DataSets = descriptor.dataSets;

                model.HasEmbeddedQuery = descriptor.hasEmbeddedQuery;
            }
        }

        private void OverrideModel(Report report, ReportDefinition reportDefinition)
        {
            ReportModel model = report.Model as ReportModel;
            if (model != null)
            {
                // Writes format, tablespace, connection and embedded-query flag straight from the
                // definition, overwriting what SetupModel left.
                model.ReportFormat = reportDefinition.outputFormat;
                model.TablespaceId = reportDefinition.tablespaceId;
                model.DataSourceConnectionName = reportDefinition.dataSourceConnectionName;
                model.UseEmbeddedQuery = reportDefinition.useEmbeddedQuery;

                DefinitionProperty[] modelParameters = model.Parameters;
                // Saved values go only to names already present from the template, and saved
                // parameters with unknown names are dropped. The existing DefinitionProperty
                // objects are changed in place.
                if (reportDefinition.parameters != null)
                {
                    foreach (DefinitionProperty definitionParameter in reportDefinition.parameters)
                    {
                        DefinitionProperty parameter = GetParameter(definitionParameter.name, modelParameters);
                        if (parameter != null)
                        {
                            parameter.value = definitionParameter.value;
                        }
                    }
                }
            }
        }

        private DefinitionProperty GetParameter(string name, IEnumerable<DefinitionProperty> parameters)
        {
            DefinitionProperty rtn = null;
            if (parameters != null)
            {
                foreach (DefinitionProperty parameter in parameters)
                {
                    // Ordinal, case-sensitive match; the first matching parameter wins.
                    if (string.CompareOrdinal(parameter.name, name) == 0)
                    {
                        rtn = parameter;
                        break;
                    }
                }
            }

            return rtn;
        }

        private void SetView(Report report)
        {
            Log.DebugFormat("SetView for {0}", report.Name);

            // A view is created at most once per report, and only when the report's template entry
            // exists.
            if (ViewManager != null && report.View == null)
            {
                ReportInfo reportInfo = report.ReportInfo;
                if (reportInfo != null)
                {
                    IView view;

                    // A placeholder template gets an error view that names the report instead of
                    // the normal report view.
                    if (reportInfo.Descriptor != null && (reportInfo.Descriptor is EmptyReportTemplateDescriptor))
                    {
                        view = new ErrorView(ErrorView.MessageId.DTMissing, new string[] { report.Name });
                    }
                    else
                    {
                        view = new ReportView();
                        (view as ReportView).EventMediator = EventMediator;
                    }
                    ViewManager.Add(view);
                    report.View = view;
                }
            }
        }

        private void SetPainter(Report report, bool unConfig)
        {
            Log.DebugFormat("SetPainter for {0}", report.Name);

            if (PainterManager != null)
            {
                // An existing painter is kept as is, so its unconfigured flag is not reapplied.
                IPainter painter = report.ReportPainter;
                if (painter == null)
                {
                    ReportInfo reportinfo = report.ReportInfo;
                    if (reportinfo != null)
                    {
                        if (reportinfo.Descriptor is EmptyReportTemplateDescriptor)
                        {
                            painter = new DefaultPainter("error_24.png", false, report.Name);
                        }
                        else
                        {
                            painter = new DefaultPainter("document.png");
                        }

                        // The plain painter is registered with PainterManager, while the report
                        // stores the StatusPainter wrapper around it.
                        PainterManager.Add(painter);

                        var p = new StatusPainter(painter);
                        p.StageUnConfig = unConfig;
                        report.ReportPainter = p;
                        // The visual cue mirrors the painter's flag so other code can read the
                        // configured state.
                        report.VisualCue.UnConfig = unConfig;
                    }
                }

                // This is skipped when no painter exists and none could be made (no ReportInfo).
                // Otherwise the report's painter, the wrapper when newly made, is initialized with
                // the model.
                if (painter != null)
                {
                    report.ReportPainter.Initialize(report.Model);
                }
            }
        }
    }
}
