/*
 * Builds lists of Photo entries for a product album by pattern-matching page text. For the detail
 * and per-color images it also fetches further responses through the album's parent site, and each
 * photo is then downloaded to its own file path. Each create method returns a new list, numbers
 * its photos from 1 and passes album, id, index, URL and a folder label to Photo.createPhoto.
 * createSkuPhoto feeds each color block's price tag into createPhotoByBigImage. The parent site's
 * webRequest, cookie container and LastMessage are the shared state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.DHGate
{
    public class DHGatePhoto : Photo
    {
        /// <summary>
        /// Collects the bimg1 to bimg5 main images first. If a picTabs array is present, it
        /// requests one detail response per itemdesc match and adds every image URL found in it.
        /// Null or empty content returns an empty list.
        /// </summary>
        public static List<Photo> createMainPagePhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();
            DHGateSite site = album.Parent as DHGateSite;
            if (!string.IsNullOrEmpty(content))
            {
                int photoId = 1;
                // Group 1 holds each bimgN value up to the next double quote, and ids run 1, 2, 3
                // in match order.
                Match m = Regex.Match(content, "bimg[1-5]\":\"([^\"]*)");
                while (m.Success)
                {
                    string url = m.Groups[1].Value;
                    string id = photoId.ToString();
                    photos.Add(Photo.createPhoto(album, id, photoId, url, "主图", "", "", null, ""));
                    m = m.NextMatch();
                    photoId++;
                }
                //宝贝详情图片生成
                Match mPicTab = Regex.Match(content, @"""picTabs"":\[([^\]]*)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (mPicTab.Success)
                {
                    // The full match text, including the picTabs key, is placed in the t query
                    // parameter below.
                    string picTabs = mPicTab.Value;
                    int nPageIndex = 1;
                    Match M = Regex.Match(content, "itemdesc:\\[([^\\]]*)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    while (M.Success)
                    {
                        string itemdesc = M.Value;
                        M = M.NextMatch();
                        string detailDescUrl = string.Format(@"http://{0}/optional/iteminformation-{1}?t={2}&jsoncallback=", site.Domain, itemdesc, picTabs);
                        string detailResult = album.Parent.webRequest.getStringData(detailDescUrl, null, Encoding.GetEncoding("GB2312"));
                        // Numbering restarts at 1 for each detail response. Photos stay apart
                        // through the page suffix on their label: the second non-empty response
                        // files its images under the label ending in _2.
                        photoId = 1;
                        if (!string.IsNullOrEmpty(detailResult))
                        {
                            // The lazy .*? stops at the first .jpg after each host prefix, so
                            // every match is one image URL.
                            Match m1 = Regex.Match(detailResult, "http://img\\.dhcdn\\.com.*?\\.jpg");
                            while (m1.Success)
                            {
                                string url1 = m1.Value;
                                string id = photoId.ToString();
                                photos.Add(Photo.createPhoto(album, id, photoId, url1, "宝贝详情_" + nPageIndex.ToString(), "", "", null, ""));
                                m1 = m1.NextMatch();
                                photoId++;
                            }
                            // The page index advances only after a non-empty response, so the next
                            // response reuses that index.
                            nPageIndex++;
                        }
                        // Progress is written to the site's LastMessage after every request,
                        // whether it succeeded or not.
                        album.Parent.LastMessage = string.Format("加载{0}次,获取{1}张图片成功", nPageIndex, photos.Count);
                    }
                }
            }
            return photos;
        }


        /// <summary>
        /// Fetches the URL with the site's cookie container. Each matched image path becomes up to
        /// two photos that share one id: a big-image entry and a small-image entry whose host is
        /// replaced. Each goes to its own folder below name, and an empty response gives an empty
        /// list.
        /// </summary>
        public static List<Photo> createPhotoByBigImage(Album album, string name, string url, bool isDownloadBigImage, bool isDownloadSmallImage)
        {
            List<Photo> tmpPhotos = new List<Photo>();
            string result = album.Parent.webRequest.getStringData(url, album.Parent.cc, Encoding.GetEncoding("UTF-8"));
            if (string.IsNullOrEmpty(result))
            {
                return tmpPhotos;
            }
            // The lookahead keeps the size suffix out of the value. A src ending in
            // /a/b_350x350.jpg yields the path up to /a/b.
            MatchCollection matches = Obremex.Download.Tools.RegexHelper.Instance.Match(result, "http[^\"]*(?=_350x350\\.jpg)");
            int pic_id = 1;
            string su = "";
            foreach (Match m in matches)
            {
                // pic_id advances once per match, not once per photo added, so big and small
                // entries of one match keep the same id.
                string id = (pic_id).ToString();
                //小图路径与大图类似
                if (isDownloadBigImage)
                {
                    su = name + "/出售状态/大图";
                    tmpPhotos.Add(Photo.createPhoto(album, id, pic_id, m.Value.Replace("http://img.dhcdn.com", "http://img.dhcdn.com"), su, "", "", null, ""));
                }
                if (isDownloadSmallImage)
                {
                    su = name + "/出售状态/小图";
                    tmpPhotos.Add(Photo.createPhoto(album, id, pic_id, m.Value.Replace("http://img.dhcdn.com", "http://ecs3.memberlink.cn"), su, "", "", null, ""));
                }
                pic_id++;
            }
            return tmpPhotos;
        }




        /// <summary>
        /// Reads big-image paths from the data-bigimg attributes inside the thumblist ul. A path
        /// stops at the closing quote or the first comma and is taken relative to www.dhgate.com.
        /// </summary>
        public static List<Photo> createMainPhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();

            // The lazy quantifier stops at the first closing ul after the thumblist opening tag.
            string picBlockHtml = RegexHelper.MatchOnce(content, @"(?<=<ul\sclass=""thumb_list""\sid=""thumblist"">)[\s\S]+?(?=<\/ul>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            MatchCollection mBigImageUrls = RegexHelper.Match(picBlockHtml, @"(?<=<img\sdata-bigimg="")[^"",]*\.jpg", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            
            int photoId = 1;
            foreach (Match mBigImageUrl in mBigImageUrls)
            {
                string descFolder = "主图";
                string descFolderDetail = photoId.ToString();

                // Resolving against the base URI leaves absolute values as they are. The label is
                // the fixed prefix plus the id, so each main image gets its own folder: id 3 gets
                // the prefix followed by 3.
                photos.Add(Photo.createPhoto(album, descFolderDetail, photoId, new Uri(new Uri("http://www.dhgate.com/"), mBigImageUrl.Value).AbsoluteUri, descFolder + descFolderDetail, "", "", null, ""));
                photoId++;
            }
            return photos;
        }
        /// <summary>
        /// Cuts the text from the bimg1 key to the next ALIAWANGWANG marker. For each color block
        /// it builds an item-images request from the price tag and appends the photos that
        /// createPhotoByBigImage returns, in block order.
        /// </summary>
        public static List<Photo> createSkuPhoto(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();

            string picBlockHtml = Tools.RegexHelper.Instance.MatchOnce(content, @"bimg1""[\s\S]+?(?=ALIAWANGWANG)");

            if (string.IsNullOrEmpty(picBlockHtml))
            {
                return photos;
            }

            // Each color block runs through its price value; the price tag, color name and color id
            // are read from that block alone.
            MatchCollection mColorTags = Tools.RegexHelper.Instance.Match(picBlockHtml, @"_colors:\{[\s\S]+?price:[^@]*@");
            

            foreach (Match mColorTag in mColorTags)
            {
                string sPriceTag = Tools.RegexHelper.Instance.MatchOnce(mColorTag.Value, @"(?<=price:)[^@]*(?=@)");
                
                string sColorName = Tools.RegexHelper.Instance.MatchOnce(mColorTag.Value, @"(?<=color_name:)[^,]*(?=,)");
                string sColorId = Tools.RegexHelper.Instance.MatchOnce(mColorTag.Value, @"(?<=color:)[^,]*(?=,)");

                // Color name Red with id 12 gives -Red-12; createPhotoByBigImage then adds the
                // status and size subfolders below it.
                string descFolder = "-" + sColorName + "-" + sColorId;

                // Both flags are read again from the global config for every color block.
                bool isDownloadBigImage = Global.config.getValue("isDownloadSaleStatusBigPic") != "是";
                bool isDownloadSmallImage = Global.config.getValue("isDownloadSaleStatusSmallPic") != "是";
                string picJsonUrlFormat = string.Format("http://www.dhgate.com/product/img-resize/itemimgs?pUid={0}", sPriceTag);
                photos.AddRange(createPhotoByBigImage(album, descFolder, picJsonUrlFormat, isDownloadBigImage, isDownloadSmallImage));
            }
            return photos;
        }
        /// <summary>
        /// Adds one photo per distinct http src value inside the productContent block.
        /// </summary>
        public static List<Photo> createDescriptionPhoto4DHGate(Album album, string content)
        {
            List<Photo> photos = new List<Photo>();

            // The pictures are read from the productContent block of the page itself.
            string productContent = Tools.RegexHelper.Instance.MatchOnce(content, "id=productContent[\\s\\S]+?(?=remove-blank-product-content)");
            if (string.IsNullOrEmpty(productContent))
            {
                return photos;
            }

            MatchCollection mImgs = Tools.RegexHelper.Instance.Match(productContent, "(?<=src=\")http://[^\"]+");
            // Repeated URLs are dropped, and detailId only advances on a new URL. As a result, src
            // values A, B, A, C get ids 1, 2, 3.
            var hashTemp = new System.Collections.Hashtable();

            int detailId = 1;
            foreach (Match m in mImgs)
            {
                string url = m.Value;
                if (!hashTemp.Contains(url))
                {
                    hashTemp.Add(url, url);
                    string id = detailId.ToString();
                    Photo photo = Photo.createPhoto(album, id, detailId, url, "宝贝描述" + id, "", "", null, "");
                    photos.Add(photo);
                    detailId++;
                }
            }
            return photos;
        }
        /// <summary>
        /// Returns 2 when the file already exists, 1 after a successful download and 0 on failure,
        /// setting Status to match.
        /// </summary>
        public override int Download()
        {
            if (System.IO.File.Exists(Filepath))
            {
                Status = DownloadStatus.Success;
                return 2;
            }
            string tmpFolder = CommonLib.IO.Path.getFolder(Filepath);


            // The target folder is created before Download2File writes to Filepath.
            CommonLib.IO.Path.createFolder(tmpFolder);
            bool isDownload = CommonLib.Net.Download.Download2File(Url, Filepath, 2, 10);

            if (isDownload)
            {
                Status = DownloadStatus.Success;
                return 1;
            }
            Status = DownloadStatus.Failed;
            return 0;
        }
    }
}
