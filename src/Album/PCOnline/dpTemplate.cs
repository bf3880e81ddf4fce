/*
 * Sets up the base template for one static wholesale site. Its Number "PC086" is the code that
 * CreateSiteInstance maps to PCOnline.dpSite, and the input tip is a sample product page address.
 */
using Obremex.CommonLib.App;
using System.Windows.Forms;

namespace Obremex.Download.Album.PCOnline
{
    /// <summary>
    /// 下载模板－素福批发网（静态站点）
    /// </summary>
    public class dpTemplate : Template
    {
        public dpTemplate()
        {
            this.Name = "素福批发网（静态站点）";
            this.Number = "PC086";
            this.Domain = "sufupifa.cn";
            this.Remark = "采集www.sufupifa.cn的[图片和SKU信息]";
            this.UserInputText = "商品详细地址";
            this.UserInputTip = "http://www.sufupifa.cn/CY/9441.html";
        }
    }
}
