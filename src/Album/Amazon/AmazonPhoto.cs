/*
 * Scrapes image URLs from a product page's HTML and turns them into Photo entries, and downloads a
 * single photo to disk. Each create method takes the album and the page content, finds image
 * addresses with regular expressions or embedded JSON, and builds photos through createPhoto with
 * a position-based name and a label. createMainPagePhoto returns its photos as a list and also
 * fetches extra A+ pages over the site's web request. createMainPhoto and
 * createDescriptionPhoto4Amazon add photos to the album directly, and positions there come from
 * the album's photo count or a running counter. Download writes one photo to its Filepath and
 * reports the outcome as a numeric code plus Status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Windows.Forms;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.App;
using Obremex.CommonLib;
using Obremex.CommonLib.Net;
using Obremex.Download.Album;
using Obremex.Download.Gather;
using Obremex.CommonLib.Util;

namespace Obremex.Download.Album.Amazon
{
    public class AmazonPhoto : Photo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createMainPagePhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();

            // Cast without a check; site is only read at 66 to build the A+ page URL, so it must
            // be an AmazonSite whenever an A+ iframe is found.
            AmazonSite site = album.Parent as AmazonSite;

            if (!string.IsNullOrEmpty(content))
            {
                //1.解析第1页流程图
                int position = 1;
                // Takes each image URL inside the process-diagram div in document order; the first
                // match becomes position 1, name "1", the second position 2, and so on, all under
                // the first-page label.
                Match match = Regex.Match(content, "(?<=<div\\s+class=\"pdp-process\">[\\s\\S]*?<img\\s+src=\")http://ecx.images-amazon.com/images/I/\\S*?(?=\")");
                while (match.Success)
                {
                    string url = match.Value;
                    string name = position.ToString();
                    photos.Add(createPhoto(album, name, position, url, "第1页"));
                    match = match.NextMatch();
                    position++;
                }

                // Captures the A+ identifier from the iframe's /gp/aw/h/ path; without it no A+
                // pages are requested.
                Match aMatch = Regex.Match(content, "aplus\\s+iframe(?=[\\s\\S]*?>)[\\s\\S]*?src=\"/gp/aw/h/(\\w+)/", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (aMatch.Success)
                {
                    string aId = aMatch.Groups[1].Value;

                    int page = 1;
                    // Each image URL inside a noscript block drives one extra page request below.
                    Match aImgMatch = Regex.Match(content, @"(?<=<noscript>[\s\S]*?<img\s+src="")http://ecx.images-amazon.com/images/G/\S*(?=""[\s\S]*?</noscript>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    while (aImgMatch.Success)
                    {
                        string href = aImgMatch.Value;


                        // Advances before the request so the loop moves on even when the fetched
                        // page is empty.
                        aImgMatch = aImgMatch.NextMatch();

                        string url = string.Format("{0}/gp/aw/h/{1}/?reflectid=a+_amztf_fopitshdr__aplusclipid={2}", site.Domain, aId, href);
                        // The A+ page is decoded as GB2312; an empty or null reply adds nothing
                        // and leaves page unchanged.
                        string aHtml = album.Parent.webRequest.getStringData(url, null, Encoding.GetEncoding("gb2312"));
                        // Positions restart at 1 for every A+ page, so names repeat across pages
                        // and only the page label tells them apart.
                        position = 1;
                        if (!string.IsNullOrEmpty(aHtml))
                        {
                            Match aImgSrcMatch = Regex.Match(aHtml, "(?<=<img\\s+class=\"a-dynamic-image\"\\s+src=\")http://ecx.images-amazon.com/images/I/\\S*?(?=\"\\s)");
                            while (aImgSrcMatch.Success)
                            {
                                string aImgSrc = aImgSrcMatch.Value;

                                string name = position.ToString();
                                photos.Add(createPhoto(album, name, position, aImgSrc, "第" + page.ToString() + "页"));

                                aImgSrcMatch = aImgSrcMatch.NextMatch();
                                position++;
                            }
                            // page counts only A+ pages that returned content, so their labels run
                            // in order with no gaps for empty replies.
                            page++;
                        }

                        // Progress text reports the next page number and the running total of
                        // photos found so far.
                        album.Parent.LastMessage = string.Format("正在解析第{0}页A+滚动图,共解析{1}个", page, photos.Count);
                    }
                }
            }

            return photos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void createMainPhoto(Album album, string content)
        {
            // Reads the JSON argument passed to ImageBlockATF.initialize, up to the ");<" that
            // closes the call.
            string assetsJson = Tools.RegexHelper.Instance.MatchOnce(content, "(?<=ImageBlockATF\\s*\\.initialize\\()[\\s\\S]*?(?=\\);<)");

            // A result under 10 characters is treated as not useful, and setInitialData is tried
            // instead.
            if (string.IsNullOrEmpty(assetsJson) || assetsJson.Length < 10)
            {
                assetsJson = Tools.RegexHelper.Instance.MatchOnce(content, "(?<=ImageBlockATF\\s*\\.setInitialData\\()[\\s\\S]*?(?=\\);<)");
            }

            // When neither call holds JSON, falls back to the colorImages "initial" array and then
            // returns without parsing JSON.
            if(string.IsNullOrEmpty(assetsJson))
            {
                //"colorImages":{"initial":[
                string zi = RegexHelper.MatchOnce(content, @"(?<=colorImages""\s*:\s*\{\s*""initial""\s*:\s*\[)[\s\S]*?(?=\]\},)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // Each match is the text between one pair of braces, that is, one image object.
                MatchCollection mc = RegexHelper.Match(zi, @"(?<=\{)\s*""[\s\S]*?""\s*(?=\})", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                foreach (Match m in mc)
                {
                    // Numbering continues from the album, e.g. with 3 photos already added the
                    // next gets position 4 and name "4".
                    int position = album.Photos.Count + 1;
                    string name = position.ToString();
                    // Removes properties with empty string values, so the first quoted http or
                    // https address left is taken as the image URL.
                    string url = Regex.Replace(m.Value, "\"(\\w+)\":\"\",?", "");
                    url = RegexHelper.MatchOnce(url, "(?<=\")https?://[^\"]*?(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    album.AddPhoto(createPhoto(album, name, position, url, "第1页" + name));
                }
                return;
            }

            JObject json = JObject.Parse(assetsJson);
            if (null == json || null == json.First)
            {
                Log.OutputInfo(string.Format("解析{0}主图失败(特殊特性？)", album.Name));
                return;
            }

            // Walks every top-level property; each is expected to hold an array of image assets.
            for (JProperty prop = json.First as JProperty; null != prop; prop = prop.Next as JProperty)
            {
                JArray assets = prop.First as JArray;
                if (null == assets)
                {
                    // A property that is not an array ends the whole method, not just this
                    // property, so later properties are skipped.
                    return;
                }
                for (int i = 0; i < assets.Count; ++i)
                {
                    JObject asset = assets[i] as JObject;
                    if (null != asset)
                    {
                        // Prefers the hiRes URL and falls back to large; an asset with neither is
                        // skipped and does not use up a position.
                        var url = asset["hiRes"] as JValue;
                        if (null == url || null == url.Value)
                        {
                            url = asset["large"] as JValue;
                            if (null == url || null == url.Value)
                                continue;
                        }

                        string src = url.Value.ToString();

                        int position = album.Photos.Count + 1;
                        string name = position.ToString();
                        album.AddPhoto(createPhoto(album, name, position, src, "第1页" + name));
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createSkuPhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            // Limits the search to the colour-variation block, ending at its first closing list
            // tag.
            string al = Tools.RegexHelper.Instance.MatchOnce(content, "<div\\s+id=\"variation_color_name\">[\\s\\S]*?</ul>");
            if (string.IsNullOrEmpty(al))
            {
                return photos;
            }

            MatchCollection mc = Tools.RegexHelper.Instance.Match(al, "<li\\s+(?=[^>]*?>)[\\s\\S]*?</li>");
            foreach (Match m in mc)
            {
                string key = Tools.RegexHelper.Instance.MatchOnce(m.Value, "(?<=<img\\s+class=\"imgSwatch\"\\s+alt=\")[^\"]*?(?=\")");
                string store = Tools.RegexHelper.Instance.MatchOnce(m.Value, "(?<=<img\\s+class=\"imgSwatch\"\\s+src=\\S+\\s+data-a-dynamic-image=\")[^\"]*?(?=\")");
                string thumb = Tools.RegexHelper.Instance.MatchOnce(m.Value, "(?<=<img\\s+class=\"imgSwatch\"\\s+src=)[^\\s]+");

                store = "{" + store + "\"" + thumb;

                Global.config.getValue("AmazonDownloadOriginImage");
                Global.config.getValue("AmazonSkurenameImage");

                string src = string.Format("{0}", key);
            }

            return photos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void createDescriptionPhoto4Amazon(Album album, string content)
        {
            // Takes the quoted bookDescEncodedData value, which is URL-encoded HTML and is decoded
            // below.
            string prodDescHtml = Tools.RegexHelper.Instance.MatchOnce(content, "bookDescEncodedData\\s*\\s*=\\s*\\s*\"[\\s\\S]*?(?=\";)");

            if (string.IsNullOrEmpty(prodDescHtml))
            {
                return;
            }

            prodDescHtml = HttpUtility.UrlDecode(prodDescHtml);

            // One counter runs through all passes below, so e.g. two src images and one urn image
            // get positions 1, 2 and 3.
            int position = 1;

            //1.图片路径在src内
            MatchCollection mc = RegexHelper.Detach(ref prodDescHtml, "<img\\s+[^>]*?src=\"[^>]*?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match m in mc)
            {
                string url = RegexHelper.MatchOnce(m.Value, "(?<=src=\")[^\"]*?(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                string name = position.ToString();
                album.AddPhoto(createPhoto(album, name, position, url, "详情位置" + position.ToString()));
                position++;
            }

            //2.图片路径在urn:
            mc = RegexHelper.Detach(ref prodDescHtml, "<img\\s+[^>]*?urn:[^>]*?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match m in mc)
            {
                string url = RegexHelper.MatchOnce(m.Value, "(?<=urn:)[^\"]*?(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                string name = position.ToString();
                album.AddPhoto(createPhoto(album, name, position, url, "详情位置" + position.ToString()));
                position++;
            }

            //3.直接的图片网址
            mc = RegexHelper.Match(prodDescHtml, @"(?<=title="")(http|https):[^\""]*?\.(jpg|jpeg|png)(?="")", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            foreach (Match m in mc)
            {
                string value = m.Value;
                string name = position.ToString();
                album.AddPhoto(createPhoto(album, name, position, value, "详情位置" + position.ToString()));
                position++;
            }

            string aplus = content;
            // aplus is a separate variable, so Detach can reassign it without changing content.
            mc = RegexHelper.Detach(ref aplus, @"(?<=<div\s+class=""aplus[\s\S]*?>)[\s\S]*?(?=</div>\s+<script[\s\S]*?type=""a-size-base jsonForAPlus)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match m in mc)
            {
                string block = m.Value;
                // Matches divs with no nested div, and only those containing an img tag give a
                // photo, taken from their src attribute.
                MatchCollection fragments = RegexHelper.Match(block, "<div[^>]*?>[^<]*(<[^>]*>)*[^<]*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                foreach (Match f in fragments)
                {
                    if(f.Value.Contains("<img"))
                    {
                        string src = RegexHelper.MatchOnce(f.Value, "(?<=\\s+src=\")[\\s\\S]*?(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (!string.IsNullOrEmpty(src))
                        {
                            string name = position.ToString();
                            album.AddPhoto(createPhoto(album, name, position, src, "A+详情位置" + name));
                            position++;
                        }
                    }
                }

                // When the block has no such div at all, each div's text with tags stripped is
                // added as the source instead.
                if(fragments.Count==0)
                {
                    fragments = RegexHelper.Match(block, "<div[^>]*?>([\\s\\S])*?</div>", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    foreach (Match f in fragments)
                    {
                        string src = f.Value;
                        src = Regex.Replace(src, "</?[a-zA-Z]+[^<>]*?>", "");
                        if (!string.IsNullOrEmpty(src))
                        {
                            string name = position.ToString();
                            album.AddPhoto(createPhoto(album, name, position, src, "A+第1页" + name));
                            position++;
                        }
                    }
                }
            }

            //"productDescription".*?<span\s>content<br>
            string productDescription = RegexHelper.MatchOnce(aplus, "(?<=productDescription)[\\s\\S]*?(?=<div)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Each span's text up to a br tag, with tags removed, becomes one more entry under the
            // first-position label.
            mc = RegexHelper.Match(productDescription, "(?<=<span>)[\\s\\S]*?(?=<br>)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            foreach (Match m in mc)
            {
                string src = m.Value;
                src = Regex.Replace(src, "</?[a-zA-Z]+[^<>]*?>", "");
                string name = position.ToString();
                album.AddPhoto(createPhoto(album, name, position, src, "A+首位位置" + name));
                position++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Download()
        {
            // A file already at Filepath counts as success and returns 2 without a download.
            if (System.IO.File.Exists(this.Filepath))
            {
                this.Status = DownloadStatus.Success;
                return 2;
            }

            // create directory
            string folder = Obremex.CommonLib.IO.Path.getFolder(this.Filepath);
            // The folder is created first so the download has a directory to write into.
            Obremex.CommonLib.IO.Path.createFolder(folder);

            // Returns 1 on a successful download and 0 otherwise, setting Status to Success or
            // Failed to match.
            if (Obremex.CommonLib.Net.Download.Download2File(this.Url, this.Filepath, 2, 10))
            {
                this.Status = DownloadStatus.Success;
                return 1;
            }
            else
            {
                this.Status = DownloadStatus.Failed;
                return 0;
            }
        }
    }
}
