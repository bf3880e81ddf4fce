// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using Obremex.CommonLib.App;

namespace Obremex.CommonLib.Net
{
    /// <summary>
    /// HTTP client over HttpWebRequest that keeps its headers and options between requests.
    /// Failures are logged and give "" or false; nothing is thrown.
    /// </summary>
    public class PIWebRequest
    {
        private const int DefaultRetry = 2;
        private readonly object syncRoot = new object();
        private WebHeaderCollection headers = new WebHeaderCollection();

        /// <summary>
        /// Timeout 20000 ms, redirects followed, system proxy used.
        /// </summary>
        public PIWebRequest()
        {
            Timeout = 20000;
            IsAllowAutoRedirect = true;
            IsUserProxy = true;
        }

        /// <summary>
        /// Timeout of a request in milliseconds (connection and each read).
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Follow HTTP redirects.
        /// </summary>
        public bool IsAllowAutoRedirect { get; set; }

        /// <summary>
        /// Send the Cookie header set by hand (SetHeaderValue("Cookie", ...) or
        /// CookieContainer2CookieString) instead of the container's cookies; cookies the server
        /// sets still go into the container. Without a hand-set Cookie header the container is used.
        /// </summary>
        public bool IsManualPostCookie { get; set; }

        /// <summary>
        /// Use the system proxy (WebRequest.DefaultWebProxy); false = connect directly.
        /// </summary>
        public bool IsUserProxy { get; set; }

        /// <summary>
        /// Headers sent with every request, including those set through Refer, Accept,
        /// ContentType and SetHeaderValue. Setting it copies the given collection.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get
            {
                return headers;
            }
            set
            {
                WebHeaderCollection copy = new WebHeaderCollection();
                if (value != null)
                {
                    foreach (string name in value.AllKeys)
                    {
                        copy[name] = value[name];
                    }
                }
                lock (syncRoot)
                {
                    headers = copy;
                }
            }
        }

        /// <summary>
        /// Referer header; "" or null removes it.
        /// </summary>
        public string Refer
        {
            get { return GetHeaderValue("Referer"); }
            set { SetHeaderValue("Referer", value); }
        }

        /// <summary>
        /// Accept header; "" or null removes it.
        /// </summary>
        public string Accept
        {
            get { return GetHeaderValue("Accept"); }
            set { SetHeaderValue("Accept", value); }
        }

        /// <summary>
        /// Content-Type header; "" or null removes it (POST then sends
        /// application/x-www-form-urlencoded).
        /// </summary>
        public string ContentType
        {
            get { return GetHeaderValue("Content-Type"); }
            set { SetHeaderValue("Content-Type", value); }
        }

