/*
 * Builds a populated album from one preview entry by fetching the album page and scraping its
 * photos. createAlbum sets ownership and plan state, copies the preview's fields, names the album,
 * then downloads the page through the site's shared request object and cookies. Each titled photo
 * block becomes a Photo added through AddPhoto, which also queues it, so downloads can begin while
 * parsing continues.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Obremex.CommonLib.App;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.PCOnline
{
    public class dpAlbum : Album
    {
        public static Album createAlbum(dpSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
        {
            Album album = new dpAlbum();
            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            int index = 1;
            String listContent = site.piwr.getStringData(previewAlbum.Url, site.cc, Encoding.GetEncoding(TemplateConfig.getPageEncoding()));
            // Each match is one photo block between the opening and closing marker comments; the
            // lazy quantifier keeps adjacent blocks separate.
            Match albumMatch = Regex.Match(listContent, "<!-- 520图片 -->[.\\r\\n\\w\\W]+?<!-- 520图片\\[END\\] -->", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            while (albumMatch.Success)
            {
                string content = albumMatch.Value;
                albumMatch = albumMatch.NextMatch();
                if (string.IsNullOrEmpty(content)) continue;

                Match imgSrcMatch = Regex.Match(content, "(?<=src=\")http://imgshop\\.pcauto\\.com\\.cn/image/[^\"]+(?=\")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                String imgSrc = imgSrcMatch.Success ? imgSrcMatch.Value : "";

                Match imgTitleMatch = Regex.Match(content, "<div class=\"title\">[\\r\\n\\t]*<input type=\"hidden\" value=\"(.+)\" />", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // Blocks without a title are skipped and do not consume an index, so titled photos
                // are numbered 1, 2, 3 in page order; a block lacking an image source is still
                // added with an empty URL.
                if (imgTitleMatch.Success && !string.IsNullOrEmpty(imgTitleMatch.Value))
                {
                    String title = imgTitleMatch.Groups[1].Value.Replace("\r\n", "");

                    String title_format = index.ToString();
                    album.AddPhoto(Photo.createPhoto(album, title_format, index, imgSrc, title, "", "", null, ""));
                    // albumIndex is used only for this progress message.
                    album.Parent.LastMessage = string.Format("抓取结果, 第 {0}/{1} 相册, 【{2}】相册中第 {3} 个图片, 链接为{4}", albumIndex, album.Parent.SelectedAlbums.Count, album.Name, index, "");
                    index++;
                }
            }
            return album;
        }
    }
}
