/*
 * Turns a JD product page into lists of Photo objects, with one static entry point per picture
 * group: the whole page, main pictures, colour (SKU) pictures, description pictures and
 * query-service pictures. Each entry point reads its switches through getSetting and collects
 * deduplicated URLs with getImageUrls. It swaps size segments with resizeUrl and hands every
 * picture to addPhoto for numbering and naming. An unset switch reads as an empty string, so a
 * test against "0" treats it as on and a test against "1" treats it as off. Numbers stay unique
 * only if each returned list is added to the album before the next entry point runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;

namespace Obremex.Download.Album.JD
{
    /// <summary>
    /// 京东商品图片
    /// 从商品页解析主图、颜色图、详情图等，返回待加入相册的照片；
    /// 各组图片由京东设置窗口（SettingForm）保存的开关选择，文件名按其中的“文件名格式”生成
    /// </summary>
    public class JDPhoto : Photo
    {
        /// <summary>
        /// 图片地址（含 // 开头的协议相对地址），只取到扩展名为止
        /// </summary>
        private const string ImageUrlPattern = @"(?:https?:)?//[^""'\s<>(),;\\]+?\.(?:jpg|jpeg|png|gif)";

        /// <summary>
        /// 商品页上的主图（缩略图）列表
        /// </summary>
        private const string MainPhotoListPattern = @"id=""spec-list"".*?</ul>";

        /// <summary>
        /// 颜色（SKU）选项：data-sku 所在的标签，以及到下一个 data-sku 之前的第一个 img 标签
        /// </summary>
        private const string SkuItemPattern = @"<[^>]*?data-sku=""(?<sku>\d+)""[^>]*>(?:(?!data-sku=).)*?(?<img><img[^>]+>)";

        /// <summary>
        /// 商品页脚本中的详情地址，如 desc: '//cd.jd.com/description/channel?skuId=1&amp;mainSkuId=1'
        /// </summary>
        private const string DescriptionUrlPattern = @"desc\s*:\s*'(?<value>[^']+)'";

        /// <summary>
        /// 商品页脚本中的商品编号，如 skuid: 100012
        /// </summary>
        private const string ProductNoPattern = @"skuid\s*:\s*'?(?<value>\d+)";

        /// <summary>
        /// 商品页上的全部图片（关注产品，Id 为 maindata 的相册）
        /// </summary>
        public static List<Photo> createMainPagePhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            if (string.IsNullOrEmpty(content))
            {
                return photos;
            }
            // When the page has no skuid, groupId is empty and addPhoto leaves it out of the name,
            // giving names such as "主页_1".
            string productNo = getProductNo(content);
            int groupIndex = 1;
            // Any .jpg, .jpeg, .png or .gif address anywhere in the HTML is taken, in first-seen
            // order, not only those in the picture gallery.
            foreach (string url in getImageUrls(content))
            {
                addPhoto(album, photos, productNo, "主页", groupIndex++, url, "", "");
            }
            // LastMessage is the site's status text, and it reports only the count from this call.
            album.Parent.LastMessage = string.Format("已解析商品页图片{0}张", photos.Count);
            return photos;
        }

        /// <summary>
        /// 主图：JD主图原图（默认选中）取原图，JD主图小图（默认选中）取小图；
        /// 原图以小图作为备用地址
        /// </summary>
        public static List<Photo> createMainPhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            // A switch counts as on unless it is exactly "0", so a missing setting leaves both
            // groups enabled.
            bool wantOriginal = getSetting("JD主图原图") != "0";
            bool wantSmall = getSetting("JD主图小图") != "0";
            // With both switches off, the method returns an empty list before any parsing.
            if (string.IsNullOrEmpty(content) || (!wantOriginal && !wantSmall))
            {
                return photos;
            }

            // Only the first spec-list element up to its closing </ul> is searched, so thumbnails
            // elsewhere on the page are ignored.
            string block = RegexHelper.MatchOnce(content, MainPhotoListPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(block))
            {
                Obremex.CommonLib.App.Log.OutputInfo("京东商品页中没有主图列表");
                return photos;
            }

            string productNo = getProductNo(content);
            int originalIndex = 1;
            int smallIndex = 1;
            foreach (string thumbUrl in getImageUrls(block))
            {
                // Example: ".../n5/s54x54_jfs/t1/a.jpg" gives the original ".../n0/jfs/t1/a.jpg"
                // and the small copy ".../n1/jfs/t1/a.jpg".
                string originalUrl = resizeUrl(thumbUrl, "n0");
                string smallUrl = resizeUrl(thumbUrl, "n1");
                // 地址无尺寸段时原图与小图相同：不设备用地址，也只下载一次
                bool sameUrl = smallUrl == originalUrl;
                if (wantOriginal)
                {
                    // The small URL is passed as urlBak, so the photo carries a second address for
                    // the same picture.
                    addPhoto(album, photos, productNo, "主图原图", originalIndex++, originalUrl, sameUrl ? "" : smallUrl, "");
                }
                // The small copy is skipped only when the original is also wanted and both URLs
                // are equal. Each group keeps its own counter, so with both switches on and
                // distinct URLs, the third thumbnail yields "主图原图_3" and "主图小图_3".
                if (wantSmall && (!wantOriginal || !sameUrl))
                {
                    addPhoto(album, photos, productNo, "主图小图", smallIndex++, smallUrl, "", "");
                }
            }
            album.Parent.LastMessage = string.Format("已解析主图{0}张", photos.Count);
            return photos;
        }

        /// <summary>
        /// 颜色（SKU）图：JD颜色原图（默认选中）取原图，JD颜色小图（默认选中）取页面上的小图；
        /// 每个 SKU 编号只取一次，颜色名称作为图片描述
        /// </summary>
        public static List<Photo> createSkuPhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            bool wantOriginal = getSetting("JD颜色原图") != "0";
            bool wantSmall = getSetting("JD颜色小图") != "0";
            if (string.IsNullOrEmpty(content) || (!wantOriginal && !wantSmall))
            {
                return photos;
            }

            // htSkus records the SKU numbers already turned into photos, so a colour option
            // repeated on the page yields one picture.
            Hashtable htSkus = new Hashtable();
            int groupIndex = 1;
            // Each match runs from a data-sku tag to the first img before the next data-sku, so an
            // option without its own image is not paired with a neighbour's image.
            MatchCollection items = Regex.Matches(content, SkuItemPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match item in items)
            {
                string sku = item.Groups["sku"].Value;
                if (htSkus.Contains(sku))
                {
                    continue;
                }
                string img = item.Groups["img"].Value;
                string thumbUrl = RegexHelper.MatchOnce(img, ImageUrlPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(thumbUrl))
                {
                    continue;
                }
                // The SKU is recorded only after an image URL is found, so a later repeat of the
                // same SKU that does carry an image can still be used.
                htSkus.Add(sku, "");
                thumbUrl = normalizeUrl(thumbUrl);

                // 颜色名称：选项上的 data-value，没有时取图片的 alt
                string colorName = RegexHelper.MatchOnce(item.Value, @"data-value=""(?<value>[^""]*)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(colorName))
                {
                    colorName = RegexHelper.MatchOnce(img, @"alt=""(?<value>[^""]*)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }

                // A colour thumbnail without a size segment comes back unchanged, which makes
                // sameUrl true.
                string originalUrl = resizeUrl(thumbUrl, "n0");
                bool sameUrl = thumbUrl == originalUrl;
                if (wantOriginal)
                {
                    // Both copies of one colour share groupIndex and use the SKU, not the product
                    // number, as the name prefix, e.g. "100013_颜色原图_2" and "100013_颜色小图_2".
                    addPhoto(album, photos, sku, "颜色原图", groupIndex, originalUrl, sameUrl ? "" : thumbUrl, colorName);
                }
                if (wantSmall && (!wantOriginal || !sameUrl))
                {
                    addPhoto(album, photos, sku, "颜色小图", groupIndex, thumbUrl, "", colorName);
                }
                // The counter advances once per SKU kept, not once per photo added.
                groupIndex++;
            }
            album.Parent.LastMessage = string.Format("已解析颜色图{0}张", photos.Count);
            return photos;
        }

        /// <summary>
        /// 详情图：请求商品页脚本中的详情地址并取其中的图片。
        /// 按设置窗口的说明：JD详情校验小图（默认选中）取全部详情图并带上顶图、底图；
        /// JD颜色原图（默认选中）带上顶图；未选时顶图、底图分别由 JD详情顶图原图、JD详情底图原图（默认不选）决定
        /// </summary>
        public static List<Photo> createDescriptionPhoto4JD(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            bool wantMiddle = getSetting("JD详情校验小图") != "0";
            // Middle pictures are on by default and pull in the top and bottom. The
            // colour-original switch, also on by default, pulls in the top. The two
            // detail-original switches are opt-in because they are compared with "1".
            bool wantTop = wantMiddle || getSetting("JD颜色原图") != "0" || getSetting("JD详情顶图原图") == "1";
            bool wantBottom = wantMiddle || getSetting("JD详情底图原图") == "1";
            if (string.IsNullOrEmpty(content) || (!wantTop && !wantBottom))
            {
                return photos;
            }

            string descriptionUrl = RegexHelper.MatchOnce(content, DescriptionUrlPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(descriptionUrl))
            {
                Obremex.CommonLib.App.Log.OutputInfo("京东商品页中没有详情地址");
                return photos;
            }
            descriptionUrl = normalizeUrl(descriptionUrl);

            album.Parent.LastMessage = "正在获取京东详情图片……";
            // The description is fetched with the site's cookie container album.Parent.cc and
            // decoded as UTF-8.
            string description = WebRequestHelper.getStringDataFromUrl(descriptionUrl, "", album.Parent.cc, Encoding.GetEncoding("utf-8"), 20000, true);
            if (string.IsNullOrEmpty(description))
            {
                Obremex.CommonLib.App.Log.OutputInfo("京东获取详情失败。url=" + descriptionUrl);
                return photos;
            }

            // Position in this list decides top, middle or bottom, so the list's order matters: it
            // is the first-seen order after duplicates are dropped.
            List<string> urls = getImageUrls(description);
            string productNo = getProductNo(content);
            for (int i = 0; i < urls.Count; i++)
            {
                // 第一张为顶图，最后一张为底图（只有一张时按顶图处理），其余为校验小图
                bool wanted;
                if (i == 0)
                {
                    wanted = wantTop;
                }
                else if (i == urls.Count - 1)
                {
                    wanted = wantBottom;
                }
                else
                {
                    wanted = wantMiddle;
                }
                if (wanted)
                {
                    // 以详情中的位置编号，跳过的图片不影响其他图片的文件名
                    addPhoto(album, photos, productNo, "详情", i + 1, urls[i], "", "");
                }
            }
            album.Parent.LastMessage = string.Format("已解析详情图{0}张", photos.Count);
            return photos;
        }

        /// <summary>
        /// 经验图：请求商品信息查询服务（地址由 JDAlbum 拼好），取返回内容中的图片；
        /// 地址中没有商品数据（SpuNo 为空）时不请求
        /// </summary>
        public static List<Photo> createFetchDcPhoto(Album album, string url)
        {
            List<Photo> photos = new List<Photo>();
            if (string.IsNullOrEmpty(url))
            {
                return photos;
            }
            // The pattern takes everything after SpuNo= to the end of the URL, so SpuNo must be
            // the last parameter. "...&SpuNo=" or "...&SpuNo=  " returns here without making a
            // request.
            string spuNo = RegexHelper.MatchOnce(url, @"[?&]SpuNo=(?<value>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(spuNo) || string.IsNullOrEmpty(spuNo.Trim()))
            {
                return photos;
            }

            album.Parent.LastMessage = "正在获取京东经验图片……";
            // This is the same fetch as for the description pictures: the site's cookies and UTF-8
            // decoding.
            string content = WebRequestHelper.getStringDataFromUrl(url, "", album.Parent.cc, Encoding.GetEncoding("utf-8"), 20000, true);
            if (string.IsNullOrEmpty(content))
            {
                Obremex.CommonLib.App.Log.OutputInfo("京东获取经验图片失败。url=" + url);
                return photos;
            }

            int groupIndex = 1;
            foreach (string imageUrl in getImageUrls(content))
            {
                // No group id is passed, so names come out as "经验图_1", "经验图_2" and so on whatever
                // the product.
                addPhoto(album, photos, "", "经验图", groupIndex++, imageUrl, "", "");
            }
            return photos;
        }

        /// <summary>
        /// 生成一张照片并加入列表。
        /// 序号接在相册已有照片和本列表之后，保证同一相册内不重复；
        /// 文件名格式为 "2" 时以该序号作为文件名，否则以“商品编号_分组_组内序号”作为文件名
        /// </summary>
        private static void addPhoto(Album album, List<Photo> photos, string groupId, string groupName, int groupIndex, string url, string urlBak, string description)
        {
            // Example: if the album already holds 10 photos and this list holds 2, the new photo
            // gets index 13.
            int index = album.Photos.Count + photos.Count + 1;
            string name;
            // Format "2" names the file by that index ("13"). Any other value, including unset,
            // uses the group name, e.g. "100012_主图原图_3".
            if (getSetting("文件名格式") == "2")
            {
                name = index.ToString();
            }
            else if (string.IsNullOrEmpty(groupId))
            {
                name = string.Format("{0}_{1}", groupName, groupIndex);
            }
            else
            {
                name = string.Format("{0}_{1}_{2}", groupId, groupName, groupIndex);
            }
            // The photo is created for the album but is only appended to the local list; adding it
            // to the album is left to the caller.
            photos.Add(Photo.createPhoto(album, groupId, index, url, name, "", urlBak, null, description));
        }

        /// <summary>
        /// 按出现顺序取出不重复的图片地址，JSON 中转义的 "\/" 先还原
        /// </summary>
        private static List<string> getImageUrls(string html)
        {
            List<string> urls = new List<string>();
            if (string.IsNullOrEmpty(html))
            {
                return urls;
            }
            string text = html.Replace("\\/", "/");
            Hashtable htUrls = new Hashtable();
            foreach (Match m in Regex.Matches(text, ImageUrlPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string url = normalizeUrl(m.Value);
                if (!htUrls.Contains(url))
                {
                    htUrls.Add(url, "");
                    urls.Add(url);
                }
            }
            return urls;
        }

        /// <summary>
        /// 协议相对地址（//host/...）补上 http:
        /// </summary>
        private static string normalizeUrl(string url)
        {
            // The URL is trimmed first so that leading spaces do not hide the "//" prefix.
            // Addresses that already have a scheme pass through unchanged.
            url = url.Trim();
            if (url.StartsWith("//"))
            {
                return "http:" + url;
            }
            return url;
        }

        /// <summary>
        /// 把京东图片地址的尺寸段（如 /n5/s54x54_）换成指定尺寸：n0 为原图，n1 为小图；
        /// 地址中没有尺寸段时原样返回
        /// </summary>
        private static string resizeUrl(string url, string size)
        {
            // Only the first size segment is replaced (count 1). The sNNxNN_ part is optional, so
            // a bare "/n5/" also becomes "/n0/".
            Regex sizeRegex = new Regex(@"/n\d+/(?:s\d+x\d+_)?", RegexOptions.IgnoreCase);
            return sizeRegex.Replace(url, "/" + size + "/", 1);
        }

        /// <summary>
        /// 商品编号：页面脚本中的 skuid，没有时为空
        /// </summary>
        private static string getProductNo(string content)
        {
            // Only the first skuid on the page is used. The optional quote accepts both skuid:
            // 100012 and skuid: '100012'.
            return RegexHelper.MatchOnce(content, ProductNoPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// 读取设置，未设置时为空字符串
        /// </summary>
        private static string getSetting(string key)
        {
            // The setting is read from the global config on every call and is not cached here.
            string value = Obremex.CommonLib.App.Global.config.getValue(key);
            return value ?? "";
        }
    }
}
