// Part of the maker's support library, rebuilt from its callers in src/.
using System.Net;
using System.Text;

namespace Obremex.CommonLib.Net
{
    /// <summary>
    /// One-shot GET requests through a fresh PIWebRequest.
    /// </summary>
    public static class WebRequestHelper
    {
        /// <summary>
        /// GET url with referer and cookies, body decoded with encoding (null: the response's
        /// charset, else UTF-8); "" on failure.
        /// </summary>
        public static string getStringDataFromUrl(string url, string refer, CookieContainer cc, Encoding encoding, int timeout, bool isAllowAutoRedirect)
        {
            PIWebRequest request = new PIWebRequest();
            request.Timeout = timeout;
            request.IsAllowAutoRedirect = isAllowAutoRedirect;
            request.Refer = refer;
            return request.getStringData(url, cc, encoding);
        }

        /// <summary>
        /// GET url with referer and cookies, 20000 ms timeout, body decoded with the response's
        /// charset, else UTF-8; "" on failure.
        /// </summary>
        public static string getStringDataFromUrl(string url, string refer, CookieContainer cc = null, bool isAllowAutoRedirect = true)
        {
            return getStringDataFromUrl(url, refer, cc, null, 20000, isAllowAutoRedirect);
        }
    }
}
