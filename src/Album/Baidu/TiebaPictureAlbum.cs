/*
 * Builds a download album from a preview entry and fills it with photos. createAlbum copies the
 * preview's id, access mode and data onto a new album owned by the site, then branches on the
 * site's Type. For "Tieba" it passes the preview URL straight to TiebaPicturePhoto.createPhotos.
 * For any other Type, createTopicPhotos fetches the post page, takes the author as the album id
 * and the post content as its name, and then creates photos. detachPhoto separately scans an album
 * page's HTML and adds one Photo per picture block that carries a data-href link.
 */
using System;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Obremex.Download.Tools;
using System.Web;

namespace Obremex.Download.Album.Baidu
{
    public class TiebaPictureAlbum : Album
    {
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex)
        {
            //先产生一个新空相册
            TiebaPictureAlbum album = new TiebaPictureAlbum();

            //先将Preview中相册的ID赋给相册，若在CompletePhotos方法中未获得
            //相册的编号则会使用此ID
            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            //相册属于的站点，此属性十分重要，Album中的Parent属性属于Site类型
            album.Parent = site;
            // Both plan and status start at their Plan values.
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);
            TiebaPictureSite tbSite = site as TiebaPictureSite;
            if (tbSite.Type == "Tieba")
            {
                TiebaPicturePhoto.createPhotos(album, previewAlbum.Url, previewAlbum.PhotoCount, albumIndex);
            }
            else {
                album.createTopicPhotos(site, previewAlbum);                 
            }
            return album;
        }
        public void createTopicPhotos(Site site, PreviewAlbum previewAlbum)
        {
            // If the fetch returns nothing, the album keeps the preview's id and gets no photos,
            // but createAlbum still returns it to the caller.
            string htmlContent = site.webRequest.getStringData(previewAlbum.Url, null, site.CurrentTemplate.CharSet, 2);
            if (string.IsNullOrEmpty(htmlContent))
            {
                return;
            }
            // The pattern is greedy and Singleline is off, so the match runs from the
            // sub-post-content class to the last </div> on that same line; its text later becomes
            // the album name. A page without it produces no photos.
            Match notFindMatch = Regex.Match(htmlContent,
 @"class=""sub-post-content"".+(?=</div>)");
            if (!notFindMatch.Success)
            {
                return;
            }
            string authorName = "";
            // The author lookup prefers the apply-id anchor and takes the text between its first >
            // and </a>. If that block is absent, it uses the text of the first anchor whose tag
            // contains uid=. Either way authorName may end up empty.
            string v1 = Obremex.CommonLib.Util.RegexHelper.MatchOnce(htmlContent,
 @"class=""apply-id"".+</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline); //RegexOptions.Singleline 
            if (!string.IsNullOrEmpty(v1))
            { 
                authorName = Obremex.Download.Tools.RegexHelper.Instance.MatchOnce(v1,
@"(?<=>)(.+?)(?=</a>)");
            }
            else
            {
                authorName = Obremex.CommonLib.Util.RegexHelper.MatchOnce(htmlContent,
@"uid=[^>]*>(.+?)(?=</a>)", RegexOptions.IgnoreCase | RegexOptions.Singleline); //RegexOptions.Singleline 
            }
            // The author is written to both the preview and the album, so both carry the same id.
            previewAlbum.Id = authorName;
            this.Id = authorName;
            this.GenerateName(notFindMatch.Value);
            // Topic posts are always created as album index 1, whatever index createAlbum
            // received.
            TiebaPicturePhoto.createPhotos(this, previewAlbum.Url, previewAlbum.PhotoCount, 1);
        
        }
        public void detachPhoto(string content, int page_index_start, int page, int total_page)
        {
            // The scan is limited to the text between the bottom div and the start of the album
            // JSON's desc string; if that span is not found, nothing is added.
            Match matchBody = Regex.Match(content,
@"<div class=""bottom"">.+?var\s*album\s*=\s*\{\s*""desc""\s*\:\s*\""[^""]*\"",", RegexOptions.IgnoreCase | RegexOptions.Singleline); //RegexOptions.Singleline 
            if (!matchBody.Success)
            {
                return;
            } 
            MatchCollection matches2 = Obremex.CommonLib.Util.RegexHelper.Match(matchBody.Value,
@"picture fleft.*?</div></div>", RegexOptions.IgnoreCase | RegexOptions.Singleline); //RegexOptions.Singleline 
            // Photo numbers continue from page_index_start: with page_index_start 20, the first
            // accepted picture becomes 21. Blocks without a link do not advance the count.
            int index = 0x01;
            foreach (Match match in matches2)
            {
                // Takes the data-href value that begins with h, up to the closing quote before >.
                string originalUrl = Obremex.CommonLib.Util.RegexHelper.MatchOnce(match.Value,
@"(?<=data-href="")h.*?(?=\"">)", RegexOptions.IgnoreCase | RegexOptions.Singleline); //RegexOptions.Singleline 

                if (!string.IsNullOrEmpty(originalUrl))
                {
                    this.Parent.LastMessage = string.Format("相册列表页_IMAGE类型_获得相册的第{0}/{1}/{2}页",
                        index + page_index_start, page, total_page);
                    //相册也分了页，Index等不等于第1页，够了第二页+第三页+......
                    AddPhoto(Photo.createPhoto(this, "" + (index + page_index_start), index + page_index_start,
                        originalUrl, "", "", "", null, ""));

                    index++;
                }
            }

        }
    }

}
