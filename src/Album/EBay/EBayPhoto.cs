/*
 * Pulls eBay product image addresses out of page source with regular expressions, turns them into
 * Photo objects, and downloads a single photo to disk. createMainPagePhoto, createPhotoByBigImage
 * and createSkuPhoto return new lists, while createMainPhoto and createDescriptionPhoto4EBay add
 * photos straight to the album, numbering on from album.Photos.Count. createSkuPhoto builds one
 * image address per SKU entry and hands it to createPhotoByBigImage, which fetches that page and
 * parses it. createMainPagePhoto may send one extra web request per "vrtr_" match through
 * album.Parent.webRequest. Download skips files already on disk and records the outcome in Status.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using Obremex.CommonLib.IO;
using Obremex.Download.Tools;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.EBay
{
    public class EBayPhoto : Photo
    {
        /// <summary>
        /// 从源码中识别商品图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Photo> createMainPagePhoto(Album album, string content)
        {
            List<Photo> result = new List<Photo>();
            // The `as` cast gives null when the parent is not an EBaySite; site is only read in
            // the bigImageList branch below.
            EBaySite site = album.Parent as EBaySite;

            if (!string.IsNullOrEmpty(content))
            {
                //默认图片展示顺序
                int i = 1;
                //中英文站点共用的图片格式
                Match mc = Regex.Match(content, @"(?<=imgSrcJson=')[^']*service_http_server[^']*");

                // Each match becomes one photo numbered from 1, so three matches give indexes "1",
                // "2" and "3" with extension ".jpg".
                while (mc.Success)
                {
                    string value = mc.Value;
                    string index = i.ToString();
                    result.Add(Photo.createPhoto(album, index, i, value, ".jpg", "", "", null, ""));
                    mc = mc.NextMatch();
                    i++;
                }

                //EBay中英文站点独有的图片格式

                Match mc3 = Regex.Match(content, @"(?<=bigImageList)(.|\s)*(?=});", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                // The greedy Singleline pattern runs from the first "bigImageList" to the last
                // "});" in the page, so valueDistinct can span much of the source.
                if (mc3.Success)
                {
                    string valueDistinct = mc3.Value;

                    int k = 1;
                    // Each lazy match is the text after "vrtr_" up to the first whitespace
                    // followed by a single quote, and is used as a request path.
                    Match mc4 = Regex.Match(content, @"(?<=vrtr_)(.|\s)*?(?=\s\')", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    while (mc4.Success)
                    {
                        string valueK = mc4.Value;
                        mc4 = mc4.NextMatch();

                        string urlk = string.Format(@"http://{0}/{1}?_fv={2}", site.Domain, valueK, HttpUtility.UrlEncode(valueDistinct));

                        string contentk = album.Parent.webRequest.getStringData(urlk, null, Encoding.GetEncoding("UTF-8"));

                        // Indexes restart at 1 on every sub-page, so they repeat across pages; the
                        // extension ".jpg" plus k keeps them apart, giving ".jpg1" for the first
                        // page and ".jpg2" for the second.
                        i = 1;
                        if (!string.IsNullOrEmpty(contentk))
                        {
                            Match mcj = Regex.Match(contentk, @"(?<=src=)(.|\s)*?(?='\))");

                            while (mcj.Success)
                            {
                                string valueJ = mcj.Value;
                                string indexJ = i.ToString();

                                result.Add(Photo.createPhoto(album, indexJ, i, valueJ, ".jpg" + k.ToString(), "", "", null, ""));
                                mcj = mcj.NextMatch();
                                i++;
                            }

                            // k only advances when a sub-page returned content, so after an empty
                            // response the next page reuses the same suffix.
                            k++;
                        }

                        // The progress text is updated after each sub-page and shows the page
                        // counter and the running photo total.
                        album.Parent.LastMessage = string.Format("解析子账号图片... {0}/{1}", k, result.Count);
                    }
                }

            }
            // Empty or null content gives an empty list and no requests.
            return result;
        }


        /// <summary>
        /// 从大图URL创建图片
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Photo> createPhotoByBigImage(Album album, string name, string url, bool isDownloadBigImage, bool isDownloadSmallImage)
        {
            List<Photo> result = new List<Photo>();
            // The page is fetched with album.Parent.cc and UTF-8; an empty response ends the
            // method with an empty list.
            string content = album.Parent.webRequest.getStringData(url, album.Parent.cc, Encoding.GetEncoding("UTF-8"));
            if (string.IsNullOrEmpty(content))
            {
                return result;
            }
            MatchCollection mc = Tools.RegexHelper.Instance.Match(content, @"(?<=jpg\?)[^'\)]*");
            int index = 1;
            string actualName = "";
            foreach (Match m in mc)
            {
                string indexStr = index.ToString();
                // With both flags set, one match yields two photos with the same index and
                // address, named "/原始图" and "/系统图" under name; with neither set, no photo is added
                // but index still advances.
                if (isDownloadBigImage)
                {
                    actualName = name + "/原始图";
                    result.Add(Photo.createPhoto(album, indexStr, index, m.Value.Replace(@"\u002F", "/"), actualName, "", "", null, ""));
                }
                if (isDownloadSmallImage)
                {
                    actualName = name + "/系统图";
                    result.Add(Photo.createPhoto(album, indexStr, index, m.Value.Replace(@"\u002F", "/"), actualName, "", "", null, ""));
                }

                index++;
            }
            return result;
        }

        /// <summary>
        /// 从源码里识别主图
        /// </summary>
        /// <param name="album"></param>
        /// <param name="content"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void createMainPhoto(Album album, string content)
        {
            // The text after "vmitems" up to the first "]" is tried first, then the argument of
            // "new pic_data(" up to ")"; if neither is found the album is left unchanged.
            string vmitems = CommonLib.Util.RegexHelper.MatchOnce(content, @"(?<=vmitems)[^\]]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(vmitems))
            {
                vmitems = CommonLib.Util.RegexHelper.MatchOnce(content, @"(?<=new\s*pic_data\()[^\)]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (string.IsNullOrEmpty(vmitems))
                {
                    return;
                }
            }
            // Every "{...}" body inside the found text becomes one photo.
            MatchCollection mc = CommonLib.Util.RegexHelper.Match(vmitems, @"(?<=\{)[^\}]*", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            foreach (Match m in mc)
            {
                int index = album.Photos.Count + 1;
                // The quoted run up to its last underscore is cut, so "abc_def_ghi" becomes "ghi";
                // the whole brace body is then used as the address.
                string url = Regex.Replace(m.Value, @"""[^""]*_", @"""");
                album.AddPhoto(Photo.createPhoto(album, index.ToString(), index, url, index.ToString(), "jpg", "", null, ""));
            }
        }

        /// <summary>
        /// 创建SKU图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Photo> createSkuPhoto(Album album, string content)
        {
            List<Photo> result = new List<Photo>();

            // Only the text after "vwItemsJson" up to the first "]" is searched; without it the
            // result is empty.
            string skuProps = Tools.RegexHelper.Instance.MatchOnce(content, @"(?<=vwItemsJson)[^\]]*");
            if (string.IsNullOrEmpty(skuProps))
            {
                return result;
            }
            MatchCollection mc = Tools.RegexHelper.Instance.Match(skuProps, @"(?<=\{)[^\}]*");

            foreach (Match m in mc)
            {
                string key = Tools.RegexHelper.Instance.MatchOnce(m.Value, @"(?<=key[\s\S]*:[\s\S]*"")[^""]*");
                string pvid = Tools.RegexHelper.Instance.MatchOnce(m.Value, @"(?<=pvid[\s\S]*:[\s\S]*"")[^""]*");
                string pid = Tools.RegexHelper.Instance.MatchOnce(m.Value, @"(?<=pid[\s\S]*:[\s\S]*"")[^""]*");
                // This label, for example "属性:12;PID:34", becomes the name prefix for the photos
                // of this SKU.
                pvid = "属性:" + pvid + ";PID:" + pid;
                // Both settings are read on every entry; a value of "0" turns off the big-image or
                // small-image photos respectively.
                string domain = Global.config.getValue("DefaultDomain");
                string size = Global.config.getValue("DefaultSize");
                string tmpUrl = string.Format(@"http://i.ebayimg.com/t/a/1/{0}_1.jpg", key);

                // Each SKU entry costs one web request inside createPhotoByBigImage.
                result.AddRange(createPhotoByBigImage(album, pvid, tmpUrl, domain != "0", size != "0"));
            }
            return result;
        }


        /// <summary>
        /// 在EBay描述页获取里获取图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Photo> createDescriptionPhoto4EBay(Album album, string content)
        {
            List<Photo> result = new List<Photo>();
            // Matches start one character after "img l" or "img r", must contain an ebayimg or
            // ebaystatic host, and stop at a space, with a ">" required somewhere after.
            MatchCollection mc = Tools.RegexHelper.Instance.Match(content, @"(?<=(img l|img r)[^\s+])[^;]*(i[0-9]*.ebayimg.com|p[0-9]*.ebaystatic.com)[^ ]*(?=[\s\S]*>)");

            // Numbering continues after the photos already in the album.
            int index = album.Photos.Count + 1;
            foreach (Match m in mc)
            {
                string value = m.Value;
                string indexStr = index.ToString();
                album.AddPhoto(Photo.createPhoto(album, indexStr, index, value, indexStr, "jpg", "", null, ""));
                index++;
            }


            // Nothing is ever added to result, so callers always get an empty list; the photos
            // only reach the album through AddPhoto.
            return result;
        }

        /// <summary>
        /// 下载图片到本地
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int Download()
        {
            // An existing file counts as success and returns 2 without any network access.
            if (System.IO.File.Exists(Filepath))
            {
                Status = DownloadStatus.Success;
                return 2;
            }
            string folder = Obremex.CommonLib.IO.Path.getFolder(Filepath);
            // The target folder is created before downloading so the file can be written.
            Obremex.CommonLib.IO.Path.createFolder(folder);
            // A completed download returns 1; a failed one sets Failed and returns 0.
            if (Obremex.CommonLib.Net.Download.Download2File(Url, Filepath, 2, 10))
            {
                Status = DownloadStatus.Success;
                return 1;
            }
            Status = DownloadStatus.Failed;
            return 0;
        }
    }
}
