// Stand-in for Infragistics.Win.UltraWinEditors.UltraTextEditor: a text box editor, built on the WinForms TextBox.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>
    /// A text editor. Leaving it raises BeforeExitEditMode (cancelable) and then AfterExitEditMode.
    /// </summary>
    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        private UIElementBorderStyle borderStyle;

        public UltraTextEditor()
        {
            Appearance = new Appearance();
        }

        public event BeforeExitEditModeEventHandler BeforeExitEditMode;

        public event EventHandler AfterExitEditMode;

        public event EventHandler ValueChanged;

        public Appearance Appearance { get; set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        /// <summary>
        /// The border: None removes it, the others give the standard 3D border.
        /// </summary>
        public new UIElementBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None
                    : value == UIElementBorderStyle.Solid ? System.Windows.Forms.BorderStyle.FixedSingle
                    : System.Windows.Forms.BorderStyle.Fixed3D;
            }
        }

        /// <summary>
        /// The scroll bars of a multiline editor.
        /// </summary>
        public ScrollBars Scrollbars
        {
            get { return ScrollBars; }
            set { ScrollBars = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            BeforeExitEditModeEventArgs args = new BeforeExitEditModeEventArgs();
            BeforeExitEditMode?.Invoke(this, args);
            if (args.Cancel)
            {
                e.Cancel = true;
            }
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            AfterExitEditMode?.Invoke(this, EventArgs.Empty);
        }
    }
}
