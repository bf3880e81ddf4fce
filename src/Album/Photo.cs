/*
 * Builds download items for album pictures. A static factory creates a Photo and fills its fields
 * from scraped values, then derives the local file path from a naming template and configuration.
 * setPhotoInfo must assign Id, Index, Name, Description and UpdateTime before it calls
 * setFilepath, because the template placeholders are filled from them. Settings are read through
 * Global.config: filename format, folder format, save folder and export mode. The overrides let
 * the base download class export the link or description to text files and reach the owning Album.
 */
using System;
using System.Web;
using System.Collections;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.Download.Gather;

namespace Obremex.Download.Album
{
    /// <summary>
    /// Album picture item. Parent points to the owning Album, and that Album's own Parent supplies
    /// the template and the top folder name.
    /// </summary>
    public class Photo : GatherObject
    {
        #region Data
        private Album _Parent;
        private Hashtable _Attributes;

        #endregion    //Data

        #region Public Property
        /// <summary>
        /// Album对象
        /// </summary>
        public Album Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// 属性
        /// </summary>
        public Hashtable Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; }
        }

        #endregion    //Public Property

        #region Public Function
        /// <summary>
        /// HTML-decodes the text, trims it and passes it to replaceKeyword with the remain limit.
        /// Single names use the default of 80, and whole built filenames pass 120.
        /// </summary>
        public static string CheckName(string name, int remain = 80)
        {
            name = HttpUtility.HtmlDecode(name);
            return Obremex.CommonLib.IO.Path.replaceKeyword(name.Trim(), remain);
        }
        /// <summary>
        /// 根据命名规则获取本地文件名
        /// </summary>
        /// <param name="extName">扩展名</param>
        public void setFilepath(Album album, string extName)
        {
            // The format falls back in order: the current template's FilenameFormat, then the
            // DownloadFormat setting, then plain {$FileName}.
            string format = "";
            if (string.IsNullOrEmpty(album.Parent.CurrentTemplate.FilenameFormat))
            {
                format = Global.config.getValue("DownloadFormat");
            }
            else
            {
                format = album.Parent.CurrentTemplate.FilenameFormat;
            }
            if (string.IsNullOrEmpty(format))
            {
                format = "{$FileName}";
            }

            // This setting only chooses the {$Key} wording. The path below is built from
            // the save folder and the album names.
            string folderFormat = Global.config.getValue("DownloadFolderFormat");
            if (string.IsNullOrEmpty(folderFormat))
            {
                folderFormat = "{$Repository}\\{$Website}\\{$Album}";
            }

            // This is plain text substitution, so placeholders not listed here stay in the name as
            // typed.
            string filename = format
                .Replace("{$FileName}", Name)
                .Replace("{$Description}", Description)
                .Replace("{$UploadDateTime}", UpdateTime == null ? "" : ((DateTime)UpdateTime).ToString("yyyy-MM-dd_HH-mm-ss"))
                .Replace("{$Album_Id}", string.Format("编号{0}", Id))
                ;
            // Only the exact value "album" picks the first wording. The default folder format and
            // any other value pick the second.
            if (folderFormat == "album")
            {
                filename = filename.Replace("{$Key}", string.Format("大图第{0}张", Index));
            }
            else
            {
                filename = filename.Replace("{$Key}", string.Format("第{0}张", Index));
            }
            string md5_16 = "";
            // An Id longer than 5 characters is replaced by the last 5 characters of Encrypt16's
            // result. A shorter or empty Id is used as it is.
            if (!string.IsNullOrEmpty(Id) && Id.Length > 5)
            {
                md5_16 = Obremex.CommonLib.App.Cryptography.MD5.Encrypt16(Id);
                md5_16 = md5_16.Substring(md5_16.Length - 5);
            }
            else
            {
                md5_16 = Id;
            }
            filename = filename.Replace("{$MD5_16}", md5_16);
            string md5_16_short = "";
            // Same rule with 4 characters. An Id of exactly 5 characters therefore gives itself
            // for {$MD5_16} but a 4-character hash tail for {$MD5_16_Short}.
            if (!string.IsNullOrEmpty(Id) && Id.Length > 4)
            {
                md5_16_short = Obremex.CommonLib.App.Cryptography.MD5.Encrypt16(Id);
                md5_16_short = md5_16_short.Substring(md5_16_short.Length - 4);
            }
            else
            {
                md5_16_short = Id;
            }
            filename = filename.Replace("{$MD5_16_Short}", md5_16_short);

            // Photos have no value for {$Department}, so it is removed. CheckName then cleans the
            // whole name with a limit of 120.
            filename = filename.Replace("{$Department}", "");
            filename = CheckName(filename,120);

            // Example: save folder D:/pic, parent "Site", album "A", filename "x" and extension
            // "jpg" give D:/pic/Site/A/x.jpg. Without a parent name the result is D:/pic/A/x.jpg.
            if (string.IsNullOrEmpty(album.Parent.Name))
            {
                Filepath = string.Format("{0}/{1}/{2}.{3}", Obremex.CommonLib.IO.Path.getPhysicalPath(Global.config.getValue("savefolder")), album.Name, filename, extName);
            }
            else
            {
                Filepath = string.Format("{0}/{1}/{2}/{3}.{4}", Obremex.CommonLib.IO.Path.getPhysicalPath(Global.config.getValue("savefolder")), album.Parent.Name, album.Name, filename, extName);
            }
        }
        /// <summary>
        /// 设置基本属性
        /// </summary>
        public void setPhotoInfo(Album album, string id, int index, string url, string name, string extName = "", string urlBak = "", DateTime? dt = null, string desc = "")
        {
            // These assignments come first because setFilepath fills the template from Index, Id,
            // Name, Description and UpdateTime.
            Index = index;
            Id = id;
            Url = url;
            Name = CheckName(name);
            Description = CheckName(desc);
            Parent = album;
            Url4Bak = urlBak;
            UpdateTime = dt;
            // The extension comes from the argument, then from the URL, then defaults to jpg. An
            // empty argument and a URL with no extension give name.jpg.
            if (string.IsNullOrEmpty(extName))
                extName = Obremex.CommonLib.IO.Path.getExtName(Url);
            if (string.IsNullOrEmpty(extName))
                extName = "jpg";
            setFilepath(album, extName);

            // A new item starts as planned, so IsDownloadOver reports false until Download sets
            // Success or Failed.
            Plan = DownloadPlan.Plan;
            Status = DownloadStatus.Plan;
        }
        public static Photo createPhoto(Album album, string id, int index, string url, string name, string extName = "", string urlBak = "", DateTime? dt = null, string description="")
        {
            // This always builds a base Photo, never a subclass such as dpPhoto.
            Photo p = new Photo();
            p.setPhotoInfo(album, id, index, url, name, extName, urlBak, dt, description);
            return p;
        }

        /// <summary>
        /// 导出图片链接到一个txt文档
        /// </summary>
        public override void ExportTxt()
        {
            string model = Global.config.getValue("Export_TxtPath");
            if (String.IsNullOrEmpty(model))
                model = "0";
            // Only mode "0" writes anything, and a missing setting also counts as "0". Any other
            // value makes this a no-op.
            if (model == "0")
            {
                string txtFolder = Obremex.CommonLib.IO.Path.getPhysicalPath(Global.config.getValue("savefolder"));
                // Each photo's Url is appended to one url.txt, in the save folder or in a
                // subfolder named after the album's parent when that name is set.
                if (!String.IsNullOrEmpty(Parent.Parent.Name))
                    txtFolder += "/" + Parent.Parent.Name;
                Obremex.CommonLib.IO.Path.createFolder(txtFolder);
                string txt = string.Format("{0}/url.txt", txtFolder);
                Obremex.CommonLib.IO.File.WriteLine(txt, Url, "UTF-8");
                    
            }
        }
        public override void ExportDescription()
        {
            string model = Global.config.getValue("Export_TxtPath");
            if (String.IsNullOrEmpty(model))
                model = "0";
            // An empty Description writes no file. Otherwise the text goes to a .txt file in the
            // picture's folder, named from getFileName of Filepath.
            if (model == "0" && !String.IsNullOrEmpty(Description))
            {
                string txtFolder = Obremex.CommonLib.IO.Path.getFolder(Filepath);
                string filename = Obremex.CommonLib.IO.Path.getFileName(Filepath);
                string txt = string.Format("{0}/{1}.txt", txtFolder,filename);
                Obremex.CommonLib.IO.File.WriteLine(txt, Description, "UTF-8");
            }
        }
        /// <summary>
        /// Returns the owning Album as object for code that works only with GatherObject.
        /// </summary>
        public override object GetParent()
        {
            return Parent;
        }
        #endregion    //Public Function
    }
}
