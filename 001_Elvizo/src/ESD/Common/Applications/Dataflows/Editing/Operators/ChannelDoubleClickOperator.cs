using System;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// Operator that applies the channel double click.
    /// </summary>
    public class ChannelDoubleClickOperator : IDataflowOperator
    {
        #region -- Data Members --

        private readonly StageFactory stageFactory;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of <see cref="ChannelDoubleClickOperator"/>.
        /// </summary>
        /// <param name="factory">The Stage Factory.</param>
        public ChannelDoubleClickOperator(StageFactory factory)
        {
            if (factory == null)
            {
                // The name in the exception is the field name, not the parameter name.
                throw new ArgumentNullException("stageFactory");
            }
            stageFactory = factory;
            log.Debug("Constructed");
        }

        #endregion

        #region -- IDataflowOperator Members --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            bool valid = false;

            ObjectDoubleClickedEvent evt = applicationEvent as ObjectDoubleClickedEvent;

            // Only double clicks on links are handled. Double clicks on other canvas objects are
            // left for other operators.
            if (evt != null && evt.CanvasObject is ICanvasLink)
            {
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// Operates the specified application event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation returns an error and should terminate
        /// the loop; otherwise, false.</returns>
        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            log.Debug("Operate");
            ObjectDoubleClickedEvent evt = applicationEvent as ObjectDoubleClickedEvent;

            ICanvasLink graphLink = evt.CanvasObject as ICanvasLink;
            // Stays true when no channel is linked to the canvas link, and becomes false once the
            // channel's view is shown.
            bool proceed = true;

            Channel channel = controller.ModelViewAssociation.GetAssociatedModelObject(graphLink) as Channel;
            if (channel == null)
            {
                log.Error(string.Format(
                    "Could not locate channel for canvas link with id {0}",
                    graphLink.ID));
            }
            else
            {
                channel.ShowView();
                proceed = false;
            }
            return proceed;
        }

        /// <summary>
        /// Throws InvalidOperationException if the factory cannot create the transform stage.
        /// Otherwise the new stage is labelled and added to this dataflow.
        /// </summary>
        private Stage CreateTransformStage(DataflowController controller)
        {
            Stage transform = stageFactory.CreateStage(Resources.TransformerName);

            if (transform == null)
            {
                throw new InvalidOperationException(Resources.FailedCreateTransformStage);
            }

            transform.Name = controller.GenerateStageLabel(transform);
            controller.Dataflow.AddNode(transform);

            return transform;
        }

        #endregion

        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof(ChannelDoubleClickOperator));

        #endregion

    }
}
