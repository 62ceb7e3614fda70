// Stand-in for Infragistics.Win.Appearance: colors, font and image a control or part of it is drawn with.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>
    /// The look of a control or one of its parts. Controls read the colors, font style and image when they draw.
    /// </summary>
    public class Appearance
    {
        private readonly FontData fontData = new FontData();

        public Color BackColor { get; set; } = Color.Empty;
        public Color BackColor2 { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public GradientStyle BackGradientStyle { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public HAlign TextHAlign { get; set; }
        public TextTrimming TextTrimming { get; set; }
        public Cursor Cursor { get; set; }

        /// <summary>
        /// The image: an <see cref="System.Drawing.Image"/> (or an object a resource file gives).
        /// </summary>
        public object Image { get; set; }

        /// <summary>
        /// Designer hint naming properties to take from resources; kept only.
        /// </summary>
        public string ForceApplyResources { get; set; }

        public FontData FontData
        {
            get { return fontData; }
        }

        /// <summary>
        /// The font to draw with: <paramref name="baseFont"/> changed by <see cref="FontData"/>.
        /// </summary>
        public Font ResolveFont(Font baseFont)
        {
            if (baseFont == null)
            {
                return null;
            }
            FontStyle style = baseFont.Style;
            style = Apply(style, FontStyle.Bold, fontData.Bold);
            style = Apply(style, FontStyle.Underline, fontData.Underline);
            return style == baseFont.Style ? baseFont : new Font(baseFont, style);
        }

        /// <summary>
        /// The image as a <see cref="System.Drawing.Image"/>, or null.
        /// </summary>
        public Image ImageResolved
        {
            get { return Image as Image; }
        }

        private static FontStyle Apply(FontStyle style, FontStyle flag, DefaultableBoolean value)
        {
            if (value == DefaultableBoolean.True)
            {
                return style | flag;
            }
            if (value == DefaultableBoolean.False)
            {
                return style & ~flag;
            }
            return style;
        }
    }

    /// <summary>
    /// The font changes of an <see cref="Appearance"/>.
    /// </summary>
    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }
        public DefaultableBoolean Underline { get; set; }

        /// <summary>
        /// <see cref="Bold"/> as text; resource files set it this way.
        /// </summary>
        public string BoldAsString
        {
            get { return Bold.ToString(); }
            set { Bold = Parse(value); }
        }

        /// <summary>
        /// <see cref="Underline"/> as text; resource files set it this way.
        /// </summary>
        public string UnderlineAsString
        {
            get { return Underline.ToString(); }
            set { Underline = Parse(value); }
        }

        private static DefaultableBoolean Parse(string value)
        {
            DefaultableBoolean result;
            return System.Enum.TryParse(value, true, out result) ? result : DefaultableBoolean.Default;
        }
    }
}
