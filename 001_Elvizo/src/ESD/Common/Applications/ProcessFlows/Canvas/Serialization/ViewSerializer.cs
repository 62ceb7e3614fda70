/*
 * Turns a process flow's view data into XML text and back. Serialize and SerializeEmpty write what
 * the default format produces through an XmlTextWriter into a StringBuilder, log any exception and
 * return the text, or an empty string if writing failed. Deserialize parses the input string once
 * and offers the resulting document to each registered format in array order; each format's
 * CanDeserialize decides whether it applies. Serialize needs DefaultViewDataFormat to be set
 * first, and Deserialize needs ViewDataFormats.
 */
namespace Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
    using log4net;

    /// <summary>
    /// Handles the serialization and deserialization of view data.
    /// </summary>
    public class ViewSerializer
    {
        #region Private Member Variables
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ViewSerializer));

        /// <summary>
        /// Registered view data formats
        /// </summary>
        private IViewDataFormat[] viewDataFormats;

        /// <summary>
        /// The default view data format
        /// </summary>
        private IViewDataFormat defaultViewDataFormat;

        /// <summary>
        /// The constant proporty name.
        /// </summary>
        public const string VIEW_DATA_PROPERTY_NAME = "ViewData";
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the registered view data formats
        /// </summary>
        public IViewDataFormat[] ViewDataFormats
        {
            get
            {
                return viewDataFormats;
            }

            set
            {
                // Formats are tried in array order, and more than one of them may deserialize the
                // same document.
                viewDataFormats = value;
            }
        }

        /// <summary>
        /// Gets the default view data format
        /// </summary>
        public IViewDataFormat DefaultViewDataFormat
        {
            get
            {
                return defaultViewDataFormat;
            }

            set
            {
                defaultViewDataFormat = value;
            }
        }
        #endregion

        /// <summary>
        /// Serialize the given process flow
        /// </summary>
        /// <param name="controller">The controller with the process flow to serialize</param>
        /// <returns>The serialized process flow</returns>
        public string Serialize(ProcessFlowController controller)
        {
            log.Debug("Serialize");

            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            // Checked before the try block, so a missing format throws instead of being swallowed
            // by the catch and turned into an empty result.
            if (defaultViewDataFormat == null)
            {
                throw new InvalidOperationException("No registered default view data format!");
            }

            // Stays empty if anything in the try block throws, so a serialization failure shows up
            // as an empty string and a logged error.
            string result = string.Empty;

            try
            {
                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter(sb);
                XmlTextWriter w = new XmlTextWriter(sw);
                // Indentation is set only here; SerializeEmpty writes its output without it.
                w.Formatting = Formatting.Indented;

                defaultViewDataFormat.Serialize(controller).WriteTo(w);

                // The writer is flushed before the StringBuilder is read; otherwise buffered XML
                // could be missing from the result.
                w.Flush();
                w.Close();

                sw.Flush();
                sw.Close();

                result = sb.ToString();

                log.Debug(string.Format("result = {0}", result));
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error during serialization of view data: {0}", ex));
            }

            return result;
        }

        /// <summary>
        /// Deserializes the view data.
        /// </summary>
        /// <param name="viewDataString">The view data string.</param>
        /// <param name="controller">The controller.</param>
        public void Deserialize(string viewDataString, ProcessFlowController controller)
        {
            XmlDocument xmlDoc = null;
            log.Debug("Deserialize");

            if (viewDataString == null)
            {
                throw new ArgumentNullException("viewData");
            }

            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            // An empty string leaves xmlDoc null, and every format is still asked
            // CanDeserialize(null), so each format must cope with a null document.
            if (viewDataString != string.Empty)
            {
                xmlDoc = ConvertStringToXml(viewDataString);
            }

            if (viewDataFormats != null)
            {
                foreach (IViewDataFormat df in viewDataFormats)
                {
                    // Each format has its own try block, so an exception in one format is logged
                    // and the remaining formats still run.
                    try
                    {
                        if (df.CanDeserialize(xmlDoc))
                        {
                            df.Deserialize(xmlDoc, controller);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Error during view data format: {0}", ex));
                    }
                }
            }
            else
            {
                // Only a null array throws here; an empty array runs no formats and returns
                // silently.
                throw new InvalidOperationException("No registered view data formats!");
            }
        }

        /// <summary>
        /// Convert the given XML string into an XmlDocument
        /// </summary>
        /// <param name="viewDataString">The XML string</param>
        /// <returns>The XmlDocument</returns>
        private XmlDocument ConvertStringToXml(string viewDataString)
        {
            XmlDocument result = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs or external
            // entities referenced by the string.
            result.XmlResolver = null;
            try
            {
                // If the text is not well-formed XML, the error and the raw string are logged and
                // the document is still returned instead of throwing, so the formats receive it
                // anyway.
                result.LoadXml(viewDataString);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error reading in view data: {0}\n{1}", ex, viewDataString));
            }
            return result;
        }

        /// <summary>
        /// Serialize empty document with initial structure.
        /// </summary>
        /// <returns>A string.</returns>
        public string SerializeEmpty()
        {
            log.Debug("SerializeEmpty");

            if (defaultViewDataFormat == null)
            {
                throw new InvalidOperationException("No registered default view data format!");
            }

            string result = string.Empty;

            try
            {
                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter(sb);
                XmlTextWriter w = new XmlTextWriter(sw);

                // Unlike Serialize, this needs no controller; the initial structure comes entirely
                // from the default format.
                defaultViewDataFormat.SerializeEmpty().WriteTo(w);

                w.Flush();
                w.Close();

                sw.Flush();
                sw.Close();

                result = sb.ToString();

                log.Debug(string.Format("result = {0}", result));
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error during serialization of view data: {0}", ex));
            }

            return result;
        }
    }
}
