using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The system-wide type-conversion settings, as the type-conversion editors read them.
    /// </summary>
    public interface ISystemTypeConversionOptions
    {
        /// <summary>
        /// The date pattern.
        /// </summary>
        string DatePattern { get; }

        /// <summary>
        /// The time pattern.
        /// </summary>
        string TimePattern { get; }

        /// <summary>
        /// The date-time pattern.
        /// </summary>
        string DateTimePattern { get; }

        /// <summary>
        /// The locale.
        /// </summary>
        Locale Locale { get; }

        /// <summary>
        /// The integer and long pattern.
        /// </summary>
        string WholesPattern { get; }

        /// <summary>
        /// The float and double pattern.
        /// </summary>
        string DecimalsPattern { get; }
    }
}
