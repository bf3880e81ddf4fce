/*
 * Builds one downloadable album from a preview by paging a JSON photo-list endpoint 40 photos at a
 * time, then opening each photo's page to look for an original-size image URL. The site supplies
 * the user id, cookie container and request object. Photos are added in order under a running
 * 1-based index, and the site's LastMessage reports progress.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

using Obremex.CommonLib.App;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.CommonLib;
using Obremex.CommonLib.UI;

namespace Obremex.Download.Album.RenRen
{
    public class SpaceAlbumAlbum:Album
    {
        public static Album createAlbum(SpaceAlbumSite site, PreviewAlbum previewAlbum,string url,int albumIndex)
        {
            int photoCountOfSpace = 40;
            // For example, 85 photos gives 85/40+1 = 3 pages, and 0 photos still gives one page.
            int pageCountOfSpace = previewAlbum.PhotoCount / photoCountOfSpace + 1;

            Album album = new SpaceAlbumAlbum();
            album.AuthMode = Obremex.Download.Gather.AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;
            album.Plan = Obremex.Download.Gather.DownloadPlan.Plan;
            album.Status = Obremex.Download.Gather.DownloadStatus.Plan;

            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            int photoIndex = 1;

            string pageURL = "";

            string albumAPIURL = "http://photo.renren.com/photo/{0}/album-{1}/bypage/ajax/v7?page={2}&pageSize={3}";
            
            //获取cookie
            string cookie = site.getCookieString("renren.com");

            List<string> photoURLList = new List<string>();
            for (int page = 1; page <= pageCountOfSpace; page++)
            {
                // The API's page parameter is 0-based, so loop page 1 requests page=0.
                pageURL = string.Format(albumAPIURL, site.UserId,album.Id, page-1, photoCountOfSpace);
                string json = site.webRequest.getStringData(pageURL, site.cc, Encoding.GetEncoding("utf-8"));
                // A response that is empty or does not start with '{' skips that page silently.
                if (!string.IsNullOrEmpty(json) && json.StartsWith("{"))
                {
                    JObject obj_root = JObject.Parse(json);
                    if (obj_root != null)
                    {
                        JArray photos_array = obj_root["photos"] as JArray;
                        if (photos_array != null)
                        {
                            for (int i = 0; i < photos_array.Count; i++)
                            {
                                JObject obj_photo = photos_array[i] as JObject;
                                // A malformed entry ends the scan of the current page instead of
                                // skipping only that photo.
                                if (obj_photo == null) break;
                                JValue value_photo_id = obj_photo["id"] as JValue;
                                if (value_photo_id == null) break;
                                string photo_id = value_photo_id.Value as string;

                                JValue value_photo_url = obj_photo["photoUrl"] as JValue;
                                if (value_photo_url == null) break;
                                string photo_url = value_photo_url.Value as string;

                                JValue value_content = obj_photo["content"] as JValue;
                                string photo_name = value_content?.Value as string;
                                string fullsize_url = "";

                                string photo_page_url = string.Format("http://photo.renren.com/photo/{0}/photo-{1}/view", site.UserId, photo_id);
                                // Each photo costs one more request, to its view page.
                                string photo_page_html = site.webRequest.getStringData(photo_page_url, site.cc, Encoding.GetEncoding("utf-8"));
                                if (!string.IsNullOrEmpty(photo_page_html))
                                {
                                    // Searches the page's "var sources={...}" block for an
                                    // "original" URL ending in jpg, jpeg, gif or png. Group 4 is
                                    // the URL inside the quotes.
                                    Match match_Blog = Regex.Match(photo_page_html, "var sources=\\{.+?\\}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                    if (match_Blog.Success)
                                    {
                                        Match match_src = Regex.Match(match_Blog.Value, "((\"original\")|('original')):\"((http://(.+?)(.jpg))|(http://(.+?)(.jpeg))|(http://(.+?)(.gif))|(http://(.+?)(.png)))\"", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                                        if (match_src.Success)
                                        {
                                            fullsize_url = match_src.Groups[4].Value;
                                        }
                                    }
                                }

                                // When no original is found, the list's photoUrl is used as the
                                // full-size URL.
                                if (string.IsNullOrEmpty(fullsize_url))
                                {
                                    fullsize_url = photo_url;
                                }

                                string photo_index = photoIndex.ToString();

                                // The running index serves both as the photo's name string and as
                                // its number.
                                album.AddPhoto(Photo.createPhoto(album, photo_index, photoIndex, fullsize_url, photo_url, "", photo_url, null,""));
                                // The progress text shows this album's place among the site's
                                // selected albums and the photo index against the preview's
                                // expected count.
                                site.LastMessage = string.Format("正在匹配相册'第{0}/{1}相册 {2}'中的图片  {3}/{4} ...", albumIndex, album.Parent.SelectedAlbums.Count, album.Name, photoIndex, previewAlbum.PhotoCount);
                                photoIndex++;
                            }
                        }
                    }
                }
            }

            return album;
        }
    }

    public class SpaceAlbumPhoto:Photo
    {
    }
}
