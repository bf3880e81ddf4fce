/*
 * Reads an image file's pixel dimensions through a single shared instance created when the type is
 * first used.
 */
using System.Drawing;
using System.IO;

namespace Obremex.Download.Tools
{
    /// <summary>
    /// 图片帮助类（单例）
    /// </summary>
    public class ImageHelper
    {
        private static readonly ImageHelper _instance = new ImageHelper();

        private ImageHelper()
        {
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static ImageHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 取图片的像素尺寸。先把文件读入内存再解码，不占用文件，调用方随后可以删除或移动它
        /// </summary>
        /// <param name="filePath">图片文件路径</param>
        /// <returns></returns>
        public Size getImageSize(string filePath)
        {
            // Reading the whole file first closes it at once, while Image.FromStream needs its
            // stream open for the image's lifetime. The two false arguments skip embedded colour
            // management and data validation. A missing file throws FileNotFoundException, and
            // invalid image data throws ArgumentException.
            using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(filePath)))
            using (Image image = Image.FromStream(ms, false, false))
            {
                return image.Size;
            }
        }
    }
}
