using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    /// <summary>
    /// The type conversion settings of one dataflow. A null value means the dataflow does not
    /// override the system default for that setting.
    /// </summary>
    public interface IDataflowTypeConversionOptions
    {
        /// <summary>Gets the pattern dates are read and written with.</summary>
        string DatePattern { get; }

        /// <summary>Gets the pattern times are read and written with.</summary>
        string TimePattern { get; }

        /// <summary>Gets the pattern date-times are read and written with.</summary>
        string DateTimePattern { get; }

        /// <summary>Gets the pattern whole numbers are read and written with.</summary>
        string WholesPattern { get; }

        /// <summary>Gets the pattern decimal numbers are read and written with.</summary>
        string DecimalsPattern { get; }

        /// <summary>Gets the locale the patterns apply in.</summary>
        Locale Locale { get; }
    }
}
