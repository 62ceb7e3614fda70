using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The locales for type conversion and samples of patterns written in them.
    /// </summary>
    public interface ILocaleService
    {
        /// <summary>
        /// The locales the server supports.
        /// </summary>
        LocaleDescriptor[] LocaleDescriptors { get; }

        /// <summary>
        /// A sample date written with the pattern in the locale.
        /// </summary>
        string FormatDate(Locale locale, string pattern);

        /// <summary>
        /// A sample time written with the pattern in the locale.
        /// </summary>
        string FormatTime(Locale locale, string pattern);

        /// <summary>
        /// A sample date-time written with the pattern in the locale.
        /// </summary>
        string FormatDateTime(Locale locale, string pattern);

        /// <summary>
        /// A sample whole number written with the pattern in the locale.
        /// </summary>
        string FormatLong(Locale locale, string pattern);

        /// <summary>
        /// A sample decimal number written with the pattern in the locale.
        /// </summary>
        string FormatDouble(Locale locale, string pattern);
    }
}
