/*
 * Maps a numeric id to a format string for string.Format; any id without a case gets an empty
 * string.
 */
namespace Obremex.Download.Describe
{
    /// <summary>
    /// 按编号取提示文字
    /// </summary>
    public static class StringManage
    {
        /// <summary>
        /// 取编号对应的提示文字，未定义的编号返回空字符串
        /// </summary>
        /// <param name="id">文字编号。7：创建相册进度，{0}=相册名称，{1}=相册序号，{2}=相册总数</param>
        /// <returns></returns>
        public static string getValue(int id)
        {
            switch (id)
            {
                // Example: album "A", index 2 of 5 gives 正在创建相册 A (2/5).
                case 7:
                    return "正在创建相册 {0} ({1}/{2})";
                default:
                    return "";
            }
        }
    }
}
