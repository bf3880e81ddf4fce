/*
 * Describes the album source to the host program: display name, domain, help link and the prompt
 * that asks for an account number.
 */
namespace Obremex.Download.Album.QQ
{
    public class QQGroupTemplate:Template
    {
        public QQGroupTemplate()
        {
            this.Name = "相册";
            this.Number = "QQ";
            this.Domain = "qq.com";
            this.Remark = "展示出QQ相册中相册列表中的相册,并可以通过它们浏览器相册里面图片";
            this.UserInputText = "请在下面的文本框中填入QQ";
            this.HelpUrl = "http://www.forum.example/forum.php?mod=viewthread&tid=16";
        }
    }
}
