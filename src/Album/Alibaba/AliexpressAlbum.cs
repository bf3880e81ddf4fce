/*
 * Builds one downloadable album from a product page. createAlbum fetches the page and takes the
 * album name from the product-name heading. It then fills the album with photos from up to three
 * sources in order: the main image gallery script, the SKU option data and the product-description
 * block. The two extra sources and the progress message run only when the owning site is an
 * AliexpressSite. Each source numbers its photos from 1 on its own, so indices repeat across
 * sources and the label prefixes tell them apart. A page without the heading yields null, which
 * the caller drops.
 */
using System;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;

using Obremex.CommonLib;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Alibaba
{
    using Album = Obremex.Download.Album.Album;

    public class AliexpressAlbum : Obremex.Download.Album.Album
    {
        /// <summary>
        /// Returns null, not an empty album, when the heading is missing. albumIndex and albumCount
        /// feed only the progress text "[name] index/count", with the name cut to 25 characters by
        /// cutString.
        /// </summary>
        public static Album createAlbum(Site site, PreviewAlbum previewAlbum, int albumIndex, int albumCount)
        {
            string content = WebRequestHelper.getStringDataFromUrl(previewAlbum.Url, "", site.cc, Encoding.GetEncoding("utf-8"), 20000, true);
            string pureRegex = @"(?<=<h1 itemprop=""name"" class=""product-name"">).*?(?=</h1>)";
            Match m = Regex.Match(content, pureRegex);
            if (!m.Success)
            {
                return null;
            }

            AliexpressAlbum albuw = new AliexpressAlbum();
            albuw.CopyFromPreviewAlbum(previewAlbum);
            albuw.AuthMode = AuthMode.Public;
            albuw.Parent = site;
            albuw.Id = previewAlbum.Id;
            albuw.Plan = DownloadPlan.Plan;
            albuw.Status = DownloadStatus.Plan;
            albuw.GenerateName(m.Value);

            // Only a preview whose Id is exactly the string "3" also gets every 350x350 image URL
            // on the page through createMainPagePhoto, added before the gallery photos.
            if (previewAlbum.Id == "3")
            {
                albuw.AddPhotos(AliexpressPhoto.createMainPagePhoto(albuw, content));
            }

            //正式开始
            albuw.createMainPhoto(albuw, content);

            // A site of another type stops here with only the main photos and leaves LastMessage
            // unchanged.
            AliexpressSite pspt = site as AliexpressSite;
            if (pspt == null)
            {
                return albuw;
            }

            albuw.createSkuPhoto(albuw, content);

            // Singleline lets the lazy match span lines. It ends at the first closing div, so only
            // description text before any nested div is scanned.
            Match mcon = Regex.Match(content, @"(?<=<div id=""product-description"">).*?(?=</div>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (mcon.Success)
            {
                albuw.createDescriptionPhoto4Aliexpress(albuw, mcon.Value);
            }

            site.LastMessage = string.Format("[{0}] {1}/{2}", StringHelper.cutString(albuw.Name, 25, true), albumIndex, albumCount);

            return albuw;
        }

        /// <summary>
        /// Cuts out the script text from "imageGallery" up to "runParams", falling back to
        /// "imagePathList" up to "window.runParams". With neither present the album gets no main
        /// photos. Photos are added to this instance, each labelled with the fixed prefix plus its
        /// 1-based position.
        /// </summary>
        public void createMainPhoto(Album album, string content)
        {
            string scontent = RegexHelper.MatchOnce(content, @"imageGallery.*?(?=runParams)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (string.IsNullOrEmpty(scontent))
            {
                scontent = RegexHelper.MatchOnce(content, "imagePathList.*?(?=window.runParams)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            if (string.IsNullOrEmpty(scontent))
            {
                return;
            }

            // Takes single-quoted values that follow a colon, end in _350x350.jpg and are followed
            // by "',". In src:'a_350x350.jpg', the captured URL is a_350x350.jpg.
            string mreg = @"(?<=:').+?_350x350.jpg(?=',)";

            Match m = Regex.Match(scontent, mreg);

            for (int i = 1; m.Success; m = m.NextMatch(), i++)
            {
                string index = i.ToString();

                this.AddPhoto(Photo.createPhoto(album
                    , index
                    , i
                    , m.Value
                    , "主图" + index
                    , ""
                    , ""
                    , null
                    , ""
                    ));
            }
        }

        /// <summary>
        /// Cuts the script from "var skuProducts=" to "var skuProductJson" and splits it into
        /// brace-delimited pieces, each ending at its first closing brace.
        /// </summary>
        public void createSkuPhoto(Album album, string content)
        {
            string cont = RegexHelper.MatchOnce(content, @"var skuProducts=.*?(?=var\sskuProductJson)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (string.IsNullOrEmpty(cont))
            {
                return;
            }

            MatchCollection mc = RegexHelper.Match(cont, "{.*?}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            int i = 1;
            foreach (Match m in mc)
            {
                string subBody = m.Value;
                // In each piece, the skuPropIds string is appended after the fixed item path to
                // form the photo URL. The text after "isImgSku":"true" up to the next brace
                // becomes the name.
                string urlStr = RegexHelper.MatchOnce(subBody, @"(?<=""skuPropIds"":"").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                string url = "http://www.aliexpress.com/item//" + urlStr;
                string name = RegexHelper.MatchOnce(subBody, @"(?<=""skuVal"":{""isImgSku"":""true"")[^{]+?(?=})", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                // Pieces without an image-SKU name are skipped and do not advance i, so the added
                // photos stay numbered 1, 2, 3 with no gaps.
                if (!string.IsNullOrEmpty(name))
                {
                    string index = i.ToString();
                    this.AddPhoto(Photo.createPhoto(album
                        , index
                        , i
                        , url
                        , name
                        , ""
                        , ""
                        , null
                        , ""
                        ));
                    i++;
                }

            }
        }

        /// <summary>
        /// Collects img src values from the description HTML and keeps only absolute values
        /// starting with "http". A Hashtable drops repeats, so srcs "a", "a", "/b" give one photo,
        /// with the description prefix and index 1. Photos go to the album argument rather than to
        /// this instance.
        /// </summary>
        private void createDescriptionPhoto4Aliexpress(Album album, string html)
        {
            //<img src="http://img02.taobaocdn.com/imgextra/i2/T1j_ExXjBaXXbk9zHX_026.jpg" />
            MatchCollection mcUrl = RegexHelper.Match(html, @"(?<=<img\ssrc="").+?(?="")", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Hashtable htable = new Hashtable();
            int i = 1;
            foreach (Match m in mcUrl)
            {
                string imgUrl = m.Value;
                if (imgUrl.StartsWith("http") && !htable.Contains(imgUrl))
                {
                    htable.Add(imgUrl, "");
                    string index = i.ToString();
                    album.AddPhoto(Photo.createPhoto(album
                        , index
                        , i
                        , imgUrl
                        , "描述图" + index
                        , ""
                        , ""
                        , null
                        , ""
                        ));
                    i++;
                }

            }

        }
    }
}
