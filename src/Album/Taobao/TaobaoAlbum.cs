/*
 * Builds one downloadable album from a preview entry on a shop site. It fetches the item page,
 * takes the album name from the page title when the configuration asks for it and otherwise from
 * shop-name markup, then sets the album's plan state from the preview. It then adds main, SKU,
 * description and dynamic-description photos, each gated by configuration switches and by text in
 * the site's Type. It returns null when the site is not a TaobaoSite or no name can be found, and
 * it reports progress through site.LastMessage before returning.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Text;
using Obremex.Download;
using Obremex.Download.Gather;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.Taobao
{
    /// <summary>
    /// Album kind whose only shown member is the static factory below, which builds instances from
    /// preview entries.
    /// </summary>
    public class TaobaoAlbum : Album
    {
        /// <summary>
        /// albumIndex and albumCount are used only in the progress text at the end. A null return
        /// means the caller gets no album for this preview.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount)
        {
            Album album = new TaobaoAlbum();
            TaobaoSite taobaoSite = site as TaobaoSite;
            if (taobaoSite == null)
            {
                return null;
            }
            // The page is fetched once as gb2312, and that one page is the source for the name and
            // for every photo kind below.
            string html = site.webRequest.getStringData(previewAlbum.Url, site.cc, "gb2312", 2);
            // A non-empty page shorter than 10 characters counts as a failed decode and is fetched
            // again as gbk. An empty page is not fetched again.
            if (!String.IsNullOrEmpty(html) && html.Length < 10)
            {
                html = site.webRequest.getStringData(previewAlbum.Url, site.cc, Encoding.GetEncoding("gbk"));
            }
            // The referring page is stored on the album before the name check, so an album that
            // ends up returning null is simply dropped along with it.
            album.Attributes.Add("TaobaoPhotoRefer", previewAlbum.Url);
            String albumName = "";
            //提取专辑名称
            string checkMatch = Global.config.getValue("albumnameparserule");
            if (checkMatch == "网页源代码")
            {
                // The title pattern first tries a run of non-ASCII characters and falls back to
                // the whole title line.
                albumName = RegexHelper.MatchOnce(html, @"<title>([^\x00-\xff]*)[-_——\s]*", RegexOptions.Multiline);
                if (String.IsNullOrEmpty(albumName))
                {
                    albumName = RegexHelper.MatchOnce(html, @"<title>(.*)</title>$", RegexOptions.Multiline);
                }
            }
            // The search pseudo-album forces its fixed name, so the non-empty name skips all the
            // pattern extraction below.
            if (previewAlbum.Id == "搜索的宝贝")
            {
                albumName = "搜索的宝贝";
            }
            if (String.IsNullOrEmpty(albumName))
            {
                //正则表达式提取名字
                if (taobaoSite.Type.Contains("宝贝主页http://shop.example/category.htm?&cat=1&お宝セール"))
                {
                    // This whole match is kept, tags included, and the tags are stripped at the
                    // HTML-removal step further down.
                    Match nameMatch = Regex.Match(html, "<span class=\"shop-promo J_Promo\" >.*</span>\\s*</h3>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (nameMatch.Success)
                    {
                        albumName = nameMatch.Value.Trim();
                    }
                }
                else
                {
                    Match shopNameMatch = Regex.Match(html, "<div class=\"em J_ShopName\">(.*?)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (shopNameMatch.Success)
                    {
                        Match nameMatch = Regex.Match(shopNameMatch.Value, "title=\"(.*?)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (nameMatch.Success)
                        {
                            albumName = nameMatch.Groups[1].Value.Trim();
                        }
                    }
                }

                // The fallback chain goes shop-name span first, then the text of the first link
                // that has a className within 50 characters of its href.
                if (String.IsNullOrEmpty(albumName))
                {
                    string checkMatch2 = @"<span class=""shop-name"">(.*?)</a>";
                    Match snameMatch = Regex.Match(html, checkMatch2);
                    if (snameMatch.Success)
                    {
                        albumName = snameMatch.Value;
                    }
                    else
                    {
                        albumName = RegexHelper.MatchOnce(html, @"(?<=<a href=.{1,80}className=.{1,50}>).*?(?=</a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                }
            }
            if (String.IsNullOrEmpty(albumName))
            {
                return null;
            }
            // Strips the markup carried in by the whole-match fallbacks, leaving plain text for
            // the name.
            albumName = HtmlHelper.removeHtmlCode(albumName);
            //构建taobao专辑
            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            // Preview data is copied before naming, so the name generated next is the last one set
            // from the page.
            album.CopyFromPreviewAlbum(previewAlbum);
            if (albumName.EndsWith(":淘宝网"))
            {
                // For example, "MyShop:淘宝网" becomes "MyShop".
                albumName = albumName.Substring(0, albumName.Length - ":淘宝网".Length);
            }
            album.GenerateName(albumName);
            //特殊处理搜索宝贝
            if (previewAlbum.Id == "搜索的宝贝")
            {
                // For the search pseudo-album, the preview's own name replaces the one just
                // generated, and photos come from the main-page parser instead.
                album.GenerateName(previewAlbum.Name);
                album.AddPhotos(TaobaoPhoto.createMainPagePhoto(album, html));
            }
            ///////////////////////////////////////开始为专辑添加照片///////////////////////////////////
            string searchType = Global.config.getValue("Taobao.Setting.DownloadMainPhoto");
            string searchSku = Global.config.getValue("Taobao.Setting.DownloadSKUPhoto");
            string searchDescription = Global.config.getValue("Taobao.Setting.DownloadDescriptionPhoto");
            // The settings dialog's "0" turns a picture kind off. An empty or missing setting
            // leaves it on.
            if (searchType != "0")
            {
                album.AddPhotos(TaobaoPhoto.createMainPhoto(album, html));
            }
            //sku的那些图片
            if (searchSku != "0")
            {
                album.AddPhotos(TaobaoPhoto.createSkuPhoto(album, html));
            }

            if (searchDescription != "0")
            {
                // The description for this Type sits in a script loaded from the page. The script
                // is fetched as UTF-8, and the address is read from its desc variable or else from
                // a "url" field.
                if (taobaoSite.Type.Contains("海外代购"))
                {
                    //因为描述图片的地址是通过js获取的，我们通过分析js脚本获取描述图片地址
                    string jsUrl = RegexHelper.MatchOnce(html, @"<script charset=""utf-8"" type=""text/javascript"" src=""(.*?)""></script>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!String.IsNullOrEmpty(jsUrl))
                    {
                        string jsContent = site.webRequest.getStringData(jsUrl, site.cc, Encoding.UTF8);
                        string DescriptionUrl = RegexHelper.MatchOnce(jsContent, @"(?<=var desc=').*?(?=';)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (String.IsNullOrEmpty(DescriptionUrl))
                        {
                            DescriptionUrl = RegexHelper.MatchOnce(jsContent, @"(?<=""url"":"").*?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        }
                        else
                        {
                            DescriptionUrl = "http:" + DescriptionUrl;
                        }
                        album.AddPhotos(TaobaoPhoto.createDescriptionPhoto4Taobao(album, DescriptionUrl));
                    }

                }
                else if (taobaoSite.Type.Contains("天猫") || taobaoSite.Type.Contains("商家"))
                {
                    //描述可能就写在了html中
                    string descUrl = RegexHelper.MatchOnce(html, @"<div id=""description"" class=""box-section"">.*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!String.IsNullOrEmpty(descUrl))
                    {
                        if (descUrl.StartsWith("//"))
                        {
                            descUrl = "http:" + descUrl;
                        }
                        album.AddPhotos(TaobaoPhoto.createDescriptionPhoto4Tmall(album, descUrl));
                    }
                }
            }
            //动态描述图片
            if (!taobaoSite.Type.Contains("直销旗舰店"))
            {
                if (taobaoSite.Type.Contains("魅力惠") || taobaoSite.Type.Contains("一淘商城"))
                {
                    string dcUrl = RegexHelper.MatchOnce(html, @"(?!="")http://desc.alicdn.com/.*?(?="";)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!String.IsNullOrEmpty(dcUrl))
                    {
                        if (dcUrl.StartsWith("//"))
                        {
                            dcUrl = "http:" + dcUrl;
                        }
                        album.AddPhotos(TaobaoPhoto.createFetchDcPhoto(album, dcUrl));
                    }
                }
            }
            //上报进度
            site.LastMessage = String.Format("正在解析 {0} 第{1}张/共{2}张", StringHelper.cutString(album.Name, 20, true), albumIndex, albumCount);
            return album;
        }
    }
}
