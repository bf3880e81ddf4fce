/*
 * Holds the shared state of one downloadable item, such as its links, local path, plan, status and
 * timing, and performs the download itself. Download skips all work when the file is already on
 * disk. Otherwise it tries the main link and then the backup link, sets Status and returns 2, 1 or
 * 0. Filepath and Url must be set before Download runs. ExportTxt, ExportDescription and GetParent
 * throw unless a subclass overrides them.
 */
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Net;
using System;
using System.IO;

namespace Obremex.Download.Gather
{
    public class GatherObject
    {
        private int _Index;
        private string _Id;
        private string _Name;
        private string _ExtName;
        private string _Url;
        private string _Description;
        private string _Url4Bak;
        private string _Filepath;

        //Download相关
        private DownloadPlan _Plan;
        private DownloadStatus _Status;
        private DateTime? _UpdateTime;
        private int _FailedCount;

        public GatherObject()
        {
            // Description starts empty rather than null, so emptiness checks and text
            // substitutions see an empty value until it is set.
            Description = "";
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }
        /// <summary>
        /// 组图标识，同一组图Id肯定是一样的
        /// </summary>
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// 图片名称，不包含扩展名
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// 扩展名
        /// </summary>
        public string ExtName
        {
            get { return _ExtName; }
            set { _ExtName = value; }
        }

        /// <summary>
        /// 图片下载链接
        /// </summary>
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }
        /// <summary>
        /// 图片描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// 图片备用下载链接
        /// </summary>
        public string Url4Bak
        {
            get { return _Url4Bak; }
            set { _Url4Bak = value; }
        }

        /// <summary>
        /// 本地文件名称
        /// </summary>
        public string Filepath
        {
            get { return _Filepath; }
            set { _Filepath = value; }
        }

        /// <summary>
        /// 计划
        /// </summary>
        public DownloadPlan Plan
        {
            get { return _Plan; }
            set { _Plan = value; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public DownloadStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime? UpdateTime
        {
            get { return _UpdateTime; }
            set { _UpdateTime = value; }
        }

        /// <summary>
        /// Joins Url and Name with no separator: Url "u1" and Name "a" give "u1a".
        /// </summary>
        public string Key
        {
            get { return Url + Name; }
        }

        /// <summary>
        /// 失败次数
        /// </summary>
        public int FailedCount
        {
            get { return _FailedCount; }
            set { _FailedCount = value; }
        }

        public bool Exist()
        {
            return System.IO.File.Exists(Filepath);
        }

        public virtual int Download()
        {
            // A file already on disk counts as success without any request and returns 2, which is
            // distinct from 1 for a fresh download.
            if (System.IO.File.Exists(Filepath))
            {
                Status = DownloadStatus.Success;
                return 2;
            }

            // The target folder is created first so that Download2File can write into it.
            string folder = Obremex.CommonLib.IO.Path.getFolder(Filepath);
            Obremex.CommonLib.IO.Path.createFolder(folder);

            PIWebRequest request = new PIWebRequest();
            request.IsAllowAutoRedirect = true;
            request.Timeout = 30000;
            // Both attempts reuse the same request object with its redirect and timeout settings.
            if (request.Download2File(Url, Filepath, 2))
            {
                Status = DownloadStatus.Success;
                return 1;
            }

            if (!string.IsNullOrEmpty(Url4Bak))
            {
                if (request.Download2File(Url4Bak, Filepath, 2))
                {
                    // After the backup link succeeds the two links are swapped, so a later call
                    // tries the working link first.
                    string temp = Url;
                    Url = Url4Bak;
                    Url4Bak = temp;

                    Status = DownloadStatus.Success;
                    return 1;
                }
            }

            Status = DownloadStatus.Failed;
            return 0;
        }

        public bool IsDownloadOver()
        {
            // Any status other than Plan or Downloading counts as finished, so Failed ends the
            // item just as Success does.
            return !(Status == DownloadStatus.Plan || Status == DownloadStatus.Downloading);
        }
        /// <summary>
        /// The base hooks throw. Photo overrides all three.
        /// </summary>
        public virtual void ExportTxt()
        {
            throw new Exception("功能“子类中实现ExportTxt功能”");
        }
        public virtual void ExportDescription()
        {
            throw new Exception("功能“子类中实现ExportDescription功能”");
        }

        /// <summary>
        /// 获取上级对象
        /// </summary>
        /// <returns></returns>
        public virtual object GetParent()
        {
            throw new Exception("功能“子类中实现GetParent功能”");
        }
    }
}
