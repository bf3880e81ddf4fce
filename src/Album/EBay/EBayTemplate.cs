using System.Windows.Forms;

namespace Obremex.Download.Album.EBay
{
    /// <summary>
    /// eBay 模板：采集 eBay 店铺、分类列表或商品页的图片，由 EBaySite 使用
    /// </summary>
    public class EBayTemplate : Template
    {
        /// <summary>
        /// 构造
        /// </summary>
        public EBayTemplate()
            : base()
        {
            Name = "eBay";
            // 与 Template.CreateSiteInstance 中的站点代号相同，也是授权模块号
            Number = "EBay";
            Domain = "www.ebay.com";
            Remark = "支持eBay店铺、商品列表与商品页的图片采集";
            // EBaySite.Init 只接受以 http://www.ebay. 开头的地址，含 /str/ 的为店铺
            UserInputText = "eBay地址：";
            UserInputTip = "例1：http://www.ebay.com/str/店铺名\r\n例2：http://www.ebay.com/sch/分类/12345/i.html";
            ButtonShowName = "开始下载";
            // 暂无帮助页，留空时主界面不显示帮助链接
            HelpUrl = "";
            SettingShowName = "eBay设置";
            // EBayAlbum 以此编码读取商品页
            CharSet = "utf-8";
            EnabelMultiTask = true;
        }

        /// <summary>
        /// 调用设置对话框
        /// </summary>
        public override DialogResult CallSetting()
        {
            // 同一命名空间下的 EBay.SettingForm，对话框结果原样返回给调用者
            SettingForm form = new SettingForm();
            return form.ShowDialog();
        }
    }
}
