/*
 * String keys for SOAP and REST GET enablement, plus the text forms of true and false.
 */
namespace Elvizo.ESD.Dataflows.Options.WebServices
{
  public class WebServiceOptions
  {
    public const string SOAP = "SOAP.Enabled";
    public const string REST	= "REST.GET.Enabled";
    public const string TRUE = "true";
    public const string FALSE = "false";

  }
}
