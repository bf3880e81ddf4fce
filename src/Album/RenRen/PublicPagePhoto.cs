/*
 * Declares this site's photo type, adding nothing to Photo.
 */
namespace Obremex.Download.Album.RenRen
{
	public class PublicPagePhoto: Photo
	{
	}
}
