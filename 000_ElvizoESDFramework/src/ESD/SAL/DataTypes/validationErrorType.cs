namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The kinds of validation error.
    /// </summary>
    public enum validationErrorType
    {
        SINGLE_STAGE_PORT
    }
}
