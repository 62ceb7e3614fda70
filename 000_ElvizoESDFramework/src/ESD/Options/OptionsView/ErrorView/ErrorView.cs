using System;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using log4net;

namespace Elvizo.ESD.Options.OptionsView.ErrorView
{
    /// <summary>
    /// The view shown in place of a node's options when what the node needs is missing on the
    /// server. It only tells why; there is nothing to edit, save or revert.
    /// </summary>
    public class ErrorView : IView, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ErrorView));

        /// <summary>
        /// The view definition name that marks a console item as one whose stage is missing.
        /// </summary>
        public const string ERROR_VIEW = "ErrorView";

        /// <summary>
        /// Why the view is shown.
        /// </summary>
        public enum MessageId
        {
            /// <summary>
            /// The stage is not installed on the server. Parameter: the stage label.
            /// </summary>
            MissingStage,

            /// <summary>
            /// The report's template is missing on the server. Parameter: the report name.
            /// </summary>
            DTMissing
        }

        private readonly string id = Guid.NewGuid().ToString();
        private readonly string message;
        private Panel control;

        public ErrorView(MessageId messageId, string[] parameters)
        {
            message = string.Format(GetFormat(messageId), parameters ?? new string[0]);
            log.DebugFormat("Error view {0}: {1}", id, message);
        }

        private static string GetFormat(MessageId messageId)
        {
            switch (messageId)
            {
                case MessageId.DTMissing:
                    return "The report template used by '{0}' is not available on the server. The report can be neither viewed nor edited.";
                default:
                    return "The stage '{0}' is not installed on the server. Its options can be neither viewed nor edited.";
            }
        }

        #region IView Members

        public string ID
        {
            get { return id; }
        }

        public Control Control
        {
            get
            {
                if (control == null)
                {
                    control = new Panel { Padding = new Padding(10), Size = new Size(400, 120) };
                    control.Controls.Add(new System.Windows.Forms.Label
                    {
                        Text = message,
                        Dock = DockStyle.Fill,
                        ForeColor = Color.DarkRed
                    });
                }
                return control;
            }
        }

        public bool Dirty
        {
            get { return false; }
        }

        public bool IsActive { get; set; }

        public bool IsShown { get; set; }

        public bool IsReadOnly { get; set; }

        public void Initialize(IModel model)
        {
        }

        public bool Validate()
        {
            return true;
        }

        public void Revert()
        {
        }

        public void SaveChanges()
        {
        }

        public void Shutdown()
        {
        }

        #endregion

        public void Dispose()
        {
            if (control != null)
            {
                control.Dispose();
                control = null;
            }
        }
    }
}
