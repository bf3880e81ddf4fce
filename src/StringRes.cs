namespace Obremex.Download
{
    /// <summary>
    /// 字符串资源：POCO 空间相册（Album/Poco/SpaceAlbum*）与京东相册模板（Album/JD/JDTemplate）使用的常量。
    /// 必须是 const，SpaceAlbumSite 把其中几个用作 case 标签
    /// </summary>
    public static class StringRes
    {
        #region 通用

        /// <summary>
        /// 请求头名称 Cookie
        /// </summary>
        public const string 请求头_Cookie = "Cookie";

        /// <summary>
        /// GBK 编码名称
        /// </summary>
        public const string 编码_GBK = "GBK";

        /// <summary>
        /// 站点属性键：用户ID
        /// </summary>
        public const string 属性_UserId = "UserId";

        /// <summary>
        /// 纯数字判断：整个输入都是数字（用户ID）
        /// </summary>
        public const string 正则_纯数字 = @"^\d+$";

        #endregion

        #region 空间相册（POCO）

        /// <summary>
        /// 空间相册的 Cookie 域名
        /// </summary>
        public const string 域名_SpaceAlbum_com = "poco.cn";

        /// <summary>
        /// 相册分类名称
        /// </summary>
        public const string 网站名_空间相册 = "POCO空间相册";

        /// <summary>
        /// 用户输入的空间地址必须以此开头
        /// </summary>
        public const string 地址_展示_space_album = "http://my.poco.cn/";

        /// <summary>
        /// 从空间地址中取用户ID，如 http://my.poco.cn/id-123456.shtml 或 ...album_list.htx&amp;user_id=123456
        /// </summary>
        public const string 正则_SpaceAlbum用户页 = @"(?<=/id-|user_id=)\d+";

        /// <summary>
        /// 相册列表第一页，{0}=用户ID
        /// </summary>
        public const string 地址_展示_相册列表 = "http://my.poco.cn/album/album_list.htx&user_id={0}";

        /// <summary>
        /// 相册列表网页（站点主页，用作 Referer 与登录页），{0}=用户ID
        /// </summary>
        public const string 地址_展示_相册列表_HTML = "http://my.poco.cn/album/album_list.html?user_id={0}";

        /// <summary>
        /// 相册访问权限查询，{0}=相册ID，{1}=用户ID
        /// </summary>
        public const string 地址_包含_授权信息_空间相册 = "http://my.poco.cn/album/album_check_auth.htx&album_id={0}&user_id={1}";

        /// <summary>
        /// 相册列表下一页，{0}=正则_SpaceAlbum相册下一页分析 取到的查询串（含 user_id 与页码）
        /// </summary>
        public const string 地址_包含_相册ID_作者ID = "http://my.poco.cn/album/album_list.htx&{0}";

        /// <summary>
        /// 相册图片列表，{0}=相册ID，{1}=用户ID，{2}=页码（从1起）
        /// </summary>
        public const string 地址_拼装_查询相册 = "http://my.poco.cn/album/album_show.htx&album_id={0}&user_id={1}&p={2}";

        /// <summary>
        /// 大图页，{0}=正则_SpaceAlbum图片名称 取到的图片文件名
        /// </summary>
        public const string 地址_拼装_查询相册大图 = "http://my.poco.cn/album/photo_big.htx&file={0}";

        /// <summary>
        /// 相册列表页：每个相册的名称块 &lt;div class="album_name"&gt;...&lt;/div&gt;
        /// </summary>
        public const string 正则_SpaceAlbum相册名称列表 = @"<div class=""album_name"">.*?</div>";

        /// <summary>
        /// 名称块中的相册ID（链接里的 album_id=）
        /// </summary>
        public const string 正则_SpaceAlbum相册ID = @"(?<=album_id=)\d+";

        /// <summary>
        /// 名称块中的相册名称（链接文字）
        /// </summary>
        public const string 正则_SpaceAlbum相册名称 = @"(?<=<a [^>]*>)[^<]+(?=</a>)";

        /// <summary>
        /// 相册列表页：每个相册的封面块 &lt;li class="album_item" data-album-id="..."&gt;...&lt;/li&gt;
        /// </summary>
        public const string 正则_SpaceAlbum相册列表 = @"<li class=""album_item"".*?</li>";

        /// <summary>
        /// 封面块中的相册ID
        /// </summary>
        public const string 正则_SpaceAlbum相册ID_2 = @"(?<=data-album-id="")\d+";

        /// <summary>
        /// 封面块中的封面图地址
        /// </summary>
        public const string 正则_SpaceAlbum相册封面图 = @"(?<=<img [^>]*src="")[^""]+";

        /// <summary>
        /// 封面块中的图片数量（纯数字）
        /// </summary>
        public const string 正则_SpaceAlbum相册图片数量 = @"(?<=<span class=""album_count"">)\d+";

        /// <summary>
        /// 相册列表页“下一页”链接中 album_list.htx&amp; 之后的查询串
        /// </summary>
        public const string 正则_SpaceAlbum相册下一页分析 = @"(?<=<a [^>]*href=""[^""]*album_list\.htx&)[^""]+(?=""[^>]*>下一页</a>)";

        /// <summary>
        /// 下一页链接中 HTML 转义的 &amp;amp; 去掉“amp;”即还原为 &amp;
        /// </summary>
        public const string 限定_SpaceAlbumN替换为 = "amp;";

        /// <summary>
        /// 相册名称中的标识：加密相册
        /// </summary>
        public const string 标识_0说明 = "[加密]";

        /// <summary>
        /// 相册名称中的标识：好友可见相册
        /// </summary>
        public const string 标识_1说明 = "[好友]";

        /// <summary>
        /// 红色警告图标（禁止访问）
        /// </summary>
        public const string 限定_红色警告 = "http://my.poco.cn/images/album/warn_red.gif";

        /// <summary>
        /// 橙色警告图标（加密）
        /// </summary>
        public const string 限定_橙色警告 = "http://my.poco.cn/images/album/warn_orange.gif";

        /// <summary>
        /// 橙色警告图标（好友可见）
        /// </summary>
        public const string 限定_橙色警告2 = "http://my.poco.cn/images/album/warn_orange2.gif";

        /// <summary>
        /// 加密相册的封面：橙色警告
        /// </summary>
        public const string 限定_SpaceAlbum0封面 = 限定_橙色警告;

        /// <summary>
        /// 好友可见相册的封面：橙色警告2
        /// </summary>
        public const string 限定_SpaceAlbum1封面 = 限定_橙色警告2;

        /// <summary>
        /// 权限查询返回此文字表示没有访问权限
        /// </summary>
        public const string 限定_没有权限 = "没有权限";

        /// <summary>
        /// 相册页：第一遍，每张图片的缩略图块 &lt;li class="photo_item" data-photo-id="..."&gt;...&lt;/li&gt;
        /// </summary>
        public const string 正则_SpaceAlbum图片名称列表 = @"<li class=""photo_item"".*?</li>";

        /// <summary>
        /// 图片ID（两遍共用）
        /// </summary>
        public const string 正则_SpaceAlbum图片ID = @"(?<=data-photo-id="")\d+";

        /// <summary>
        /// 缩略图块中的原图地址
        /// </summary>
        public const string 正则_SpaceAlbum图片原图地址 = @"(?<=data-original="")[^""]+";

        /// <summary>
        /// 相册页：第二遍，每张图片的信息块 &lt;div class="photo_info" data-photo-id="..."&gt;...&lt;/div&gt;
        /// </summary>
        public const string 正则_SpaceAlbum图片链接列表 = @"<div class=""photo_info"".*?</div>";

        /// <summary>
        /// 信息块中的图片链接
        /// </summary>
        public const string 正则_SpaceAlbum图片链接 = @"(?<=<a [^>]*href="")[^""]+";

        /// <summary>
        /// 信息块中的图片文件名（用于拼大图页地址）
        /// </summary>
        public const string 正则_SpaceAlbum图片名称 = @"(?<=<span class=""photo_file"">)[^<]+";

        /// <summary>
        /// 大图页中的真图地址 &lt;img id="big_photo" src="..."&gt;
        /// </summary>
        public const string 正则_SpaceAlbum真图地址 = @"(?<=<img [^>]*id=""big_photo""[^>]*src="")[^""]+";

        /// <summary>
        /// 提示：正在获取相册列表
        /// </summary>
        public const string 提示_请求会话相册列表数据 = "正在获取相册列表……";

        /// <summary>
        /// 提示：正在生成相册
        /// </summary>
        public const string 提示_生成相册 = "正在生成相册……";

        /// <summary>
        /// 进度提示，{0}=相册序号，{1}=选中相册数，{2}=相册名称，{3}=图片序号，{4}=相册图片数
        /// </summary>
        public const string 提示_相册列表_图_WZ相册_W第WZ相册_WP_of_WP_销量_WP = "正在采集第{0}/{1}个相册 {2} 中的图片 {3}/{4} ...";

        #endregion

        #region 京东相册模板

        /// <summary>
        /// 模板名称
        /// </summary>
        public const string 模版名称_京东相册 = "京东相册";

        /// <summary>
        /// 模板代号（Template.Number），同时是 Template.CreateSiteInstance 创建 JDSite 的站点代号
        /// </summary>
        public const string 模版代号_京东相册 = "JD";

        /// <summary>
        /// 域名
        /// </summary>
        public const string 域名_jd_com = "jd.com";

        /// <summary>
        /// 模板备注
        /// </summary>
        public const string 模版备注_京东相册 = "采集京东商品的主图、颜色图和详情图";

        /// <summary>
        /// 输入框提示
        /// </summary>
        public const string 模版输入_京东相册 = "京东商品地址(URL)：";

        /// <summary>
        /// 开始按钮文字
        /// </summary>
        public const string 按钮_展示名称_京东相册 = "开始采集";

        /// <summary>
        /// 帮助地址
        /// </summary>
        public const string 地址_帮助_京东相册 = "http://www.vendor.example/help/jd.htm";

        /// <summary>
        /// 设置链接文字
        /// </summary>
        public const string 按钮_设置_京东相册 = "京东采集设置";

        /// <summary>
        /// 页面字符集（商品页与分类页按 UTF-8 读取）
        /// </summary>
        public const string 字符集 = "utf-8";

        #endregion
    }
}
