using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Alibaba
{
    /// <summary>
    /// 1688（阿里巴巴）站点
    /// 按产品关键字或 1688 搜索地址列出搜索结果中的商品，用户选择后每个商品生成一个相册，
    /// 相册图片由 AlibabaPhoto 从商品的详情页 /detail/{Id}/{页码}.html 逐页读取
    /// </summary>
    public class AlibabaSite : Site
    {
        /// <summary>
        /// 设置项：最多读取的搜索结果页数（AlibabaSettingForm 写入）
        /// </summary>
        public const string SettingMaxSearchPage = "Alibaba_MaxSearchPage";

        /// <summary>
        /// 设置项：搜索结果未给出图片数时，每个商品读取的详情页数（AlibabaSettingForm 写入）
        /// </summary>
        public const string SettingDefaultPhotoCount = "Alibaba_DefaultPhotoCount";

        /// <summary>
        /// 未设置时最多读取的搜索结果页数
        /// </summary>
        public const int DefaultMaxSearchPage = 10;

        /// <summary>
        /// 未设置时每个商品读取的详情页数
        /// </summary>
        public const int DefaultPhotoCount = 10;

        /// <summary>
        /// 页面编码，与 AlibabaPhoto 读取详情页的编码相同
        /// </summary>
        private const string PageCharset = "gb2312";

        /// <summary>
        /// 指向商品详情页的链接，id 为 /detail/ 之后的一段，即 AlibabaPhoto 拼接地址所用的商品 Id
        /// </summary>
        private const string DetailLinkPattern = @"<a\s[^>]*?href=[""'](?<url>[^""']*?/detail/(?<id>[^/""'?#.]+)[^""']*)[""'][^>]*>(?<text>.*?)</a>";

        /// <summary>
        /// 已加入预览列表的商品，键为商品 Id；同一商品在列表中的多个链接只生成一个预览相册
        /// </summary>
        private Hashtable htItems;

        public AlibabaSite()
            : base()
        {
            htItems = new Hashtable();
            this.CurrentTemplate = new AlibabaTemplate();
        }

        /// <summary>
        /// 接受产品关键字，或 1688.com 上带 keywords 参数的搜索地址。
        /// 属性 keywords 为关键字，url 为用户输入的搜索地址（输入关键字时没有）
        /// </summary>
        public override bool Init(string args)
        {
            this.Attributes.Clear();
            if (string.IsNullOrEmpty(args) || string.IsNullOrEmpty(args.Trim()))
            {
                return false;
            }
            string input = args.Trim();

            if (!RegexHelper.HasMatch(input, @"^https?://", RegexOptions.IgnoreCase))
            {
                this.SetAttributeStringValue("keywords", input);
                return true;
            }

            // 地址必须是 1688.com 的页面，且带有 keywords 参数
            if (!RegexHelper.HasMatch(input, @"^https?://([^/?#]+\.)?1688\.com([/?#]|$)", RegexOptions.IgnoreCase))
            {
                return false;
            }
            string keywords = RegexHelper.MatchOnce(input, @"[?&]keywords=(?<value>[^&#]*)", RegexOptions.IgnoreCase);
            keywords = decodeKeywords(keywords);
            if (string.IsNullOrEmpty(keywords))
            {
                return false;
            }
            this.SetAttributeStringValue("keywords", keywords);
            this.SetAttributeStringValue("url", input);
            return true;
        }

        /// <summary>
        /// 搜索关键字，Init 之前为空字符串
        /// </summary>
        private string Keywords
        {
            get { return this.GetAttributeStringValue("keywords"); }
        }

        /// <summary>
        /// 起始地址：用户输入的搜索地址；输入的是关键字时，按模板域名拼出搜索地址。
        /// 同时以关键字命名站点（即下载目录名）
        /// </summary>
        public override List<string> getStartURL(string args)
        {
            List<string> urls = new List<string>();
            if (string.IsNullOrEmpty(this.Keywords))
            {
                return urls;
            }

            string url = this.GetAttributeStringValue("url");
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://{0}/page/searchcollection.htm?keywords={1}", getHost(), HttpUtility.UrlEncode(this.Keywords, Encoding.GetEncoding(PageCharset)));
            }
            urls.Add(url);

            // 站点名直接作为目录名，先去掉路径中不允许的字符
            this.Name = Obremex.CommonLib.IO.Path.replaceKeyword(("阿里巴巴_" + this.Keywords).Trim(), 80);
            return urls;
        }

        /// <summary>
        /// 读取搜索结果列出商品，显示相册选择窗口，再为选中的商品逐个生成相册。
        /// 没有起始地址、没有关键字或取消选择时返回 false
        /// </summary>
        public override bool QueryAlbums()
        {
            htItems.Clear();
            this.PreviewAlbums.Clear();
            if (this.StartUrls.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(this.Keywords))
            {
                return false;
            }
            string startUrl = this.StartUrls[0];

            this.LastMessage = "正在查询搜索结果……";
            this.getAlbumsBySearch(startUrl);
            if (this.PreviewAlbums.Count == 0)
            {
                this.LastMessage = "没有找到商品";
                return false;
            }
            // 没有名称的商品以 Id 命名，并估算本地已下载的张数
            foreach (PreviewAlbum previewAlbum in this.PreviewAlbums)
            {
                if (string.IsNullOrEmpty(previewAlbum.Name))
                {
                    previewAlbum.Name = previewAlbum.Id;
                }
                previewAlbum.GenerateLocalAlbumFolderPhotoCount(this, true);
            }

            AlbumSelectForm selectForm = new AlbumSelectForm(this);
            this.LastMessage = "请选择要下载的商品";
            if (selectForm.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            this.LastMessage = "开始搜集相册";

            int photoCount = readPositiveSetting(SettingDefaultPhotoCount, DefaultPhotoCount);
            // 序号从 1 开始，用于“相册n/总数”的进度信息
            int index = 1;
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                // AlibabaPhoto 按 PhotoCount 逐页读取详情页，搜索结果中没有图片数时用设置的页数
                if (previewAlbum.PhotoCount <= 0)
                {
                    previewAlbum.PhotoCount = photoCount;
                }
                Album album = AlibabaAlbum.createAlbum(this, previewAlbum, index++);
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }
            return true;
        }

        /// <summary>
        /// 读取搜索结果第 1 页，再依次读取后续页；
        /// 到达页面上的总页数、设置的最多页数，或某页没有新商品时停止
        /// </summary>
        private void getAlbumsBySearch(string url)
        {
            this.webRequest.IsAllowAutoRedirect = true;
            string content = this.webRequest.getStringData(url, this.cc, PageCharset, 2);
            if (string.IsNullOrEmpty(content))
            {
                Obremex.CommonLib.App.Log.OutputInfo("1688获取搜索结果失败。url=" + url);
                return;
            }
            this.detachAlbumsBySearchPage(content, url);

            int maxPage = readPositiveSetting(SettingMaxSearchPage, DefaultMaxSearchPage);
            // 页面上有“共N页”时以其为准，但不超过设置的页数
            string pageTotal = RegexHelper.MatchOnce(content, @"共\s*(?<value>\d+)\s*页", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            int pageCount;
            if (int.TryParse(pageTotal, out pageCount) && pageCount < maxPage)
            {
                maxPage = pageCount;
            }

            for (int page = 2; page <= maxPage; page++)
            {
                if (!GatherManager.Instance.EnableRun)
                {
                    return;
                }
                string pageUrl = setPageIndex(url, page);
                this.LastMessage = string.Format("正在查询搜索结果第{0}页……", page);
                string html = this.webRequest.getStringData(pageUrl, this.cc, PageCharset, 2);
                if (string.IsNullOrEmpty(html))
                {
                    return;
                }
                if (this.detachAlbumsBySearchPage(html, pageUrl) == 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 把一页搜索结果中的商品加入预览列表，返回新加入的商品数。
        /// 同一商品的多个链接（图片链接、标题链接）合并为一个：名称取链接的 title 或文字（都没有时取图片 alt），
        /// 图片数取链接之后的“N张”，预览图取链接之后的第一张图片；没有图片数时为 -1（未知）
        /// </summary>
        private int detachAlbumsBySearchPage(string content, string pageUrl)
        {
            int added = 0;
            // 名称取自图片 alt 的商品
            Hashtable htAltNames = new Hashtable();
            MatchCollection links = Regex.Matches(content, DetailLinkPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            for (int i = 0; i < links.Count; i++)
            {
                Match link = links[i];
                string id = link.Groups["id"].Value;

                PreviewAlbum album = htItems[id] as PreviewAlbum;
                if (album == null)
                {
                    album = new PreviewAlbum();
                    album.Id = id;
                    album.Name = "";
                    album.Index = this.PreviewAlbums.Count + 1;
                    album.ClassName = "";
                    album.Url = toAbsoluteUrl(HttpUtility.HtmlDecode(link.Groups["url"].Value), pageUrl);
                    album.PreviewUrl = "";
                    album.PhotoCount = -1;
                    album.HasRight = true;
                    album.AuthMode = AuthMode.Public;
                    htItems.Add(id, album);
                    this.PreviewAlbums.Add(album);
                    added++;
                }

                // 名称优先取链接的 title 或文字；只有图片的链接取 alt，之后遇到文字链接时替换
                if (string.IsNullOrEmpty(album.Name) || htAltNames.Contains(id))
                {
                    bool isAlt;
                    string name = getLinkName(link, out isAlt);
                    if (!string.IsNullOrEmpty(name) && (string.IsNullOrEmpty(album.Name) || !isAlt))
                    {
                        album.Name = name;
                        if (isAlt)
                        {
                            htAltNames[id] = "";
                        }
                        else
                        {
                            htAltNames.Remove(id);
                        }
                    }
                }

                // 本链接到下一个链接之间的文字属于这个商品
                int end = (i + 1 < links.Count) ? links[i + 1].Index : content.Length;
                string block = content.Substring(link.Index, end - link.Index);
                if (album.PhotoCount < 0)
                {
                    string count = RegexHelper.MatchOnce(block, @"(?<value>\d+)\s*张", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    int photoCount;
                    if (int.TryParse(count, out photoCount) && photoCount > 0)
                    {
                        album.PhotoCount = photoCount;
                    }
                }
                if (string.IsNullOrEmpty(album.PreviewUrl))
                {
                    string img = RegexHelper.MatchOnce(block, @"<img\s[^>]*?(?:data-lazyload-src|data-src|src)=[""'](?<value>[^""']+)[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!string.IsNullOrEmpty(img))
                    {
                        album.PreviewUrl = toAbsoluteUrl(img, pageUrl);
                    }
                }
            }

            this.LastMessage = string.Format("已找到{0}个商品", this.PreviewAlbums.Count);
            return added;
        }

        /// <summary>
        /// 链接的名称：title 属性，其次链接文字，再次图片的 alt（isAlt 为 true）
        /// </summary>
        private static string getLinkName(Match link, out bool isAlt)
        {
            isAlt = false;
            string tag = link.Value.Substring(0, link.Value.IndexOf('>') + 1);
            string name = RegexHelper.MatchOnce(tag, @"\stitle=[""'](?<value>[^""']*)[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(name))
            {
                name = HtmlHelper.removeHtmlCode(link.Groups["text"].Value);
            }
            if (string.IsNullOrEmpty(name))
            {
                name = RegexHelper.MatchOnce(link.Groups["text"].Value, @"\salt=[""'](?<value>[^""']*)[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                isAlt = true;
            }
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }
            return StringHelper.removeControlChar(HttpUtility.HtmlDecode(name)).Trim();
        }

        /// <summary>
        /// 设置搜索地址的页码参数 beginPage，没有时追加
        /// </summary>
        private static string setPageIndex(string url, int page)
        {
            if (Regex.IsMatch(url, @"[?&]beginPage=\d*", RegexOptions.IgnoreCase))
            {
                return Regex.Replace(url, @"([?&]beginPage=)\d*", "${1}" + page, RegexOptions.IgnoreCase);
            }
            return string.Format("{0}{1}beginPage={2}", url, url.Contains("?") ? "&" : "?", page);
        }

        /// <summary>
        /// 补全链接：// 开头的补上 http:，/ 开头的补上所在页面的协议和主机
        /// </summary>
        private static string toAbsoluteUrl(string href, string pageUrl)
        {
            if (href.StartsWith("//"))
            {
                return "http:" + href;
            }
            if (href.StartsWith("/"))
            {
                string root = RegexHelper.MatchOnce(pageUrl, @"^https?://[^/?#]+", RegexOptions.IgnoreCase);
                return root + href;
            }
            return href;
        }

        /// <summary>
        /// 模板域名去掉协议与末尾的 /，得到主机名
        /// </summary>
        private string getHost()
        {
            string domain = this.CurrentTemplate.Domain ?? "";
            return Regex.Replace(domain, @"^https?://", "", RegexOptions.IgnoreCase).TrimEnd('/');
        }

        /// <summary>
        /// 关键字参数解码：先按 utf-8，出现无法识别的字符时改按页面编码（gb2312）
        /// </summary>
        private static string decodeKeywords(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            string keywords = HttpUtility.UrlDecode(value, Encoding.UTF8);
            if (keywords.Contains("\uFFFD"))
            {
                keywords = HttpUtility.UrlDecode(value, Encoding.GetEncoding(PageCharset));
            }
            return keywords.Trim();
        }

        /// <summary>
        /// 读取正整数设置，未设置或无效时为默认值
        /// </summary>
        private int readPositiveSetting(string key, int defaultValue)
        {
            int? value = this.GetSettingIntValue(key);
            if (value.HasValue && value.Value > 0)
            {
                return value.Value;
            }
            return defaultValue;
        }
    }
}
