/*
 * Resolves a Huaban board from user input, fetches the board page and turns its pin data into
 * download albums. Init stores the board number in the attributes, BoardId reads it back and
 * getStartURL builds the board address from it. QueryAlbums then scrapes the first start URL for a
 * preview album, selects every preview without showing a dialog and builds an Album for each.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections;
using Obremex.Download.Gather;
using Obremex.CommonLib.Util;

namespace Obremex.Download.Album.Huaban
{
    /// <summary>
    /// Template metadata for the Huaban site: display text, input prompts and a flag allowing
    /// several tasks at once.
    /// </summary>
    public class HuabanTemplate : Template
    {
        public HuabanTemplate()
            : base()
        {
            this.Name = "花瓣网站";
            this.Number = "U039";
            this.Domain = "huaban.com";
            this.Remark = "按照专辑下载";
            this.UserInputText = "请输入花瓣网的专辑地址";
            this.UserInputTip = "请输入花瓣网专辑地址,如:http://huaban.com/boards/6135851/";
            this.HelpUrl = "http://bbs.forum.example/read-htm-tid-164287.html";
            this.EnabelMultiTask = true;
        }
    }
    public class HuabanSite : Site
    {
        private Hashtable htPreviewAlbums;
        public HuabanSite()
            : base()
        {
            htPreviewAlbums = new Hashtable();
            CurrentTemplate = new HuabanTemplate();
        }
        /// <summary>
        /// Empty string until Init stores a value, in which case getStartURL builds a board address
        /// with an empty segment.
        /// </summary>
        public string BoardId
        {
            get
            {
                if (Attributes.Contains("BoardId")) 
                {
                    return Attributes["BoardId"].ToString();
                }
                else { return ""; }
            }
        }
        public override bool Init(string args)
        {
            if (string.IsNullOrEmpty(args))
            {
                return false;
            } 
            
            this.Attributes.Clear();
            if (Regex.Match(args, @"^([\d]+)$").Success)
            {
                SetAttributeStringValue("BoardId", args);
                return true;
            }
            if (args.StartsWith("http://"))
            {
                string userId = RegexHelper.MatchOnce(args, @"huaban.com/boards/([\d]+)/", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!string.IsNullOrEmpty(userId))
                {
                    SetAttributeStringValue("BoardId", userId);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Ignores args and always returns one address built from BoardId.
        /// </summary>
        public override List<string> getStartURL(string args)
        {
            List<string> list = new List<string>();
            string url = string.Format("http://huaban.com/boards/{0}/", BoardId);
            list.Add(url);

            return list;
        }
        /// <summary>
        /// Returns false when there is no start URL. Every preview album found is selected, and
        /// album creation stops early once GatherManager no longer allows running.
        /// </summary>
        public override bool QueryAlbums()
        {
            if (this.StartUrls.Count == 0)
            {
                return false;
            }

            AlbumSelectForm frm = new AlbumSelectForm(this);
            LastMessage = "正在查询“已加载”的专辑";
            
            createPreviewAlbums();

            //如果不打开手动选择界面，则认为全部下载
            SelectedAlbums.AddRange(PreviewAlbums);

            LastMessage = "开始生成任务";
            
            LastMessage = "正在生成图片下载任务";
            // Incremented for every selected album, even when createAlbum returns null, so indexes
            // follow the selection order.
            int albumIndex = 1;
            foreach (PreviewAlbum p in SelectedAlbums)
            {
                 if(!GatherManager.Instance.EnableRun){
                      break;
                 }
                    Album album = HuabanAlbum.createAlbum(this,p, albumIndex);
                    if (album != null)
                    {
                        this.Albums.Add(album);
                    }
                    albumIndex++;
            }
            return true;
        }
        /// <summary>
        /// Milliseconds from the Unix epoch to the given time after conversion to UTC; a time one
        /// second after the epoch yields 1000.
        /// </summary>
        public long MilliTimeStamp(DateTime TheDate)
        {
            DateTime d1 = new DateTime(1970, 1, 1);
            DateTime d2 = TheDate.ToUniversalTime();
            TimeSpan ts = new TimeSpan(d2.Ticks - d1.Ticks);
            return (long)ts.TotalMilliseconds;
        }
        /// <summary>
        /// Downloads the first start URL and adds at most one preview album, built from the first
        /// board_id and pin_count values in the page.
        /// </summary>
        private void createPreviewAlbums()
        {
            string html = webRequest.getStringData(this.StartUrls[0], cc, null, 2);
            if (string.IsNullOrEmpty(html))
            {
                return;
            }

            // Only a presence check: the page must contain the app.page["pins"] assignment or
            // start with app.page[pins], otherwise nothing is added; after it the whole page is
            // scanned.
            string url = RegexHelper.MatchOnce(html, @"app.page\[""pins""\] =[\w\W]+?;", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (string.IsNullOrEmpty(url) && !html.StartsWith("app.page[pins]"))
            {
                return;
            }
            url = html;
 
            // The loop body runs once, with p equal to 0.
            for (int p = 0; p <= 0; p++)
            {
                    Match m1 = Regex.Match(url, @"""board_id"":([\w\W]+?),");
                    if (m1.Success)                    {
                        Match m2 = Regex.Match(url, @"""pin_count"":(\d+)");                        
                        if (m2.Success)
                        {
                                // Requires a board_id made only of word characters followed
                                // directly by a comma; with "board_id":42, both m1 and m4 capture
                                // 42, which become the name suffix and the Id.
                                Match m4 = Regex.Match(url, @"""board_id"":(\w+)\,");
                                if (m4.Success)
                                {
                                    string siteAlbumCount = m2.Groups[1].Value;

                                    string siteAlbumName = m1.Groups[1].Value;
                                    string siteAlbumDesc = "";
                                    string siteAlbumId = m4.Groups[1].Value;

                                    PreviewAlbum previewAlbum = new PreviewAlbum();
                                    previewAlbum.Name = "花瓣网" + " " + siteAlbumName;
                                    previewAlbum.Id = siteAlbumId;
                                    previewAlbum.Index = this.PreviewAlbums.Count + 1;
                                    previewAlbum.Url = "";
                                    previewAlbum.ClassName = siteAlbumDesc;
                                    previewAlbum.PreviewUrl = "";
                                    previewAlbum.AuthMode=AuthMode.Public;
                                    previewAlbum.HasRight = true;
                                    // The capture holds digits only, so parsing throws only when
                                    // the number exceeds the int range.
                                    previewAlbum.PhotoCount = int.Parse(siteAlbumCount);
                                    this.PreviewAlbums.Add(previewAlbum);
                                }
                        }
                    }
            }
        }
    }
}
