/*
 * Names the photo type used for Tieba albums; it adds nothing to Photo.
 */
using Obremex.Download.Album;

namespace Obremex.Download.Album.Baidu
{
    public class TiebaPhoto :Photo
    {
    }
}
