/*
 * Builds a downloadable album from a preview entry by paging through the site's photo list for
 * that album and, for each photo, fetching a big-image page to find the real image address. One
 * static factory does the work, using the site's user id, cookies, main page address and web
 * request object, and writing progress text to the site's LastMessage. Pages are requested one
 * after another, and a photo is added only when every regex match and the extra fetch succeed.
 */
using System;
using System.Text;
using Obremex.Download.Album;
using Obremex.Download.Gather;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Util;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Web;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Collections;

namespace Obremex.Download.Album.Poco
{
    public class SpaceAlbumAlbum : Album
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Album createAlbum(SpaceAlbumSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
        {
            // Page count assumes 20 photos per page and always adds one: 45 photos gives 45/20+1 =
            // 3 pages, 40 also gives 3, and 0 gives 1.
            int pageSize = 20;

            int pageCount = previewAlbum.PhotoCount / pageSize + 1;


            Album album = new SpaceAlbumAlbum();
            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            // photoIndex numbers photos across all pages and advances only when a photo is
            // actually added.
            int photoIndex = 1;

            // The cookie string is read once and sent by hand on every page request, with the main
            // page as referer.
            string tmpCookies = site.getCookieString(StringRes.域名_SpaceAlbum_com);

            for (int i = 1; i <= pageCount; i++)
            {
                string queryUrl = string.Format(StringRes.地址_拼装_查询相册, album.Id, site.UserId, i);

                site.webRequest.IsManualPostCookie = true;
                site.webRequest.Refer = site.MainPageUrl;
                site.webRequest.SetHeaderValue(StringRes.请求头_Cookie, tmpCookies);
                string data = site.webRequest.getStringData(queryUrl, site.cc, Encoding.GetEncoding(StringRes.编码_GBK));

                // An empty or failed page is skipped; later pages are still requested.
                if (!string.IsNullOrEmpty(data))
                {
                    // First pass: keep the first original-address match for each photo id and
                    // ignore later duplicates; the table then serves as the set of ids the second
                    // pass accepts.
                    Hashtable htName = new Hashtable();
                    Match match = Regex.Match(data, StringRes.正则_SpaceAlbum图片名称列表, RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    while (match.Success)
                    {
                        string tmpPhoto = match.Value;
                        match = match.NextMatch();
                        if (String.IsNullOrEmpty(tmpPhoto))
                            continue;

                        Match matchId = Regex.Match(tmpPhoto, StringRes.正则_SpaceAlbum图片ID);
                        if (matchId.Success)
                        {
                            Match matchUrl = Regex.Match(tmpPhoto, StringRes.正则_SpaceAlbum图片原图地址);
                            if (matchUrl.Success)
                            {
                                string tmpId = matchId.Value;
                                string tmpUrl = matchUrl.Value;

                                if (!htName.Contains(tmpId))
                                {
                                    htName.Add(tmpId, tmpUrl);
                                }
                            }
                        }
                    }

                    // Second pass over the link list: a photo is used only if its id was seen in
                    // the first pass and both its link and its name match.
                    Match matchDetail = Regex.Match(data, StringRes.正则_SpaceAlbum图片链接列表, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    while (matchDetail.Success)
                    {
                        string tmpPhotoDetail = matchDetail.Value;
                        matchDetail = matchDetail.NextMatch();
                        if (String.IsNullOrEmpty(tmpPhotoDetail))
                            continue;
                        Match matchId = Regex.Match(tmpPhotoDetail, StringRes.正则_SpaceAlbum图片ID);
                        if (matchId.Success && htName.Contains(matchId.Value))
                        {
                            Match matchUrl = Regex.Match(tmpPhotoDetail, StringRes.正则_SpaceAlbum图片链接);
                            if (matchUrl.Success)
                            {
                                Match matchName = Regex.Match(tmpPhotoDetail, StringRes.正则_SpaceAlbum图片名称);

                                string tmpId = matchId.Value;
                                if (matchName.Success)
                                {
                                    #region 取真图的地址
                                    string tmpName = htName[tmpId].ToString();
                                    string tmpPhotoName = matchName.Value;

                                    // The name match fills the big-image query address; that
                                    // page's real-address match replaces the value read from the
                                    // table, and if the fetch or the match fails the photo is
                                    // dropped without using up an index.
                                    string queryPhotoUrl = string.Format(StringRes.地址_拼装_查询相册大图, tmpPhotoName);
                                    string photoData = site.webRequest.getStringData(queryPhotoUrl, site.cc);
                                    if (!string.IsNullOrEmpty(photoData))
                                    {
                                        Match matchPhotoUrl = Regex.Match(photoData, StringRes.正则_SpaceAlbum真图地址);
                                        if (matchPhotoUrl.Success)
                                        {
                                            tmpName = matchPhotoUrl.Value;

                                            string tmpPhotoId = matchId.Value;
                                            album.AddPhoto(Photo.createPhoto(album, tmpPhotoId, photoIndex, tmpName, matchUrl.Value, "", ""));

                                            // Progress text, e.g. album 2 of 5 selected, photo 7
                                            // of the preview's count; that count is the preview
                                            // figure, so it can differ from the photos actually
                                            // added.
                                            site.LastMessage = string.Format(StringRes.提示_相册列表_图_WZ相册_W第WZ相册_WP_of_WP_销量_WP, albumIndex, album.Parent.SelectedAlbums.Count,
                                                album.Name, photoIndex, previewAlbum.PhotoCount);
                                            photoIndex++;
                                        }
                                    }
                                    #endregion
                                }
                            }



                        }

                    }
                }
            }
            return album;
        }
    }
}
