/*
 * Connects the downloader to a space-album site for one user. It turns user input into a user id,
 * builds the album-list start address, scrapes album previews page by page with a permission check
 * per album, and turns the albums the user picks into full albums. The user id lives in the shared
 * Attributes collection, so Init must succeed before getStartURL is called. QueryAlbums needs at
 * least one start URL; it fills PreviewAlbums silently, shows the selection dialog, then builds
 * one album per selected preview through SpaceAlbumAlbum.createAlbum.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Obremex.Download.Gather;
using Obremex.CommonLib.Util;
using System.Web;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Obremex.Download.Album;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.Poco
{
    public class SpaceAlbumSite : Site
    {
        public SpaceAlbumSite()
        {
            // Cookies for the domain registered here are later sent by hand on album and
            // permission requests.
            CurrentTemplate = new SpaceAlbumTemplate();
            CookieDomains.Add(StringRes.域名_SpaceAlbum_com);
        }

        /// <summary>
        /// Returns an empty string when Init has not stored an id, so addresses built from it then
        /// carry no id.
        /// </summary>
        public string UserId
        {
            get
            {
                if (this.Attributes.Contains(StringRes.属性_UserId))
                {
                    return this.Attributes[StringRes.属性_UserId].ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        public override bool Init(string args)
        {
            // Attributes are cleared first, so a failed Init leaves no user id from an earlier
            // call.
            this.Attributes.Clear();
            string testString = string.Empty;
            string aibumId = String.Empty;

            // Input of digits only (正则_纯数字) is stored as the user id as is and accepted.
            Match m = Regex.Match(args, StringRes.正则_纯数字);
            if (m.Success)
            {
                this.SetAttributeStringValue(StringRes.属性_UserId, args);
                return true;
            }

            // Otherwise the input must start with the display address; the user-page regex then
            // supplies the id, and an empty match falls through to false.
            testString = StringRes.地址_展示_space_album;
            if (args.StartsWith(testString))
            {
                aibumId = RegexHelper.MatchOnce(args, StringRes.正则_SpaceAlbum用户页, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(aibumId))
                {
                    SetAttributeStringValue(StringRes.属性_UserId, aibumId);
                    return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Login(string loginUrl = "")
        {
            // No login is performed; this source always reports failure here.
            return false;
        }

        /// <summary>
        /// args is ignored; both addresses come from UserId, and MainPageUrl is later used as the
        /// referer on cookie-carrying requests. The site name joins the template name, the main
        /// version and the user id.
        /// </summary>
        public override List<string> getStartURL(string args)
        {
            List<string> list = new List<string>();
            string startUrl = string.Format(StringRes.地址_展示_相册列表, UserId);
            list.Add(startUrl);

            MainPageUrl = string.Format(StringRes.地址_展示_相册列表_HTML, UserId);

            Name = this.CurrentTemplate.Name + Version.MAIN_VERSION + UserId.ToString();
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool QueryAlbums()
        {
            // Without a start address there is nothing to scrape, and QueryAlbumsBySilent reads
            // the first one.
            if (this.StartUrls.Count == 0)
            {
                return false;
            }

            AlbumSelectForm albumSelect = new AlbumSelectForm(this);

            //先初始化一下
            QueryAlbumsBySilent();

            LastMessage = StringRes.提示_请求会话相册列表数据;
            if (albumSelect.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }
            LastMessage = StringRes.提示_生成相册;

            // albumIndex starts at 1 and advances for each selected preview, giving createAlbum
            // the position it shows in its progress text.
            int albumIndex = 1;
            Album tmpAlbum;
            foreach (PreviewAlbum pAlbum in this.SelectedAlbums)
            {
                tmpAlbum = SpaceAlbumAlbum.createAlbum(this, pAlbum, "", albumIndex++);
                if (tmpAlbum != null)
                {
                    Albums.Add(tmpAlbum);
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void QueryAlbumsBySilent()
        {
            // Previews are rebuilt from scratch on each call; getAlbums appends to the cleared
            // list.
            this.PreviewAlbums.Clear();

            string url = this.StartUrls[0];

            getAlbums(url);
        }

        /// <summary>
        /// Scrapes one album-list page into PreviewAlbums and then calls itself for the next page,
        /// so recursion depth equals the number of pages; an empty response ends the chain at that
        /// page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getAlbums(string url)
        {
            string data = webRequest.getStringData(url, cc, Encoding.GetEncoding("UTF-8"));

            //以防止打开出错情况
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // First pass maps album id to name, keeping the first name seen for each id.
            Hashtable htAlbumsName = new Hashtable();
            Match match = Regex.Match(data, StringRes.正则_SpaceAlbum相册名称列表, RegexOptions.IgnoreCase | RegexOptions.Singleline);

            while (match.Success)
            {
                string tmpPhoto = match.Value;
                match = match.NextMatch();
                if (String.IsNullOrEmpty(tmpPhoto))
                    continue;

                Match matchId = Regex.Match(tmpPhoto, StringRes.正则_SpaceAlbum相册ID);
                if (matchId.Success)
                {
                    Match matchName = Regex.Match(tmpPhoto, StringRes.正则_SpaceAlbum相册名称);
                    if (matchName.Success)
                    {
                        string tmpId = matchId.Value;
                        string tmpName = matchName.Value;

                        if (!htAlbumsName.Contains(tmpId))
                        {
                            htAlbumsName.Add(tmpId, tmpName);
                        }
                    }
                }
            }

            // Second pass reads each album block; an album is added only when its id, cover
            // address and photo count all match, and its name comes from the first pass or stays
            // empty.
            Match matches = Regex.Match(data, StringRes.正则_SpaceAlbum相册列表, RegexOptions.IgnoreCase | RegexOptions.Singleline);

            while (matches.Success)
            {
                string tmpPhoto = matches.Value;
                matches = matches.NextMatch();
                if (String.IsNullOrEmpty(tmpPhoto))
                    continue;

                Match matchId = Regex.Match(tmpPhoto, StringRes.正则_SpaceAlbum相册ID_2);
                if (matchId.Success)
                {
                    Match matchPreviewUrl = Regex.Match(tmpPhoto, StringRes.正则_SpaceAlbum相册封面图);
                    if (matchPreviewUrl.Success)
                    {
                        Match matchCount = Regex.Match(tmpPhoto, StringRes.正则_SpaceAlbum相册图片数量);
                        if (matchCount.Success)
                        {
                            string tmpId = matchId.Value;
                            string tmpStringUrl = matchPreviewUrl.Value;
                            string tmpCount = matchCount.Value;

                            string albumName = "";
                            string previewUrl = "";

                            if (htAlbumsName.Contains(tmpId))
                            {
                                albumName = htAlbumsName[tmpId].ToString();
                                // A name carrying one of the two markers selects a restriction
                                // constant; any other name leaves previewUrl empty and skips the
                                // permission check, so the album stays marked as having rights.
                                if (albumName.Contains(StringRes.标识_0说明))
                                {
                                    previewUrl = StringRes.限定_SpaceAlbum0封面;
                                }
                                else if (albumName.Contains(StringRes.标识_1说明))
                                {
                                    previewUrl = StringRes.限定_SpaceAlbum1封面;
                                }
                            }

                            // authNoRight starts true; the switch sets it false only for the
                            // orange constants, and a non-empty permission response without the
                            // no-permission text sets it back to true. For example, orange plus a
                            // response containing that text gives false, so AuthMode becomes QA.
                            bool authNoRight = true;
                            if (!String.IsNullOrEmpty(previewUrl))
                            {
                                string authUrl = string.Format(StringRes.地址_包含_授权信息_空间相册, tmpId, UserId);

                                switch (previewUrl)
                                {
                                    case StringRes.限定_红色警告:
                                        authNoRight = true;
                                        break;
                                    case StringRes.限定_橙色警告:
                                    case StringRes.限定_橙色警告2:
                                        authNoRight = false;
                                        break;
                                    default:
                                        break;
                                }

                                if (!String.IsNullOrEmpty(authUrl))
                                {
                                    webRequest.IsManualPostCookie = true;
                                    webRequest.Refer = MainPageUrl;
                                    webRequest.SetHeaderValue(StringRes.请求头_Cookie, getCookieString(StringRes.域名_SpaceAlbum_com));
                                    string returnData = webRequest.getStringData(authUrl, cc, StringRes.编码_GBK, 2);
                                    if (!String.IsNullOrEmpty(returnData))
                                    {
                                        if (!returnData.Contains(StringRes.限定_没有权限))
                                        {
                                            authNoRight = true;
                                        }
                                    }
                                }

                            }


                            PreviewAlbum tmpAlbum = new PreviewAlbum();
                            tmpAlbum.Name = albumName;
                            tmpAlbum.Id = tmpId.ToString();
                            // Index continues from the list's current size, so numbering runs on
                            // across pages: 12 albums from page one make the first album of page
                            // two number 13.
                            tmpAlbum.Index = this.PreviewAlbums.Count + 1;
                            tmpAlbum.ClassName = StringRes.网站名_空间相册;
                            tmpAlbum.Url = "";
                            tmpAlbum.PreviewUrl = tmpStringUrl;
                            // Int32.Parse throws if the matched count text is not a plain integer,
                            // and the exception propagates out of getAlbums.
                            tmpAlbum.PhotoCount = Int32.Parse(tmpCount);
                            tmpAlbum.HasRight = authNoRight;
                            tmpAlbum.GenerateLocalAlbumFolderPhotoCount(this, true);
                            if (authNoRight)
                            {
                                tmpAlbum.AuthMode = AuthMode.Public;
                            }
                            else
                            {
                                tmpAlbum.AuthMode = AuthMode.QA;
                            }
                            this.PreviewAlbums.Add(tmpAlbum);
                        }
                    }
                }
            }

            //查找下一页的地址
            Match matchNext = Regex.Match(data, StringRes.正则_SpaceAlbum相册下一页分析);
            if (matchNext.Success)
            {
                // The next-page match fills the address template, and the replacement constant is
                // removed before recursing.
                string nextUrl = string.Format(StringRes.地址_包含_相册ID_作者ID, matchNext.Value);

                nextUrl = nextUrl.Replace(StringRes.限定_SpaceAlbumN替换为, "");
                getAlbums(nextUrl);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AuthAlbum(PreviewAlbum previewAlbum, out string msg)
        {
            // The preview album is not used; authorising only reopens the main page and returns
            // that call's result and message.
            msg = "";

            return OpenMainPage(out msg);
        }

    }

}
