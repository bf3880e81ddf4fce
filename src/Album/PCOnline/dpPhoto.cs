/*
 * Declares a Photo subclass that adds nothing and inherits all of Photo's behavior.
 */
namespace Obremex.Download.Album.PCOnline
{
    public class dpPhoto : Photo
    {
    }
}
