/*
 * Extends Photo with static builders that scrape image URLs from product pages, plus its own
 * Download. createMainPagePhoto gathers every 350x350 image URL in the page text. It then follows
 * each large-view script URL through the site's webRequest and adds the quoted image URLs found in
 * each response. createDescriptionPhoto4Tmall fetches a separate description page and keeps each
 * distinct img src. Both return lists for the caller to add, and Download writes Url to Filepath
 * and reports the outcome as a status and a return code.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

using Obremex.Download.Gather;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.IO;
using System.Text;

namespace Obremex.Download.Album.Alibaba
{
    using Album = Obremex.Download.Album.Album;

    public class AliexpressPhoto : Photo
    {
        /// <summary>
        /// Returns an empty list for null or empty content.
        /// </summary>
        public static List<Photo> createMainPagePhoto(Album album, string content)
        {
            List<Photo> photoList = new List<Photo>();
            if (!string.IsNullOrEmpty(content))
            {
                int i = 1;
                

                // Matches anywhere in the page, so the same image can be listed more than once and
                // can also appear again among the gallery photos. Each of these photos gets the
                // name "0".
                Match m = Regex.Match(content, @"http://.+?_350x350.jpg");

                while (m.Success)
                {
                    string url = m.Value;
                    string index = i.ToString();
                    photoList.Add(Photo.createPhoto(album
                        , index
                        , i
                        , url
                        , "0"
                        , ""
                        , ""
                        , null
                        , ""
                        ));
                    m = m.NextMatch();
                    i++;
                }

                // The matched span runs from the first mention of window.runParams.imageBigViewURL
                // to the next one, so only URLs assigned between those two mentions are followed.
                Match mc = Regex.Match(content, @"window.runParams.imageBigViewURL.*?window.runParams.imageBigViewURL", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (mc.Success)
                {
                    string scontent = mc.Value;

                    int j = 1;
                    // window.runParams.imageBigViewURL[6] = "http://g05.a.alicdn.com/kf/HTB14lnpGpXXXXaZXFXXq6xXFXXXv/Vticance-Casual-Vest-Standing-Collar-Sleeveless-Pudding-Jacket-Women-Parka-Lightweight-Quilted-Waistcoat-Outerwear.jpg";
                    Match mn1 = Regex.Match(scontent, @"(?<="")http://.+?jpg[^""]*?", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    // The trailing lazy [^"]*? matches nothing, so each followed URL ends at its
                    // first "jpg".
                    while (mn1.Success)
                    {
                        string surl = mn1.Value;
                        mn1 = mn1.NextMatch();

                        // Each URL is fetched and decoded as GBK. A failed or empty response adds
                        // nothing and does not advance j.
                        string html = album.Parent.webRequest.getStringData(surl, null, Encoding.GetEncoding("gbk"));
                        // Numbering restarts at 1 for every group, so photo indices repeat across
                        // groups, while j counts only the groups that returned content.
                        i = 1;
                        if (!string.IsNullOrEmpty(html))
                        {
                            // Takes values opened by [' and closed by ', so ['x.jpg', captures
                            // x.jpg.
                            Match mn3 = Regex.Match(html, @"(?<=\[').+?(?=',)");
                            while (mn3.Success)
                            {
                                string purl = mn3.Value;

                                string index = i.ToString();
                                photoList.Add(Photo.createPhoto(album
                                    , index
                                    , i
                                    , purl
                                    , "http://g05.a.alicdn.com/kf/HTB14lnpGpXXXXaZXFXXq6xXFXXXv/Vticance-Casual-Vest-Standing-Collar-Sleeveless-Pudding-Jacket-Women-Parka-Lightweight-Quilted-Waistcoat-Outerwear." + j.ToString()
                                    , ""
                                    , ""
                                    , null
                                    , ""
                                    ));
                                mn3 = mn3.NextMatch();
                                i++;
                            }

                            j++;
                        }
                        album.Parent.LastMessage = string.Format("已解析主页面第{0}组图片，共计{1}", j, photoList.Count);
                    }
                }


            }
            return photoList;
        }

        /// <summary>
        /// Decodes the response as GBK. A src is taken only when its closing quote is followed by a
        /// space and another character inside the tag, so src="a.jpg"&gt; at the end of a tag is
        /// not matched. Repeats are dropped through a Hashtable, and index counts unique URLs only.
        /// </summary>
        public static List<Photo> createDescriptionPhoto4Tmall(Album album, string url)
        {
            List<Photo> photoList = new List<Photo>();
            string content = WebRequestHelper.getStringDataFromUrl(url, "", album.Parent.cc, Encoding.GetEncoding("gbk"), 20000, true);
            //<img align="absmiddle" src="http://img03.taobaocdn.com/bao/uploaded/i3/T13WFMXlFfXXXXXXXX_!!0-item_pic.jpg" /> 
            string purereg = @"(?<=<img[^<>]*? src="").*?(?="" [^<>])";
            Match m = Regex.Match(content, purereg);
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            int index = 1;
            while (m.Success)
            {
                string iurl = m.Value;
                m = m.NextMatch();
                if (!ht.Contains(iurl))
                {
                    ht.Add(iurl, "");
                    string sindex = index.ToString();
                    photoList.Add(Photo.createPhoto(album
                        , sindex
                        , index
                        , iurl
                        , "0"
                        , ""
                        , ""
                        , null
                        , ""
                        ));
                    index++;

                }

            }

            return photoList;
        }

        /// <summary>
        /// Returns 2 and marks Success without fetching when the file already exists. It returns 1
        /// after a successful download and 0 with Failed status otherwise. The target folder is
        /// created first so the file can be written.
        /// </summary>
        public override int Download()
        {
            if (System.IO.File.Exists(Filepath))
            {
                this.Status = DownloadStatus.Success;
                return 2;
            }
            string folder = Obremex.CommonLib.IO.Path.getFolder(Filepath);
            Obremex.CommonLib.IO.Path.createFolder(folder);

            if (Obremex.CommonLib.Net.Download.Download2File(this.Url, this.Filepath, 2, 10))
            {
                this.Status = DownloadStatus.Success;
                return 1;
            }
            this.Status = DownloadStatus.Failed;
            return 0;
        }
    }
}
