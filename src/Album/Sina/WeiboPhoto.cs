/*
 * Represents one Weibo photo. createPhoto builds an instance and fills it through the base
 * setPhotoInfo. Download saves the photo to its file path using the owning site's shared web
 * request, returning 2 if the file already exists, 1 after a successful download and 0 on failure,
 * with Status set to match.
 */
using System;
using Obremex.CommonLib.IO;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.Sina
{
    public class WeiboPhoto:Photo
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Photo createPhoto(Album album, string id, int index, string url, string name, string extName = "", string urlBak = "", DateTime? dt = null,string description="")
        {
            WeiboPhoto photo = new WeiboPhoto();
            photo.setPhotoInfo(album, id, index, url, name, extName, urlBak, dt,description);
            return photo;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Download()
        {
            if (System.IO.File.Exists(this.Filepath))
            {
                this.Status = Obremex.Download.Gather.DownloadStatus.Success;
                return 2;
            }

            string path = Path.getFolder(this.Filepath);

            Path.createFolder(path);

            // Parent.Parent is the site, so clearing the content type changes the request object
            // shared by every photo and page fetch.
            this.Parent.Parent.webRequest.ContentType = "";

            if (this.Parent.Parent.webRequest.Download2File(this.Url, this.Filepath, 2))
            {
                this.Status = Obremex.Download.Gather.DownloadStatus.Success;
                return 1;
            }             

            this.Status = Obremex.Download.Gather.DownloadStatus.Failed;
            return 0;
        }
    }
}
