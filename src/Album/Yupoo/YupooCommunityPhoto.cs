namespace Obremex.Download.Album.Yupoo {
    /// <summary>
    /// 又拍社区
    /// </summary>
    public class YupooCommunityPhoto : Photo {
    }
}
