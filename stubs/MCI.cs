// STAND-IN for the maker's sound player (MCI, which plays through the Windows winmm device).
// It plays nothing and never throws.

namespace Obremex.CommonLib.MultiMedia
{
    /// <summary>
    /// Stand-in sound player: plays nothing.
    /// </summary>
    public class MCI
    {
        /// <summary>
        /// File to play.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Starts playback: does nothing.
        /// </summary>
        public void play(bool loop)
        {
        }
    }
}
