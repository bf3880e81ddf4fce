/*
 * Builds an album from paged search-result HTML and downloads its entries. createAlbum works out a
 * page count from the site's MaxPhotoCount attribute, formats each page offset into urlFormat and
 * calls createPhotos. createPhotos fetches that page, takes a link from each b_algo list item and
 * adds one BingSearchPhoto per new link. The htUrls table belongs to the album instance, so a link
 * repeated on a later page is added only once. BingSearchPhoto.Download later saves each link to
 * its Filepath through the site's shared web request object.
 */
using Obremex.CommonLib.App;
using Obremex.Download.Gather;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Obremex.Download.Album.Searcher
{
    /// <summary>
    /// Bing 搜索结果 相册
    /// </summary>
    public class BingSearchAlbum : Album
    {
        /// <summary>
        /// Keys are result links already added to this album and values are empty strings; every
        /// createPhotos call on the same instance shares it.
        /// </summary>
        Hashtable htUrls = new Hashtable();
        public static Album createAlbum(Site site, string name, string urlFormat,int perpageCount, int albumIndex)
        {
            BingSearchAlbum rez = new BingSearchAlbum();
            rez.Id = albumIndex.ToString();
            rez.Index = albumIndex;
            rez.Parent = site;
            rez.Plan = DownloadPlan.Plan;
            rez.Status = DownloadStatus.Plan;
            rez.GenerateName("关键词：" + name);
            int startIndex = 1;//从1开始  URL从0开始
            int? maxPhotoCount = site.GetAttributeIntValue("MaxPhotoCount");
            if (!maxPhotoCount.HasValue) maxPhotoCount = 1000;
            // With the default 1000 and perpageCount 10, 1000 / 11 + 1 = 91 pages are requested;
            // integer division drops the remainder.
            long pagecount = maxPhotoCount.Value / (perpageCount+1)+1;
            // startIndex is 1-based while the URL offset is 0-based, so pages go out with offsets
            // 0, perpageCount, 2 * perpageCount and so on.
            for (long i = 1; i <= pagecount; i++)
            {
                //发送请求 添加图片   提交URL 返回图片数量
                string url = string.Format(urlFormat, (startIndex - 1));
                rez.createPhotos(url, albumIndex, startIndex, maxPhotoCount.Value);
                startIndex += perpageCount;
            }
            return rez;
        }
        public void createPhotos(string url, int albumIndex, int startIndex, int maxPhotoCount)
        {
            // The page is decoded with code page 936; a null or empty response is logged by its
            // URL and adds no photos.
            string sHTML = Parent.webRequest.getStringData(url, null, Encoding.GetEncoding(936));
            if (string.IsNullOrEmpty(sHTML))
            {
                Obremex.CommonLib.App.Log.OutputInfo(url);
                return;
            }
            int indexCount = 1;
            Match mItem = Regex.Match(sHTML, @"<li class=""b_algo""(.|\n)*?</li>");
            while (mItem.Success)
            {
                string htmlItem = mItem.Value;
                // Moving to the next match before any continue stops the skip paths from looping
                // on the same item.
                mItem = mItem.NextMatch();
                // Only links beginning with "http:" or "https:" are captured. Any other item gives
                // an empty URL and is skipped.
                Match mURL = Regex.Match(htmlItem, @"(?<=<a\shref="")https?:(.|\n)*?(?="")");
                string sURL = mURL.Success ? mURL.Value : "";
                if (string.IsNullOrEmpty(sURL))
                    continue;
                if(htUrls.Contains(sURL))
                    continue;
                htUrls.Add(sURL, "");
                Parent.LastMessage = string.Format("{0}/{1} [{2}] 正在检测第 {3} 张/共 {4}张", albumIndex, Parent.AlbumCount, this.Name,  ( startIndex + indexCount - 1), maxPhotoCount);


                // The progress message shows startIndex + indexCount - 1, while the photo gets
                // startIndex + indexCount + 1: with startIndex 11, the first kept item is reported
                // as 11 and numbered 13.
                int itemIndex =  startIndex + indexCount+1;
                string itemId = itemIndex.ToString();
                BingSearchPhoto photo = new BingSearchPhoto();
                photo.setPhotoInfo(this, itemId, itemIndex, sURL, itemId, "","",null,"");
                AddPhoto(photo);
                indexCount++;
            }
        }
    }

    /// <summary>
    /// Bing 搜索结果 图片
    /// </summary>
    public class BingSearchPhoto : Photo
    {
        public override int Download()
        {
            // Returns 2 when the file already exists, 1 after a successful download and 0 on
            // failure, and sets Status to match.
            if (File.Exists(Filepath))
            {
                this.Status = DownloadStatus.Success;
                return 2;//已存在
            }

            string folder = CommonLib.IO.Path.getFolder(Filepath);
            CommonLib.IO.Path.createFolder(folder);
            // Auto-redirect is switched on for the site-wide request object before the download
            // and stays on for later requests.
            Parent.Parent.webRequest.IsAllowAutoRedirect = true;
            if (this.Parent.Parent.webRequest.Download2File(Url, Filepath, 2))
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
