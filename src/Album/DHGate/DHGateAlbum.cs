/*
 * Turns one preview entry into a full album for the site by fetching its detail page with the
 * site's request object and cookies. It picks a root name from the page using a configured regex,
 * with a fallback block, and returns null when the site type, page or name is missing. It then
 * copies the preview fields, names the album and adds main and description photos according to two
 * settings. DHGateSite.QueryAlbums calls it once per selected preview, passing a 1-based index and
 * total for the progress message.
 */
using Obremex.Download;

namespace Obremex.Download.Album.DHGate
{
    /// <summary>
    /// 敦煌网相册
    /// </summary>
    public class DHGateAlbum
        : Album
    {
        /// <summary>
        /// 创建相册
        /// </summary>
        /// <param name="site">主站</param>
        /// <param name="previewAlbum">预览</param>
        /// <param name="albumIndex">序号</param>
        /// <param name="albumCount">数量</param>
        /// <returns>成功返回、失败返回空</returns>
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount)
        {
            // The album is built before the checks below, so every early return discards it.
            Album album = new DHGateAlbum();

            if (!(site is DHGateSite)) { return null; }
            
            //解析相册详细界面
            string content = site.webRequest.getStringData(previewAlbum.Url, site.cc, site.CurrentTemplate.CharSet, 2);
            // An empty or failed page fetch ends here with null.
            if (string.IsNullOrEmpty(content)) { return null; }

            string rootName = "";
            // When the setting is exactly "previewName", the name is the text of the h1 with class
            // ajaxFlag. Any other value, including a missing key, uses the text after the xinjian2
            // div that starts with an opening 【 or 《 bracket.
            string sReadStyle = CommonLib.App.Global.config.getValue("dhgate_album_root_name");
            if (sReadStyle == "previewName")
            {
                //预览相册名称
                rootName = CommonLib.Util.RegexHelper.MatchOnce(content,
                    @"<h1\sclass=""ajaxFlag"">(?<brandName>[^\<]+)(?=</h1>)",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                    System.Text.RegularExpressions.RegexOptions.Singleline);

            }
            else
            {
                //内容页相册名称
                rootName = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content,
                    //类型：<div class="xinjian2">【布贴画】</div>
                    @"(?<=<div\sclass=""xinjian2"">)[【《][^<]+");
            }
            // Fallback: takes the whole span from the primaryInfo div up to the tag with class
            // mar_info, markup included, as the name.
            if (string.IsNullOrEmpty(rootName))
            {
                System.Text.RegularExpressions.Match mList = System.Text.RegularExpressions.Regex.Match(content,
                    @"<div\sclass=""primaryInfo"">(?=[\s\S]+)[^\0]+\<div[^>]+class=""mar_info""");
                if (mList.Success)
                {
                    rootName = mList.Value;
                }
            }
            // Without any name text no album is produced, and the caller skips it.
            if (string.IsNullOrEmpty(rootName)) { return null; }

            #region 相册基本信息
            // Every album built here is public and starts in the planned download state.
            album.AuthMode = Obremex.Download.Gather.AuthMode.Public;
            album.Parent = site;
            album.Plan = Obremex.Download.Gather.DownloadPlan.Plan;
            album.Status = Obremex.Download.Gather.DownloadStatus.Plan;

            //copy.PreivewAlbum
            album.CopyFromPreviewAlbum(previewAlbum);

            // GenerateName receives the raw matched text, which in the fallback case still
            // contains HTML.
            album.GenerateName(rootName);
            #endregion

            #region 生成相片
            // Each part is included unless its setting equals exactly "True", so a missing key
            // includes it. For example, a main-picture setting of "True" leaves bInfo false, and
            // only description photos are added.
            bool bInfo = CommonLib.App.Global.config.getValue("dhgate_product_include_mainpic") != "True";
            bool bDesc = CommonLib.App.Global.config.getValue("dhgate_product_include_desc") != "True";
            if (bInfo)
            {
                album.AddPhotos(DHGatePhoto.createMainPhoto(album, content));
            }
            if (bDesc)
            {
                album.AddPhotos(DHGatePhoto.createDescriptionPhoto4DHGate(album, content));
            }
            #endregion

            //更新站点信息
            site.LastMessage = string.Format("读取第{1}个相册 《{0}》 值，共{2}个。",
                CommonLib.Util.StringHelper.cutString(album.Name, 20, true), albumIndex, albumCount);

            return album;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public DHGateAlbum()
            : base()
        {
        }

    }//end class
}//end file
