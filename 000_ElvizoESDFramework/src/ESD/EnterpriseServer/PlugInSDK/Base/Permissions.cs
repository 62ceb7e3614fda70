namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// The rights of the access control service as bits of a permission mask.
    /// </summary>
    public static class Permissions
    {
        /// <summary>No right; an action that requires it needs no check.</summary>
        public const int None = 0;

        /// <summary>Read right.</summary>
        public const int Read = 1;

        /// <summary>Write right.</summary>
        public const int Write = 2;

        /// <summary>Create right.</summary>
        public const int Create = 4;

        /// <summary>Delete right.</summary>
        public const int Delete = 8;

        /// <summary>Execute right.</summary>
        public const int Execute = 16;
    }
}
