using Newtonsoft.Json.Linq;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using Obremex.CommonLib.Util;
using Obremex.Download.Gather;
using Obremex.Download.Tools;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace Obremex.Download.Album.Searcher
{
    public class BingSearchSite : Site
    {
        public string Keyword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns an empty string when no keyword attribute is set.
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
            if (!num)
            {
                return false;
            }
            string value = Global.config.getValue("BingQueryImageCountPerKeyword");
            // A missing count defaults to 5 and is written back to the configuration. A
            // non-numeric stored value makes int.Parse throw.
            if (string.IsNullOrEmpty(value))
            {
                value = "5";
                Global.config.setValue("BingQueryImageCountPerKeyword", value, true);
            }
            SetAttributeIntValue("BingQueryImageCountPerKeyword", int.Parse(value));
            UserArgs = args;
            return num;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool QueryAlbums()
        {
            // Splits on single spaces. Repeated spaces give empty entries, which are skipped below
            // but still counted in AlbumCount.
            string[] array = UserArgs.Split(' ');
            int num = 1;
            int num2 = 35;
            AlbumCount = array.Length;
            string value = Global.config.getValue("FilterImageSizeWidth");
            string value2 = Global.config.getValue("FilterImageSizeHeight");
            string value3 = Global.config.getValue("FilterImageColor");
            string value4 = Global.config.getValue("FilterImageType");
            string value5 = Global.config.getValue("FilterImageLayout");
            string[] array2 = array;
            foreach (string text in array2)
            {
                // Checked before each keyword, so stopping leaves the remaining keywords
                // unqueried. The method still returns true.
                if (!GatherManager.Instance.EnableRun)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(text))
                {
                    // A preview entry is added for every non-empty keyword even when createAlbum
                    // returns null, so previews can outnumber Albums.
                    SelectedAlbums.Add(new PreviewAlbum());
                    // The keyword is URL-encoded as UTF-8; the filter values are inserted
                    // unencoded.
                    string url = string.Format("{6}/images/async?q={0}&first={1}&cw=1029&ch=598&relp={2}&tsc=ImageBasicHover&datsrc=I&layout=RowBased&mmasync=1&dgState=x*175_y*848_h*199_c*4_i*106_r*0&IG=0D6AD6CBAF43430EA716510605DFFAC8&SFX={3}&iid=images.5731&width={4}&height={5}&iss=1&adlt=moderate&insightsToken=ccid_HsTHn1fx*cp_IIrklzPxYCNC_sw_24*qs_WebP16QsAsnouncements*pn_2", HttpUtility.UrlEncode(text, Encoding.GetEncoding("utf-8")), num2, value, value2, value3, value4, value5);
                    Album album = BingSearchAlbum.createAlbum(this, text, url, num2, num);
                    if (album != null)
                    {
                        Albums.Add(album);
                    }
                    // num counts only non-empty keywords, starting at 1.
                    num++;
                }
            }
            return true;
        }
    }
}
