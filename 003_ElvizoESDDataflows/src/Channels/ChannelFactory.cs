namespace Elvizo.ESD.Dataflows.Channels
{
    using System;
    using log4net;

    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.ClientInterfaces;
    using Elvizo.ESD.Managers.DynamicObjects.Managers;
    using Elvizo.ESD.Managers.Help;
    using Elvizo.ESD.Managers.Models;
    using Elvizo.ESD.Managers.Painters;
    using Elvizo.ESD.Managers.Views;


    /// <summary>
    /// Creates channels.
    /// </summary>
    public class ChannelFactory
    {
        /// <summary>
        /// Logger object
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ChannelFactory));

        /// <summary>
        /// Gets or sets the event mediator.
        /// </summary>
        public IEventMediator EventMediator
        {
            // These managers are optional: SetModel and SetView skip registration when they are
            // null, so a factory with nothing assigned still builds channels.
            get { return this.eventMediator; }
            set { this.eventMediator = value; }
        }

        /// <summary>
        /// Gets or sets the model manager.
        /// </summary>
        public IDynamicObjectManager<IModel> ModelManager
        {
            get { return this.modelManager; }
            set { this.modelManager = value; }
        }

        /// <summary>
        /// Gets or sets the view manager.
        /// </summary>
        public IDynamicObjectManager<IView> ViewManager
        {
            get { return this.viewManager; }
            set { this.viewManager = value; }
        }

        /// <summary>
        /// Gets or sets the painter manager.
        /// </summary>
        public PainterManager PainterManager
        {
            get { return this.painterManager; }
            set { this.painterManager = value; }
        }

        /// <summary>
        /// Gets or sets the help manager.
        /// </summary>
        public HelpManager HelpManager
        {
            get { return this.helpManager; }
            set { this.helpManager = value; }
        }

        #region Private Fields

        /// <summary>
        /// The event mediator used for communicating with other applications.
        /// </summary>
        private IEventMediator eventMediator;

        /// <summary>
        /// The model manager which keeps track of the models.
        /// </summary>
        private IDynamicObjectManager<IModel> modelManager;

        /// <summary>
        /// The view manager which keeps track of the views.
        /// </summary>
        private IDynamicObjectManager<IView> viewManager;

        /// <summary>
        /// The painter manager.
        /// </summary>
        private PainterManager painterManager;

        /// <summary>
        /// The help manager.
        /// </summary>
        private HelpManager helpManager;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelFactory"/> class.
        /// </summary>
        public ChannelFactory()
        {
            // Every manager starts null; callers must assign them after construction for created
            // models and views to be registered.
            log.Debug("Constructed");
        }

        #region Public Methods

        /// <summary>
        /// Creates a channel using the specified port configurations.
        /// </summary>
        /// <param name="fromPort">The from port configuration.</param>
        /// <param name="toPort">To port configuration.</param>
        /// <returns>A channel instance.</returns>
        public Channel CreateChannel(IDataflowPort fromPort, IDataflowPort toPort)
        {
            return this.CreateChannel(fromPort, toPort, false);
        }

        /// <summary>
        /// Creates a channel using the specified port configurations.
        /// </summary>
        /// <param name="fromPort">The from port configuration.</param>
        /// <param name="toPort">To port configuration.</param>
        /// <param name="isInternalChannel">if set to <c>true</c>, the channel is an internal channel.</param>
        /// <returns>A channel instance.</returns>
        public Channel CreateChannel(IDataflowPort fromPort, IDataflowPort toPort, bool isInternalChannel)
        {
            if (fromPort == null)
            {
                // Both ports are required here, unlike the id overload, which leaves the channel's
                // ports unset.
                throw new ArgumentNullException("fromPort");
            }

            if (toPort == null)
            {
                throw new ArgumentNullException("toPort");
            }

            Channel channel = new Channel();
            channel.IsInternalChannel = isInternalChannel;
            channel.FromPort = fromPort;
            channel.ToPort = toPort;

            // SetModel runs before SetView, so a channel missing its model throws before anything
            // is added to the view manager.
            this.SetModel(channel);
            this.SetView(channel);
            return channel;
        }

        /// <summary>
        /// Creates an empty channel using the specified port configurations.
        /// </summary>
        /// <param name="id">The channel id</param>
        /// <returns>A channel instance.</returns>
        public Channel CreateChannel(string id)
        {
            // No ports are assigned; callers are expected to connect the channel afterwards.
            Channel channel = new Channel(id);
            this.SetModel(channel);
            this.SetView(channel);
            return channel;
        }

        /// <summary>
        /// Sets the model on the channel and adds it to the model manager.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void SetModel(Channel channel)
        {
            // the model should have been created when the channel was created - if it isn't there
            // then something has gone wrong
            if (channel.Model == null)
            {
                throw new InvalidOperationException(Properties.Resources.ChannelModelNotSet);
            }

            // add the model to the model manager
            if (this.modelManager != null)
            {
                // Adding happens on every creation call, so calling with the same channel twice
                // would add its model twice.
                this.modelManager.Add(channel.Model);
            }
        }

        /// <summary>
        /// Sets the view on the channel and adds it to the view manager.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void SetView(Channel channel)
        {
            // the view should have been created when the channel was created - if it isn't there
            // then something has gone wrong
            if (channel.View == null)
            {
                // This reuses the model-not-set resource text, so a missing view reports the same
                // message as a missing model.
                throw new InvalidOperationException(Properties.Resources.ChannelModelNotSet);
            }

            // add the view to the view manager
            if (this.viewManager != null)
            {
                this.viewManager.Add(channel.View);
            }
        }

        #endregion
    }
}
