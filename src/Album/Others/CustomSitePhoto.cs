/*
 * Builds an album's photos by fetching a page and passing its text to script methods in the custom
 * site's assembly. createPhotos reads the page using the template's charset and asks getPhotoList
 * for thumbnail, preview and full-size URL rows. It then asks getNextUrl for the following page,
 * resolves a relative link with getAbsPath, and recurses until no next URL comes back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Newtonsoft.Json;
using Obremex.CommonLib.Net;

namespace Obremex.Download.Album.Others
{
    public class CustomSitePhoto : Photo
    {
        private static string getAbsPath(string absPath, string relPath)
        {
            if (relPath.StartsWith("http://"))
                return relPath;
            string result = "";
            int pos = absPath.LastIndexOf("/");
            absPath = absPath.Substring(0, pos);
            while (relPath.StartsWith("../"))
            {
                relPath = relPath.Substring(3);
                pos = absPath.LastIndexOf("/");
                absPath = absPath.Substring(0, pos);
                result = absPath + "/" + relPath;
            }
            if (!String.IsNullOrEmpty(result))
                return result;
            // A root-relative link is joined to the domain that Uri.getDomain returns for the
            // trimmed base, always with the http scheme.
            if (relPath.StartsWith("/"))
            {
                relPath = relPath.Substring(1);
                if (!absPath.EndsWith("/"))
                    absPath += "/";
                result = String.Format("http://{0}/{1}", Obremex.CommonLib.Net.Uri.getDomain(absPath), relPath);
                return result;
            }
            if (relPath.StartsWith("./"))
            {
                relPath = relPath.Substring(2);
            }
            result = absPath + "/" + relPath;
            return result;
        }
        /// <summary>
        /// Returns without adding anything when the template is not a CustomTemplate or the parent
        /// is not a CustomSite with a loaded assembly. An empty page also ends the chain of pages.
        /// </summary>
        public static void createPhotos(Album album, string url)
        {
            CustomTemplate template = album.Parent.CurrentTemplate as CustomTemplate;
            if (template == null)
                return;
            CustomSite customSite = album.Parent as CustomSite;
            if (customSite == null)
                return;
            if (customSite.assembly == null)
                return;
            string charset = album.Parent.CurrentTemplate.CharSet;
            if (String.IsNullOrEmpty(charset))
                charset = "GBK";
            string content = album.Parent.webRequest.getStringData(url, album.Parent.cc, charset, 2);
            if (String.IsNullOrEmpty(content))
                return;
            string moduleName = template.ClassName;
            if (customSite.assembly != null)
            {
                // The script receives the page text and the current photo count. Each returned row
                // needs at least three entries, and shorter rows are skipped. The index i starts
                // again at 1 on every page.
                object obj = customSite.assembly.RunMethod(moduleName, "getPhotoList", new object[] { content, album.Photos.Count });
                if (obj != null)
                {
                    List<List<string>> photoList = obj as List<List<string>>;
                    int i = 1;
                    foreach (var item in photoList)
                    {
                        if (item.Count >= 3)
                        {
                            string thumbUrl = item[0];
                            string previewUrl = item[1];
                            string bigUrl = item[2];
                            album.AddPhoto(Photo.createPhoto(album, bigUrl, i, bigUrl, Obremex.CommonLib.IO.Path.getFileName(bigUrl), "", previewUrl, null, ""));
                            i++;
                        }
                    }
                }
            }
            object obj2 = customSite.assembly.RunMethod(moduleName, "getNextUrl", new object[] { content});
            if (obj2!=null)
            {
                string tmpUrl = obj2.ToString();
                if (!String.IsNullOrEmpty(tmpUrl))
                {
                    if (!tmpUrl.Contains("://"))
                        tmpUrl = getAbsPath(url, tmpUrl);
                    createPhotos(album, tmpUrl);
                }
            }

        }
    }
}
