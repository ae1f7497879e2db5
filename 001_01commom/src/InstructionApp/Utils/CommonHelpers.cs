/*
 * Static HTTP helpers built on WebRequest that send a request and return the whole response body
 * as a string. HttpPostWithBack and HttpGet are async, time each call and log a Serilog warning at
 * 500 ms or more. Get is synchronous and builds a query string from a dictionary. On failure they
 * differ: the POST helper throws a wrapping exception, HttpGet returns error text, and Get lets
 * exceptions through.
 */
using Serilog;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace InstructionApp.Utils
{
    public static class CommonHelpers
    {
        public static async Task<string> HttpPostWithBack(string url, string contentStr)
        {
            string result = string.Empty;
            try
            {
                // The stopwatch covers both sending and reading the body, so a slow download also
                // counts toward the 500 ms threshold.
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                WebRequest wReq = WebRequest.Create(url);
                // 设置参数
                wReq.Method = "POST";
                wReq.ContentType = "application/json";
                using (var streamWriter = new StreamWriter(wReq.GetRequestStream()))
                {
                    streamWriter.Write(contentStr);
                    streamWriter.Close();
                }
                WebResponse wResp = await wReq.GetResponseAsync();
                Stream s = wResp.GetResponseStream();
                // The body is decoded with Encoding.Default, and any charset in the response
                // headers is not consulted.
                StreamReader sr = new StreamReader(s, Encoding.Default);
                result = sr.ReadToEnd();
                sr.Close();
                wResp.Close();
                if (stopwatch.ElapsedMilliseconds >= 500)
                {
                    Log.Logger.Warning($"对外请求操过500ms,请求时长:{stopwatch.ElapsedMilliseconds}ms,url:{url}");
                }

            }
            catch (Exception error)
            {
                // Every failure, including an HTTP error status, is rethrown as a generic
                // exception with the original kept as InnerException.
                throw new Exception("接口调用错误", error);
            }
            return result;
        }
        public static async Task<string> HttpGet(string url)
        {
            string result = string.Empty;
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                WebRequest wReq = WebRequest.Create(url);
                // 设置参数
                wReq.Method = "GET";
                wReq.ContentType = "application/json";
                WebResponse wResp = await wReq.GetResponseAsync();
                Stream s = wResp.GetResponseStream();
                StreamReader sr = new StreamReader(s, Encoding.Default);
                result = sr.ReadToEnd();
                sr.Close();
                wResp.Close();
                if (stopwatch.ElapsedMilliseconds >= 500)
                {
                    Log.Logger.Warning($"对外请求操过500ms,请求时长:{stopwatch.ElapsedMilliseconds}ms,url:{url}");
                }
            }
            catch (Exception error)
            {
                // No exception escapes here, so error text plus a stack trace becomes the return
                // value and callers can tell it from a body only by its content.
                result = "接口调用错误" + error.StackTrace;
            }
            return result;
        }
        public static string Get(string url, Dictionary<string, string> dic)
        {
            string result = "";
            StringBuilder builder = new StringBuilder();
            builder.Append(url);

            if (dic.Count > 0)
            {
                builder.Append("?");
                int i = 0;
                foreach (var item in dic)
                {
                    if (i > 0)
                        builder.Append("&");
                    builder.AppendFormat("{0}={1}", item.Key, item.Value);
                    i++;
                }
            }

            WebRequest req = WebRequest.Create(builder.ToString());
            req.Method = "GET";
            req.ContentType = "application/json";
            // This blocks the calling thread, and its exceptions are not caught in this method.
            Stream stream = req.GetResponse().GetResponseStream();
            try
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                }
            }
            finally
            {
                stream.Close();
            }
            return result;
        }
    }
}
