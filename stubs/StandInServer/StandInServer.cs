// Stand-in for the maker's servers, on this machine only: the licence service (AuthUser refuses
// every login), the web service (GetUpdateVersion refuses every version) and the page helper
// sdk.ashx?ac=gethtml, which fetches a page, reads it in the named encoding and answers in UTF-8.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace StandInServer
{
    public class StandInServer
    {
        public const string Prefix = "http://localhost:64473/";

        private readonly HttpListener listener = new HttpListener();

        public void Start()
        {
            listener.Prefixes.Add(Prefix);
            listener.Prefixes.Add("http://127.0.0.1:64473/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        public static void Main()
        {
            var server = new StandInServer();
            server.Start();
            Console.WriteLine("Stand-in server at " + Prefix + " (licence and web services, page helper). Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string contentType = "text/xml; charset=utf-8";
            string body;
            int status = 200;
            try
            {
                string path = context.Request.Url.AbsolutePath.ToLowerInvariant();
                if (path.EndsWith(".ashx"))
                {
                    contentType = "text/html; charset=utf-8";
                    body = GetHtml(context.Request.QueryString);
                }
                else
                {
                    string request;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        request = reader.ReadToEnd();
                    }
                    body = SoapAnswer(request);
                }
            }
            catch (Exception ex)
            {
                status = 500;
                contentType = "text/plain; charset=utf-8";
                body = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>The licence service refuses every login; the web service refuses every version.</summary>
        private static string SoapAnswer(string request)
        {
            var document = new XmlDocument();
            document.LoadXml(request);
            XmlNode call = document.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*");
            string result;
            string extra = "";
            switch (call.LocalName)
            {
                case "AuthUser":
                    result = "nouser";
                    XmlNode clientid = call.SelectSingleNode("*[local-name()='clientid']");
                    extra = "<clientid>" + System.Security.SecurityElement.Escape(clientid == null ? "" : clientid.InnerText) + "</clientid>";
                    break;
                case "GetUpdateVersion":
                    result = "refused";
                    break;
                default:
                    throw new InvalidOperationException("No such web method: " + call.LocalName);
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + call.LocalName + "Response xmlns=\"" + call.NamespaceURI + "\">"
                + "<" + call.LocalName + "Result>" + result + "</" + call.LocalName + "Result>" + extra
                + "</" + call.LocalName + "Response></soap:Body></soap:Envelope>";
        }

        /// <summary>
        /// ac=gethtml: the url and encoding are query values, unescaped as a web handler reads
        /// them. The page is read in the named encoding, else as UTF-8.
        /// </summary>
        private static string GetHtml(NameValueCollection query)
        {
            string url = query["url"];
            if (query["ac"] != "gethtml" || string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("ac=gethtml with a url is needed");
            }
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                string name = query["encoding"] ?? "";
                using (var reader = new StreamReader(response.GetResponseStream(), name == "" ? Encoding.UTF8 : Encoding.GetEncoding(name)))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
