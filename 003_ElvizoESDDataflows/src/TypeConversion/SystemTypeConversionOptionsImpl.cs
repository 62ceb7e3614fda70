/*
 * Provides the system-wide type conversion settings through ISystemTypeConversionOptions. Each
 * pattern, the locale and the null actions are read from the conversion service that ServiceFacade
 * holds at construction time. Unlike DataflowTypeConversionOptionsImpl, it has no null fallback of
 * its own: every value is whatever the service returns on that read.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.Dataflows.TypeConversion
{
    public class SystemTypeConversionOptionsImpl : ISystemTypeConversionOptions
    {
        private readonly IConversionService conversionService;

        public SystemTypeConversionOptionsImpl()
        {
            // The reference is captured once, so an instance keeps reading from the same service
            // object even if the facade later hands out another.
            this.conversionService = ServiceFacade.Instance.ConversionService;
        }

        public string DatePattern
        {
            get { return conversionService.DatePattern; }
        }

        public string TimePattern
        {
            get { return conversionService.TimePattern; }
        }

        public string DateTimePattern
        {
            get { return conversionService.DateTimePattern; }
        }

        public Locale Locale
        {
            get { return conversionService.Locale; }
        }

        public string WholesPattern
        {
            get { return conversionService.WholesPattern; }
        }

        public string DecimalsPattern
        {
            get { return conversionService.DecimalsPattern; }
        }

        public string NullActionString
        {
            get { return conversionService.NullActionString; }
        }

        public string NullActionBoolean
        {
            get { return conversionService.NullActionBoolean; }
        }

        public string NullActionNumeric
        {
            get { return conversionService.NullActionNumeric; }
        }

        public string NullActionDates
        {
            get { return conversionService.NullActionDates; }
        }
    }
}
