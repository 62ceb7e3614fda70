/*
 * Application exception that records the canvas node spec a builder was working on. Every
 * constructor rejects a null spec with ArgumentNullException before storing it, so nodeSpec is
 * never null on a constructed instance.
 */
using System;

using Elvizo.ESD.Common.Applications.Editing.NodeSpecs;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders
{
    [Serializable]
    public class BuilderException : ApplicationException
    {

        #region Constructors

        /// <summary>
        /// Takes no message, so the base exception uses its default message text.
        /// </summary>
        public BuilderException(ICanvasNodeSpec spec)
        {
            if (spec == null)
            {
                throw new ArgumentNullException("spec");
            }
            this.nodeSpec = spec;
        }

        public BuilderException(ICanvasNodeSpec spec, string message)
            : base(message)
        {
            if (spec == null)
            {
                throw new ArgumentNullException("spec");
            }
            this.nodeSpec = spec;
        }

        public BuilderException(ICanvasNodeSpec spec, string message, Exception innerException)
            : base(message, innerException)
        {
            if (spec == null)
            {
                throw new ArgumentNullException("spec");
            }
            this.nodeSpec = spec;
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Set once by each constructor; protected so derived exceptions can read the spec that
        /// caused the failure.
        /// </summary>
        protected ICanvasNodeSpec nodeSpec;

        #endregion

    }
}
