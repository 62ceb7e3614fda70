namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The HTTP method of a REST resource.
    /// </summary>
    public enum httpMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
