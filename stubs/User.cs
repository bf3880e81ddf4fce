// STAND-IN for the maker's sign-in and licence web service client (class User of the maker's
// support library). The service cannot be reached from here: every call refuses, nothing is ever
// granted, and nothing changes that.
using System.Collections.Generic;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Stand-in for the client of the maker's sign-in and licence service; always refuses.
    /// </summary>
    public class User
    {
        private static readonly User instance = new User();

        /// <summary>
        /// Server hosts to use; kept, never contacted.
        /// </summary>
        public List<string> listHost = new List<string>();

        /// <summary>
        /// The single instance.
        /// </summary>
        public static User Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Contacts the service: always false (unreachable).
        /// </summary>
        public bool Init()
        {
            return false;
        }

        /// <summary>
        /// Signs in: always a refusal message, never a token.
        /// </summary>
        public string Login(string loginName, string passwordMd5, string productCode)
        {
            return "网络不可用，无法登录！";
        }

        /// <summary>
        /// Fetches the licence: always false.
        /// </summary>
        public bool UpdateLicenseCode(string productCode, string code)
        {
            return false;
        }

        /// <summary>
        /// Ends the session: always "-1" (failure; success would be "0").
        /// </summary>
        public string Logout(string token)
        {
            return "-1";
        }

        /// <summary>
        /// Heartbeat: always "" (network error).
        /// </summary>
        public string Pump(string token)
        {
            return "";
        }

        /// <summary>
        /// Feedback gate: always "-4" (error; "-6" would allow it).
        /// </summary>
        public string CheckFeedback(string token, string category)
        {
            return "-4";
        }
    }
}
