/*
 * Gives a blog photo-album source its fixed template metadata: display name, number,
 * comma-separated local domains, remark, empty user-input fields, a login-success marker and a
 * help page. No behaviour is added beyond what the base Template provides.
 */
using System.Windows.Forms;

using Newtonsoft.Json;
using Obremex.CommonLib.Util;
using Obremex.CommonLib;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.App;
using Obremex.Download.Gather;
using Obremex.Download.Album;

namespace Obremex.Download.Album.Sina
{
    public class BlogAlbumTemplate : Template
    {
        public BlogAlbumTemplate()
        {
            this.Name = "Sina博客相册";
            this.Number = "8009002002";
            this.Domain = "blog.sina.com.cn,photo.blog.sina.com.cn,slidepic.blog.sina.com.cn";
            this.Remark = "(需要会员登录查看私密博客，本地域名：blog.sina.com.cn,photo.blog.sina.com.cn,slidepic.blog.sina.com.cn)";
            this.UserInputTip = "";
            this.UserInputText = "";
            this.LoginSuccessFlag = "http://control.blog.sina.com.cn/admin/album/album.php";
            this.HelpUrl = "https://gitee.com/obremex/IPApp/blob/master/图片采集助手.md#6-sina博客相册";
        }
    }

}
