/*
 * Holds the lightweight summary of a site album that is shown before any download plan is made. It
 * is mostly plain get/set properties plus an attribute table created in the constructor.
 * GenerateLocalAlbumFolderPhotoCount builds a temporary Album only to derive the folder name a
 * download would use. It then counts the files already in that folder and stores a display string
 * in LocalPhotoCount comparing that count with PhotoCount.
 */
using System;
using System.Collections;

using Obremex.CommonLib.Util;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.App;

using Obremex.Download.Gather;

namespace Obremex.Download.Album
{
    /// <summary>
    /// 预览时的相册类。保存详情将生成Album类，颗粒度比PreviewAlbum略小一些，但几乎不需要PreviewAlbum
    /// 这里保存了必要的信息，如果抓取必要信息过多，反而影响速度。
    /// </summary>
    public class PreviewAlbum
    {        
        /// <summary>
        /// 效果类似Album中的Index
        /// 主要用在Preview中，保存时对应预览列表，用此索引作为对象引用
        /// </summary>
        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        /// <summary>
        /// 站点的相册Id
        /// </summary>
        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// 相册名
        /// </summary>
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// 相册的分类
        /// </summary>
        private string className;
        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }
        /// <summary>
        /// 相册的描述
        /// </summary>
        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        /// <summary>
        /// 相册的更新时间
        /// </summary>
        private DateTime? updateTime;
        public DateTime? UpdateTime
        {
            get { return updateTime; }
            set { updateTime = value; }
        }
        /// <summary>
        /// 相册Url
        /// </summary>
        private string url;
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        /// <summary>
        /// 相册的预览图url
        /// </summary>
        private string previewUrl;
        public string PreviewUrl
        {
            get { return previewUrl; }
            set { previewUrl = value; }
        }

        /// <summary>
        /// 权限
        /// </summary>
        private AuthMode authMode;
        public AuthMode AuthMode
        {
            get { return authMode; }
            set { authMode = value; }
        }
        
        /// <summary>
        /// 相册图片张数
        /// </summary>
        private int photoCount;
        public int PhotoCount
        {
            get { return photoCount; }
            set { photoCount = value; }
        }
        /// <summary>
        /// 是否有权限
        /// </summary>
        private bool hasRight;
        public bool HasRight
        {
            get { return hasRight; }
            set { hasRight = value; }
        }
        /// <summary>
        /// 本地相片张数
        /// </summary>
        private string localPhotoCount;
        /// <summary>
        /// This is display text, not a number, and is null until GenerateLocalAlbumFolderPhotoCount
        /// finds an existing folder.
        /// </summary>
        public string LocalPhotoCount
        {
            get { return localPhotoCount; }
            set { localPhotoCount = value; }
        }
        /// <summary>
        /// 属性集合
        /// </summary>
        private Hashtable attributes;
        /// <summary>
        /// The constructor creates the table, but the setter can replace it with null.
        /// </summary>
        public Hashtable Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        public PreviewAlbum()
        {
            this.attributes = new Hashtable();
        }

        /// <summary>
        /// 生成相册在本地的路径和其中存放的图片张数
        /// </summary>
        /// <param name="site"></param>
        /// <param name="isShowCompare"></param>
        public void GenerateLocalAlbumFolderPhotoCount(Site site, bool isShowCompare = true)
        {
            // This album is never stored anywhere. It exists so the folder name goes through the
            // same name generation and filtering as a real download.
            Album newAlbum = new Album();
            newAlbum.CopyFromPreviewAlbum(this);
            // 生成一次名称
            newAlbum.GenerateName(this.Name);
            // 相册文件夹的名称，如果没有设置名称过滤将仍然使用站点提供的名称
            string albumName = newAlbum.Name;
            string albumFilepath = "";
            // 没有站点名称时，相册文件夹直接放在保存路径下
            if (string.IsNullOrEmpty(site.Name))
            {
                // Both paths start from the configured save folder and end with a backslash. The
                // site name is passed through CheckName before it becomes a folder level.
                albumFilepath = string.Format(@"{0}\{1}\", Obremex.CommonLib.IO.Path.getPhysicalPath(Global.config.getValue("savefolder")), albumName);
            }
            else
            {
                albumFilepath = string.Format(@"{0}\{1}\{2}\", Obremex.CommonLib.IO.Path.getPhysicalPath(Global.config.getValue("savefolder")), newAlbum.CheckName(site.Name), albumName);
            }

            // When the folder does not exist, LocalPhotoCount keeps whatever value it had before,
            // which is null on a fresh object.
            if (System.IO.Directory.Exists(albumFilepath))
            {
                System.IO.DirectoryInfo diAblum = new System.IO.DirectoryInfo(albumFilepath);
                // GetFiles counts only the top-level files of any type. Subfolders and their
                // contents are not counted.
                System.IO.FileInfo[] afis = diAblum.GetFiles();
                int localcount = afis.Length;
                string format = "";

                // Only an exact match earns the completed marker. With PhotoCount 20 and 15 files,
                // the text is "15 / 20", or just "15" without comparison. A local count above
                // PhotoCount also gets the plain form.
                if (this.PhotoCount != localcount)
                {
                    if (isShowCompare)
                    {
                        format = @"{0} / {1}";
                    }
                    else
                    {
                        format = @"{0}";
                    }
                    this.LocalPhotoCount = string.Format(format, localcount, this.PhotoCount);
                }
                else
                {
                    if (isShowCompare)
                    {
                        format = @"{0} / {1}[已下完]";
                    }
                    else
                    {
                        format = @"{0}[已下完]";
                    }
                    // With isShowCompare false the format uses only {0}, so string.Format ignores
                    // the site count that is still passed in.
                    this.LocalPhotoCount = string.Format(format, localcount, this.PhotoCount);
                }
            }
        }
    }
}
