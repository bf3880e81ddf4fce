/*
 * Builds a download album for one Poco activity, paging through the activity's AJAX photo listing
 * and adding a photo for each list item that carries a source link. It reuses the parent ActSite's
 * web request, cookies, template charset and UserId, and reports progress through the site's
 * LastMessage.
 */
using System;
using Obremex.CommonLib.Util;
using SCM = System.Collections.Generic;
using System.Text.RegularExpressions;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Poco
{
    public class ActAlbum : Album
    {
        public static Album createAlbum(ActSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
        {
            // With a page size of 99999, maxPage is 1 for any PhotoCount below 99999, including
            // -1, since -1 / 99999 truncates to 0.
            int perNum = 99999;
            int maxPage = (previewAlbum.PhotoCount / perNum) + 1;

            Album newAlbum = new ActAlbum();
            newAlbum.AuthMode = AuthMode.Public;
            newAlbum.Parent = site;
            newAlbum.Id = previewAlbum.Id;
            newAlbum.Plan = DownloadPlan.Plan;
            newAlbum.Status = DownloadStatus.Plan;
            newAlbum.CopyFromPreviewAlbum(previewAlbum);
            newAlbum.GenerateName(previewAlbum.Name);

            int photoIndex = 1;

            // The first page's address is sent as the Referer for every page request.
            string refUrl = string.Format("http://act.poco.cn/act/ActDetailPhotosAjax.aspx?AlbumUid={0}&actuid={1}&ShowType=0&page_index=1", site.UserId, newAlbum.Id);
            // Cookies for act.poco.cn are read once and posted manually as a header on each
            // request.
            string cookieHeader = site.getCookieString("act.poco.cn");
            for (int page = 1; page <= maxPage; page++) 
            {
                string currentUrl = string.Format("http://act.poco.cn/act/ActDetailPhotosAjax.aspx?AlbumUid={0}&actuid={1}&ShowType=0&page_index={2}", site.UserId, newAlbum.Id,page);
                
                site.webRequest.IsUserProxy = true;
                site.webRequest.IsManualPostCookie = true;
                site.webRequest.Refer = refUrl;
                site.webRequest.IsAllowAutoRedirect = true;
                site.webRequest.SetHeaderValue("Cookie", cookieHeader);
                string html = site.webRequest.getStringData(currentUrl, site.cc, site.CurrentTemplate.CharSet, 2);
                if (!string.IsNullOrEmpty(html))
                {
                    Match m0 = Regex.Match(html, @"<ul id=""picList2"" class=""temp_li"">(.*?)</ul>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    if (m0.Success)
                    {
                        Match m1 = Regex.Match(m0.Value, @"<li class=""temp l_list3"">(.*?)</li>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        // The match is advanced before the item is handled, so an item that gets
                        // skipped cannot stall the loop.
                        while (m1.Success)
                        {
                            string item = m1.Value;
                            //大图 原图
                            m1 = m1.NextMatch();

                            if (!string.IsNullOrEmpty(item))
                            {
                                string downUrl = RegexHelper.MatchOnce(item, @"592""下载原图", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                string demo = RegexHelper.MatchOnce(item, @"592"">下载原图</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                demo = HtmlHelper.removeHtmlCode(demo);
                                // The capture ends just before target="_blank", so it can carry a
                                // trailing quote; the next match, ending at the first quote,
                                // replaces sourceUrl when it returns a non-empty result.
                                string sourceUrl = RegexHelper.MatchOnce(item, @"<a class=""d-pic"" href=""(http.*?)target=""_blank"">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                if (!string.IsNullOrEmpty(sourceUrl))
                                {
                                     string temp= RegexHelper.MatchOnce(sourceUrl, @"(http.*?)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                     if (!string.IsNullOrEmpty(temp))
                                     {
                                         sourceUrl = temp;
                                     }

                                    // photoIndex grows only when a photo is added, so indexes stay
                                    // consecutive; the same number is appended to the description
                                    // text passed along.
                                    newAlbum.AddPhoto(Photo.createPhoto(newAlbum, downUrl,  photoIndex, sourceUrl, demo + photoIndex, "", "", null, ""));
                                    // Progress shows albumIndex out of the selected album count,
                                    // then the current photo number.
                                    site.LastMessage = string.Format("正在生成任务 专辑（{0}/{1}）：{2}\t照片{3}", albumIndex, site.SelectedAlbums.Count, newAlbum.Name, photoIndex);
                                    photoIndex++;  
                                }
                            }
                        }
                    }
                 }
            }
            return newAlbum;
        }
    }
}
