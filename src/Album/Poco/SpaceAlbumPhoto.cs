/*
 * A Photo subtype for the space-album source that adds no members.
 */
using Obremex.Download.Album;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.Poco
{
    public class SpaceAlbumPhoto : Photo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SpaceAlbumPhoto()
        {
        }
    }
}
