/*
 * Static builders scan a product page's HTML with regular expressions, pull out image URLs and
 * wrap each in a YiHaoDianPhoto through createPhoto, while Download saves one photo to disk.
 * Several builders keep a per-call Hashtable of URLs already seen, so an image listed twice is
 * added once and the 1-based index counts only new entries. Some builders fetch further pages
 * through the owning site's webRequest, using the current template's charset. createSkuPhoto calls
 * createMainPhoto for each matched variant, and createFetchDcPhoto is gated by two config
 * switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obremex.CommonLib.Util;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.IO;
using Obremex.Download.Gather;
using A = Obremex.Download.Album;

namespace Obremex.Download.Album.YiHaoDian
{
    public class YiHaoDianPhoto : Photo
    {
        /// <summary>
        /// 生成首页图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static List<Photo> createMainPagePhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            // Shared by the slideshow images and every fetched description script, so a URL
            // already taken from the page is not added again from a script.
            Hashtable ht = new Hashtable();
            YiHaoDianSite site = album.Parent as YiHaoDianSite;
            if (!string.IsNullOrEmpty(content))
            {
                ///首页图片
                int index = 1;
                // Each match runs from "<img" to the first quoted value ending in jpg, jpeg, png
                // or gif after it; Singleline lets the lazy .*? cross line breaks.
                MatchCollection match = RegexHelper.Match(content, @"<img.*?src=[""']([^""'<>]*.(jpg|jpeg|png|gif))[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                foreach (Match m in match)
                {
                    string picUrl = m.Value;
                    string idx = index.ToString();
                    if (ht.Contains(picUrl)) continue;
                    ht.Add(picUrl, "");
                    photos.Add(createPhoto(album, idx, index, picUrl, "幻灯片"));
                    index++;
                }

                /////宝贝介绍
                Match match2 = Regex.Match(content, @"id=""J_DivItemDesc"".*?(?=src="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (match2.Success)
                {
                    //宝贝介绍url
                    string itemDesUrl = match2.Value;
                    int index2 = 1;
                    // Walks every run of text that follows a double quote and "//" and ends before
                    // the next quote, containing no letter s, treating each run as a script path.
                    Match match3 = Regex.Match(content, @"(?<=""//)([^s'""]+?)(?=[""'])", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    while (match3.Success)
                    {
                        string jsFile = match3.Value;
                        // Advancing before the fetch keeps the loop moving even when a fetch
                        // returns nothing.
                        match3 = match3.NextMatch();
                        string url = string.Format("{0}//{1}{2}", site.Domain, jsFile, itemDesUrl);
                        string beautyText = album.Parent.webRequest.getStringData(url, (System.Net.CookieContainer)null,
                            Encoding.GetEncoding(album.Parent.CurrentTemplate.CharSet));
                        // index restarts at 1 for every script, so ids repeat across scripts; the
                        // name suffix index2 tells them apart and only advances when a script
                        // returned text.
                        index = 1;
                        if (!string.IsNullOrEmpty(beautyText))
                        {

                            /////查找图片
                            Match beautyMatch = Regex.Match(beautyText, @"https?://[^\s'<>]+?(jpg|jpeg|png|gif)");
                            while (beautyMatch.Success)
                            {
                                string picUrl = beautyMatch.Value;
                                beautyMatch = beautyMatch.NextMatch();
                                // NextMatch was already taken above, so skipping a duplicate still
                                // moves to the next URL.
                                if (ht.Contains(picUrl)) continue;
                                ht.Add(picUrl, "");

                                string idx = index.ToString();
                                photos.Add(createPhoto(album, idx, index, picUrl, "宝贝介绍" + index2.ToString()));
                                index++;
                            }
                            index2++;
                        }
                        // Progress text for the site, updated after every script whether or not it
                        // returned anything.
                        album.Parent.LastMessage = string.Format("正从js文件(第{0}个)获取宝贝介绍正文图片，当前已找到{1}张图片。", index2,
                            photos.Count);
                    }
                }
            }
            return photos;
        }

        /// <summary>
        /// Adds each image straight to the album through AddPhoto, named name plus its 1-based
        /// index; the returned list itself is never filled.
        /// </summary>
        public static List<Photo> createMainPhoto(Album album, string content, string name = "商品主图")
        {
            List<Photo> photos = new List<Photo>();
            Site parser = album.Parent;

            //查找图片列表元素,商品主图片已经直接写在页面上，不用太麻烦用js读取
            string itemView = RegexHelper.MatchOnce(content, @"id=[""]J_ImgBooth.*?(?=class)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // itemView runs from id="J_ImgBooth" to the next "class", or, when that is absent,
            // from id="J_UlThumb" to the next </div>; with neither present nothing is added.
            if (string.IsNullOrEmpty(itemView))
            {
                itemView = RegexHelper.MatchOnce(content, @"id=[""]J_UlThumb.*?</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(itemView))
                {
                    return photos;
                }
            }

            // Group 1 holds the src or data-src value that ends in an image extension.
            MatchCollection imgMatch = RegexHelper.Match(itemView, @"\b(?:src|data-src)=[""']([^""'<>]+?\.(?:jpg|jpeg|png|gif))[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            int index = 1;
            foreach (Match ma in imgMatch)
            {
                string picUrl = ma.Groups[1].Value;
                // Cuts at the last underscore and re-appends the extension of the original match,
                // e.g. "a_b_60x60.jpg" becomes "a_b.jpg". With no underscore, or one at position
                // 0, the URL stays as matched.
                int pos = picUrl.LastIndexOf("_");
                if (pos > 0)
                {
                    picUrl = picUrl.Substring(0, pos);
                    string ext = Obremex.CommonLib.IO.Path.getExtName(ma.Groups[1].Value);
                    picUrl += "." + ext;
                }
                string idx = index.ToString();
                album.AddPhoto(createPhoto(album, idx, index, picUrl, name + idx));
                index++;
            }
            return photos;
        }

        /// <summary>
        /// 生成sku图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static List<Photo> createSkuPhoto(Album album, string content, string attrId = "")
        {
            List<Photo> photos = new List<Photo>();
            YiHaoDianSite site = album.Parent as YiHaoDianSite;

            //当前选中的sku属性
            string selected = RegexHelper.MatchOnce(content, @"(?<=selected"">).*?(?=</)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            //拆分成3部分来匹配
            //T.Price={"skuSelected":[{"proper":"12:29284","name":"肤色"}]};                        
            string skuText = RegexHelper.MatchOnce(content, @"(?<=skuSelected"":\[).*?(?=\])", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // selected is the text of the first element after selected">, and skuText is the
            // inside of the skuSelected array; without that array the method returns an empty
            // list.
            if (string.IsNullOrEmpty(skuText))
            {
                return photos;
            }
            // skuMatchs are the objects of that array; skuMatchs2 are all brace-delimited spans of
            // the whole page, taken once here so reassigning content later does not change them.
            MatchCollection skuMatchs = RegexHelper.Match(skuText, @"{[^}]+?}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            MatchCollection skuMatchs2 = RegexHelper.Match(content, @"{.*?}", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            //结果输出
            foreach (Match m in skuMatchs)
            {
                //筛选可用sku列表项目
                if (m.Value.Contains(attrId)) continue;
                //[{"proper":"12:29284","name":"肤色"}
                //{"proper":"12:100704","name":"温柔棕"},
                string skuName = "      " + RegexHelper.MatchOnce(m.Value, @"(?<=""name"":"").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // An entry containing attrId is skipped just above; with the default "" that is
                // every entry, because any string contains the empty string, and the result stays
                // empty.
                string skuVal = RegexHelper.MatchOnce(m.Value, @"(?<=proper|value"":"")[^""]+(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                //跳过当前选中的sku
                if (selected == skuVal) continue;

                //{"propPath":"1627207:28340;12:28233","skuId":"6312771356"}],
                foreach (Match m2 in skuMatchs2)
                {
                    //获取属性
                    string skuAttr = RegexHelper.MatchOnce(m2.Value, @"(?<=propPath"":"")[^""]+(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    //获取属性对应的skuId
                    string selectedVal = RegexHelper.MatchOnce(m2.Value, @"(?<=""skuId"":"")[^""]+(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // Objects whose skuId equals the selected text are never used as targets.
                    if (selected == selectedVal) continue;
                    //匹对成功
                    if (skuVal == skuAttr)
                    {
                        // On the first object whose propPath equals skuVal, the item page for its
                        // skuId is fetched and its main images are collected under the entry's
                        // name, padded with six spaces; break limits each entry to one fetch.
                        string skuDes = String.Format("https://item.taobao.com/item.htm?id={0}", selectedVal);
                        content = site.webRequest.getStringData(skuDes, site.cc, site.CurrentTemplate.CharSet, 2);
                        // createMainPhoto adds these photos to the album itself and returns an
                        // empty list, so photos is not changed here.
                        photos.AddRange(createMainPhoto(album, content, skuName));
                        break;
                    }
                }
            }
            return photos;
        }

        /// <summary>
        /// 生成描述信息图片列表,易好店使用
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static List<Photo> createDescriptionPhoto4YiHaoDian(Album album, string url, string content)
        {
            List<Photo> photos = new List<Photo>();
            // dscript is the text between <div id="DimAppInfo"> and the next </textarea>; images
            // are taken only from it.
            string dscript = RegexHelper.MatchOnce(content, @"(?<=<div id=""DimAppInfo"">).*?(?=</textarea>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(dscript))
            {
                content = album.Parent.webRequest.getStringData(url, album.Parent.cc, album.Parent.CurrentTemplate.CharSet, 2);
            }
            MatchCollection matchs = RegexHelper.Match(dscript, @"<img.*?src=[""']([^""'<>]*.(jpg|jpeg|png|gif))[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Hashtable ht = new Hashtable();
            int index = 1;
            foreach (Match match in matchs)
            {
                // Pulls the src value out of the matched tag, quoted or unquoted; an empty result
                // is skipped and ht lets each URL count once, so index advances only on new URLs.
                string picUrl = RegexHelper.MatchOnce(match.Value, @"(?<=src=)[""']?((?<=[""'])[^""']+|[^""' >]+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(picUrl)) continue;
                if (!ht.Contains(picUrl))
                {
                    ht.Add(picUrl, "");
                    string idx = index.ToString();
                    // Every photo here gets the same name; only id and index tell them apart,
                    // unlike the Tmall builder, which appends idx.
                    photos.Add(createPhoto(album, idx, index, picUrl, "详情页"));
                    index++;
                }
            }
            return photos;
        }

        /// <summary>
        /// 生成描述信息图片列表,天猫商城使用
        /// </summary>
        /// <param name="content">描述区的HTML</param>
        /// <returns></returns>
        public static List<Photo> createDescriptionPhoto4Tmall(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            MatchCollection matchs = RegexHelper.Match(content, @"<img.*?src=[""']([^""'<>]*.(jpg|jpeg|png|gif))[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Hashtable ht = new Hashtable();
            int index = 1;
            foreach (Match match in matchs)
            {
                string picUrl = RegexHelper.MatchOnce(match.Value, @"(?<=src=)[""']?((?<=[""'])[^""']+|[^""' >]+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // When no src text can be pulled out, the whole match is used only if it begins
                // with "http:"; otherwise the tag is skipped.
                if (string.IsNullOrEmpty(picUrl))
                {
                    if (!match.Value.StartsWith("http:")) continue;
                    picUrl = match.Value;
                }

                if (!ht.Contains(picUrl))
                {
                    ht.Add(picUrl, "");
                    string idx = index.ToString();
                    photos.Add(createPhoto(album, idx, index, picUrl, "详情页" + idx));
                    index++;
                }
            }
            return photos;
        }

        /// <summary>
        /// 生成详情页抓图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static List<Photo> createFetchDcPhoto(Album album, string url)
        {
            List<Photo> photos = new List<Photo>();
            ///检查是否要读取宝贝详情页的图片
            string c1 = Obremex.CommonLib.App.Global.config.getValue("reget_yihaodian");
            string c2 = Obremex.CommonLib.App.Global.config.getValue("reget_firstdc");
            // Both switches at "0" skip the page fetch; any other pair still fetches, but a
            // section is only scanned when its switch is exactly "1".
            if (c1 == "0" && c2 == "0")
            {
                return photos;
            }

            string content = WebRequestHelper.getStringDataFromUrl(url, "", album.Parent.cc, Encoding.GetEncoding(album.Parent.CurrentTemplate.CharSet), 20000, true);
            if (string.IsNullOrEmpty(content)) return photos;
            content = content.Replace("\\\"", "\"");
            content = content.Replace("\\/", "/");
            content = content.Replace("\\u003c", "<");

            //抓详情页描述        
            if (c1 == "1")
            {
                string divDc1 = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content, @"(?<=<div id=""itemDetailInfo"".*?)<div style=""display:none;"">");
                if (!string.IsNullOrEmpty(divDc1))
                {
                    // Matches the value of a lazy-source, data-source or src attribute inside an
                    // <img tag; the lookbehind keeps the attribute name out of the match.
                    MatchCollection matchImg = Obremex.Download.Tools.RegexHelper.Instance.Match(divDc1, @"(?<=\<img[^\<\>]+?((lazy|data)-source|src)=[""'])[^""']+");
                    int count1 = 1;
                    foreach (Match m in matchImg)
                    {
                        string imgUrl = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(m.Value, @"(?<=src=[""'])[^""']+");
                        if (string.IsNullOrEmpty(imgUrl)) continue;
                        string idx = count1.ToString();
                        photos.Add(createPhoto(album, idx, count1, imgUrl, "商品描述"));
                        count1++;
                    }
                }
            }

            ///抓首页描述
            if (c2 == "1")
            {
                // Takes the contents of the J_thePlaceHolder div up to the first </div> followed
                // by another </div>, with whitespace allowed between them.
                string divDc2 = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(content, @"(?<=<div id=""J_thePlaceHolder""[^<>]*>).*?</div>\s*</div>");
                if (!string.IsNullOrEmpty(divDc2))
                {
                    MatchCollection matchImg2 = Obremex.Download.Tools.RegexHelper.Instance.Match(divDc2, @"(?<=\<img[^\<\>]+?((lazy|data)-source|src)=[""'])[^""']+");
                    // count2 starts at 1 again, so when both sections run their ids overlap and
                    // every photo carries the same name.
                    int count2 = 1;
                    foreach (Match m2 in matchImg2)
                    {
                        string imgUrl2 = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(m2.Value, @"(?<=src=[""'])[^""']+");
                        if (string.IsNullOrEmpty(imgUrl2)) continue;
                        string idx2 = count2.ToString();
                        photos.Add(createPhoto(album, idx2, count2, imgUrl2, "商品描述"));
                        count2++;
                    }
                }
            }
            return photos;
        }

        /// <summary>
        /// 创建一个图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="id">图片id值</param>
        /// <param name="index">图片索引,从1开始</param>
        /// <param name="url">图片url</param>
        /// <param name="name">图片名称</param>
        /// <param name="extName">扩展名</param>
        /// <param name="urlBak">备用url</param>
        /// <param name="dt">添加时间</param>
        /// <param name="description">描述</param>
        /// <returns></returns>
        public static new Photo createPhoto(Album album, string id, int index, string url, string name,
            string extName = "", string urlBak = "", DateTime? dt = null, string description = "")
        {
            // Hides the base createPhoto with new, so builders in this class create YiHaoDianPhoto
            // objects and their Download override is used; setPhotoInfo fills in the album, ids,
            // url and the optional fields.
            YiHaoDianPhoto p = new YiHaoDianPhoto();
            p.setPhotoInfo(album, id, index, url, name, extName, urlBak, dt, description);
            return p;
        }

        /// <summary>
        /// Returns 2 when the file already exists and no request is made, 1 after a successful
        /// download and 0 on failure, setting Status to match each time.
        /// </summary>
        public override int Download()
        {
            if (System.IO.File.Exists(this.Filepath))
            {
                this.Status = DownloadStatus.Success;
                return 2;
            }
            string dir = Obremex.CommonLib.IO.Path.getFolder(this.Filepath);
            // The target folder is created first so Download2File has somewhere to write.
            Obremex.CommonLib.IO.Path.createFolder(dir);
            // Redirects are turned on for the site's shared request object, so the setting stays
            // on for later requests made through it.
            this.Parent.Parent.webRequest.IsAllowAutoRedirect = true;
            if (this.Parent.Parent.webRequest.Download2File(this.Url, this.Filepath, 2))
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
