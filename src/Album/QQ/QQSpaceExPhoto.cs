namespace Obremex.Download.Album.QQ
{
    /// <summary>
    /// QQ空间相册的照片，本身不增加成员；QQSpaceExAlbum 通过它调用继承的 Photo.createPhoto
    /// </summary>
    public class QQSpaceExPhoto : Photo
    {
    }
}
