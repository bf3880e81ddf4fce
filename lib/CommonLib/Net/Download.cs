// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.Net
{
    /// <summary>
    /// Downloads through a fresh PIWebRequest.
    /// </summary>
    public class Download
    {
        private static readonly Download instance = new Download();

        private Download()
        {
        }

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static Download Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Downloads url to filepath (its folder must exist), trying up to retry times with a
        /// timeout in seconds; false on failure.
        /// </summary>
        public static bool Download2File(string url, string filepath, int retry, int timeoutSeconds)
        {
            PIWebRequest request = new PIWebRequest();
            request.Timeout = timeoutSeconds * 1000;
            return request.Download2File(url, filepath, retry);
        }

        /// <summary>
        /// GET url as bytes with referer and a timeout in milliseconds; null on failure.
        /// </summary>
        public byte[] getByteDataFromUrl(string url, string refer, int timeout)
        {
            PIWebRequest request = new PIWebRequest();
            request.Timeout = timeout;
            request.Refer = refer;
            return request.GetBytes(url, null, 1);
        }
    }
}
