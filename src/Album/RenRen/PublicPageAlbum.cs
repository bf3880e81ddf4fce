/*
 * Builds a downloadable album from a previewed one by paging the album's photo list through an
 * ajax endpoint and reading each entry's id, large and page fields. For each photo it also visits
 * the photo's own page to find its large image address. The album copies its id and details from
 * the preview and is parented to the site, whose user id, request helper and cookie container
 * drive both requests. Photos are numbered from 1 in the order found, and the site's progress
 * message is updated after each photo is added.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Obremex.Download.Gather;

namespace Obremex.Download.Album.RenRen
{
	public class PublicPageAlbum: Album
	{
		public static Album createAlbum(PublicPageSite site, PreviewAlbum previewAlbum, string url, int albumIndex)
		{
			// Pages hold 40 entries, and the page count is the photo count divided by 40 plus one.
			// For example, 85 photos give 2 + 1 = 3 requests, and 80 photos also give 3 because
			// one page is always added.
			int count = 40;
			int pageCount = (previewAlbum.PhotoCount / count) + 1;

			Album album = new PublicPageAlbum();
			album.AuthMode = AuthMode.Public;
			album.Parent = site;
			// 设置相册ID
			album.Id = previewAlbum.Id;
			// 计划采集
			album.Plan = DownloadPlan.Plan;

			// 采集计划
			album.Status = DownloadStatus.Plan;

			album.CopyFromPreviewAlbum(previewAlbum);
			album.GenerateName(previewAlbum.Name);

			int index = 1;
			string cookies = site.getCookieString("renren.com");

			//解析图片列表
			for (int i = 1; i <= pageCount; i++)
			{
				string u =	@"http://photo.renren.com/ajaxapi/getalbumpage?ownerId={0}&albumId={1}&start={2}&offset={3}&toId=0&queryCover=True";
				// start takes the zero-based loop page (0, 1, 2 …) and offset takes the page size
				// of 40; the user id comes from the site and the album id from the preview.
				u = string.Format(u, site.UserId, album.Id, i - 1, count);
				string data = site.webRequest.getStringData(u, site.cc, Encoding.GetEncoding("UTF-8"));

				// Only responses wrapped in the expected script prefix are parsed; any other
				// response skips that page without notice.
				if (!string.IsNullOrEmpty(data) && data.StartsWith("String.prototype.json=function(){return("))
				{
					// The JSON sits between the 40-character prefix and the last ')'.
					JObject jo = JObject.Parse(data.Substring(40, data.LastIndexOf(')') - 40));
					if (jo != null)
					{
						JObject json = jo;
						if (json != null)
						{
							JArray photoList = json["json"] as JArray;
							if (photoList != null)
							{
								for (int index2 = 0; index2 < photoList.Count; index2++)
								{
									JObject photonJo = photoList[index2] as JObject;
									if (photonJo != null)
									{
										JValue photoId2 = photonJo["id"] as JValue;
										if (photoId2 != null)
										{
											string photoId = photoId2.Value as string;

											JValue largeUrl2 = photonJo["large"] as JValue;
											if (largeUrl2 != null)
											{
												string fileName = largeUrl2.Value as string;

												JValue pid2 = photonJo["page"] as JValue;
												string picUrl = pid2.Value as string;

												string title = "";

												//从图片页面获取图片地址
												string photoPageUrl = string.Format(@"http://photo.renren.com/photo/{0}/photo-{1}", site.UserId, photoId);
												string photoPage = site.webRequest.getStringData(photoPageUrl, site.cc, Encoding.GetEncoding("UTF-8"));
												if (!string.IsNullOrEmpty(photoPage))
												{
													// The first "large" field on the photo page is
													// matched, and the http address inside it becomes
													// the title; if the page is empty or has no match,
													// the entry's page value is used instead.
													Match m1 = Regex.Match(photoPage, @"""large"":""(?<url>.+?)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
													if (m1.Success)
													{
														Match m2 = Regex.Match(m1.Value, @"http://[^""]+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
														if (m2.Success)
														{
															title = m2.Value;
														}
													}
												}

												if (string.IsNullOrEmpty(title))
												{
													title = picUrl;
												}

												// index carries on across pages and advances only
												// when an entry has both an id and a large value, so
												// skipped entries leave no gaps in the numbering.
												string photoIndex = index.ToString();

												album.AddPhoto(Photo.createPhoto(album, photoIndex, index, title, fileName, "", picUrl, null, ""));

												album.Parent.LastMessage = string.Format("正在采集第 {0}/{1} 个相册 {2} 中的图片列表，第{3}张/共{4}张...", albumIndex, site.SelectedAlbums.Count, album.Name, index, previewAlbum.PhotoCount);

												index++;
											}

										}
									}
								}
							}
						}
					}
				}
			}

			return album;
		}
	}
}
