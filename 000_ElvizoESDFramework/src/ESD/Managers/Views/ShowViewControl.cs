using System;
using System.Windows.Forms;
using log4net;

namespace Elvizo.ESD.Managers.Views
{
    /// <summary>
    /// Shows one view of the <see cref="ViewManager"/> at a time: the view's control fills this control,
    /// which takes on the view control's size.
    /// </summary>
    public class ShowViewControl : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ShowViewControl));

        private readonly ViewManager viewManager;

        /// <summary>
        /// A control that shows views kept by the given manager.
        /// </summary>
        public ShowViewControl(ViewManager viewManager)
        {
            if (viewManager == null)
            {
                throw new ArgumentNullException("viewManager");
            }
            this.viewManager = viewManager;
            Name = "ShowViewControl";
        }

        /// <summary>
        /// The view shown now, or null.
        /// </summary>
        public IView CurrentView { get; private set; }

        /// <summary>
        /// Shows the view kept under the ID in place of the one shown before. An unknown ID shows nothing.
        /// </summary>
        public void ShowView(string viewID)
        {
            IView view = viewManager.Get(viewID);
            if (view == null)
            {
                log.ErrorFormat("No view with id {0} to show", viewID);
            }

            SuspendLayout();
            HideCurrentView();

            if (view != null)
            {
                Control viewControl = view.Control;
                if (viewControl != null)
                {
                    MinimumSize = viewControl.MinimumSize;
                    MaximumSize = viewControl.MaximumSize;
                    Size = viewControl.Size;
                    viewControl.Dock = DockStyle.Fill;
                    Controls.Add(viewControl);
                }
                view.IsShown = true;
                view.IsActive = true;
                CurrentView = view;
            }
            ResumeLayout(true);
        }

        /// <summary>
        /// Takes the current view's control out before this control is disposed, so that the view keeps a
        /// usable control for the next time it is shown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HideCurrentView();
            }
            base.Dispose(disposing);
        }

        private void HideCurrentView()
        {
            if (CurrentView != null)
            {
                Control viewControl = CurrentView.Control;
                if (viewControl != null && Controls.Contains(viewControl))
                {
                    Controls.Remove(viewControl);
                }
                CurrentView.IsActive = false;
                CurrentView.IsShown = false;
                CurrentView = null;
            }
        }
    }
}
