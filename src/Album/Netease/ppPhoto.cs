/*
 * Adds nothing to Photo, so this site's photos use base Photo behaviour.
 */
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Netease
{
    public class ppPhoto : Photo
    {
        //相片描述仅当网站相片和相册方式较复杂时使用，基本不需要的方式，这种情况可以使用基类Photo中相应的描述方式即可。
    }
}
