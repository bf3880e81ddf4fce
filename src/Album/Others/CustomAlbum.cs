/*
 * Builds a CustomAlbum from a preview entry. It copies the id and access mode, links the album to
 * its site, and marks it planned. It then copies the preview data and takes a name from it. Its
 * photos are filled from the preview URL through CustomSitePhoto.
 */
using Obremex.CommonLib;
using Obremex.Download.Gather;
using System;

namespace Obremex.Download.Album.Others
{
    //自定义解析规则专辑对象
    public class CustomAlbum : Album
    {
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, Int32 albumIndex)
        {
            Album tAlbum = new CustomAlbum();
            tAlbum.Id = previewAlbum.Id;
            tAlbum.AuthMode = previewAlbum.AuthMode;
            tAlbum.Parent = site;
            tAlbum.Plan = DownloadPlan.Plan;
            tAlbum.Status = DownloadStatus.Plan;
            tAlbum.CopyFromPreviewAlbum(previewAlbum);
            tAlbum.GenerateName(previewAlbum.Name);
            CustomSitePhoto.createPhotos(tAlbum, previewAlbum.Url);
            return tAlbum;
        }
    }
}
