/*
 * Photo type for this site's albums, adding nothing to Photo.
 */
using Obremex.Download;
using Obremex.Download.Gather;
using Obremex.CommonLib.Util;
using Obremex.ThirdPart;
using Obremex.Framework;

namespace Obremex.Download.Album.WoYao
{
    public class WoYaoPhoto : Photo
    {
    }
}
