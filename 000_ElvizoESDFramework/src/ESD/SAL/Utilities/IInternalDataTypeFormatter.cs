using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.SAL.Utilities
{
    /// <summary>
    /// Formats values of the data types in the server's own text form.
    /// </summary>
    public interface IInternalDataTypeFormatter
    {
        /// <summary>
        /// The big decimal as text.
        /// </summary>
        string Format(BigDecimal value);
    }
}
