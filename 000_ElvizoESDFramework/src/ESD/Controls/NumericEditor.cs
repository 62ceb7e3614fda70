using Infragistics.Win;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's box for whole numbers, with spin buttons.
    /// </summary>
    public class NumericEditor : System.Windows.Forms.NumericUpDown
    {
        public NumericEditor()
        {
            Minimum = long.MinValue;
            Maximum = long.MaxValue;
        }

        /// <summary>
        /// The smallest number the box takes.
        /// </summary>
        public decimal MinValue
        {
            get { return Minimum; }
            set { Minimum = value; }
        }

        /// <summary>
        /// Shown in the empty places of the number while it is typed.
        /// </summary>
        public char PromptChar { get; set; }

        /// <summary>
        /// When the spin buttons show; they always show in this box.
        /// </summary>
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }

        public DefaultableBoolean UseFlatMode
        {
            get { return BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle ? DefaultableBoolean.True : DefaultableBoolean.False; }
            set { BorderStyle = value == DefaultableBoolean.True ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D; }
        }

        public DefaultableBoolean UseOsThemes { get; set; }
    }
}
