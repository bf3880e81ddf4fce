/*
 * Builds photo lists from Taobao and Tmall item pages and downloads each photo to disk. Each
 * static create method scans page HTML or fetched script text with regular expressions for image
 * URLs in one part of the item, such as the thumbnails, the SKU options, the description or the
 * detail data, and passes each hit to createPhoto, which fills a new TaobaoPhoto. Numbering starts
 * at 1 in every method, and three of them drop repeated URLs through a Hashtable. Download then
 * works through the owning site's shared webRequest, setting its redirect flag and, when the album
 * has one, its referer before each transfer.
 */
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Obremex.Download.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using RegexHelper = Obremex.CommonLib.Util.RegexHelper;

namespace Obremex.Download.Album.Taobao
{
    public class TaobaoPhoto : Photo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createMainPagePhoto(Album album, string content)
        {
            List<Photo> list = new List<Photo>();
            // Holds every URL used so far, across both the page images and the description images,
            // so a picture found in both places is kept once.
            Hashtable hashtable = new Hashtable();
            // The description branch below reads Domain and cc from this cast of the album's
            // parent.
            TaobaoSite taobaoSite = album.Parent as TaobaoSite;
            if (!string.IsNullOrEmpty(content))
            {
                int num = 1;
                // Captures protocol-relative src values without their slashes: for
                // src="//host/p.jpg" the match is host/p.jpg.
                MatchCollection matchCollection = RegexHelper.Match(content, "(?<=<img\\s+src=['\\\"]//)[^'\\\"]*?(?=['\\\"][^>]*?)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                foreach (Match item in matchCollection)
                {
                    string text = item.Value;
                    string text2 = Path.getExtName(text).ToLower();
                    // Only .jpg, .jpeg and .png addresses are kept; the extension is compared in
                    // lower case.
                    if (text2 == ".jpg" || text2 == ".jpeg" || text2 == ".png")
                    {
                        if (text.StartsWith("gd2."))
                        {
                            text = "https://g" + text;
                        }
                        string text3 = num.ToString();
                        // A repeat is skipped without using up a number, so ids stay consecutive:
                        // three hits where the third repeats the first give photos 1 and 2.
                        if (!hashtable.Contains(text))
                        {
                            hashtable.Add(text, "");
                            // Page photos go into the returned list, while the description photos
                            // below are added straight to the album instead.
                            list.Add(createPhoto(album, text3, num, text, Strings.kPlainName + num));
                            num++;
                        }
                    }
                }
                // The description div works as a gate: only when it is present are the J_desc
                // data-tfs-url values fetched.
                Match match = Regex.Match(content, "(?<=<div\\s+class=\\\"ke-desc\\\"\\s+id=\\\"description\\\">).*?(?=</div>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (match.Success)
                {
                    string value = match.Value;
                    int num2 = 1;
                    Match match2 = Regex.Match(content, "(?<=\\s+id='J_desc'\\s+data-tfs-url=\\\").*?(?=\\\";)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // Every data-tfs-url match is fetched in turn; NextMatch is taken before the
                    // request so the loop advances even when a reply is empty.
                    while (match2.Success)
                    {
                        string value2 = match2.Value;
                        match2 = match2.NextMatch();
                        string requestUrl = string.Format("http://{0}{1}", taobaoSite.Domain, value2, value);
                        string text4 = album.Parent.webRequest.getStringData(requestUrl, taobaoSite.cc, Encoding.GetEncoding("gb2312"));
                        // Escaped slashes in the reply are turned back into plain ones so the src
                        // pattern below sees ordinary URLs.
                        text4 = text4.Replace("\\/", "/");
                        // num restarts at 1 for each description request and gives id and index,
                        // while num2 keeps counting across all requests and supplies the name
                        // suffix.
                        num = 1;
                        if (!string.IsNullOrEmpty(text4))
                        {
                            matchCollection = RegexHelper.Match(text4, "(?<=img\\s+src=[\"\\']).*?(?=[\"\\'])", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            foreach (Match item2 in matchCollection)
                            {
                                string text5 = item2.Value;
                                string text2 = Path.getExtName(text5).ToLower();
                                if (text2 == ".jpg" || text2 == ".jpeg" || text2 == ".png")
                                {
                                    if (text5.StartsWith("gd2."))
                                    {
                                        text5 = "https://g" + text5;
                                    }
                                    if (hashtable.Contains(text5))
                                    {
                                        continue;
                                    }
                                    hashtable.Add(text5, "");
                                    string id = num.ToString();
                                    album.AddPhoto(createPhoto(album, id, num, text5, Strings.kDescriptionName + num2));
                                    num++;
                                }
                                // num2 advances on every src match, including ones filtered out by
                                // extension or as repeats.
                                num2++;
                            }
                        }
                        // The message reports num2 together with the size of the page-photo list.
                        album.Parent.LastMessage = string.Format(Strings.kLoadedParseDescriptionCount, num2, list.Count);
                    }
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createMainPhoto(Album album, string content)
        {
            List<Photo> list = new List<Photo>();
            _ = album.Parent;
            // Only the J_UlThumb list is searched; without it the result is empty.
            Match match = Regex.Match(content, "(?<=<ul\\s+id=\\\"J_UlThumb\\\"\\s+class=\\\"tb-thumb\\\">).*?(?=</ul>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
            {
                return list;
            }
            int num = 1;
            // Takes each thumbnail src up to the extension before the _50x50q90.jpg suffix, so
            // "//host/a.jpg_50x50q90.jpg" yields "//host/a.jpg", which createPhoto then turns into
            // an http: address.
            MatchCollection matchCollection = RegexHelper.Match(match.Value, "(?<=<img\\s+src=[\"\\'])//[^\\\"\\']*?(\\.[a-z]+)(?=_50x50q90\\.jpg[\"\\'][^>]*>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match item in matchCollection)
            {
                string text = item.Value;
                if (text.StartsWith("gd4."))
                {
                    text = "https://g" + text;
                }
                string text2 = num.ToString();
                list.Add(createPhoto(album, text2, num, text, Strings.kMainPhotoName + num));
                num++;
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createSkuPhoto(Album album, string content)
        {
            List<Photo> list = new List<Photo>();
            _ = album.Parent;
            // The search is limited to the J_isku block, which ends where the closing div meets
            // the marker comment that follows it.
            Match match = Regex.Match(content, "(?<=<div\\s+class=\\\"J_TSaleProp\\\"\\s+id=\\\"J_isku\\\">).*?(?=</div><!--设计需配合-->)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
            {
                return list;
            }
            // Matches each li whose data-value is two numbers joined by a colon, taking the tag
            // text from that value up to </li>.
            string pattern = "(?<=<li\\s+data-value=\\\")\\d+:\\d+(?=\\\"\\s+style=\\\")[^<]*?(?=</li>)";
            Match match2 = Regex.Match(match.Value, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            int num = 1;
            while (match2.Success)
            {
                string value = match2.Value;
                match2 = match2.NextMatch();
                // Each option is named from its title attribute when one is present.
                string text = "Sku_";
                Match match3 = Regex.Match(value, "(?<=title=\\\")[^\\\"]*?(?=\\\")");
                if (match3.Success)
                {
                    // The title follows an extra underscore: title "Red" gives name "Sku__Red".
                    // Without a title the name is "Sku_" and the item's number.
                    text = text + "_" + match3.Value;
                }
                else
                {
                    text += num;
                }
                // The image comes from an img src cut just before its _WxH size suffix; failing
                // that, a background:url( style is cut the same way.
                string text2 = RegexHelper.MatchOnce(value, "(?<=<img\\s+src=[\\\"\\'])//[^\\\"\\']*(jpg|png|jpeg)(?=_\\d+x\\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(text2))
                {
                    text2 = RegexHelper.MatchOnce(value, "(?<=background:url\\().*?(?=_\\d+x\\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                if (text2.StartsWith("gd3."))
                {
                    text2 = "https://g" + text2;
                }
                // num rises for every matched option, so ids follow the options' order on the
                // page.
                string id = num.ToString();
                list.Add(createPhoto(album, id, num, text2, text));
                num++;
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createDescriptionPhoto4Taobao(Album album, string url)
        {
            List<Photo> list = new List<Photo>();
            // The first attempt reads the page as GB2312 with the site's cookies; an empty reply
            // leads to a second try over https through the site's webRequest.
            string text = WebRequestHelper.getStringDataFromUrl(url, "", album.Parent.cc, Encoding.GetEncoding("GB2312"), 20000, true);
            if (string.IsNullOrEmpty(text))
            {
                url = url.Replace("http://", "https://");
                text = album.Parent.webRequest.getStringData(url, album.Parent.cc, "gb2312", 2);
            }
            // Picks img tags with a later alt attribute whose src starts with img, optionally
            // after a scheme or //.
            MatchCollection matchCollection = RegexHelper.Match(text, "(?<=<img\\s+.*?src=[\"']?)((https?:)?//)?img.*?(?=[\"']?\\s+alt=[\"']?[^>]*?>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Hashtable hashtable = new Hashtable();
            int num = 1;
            foreach (Match item in matchCollection)
            {
                string text2 = item.Value;
                // Values containing tps- are kept whole; others are cut down by the second
                // pattern.
                if (!text2.Contains("tps-"))
                {
                    text2 = RegexHelper.MatchOnce(item.Value, "((https?:)?//)?[^\"\\']*?(?=[\"\\']?)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                // Empty and repeated values are skipped without using up a number.
                if (!string.IsNullOrEmpty(text2) && !hashtable.Contains(text2))
                {
                    hashtable.Add(text2, "");
                    string id = num.ToString();
                    list.Add(createPhoto(album, id, num, text2, Strings.kDescriptionName + num));
                    num++;
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createDescriptionPhoto4Tmall(Album album, string url)
        {
            List<Photo> list = new List<Photo>();
            // One request read as GBK, with no https retry.
            string stringDataFromUrl = WebRequestHelper.getStringDataFromUrl(url, "", album.Parent.cc, Encoding.GetEncoding("GBK"), 20000, true);
            // Each match is the text inside an img tag, from <img up to the closing > or />.
            MatchCollection matchCollection = RegexHelper.Match(stringDataFromUrl, "(?<=<img).*?(?=/?>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Hashtable hashtable = new Hashtable();
            int num = 1;
            foreach (Match item in matchCollection)
            {
                // Takes the quoted src value; when there is none, the tag text is kept whole only
                // if it starts with src=.
                string text = RegexHelper.MatchOnce(item.Value, "(?<=src=['\\\"])/?[^'\\\"]*?(?=['\\\"])", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(text))
                {
                    if (!item.Value.StartsWith("src="))
                    {
                        continue;
                    }
                    text = item.Value;
                }
                // Repeats are dropped, so each distinct source appears once with consecutive
                // numbers.
                if (!hashtable.Contains(text))
                {
                    hashtable.Add(text, "");
                    string id = num.ToString();
                    list.Add(createPhoto(album, id, num, text, Strings.kDescriptionName + num));
                    num++;
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Photo> createFetchDcPhoto(Album album, string url)
        {
            List<Photo> list = new List<Photo>();
            // Each switch enables its part only when it reads "1"; when both read "0" no request
            // is made, while other values such as an unset key still fetch the page but add
            // nothing.
            string value = Global.config.getValue("SearchTaobaoMainPhoto");
            string value2 = Global.config.getValue("SearchTaobaoSkuPhoto");
            if (value == "0" && value2 == "0")
            {
                return list;
            }
            string text = WebRequestHelper.getStringDataFromUrl(url, "", album.Parent.cc, Encoding.GetEncoding("GB2312"), 20000, true);
            if (string.IsNullOrEmpty(text))
            {
                return list;
            }
            // Undoes escaped quotes and slashes and drops literal \r\n sequences so the patterns
            // below match plain text.
            text = text.Replace("\\\"", "\"");
            text = text.Replace("\\/", "/");
            text = text.Replace("\\r\\n", "");
            string text2;
            MatchCollection matchCollection;
            int num;
            string text7;
            string id;
            
            if (value == "1")
            {
                // Main images come from the "images" array, or failing that from the text after
                // imgs: up to the first ].
                text2 = Tools.RegexHelper.Instance.MatchOnce(text, "(\\\"images\\\"\\s*?:\\s*?){1}\\[[^\\]]*?\\]");
                if (string.IsNullOrEmpty(text2))
                {
                    text2 = RegexHelper.MatchOnce(text, "(?<=imgs\\s*:\\s*).*?\\]", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }
                if (!string.IsNullOrEmpty(text2))
                {
                    // Only http: addresses ending in .jpg are taken from that section.
                    matchCollection = Tools.RegexHelper.Instance.Match(text2, "http:[^\\\"'\\\\]*?\\.jpg");
                    num = 1;
                    foreach (Match item in matchCollection)
                    {
                        string text3 = Tools.RegexHelper.Instance.MatchOnce(item.Value, "http://[^\\\"\\']*[^\\\"\\']");
                        if (!string.IsNullOrEmpty(text3))
                        {
                            if (text3.StartsWith("gd3."))
                            {
                                text3 = "https://g" + text3;
                            }
                            text7 = num.ToString();
                            list.Add(createPhoto(album, text7, num, text3, Strings.kMainPhotoName + num));
                            num++;
                        }
                    }
                }
            }
            
            // Without the SKU switch the main photos are returned alone.
            if (!(value2 == "1"))
            {
                return list;
            }

            // SKU images come from the skuBase section, ending at propertyMemoMap or a closing div
            // sequence, or failing that from the J_TSaleProp tb-img list.
            text2 = RegexHelper.MatchOnce(text, "\\\"skuBase\\\":.*?\"info\":\".*?(\"propertyMemoMap\"|<\\\\/div>\".*?\\}\\}\\}\\]\\}){1}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(text2))
            {
                text2 = RegexHelper.MatchOnce(text, "(?<=<ul\\s+class=\\\"J_TSaleProp tb-img).*?</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            if (!string.IsNullOrEmpty(text2))
            {
                MatchCollection matchCollection2 = Tools.RegexHelper.Instance.Match(text2, "http[^\"\\\\]*?jpg");
                num = 1;
                foreach (Match item2 in matchCollection2)
                {
                    text7 = Tools.RegexHelper.Instance.MatchOnce(item2.Value, "http://[^\\\"\\']*[^\\\"\\']");
                    if (!string.IsNullOrEmpty(text7))
                    {
                        if (text7.StartsWith("gd2."))
                        {
                            text7 = "https://g" + text7;
                        }
                        // The number restarts at 1 here, so SKU ids repeat the main photos' ids
                        // within the same list.
                        id = num.ToString();
                        list.Add(createPhoto(album, id, num, text7, "Sku_" + num));
                        num++;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Optional values default to empty strings and a null date. Page addresses without a
        /// scheme ("//host/a.jpg") get "http:".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Photo createPhoto(Album album, string id, int index, string url, string name, string extName = "", string urlBak = "", DateTime? dt = default(DateTime?), string description = "")
        {
            if (url.StartsWith("//"))
            {
                url = "http:" + url;
            }
            TaobaoPhoto taobaoPhoto = new TaobaoPhoto();
            taobaoPhoto.setPhotoInfo(album, id, index, url, name, extName, urlBak, dt, description);
            return taobaoPhoto;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Download()
        {
            // An existing file counts as success without any request; the return codes are 2 for
            // already present, 1 for downloaded and 0 for failed.
            if (System.IO.File.Exists(Filepath))
            {
                Status = DownloadStatus.Success;
                return 2;
            }
            string folder = Path.getFolder(Filepath);
            // The folder is created first so the transfer has a place to write the file.
            Path.createFolder(folder);
            // These settings go on the site's shared webRequest and stay for later requests; when
            // the album has no TaobaoPhotoRefer attribute, the referer already set is kept.
            Parent.Parent.webRequest.IsAllowAutoRedirect = true;
            if (Parent.Attributes.Contains("TaobaoPhotoRefer"))
            {
                Parent.Parent.webRequest.Refer = Parent.Attributes["TaobaoPhotoRefer"].ToString();
            }
            // Status is set on both outcomes so callers can read the result without the return
            // code.
            if (Parent.Parent.webRequest.Download2File(Url, Filepath, 2))
            {
                Status = DownloadStatus.Success;
                return 1;
            }
            Status = DownloadStatus.Failed;
            return 0;
        }
    }
}
