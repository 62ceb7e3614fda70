using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using log4net;

namespace Elvizo.ESD.CM
{
    /// <summary>
    /// The program's message box: a modal <see cref="System.Windows.Forms.MessageBox"/> spoken to in
    /// the program's own button, icon and result values.
    /// </summary>
    public static class MessageBox
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MessageBox));
        private const string ErrorCaption = "Error";

        /// <summary>
        /// Shows a message with an OK button and no caption.
        /// </summary>
        public static MessageResult Show(string text)
        {
            return Show(text, string.Empty);
        }

        /// <summary>
        /// Shows a message with an OK button.
        /// </summary>
        public static MessageResult Show(string text, string caption)
        {
            return Show(text, caption, MessageButtons.OK);
        }

        /// <summary>
        /// Shows the messages of a failed validation, one a line, with an OK button and the warning icon.
        /// </summary>
        public static MessageResult Show(IValidationResult validationResult, string caption)
        {
            var text = new StringBuilder();
            if (validationResult != null && validationResult.Messages != null)
            {
                foreach (string message in validationResult.Messages)
                {
                    text.AppendLine(message);
                }
            }
            return Show(text.ToString().TrimEnd(), caption, MessageButtons.OK, MessageIcon.Warning);
        }

        /// <summary>
        /// Shows an error message.
        /// </summary>
        public static MessageResult ShowError(string text)
        {
            return Show(text, ErrorCaption, MessageButtons.OK, MessageIcon.Error);
        }

        /// <summary>
        /// Shows an error message with the exception's message in its "{0}", or on a line of its own
        /// where the text has none.
        /// </summary>
        public static MessageResult ShowError(string text, Exception exception)
        {
            log.Error(text, exception);
            if (exception != null && text != null && text.Contains("{0}"))
            {
                return ShowError(text.Replace("{0}", exception.Message));
            }
            return ShowError(exception == null ? text : text + Environment.NewLine + exception.Message);
        }

        /// <summary>
        /// Shows an error message followed by the errors, one a line.
        /// </summary>
        public static MessageResult ShowError(string text, IEnumerable errors)
        {
            StringBuilder message = new StringBuilder(text);
            if (errors != null)
            {
                foreach (object error in errors)
                {
                    message.AppendLine().Append(error);
                }
            }
            return ShowError(message.ToString());
        }

        public static MessageResult Show(string text, string caption, MessageButtons buttons)
        {
            return Show(text, caption, buttons, MessageIcon.None);
        }

        public static MessageResult Show(string text, string caption, MessageButtons buttons, MessageIcon icon)
        {
            return Show(text, caption, buttons, icon, MessageDefaultButton.Button1);
        }

        /// <summary>
        /// Shows a modal message box and returns the button the user closed it with.
        /// </summary>
        public static MessageResult Show(string text, string caption, MessageButtons buttons, MessageIcon icon,
                                         MessageDefaultButton defaultButton)
        {
            log.DebugFormat("Message '{0}': {1}", caption, text);

            if (buttons == MessageButtons.YesNoWithWarningIcon)
            {
                icon = MessageIcon.Warning;
            }

            DialogResult result = System.Windows.Forms.MessageBox.Show(text ?? string.Empty, caption ?? string.Empty,
                ToButtons(buttons), ToIcon(icon), ToDefaultButton(defaultButton));

            return ToResult(result);
        }

        private static MessageBoxButtons ToButtons(MessageButtons buttons)
        {
            switch (buttons)
            {
                case MessageButtons.OKCancel:
                    return MessageBoxButtons.OKCancel;
                case MessageButtons.YesNo:
                case MessageButtons.YesNoWithWarningIcon:
                    return MessageBoxButtons.YesNo;
                case MessageButtons.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;
                default:
                    return MessageBoxButtons.OK;
            }
        }

        private static MessageBoxIcon ToIcon(MessageIcon icon)
        {
            switch (icon)
            {
                case MessageIcon.Information:
                    return MessageBoxIcon.Information;
                case MessageIcon.Question:
                    return MessageBoxIcon.Question;
                case MessageIcon.Warning:
                    return MessageBoxIcon.Warning;
                case MessageIcon.Exclamation:
                    return MessageBoxIcon.Exclamation;
                case MessageIcon.Error:
                    return MessageBoxIcon.Error;
                case MessageIcon.Stop:
                    return MessageBoxIcon.Stop;
                default:
                    return MessageBoxIcon.None;
            }
        }

        private static MessageBoxDefaultButton ToDefaultButton(MessageDefaultButton defaultButton)
        {
            switch (defaultButton)
            {
                case MessageDefaultButton.Button2:
                    return MessageBoxDefaultButton.Button2;
                default:
                    return MessageBoxDefaultButton.Button1;
            }
        }

        private static MessageResult ToResult(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK:
                    return MessageResult.OK;
                case DialogResult.Cancel:
                    return MessageResult.Cancel;
                case DialogResult.Yes:
                    return MessageResult.Yes;
                case DialogResult.No:
                    return MessageResult.No;
                default:
                    return MessageResult.None;
            }
        }
    }
}
