using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Netease
{
    public class ppAlbum : Album
    {
        /// <summary>
        /// Fetches the album page and adds one photo per photo URL in each matching block. albumIndex
        /// is used only in the progress text.
        /// </summary>
        public static Album createAlbum(ppSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
        {
            //对采集到的相册进行进一步处理，生成所有的图片列表
            var album = new ppAlbum();
            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            var photoIndex = 1;
            //目标内容的第一步细化，获取子内容，而后分析子内容
            var str = site.piwr.getStringData(previewAlbum.Url, site.cc, System.Text.Encoding.GetEncoding("utf-8"));
            // Each match runs from the photo wall div to the next shop div. The pattern is
            // non-greedy, so separate walls give separate matches.
            var match = Regex.Match(str, @"<div id=""J-photos-wall"" class=""mod-content clear"">[\w\W]*?<div class=""mod-jump-shop"">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            while (match.Success)
            {
                var strSub = match.Value;
                match = match.NextMatch();
                if (string.IsNullOrEmpty(strSub)) continue;

                // Accepts either an escaped original-src=\" or a plain src=. The path must contain
                // /photo, and every such URL in a block is used.
                var regex_SRC = new Regex(@"(?<=(original-src=\\"")|(src=))[^/""]*/photo[^""]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                var match_SRC = regex_SRC.Match(strSub);
                var regex_TIME = new Regex(@"(?<=<span\sclass=""date-time"">)[^""\r\n\t<\s,_]*", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                var match_TIME = regex_TIME.Match(strSub);
                var time = match_TIME.Success ? match_TIME.Value : "";
                for (; match_SRC.Success; match_SRC = match_SRC.NextMatch())
                {
                    var default_url = match_SRC.Value;
                

                    if (!string.IsNullOrEmpty(default_url))
                    {
                        // Photo ids are the 1-based running index as text, one per photo URL.
                        album.AddPhoto(Photo.createPhoto(album, photoIndex.ToString(), photoIndex, default_url, time, "", "", null, ""));
                        album.Parent.LastMessage = string.Format("第{0}/{1}个相册: {2}[第{3}张]相片分析结果 {4}", albumIndex, album.Parent.SelectedAlbums.Count, album.Name, photoIndex, "");
                        photoIndex++;
                    }
                }
            }
            return album;
        }
    }
}
