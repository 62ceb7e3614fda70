/*
 * Loads a dataflow's SOAP and REST exposures into an options control as TRUE/FALSE flags and shows
 * the control in a modal OK/Cancel dialog. On an OK after some change, it writes the chosen
 * exposures back into the flow's metadata. An exposure object that is still chosen is kept, and a
 * new one is made only when none exists. The constructor does all of this before it returns, so
 * Dirty already holds its final value once construction ends.
 */
using System.Collections.Generic;
using System.Linq;

using log4net;

using Elvizo.ESD.CM;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Dataflows.Options.WebServices
{
    /// <summary>
    /// Shows a modal dialog that switches a service's SOAP and REST exposures on and off. The
    /// constructor returns only after the dialog closes; Dirty tells whether the flow changed.
    /// </summary>
    public class WebServiceOptionsView
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WebServiceOptionsView));
        private const string CAPTION = "Web Service Options";

        private readonly Dataflow dataflow;
        private readonly WebServiceOptionsControl optionsControl;
        /// <summary>
        /// Set by any content change, even one undone later, so an OK after switching a flag off
        /// and back on still rewrites the exposures.
        /// </summary>
        private bool changed;

        public WebServiceOptionsView(Dataflow dataflow, CommonEditorDialogFactory commonEditorDialogFactory)
        {
            this.dataflow = dataflow;
            DataflowMetadata metadata = (DataflowMetadata)dataflow.Metadata;

            optionsControl = new WebServiceOptionsControl();
            optionsControl[WebServiceOptions.SOAP] = Flag(Find<SOAPServiceExposure>(metadata) != null);
            optionsControl[WebServiceOptions.REST] = Flag(Find<RESTServiceExposure>(metadata) != null);
            // Hooked up after loading, so that loading does not count as a change.
            optionsControl.ContentChanged += delegate { changed = true; };

            // Disposed once closed, so the message boxes it owned are let go on this thread.
            using (CommonEditorDialog optionsDialog = commonEditorDialogFactory.CreateCommonEditorDialog(
                optionsControl, CAPTION, EditorButtons.OK | EditorButtons.Cancel))
            {
                optionsDialog.ButtonClicked += OnButtonClicked;
                optionsDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Becomes true only after an OK with a change has been applied. Cancel, or an OK with no
        /// change, leaves it false.
        /// </summary>
        public bool Dirty { get; private set; }

        private void OnButtonClicked(object sender, CommonEditorEventArg e)
        {
            // Returning here leaves the metadata and Dirty untouched.
            if (e.ButtonClicked != EditorResult.OK || !changed)
                return;

            DataflowMetadata metadata = (DataflowMetadata)dataflow.Metadata;
            bool soap = optionsControl[WebServiceOptions.SOAP] == WebServiceOptions.TRUE;
            bool rest = optionsControl[WebServiceOptions.REST] == WebServiceOptions.TRUE;
            RESTServiceExposure restExposure = Find<RESTServiceExposure>(metadata);

            // Removing an existing REST exposure needs confirmation. Declining sets Cancel, so the
            // OK is refused and the metadata is left as it was.
            if (!rest && restExposure != null
                && MessageBox.Show(Resources.RESTserviceRemoveMessage, CAPTION, MessageButtons.OKCancel, MessageIcon.Question) != MessageResult.OK)
            {
                e.Cancel = true;
                return;
            }

            List<ServiceExposure> exposures = new List<ServiceExposure>();
            if (soap)
            {
                // Reuses an existing SOAP exposure, which keeps its settings. A new one is made
                // only when none exists.
                exposures.Add(Find<SOAPServiceExposure>(metadata) ?? new SOAPServiceExposure());
            }
            if (rest)
            {
                // A new REST exposure gets an empty base path and two GET resources: results.xml
                // through the XML output adapter and results.json through the JSON one.
                exposures.Add(restExposure ?? new RESTServiceExposure
                    {
                        basePath = "",
                        resources = new[] { GetResource("XML", "results.xml"), GetResource("JSON", "results.json") }
                    });
            }

            if (metadata.ServiceExposures == null)
            {
                metadata.ServiceExposures = new DataflowDefinitionServiceExposures();
            }
            // Replaces Items entirely with this list, so afterwards it holds only the chosen SOAP
            // and REST exposures, at most one of each.
            metadata.ServiceExposures.Items = exposures.ToArray();
            Dirty = true;
            log.DebugFormat("Web service exposures of {0}: SOAP {1}, REST {2}", metadata.ID, soap, rest);
        }

        private static RESTResource GetResource(string outputAdapter, string qualifierPath)
        {
            return new RESTResource
                {
                    httpMethod = httpMethod.GET,
                    inputAdapter = "",
                    outputAdapter = outputAdapter,
                    qualifierPath = qualifierPath
                };
        }

        private static T Find<T>(DataflowMetadata metadata) where T : ServiceExposure
        {
            // Returns null when there are no exposures. Otherwise it returns the first item of
            // type T, or null when none is of that type.
            if (metadata.ServiceExposures == null || metadata.ServiceExposures.Items == null)
                return null;
            return metadata.ServiceExposures.Items.OfType<T>().FirstOrDefault();
        }

        private static string Flag(bool value)
        {
            return value ? WebServiceOptions.TRUE : WebServiceOptions.FALSE;
        }
    }
}
