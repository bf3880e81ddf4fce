// STAND-IN for the maker's licence-code check (RSA and RSAData of the maker's support library).
// No code is valid and no code or key is made: IsRegisterV1 is always false and DecryptV1 always
// returns an empty list.
using System;
using System.Collections.Generic;

namespace Obremex.CommonLib.App.Cryptography
{
    /// <summary>
    /// Stand-in for the licence-code check; accepts no code.
    /// </summary>
    public static class RSA
    {
        /// <summary>
        /// Checks a licence code for a template on this machine: always false.
        /// </summary>
        public static bool IsRegisterV1(string productCode, string machineCode, string templateNumber, string licenseCode)
        {
            return false;
        }

        /// <summary>
        /// Decodes a licence code into its entries: always an empty list.
        /// </summary>
        public static List<RSAData> DecryptV1(string licenseCode)
        {
            return new List<RSAData>();
        }
    }

    /// <summary>
    /// One entry of a licence code: licensed module and expiry.
    /// </summary>
    public class RSAData
    {
        /// <summary>
        /// Licensed template number, "ALL", or a comma-separated list.
        /// </summary>
        public string ModuleCode = "";

        /// <summary>
        /// Expiry of the entry.
        /// </summary>
        public DateTime ExpireDate = DateTime.MinValue;
    }
}
