/*
 * Turns a preview album into a planned download album: it copies the preview's id, auth mode and
 * data, sets the site as parent, names it, then fills its photos right away by fetching the photo
 * list pages.
 */
using Obremex.CommonLib.Net;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Obremex.Framework;

namespace Obremex.Download.Album.Others
{
    public class DuiTangAlbum : Album
    {

        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex) {
            Album album = new DuiTangAlbum();
            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);
            DuiTangPhoto.createPhotos(album, previewAlbum.Url, previewAlbum.PhotoCount, albumIndex);

            return album;
        }
    }
}
