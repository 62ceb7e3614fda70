using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.Utilities;

namespace Elvizo.ESD.SAL.DataTypes.Formatters
{
    /// <summary>
    /// Formats values in the server's own text form: invariant culture, a dot as decimal separator.
    /// </summary>
    public class InternalDataTypeFormatter : IInternalDataTypeFormatter
    {
        /// <summary>
        /// The big decimal as text, e.g. "1234.5".
        /// </summary>
        public string Format(BigDecimal value)
        {
            return value.ToString();
        }
    }
}
