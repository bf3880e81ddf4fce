/*
 * Lists and downloads an album's photos: createPhotos fetches one detail page per photo index,
 * pulls the image address from the page script and adds a photo per match, and Download later
 * saves that address to the photo's file path.
 */
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using Obremex.Download.Gather;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Obremex.Download.Album.Alibaba
{
    public class AlibabaPhoto : Photo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void createPhotos(Album album, string url, int photoCount, int albumIndex)
        {
            // Indexes run from 1 to photoCount inclusive and serve as both the page number in the
            // detail URL and the photo id.
            for (int photoIndex = 1; photoIndex <= photoCount; photoIndex++)
            {
                // Checked before every page request, so clearing EnableRun stops listing mid-album
                // while photos already added stay in the album.
                if (!GatherManager.Instance.EnableRun)
                {
                    return;
                }

                string u = string.Format("http://{0}/detail/{1}/{2}.html", new Object[]
					{
						album.Parent.CurrentTemplate.Domain,
						album.Id,
						photoIndex
					});
                string pageContent = WebRequestHelper.getStringDataFromUrl(u, "", album.Parent.cc, Encoding.GetEncoding("gb2312"), 20000, true);
                // Group 1 is the image src; group 2 is the rest of the img tag up to '>', which
                // becomes the photo name through CheckName, after the page number.
                string pattern_1 = "\\$\\(\"\\.detail-proImg\"\\).html\\(\"<img\\s*src=\"\"([^\"]+)\"([^>]+)";

                Match m_1 = Regex.Match(pageContent, pattern_1, RegexOptions.Singleline);
                // A page with no matching image script is skipped without a photo, so the album
                // can end up with fewer photos than photoCount.
                if (m_1.Success)
                {

                    Photo photo = new AlibabaPhoto();
                    string photoId = photoIndex.ToString();
                    // For page 3 the photo id is "3" and its name is "3_" followed by the img tag
                    // remainder passed through CheckName.
                    photo.setPhotoInfo(album, photoId, photoIndex, m_1.Groups[1].Value, photoId + "_" + Photo.CheckName(m_1.Groups[2].Value, 80), "", "", null, "");
                    album.Parent.LastMessage = string.Format("加入下载列表 相册{0}/{1} {2} 图片：{3} / {4}", new Object[]
					    {
						    albumIndex,
						    album.Parent.SelectedAlbums.Count,
						    album.Name,
						    photoIndex,
							photoCount
					    });
                    album.AddPhoto(photo);
                }
   
            }       
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Download()
        {
            // Returns 2 when the file already exists, 1 after a successful download and 0 on
            // failure, setting Status to Success, Success or Failed to match.
            if (System.IO.File.Exists(Filepath))
            {
                Status = DownloadStatus.Success;
                return 2;
            }
            string path = Filepath.getFolder();
            path.createFolder();
            Parent.Parent.webRequest.IsAllowAutoRedirect = true;
            if (Parent.Parent.webRequest.Download2File(Url, Filepath, 2))
            {
                Status = DownloadStatus.Success;
                return 1;
            }
            Status = DownloadStatus.Failed;
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlibabaPhoto()
        {
        }
    }
}
