// STAND-IN for the obfuscator's string class used by SettingForm. It decodes and recovers
// nothing: every call returns a placeholder that names only its number, e.g. "#2876".

namespace eYO1TM7iGlKLL86lCw
{
    /// <summary>
    /// Stand-in for the obfuscator's string table.
    /// </summary>
    internal static class empvh6dZSo5pSUG8BZ
    {
        /// <summary>
        /// Placeholder for string number n: "#" followed by n.
        /// </summary>
        internal static string eF0YZf0gO(int n)
        {
            return "#" + n;
        }
    }
}
