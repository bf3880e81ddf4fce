/*
 * Defines the photo type for this site, which stores each image under the configured gather_path.
 * Download skips files already on disk and otherwise fetches the image through the owning site's
 * piwr downloader.
 */
using System;
using Obremex.CommonLib;
using Obremex.CommonLib.IO;
using Obremex.Download.Gather;
using Obremex.CommonLib.App;
using App = Obremex.CommonLib.App;

namespace Obremex.Download.Album.QQ
{
    public class QQWeiboPhoto : Photo
    {
        /// <summary>
        /// Builds the path gather_path\site\album\name\id.jpg, leaving out the site folder when the
        /// site has no name. The name is passed through Photo.CheckName with limit 80.
        /// </summary>
        public static Photo createPhoto(Album album, string id, string url, string name)
        {
            QQWeiboPhoto newPhoto = new QQWeiboPhoto();
            newPhoto.Id = id;
            newPhoto.Url = url;
            newPhoto.Name = Photo.CheckName(name, 80);
            newPhoto.Parent = album;
            string type = ".jpg";
            if (String.IsNullOrEmpty(album.Parent.Name))
                newPhoto.Filepath = String.Format(@"{0}\{1}\{2}\{3}{4}", App.Global.config.getValue("gather_path"), album.Name, newPhoto.Name, newPhoto.Id, type);
            else
                newPhoto.Filepath = String.Format(@"{0}\{1}\{2}\{3}\{4}{5}", App.Global.config.getValue("gather_path"), album.Parent.Name, album.Name, newPhoto.Name, newPhoto.Id, type);
            newPhoto.Plan = DownloadPlan.Plan;
            newPhoto.Status = DownloadStatus.Plan;
            return newPhoto;
        }
        /// <summary>
        /// Returns 2 when the file already exists, 1 on a successful download and 0 on failure, and
        /// sets Status to match. The target folder is created before downloading.
        /// </summary>
        public override int Download()
        {
            if (System.IO.File.Exists(Filepath))
            {
                this.Status = DownloadStatus.Success;
                return 2;
            }
            string folder = Path.getFolder(Filepath);
            Path.createFolder(folder);

            // Parent.Parent is the site, and this cast expects it to be a QQWeiboSite.
            QQWeiboSite currSite = Parent.Parent as QQWeiboSite;
            bool dreslut = currSite.piwr.Download2File(this.Url, Filepath, 2);

            if (dreslut)
            {
                this.Status = DownloadStatus.Success;
                return 1;
            }

            this.Status = DownloadStatus.Failed;
            return 0;
        }
    }
}
