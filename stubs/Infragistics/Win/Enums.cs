// Stand-in for the Infragistics.Win drawing enums (gradients, alignment, borders, header and button styles).
namespace Infragistics.Win
{
    public enum GradientStyle { Default, None, Vertical, Horizontal, Elliptical, Circular, Rectangular }

    public enum GradientAlignment { Default, Element, Client, Form, Container }

    public enum HAlign { Default, Left, Center, Right }

    public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }

    public enum UIElementBorderStyle { Default, None, Dotted, Dashed, Solid, Inset, Raised, InsetSoft, RaisedSoft, Etched, Rounded1, Rounded4, TwoColor, WindowsVista }

    public enum UIElementButtonStyle { Default, Button, Button3D, Borderless, Flat, Popup, PopupBorderless, ButtonSoft, WindowsXPCommandButton, Office2003ToolbarButton }

    public enum HeaderStyle { Default, Standard, XPThemed, WindowsXPCommand, Office2007, WindowsVista }

    public enum DropDownArrowStyle { Default, None, Standard, Segmented }

    public enum DropDownStyle { Default, DropDown, DropDownList }

    public enum ButtonDisplayStyle { Always, OnMouseEnter, OnMouseEnterOrFocus, OnFocus, Never }

    public enum ValueListDisplayStyle { Default, DisplayText, DataValue, DisplayTextAndPicture, Picture }

    public enum ValueListSortStyle { None, Ascending, Descending }

    public enum ConversionDirection { EditorToOwner, OwnerToEditor, DisplayToEditor, EditorToDisplay }
}
