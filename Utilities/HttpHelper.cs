/*
 * Plain HTTP calls that return the reply body as text. The URL is trimmed first, since some
 * callers build it with a leading space. A failed request (network error, non-success status)
 * throws, as the callers catch and report it; a reply is never null.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Utilities
{
    public static class HttpHelper
    {
        public static string GetInfo(string url)
        {
            return Send(url, "GET", null, Encoding.UTF8);
        }

        public static string getData(string url, string charset)
        {
            return Send(url, "GET", null, Encoding.GetEncoding(charset));
        }

        public static string HttpPost(string url, string body)
        {
            return Send(url, "POST", body, Encoding.UTF8);
        }

        /// <summary>
        /// Posts a JSON body as HttpPost does.
        /// </summary>
        public static string HttpGetPost(string url, string body)
        {
            return HttpPost(url, body);
        }

        private static string Send(string url, string method, string body, Encoding encoding)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url.Trim());
            request.Method = method;
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json;charset=utf-8";
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
