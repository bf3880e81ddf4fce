/*
 * Builds one planned album for a single search keyword by requesting result pages in sequence and
 * handing each page URL to GoogleSearchPhoto.createPhotos, which adds the photos.
 */
using System;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;
namespace Obremex.Download.Album.Searcher
{
    /// <summary>
    /// Google搜索专辑
    /// </summary>
	public class GoogleSearchAlbum : Album
	{
        public static Album createAlbum(Site site, string name, string urlFormat, int perpageCount, int albumIndex)
		{
            Album album = new GoogleSearchAlbum();
            album.Id = albumIndex.ToString();
            album.Index = albumIndex;
            album.Parent = site;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.GenerateName("搜索图片:" + name);
            int start = 0;
            // The site's photo_count attribute caps results per keyword; when it is unset, 1000 is
            // used.
            int? maxSearchPhotoCountPerKeyword = site.GetAttributeIntValue("photo_count");
			if (!maxSearchPhotoCountPerKeyword.HasValue)
			{
                maxSearchPhotoCountPerKeyword = 1000;
			}
            // Page count is the cap divided by page size plus one, e.g. 1000/100+1 = 11 pages,
            // with start 0, 100, ..., 1000.
            int num = maxSearchPhotoCountPerKeyword.Value / perpageCount + 1;
            for (long num2 = 0L; num2 < num; num2 += 1L)
            {
                // The 1-based page number fills {0} and the result offset fills {1} of urlFormat.
                string url = string.Format(urlFormat, num2 + 1L, start);
                GoogleSearchPhoto.createPhotos(album, url, albumIndex, start, maxSearchPhotoCountPerKeyword.Value);
                start += perpageCount;
            }
			return album;
		}
	}
}
