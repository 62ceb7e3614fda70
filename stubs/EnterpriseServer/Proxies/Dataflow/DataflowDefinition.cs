// Stands in for the enterprise server's web-service wire type Elvizo.ESD.WebServiceProxies.Dataflow.DataflowDefinition.
using System;

namespace Elvizo.ESD.WebServiceProxies.Dataflow
{
    /// <summary>
    /// A dataflow in the form the server's web services take (made from the program's own DataflowDefinition by the service facade).
    /// </summary>
    [Serializable]
    public class DataflowDefinition
    {
    }
}
