/*
 * Defines the Baidu Tieba album template. Its constructor fills in the display name, number,
 * domain, input prompt, help link and settings caption. TiebaPictureSite uses Domain to tell Tieba
 * pages from topics and to build request URLs. CallSetting opens TiebaPictureSettingForm modally
 * and returns the dialog's result.
 */
using System;
using System.Windows.Forms;
using System.Web;
using Obremex.CommonLib.Util; 
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Baidu
{
    public class TiebaPictureTemplate : Template
    {
        #region 构造函数
        public TiebaPictureTemplate()
        {
            Name = "百度贴吧相册";

            //此值请保持和Xml下的与此模板同名的文件名，否则程序无法找到
            Number = "Tieba";
            Domain = "http://tieba.baidu.com";
            Remark = "根据此模板，将可以下载百度贴吧的相册图片";
            UserInputText = "百度贴吧帖子地址";
            //但是此处要输入提示
            UserInputTip = "输入百度贴吧的帖子地址后，可以批量下载";

            HelpUrl = "http://help.example/Template/Index?templateid=408";
            //设置项的名称
            SettingShowName = "百度贴吧相册设置";

        }
        #endregion

        #region CallSetting
        public override DialogResult CallSetting()
        {
            TiebaPictureSettingForm form = new TiebaPictureSettingForm();

            return form.ShowDialog();
        }
        #endregion 
    }
}
