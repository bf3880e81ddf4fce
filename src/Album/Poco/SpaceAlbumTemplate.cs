/*
 * Defines a fixed template whose constructor fills its name, number, domain, remark, input prompt
 * texts and login success flag with constant values.
 */
namespace Obremex.Download.Album.Poco
{
    public class SpaceAlbumTemplate : Template
    {
        public SpaceAlbumTemplate() : base()
        {
            Name = "天喜图片采集执行计划";
            Number = "TX-ARG-EXE-0001-V2.0.3";
            Domain = "photos.example";
            Remark = "天喜图片采集执行计划";
            UserInputText = "请输入图片URL地址：";
            UserInputTip = "天喜商家图片采集助手V2.0.3";
            LoginSuccessFlag = "9f46aee536f0a699155543eafabad1c7";
        }

     }
}
