/*
 * Builds a downloadable album from one preview album. It pages through the album's listing, pulls
 * four values out of each photo link with regular expressions, and turns each usable link into a
 * photo. The site calls createAlbum once for each selected album, and every page request goes
 * through the site's cookie container. Progress is reported through the site's LastMessage. The
 * gather manager's EnableRun flag is checked before each page and each photo, so a stop takes
 * effect mid-album.
 */
using System.Text.RegularExpressions;
using Obremex.CommonLib.Net;
using Obremex.Download.Gather;
using Obremex.CommonLib.App;

namespace Obremex.Download.Album.Yupoo {
    /// <summary>
    /// 又拍社区
    /// </summary>
    public class YupooCommunityAlbum : Album {
        /// <summary>
        /// 获取图片总数
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static int getPhotoCount(string content) {
            // The count is looked for in up to 50 characters between the two literal markers; for
            // 共<b>35e</b>张图 this captures <b>35e</b>.
            string regexStr = @"(?<=共).{0,50}(?=张图)";
            Match match = Regex.Match(content, regexStr, RegexOptions.Singleline);
            if (!match.Success) {
                return 0;
            }

            // The digits must sit between a closing angle bracket and the letter e, so the example
            // above yields 35; if either match fails the result is 0.
            string regexStr2 = @"(?<=>)\d+(?=e)";
            Match match2 = Regex.Match(match.Value, regexStr2, RegexOptions.Singleline);
            if (!match2.Success) {
                return 0;
            }

            int count = 0;
            // Text that fails to parse or overflows int leaves count at 0.
            int.TryParse(match2.Value, out count);
            return count;
        }

        public static Album createAlbum(YupooCommunitySite site, PreviewAlbum previewAlbum, string url, int albumIndex) {
            
            // The page count assumes 20 photos per page and always adds one. So 39 photos fetch
            // pages 1 and 2, 40 photos fetch pages 1 to 3, and 0 photos still fetch page 1.
            int itemPerPage = 20;
            int pageCount = previewAlbum.PhotoCount / itemPerPage + 1;

            Album album = new YupooCommunityAlbum();
            album.AuthMode = AuthMode.Public;
            album.Parent = site;
            album.Id = previewAlbum.Id;
            album.Plan = DownloadPlan.Plan;
            album.Status = DownloadStatus.Plan;
            album.CopyFromPreviewAlbum(previewAlbum);
            album.GenerateName(previewAlbum.Name);

            // Numbering is 1-based and only advances when a photo is added, so skipped links leave
            // no gaps.
            int photoIndex = 1;
            for (int pageIndex = 1; pageIndex <= pageCount; pageIndex++) {
                if (!GatherManager.Instance.EnableRun) {
                    break;
                }

                string htmlLink = string.Format("{0}?&page={1}", url, pageIndex);
                string content = WebRequestHelper.getStringDataFromUrl(htmlLink, "", album.Parent.cc);
                string regex = @"(?<=\<a class=""album"" href="").+?(?=""></a>)";
                // The match is advanced before the body runs, so the loop needs no increment
                // clause; the break below only leaves this inner loop, and the outer loop stops at
                // its own check.
                for (Match match = Regex.Match(content, regex, RegexOptions.Singleline); match.Success; ) {
                    if (!GatherManager.Instance.EnableRun) {
                        break;
                    }

                    string goodValue = match.Value;
                    match = match.NextMatch();

                    // match2 is the data-path value cut before its _m suffix and becomes
                    // createPhoto's second argument. match2_1 is the data-src value. match3 and
                    // match4 each take up to 50 characters of a srcset that follows an original
                    // marker, and match3 requires it to come from a source media attribute.
                    Match match2 = Regex.Match(goodValue, @"(?<= data-path="").+?(?=_m\w+?"")", RegexOptions.Singleline);
                    Match match2_1 = Regex.Match(goodValue, @"(?<=data-src="").+?(?="" data-path="")", RegexOptions.Singleline);
                    Match match3 = Regex.Match(goodValue, @"(?<=<source media="".*?original.*?"" srcset="").{0,50}(?="")", RegexOptions.Singleline);
                    Match match4 = Regex.Match(goodValue, @"(?<=original.*"" srcset="").{0,50}(?="")", RegexOptions.Singleline);

                    string referUrl = "";
                    // A link lacking any of the four values is skipped without using up a photo
                    // number.
                    if (match2.Success && match2_1.Success && match3.Success && match4.Success) {
                        // The configured mode decides how the download address is formed; any
                        // value other than the two named ones joins match3 and match4, the same as
                        // the second mode.
                        string mod = Global.config.getValue("原图地址获取模式");
                        if (mod == "从原图地址切换获取,不够稳定") {
                            site.LastMessage = $"正在查询第{albumIndex}个相册:{site.SelectedAlbums.Count} 相册名:{album.Name} 第{photoIndex}个,共：{previewAlbum.PhotoCount}个";
                            // This mode costs one extra request per photo. It loads the page at
                            // match3 joined to the data-src value and takes the first https
                            // address after the image-viewer image class; if nothing matches,
                            // referUrl stays empty and the photo is not added.
                            var picPageStr = string.Format("{0}{1}", match3.Value, match2_1.Value);
                            var result = WebRequestHelper.getStringDataFromUrl(picPageStr, "", site.cc);
                            var picRegStr = @"(?<=class=""image-viewer__img"".*)https:.{0,50}(?="".*?</div>)";
                            var regResult = Regex.Match(result, picRegStr, RegexOptions.Singleline);
                            if (regResult.Success) {
                                referUrl = regResult.Value;
                            }
                        }
                        else if (mod == "底图地址切换获取,不稳定"){
                            site.LastMessage = $"正在查询第{albumIndex}个相册(共：{album.Parent.SelectedAlbums.Count}) 相册名:{album.Name} 第{photoIndex}个,共：{previewAlbum.PhotoCount}个";
                            referUrl = string.Format("{0}{1}", match3.Value, match4.Value);
                        }
                        else {
                            site.LastMessage = $"正在查询第{albumIndex}个相册(共：{album.Parent.SelectedAlbums.Count}) 相册名:{album.Name} 第{photoIndex}个,共：{previewAlbum.PhotoCount}个";
                            referUrl = string.Format("{0}{1}", match3.Value, match4.Value);
                        }

                        if (!string.IsNullOrEmpty(referUrl)) {
                            // The photo name is just its running number as text.
                            string photoName = photoIndex.ToString();
                            album.AddPhoto(Photo.createPhoto(album, match2.Value, photoIndex, referUrl, photoName, "", "", null, ""));
                            photoIndex += 1;
                        }
                    }
                }
            }
            // The album is returned even when stopped early, holding only the photos gathered so
            // far.
            return album;
        }
    }
}
