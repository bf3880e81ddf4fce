namespace Obremex.Download.Gather
{
    /// <summary>
    /// 下载计划
    /// </summary>
    public enum DownloadPlan
    {
        /// <summary>
        /// 计划下载（默认值0，Site.GetAllPhotos 以 default(DownloadPlan) 判断）
        /// </summary>
        Plan = 0
    }
}
