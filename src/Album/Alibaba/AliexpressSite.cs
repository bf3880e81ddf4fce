/*
 * Recognizes a start address and turns it into albums to gather. Init clears Attributes, stores
 * the scheme and host as "domain" and classifies the address as "shop", "album" or "category"
 * under "type", and QueryAlbums must run after it because it dispatches on that type. A shop start
 * yields a seller id, a JSON listing of its categories and a category crawl for each. Category
 * crawling reads the item count, pages through the listing and appends every item to
 * PreviewAlbums. For shop and category starts the user picks from a selection form, and each
 * selected preview becomes an AliexpressAlbum in Albums.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;

using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;

using Obremex.CommonLib.IO;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Alibaba
{
    using Album = Obremex.Download.Album.Album;

    public class AliexpressSite : Site
    {
        /// <summary>
        /// The template is set once here, so every instance starts with an AliexpressTemplate.
        /// </summary>
        public AliexpressSite()
            : base()
        {
            this.CurrentTemplate = new AliexpressTemplate();
        }
        public override bool Init(string url)
        {
            //清除已设置的网址类型
            this.Attributes.Clear();

            //获得新的域名
            Match m1 = Regex.Match(url, "http(s)?://.*?/");

            if (m1.Success)
            {
                this.Attributes.Add("domain", m1.Value);
            }

            // Any address that does not start with this exact http host prefix is rejected,
            // whatever the patterns below would match.
            if (!url.StartsWith("http://www.aliexpress.com/"))
            {
                return false;
            }

            string areg = @"http://www.aliexpress.com/store/\d+/contact.html";
            string breg = @"http://www.aliexpress.com/store/\d+$";
            if ((RegexHelper.HasMatch(url, areg, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                || RegexHelper.HasMatch(url, breg, RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                this.Attributes.Add("type", "shop");
                return true;
            }

            if (RegexHelper.HasMatch(url, @"http://[^.]+\.aliexpress.com/store/product/[^/]+/\d+_\d+.html", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                this.Attributes.Add("type", "album");
                return true;
            }

            if (RegexHelper.HasMatch(url, @"http://[^.]+\.aliexpress.com/category/\d+/.*?.html", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                this.Attributes.Add("type", "category");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the empty string when Init has not set a type, either because Init has not run
        /// or because the address was rejected.
        /// </summary>
        public string Type
        {
            get
            {
                if (this.Attributes.Contains("type"))
                {
                    return this.Attributes["type"].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Only the first start address is used. Without a start address, or without a type from
        /// Init, it returns false before any request is made.
        /// </summary>
        public override bool QueryAlbums()
        {
            if (this.StartUrls.Count == 0)
            {
                return false;
            }
            string startUrl = this.StartUrls[0];

            if (!this.Attributes.ContainsKey("type"))
            {
                return false;
            }
            string type = this.Attributes["type"].ToString();

            bool getted = false;

            switch (type)
            {
                case "shop":
                    this.getAlbumsByShop(startUrl);
                    getted = true;
                    break;
                case "category":
                    this.getAlbumsByCategory(startUrl);
                    getted = true;
                    break;
                // A single product goes straight into SelectedAlbums with Index 1 and skips the
                // selection form.
                case "album":
                    PreviewAlbum preAlbum = new PreviewAlbum();
                    preAlbum.Url = startUrl;
                    preAlbum.Index = 1;
                    this.SelectedAlbums.Add(preAlbum);
                    break;
            }

            // Cancelling the form returns false and no album is built. Any other dialog result
            // continues with whatever SelectedAlbums now holds.
            if (getted)
            {
                AlbumSelectForm selectForm = new AlbumSelectForm(this);
                this.LastMessage = "请选择要添加计划的空间url";
                if (selectForm.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }
            this.LastMessage = "开始搜集相册";

            int index = 1;
            // index advances for every preview, including those whose page yields no album, so the
            // progress text keeps each album's position in the selection.
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {
                Album album = AliexpressAlbum.createAlbum(this, previewAlbum, index++, this.SelectedAlbums.Count);
                if (album != null)
                {
                    this.Albums.Add(album);
                }
            }
            return true;
        }

        /// <summary>
        /// Follows redirects and reads the seller id from the principalPk script assignment. It
        /// then requests the store's category listing as JSON under the stored domain. Each
        /// resultList entry with both a url and a name is crawled as a category, so shop items land
        /// in PreviewAlbums the same way category items do.
        /// </summary>
        private void getAlbumsByShop(string url)
        {
            this.webRequest.IsAllowAutoRedirect = true;
            string content = webRequest.getStringData(url, null, Encoding.GetEncoding("utf-8"));

            this.getShopName(content);

            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            Match shopIdMatch = Regex.Match(content, @"window.runParams.principalPk\s*=\s*'(?<id>[^\s']+)'");
            if (!shopIdMatch.Success)
            {
                return;
            }
            // "domain" is the scheme and host of the start address, as Init stores it.
            string aurl = String.Format(@"{0}store/categoryMain.htm?sellerPk={1}&page=1&t=0.6814652604424495",

                                        this.GetAttributeStringValue("domain"), shopIdMatch.Groups["id"].Value);

            string html = webRequest.getStringData(aurl, null, Encoding.GetEncoding("utf-8"));

            JObject json = JObject.Parse(html);
            if (json == null)
            {
                return;
            }
            JArray AlbumArray = json["resultList"] as JArray;
            if (AlbumArray == null)
            {
                return;
            }
            for (int i = 0; i < AlbumArray.Count; i++)
            {
                // Checked before each entry, so turning EnableRun off ends the shop crawl after
                // the category in progress.
                if (!GatherManager.Instance.EnableRun)
                {
                    return;
                }
                JObject albumJSON = AlbumArray[i] as JObject;
                if (albumJSON == null)
                {
                    return;
                }
                JValue urlValue = albumJSON["url"] as JValue;

                if (urlValue != null)
                {
                    string album_url = urlValue.Value as string;

                    JValue nameValue = albumJSON["name"] as JValue;
                    if (nameValue != null)
                    {
                        string album_name = nameValue.Value as string;
                        // i is zero-based here, so the first entry shows [0]/[n].
                        LastMessage = string.Format("{0}...[{1}]/[{2}]", album_name, i, AlbumArray.Count);
                        this.getAlbumsByCategory(album_url);

                    }
                }
            }
        }

        /// <summary>
        /// Needs the name to start on a new line after the shname tag. The inner match then picks
        /// the first non-blank text between tags and trims it, so the sample with a newline before
        /// Skirts sets Name to the fixed prefix followed by Skirts. Without a match, Name keeps its
        /// current value.
        /// </summary>
        private void getShopName(string content)
        {
            //<p class="shname">Skirts<span>(316)</span><em></em></p>
            Match mnans = Regex.Match(content,
                                         @"<p class=""shname"">(?<name>\n.+?)<span>\(\d+\)</span><em></em></p>",
                                         RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (mnans.Success)
            {
                Match mname = Regex.Match(mnans.Value,
                     @"(?<=>)\s*[^<>\s][^<>]*(?=[\s]*<)",
                     RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (mname.Success)
                {
                    this.Name = "图片_" + mname.Value.Trim();
                }
            }
        }

        /// <summary>
        /// Parses the first page it already holds. It then reads the item count from the favourite
        /// link and fetches the remaining listing pages of 36 items each.
        /// </summary>
        private void getAlbumsByCategory(string url)
        {
            this.webRequest.IsAllowAutoRedirect = true;
            string content = webRequest.getStringData(url, null, Encoding.GetEncoding("utf-8"));

            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            this.getShopName(content);

            detachAlbumsByCategoryPage(content);

            int albumCount = 0;

            //<a class="link-fav" href="javascript:;" ><em></em>收藏(24)</a>
            Match mna = Regex.Match(content, @"<a\sclass=""link-fav"".*?[(]\d+[)]</a>",
                                            RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (mna.Success)
            {
                //<em></em>收藏(24)
                Match maa = Regex.Match(mna.Value, @"[(]\d+[)]",
                                                      RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (maa.Success)
                {
                    string numstr = maa.Value.Trim();
                    numstr = numstr.Replace("(", "");
                    numstr = numstr.Replace(")", "");
                    if (!string.IsNullOrEmpty(numstr))
                    {
                        // The regex allows only digits between the parentheses, so int.Parse
                        // receives a plain number such as 24.
                        albumCount = int.Parse(numstr);
                    }
                }
            }

            // Cuts the address back to its category number, so later pages are built as
            // base/2.html, base/3.html and so on.
            Match mn = Regex.Match(url, @"http://.+?.aliexpress.com/category/\d+");
            if (!mn.Success)
            {
                return;
            }
            string url0 = mn.Value;
            if (string.IsNullOrEmpty(url0))
            {
                return;
            }
            int pageSize = 36;
            // With 80 items, 80 / 36 = 2 and pageIndex is 3, so pages 2 and 3 are fetched. With no
            // count found, albumCount stays 0 and only the first page is used.
            int pageIndex = albumCount / pageSize + 1;

            for (int i = 2; i <= pageIndex; i++)
            {
                if (!GatherManager.Instance.EnableRun)
                {
                    return;
                }
                string iurl = string.Format("{0}/{1}.html", url0, i);
                string html = webRequest.getStringData(iurl, null, Encoding.GetEncoding("utf-8"));
                if (!String.IsNullOrEmpty(html))
                {
                    this.detachAlbumsByCategoryPage(html);
                }
            }
        }

        /// <summary>
        /// Each li with class item becomes one preview. Its whole first anchor element, tags
        /// included, becomes Name. The href value ending at "&gt; becomes both Url and PreviewUrl,
        /// or the empty string when no such href is found.
        /// </summary>
        private void detachAlbumsByCategoryPage(string content)
        {
             Match mnas = Regex.Match(content, @"<li class=""item"">.+?</li>",
                                             RegexOptions.IgnoreCase | RegexOptions.Singleline);

             while (mnas.Success)
             {
                 string result = mnas.Value;
                 mnas = mnas.NextMatch();

                 Match mn = Regex.Match(result, @"<a.+?</a>");
                 if (mn.Success)
                 {
                     string innerText = "";
                     Match ma = Regex.Match(result, @"(?<=href="")[^""]+(?="">)");
                     if (ma.Success)
                     {
                         innerText = ma.Value;
                     }

                     string name = mn.Value;
                     string url = innerText;

                     PreviewAlbum album = new PreviewAlbum();
                     album.Name = name;
                     album.Id = "";
                     // Index continues from the current PreviewAlbums count, so numbering runs on
                     // across pages and across all categories of a shop.
                     album.Index = PreviewAlbums.Count + 1;
                     album.ClassName = "";
                     album.Url = url;
                     album.PreviewUrl = innerText;
                     album.PhotoCount = -1;
                     album.HasRight = true;
                     album.AuthMode = AuthMode.Public;

                     PreviewAlbums.Add(album);
                 }
             }
        }
    }
}
