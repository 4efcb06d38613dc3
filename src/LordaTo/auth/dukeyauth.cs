using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace LordaTo.auth.mou18.com
{
    /// <summary>Client of the licence service (SOAP 1.1); LoginFrm sets its Url.</summary>
    [WebServiceBinding(Name = "dukeyauthSoap", Namespace = "http://tempuri.org/")]
    public class dukeyauth : SoapHttpClientProtocol
    {
        /// <summary>"expire", "nouser", or the acceptance of the login.</summary>
        [SoapDocumentMethod("http://tempuri.org/AuthUser", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string AuthUser(string username, string machinecode, string signkey, string tampername, ref string clientid, int version)
        {
            object[] results = this.Invoke("AuthUser", new object[] { username, machinecode, signkey, tampername, clientid, version });
            clientid = (string)results[1];
            return (string)results[0];
        }
    }
}
