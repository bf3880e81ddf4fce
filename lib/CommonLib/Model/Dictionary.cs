// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.Model
{
    /// <summary>
    /// Combo-box item: data binding uses Name as display text and Key or Value as the value.
    /// </summary>
    public class Dictionary
    {
        /// <summary>
        /// Stored key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Display text.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Stored value.
        /// </summary>
        public string Value { get; set; }
    }
}
