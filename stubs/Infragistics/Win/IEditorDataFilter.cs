// Stand-in for Infragistics.Win.IEditorDataFilter: converts a value between an editor and the cell that owns it.
namespace Infragistics.Win
{
    /// <summary>
    /// Converts values passing between an editor and its owner (a grid cell).
    /// </summary>
    public interface IEditorDataFilter
    {
        object Convert(EditorDataFilterConvertArgs conversionArgs);
    }

    /// <summary>
    /// The value to convert and which way; the filter sets <see cref="Handled"/> and <see cref="IsValid"/>.
    /// </summary>
    public class EditorDataFilterConvertArgs
    {
        public EditorDataFilterConvertArgs(object value, ConversionDirection direction)
        {
            Value = value;
            Direction = direction;
            IsValid = true;
        }

        public object Value { get; private set; }

        public ConversionDirection Direction { get; private set; }

        public bool Handled { get; set; }

        public bool IsValid { get; set; }
    }
}
