/*
 * A Photo subtype that adds nothing to its base.
 */
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Poco
{
    public class ActPhoto:Photo
    {
        public ActPhoto() : base() { }
    }
}
