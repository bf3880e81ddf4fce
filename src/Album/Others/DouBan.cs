/*
 * Collects the photos of one Douban photo album from the address the user enters. DouBanSite.Init
 * stores the album id in Attributes, and AlbumId stays empty until Init succeeds, so the page
 * addresses built from it depend on Init running first. QueryAlbums reads the first start address
 * once through createPreviewAlbums, selects the single resulting PreviewAlbum without asking the
 * user, and turns it into a DouBanAlbum. DouBanAlbum.createAlbum then runs
 * DouBanPhoto.createPhotos, which fetches each listing page of the album and parses it into
 * photos. DouBanPhoto.Download tries the full-size address first and falls back to the alternate
 * address derived from the same thumbnail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Obremex.CommonLib;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Util;
using Obremex.CommonLib.App;

using Obremex.Download;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Others
{
    /// <summary>
    /// 豆瓣专用类
    /// </summary>
    public class DouBanTemplate : Template
    {
        public DouBanTemplate()
            : base()
        { 
            this.Name = "豆瓣模板";
            this.Number = "029";
            this.Domain = "www.douban.com";
            this.Remark = "无需登录";

            // The xxxxxxx placeholder marks where the album id goes, in the same shape that Init's
            // pattern expects, trailing slash included.
            this.UserInputText = "http://www.douban.com/photos/album/xxxxxxx/";
            this.UserInputTip = "“http://www.douban.com/photos/album/xxxxxxx/”是采集地址";
            this.HelpUrl = "http://help.example/bbs/read.php?tid=84";
            
            this.EnabelMultiTask = true;
        }
    }

    /// <summary>
    /// 豆瓣专用类
    /// </summary>
    public class DouBanSite : Site
    {
        private Hashtable htPreviewAlbums;

        public DouBanSite()
            : base()
        {
            this.htPreviewAlbums = new Hashtable();
            this.CurrentTemplate = new DouBanTemplate();
        }

        /// <summary>
        /// 站点的ID，下载前必须初始化此属性才能下载相应的图片
        /// </summary>
        public string AlbumId
        {
            // Gives an empty string rather than null when Init has not stored an id, so the
            // addresses formatted from it still build but point at no album.
            get
            {
                if (this.Attributes.Contains("AlbumId"))
                {
                    return this.Attributes["AlbumId"].ToString();
                }

                return "";
            }
        }

        /// <summary>
        /// Returns true only when the text starts with the photos prefix and the album pattern
        /// captures a non-empty id. An address without the trailing slash after the id does not
        /// match the pattern and is rejected.
        /// </summary>
        public override bool Init(string args)
        {
            if (string.IsNullOrEmpty(args))
                return false;

            // Clearing the attributes first keeps an id from an earlier call from surviving a
            // failed parse.
            this.Attributes.Clear();

            if (args.StartsWith("http://www.douban.com/photos/"))
            {
                string id = RegexHelper.MatchOnce(args, "http://www.douban.com/photos/album/(.*?)/", RegexOptions.Singleline | RegexOptions.IgnoreCase);

                if (!string.IsNullOrEmpty(id))
                {
                    this.SetAttributeStringValue("AlbumId", id);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 这里将扩展到所有相册，可以追加新的属性进行判断的
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override List<string> getStartURL(string args)
        {
            // The args parameter is ignored. The single address is rebuilt from AlbumId, so it
            // always has the canonical form with a trailing slash.
            List<string> stringStartURL = new List<string>();
            string url = string.Format("http://www.douban.com/photos/album/{0}/", this.AlbumId);
            stringStartURL.Add(url);
            return stringStartURL;
        }

        /// <summary>
        /// 根据起始地址获取可选相册
        /// 执行完此方法将AlbumsCount将作为待采集相册数，Albums将包括所有可选相册的对象。
        /// </summary>
        public override bool QueryAlbums()
        {
            // 起始地址为空时说明扫描地址中没有相册地址
            if (this.StartUrls.Count == 0)
                return false;

            AlbumSelectForm asf = new AlbumSelectForm(this);

            this.LastMessage = "正在查询可用相册……";

            // If the page fetch returns nothing, no preview album is added. The loop below then
            // does no work, yet the method still returns true.
            createPreviewAlbums();

            this.SelectedAlbums.AddRange(this.PreviewAlbums);

            this.LastMessage = "正在生成相册信息……";

            // 从选择列表中获得最终制订采集计划的相册列表
            LastMessage = "正在生成相册类实例……";
            int albumIndex = 1;
            foreach (PreviewAlbum previewAlbum in this.SelectedAlbums)
            {
                // Stops building albums when the gather manager disables running. Albums already
                // built stay in Albums.
                if (!GatherManager.Instance.EnableRun)
                    break;

                // albumIndex advances for every selected album, including any that yield null, so
                // indexes track positions in SelectedAlbums.
                Album album = DouBanAlbum.createAlbum(this, previewAlbum, albumIndex);

                if (album != null)
                {
                    this.Albums.Add(album);
                }
                albumIndex++;
            }

            return true;
        }

        /// <summary>
        /// 豆瓣的相册地址只对应一个相册
        /// </summary>
        private void createPreviewAlbums()
        {
            string html = webRequest.getStringData(this.StartUrls[0], this.cc, this.CurrentTemplate.CharSet, 2);

            if (string.IsNullOrEmpty(html))
                return;

            // The name is taken from the h1 text before the opening parenthesis that precedes the
            // photo count.
            string albumName = RegexHelper.MatchOnce(html, "<h1>(.*?)\\((.*?)</h1>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // The count is tried against two markup variants, with and without an em wrapper. It
            // falls back to "0" so that int.Parse below never receives an empty string.
            string albumPhotoCount = RegexHelper.MatchOnce(html, "<li class=\"count\">共<em>(.*?)张</em>照片</li>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if(String.IsNullOrEmpty(albumPhotoCount))
                albumPhotoCount = RegexHelper.MatchOnce(html, "<li class=\"count\">共(.*?)张照片</li>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (String.IsNullOrEmpty(albumPhotoCount))
                albumPhotoCount = "0";
            // The pattern is the fixed encrypted-album notice, so Description is non-empty only
            // when the page shows that notice.
            string albumDescription = RegexHelper.MatchOnce(html, "<p class=\"errormsg\">相册被加密了, 请输入密码或者使用其他账号登陆后访问。</p>", RegexOptions.Singleline | RegexOptions.IgnoreCase);


            PreviewAlbum pa = new PreviewAlbum();
            pa.Name = "相册-" + albumName;
            pa.Id = this.AlbumId;
            pa.Index = 1;
            // Url stays empty. This is harmless because createPhotos builds its page addresses
            // from the album id, not from this value.
            pa.Url = "";
            pa.ClassName = "";
            pa.PreviewUrl = "";
            // AuthMode and HasRight are set to public and permitted whatever the page says, even
            // when the encrypted notice was found.
            pa.AuthMode = AuthMode.Public;
            pa.HasRight = true;
            pa.PhotoCount = int.Parse(albumPhotoCount);
            pa.Description = albumDescription;

            this.PreviewAlbums.Add(pa);
        }
    }

    /// <summary>
    /// 相册类
    /// </summary>
    public class DouBanAlbum : Album
    {
        public DouBanAlbum()
            : base()
        { 
        }

        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex)
        {
            Album album = new DouBanAlbum();

            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            // 模板配置参数在相册节点下，所以这里也可以作为扩展的地方
            DouBanPhoto.createPhotos(album, previewAlbum.Url, previewAlbum.PhotoCount, albumIndex);

            return album;
        }
    }

    public class DouBanPhoto : Photo
    {
        public static void detachPhotos(Album album, string content, int photoCount, int startIndex)
        {
            if (string.IsNullOrEmpty(content))
                return;

            // Each match spans from a dt/a pair to the next closing dd, which is one photo entry
            // of the listing.
            MatchCollection photoMc = RegexHelper.Match(content, @"<dt>\s*<a.*?(.*?)</dd>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            int index = 1;
            foreach (Match photoMatch in photoMc)
            {
                string picid = RegexHelper.MatchOnce(photoMatch.Value, @"http://www.douban.com/photos/photo/(.*?)/", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // An entry is kept only if it has both a photo page link, for the id, and a
                // thumbnail img src. index advances only for kept entries. On the page with
                // startIndex 18, the first kept photo gets number 19.
                if (!string.IsNullOrEmpty(picid))
                {
                    string url = RegexHelper.MatchOnce(photoMatch.Value, @"(?<=<a\s+class=""photolst_photo""\s+href="".*?\)\"">\s*<img\s+src="").*?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (!string.IsNullOrEmpty(url))
                    {
                        // Replace changes every occurrence of "thumb". A src of .../thumb/p1.jpg
                        // gives .../photo/p1.jpg as the main address and .../photo159/p1.jpg as
                        // the backup.
                        string url_bak = url.Replace("thumb", "photo159");
                        url = url.Replace("thumb", "photo");

                        string title = RegexHelper.MatchOnce(photoMatch.Value, @"(?<=""lnk-photo"">).*?(?=</a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        // photoCount is used here only for the progress text. It does not limit
                        // how many photos are added.
                        album.Parent.LastMessage = string.Format("正在扫描相册[{0}/{1}]的相片[{2}]……", index + startIndex, photoCount, title);

                        album.AddPhoto(createPhoto(album, picid, index + startIndex, url, title, "", url_bak));
                        index++;
                    }
                }
            }
        }

        public static Photo createPhoto(Album album, string id, int index, string url, string name, string extName, string url_bak)
        {
            DouBanPhoto photo = new DouBanPhoto();
            photo.setPhotoInfo(album, id, index, url, name, extName, url_bak, null, "");
            return photo;
        }

        /// <summary>
        /// 扫描指定相册的所有图片
        /// </summary>
        /// <param name="album"></param>
        /// <param name="url"></param>
        /// <param name="photoCount"></param>
        /// <param name="albumIndex"></param>
        public static void createPhotos(Album album, string url, int photoCount, int albumIndex)
        {
            // 相册列表每页显示18张
            int size = 18;

            // One more page is requested than a whole division gives. With 36 photos this means 3
            // requests, at start 0, 18 and 36, and the last page is empty. With 40 photos it is
            // also 3 requests, and with 0 photos it is 1 request. An empty or unmatched page adds
            // nothing.
            int times = photoCount / size + 1;
            int startIndex = 0;

            for (int i = 0; i < times; i++)
            {
                string pageurl = string.Format("http://www.douban.com/photos/album/{0}/?start={1}&sortby=7", album.Id, startIndex);
                string pagecontent = album.Parent.webRequest.getStringData(pageurl, album.Parent.cc, album.Parent.CurrentTemplate.CharSet, 2);
                detachPhotos(album, pagecontent, photoCount, startIndex);
                // start advances by the page size regardless of how many photos the page actually
                // yielded.
                startIndex += size;
            }            
        }

        /// <summary>
        /// 扩展下载：先用原图地址下载，失败时改用备用地址，所以在这里重载父类的方法
        /// </summary>
        /// <returns></returns>
        public override int Download()
        {
            // 如果有本地文件存在，并不下载，直接返回
            if (System.IO.File.Exists(this.Filepath))
            {
                // Returns 2 for a file already on disk, 1 for a fresh download and 0 for failure.
                // An existing file counts as success without checking its content.
                this.Status = DownloadStatus.Success;
                return 2;
            }

            string folder = Obremex.CommonLib.IO.Path.getFolder(this.Filepath);
            // The target folder is created before any attempt, so it remains even if both
            // downloads fail.
            Obremex.CommonLib.IO.Path.createFolder(folder);

            // The photo's parent is the album, and the album's parent is the site whose web
            // request object performs the transfer.
            DouBanSite site = this.Parent.Parent as DouBanSite;
            if (site.webRequest.Download2File(this.Url, this.Filepath, 2))
            {
                this.Status = DownloadStatus.Success;
                return 1;
            }
            else
            {
                // The backup address is tried only when one was recorded, and it writes to the
                // same file path.
                if (!string.IsNullOrEmpty(this.Url4Bak))
                {
                    if (site.webRequest.Download2File(this.Url4Bak, this.Filepath, 2))
                    {
                        this.Status = DownloadStatus.Success;
                        return 1;
                    }
                }
            }

            this.Status = DownloadStatus.Failed;
            return 0;
        }
    }
}
