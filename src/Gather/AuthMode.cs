namespace Obremex.Download.Gather
{
    /// <summary>
    /// 相册访问权限，显示名称见 EnumHelper.getAuthName
    /// </summary>
    public enum AuthMode
    {
        /// <summary>
        /// 公开
        /// </summary>
        Public,
        /// <summary>
        /// 好友可见，无需审核
        /// </summary>
        Friend,
        /// <summary>
        /// 需要回答问题
        /// </summary>
        QA,
        /// <summary>
        /// 需要密码
        /// </summary>
        Password
    }
}
