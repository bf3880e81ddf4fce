// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.Model
{
    /// <summary>
    /// Picture size choice; the member name is written to the settings as text.
    /// </summary>
    public enum ImageSize
    {
        large
    }
}
