/*
 * Collects photos for a Topit album by scraping HTML. createPhotos builds the first page URL from
 * the site's Type and the album id. detachPhotos then cuts out the page's photo area and finds
 * each entry's picture-page link. It fetches each linked page to get the real image URL and adds a
 * photo with a running index. After that it follows the next-page link by calling itself.
 * Recursion stops when a page comes back empty or has no photo area.
 */
using Obremex.CommonLib;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using System;
using System.Text.RegularExpressions;

namespace Obremex.Download.Album.Others
{
    public class TopitPhoto:Photo
    {
        /// <summary>
        /// photo_start_index is the number given to the first photo added from this page, so
        /// numbering continues across pages.
        /// </summary>
        public static void detachPhotos(Album album, String content, Int32 photo_start_index)
        {
            if(String.IsNullOrEmpty(content))
            {
                return;
            }
            TopitSite site = album.Parent as TopitSite;
            // The photo area runs from the element whose id starts with photo_clear_area up to,
            // but not including, the next div with class ft. Singleline lets it span lines.
            Match mClearance = System.Text.RegularExpressions.Regex.Match(content, "id=\"photo_clear_area\\S*?\\>(.+?)(?=\\<div\\s+class=\"ft\"\\>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!mClearance.Success)
            {
                return;
            }
            Int32 intPhotoIndex = photo_start_index;
            // Entries are first cut from each anchor start up to the text langres. If none match,
            // whole anchor elements up to their closing tag are used instead.
            MatchCollection matches = Tools.RegexHelper.Instance.Match(mClearance.Value, "\\<a\\s+href=.*?(?=langres)");
            if (matches == null || matches.Count == 0)
            {
                matches = Tools.RegexHelper.Instance.Match(mClearance.Value, "\\<a\\s+href=.+?\\/a\\>");
            }
            foreach (Match m in matches)
            {
                String strHtml = m.Value;
                String strPhotoName = "";
                // The photo name is taken from the alt attribute, else from the trimmed whole
                // match of the second pattern, and stays empty if neither matches.
                Match m_PhotoName = System.Text.RegularExpressions.Regex.Match(strHtml, "alt=\"(.+?)\"");
                if (m_PhotoName.Success)
                {
                    strPhotoName = m_PhotoName.Groups[1].Value;
                }
                else
                {
                    m_PhotoName = System.Text.RegularExpressions.Regex.Match(strHtml, "\\>(.+?)(?=\\<img)");
                    if (m_PhotoName.Success)
                    {
                        strPhotoName = m_PhotoName.Value.Trim();
                    }
                }
                String strUrl = "";
                String strPicUrl = "";
                // The attribute holding the picture-page link depends on Type: src for album
                // pages, zsrc for user pages. Any other Type leaves it empty, and the entry is
                // skipped.
                switch (site.Type)
                {
                    case "AlbumId":
                         strPicUrl = RegexHelper.MatchOnce(strHtml, "src=\"(.+?)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                         break;
                    case "UserId":
                         strPicUrl = RegexHelper.MatchOnce(strHtml, "zsrc=\"(.+?)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                         break;
                }
               
                if (!String.IsNullOrEmpty(strPicUrl))
                {
                    // The picture page is fetched without cookies. The photo URL is the src of the
                    // first img tag that starts with an id attribute.
                    String strHref = album.Parent.webRequest.getStringData(strPicUrl, (System.Net.CookieContainer)null, System.Text.Encoding.GetEncoding("utf-8"));
                    if (!String.IsNullOrEmpty(strHref))
                    {
                        Match m_href = System.Text.RegularExpressions.Regex.Match(strHref, "\\<img\\s+id[^>]*?src=\"(.+?)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        if (m_href.Success)
                        {
                            strUrl = m_href.Groups[1].Value;
                        }
                    }
                    // An entry whose image URL cannot be found is dropped without using up an
                    // index, so the ids stay consecutive; the third photo kept gets id "3".
                    if (!String.IsNullOrEmpty(strUrl))
                    {
                        album.Parent.LastMessage = System.String.Format("成功获取{0}号照片[{1}]的信息",intPhotoIndex, album.Name);
                        String strPhotoId = intPhotoIndex.ToString();
                        album.AddPhoto(Photo.createPhoto(album, strPhotoId, intPhotoIndex, strUrl, strPhotoName, "", "", null, ""));
                        intPhotoIndex++;
                    }
                }
            }


            //下一页
            {
                // The next-page link is found by an attribute order that differs between album and
                // user pages. Unlike the picture-page fetch, this request sends the site's
                // cookies.
                String strNextUrl = "";
                switch (site.Type)
                {
                    case "AlbumId":
                         strNextUrl = RegexHelper.MatchOnce(content, "target=\"_self\"\\s+href=\"(.+?)\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                         break;
                    case "UserId":
                         strNextUrl = RegexHelper.MatchOnce(content, "href=\"(.+?)\"\\s+target=\"_self\"\\s+title=\"下一页\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                         break;
                }
                String strNextHtml = album.Parent.webRequest.getStringData(strNextUrl,album.Parent.cc,System.Text.Encoding.GetEncoding("utf-8"));
                // Passing intPhotoIndex keeps the numbering going on the next page. An empty or
                // failed fetch makes that call return at once.
                TopitPhoto.detachPhotos(album, strNextHtml, intPhotoIndex);
            }
        }
        public static void createPhotos(Album album, String url, Int32 photoCount, Int32 albumIndex)
        {
            TopitSite site = album.Parent as TopitSite;
            String tmpUrl = "";
            // The album id is put into a page URL chosen by Type; for any other Type the URL stays
            // empty.
            switch (site.Type)
            { 
                case "AlbumId":
                     tmpUrl = String.Format("http://topit.me/apps/plugin_report?mod=plugin&pluginid=local_album:Xpassport&forward_step=canvas_album_detail_member_space&album_id={0}&user_id=2222699&pub_id=0",album.Id);
                     break;
                case "UserId":
                     tmpUrl = String.Format("http://hyzone.topit.me/{0}?fr=ucenter",album.Id);
                     break;
            }
            
            String htmlPic = album.Parent.webRequest.getStringData(tmpUrl, album.Parent.cc, System.Text.Encoding.GetEncoding("utf-8"));
            if (String.IsNullOrEmpty(htmlPic))
            {
                return;
            }
            //解析结果网页
            Int32 photo_start_index = 1;
            TopitPhoto.detachPhotos(album, htmlPic, photo_start_index);
        }
    }

    
}
