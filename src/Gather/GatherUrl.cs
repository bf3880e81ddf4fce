namespace Obremex.Download.Gather
{
    /// <summary>
    /// 采集地址相关的常量
    /// </summary>
    public static class GatherUrl
    {
        /// <summary>
        /// 站点属性键：记录输入地址匹配到的地址模式（如 albums、categories、owners）
        /// </summary>
        public const string cst_PatternIndex = "PatternIndex";
    }
}
