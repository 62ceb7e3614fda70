/*
 * Windows Forms view that edits a channel through a ChannelNodeControl. Initialize initializes the
 * ChannelNodeModel and loads it into the control. Saving copies control data into the model, has
 * the model write to the channel, and raises ViewChangedEvent when the control is dirty and a
 * mediator is attached. Saving is triggered by a SaveViewEvent carrying this view's id, handled
 * through an EventHelper created in the constructor. Dispose releases the helper and the control.
 */
using System;
using System.Windows.Forms;
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;

namespace Elvizo.ESD.Dataflows.Channels {

    public class ChannelNodeView : IView, IDisposable {
        private static readonly ILog log = LogManager.GetLogger(typeof(ChannelNodeView));

        private string id = string.Empty;
        private bool isActive;
        private bool isShown;
        private bool isReadOnly;
        private ChannelNodeControl control = new ChannelNodeControl();
        private ChannelNodeModel channelNodeModel;
        private IEventSubscription[] eventSubscriptions;
        private EventHelper eventHelper;

        public ChannelNodeView() {
            id = Guid.NewGuid().ToString();
            InitializeEventSubscriptions();
        }

        /// <summary>
        /// The only subscription routes SaveViewEvent to OnSaveViewEvent. The EventHelper owns this
        /// array for the view's lifetime.
        /// </summary>
        private void InitializeEventSubscriptions() {
            eventSubscriptions = new IEventSubscription[] {
                // Save instruction...
                new EventSubscription(typeof(SaveViewEvent), OnSaveViewEvent),
            };
            eventHelper = new EventHelper(eventSubscriptions);
        }

        private void OnSaveViewEvent(IApplicationEvent applicationEvent) {
            log.Debug( "OnSaveViewEvent" );
            var viewEvent = applicationEvent as SaveViewEvent;
            // Save events carry a target view id, and events for other views are ignored.
            if (viewEvent != null && viewEvent.ViewID == id){
                log.Debug(string.Format("Received save event. Saving... id = {0}", id));
                // Save my user interface...
                SaveChanges();
            }
        }

        public string ID {
            get { return id; }
        }

        public Control Control {
            get { return control; }
        }

        public bool Dirty {
            get { return control.Dirty; }
        }

        public bool IsActive {
            get { return isActive; }
            set { this.isActive = value; }
        }

        public bool IsShown {
            get { return isShown; }
            set { this.isShown = value; }
        }

        public bool IsReadOnly {
            get {
                return isReadOnly;
            }
            set {
                isReadOnly = value;
                control.ReadOnly = value;
            }
        }

        /// <summary>
        /// After Dispose the helper is null, so the getter returns null and the setter does
        /// nothing.
        /// </summary>
        public IEventMediator EventMediator {
            get {
                IEventMediator result = null;
                if (eventHelper != null) {
                    result = eventHelper.EventMediator;
                }
                return result;
            }
            set {
                if (eventHelper != null) {
                    eventHelper.EventMediator = value;
                }
            }
        }

        /// <summary>
        /// Initializing the model builds its rename and type-change lists, which the control needs
        /// before LoadData.
        /// </summary>
        public void Initialize(IModel model) {
            channelNodeModel = model as ChannelNodeModel;
            model.Initialize();
            this.control.LoadData(channelNodeModel);
        }

        public bool Validate() {
            return true;
        }

        public void Revert() {
        }

        /// <summary>
        /// The order is control to model, then model to channel. The change event needs both a
        /// helper and a mediator.
        /// </summary>
        public void SaveChanges() {
            control.SaveData(channelNodeModel);
            channelNodeModel.Save();
            if (this.Dirty) {
                if (eventHelper != null && eventHelper.EventMediator != null) {
                    eventHelper.FireEvent(new ViewChangedEvent(id));
                }
            }
        }

        /// <summary>
        /// Only the model reference is dropped; the control and event subscriptions live until
        /// Dispose.
        /// </summary>
        public void Shutdown() {
            if (channelNodeModel != null) {
                channelNodeModel = null;
            }
        }

        /// <summary>
        /// The helper is disposed before its mediator is cleared. The control is disposed only if
        /// not already disposed.
        /// </summary>
        public void Dispose() {
            log.Debug("Dispose ChannelNodeView");
            eventHelper.Dispose();
            eventHelper.EventMediator = null;
            eventHelper = null;

            channelNodeModel = null;

            if (control != null && !control.IsDisposed) {
                control.Dispose();
            }
            control = null;
        }
    }
}
