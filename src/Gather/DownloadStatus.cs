namespace Obremex.Download.Gather
{
    /// <summary>
    /// 下载状态
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// 未设置
        /// </summary>
        None,
        /// <summary>
        /// 等待下载
        /// </summary>
        Plan,
        /// <summary>
        /// 正在下载
        /// </summary>
        Downloading,
        /// <summary>
        /// 下载成功
        /// </summary>
        Success,
        /// <summary>
        /// 下载失败
        /// </summary>
        Failed,
        /// <summary>
        /// 已取消
        /// </summary>
        Abort
    }
}
