/*
 * Holds one album's descriptive fields and its photos, and queues those photos for download. An
 * owning site fills it, for example by copying a preview entry with CopyFromPreviewAlbum, building
 * its folder name with GenerateName, and then calling AddPhoto. AddPhoto drops duplicate keys, and
 * for each new photo it updates the parent's PlanCount and enqueues the photo with GatherManager,
 * so Parent must be set before any photo is added. Download, GetCount4Status and IsDownloadOver
 * then walk the ordered Photos list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Obremex.Download.Gather;

namespace Obremex.Download.Album
{
    /// <summary>
    /// 图片相册对象
    /// 包含该相册的详细描述信息，和相册中的图片集合
    /// 由Site构造，调用GatherManager进行下载
    /// </summary>
    public class Album
    {

        public Album()
        {
            htPhotos = new Hashtable();
            Photos = new List<Photo>();
            Description = "";
            Attributes = new Hashtable();
        }

        /// <summary>
        /// Indexes photos by Key alongside the ordered Photos list; AddPhoto consults it to reject
        /// duplicates, so the two must only be changed together.
        /// </summary>
        private Hashtable htPhotos;

        private int _index;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        private string _id;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        private string _description;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private AuthMode _authMode;

        public AuthMode AuthMode
        {
            get { return _authMode; }
            set { _authMode = value; }
        }


        private DateTime? _updateTime;

        public DateTime? UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }

        private List<Photo> _photos;

        public List<Photo> Photos
        {
            get { return _photos; }
            set { _photos = value; }
        }

        private DownloadPlan _plan;

        public DownloadPlan Plan
        {
            get { return _plan; }
            set { _plan = value; }
        }

        private DownloadStatus _status;

        public DownloadStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private Site _parent;

        public Site Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        private Hashtable _attributes;

        public Hashtable Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        /// <summary>
        /// 查询相册的图片
        /// 并对相册内的图片赋于下载计划
        /// </summary>
        protected virtual bool QueryPhotos()
        {
            // Always throws in this base class, so any caller relying on it needs a derived album
            // that overrides it.
            throw new Exception("NotImpl");
        }

        public void CopyFromPreviewAlbum(PreviewAlbum preview)
        {
            // A null preview leaves the album unchanged; only Id, Index, Name, Description and
            // UpdateTime are copied, while Plan, Status and Parent must be set separately.
            if (preview == null)
                return;
            this.Id = preview.Id;
            this.Index = preview.Index;
            this.Name = preview.Name;
            this.Description = preview.Description;
            this.UpdateTime = preview.UpdateTime;
        }


        public string CheckName(string name)
        {
            // Null or empty input yields ""; otherwise the trimmed name goes to
            // Path.replaceKeyword together with the value 80.
            if (string.IsNullOrEmpty(name)) return "";
            return Obremex.CommonLib.IO.Path.replaceKeyword(name.Trim(), 80);
        }

        public void GenerateName(string name)
        {
            name = CheckName(name);
            // The configured path_format is a template whose bracketed tokens are replaced below;
            // an empty setting falls back to just the cleaned title.
            string format = Obremex.CommonLib.App.Global.config.getValue("path_format");

            if (string.IsNullOrEmpty(format))
            {
                format = "[title]";
            }

            String index_method = Obremex.CommonLib.App.Global.config.getValue("index_method");
            if (string.IsNullOrEmpty(index_method))
            {
                index_method = "yMd";
            }

            name = format.Replace("[title]", name);
            name = name.Replace("[subtitle]", CheckName(this.Description));
            // Dates render as yyyy-MM-dd, and a missing UpdateTime simply removes the token.
            name = name.Replace("[updatetime]", UpdateTime != null ? UpdateTime.Value.ToString("yyyy-MM-dd") : "");
            // The -6 alignment left-pads nothing but right-pads with spaces to six characters, so
            // Id "42" gives "id42    ".
            name = name.Replace("[id]", string.Format("id{0,-6}", Id));

            // With index_method "i" the index is padded to 4 characters, for example 7 becomes "7
            // "; any other value, including the default "yMd", pads to 12.
            if (index_method == "i")
            {
                name = name.Replace("[index]", string.Format("{0,-4}", Index));
            }
            else
            {
                name = name.Replace("[index]", string.Format("{0,-12}", Index));
            }


            string _idfix = "";
            // Keeps the last four characters of longer ids, so "27131118" gives "1118"; shorter
            // ids are used whole.
            if (!string.IsNullOrEmpty(Id) && Id.Length > 4)
            {
                _idfix = Id.Substring(Id.Length - 4);
            }
            else
            {
                _idfix = Id;
            }

            name = name.Replace("[idfix]", _idfix);
            name = name.Replace("[site]", "");


            this.Name = name;

        }

        /// <summary>
        /// 下载图片相册，使用GatherManager.Instance.EnqueueDownloadData将相册中需要下载的图片加入GatherManager的下载队列
        /// </summary>
        public void Download()
        {
            foreach (Photo p in this.Photos)
            {
                // Photos are started only when both their Plan and Status are Plan; any other
                // combination is skipped.
                if (p.Plan == DownloadPlan.Plan && p.Status == DownloadStatus.Plan)
                {
                    p.Download();
                }
            }
        }

        /// <summary>
        /// 取得指定状态的项目数量
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public int GetCount4Status(DownloadStatus status)
        {
            // Counts photos whose Status equals the argument; an empty album returns 0.
            int _count = 0;
            foreach (Photo p in Photos)
            {
                if (p.Status == status)
                {
                    _count++;
                }
            }
            return _count;
        }
        public bool IsDownloadOver()
        {
            // Stops at the first photo that is not finished; an album with no photos counts as
            // finished.
            foreach (Photo p in this.Photos)
            {
                if (!p.IsDownloadOver())
                    return false;
            }
            return true;
        }

        public void AddPhotos(List<Photo> photos)
        {
            // Each photo passes through AddPhoto individually, so duplicates inside the list are
            // dropped one by one.
            foreach( Photo p in photos ) {
                this.AddPhoto(p);
            }
        }

        public void AddPhoto(Photo photo)
        {
            // A repeated key only logs the photo's URL and returns, leaving PlanCount and the
            // download queue untouched.
            if (this.htPhotos.Contains(photo.Key))
            {
                Obremex.CommonLib.App.Log.OutputInfo(String.Format("照片重复, 链接为{0}", photo.Url));
                return;
            }
            this.htPhotos.Add(photo.Key, photo);
            this.Photos.Add(photo);
            // Parent must already be assigned here; each accepted photo raises the site's planned
            // total by one.
            this.Parent.PlanCount += 1;
            Obremex.Download.Gather.GatherManager.Instance.EnqueueDownloadData(photo, true);
        }
    }
}
