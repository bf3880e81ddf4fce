// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.Net
{
    /// <summary>
    /// Host-name helpers working on plain text (a scheme is optional).
    /// </summary>
    public static class Uri
    {
        /// <summary>
        /// Host of url in lower case, with its port when it has one
        /// ("http://shop1.taobao.com/x" gives "shop1.taobao.com"); "" for null.
        /// </summary>
        public static string getDomain(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }
            string host = url.Trim();
            int scheme = host.IndexOf("://");
            if (scheme >= 0)
            {
                host = host.Substring(scheme + 3);
            }
            int end = host.IndexOfAny(new char[] { '/', '\\', '?', '#' });
            if (end >= 0)
            {
                host = host.Substring(0, end);
            }
            return host.ToLowerInvariant();
        }

        /// <summary>
        /// Last label of a host name, without port ("item.taobao.com" gives "com",
        /// "www.taobao.hk" gives "hk"); "" when it has no dot.
        /// </summary>
        public static string getSuffix(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                return "";
            }
            string host = domain;
            int colon = host.IndexOf(':');
            if (colon >= 0)
            {
                host = host.Substring(0, colon);
            }
            int dot = host.LastIndexOf('.');
            return dot < 0 ? "" : host.Substring(dot + 1);
        }
    }
}
