/*
 * Drives downloads from Topit. Init classifies the input and stores Type plus an id in the shared
 * Attributes, which the AlbumId, UserId and Type properties read back. getStartURL builds the
 * start URL from those values. QueryAlbums fetches it, builds a single preview album from the page
 * title, and turns each selected preview into a TopitAlbum until the gather manager stops running.
 * TopitAlbum and TopitPhoto read Type again, so Init has to run before albums are created.
 */
using Obremex.CommonLib;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Obremex.Download.Album.Others
{
    public class TopitSite:Site
    {
        private System.Collections.Hashtable htPreviewAlbums;
        public TopitSite()
        {
            htPreviewAlbums = new System.Collections.Hashtable();
            CurrentTemplate = new TopitTemplate();
        }

        /// <summary>
        /// Each of these properties returns the stored attribute as text, or an empty string when
        /// Init has not set it.
        /// </summary>
        public String AlbumId
        {
            get
            {
                if (Attributes.Contains("AlbumId"))
                {
                    return Attributes["AlbumId"].ToString();
                }
                return "";
            }
        }
        public String UserId
        {
            get
            {
                if (Attributes.Contains("UserId"))
                {
                    return Attributes["UserId"].ToString();
                }
                return "";
            }
        }
        public String Type
        {
            get
            {
                if (Attributes.Contains("Type"))
                {
                    return Attributes["Type"].ToString();
                }
                return "";
            }
        }
        public override bool Init(String args)
        {
            if (System.String.IsNullOrEmpty(args))
            {
                return false;
            }
            Attributes.Clear();
            // Input that does not mention the site's host is accepted as plain text: Type becomes
            // Input and the text is kept under Content.
            if (!System.Text.RegularExpressions.Regex.Match(args, "topit\\.me").Success)
            {
                SetAttributeStringValue("Type","Input");
                SetAttributeStringValue("Content", args);
                return true;
            }
            // User pages give Type UserId and the digits right after the host, so a path starting
            // /12345 gives UserId 12345.
            if (args.StartsWith("http://hyzone.topit.me/"))
            {
                SetAttributeStringValue("Type", "UserId");
                String UserId = RegexHelper.MatchOnce(args, "hyzone\\.topit\\.me\\/(\\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if(!String.IsNullOrEmpty(UserId))
                {
                    SetAttributeStringValue("UserId", UserId);
                    return true;
                }
            }
            else if (args.StartsWith("http://topit.me/apps/plugin_report"))
            {
                SetAttributeStringValue("Type", "AlbumId");
                String AlbumId = RegexHelper.MatchOnce(args, "album_id\\=(\\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!String.IsNullOrEmpty(AlbumId))
                {
                    SetAttributeStringValue("AlbumId", AlbumId);
                    return true;
                }
            }
            // When a known prefix matched but no id followed, Type has already been stored, so a
            // false return can still leave Type set.
            return false;
        }
        public override List<String> getStartURL(String args)
        {
            List<String> lsUrl = new List<string>();
            // Only AlbumId and UserId produce a start URL; Type Input and any other Type return an
            // empty list.
            if (Type == "AlbumId")
            {
                String url = System.String.Format("http://topit.me/apps/plugin_report?mod=plugin&pluginid=local_album:Xpassport&forward_step=canvas_album_detail_member_space&album_id={0}&user_id=2222699&pub_id=0",AlbumId);
                lsUrl.Add(url);
            }
            else if (Type == "UserId")
            {
                String url = System.String.Format("http://caihong.rayli.com.cn/caihong/queryalbum?t=1388566993500&title=&userid={0}&pageindex=0&pagesize=1000", UserId);
                lsUrl.Add(url);
            }
            return lsUrl;
        }
        public override bool QueryAlbums()
        {
            if (StartUrls.Count == 0)
            {
                return false;
            }

            String strStartUrl = StartUrls[0];
            AlbumSelectForm frmSelect = new AlbumSelectForm(this);
            LastMessage = "正在获取专辑列表...";

            createPreviewAlbums();
            // Every preview is selected automatically, and the album index passed on counts from 1
            // in that order.
            SelectedAlbums.AddRange(PreviewAlbums);

            Int32 albumIndex = 1;
            foreach (PreviewAlbum previewAlbum in SelectedAlbums)
            {
                //如果停止下载，则跳出。
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                Album album = TopitAlbum.createAlbum(this, previewAlbum, albumIndex);
                if (album != null)
                {
                    Albums.Add(album);
                }
                albumIndex++;
            }
            return true;
        }
        /// <summary>
        /// 创建专辑列表
        /// </summary>
        private void createPreviewAlbums()
        {
            // The start page is fetched as UTF-8 with the site's cookies. A failed fetch returns
            // early and adds no preview album.
            String content = WebRequestHelper.getStringDataFromUrl(StartUrls[0], "", cc, System.Text.Encoding.GetEncoding("utf-8"),20000, true);
            if(String.IsNullOrEmpty(content))
            {
                return;
            }
            String strTitle = RegexHelper.MatchOnce(content, "\\<title\\>(.+?)\\<\\/title\\>",RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // A trailing site suffix is removed from the title, so "Name - TOPit时尚文化生活" becomes
            // "Name ", keeping the space before the dash.
            if (strTitle.Contains("- TOPit时尚文化生活"))
            {
                strTitle = RegexHelper.MatchOnce(strTitle, "(.+?)\\- TOPit时尚文化生活", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            // Without a title no preview album is created, and QueryAlbums then builds no albums.
            if(String.IsNullOrEmpty(strTitle))
            {
                return;
            }
            PreviewAlbum preAlbum = new PreviewAlbum();
            preAlbum.Index = 1;
            // The name is prefixed by Type, so Type UserId with title Foo gives "[UserId]Foo". The
            // Id is the matching stored id, which TopitPhoto later puts into its page URLs.
            preAlbum.Name = "[" + Type + "]" + strTitle;
            switch(Type)
            {
                case "AlbumId":
                    preAlbum.Id = AlbumId;
                    break;
                case "UserId":
                    preAlbum.Id = UserId;
                    break;
            }
            // Url stays empty because TopitPhoto builds page URLs from the album Id and Type, not
            // from this field.
            preAlbum.Url = "";
            preAlbum.ClassName = "";
            preAlbum.PreviewUrl = "";
            preAlbum.AuthMode = AuthMode.Public;
            preAlbum.HasRight = true;
            preAlbum.PhotoCount = -1;
            PreviewAlbums.Add(preAlbum);
        }
    }
   
}
