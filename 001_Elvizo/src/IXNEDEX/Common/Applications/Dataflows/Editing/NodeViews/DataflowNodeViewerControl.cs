using log4net;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.NodeViews
{
    /// <summary>
    /// Represents the dataflow node viewer control.
    /// </summary>
    public class DataflowNodeViewerControl : Elvizo.ESD.Controls.UserControl, IHasIView
    {
        private Container components = null;
        private ShowViewControl showViewControl;
        private EventHelper eventHelper;
        /// <summary>
        /// The only view whose ViewChangedEvent sets the flag. It stays null if the node has no
        /// view.
        /// </summary>
        private string viewID = null;
        private bool viewChanged = false;
        private static readonly ILog log = LogManager.GetLogger( typeof( DataflowNodeViewerControl ) );

        /// <summary>
        /// Gets or sets the EventMediator that provides pub-sub services in event-based programming.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        /// <summary>
        /// Returns whether or not the view has changed since the "Changed" status
        /// has last been reset.
        /// </summary>
        public bool ViewChanged
        {
            get { return viewChanged; }
        }

        /// <summary>
        /// Initializes an instance of <see cref="DataflowNodeViewerControl" />.
        /// </summary>
        /// <param name="control">The <see cref="ShowViewControl" /> to initialize this control.</param>
        public DataflowNodeViewerControl( ShowViewControl control )
        {
            if( control == null )
            {
                throw new ArgumentNullException( "control" );
            }

            showViewControl = control;
            InitializeComponent();
            InitializeEventSubscriptions();

            log.Debug( "Constructed" );
        }

        #region IHasIView Members

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        public IView View
        {
            get
            {
                return showViewControl.CurrentView;
            }
        }

        #endregion

        private void InitializeEventSubscriptions()
        {
            var defs = new IEventSubscription[] {
				new EventSubscription(typeof(ViewChangedEvent), OnViewChangedEvent)
			};
            // Subscribes to ViewChangedEvent. Events are received only once EventMediator is set,
            // and only for the current viewID.
            eventHelper = new EventHelper(defs);
        }

        private void OnViewChangedEvent(IApplicationEvent applicationEvent)
        {
            ViewChangedEvent e = applicationEvent as ViewChangedEvent;
            if (e != null)
            {
                // Changes in other views on the same mediator are ignored.
                if (e.ViewID == viewID)
                {
                    viewChanged = true;
                }
            }
        }

        /// <summary>
        /// Initializes this control using the given node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void Initialize( IViewable node )
        {
            // Reset first, so a re-initialized control does not report changes from an earlier
            // node.
            viewChanged = false;
            if( node == null )
            {
                throw new ArgumentNullException( "node" );
            }

            viewID = null;
            if( node.View != null )
            {
                viewID = node.View.ID;
            }

            if( viewID != null )
            {
                // The view gets the node's model before ShowView displays it.
                node.View.Initialize( node.Model );
                // Undocked so the control reports its natural size, which is copied onto this
                // control below.
                showViewControl.Dock = DockStyle.None;
                showViewControl.ShowView( viewID );

            }
            else
            {
                log.ErrorFormat( "Error getting view id from node. Node - {0}, node id - {1}",
                    node.Name,
                    node.ID );
            }

            this.MinimumSize = showViewControl.MinimumSize;
            this.MaximumSize = showViewControl.MaximumSize;
            this.Size = showViewControl.Size;

            // Filled only after the sizes are copied; docking first would tie the view's size to
            // this control's empty size.
            showViewControl.Dock = DockStyle.Fill;

            log.Debug( string.Format( "Size = {0}", this.Size ) );
            log.Debug( string.Format( "View control size = {0}", showViewControl.Size ) );

            this.Location = new Point( 0, 0 );
            this.Controls.Add( showViewControl );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }

                this.Controls.Clear();
                // The view control is disposed explicitly, because Controls.Clear removes it
                // without disposing it.
                showViewControl.Dispose();
                showViewControl = null;

                // Remove self as subscriber.
                eventHelper.Dispose();
                eventHelper.EventMediator = null;
                eventHelper = null;
            }

            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataflowNodeViewerControl));
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // DataflowNodeViewerControl
            // 
            this.Name = "DataflowNodeViewerControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
