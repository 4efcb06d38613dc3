// Stand-in for MSXML's XMLHTTP request (COM, not on this machine): a real HTTP request through
// HttpWebRequest, with only the members the program calls.
using System.Net;
using System.Text;

namespace MSXML
{
    public interface XMLHTTPRequest
    {
        void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword);

        void send(object varBody);

        int status { get; }
    }

    public class XMLHTTPRequestClass : XMLHTTPRequest
    {
        private HttpWebRequest request;

        public int status { get; private set; }

        public void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword)
        {
            // varAsync is ignored and send always blocks until the answer comes, and redirects are
            // not followed, so status can be a 3xx code; MSXML's XMLHTTP runs asynchronously when
            // asked and follows redirects to the final answer.
            request = (HttpWebRequest)WebRequest.Create(bstrUrl);
            request.Method = bstrMethod;
            request.AllowAutoRedirect = false;
            if (bstrUser != null)
            {
                request.Credentials = new NetworkCredential((string)bstrUser, (string)bstrPassword);
            }
        }

        public void send(object varBody)
        {
            string body = varBody as string;
            if (!string.IsNullOrEmpty(body))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }
            }
            status = (int)response.StatusCode;
            response.Close();
        }
    }
}
