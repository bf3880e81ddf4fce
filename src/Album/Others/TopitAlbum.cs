/*
 * Builds a TopitAlbum from a preview entry. It copies the id, access mode and preview data, marks
 * the album planned and names it. Photos are then filled through TopitPhoto.createPhotos with the
 * preview URL, photo count and album index.
 */
using Obremex.CommonLib;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using System;

namespace Obremex.Download.Album.Others
{
    public class TopitAlbum:Album
    {
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, Int32 albumIndex)
        {
            Album tAlbum = new TopitAlbum();
            tAlbum.Id = previewAlbum.Id;
            tAlbum.AuthMode = previewAlbum.AuthMode;
            tAlbum.Parent = site;
            tAlbum.Plan = DownloadPlan.Plan;
            tAlbum.Status = DownloadStatus.Plan;
            tAlbum.CopyFromPreviewAlbum(previewAlbum);
            tAlbum.GenerateName(previewAlbum.Name);
            TopitPhoto.createPhotos(tAlbum,previewAlbum.Url, previewAlbum.PhotoCount, albumIndex);
            return tAlbum;
        }
    }
}
