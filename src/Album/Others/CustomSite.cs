using Obremex.CommonLib;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace Obremex.Download.Album.Others
{
    //自定义解析模版
    public class CustomSite : Site
    {
        private CSharpAssembly ev;
        /// <summary>
        /// A null template falls back to a default CustomTemplate, so CurrentTemplate is set after
        /// construction either way.
        /// </summary>
        public CustomSite(CustomTemplate template = null)
        {
            if (template == null)
            {
                CurrentTemplate = new CustomTemplate();
            }
            else
            {
                CurrentTemplate = template;
            }
        }
        /// <summary>
        /// Holds the compiled script; Init loads from disk only while this is still null, so
        /// assigning it beforehand skips that step.
        /// </summary>
        public CSharpAssembly assembly
        {
            get
            {
                return ev;
            }
            set
            {
                ev = value;
            }
        }
        public override bool Init(String args)
        {
            if (String.IsNullOrEmpty(args))
            {
                return false;
            }
            if (assembly == null)
            {
                // The script path is keyed by the template's Number; with Number "1.01" it is
                // <startup folder>/module/1.01/run.cs. If the file is missing, assembly stays null
                // and Init carries on.
                String filepath = String.Format("{0}/module/{1}/run.cs", Application.StartupPath, CurrentTemplate.Number);
                if (File.Exists(filepath))
                {
                    assembly = CSharpAssembly.LoadCode(filepath);
                }
            }
            // Attributes are cleared on every non-empty call, even when the input is then
            // rejected.
            Attributes.Clear();
            if (args.StartsWith("http://")) return true;
            return false;
        }
        public override List<String> getStartURL(String args)
        {
            List<String> lsUrl = new List<string>();
            lsUrl.Add(args);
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
            // Every preview album is selected without asking the user. If the page fetch fails,
            // createPreviewAlbums adds nothing, so no album is built and the method still returns
            // true.
            SelectedAlbums.AddRange(PreviewAlbums);
            LastMessage = "正在获取照片列表...";
            Int32 albumIndex = 1;
            foreach (PreviewAlbum previewAlbum in SelectedAlbums)
            {
                //如果停止下载，则跳出。
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                Album album = CustomAlbum.createAlbum(this, previewAlbum, albumIndex);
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
            // The charset comes from the DefaultCharset config entry and falls back to utf-8 when
            // that entry is empty.
            String charset = Obremex.CommonLib.App.Global.config.getValue("DefaultCharset");
            if(String.IsNullOrEmpty(charset))
            {
                charset = "utf-8";
            }
            String content = webRequest.getStringData(StartUrls[0], cc, charset,2);
            if(String.IsNullOrEmpty(content))
            {
                return;
            }
            // The text between the title tags is matched case-insensitively and may span lines.
            // With template name X and title Y, the album is named "X:Y".
            String strTitle = RegexHelper.MatchOnce(content, "\\<title\\>(.+?)\\<\\/title\\>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            PreviewAlbum preAlbum = new PreviewAlbum();
            preAlbum.Name = CurrentTemplate.Name + ":" + strTitle;
            preAlbum.Id = "";
            preAlbum.Index = 1;
            preAlbum.Url = StartUrls[0];
            preAlbum.ClassName = "";
            preAlbum.PreviewUrl = "";
            preAlbum.AuthMode = AuthMode.Public;
            preAlbum.HasRight = true;
            preAlbum.PhotoCount = 0;
            preAlbum.Description = "";
            PreviewAlbums.Add(preAlbum);
        }
    }
}
