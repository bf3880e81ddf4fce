/*
 * Builds one album's photo list from a preview album. It creates the album, copies the preview's
 * fields, fetches one photo-list page for the album id and scrapes image tags out of the first
 * list block. The first pass reads each li item. If it adds nothing, a second pass scans the same
 * block for paragraph-wrapped images with percent-encoded attributes. Each added photo is numbered
 * from the album's current photo count, and progress text is written to the site's LastMessage.
 */
#region

using System;
using System.Text;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

#endregion

namespace Obremex.Download.Album.Sina
{
    public class BlogPhotoAlbum : Album
    {
        /// <summary>
        /// 通过相册链接单张相册的所有图片
        /// </summary>
        public static Album createAlbum(BlogPhotoSite site, PreviewAlbum previewAlbum, String url, int albumIndex)
        {
            //创建相册
            Album album = new BlogPhotoAlbum();
            album.AuthMode = AuthMode.Public;
            // Parent must be set here because the progress messages below read
            // album.Parent.SelectedAlbums.Count.
            album.Parent = site;
            // The id comes from the preview album and is the only album-specific value in the
            // request below.
            album.Id = previewAlbum.Id;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            int photoIndex = 1;
            // Only the first page is requested; no further pages are fetched, so the photos
            // collected are whatever this one response lists.
            string url2 = string.Format("http://photo.weibo.com/record/getPhotoListAsync?album_id={0}&page=1&count=50&size=750&__rnd=1438168550578&_t=0&page_referer=&ajax=1",album.Id);
            string html = site.webRequest.getStringData(url2, site.cc, Encoding.GetEncoding("GB2312"));
            if (string.IsNullOrEmpty(html))
            {
                // An empty response returns the album with no photos rather than null, so
                // QueryAlbums still adds it.
                return album;
            }
            // Singleline lets the dot cross newlines, so the match runs from the opening list tag
            // up to, but not including, the first closing ul tag.
            Match listMatch = Regex.Match(html, "<ul class=\"list\">((?!</ul>).)+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!listMatch.Success)
            {
                return album;
            }
            MatchCollection photoDefMatchs = RegexHelper.Match(listMatch.Value, "<li((?!</li>).)+</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (Match photoDefMatch in photoDefMatchs)
            {
                string photoDef = photoDefMatch.Value;
                // Items without an img tag are skipped and do not use up a photo number.
                string photoUrlString = RegexHelper.MatchOnce(photoDef, @"<img[^<](?:(?!>)(?:.|\n))+>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(photoUrlString))
                {
                    // The number comes from the photo count rather than a loop counter. With 3
                    // photos already held, the next one gets 4, so skipped items leave no gaps.
                    photoIndex = album.Photos.Count + 1;
                    // The name is taken from the alt attribute, written either with plain quotes
                    // or with percent-encoded quotes.
                    string photoName = RegexHelper.MatchOnce(photoDef, @"((?<=alt="")((?!"").(\r|\n)?)*(?=""))|(alt=%22((?!%22).(\r|\n)?)*%22)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (string.IsNullOrEmpty(photoName))
                    {
                        // Without alt text the photo is named by its number, e.g. "4".
                        photoName = photoIndex.ToString();
                    }
                    string photoUrl = RegexHelper.MatchOnce(photoUrlString, "(?<=src=\")[^\"]+(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // The photo id is the same number as a string, not an id read from the page.
                    string photoId = photoIndex.ToString();
                    album.AddPhoto(Photo.createPhoto(album, photoId, photoIndex, photoUrl, photoName, "", "",
                                                     null, ""));
                    // The progress text shows the album's position among the selected albums, its
                    // name, and photos found so far against the preview's count.
                    site.LastMessage =string.Format( "相册({0}/{1}) \"{2}\"：已获取图片地址数量：{3}/{4}" ,
                    albumIndex,
                    album.Parent.SelectedAlbums.Count,
                    album.Name,
                    photoIndex,
                    previewAlbum.PhotoCount);
                }
            }
            // The fallback pass runs only when the li pass found nothing, so the two passes never
            // both add photos.
            if (album.Photos.Count == 0)
            {
                photoDefMatchs = RegexHelper.Match(listMatch.Value, @"<p class=""list_i_img"">((?!</p>).)+",RegexOptions.IgnoreCase|RegexOptions.Singleline);
                foreach (Match photoDefMatch in photoDefMatchs)
                {
                    string photoDef = photoDefMatch.Value;
                    string photoUrlString = RegexHelper.MatchOnce(photoDef,@"<img[^<]+(?:(?!\/?>).)*\/?>",RegexOptions.IgnoreCase|RegexOptions.Singleline);
                    // The StartsWith check rejects a match that does not begin at an img tag.
                    if (!string.IsNullOrEmpty(photoUrlString) && photoUrlString.StartsWith("<img"))
                    {
                        string photoName = RegexHelper.MatchOnce(photoDef, @"((?<=alt="")((?!"").(\r|\n)?)*(?=""))|(alt=%22((?!%22).(\r|\n)?)*%22)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        // Unlike the first pass, items without alt text are skipped here instead
                        // of being named by number.
                        if (!string.IsNullOrEmpty(photoName))
                        {
                            // Here src is delimited by percent-encoded quotes, and the lazy match
                            // stops at the first closing one.
                            string photoUrl = RegexHelper.MatchOnce(photoUrlString, "(?<=src=%22).+?(?=%22)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            photoIndex = album.Photos.Count + 1;
                            string photoId = photoIndex.ToString();
                            album.AddPhoto(Photo.createPhoto(album, photoId, photoIndex, photoUrl, photoName, "", "",
                                                             null, ""));
                            site.LastMessage =string.Format( "相册({0}/{1}) \"{2}\"：已获取图片地址数量：{3}/{4}" ,
                            albumIndex,
                            album.Parent.SelectedAlbums.Count,
                            album.Name,
                            photoIndex,
                            previewAlbum.PhotoCount);
                        }
                    }
                }
            }
            return album;
        }
    }
}
