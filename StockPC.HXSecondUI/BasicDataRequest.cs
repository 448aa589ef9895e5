/*
 * Fetches a URL with a GET request and returns the whole response body as text, decoded with the
 * given charset. It returns null when anything fails.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace StockPC.HXSecondUI
{
    public class BasicDataRequest
    {
        public static string getData(string url, string charset)
        {
            string strResult = null;
            // A null charset defaults to utf-8. The charset is used both in the Content-Type
            // header and to decode the body.
            if (charset == null)
            {
                charset = "utf-8";
            }
            // Every exception is swallowed, including network errors, non-success status codes and
            // unknown charset names, so callers must treat null as failure.
            try
            {
                HttpWebRequest Req = (HttpWebRequest)WebRequest.Create(url);
                //定义请求的方式  
                Req.Method = "GET";
                Req.ContentType = "text/html;charset=" + charset;

                // The response, its stream and the reader are closed even when reading fails.
                using (HttpWebResponse Resp = (HttpWebResponse)Req.GetResponse())
                using (Stream stream = Resp.GetResponseStream())
                using (StreamReader sr = new StreamReader(stream, Encoding.GetEncoding(charset)))
                {
                    strResult = sr.ReadToEnd();
                }
            }
            catch (Exception)
            {
            }
            return strResult;
        }
    }
}
