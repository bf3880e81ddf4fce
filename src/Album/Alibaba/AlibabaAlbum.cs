/*
 * Turns a gathered preview into a planned album attached to the site, then fills it with photos
 * before returning it.
 */
using Obremex.Download.Gather;
using System.Runtime.CompilerServices;

namespace Obremex.Download.Album.Alibaba
{
    public class AlibabaAlbum : Album
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex)
        {
            Album album = new AlibabaAlbum();
            album.Id = previewAlbum.Id;
            album.AuthMode = previewAlbum.AuthMode;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);
        
            // Parent and the name must already be set here, because photo creation reads the
            // site's template domain and reports progress using the album name.
            AlibabaPhoto.createPhotos(album, previewAlbum.Url, previewAlbum.PhotoCount, albumIndex);

            return album;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlibabaAlbum()
        {
        }
    }
}
