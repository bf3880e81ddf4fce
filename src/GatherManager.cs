/*
 * Runs a two-stage image gathering pipeline behind a singleton that is created on first access. A
 * single task thread takes queued task items one at a time and calls each site's QueryAlbums.
 * Download records enter a shared queue through EnqueueDownloadData, and a pool of download
 * threads, sized by the MaxThread setting, drains it to throttle, download, export and filter
 * files. A hashtable keyed by GatherObject.Key mirrors the pending download queue so that a key
 * already waiting is not queued twice. Begin starts the run: Status goes from Prepare to Spider,
 * to Download once the task queue is empty, and to Over once no record is pending and no worker is
 * busy. Cancel stops both thread managers and empties both queues.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Obremex.Download.Tools;
using Obremex.CommonLib.App;
using Obremex.Download.Album;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
namespace Obremex.Download
{
    namespace Gather
    {
        /// <summary>
        /// 图片采集管理
        /// </summary>
        public class GatherManager
        {
            //实例  
            protected static GatherManager _Instance;

            /// <summary>
            /// Runs ExecuteTaskFunction; Begin gives it a single worker, so sites are spidered one
            /// after another.
            /// </summary>
            private MultiThreadManager mtmTask = new MultiThreadManager();
            /// <summary>
            /// Guards dequeuing and clearing of dqTask. AddTask enqueues without taking this lock.
            /// </summary>
            protected object mTaskQuqueLock = new object();
            /// <summary>
            /// 采集任务队列  存放MultiTaskItem对象
            /// </summary>
            protected DataQuque<Obremex.Download.MultiTask.MultiTaskItem> dqTask = new DataQuque<Obremex.Download.MultiTask.MultiTaskItem>();

            /// <summary>
            /// Runs ExecuteDownloadFunction with MaxThread workers, so every field the download
            /// function touches is shared between threads.
            /// </summary>
            private MultiThreadManager mtmDownload = new MultiThreadManager();
            /// <summary>
            /// 下载任务队列  存放 GatherObject对象
            /// </summary>
            protected DataQuque<GatherObject> dqDownload = new DataQuque<GatherObject>();

            /// <summary>
            /// 消息队列
            /// </summary>
            public Obremex.CommonLib.Model.SmartList<GatherObject> listMessage = new Obremex.CommonLib.Model.SmartList<GatherObject>();

            /// <summary>
            /// 缓存要采集的图片信息
            /// </summary>
            protected System.Collections.Hashtable htGather = new System.Collections.Hashtable();

            /// <summary>
            /// 下载队列锁
            /// </summary>
            protected object mDownloadQuqueLock = new object();
            /// <summary>
            /// 工作数配量锁
            /// </summary>
            protected object mWorkingCountLock = new object();
            /// <summary>
            /// 过滤数变量锁
            /// </summary>
            protected object mFilterCountLock = new object();
            /// <summary>
            /// 运行中数量
            /// </summary>
            protected int mWorkingCount = 0;

            public string ProgressMessage = "";


            /// <summary>
            /// 静态变量实例
            /// </summary>
            public static GatherManager Instance
            {
                // Creates the manager and calls Init on first access. Init only returns true.
                get
                {
                    if (_Instance == null)
                    {
                        _Instance = new GatherManager();
                        _Instance.Init();
                    }
                    return _Instance;
                }
            }

            /// <summary>
            /// Guards every read and write of DownloadTick in the throttle inside
            /// ExecuteDownloadFunction.
            /// </summary>
            public object lockDownloadTick = new object();

            /// <summary>
            /// 添加任务
            /// </summary>
            /// <param name="item"></param>
            public void AddTask(Obremex.Download.MultiTask.MultiTaskItem item)
            {
                // The site is reset before queueing, so a site added again starts from its reset
                // state rather than from its last run.
                item.showTip = true;
                item.site.Reset();
                dqTask.Enqueue(item);
            }
            //解析状态   

            private GatherStatus enuStatus;

            /// <summary>
            /// Written by the task thread and by Cancel, and read by download threads to decide
            /// when the run is over, so its value drives completion.
            /// </summary>
            public GatherStatus Status
            {
                get { return enuStatus; }
                set { enuStatus = value; }
            }

            // 是否允许运行
            private bool lEnableRun;
            public bool EnableRun
            {
                get { return lEnableRun; }
                set { lEnableRun = value; }
            } // 是否运行

            // 是否暂停 
            private bool lIsPause;
            public bool IsPause
            {
                get { return lIsPause; }
                set { lIsPause = value; }
            } // 是否暂停

            private bool lAbortCauseTrial;
            /// <summary>
            /// Set to true only when the unlicensed trial limit stops the downloads. Begin clears
            /// it.
            /// </summary>
            public bool AbortCauseTrial
            {
                get { return lAbortCauseTrial; }
                set { lAbortCauseTrial = value; }
            }

            private int iFinishedCount;
            public int FinishedCount
            {
                get { return iFinishedCount; }
                set { iFinishedCount = value; }
            }

            private int iFailedCount;
            public int FailedCount
            {
                get { return iFailedCount; }
                set { iFailedCount = value; }
            }
            private int iFilterCount;
            public int FilterCount
            {
                get { return iFilterCount; }
                set { iFilterCount = value; }
            }

            /// <summary>
            /// 工作数量
            /// </summary>
            public int WorkingCount
            {
                // Reads under mWorkingCountLock. The setter takes no lock and is only used by
                // Begin to reset the count before any worker starts.
                get
                {
                    int num = 0;
                    lock (this.mWorkingCountLock)
                    {
                        num = this.mWorkingCount;
                    }
                    return num;
                }
                set
                {
                    this.mWorkingCount = value;
                }
            }

            private int intPlanCount;
            /// <summary>
            /// Counts records newly added to the download queue. Retries pass false to
            /// EnqueueDownloadData, so a retried record is not counted twice.
            /// </summary>
            public int PlanCount
            {
                get { return intPlanCount; }
                set { intPlanCount = value; }
            }

            private int intDownloadTick;
            /// <summary>
            /// Counts downloads of files that did not already exist since the last throttle pause.
            /// ExecuteDownloadFunction compares it with the DownloadTick setting.
            /// </summary>
            public int DownloadTick
            {
                get { return intDownloadTick; }
                set { intDownloadTick = value; }
            }

            /// <summary>
            /// Resets every counter and flag before starting the threads, so worker threads never
            /// see the values left from a previous run.
            /// </summary>
            public void Begin()
            {
                EnableRun = true;
                IsPause = false;
                this.PlanCount = 0;
                this.DownloadTick = 0;

                Obremex.CommonLib.App.Global.UpdateRealTime();

                FinishedCount = 0;
                FailedCount = 0;
                WorkingCount = 0;
                FilterCount = 0;
                AbortCauseTrial = false;

                this.Status = GatherStatus.Prepare;

                mtmTask.UseSingleThread = true;
                mtmTask.AddThread(new ExecuteCallbackFunction(this.ExecuteTaskFunction), this, 1, null, null);
                mtmTask.Start();

                string strSetting = Obremex.CommonLib.App.Global.config.getValue("MaxThread"); //最大下载线程数    

                // Defaults to 3 workers when MaxThread is missing or empty. A non-numeric value
                // makes int.Parse throw and Begin stops before the download threads start.
                int MaxThread = string.IsNullOrEmpty(strSetting) ? 3 : int.Parse(strSetting);
                this.mtmDownload.UseSingleThread = true;
                mtmDownload.AddThread(new ExecuteCallbackFunction(this.ExecuteDownloadFunction), this, MaxThread, null, null);
                mtmDownload.Start();
            }

            /// <summary>  设定线程函数   解折imgsrc到下载队列中> 
            /// </summary>  
            /// <param name="param"></param>      
            /// <returns></returns>      
            public bool ExecuteTaskFunction(object param)
            {
                // Returns false once EnableRun has been cleared, either by Cancel or by the
                // download side finishing the run.
                if (!EnableRun)
                {
                    return false;
                }

                Obremex.Download.MultiTask.MultiTaskItem item = null;
                // Takes at most one item per call; an empty queue leaves item null.
                lock (this.mTaskQuqueLock)
                {
                    if (dqTask.Count > 0)
                    {
                        item = dqTask.Dequeue();
                    }
                }

                // An empty task queue means every queued site has been spidered. Switching to
                // Download lets ExecuteDownloadFunction finish once the download queue and the
                // worker count reach zero.
                if (item == null)
                {
                    this.Status = GatherStatus.Download;
                    return false;
                }

                this.Status = GatherStatus.Spider;
                item.site.UpdateProgressMessage();

                item.site.LastMessage = "正在采集...";

                // A successful query still counts as failed if Status became Abort while it ran,
                // for example through Cancel.
                if (item.site.QueryAlbums())
                {
                    if (Status == GatherStatus.Abort)
                    {
                        item.site.LastMessage = "采集异常";
                        //非法界面都会中断
                        return false;
                    }
                    else
                    {
                        item.site.IsSpiderOver = true;
                        item.site.LastMessage = "采集到的图片已添加到下载队列";

                        // With nothing planned, no download will ever mark this site finished, so
                        // it is set to Success here.
                        if (item.site.PlanCount == 0)
                        {
                            item.site.LastMessage = "没有图片需要下载";
                            item.site.Status = DownloadStatus.Success;
                        }
                    }
                }
                else
                {
                    // A failed query sets the whole manager to Abort, not just this site.
                    this.Status = GatherStatus.Abort;
                    item.site.Status = DownloadStatus.Abort;
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 添加一条下载记录到队列中
            /// </summary>
            public void EnqueueDownloadData(GatherObject modelGather, bool isUpdatePlanCount = true)
            {
                // After Cancel or completion, records are dropped instead of being queued.
                if (!EnableRun)
                {
                    return;
                }

                lock (this.mDownloadQuqueLock)
                {
                    // A key that is already pending is ignored. Keys leave htGather when they are
                    // dequeued, so the same record can be queued again for a retry.
                    if (!htGather.ContainsKey(modelGather.Key))
                    {
                        dqDownload.Enqueue(modelGather);
                        htGather.Add(modelGather.Key, modelGather);
                        //如果是新下的再累加
                        if (isUpdatePlanCount)
                        {
                            this.PlanCount++;
                        }
                    }
                }
            }

            public GatherObject DequeueDownloadData()
            {
                GatherObject cgDownload = null;

                lock (this.mDownloadQuqueLock)
                {
                    // DequeueData(1) yields at most one record. Removing its key keeps htGather in
                    // step with the queue and allows a later retry.
                    List<GatherObject> listDownload = dqDownload.DequeueData(1);
                    foreach (GatherObject model in listDownload)
                    {
                        if (htGather.ContainsKey(model.Key))
                        {
                            htGather.Remove(model.Key);
                        }

                        cgDownload = model;
                    }
                }
                return cgDownload;
            }

            /// <summary> 下载数据线程函数  下载
            /// </summary> 
            /// <param name="param"></param>     
            /// <returns></returns>      
            public bool ExecuteDownloadFunction(object param)
            {
                if (!EnableRun)
                {
                    return false;
                }

                //出队 
                GatherObject model = DequeueDownloadData();

                // With no record, the thread keeps polling by returning true while spidering is
                // still running. It finishes only when Status is Download and no worker is busy.
                if (model == null)
                {
                    //如果采集站点都完成了
                    if (this.Status == GatherStatus.Download)
                    {
                        // A busy worker may still put a failed record back in the queue, so the
                        // run ends only when WorkingCount is zero. That sets Over and clears
                        // EnableRun, which stops both loops.
                        lock (this.mDownloadQuqueLock)
                        {
                            //如果没有工作线程，且队列也为空
                            if (WorkingCount == 0)
                            {
                                this.Status = GatherStatus.Over;
                                EnableRun = false;
                                return false;
                            }
                        }
                    }
                    return true;
                }

                // A record with no Album parent, or an album with no Site, is already out of the
                // queue and is simply dropped.
                Album.Album parentAlbum = model.GetParent() as Album.Album;
                if (parentAlbum == null)
                {
                    //继续采集其它页面
                    return true;
                }
                else
                {
                    Site parent = parentAlbum.Parent;
                    if (parent == null)
                    {
                        return true;
                    }


                    // The template licence decides whether the trial cap below applies.
                    bool hasLicense = parent.CurrentTemplate.HasLicense();

                    //如果没有授权则采集数量不能超过一定数量
                    if (Instance.FinishedCount > Global.Instance.TrialCount && !hasLicense)
                    {
                        // Cancel(false) sets Status to Abort and clears the queues, and the trial
                        // flag then records why. With a TrialCount of 50 and no licence, this
                        // fires on the first record taken after FinishedCount reaches 51.
                        lock (this.mDownloadQuqueLock)
                        {
                            Cancel(false);
                            this.AbortCauseTrial = true;
                            return false;
                        }
                    }
                    else
                    {
                        // Both counts rise together under the lock, so the completion check sees
                        // this worker as busy until the decrement below.
                        lock (this.mWorkingCountLock)
                        {
                            WorkingCount++;
                            parent.WorkingCount++;
                        }

                        parent.Status = DownloadStatus.Downloading;
                        parent.UpdateProgressMessage();

                        try
                        {
                            //控制下载速度
                            string strDownloadTick = Obremex.CommonLib.App.Global.config.getValue("DownloadTick"); //达到多少次时暂停

                            if (string.IsNullOrEmpty(strDownloadTick))
                            {
                                strDownloadTick = "20";
                            }

                            string strDownloadTickSpan = Obremex.CommonLib.App.Global.config.getValue("DownloadTickSpan"); //暂停时间

                            if (string.IsNullOrEmpty(strDownloadTickSpan))
                            {
                                strDownloadTickSpan = "1";
                            }

                            // Example: a DownloadTick of 20 and a span of 1.5 give a 1500 ms
                            // pause. After 20 new-file downloads, the next thread to arrive sleeps
                            // while holding lockDownloadTick, so other threads wait at the lock
                            // too. A value of zero or less in either setting turns the throttle
                            // off.
                            int _DownloadTick = int.Parse(strDownloadTick);
                            int _DownloadTickSpan = (int)(double.Parse(strDownloadTickSpan) * 1000);
                            if (_DownloadTick > 0 && _DownloadTickSpan > 0)
                            {
                                lock (this.lockDownloadTick)
                                {
                                    if (DownloadTick >= _DownloadTick)
                                    {
                                        System.Threading.Thread.Sleep(_DownloadTickSpan);
                                        DownloadTick = 0;
                                    }
                                }
                            }

                            // Only files that are not already on disk count toward the throttle,
                            // so skipped existing files do not slow the run down.
                            if (!model.Exist())
                            {
                                lock (this.lockDownloadTick)
                                {
                                    DownloadTick++;
                                }
                            }

                            // The licence is checked again only at some moments of the clock. For
                            // example, at minute 8 and second 26 both tests pass (8 % 4 and 26 %
                            // 13 are zero). In other minutes, such as 7, the check is skipped.
                            if (DateTime.Now.Minute % 4 == 0 || DateTime.Now.Minute % 9 == 0)
                            {
                                if (DateTime.Now.Second % 13 == 0 || DateTime.Now.Millisecond % 50 == 0)
                                {
                                    Obremex.CommonLib.App.Global.UpdateRealTime();

                                    parent.CurrentTemplate.CheckLicense();
                                }
                            }

                            string strDescription = Obremex.CommonLib.App.Global.config.getValue("DownloadDescription");
                            if (string.IsNullOrEmpty(strDescription))
                            {
                                strDescription = "off";
                            }
                            // Only the exact value "on" enables description export. A missing
                            // setting is treated as off.
                            if (strDescription == "on")
                            {
                                model.ExportDescription();
                            }
                            string strSaveOnly = Obremex.CommonLib.App.Global.config.getValue("DownloadSaveOnly");
                            if (string.IsNullOrEmpty(strSaveOnly))
                            {
                                strSaveOnly = "off";
                            }
                            //仅保存模式
                            if (strSaveOnly == "on")
                            {
                                // Save-only mode exports text without downloading anything. Only
                                // the manager's FinishedCount rises here, not the site's.
                                Instance.FinishedCount++;

                                model.ExportTxt();
                            }
                            else
                            {
                                // Results 1 and 2 both count as success. Any other value goes to
                                // the failure or retry branches below.
                                int resultDownload = model.Download(); //下载完成返回1 

                                if (resultDownload == 1 || resultDownload == 2)
                                {
                                    // On success the record is exported, counted on both the
                                    // manager and the site, and then passed through filterFile,
                                    // which may delete the file again.
                                    System.GC.Collect();
                                    // 1.导出
                                    model.ExportTxt();
                                    Instance.FinishedCount++;
                                    parent.FinishedCount++;
                                    // 2.质量判断
                                    filterFile(model);
                                }
                                else if (model.FailedCount >= 1)
                                {
                                    // A record that has already failed once is counted as failed
                                    // on both the manager and the site, and is not queued again.
                                    Instance.FailedCount++;
                                    parent.FailedCount++;
                                }
                                else
                                {
                                    // A first non-success marks the record as failed once and puts
                                    // it back without raising PlanCount. Each record therefore
                                    // gets one retry: the second failure lands in the branch
                                    // above.
                                    model.FailedCount = model.FailedCount + 1;

                                    // 重新加入下载队列
                                    Instance.EnqueueDownloadData(model, false);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception counts as a final failure right away. The record is not
                            // queued again, even on its first attempt.
                            model.FailedCount = model.FailedCount + 1;
                            parent.FailedCount++;
                            Instance.FailedCount++;

                            Obremex.CommonLib.App.Log.OutputException(ex);
                        }
                        
                        // Runs after both success and exception, so the worker count always
                        // returns to its value from before this record.
                        lock (this.mWorkingCountLock)
                        {
                            WorkingCount--;
                            parent.WorkingCount--;
                        }

                        // The site becomes Success only once its spidering has ended and IsOver
                        // reports true.
                        if (parent.IsSpiderOver && parent.IsOver())
                        {
                            parent.Status = DownloadStatus.Success;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// 清空
            /// </summary>
            /// <returns></returns>
            public void Clear()
            {
            }

            /// <summary>
            /// 停止
            /// </summary>
            /// <returns></returns>
            public void Cancel(bool isTrial = false)
            {
                // Clearing EnableRun first makes any worker that is still running return false on
                // its next pass before the queues are emptied.
                EnableRun = false;
                mtmTask.Stop();
                mtmTask.RemoveAllThread();
                mtmDownload.Stop();
                mtmDownload.RemoveAllThread();

                // When isTrial is true, the current Status is kept. Otherwise it becomes Abort.
                if (!isTrial)
                {
                    this.Status = GatherStatus.Abort;
                }

                //清空队列

                Obremex.Download.MultiTask.MultiTaskItem[] downTasksCancel= this.dqTask.ToArray();
                // Sites still waiting in the task queue are marked Abort so they do not stay
                // pending after the queue is cleared.
                foreach (Obremex.Download.MultiTask.MultiTaskItem item in downTasksCancel)
                {
                    item.site.Status = DownloadStatus.Abort;
                }

                // The queue and its key mirror are cleared together under the same lock, so they
                // stay consistent for a later Begin.
                lock (this.mDownloadQuqueLock)
                {
                    dqDownload.Clear();
                    htGather.Clear();
                }
                lock (this.mTaskQuqueLock)
                {
                    dqTask.Clear();
                }
            }

            /// <summary>
            /// 暂停
            /// </summary>
            /// <returns></returns>
            public void Pause()
            {
                // Sets the flag and pauses both thread managers. Resume reverses each step.
                IsPause = true;
                mtmTask.Pause();
                mtmDownload.Pause();
            }

            /// <summary>
            /// 继续
            /// </summary>
            /// <returns></returns>
            public void Resume()
            {
                IsPause = false;
                mtmTask.Resume();
                mtmDownload.Resume();
            }

            /// <summary>
            /// 初始化
            /// </summary>
            /// <returns></returns>
            public bool Init()
            {
                // Does nothing beyond returning true. Instance calls it once after creation.
                return true;
            }

            /// <summary>
            /// Runs after each successful download. It deletes files that fall below the size or
            /// pixel limits and counts them as filtered. Otherwise it may move or copy the file to
            /// a name whose extension matches the real image format.
            /// </summary>
            private void filterFile(GatherObject model)
            {
                bool needdelete = false;
                string strmilimitsize = Obremex.CommonLib.App.Global.config.getValue("MaximumLimitSize"); //最大文件大小限制
                if (!string.IsNullOrEmpty(strmilimitsize) && Obremex.CommonLib.App.Global.config.getValue("MaximumLimitSizeStatus") != "off")
                {
                    // Example: a limit of 100 deletes files under 102400 bytes. A missing
                    // MaximumLimitSizeStatus is not "off", so the limit applies as soon as a size
                    // is configured.
                    long milimitsize = long.Parse(strmilimitsize);
                    long filesize = Obremex.CommonLib.IO.File.GetFileSize(model.Filepath);
                    if (filesize < milimitsize * 1024) //记录文件大小是KB
                    {
                        needdelete = true;
                    }
                }
                string strmagesizelimitw = Obremex.CommonLib.App.Global.config.getValue("MagesizeLimitW");
                string strmagesizelimith = Obremex.CommonLib.App.Global.config.getValue("MagesizeLimitH");
                // Since && binds tighter than ||, the check runs when either dimension is
                // configured and ImageSizeLimitStatus is not "off".
                if (!string.IsNullOrEmpty(strmagesizelimitw) && Obremex.CommonLib.App.Global.config.getValue("ImageSizeLimitStatus") != "off" || !string.IsNullOrEmpty(strmagesizelimith) && Obremex.CommonLib.App.Global.config.getValue("ImageSizeLimitStatus") != "off")
                {
                    Size sizeimg = Obremex.Download.Tools.ImageHelper.Instance.getImageSize(model.Filepath);
                    // A missing dimension becomes 0, which no image is smaller than. Example: a
                    // width of 800 with no height deletes a 640x1200 image, because 640 < 800.
                    int w = string.IsNullOrEmpty(strmagesizelimitw) ? 0 : int.Parse(strmagesizelimitw);
                    int h = string.IsNullOrEmpty(strmagesizelimith) ? 0 : int.Parse(strmagesizelimith);
                    if (sizeimg.Width < w || sizeimg.Height < h)
                    {
                        needdelete = true;
                    }
                }
                if (needdelete)
                {
                    // The deleted file is counted under mFilterCountLock, and the method returns
                    // without any format conversion.
                    System.IO.File.Delete(model.Filepath);
                    lock (this.mFilterCountLock)
                    {
                        FilterCount++;
                        Site parent = model.GetParent() as Site;
                        if (parent != null)
                        {
                            parent.FilterCount++;
                        }
                    }
                    return;
                }

                string strchangepicture = Obremex.CommonLib.App.Global.config.getValue("ChangePictureFormat");
                if (string.IsNullOrEmpty(strchangepicture))
                {
                    strchangepicture = "off";
                }
                // Only the exact value "on" enables renaming by format. A missing setting is
                // treated as off.
                if (strchangepicture == "on")
                {
                    // Image.FromFile keeps the file open until the Dispose in the finally block
                    // below, which must run before the Move or Copy.
                    Image imagetemp = Image.FromFile(model.Filepath);
                    if (imagetemp == null)
                    {
                        Obremex.CommonLib.App.Log.OutputInfo(model.Filepath + ",文件不存在或者不是正确的图片");
                        return;
                    }
                    string filepath = model.Filepath;
                    string foldername = Obremex.CommonLib.IO.Path.getFolder(filepath); //图片目录
                    string fileprefix = Obremex.CommonLib.IO.Path.getFileName(filepath); //图片名称
                    string extname = Obremex.CommonLib.IO.Path.getExtName(filepath); //图片扩展名

                    // The new name is the value from getFileName with a fixed prefix, placed in
                    // the same folder as the original.
                    string newfilepath = "picofjuspider_" + fileprefix;
                    string newfilepath2 = "";
                    string ext = "";
                    try
                    {
                        // The extension comes from the decoded RawFormat, not from the file name.
                        // A format not listed here leaves ext empty.
                        if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                        {
                            ext = ".jpg";
                        }
                        else if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                        {
                            ext = ".gif";
                        }
                        else if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                        {
                            ext = ".png";
                        }
                        else if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                        {
                            ext = ".tif";
                        }
                        else if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                        {
                            ext = ".bmp";
                        }
                        else if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                        {
                            ext = ".emf";
                        }
                        else if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                        {
                            ext = ".icon";
                        }
                        else if (imagetemp.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
                        {
                            ext = ".wmf";
                        }
                        newfilepath2 = foldername + "\\" + newfilepath + ext;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        imagetemp.Dispose();
                    }
                    // The current extension and the detected one are compared case-insensitively.
                    // When they match, the file is left as it is.
                    if (extname.ToLower() == ext.ToLower())
                    {
                        return;
                    }
                    // newfilepath2 is empty only when building it threw inside the try block.
                    if (!string.IsNullOrEmpty(newfilepath2))
                    {
                        string strchangepicturetype = Obremex.CommonLib.App.Global.config.getValue("ChangePictureType");
                        if (string.IsNullOrEmpty(strchangepicturetype))
                        {
                            strchangepicturetype = "mv";
                        }
                        // Move is the default. If the target already exists, the original is
                        // deleted instead, because File.Move throws when the destination exists.
                        // Copy overwrites the target and keeps both files.
                        if (strchangepicturetype == "mv")
                        {
                            if (System.IO.File.Exists(newfilepath2))
                            {
                                System.IO.File.Delete(filepath);
                                return;
                            }
                            System.IO.File.Move(filepath, newfilepath2);
                        }
                        else
                        {
                            System.IO.File.Copy(filepath, newfilepath2, true);
                        }
                    }
                }
            }

        }
    }
}
