using System;
using System.ComponentModel;
using Infragistics.Win;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's check box. A click first raises <see cref="BeforeCheckStateChanged"/>, whose
    /// handlers can cancel the change; setting <see cref="System.Windows.Forms.CheckBox.Checked"/>
    /// in code changes the state directly.
    /// </summary>
    public class CheckBox : System.Windows.Forms.CheckBox, ISupportInitialize
    {
        public CheckBox()
        {
            AutoCheck = false;
        }

        /// <summary>
        /// Raised when the user is about to change the check state.
        /// </summary>
        public event CheckEditor.BeforeCheckStateChangedHandler BeforeCheckStateChanged;

        public DefaultableBoolean UseFlatMode
        {
            get { return FlatStyle == System.Windows.Forms.FlatStyle.Flat ? DefaultableBoolean.True : DefaultableBoolean.False; }
            set { FlatStyle = value == DefaultableBoolean.True ? System.Windows.Forms.FlatStyle.Flat : System.Windows.Forms.FlatStyle.Standard; }
        }

        public DefaultableBoolean UseOsThemes { get; set; }

        /// <summary>
        /// True when an '&amp;' in the text marks the access key.
        /// </summary>
        public bool UseMnemonics
        {
            get { return UseMnemonic; }
            set { UseMnemonic = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            var args = new CancelEventArgs();
            if (BeforeCheckStateChanged != null)
            {
                BeforeCheckStateChanged(this, args);
            }
            if (!args.Cancel)
            {
                Checked = !Checked;
            }
            base.OnClick(e);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
