/*
 * Supplies the framework's description of this site: its name, code and handled domain, the prompt
 * and tip for entering an album id, and that several tasks may run.
 */
using Obremex.Framework;
using Obremex.Download.Gather;

namespace Obremex.Download.Album.Others
{
    public class DuiTangTemplate : Template
    {
        public DuiTangTemplate() {
            Name = "DuiTangDefaultTemplate";
            Number = "QQ014";
            Domain = "shop.merchant-photos.example";
            Remark = "商家素材";
            UserInputText = "相册ID";
            UserInputTip = "输入一个相册ID";
            HelpUrl = "";
            EnabelMultiTask = true;
        }
    }
}
