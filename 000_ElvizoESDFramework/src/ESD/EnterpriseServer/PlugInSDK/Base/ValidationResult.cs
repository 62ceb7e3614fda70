using System.Collections.Generic;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// The outcome of a validation, to which the outcomes of further validations can be appended.
    /// </summary>
    public class ValidationResult : IValidationResult
    {
        private readonly List<string> messages = new List<string>();

        /// <summary>
        /// Creates a valid result without messages.
        /// </summary>
        public ValidationResult()
        {
            Valid = true;
        }

        /// <summary>
        /// Creates a result with the given messages and validity.
        /// </summary>
        public ValidationResult(string[] messages, bool valid)
        {
            if (messages != null)
            {
                this.messages.AddRange(messages);
            }
            Valid = valid;
        }

        /// <summary>
        /// Gets a value indicating whether every validation appended so far passed.
        /// </summary>
        public bool Valid { get; private set; }

        /// <summary>
        /// Gets the messages of every validation appended so far, in order.
        /// </summary>
        public string[] Messages
        {
            get { return messages.ToArray(); }
        }

        /// <summary>
        /// Adds another validation's messages; the result stays valid only if that one is valid.
        /// </summary>
        public void Append(IValidationResult result)
        {
            if (result != null)
            {
                if (result.Messages != null)
                {
                    messages.AddRange(result.Messages);
                }
                Valid = Valid && result.Valid;
            }
        }
    }
}
