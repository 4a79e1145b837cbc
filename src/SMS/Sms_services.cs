// Web Reference client for the SMS gateway's Sms_services.asmx, as wsdl.exe generates it.
namespace ServiceTechnician.SMS {
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    [System.Web.Services.WebServiceBindingAttribute(Name="Sms_servicesSoap", Namespace="http://tempuri.org/")]
    public partial class Sms_services : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// The endpoint comes from the SMS_URL environment variable when it is set, else from the
        /// local default; it can still be changed through Url before a call.
        /// </summary>
        public Sms_services() { this.Url = System.Environment.GetEnvironmentVariable("SMS_URL") ?? "http://localhost:8081/Sms_services.asmx"; }

        /// <summary>
        /// Invoke sends a wrapped, literal SOAP request with the five arguments as elements in this
        /// order, and returns the first value of the response cast to string.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/SendTextSMS", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string SendTextSMS(string user, string password, string mobile, string message, string senderId) { return (string)this.Invoke("SendTextSMS", new object[] { user, password, mobile, message, senderId })[0]; }
    }
}
