namespace Obremex.Download.Album.Alibaba
{
    /// <summary>
    /// 速卖通（AliExpress）模板：采集店铺首页或单个商品页的图片，由 AliexpressSite 使用
    /// </summary>
    public class AliexpressTemplate : Template
    {
        /// <summary>
        /// 构造
        /// </summary>
        public AliexpressTemplate()
            : base()
        {
            Name = "速卖通";
            // 与 Template.CreateSiteInstance 中的站点代号相同，也是授权模块号
            Number = "Aliexpress";
            // 不带协议的主机名
            Domain = "www.aliexpress.com";
            Remark = "支持速卖通店铺首页与单个商品页的图片采集";
            // 提示的两种地址与 AliexpressSite.Init 接受的格式一致（店铺、商品）
            UserInputText = "店铺或商品地址：";
            UserInputTip = "例1：http://www.aliexpress.com/store/123456\r\n例2：http://www.aliexpress.com/store/product/商品名/123456_32123456789.html";
            ButtonShowName = "开始下载";
            // 暂无帮助页，留空时主界面不显示帮助链接
            HelpUrl = "";
            // 站点按 utf-8 读取页面，这里保持一致
            CharSet = "utf-8";
            // 没有速卖通设置窗口，SettingShowName 保持为空，设置链接不显示
            EnabelMultiTask = true;
        }
    }
}
