// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// UI languages of the library.
    /// </summary>
    public enum Language
    {
        CN
    }

    /// <summary>
    /// Holds the UI language chosen at start-up.
    /// </summary>
    public class MultiLanguage
    {
        private static readonly MultiLanguage instance = new MultiLanguage();

        private Language language = Language.CN;

        /// <summary>
        /// The single instance.
        /// </summary>
        public static MultiLanguage Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Selects the UI language.
        /// </summary>
        public void Init(Language language)
        {
            this.language = language;
        }
    }
}
