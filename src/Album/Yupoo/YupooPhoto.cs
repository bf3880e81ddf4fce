/*
 * Declares an empty Photo subclass for Yupoo with no members of its own.
 */
namespace Obremex.Download.Album.Yupoo
{
    using Obremex.CommonLib.IO;
    using Obremex.CommonLib.Util;
	public class YupooPhoto:Photo
	{
	}
}
