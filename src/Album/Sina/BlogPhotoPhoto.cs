namespace Obremex.Download.Album.Sina
{
    /// <summary>
    /// 图片基本信息
    /// </summary>
    public class BlogPhotoPhoto : Photo
    {
    }
}
