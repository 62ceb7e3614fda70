namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// The kind of value a <see cref="DataTypeFormatEditorOverride"/> edits the format of.
    /// </summary>
    public enum DataTypeFormatEditorMode
    {
        Date,
        Time,
        DateTime,
        Integer,
        Long,
        Float,
        Double,
        BigDecimal
    }
}
