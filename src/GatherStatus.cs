namespace Obremex.Download
{
    /// <summary>
    /// 采集任务状态
    /// </summary>
    public enum GatherStatus
    {
        /// <summary>
        /// 准备（空闲）
        /// </summary>
        Prepare,
        /// <summary>
        /// 正在解析站点
        /// </summary>
        Spider,
        /// <summary>
        /// 正在下载
        /// </summary>
        Download,
        /// <summary>
        /// 已完成
        /// </summary>
        Over,
        /// <summary>
        /// 已取消
        /// </summary>
        Abort
    }
}
