/*
 * Implements ILocaleService by forwarding every call to the conversion service taken from the
 * ServiceFacade singleton when the object is constructed. The locale list comes straight from that
 * service. So do the date, time, date-time, whole-number and decimal formatting, with locale and
 * pattern passed through unchanged.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.Dataflows.TypeConversion
{
    public class LocaleServiceImpl : ILocaleService
    {
        private readonly IConversionService conversionService;

        public LocaleServiceImpl()
        {
            // The service is fetched once here, so an existing instance keeps using that object
            // even if the facade later hands out another.
            this.conversionService = ServiceFacade.Instance.ConversionService;
        }

        public LocaleDescriptor[] LocaleDescriptors
        {
            get { return this.conversionService.LocaleDescriptors; }
        }

        public string FormatDate(Locale locale, string pattern)
        {
            return this.conversionService.FormatDate(locale, pattern);
        }

        public string FormatTime(Locale locale, string pattern)
        {
            return this.conversionService.FormatTime(locale, pattern);
        }

        public string FormatDateTime(Locale locale, string pattern)
        {
            return this.conversionService.FormatDateTime(locale, pattern);
        }

        public string FormatLong(Locale locale, string pattern)
        {
            return this.conversionService.FormatLong(locale, pattern);
        }

        public string FormatDouble(Locale locale, string pattern)
        {
            return this.conversionService.FormatDouble(locale, pattern);
        }
    }
}
