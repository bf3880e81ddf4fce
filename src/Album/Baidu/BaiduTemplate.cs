/*
 * Sets this template's display name, number, domain, remark and user-input labels in the
 * constructor.
 */
namespace Obremex.Download.Album.Baidu
{
    public class BaiduTemplate : Template
    {
        public BaiduTemplate()
        {
            this.Name = "百度";
            this.Number = "5";
            this.Domain = "baidu.com";
            this.Remark = "百度图库模板，不支持批量采集，不建议使用";
            this.UserInputText = "关键词,下载文件目录";
        }
    }
}
