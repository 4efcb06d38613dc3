using System.IO;
using System.Net;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace LordaTo.api.mou18.com
{
    /// <summary>
    /// Client of the maker's web service (SOAP 1.1). Its address is the setting
    /// LordaTo_api_mou18_com_LordaToAPI.
    /// </summary>
    [WebServiceBinding(Name = "LordaToAPISoap", Namespace = "http://tempuri.org/")]
    public class LordaToAPI : SoapHttpClientProtocol
    {
        public LordaToAPI()
        {
            this.Url = global::LordaTo.Properties.Settings.Default.LordaTo_api_mou18_com_LordaToAPI;
        }

        /// <summary>"ok" when this version may still be used, else the refusal.</summary>
        [SoapDocumentMethod("http://tempuri.org/GetUpdateVersion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetUpdateVersion(string version)
        {
            object[] results = this.Invoke("GetUpdateVersion", new object[] { version });
            return (string)results[0];
        }

        /// <summary>
        /// Saves url under dir in the site's own host/path layout; true when the file was written.
        /// The folder and the file name come from the address without its query; the request
        /// keeps it.
        /// </summary>
        public bool Download(string url, string dir)
        {
            try
            {
                string path = url;
                Comm.CreateHost(ref path, ref dir);
                string file = dir + path.Substring(path.LastIndexOf("/") + 1);
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(url, file);
                }
                return File.Exists(file);
            }
            catch
            {
                return false;
            }
        }
    }
}
