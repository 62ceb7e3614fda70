using System;
using System.IO;
using System.Xml;
using System.Text;

using log4net;

using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Reports;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization {
	/// <summary>
	/// Writes view data with one default format and reads it with every registered format that
	/// accepts it.
	/// </summary>
	public class ViewSerializer {
		private static readonly ILog log = LogManager.GetLogger(typeof(ViewSerializer));
		public const string VIEW_DATA_PROPERTY_NAME = "ViewData";

		private IViewDataFormat[] viewDataFormats = null;
		public IViewDataFormat[] ViewDataFormats {
			get { return viewDataFormats; }
			set { viewDataFormats = value; }
		}

		// Use this to decide which view data to serialize into,
		// since we won't be doing any deserializing.
		private IViewDataFormat defaultViewDataFormat;
		public IViewDataFormat DefaultViewDataFormat {
			get { return defaultViewDataFormat; }
			set { defaultViewDataFormat = value; }
		}

		/// <summary>
		/// Serializes the given DataflowController into an xml string as
		/// specified in DataflowSerialization.xsd.
		/// </summary>
		/// <param name="controller">The DataflowController to serialize.</param>
		/// <returns>An xml string representation of the given DataflowController</returns>
		public string Serialize(DataflowController controller) {
			log.Debug("Serialize");

			if(controller == null) {
				// The resource text is passed as the parameter name of the exception.
				throw new ArgumentNullException(Resources.ControllerNullException);
			}

			if(defaultViewDataFormat == null) {
				throw new InvalidOperationException(Resources.NoRegisteredDefaultView);
			}

			string result = string.Empty;

			// Any failure is logged and swallowed, so callers get an empty string rather than an
			// exception.
			try {
				StringBuilder stringBuilder = new StringBuilder();
				StringWriter stringWriter = new StringWriter(stringBuilder);
				XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
				xmlTextWriter.Formatting = Formatting.Indented;
				
				// A null document from the format, as ViewDataNoCanvas returns, throws here and
				// yields an empty result.
				defaultViewDataFormat.Serialize(controller).WriteTo(xmlTextWriter);

				xmlTextWriter.Flush();
				// The writers are closed only on success; an exception leaves them unclosed.
				xmlTextWriter.Close();
				stringWriter.Flush();
				stringWriter.Close();

				result = stringBuilder.ToString();

				log.Debug(string.Format("result = {0}", result));
			}
			catch(Exception ex) {
				log.Error(string.Format("Error during serialization of view data: {0}", ex));
			}
			return result;
		}

		/// <summary>
		/// Deserializes the given view data xml string and applies it to the
		/// given DataflowController using every registered view data format
		/// that can read it.
		/// </summary>
		/// <param name="viewDataString">An xml string representation of the view data.</param>
		/// <param name="controller">The DataflowController to apply the view data to.</param>
		public void Deserialize(string viewDataString, DataflowController controller) {
			XmlDocument viewDataDocument = null;

			log.Debug("Deserialize");

			if(viewDataString == null) {
				throw new ArgumentNullException(Resources.ViewDataNullException);
			}

			if(controller == null) {
				throw new ArgumentNullException(Resources.ControllerNullException);
			}

			// An empty string leaves the document null, and formats get null, which
			// ViewDataNoCanvas treats as "no view data".
			if(viewDataString != string.Empty) {
				viewDataDocument = ConvertStringToXml(viewDataString);
			}

			// Iterate through parsers, allow any that can parse the doc to try
			if(viewDataFormats != null) {
				// Every format that accepts the document runs, not just the first, and a failure
				// in one does not stop the rest.
				foreach(IViewDataFormat format in viewDataFormats) {
					try {
						if(format.CanDeserialize(viewDataDocument) == true) {
							format.Deserialize(viewDataDocument, controller);
						}
					}
					catch(Exception ex) {
						log.Error(string.Format("Error during view data format: {0}", ex));
					}
				}
			}
			else {
				// Formats are checked after the string is parsed, so bad XML is logged before this
				// throws.
				throw new InvalidOperationException(Resources.NoRegisteredViewData);
			}
		}

		/// <summary>
		/// Bad XML is logged and an empty XmlDocument is returned instead of null.
		/// </summary>
		private XmlDocument ConvertStringToXml(string viewDataString) {
			XmlDocument document = new XmlDocument();
			try {
				document.LoadXml(viewDataString);
			}
			catch(Exception ex) {
				log.Error(string.Format("Error reading in view data: {0}\n{1}", ex, viewDataString));
			}
			return document;
		}

		/// <summary>
		/// Serializes the default view data format into an empty string
		/// for use with creation of a file without any existing view data.
		/// </summary>
		/// <returns>An xml string representation of the view data without any
		/// view data specified.</returns>
		public string SerializeEmpty() {
			log.Debug("SerializeEmpty");

			if(defaultViewDataFormat == null) {
				throw new InvalidOperationException(
					"No registered default view data format!");
			}

			// Failures are logged and an empty string comes back.
			string result = string.Empty;

			try {
				StringBuilder stringBuilder = new StringBuilder();
				StringWriter stringWriter = new StringWriter(stringBuilder);
				XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);

				defaultViewDataFormat.SerializeEmpty().WriteTo(xmlTextWriter);

				xmlTextWriter.Flush();
				xmlTextWriter.Close();
				stringWriter.Flush();
				stringWriter.Close();

				result = stringBuilder.ToString();

				log.Debug(string.Format("result = {0}", result));
			}
			catch(Exception ex) {
				log.Error(string.Format("Error during serialization of view data: {0}", ex));
			}
			return result;
		}
	}
}
