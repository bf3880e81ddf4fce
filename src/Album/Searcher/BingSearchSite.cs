/*
 * Turns the user's space-separated keywords into Bing image-search albums. Init runs the base
 * setup, ensures the config holds a maximum picture count (storing 5 when it is absent) and copies
 * it into the MaxPhotoCount attribute, then keeps the raw arguments in UserArgs. QueryAlbums needs
 * that UserArgs: it builds one search URL per non-empty keyword with the stored filters and keeps
 * each album that BingSearchAlbum.createAlbum returns.
 */
using Newtonsoft.Json.Linq;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Obremex.Download.Tools;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace Obremex.Download.Album.Searcher
{
    public class BingSearchSite : Site
    {
        /// <summary>
        /// Gives an empty string when no keyword attribute has been set.
        /// </summary>
        public string Keyword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Attributes.Contains("keyword"))
                {
                    return Attributes["keyword"].ToString();
                }
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BingSearchSite()
        {
            CurrentTemplate = new BingSearchTemplate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Init(string args)
        {
            bool num = base.Init(args);
            // A failed base setup returns at once, leaving the config and UserArgs untouched.
            if (!num)
            {
                return false;
            }
            // The count is the settings dialog's 最大抓取数; BingSearchAlbum reads it as MaxPhotoCount.
            string value = Global.config.getValue("SpiderMaxPictureCount");
            // A missing or empty value becomes 5 and is saved, so later reads agree; a non-numeric
            // saved value makes int.Parse throw.
            if (string.IsNullOrEmpty(value))
            {
                value = "5";
                Global.config.setValue("SpiderMaxPictureCount", value, true);
            }
            SetAttributeIntValue("MaxPhotoCount", int.Parse(value));
            UserArgs = args;
            return num;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool QueryAlbums()
        {
            string[] array = UserArgs.Split(' ');
            // num is the 1-based album number and rises only for non-empty keywords; num2 (35)
            // goes into the URL as relp and is also passed to createAlbum.
            int num = 1;
            int num2 = 35;
            // Counts every split piece: "a  b" splits into three pieces, so AlbumCount is 3 while
            // only two albums are built.
            AlbumCount = array.Length;
            // The filters the settings dialog stores, e.g. "imagesize:Large", joined with '+'.
            string filters = string.Join("+", new string[] { Global.config.getValue("Bing_imagesize"), Global.config.getValue("Bing_color"),
                Global.config.getValue("Bing_style"), Global.config.getValue("Bing_Format"), Global.config.getValue("Bing_Face") }.Where(f => !string.IsNullOrEmpty(f)));
            string[] array2 = array;
            foreach (string text in array2)
            {
                // Once running is disabled, the remaining keywords are skipped; albums already
                // built stay in Albums.
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(text))
                {
                    // Added for each non-empty keyword, even when createAlbum then returns null.
                    SelectedAlbums.Add(new PreviewAlbum());
                    // The keyword and the filters are URL-encoded as UTF-8. first stays a {0}
                    // placeholder that BingSearchAlbum fills with each page's offset.
                    string url = string.Format("{0}/images/async?q={1}&first={{0}}&cw=1029&ch=598&relp={2}&tsc=ImageBasicHover&datsrc=I&layout=RowBased&mmasync=1&dgState=x*175_y*848_h*199_c*4_i*106_r*0&IG=0D6AD6CBAF43430EA716510605DFFAC8&SFX=1&iid=images.5731&qft={3}&iss=1&adlt=moderate&insightsToken=ccid_HsTHn1fx*cp_IIrklzPxYCNC_sw_24*qs_WebP16QsAsnouncements*pn_2", CurrentTemplate.Domain, HttpUtility.UrlEncode(text, Encoding.GetEncoding("utf-8")), num2, HttpUtility.UrlEncode(filters, Encoding.GetEncoding("utf-8")));
                    Album album = BingSearchAlbum.createAlbum(this, text, url, num2, num);
                    if (album != null)
                    {
                        Albums.Add(album);
                    }
                    num++;
                }
            }
            return true;
        }
    }
}
