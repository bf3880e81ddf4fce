// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.IO;

namespace Obremex.CommonLib.Hardware
{
    /// <summary>
    /// Disk queries.
    /// </summary>
    public static class AtapiDevice
    {
        /// <summary>
        /// Free bytes available on a drive ("C:" or a root such as "/"); 0 when it cannot be read.
        /// </summary>
        public static ulong GetFreeSpace(string drive)
        {
            try
            {
                string root = drive;
                if (root.Length == 2 && root[1] == ':')
                {
                    root += "\\";
                }
                long free = new DriveInfo(root).AvailableFreeSpace;
                return free > 0 ? (ulong)free : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
