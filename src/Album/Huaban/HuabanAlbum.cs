/*
 * Builds a download album for one Huaban board preview, copying its identity and access mode,
 * marking it as planned under the given site, then handing photo creation to HuabanPhoto.
 */
using Obremex.CommonLib.Util;
using SCM = System.Collections.Generic;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Huaban
{
    public class HuabanAlbum : Album
    {
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex)
        {
            Album newAlbum = new HuabanAlbum();
            newAlbum.Id = previewAlbum.Id;
            newAlbum.AuthMode = previewAlbum.AuthMode;
            
            newAlbum.Parent = site;
            newAlbum.Plan = DownloadPlan.Plan;
            newAlbum.Status = DownloadStatus.Plan;
            newAlbum.CopyFromPreviewAlbum(previewAlbum);
            newAlbum.GenerateName(previewAlbum.Name);

            // Photo creation is given the preview's Url and PhotoCount, along with albumIndex.
            HuabanPhoto.createPhotos(newAlbum, previewAlbum.Url, previewAlbum.PhotoCount, albumIndex);

            return newAlbum;
        }
    }
}
