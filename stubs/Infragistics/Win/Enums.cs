// Stand-in for the Infragistics.Win drawing enums (gradients, alignment, borders, header and button styles).
namespace Infragistics.Win
{
    public enum GradientStyle { Default, Vertical, Horizontal, Elliptical }

    public enum GradientAlignment { Default, Element, Form }

    public enum HAlign { Default, Left, Center, Right }

    public enum TextTrimming { Default, EllipsisCharacter }

    /// <summary>
    /// Only four border styles are declared here; the Infragistics enum has more, such as Dashed,
    /// Inset and Raised.
    /// </summary>
    public enum UIElementBorderStyle { Default, None, Dotted, Solid }

    public enum UIElementButtonStyle { Default, Popup }

    public enum HeaderStyle { Default, WindowsXPCommand }

    public enum DropDownArrowStyle { Default, None, Standard }

    public enum DropDownStyle { Default, DropDown, DropDownList }

    public enum ButtonDisplayStyle { Always, OnMouseEnter }

    public enum ValueListDisplayStyle { Default, DisplayText }

    public enum ValueListSortStyle { None, Ascending }

    public enum ConversionDirection { EditorToOwner, OwnerToEditor }
}