        /// <summary>
        /// Sets or replaces a header for later requests; "" or null removes it.
        /// </summary>
        public void SetHeaderValue(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            try
            {
                lock (syncRoot)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        headers.Remove(name);
                    }
                    else
                    {
                        headers[name] = value;
                    }
                }
            }
            catch (Exception e)
            {
                Log.OutputError(string.Format("PIWebRequest: header {0} not set: {1}", name, e.Message));
            }
        }

        /// <summary>
        /// GET url and decode the body with encoding (null: the response's charset, else UTF-8);
        /// "" on failure.
        /// </summary>
        public string getStringData(string url, CookieContainer cc, Encoding encoding)
        {
            return GetString("GET", url, null, cc, encoding, DefaultRetry);
        }

        /// <summary>
        /// GET url, trying up to retry times, and decode the body with the named charset; an
        /// unknown name ("", "PAGE_CHARSET"...) means the response's charset, else UTF-8. "" on
        /// failure.
        /// </summary>
        public string getStringData(string url, CookieContainer cc, string charset, int retry)
        {
            return GetString("GET", url, null, cc, ResolveEncoding(charset), retry);
        }

        /// <summary>
        /// GET url and decode the body with the response's charset, else UTF-8; "" on failure.
        /// </summary>
        public string getStringData(string url, CookieContainer cc)
        {
            return GetString("GET", url, null, cc, null, DefaultRetry);
        }

        /// <summary>
        /// POST postData (encoded with encoding) to url and decode the reply with encoding; "" on
        /// failure.
        /// </summary>
        public string PostData(string url, string postData, CookieContainer cc, Encoding encoding)
        {
            byte[] body = (encoding ?? Encoding.UTF8).GetBytes(postData ?? "");
            return GetString("POST", url, body, cc, encoding, 1);
        }

        /// <summary>
        /// Downloads url to filepath (its folder must exist) through a temporary file beside it,
        /// trying up to retry times. An empty reply counts as a failure. false on failure.
        /// </summary>
        public bool Download2File(string url, string filepath, int retry)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                return false;
            }
            string tempPath = filepath + ".download";
            bool ok = Execute("GET", url, null, null, retry, delegate(HttpWebResponse response)
            {
                long length;
                using (Stream stream = response.GetResponseStream())
                using (FileStream file = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                {
                    stream.CopyTo(file);
                    length = file.Length;
                }
                if (length == 0)
                {
                    throw new IOException("empty reply");
                }
                if (System.IO.File.Exists(filepath))
                {
                    System.IO.File.Delete(filepath);
                }
                System.IO.File.Move(tempPath, filepath);
            });
            if (!ok)
            {
                try
                {
                    if (System.IO.File.Exists(tempPath))
                    {
                        System.IO.File.Delete(tempPath);
                    }
                }
                catch (Exception)
                {
                }
            }
            return ok;
        }

        /// <summary>
        /// Builds the Cookie header from cc's cookies for domain ("" = every cookie in cc), keeps it
        /// as the hand-set Cookie header and returns it.
        /// </summary>
        public string CookieContainer2CookieString(string domain, CookieContainer cc)
        {
            StringBuilder sb = new StringBuilder();
            if (cc != null)
            {
                foreach (Cookie cookie in CookiesOf(domain, cc))
                {
                    if (cookie.Expired)
                    {
                        continue;
                    }
                    if (sb.Length > 0)
                    {
                        sb.Append("; ");
                    }
                    sb.Append(cookie.Name).Append('=').Append(cookie.Value);
                }
            }
            string cookieString = sb.ToString();
            SetHeaderValue("Cookie", cookieString);
            return cookieString;
        }

        /// <summary>
        /// GET url as bytes; null on failure. Used by Download.
        /// </summary>
        internal byte[] GetBytes(string url, CookieContainer cc, int retry)
        {
            byte[] data = null;
            Execute("GET", url, null, cc, retry, delegate(HttpWebResponse response)
            {
                data = ReadAll(response);
            });
            return data;
        }

        private string GetString(string method, string url, byte[] body, CookieContainer cc, Encoding encoding, int retry)
        {
            string text = "";
            Execute(method, url, body, cc, retry, delegate(HttpWebResponse response)
            {
                byte[] data = ReadAll(response);
                Encoding used = encoding ?? ResolveEncoding(CharsetOf(response.ContentType)) ?? Encoding.UTF8;
                using (StreamReader reader = new StreamReader(new MemoryStream(data), used, true))
                {
                    text = reader.ReadToEnd();
                }
            });
            return text;
        }

        /// <summary>
        /// Sends the request up to retry times (at least once) until read succeeds; logs the last
        /// failure.
        /// </summary>
        private bool Execute(string method, string url, byte[] body, CookieContainer cc, int retry, Action<HttpWebResponse> read)
        {
            int attempts = Math.Max(1, retry);
            for (int attempt = 1; attempt <= attempts; attempt++)
            {
                try
                {
                    bool manualCookie;
                    HttpWebRequest request = CreateRequest(method, url, cc, out manualCookie);
                    if (body != null)
                    {
                        request.ServicePoint.Expect100Continue = false;
                        if (string.IsNullOrEmpty(request.ContentType))
                        {
                            request.ContentType = "application/x-www-form-urlencoded";
                        }
                        request.ContentLength = body.Length;
                        using (Stream stream = request.GetRequestStream())
                        {
                            stream.Write(body, 0, body.Length);
                        }
                    }
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (manualCookie && cc != null)
                        {
                            StoreCookies(cc, response);
                        }
                        read(response);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    if (attempt == attempts)
                    {
                        Log.OutputError(string.Format("PIWebRequest: {0} {1} failed: {2}", method, url, e.Message));
                    }
                }
            }
            return false;
        }

        private HttpWebRequest CreateRequest(string method, string url, CookieContainer cc, out bool manualCookie)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = Timeout;
            request.ReadWriteTimeout = Timeout;
            request.AllowAutoRedirect = IsAllowAutoRedirect;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.Proxy = IsUserProxy ? WebRequest.DefaultWebProxy : null;
            request.UserAgent = Web.UserAgent;
            string cookie = null;
            lock (syncRoot)
            {
                foreach (string name in headers.AllKeys)
                {
                    string value = headers[name];
                    switch (name.ToLowerInvariant())
                    {
                        case "referer":
                            request.Referer = value;
                            break;
                        case "user-agent":
                            request.UserAgent = value;
                            break;
                        case "accept":
                            request.Accept = value;
                            break;
                        case "content-type":
                            request.ContentType = value;
                            break;
                        case "cookie":
                            cookie = value;
                            break;
                        case "connection":
                            if (string.Equals(value, "keep-alive", StringComparison.OrdinalIgnoreCase))
                            {
                                request.KeepAlive = true;
                            }
                            else if (string.Equals(value, "close", StringComparison.OrdinalIgnoreCase))
                            {
                                request.KeepAlive = false;
                            }
                            else
                            {
                                request.Connection = value;
                            }
                            break;
                        case "accept-encoding":
                            // Set by AutomaticDecompression.
                            break;
                        default:
                            request.Headers[name] = value;
                            break;
                    }
                }
            }
            manualCookie = IsManualPostCookie && !string.IsNullOrEmpty(cookie);
            if (manualCookie)
            {
                request.Headers[HttpRequestHeader.Cookie] = cookie;
            }
            else
            {
                request.CookieContainer = cc;
            }
            return request;
        }

        private string GetHeaderValue(string name)
        {
            lock (syncRoot)
            {
                return headers[name] ?? "";
            }
        }

        private static byte[] ReadAll(HttpWebResponse response)
        {
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Puts the Set-Cookie headers of a response into cc (used when the request did not carry
        /// cc itself).
        /// </summary>
        private static void StoreCookies(CookieContainer cc, HttpWebResponse response)
        {
            string setCookie = response.Headers[HttpResponseHeader.SetCookie];
            if (string.IsNullOrEmpty(setCookie))
            {
                return;
            }
            try
            {
                cc.SetCookies(response.ResponseUri, setCookie);
            }
            catch (Exception e)
            {
                Log.OutputError("PIWebRequest: cookies not stored: " + e.Message);
            }
        }

        /// <summary>
        /// The encoding of that name, or null for an unknown name.
        /// </summary>
        private static Encoding ResolveEncoding(string charset)
        {
            if (string.IsNullOrEmpty(charset))
            {
                return null;
            }
            try
            {
                return Encoding.GetEncoding(charset.Trim().Trim('"', '\''));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string CharsetOf(string contentType)
        {
            if (string.IsNullOrEmpty(contentType))
            {
                return null;
            }
            foreach (string part in contentType.Split(';'))
            {
                string item = part.Trim();
                if (item.StartsWith("charset=", StringComparison.OrdinalIgnoreCase))
                {
                    return item.Substring("charset=".Length);
                }
            }
            return null;
        }

        /// <summary>
        /// Cookies of cc that would be sent to domain; for "" every cookie cc holds, read from its
        /// internal table (nothing when that table cannot be read).
        /// </summary>
        private static CookieCollection CookiesOf(string domain, CookieContainer cc)
        {
            if (!string.IsNullOrEmpty(domain))
            {
                try
                {
                    string url = domain.Contains("://") ? domain : "https://" + domain.TrimStart('.');
                    return cc.GetCookies(new System.Uri(url));
                }
                catch (Exception e)
                {
                    Log.OutputError("PIWebRequest: no cookies for " + domain + ": " + e.Message);
                    return new CookieCollection();
                }
            }
            CookieCollection all = new CookieCollection();
            try
            {
                FieldInfo tableField = typeof(CookieContainer).GetField("m_domainTable", BindingFlags.NonPublic | BindingFlags.Instance);
                Hashtable table = tableField == null ? null : tableField.GetValue(cc) as Hashtable;
                if (table == null)
                {
                    return all;
                }
                lock (table.SyncRoot)
                {
                    foreach (object pathList in table.Values)
                    {
                        PropertyInfo valuesProperty = pathList.GetType().GetProperty("Values", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                        ICollection values = valuesProperty == null ? null : valuesProperty.GetValue(pathList, null) as ICollection;
                        if (values == null)
                        {
                            continue;
                        }
                        foreach (object collection in values)
                        {
                            CookieCollection cookies = collection as CookieCollection;
                            if (cookies != null)
                            {
                                all.Add(cookies);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.OutputError("PIWebRequest: cookies not enumerated: " + e.Message);
            }
            return all;
        }
    }
}
