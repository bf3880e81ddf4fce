/*
 * Sets up a blog-article download template with its display name, number, domain, input tip,
 * sample input address, an empty remark and an empty login-success flag.
 */
using Obremex.CommonLib.Net;

using Obremex.CommonLib.App;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Sina {
    public class BlogPhotoTemplate : Template {
        public BlogPhotoTemplate() {
            this.Name = "新浪博客文章";
            this.Number = "4";
            this.Domain = "blogsite.example";
            this.Remark = "";
            this.UserInputTip = "新浪博客博客地址";
            this.UserInputText = @"http://blog.sina.com.cn/s/blog_0000000000000000.html";
            this.LoginSuccessFlag = "";
        }
    }
}
