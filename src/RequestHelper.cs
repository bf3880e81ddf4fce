/*
 * Keeps one shared helper that runs a background polling call to User.Instance.Pump with the
 * global token. LaunchTask registers execute_task on a MultiThreadManager only when it has no
 * thread, sets the idle time from configuration, starts it, and turns the run flag on.
 * execute_task does nothing while the flag is off or trial mode is set, and a shared timestamp
 * spaces the pump calls apart. stop and close remove the thread, clear the flag and stop the
 * manager.
 */
using System;
using System.Net;
using Obremex.CommonLib.App;
using Obremex.CommonLib.IO;
using Obremex.CommonLib.Util;
using Obremex.Framework;

namespace Obremex.Download
{
    /// <summary>
    /// 后台请求管理
    /// </summary>
    public class RequestHelper
    {
        /// <summary>
        /// Created on first access to Instance and reused afterwards.
        /// </summary>
        private static RequestHelper _Instance;
        /// <summary>
        /// 获取单例
        /// </summary>
        public static RequestHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RequestHelper();
                }
                return _Instance;
            }
        }

        //后台执行的线程
        private MultiThreadManager mtmExecute;

        private CookieContainer cc = new CookieContainer();

        private DateTime dtLastRequestTime4Pump = DateTime.Now;

        /// <summary>
        /// 构造
        /// </summary>
        public RequestHelper()
        {
            //初始化
            mtmExecute = new MultiThreadManager();
            // Starting the clock at construction makes the first pump wait like any later one.
            dtLastRequestTime4Pump = DateTime.Now;

            //init
            EnableRunTask = false;
        }

        private bool eg;
        /// <summary>
        /// 是否允许执行任务
        /// </summary>
        public bool EnableRunTask
        {
            get { return eg; }
            set { eg = value; }
        }

        /// <summary>
        /// 开始后台任务
        /// </summary>
        public void LaunchTask()
        {
            // Repeat calls add no second thread; they only turn the run flag back on.
            if (mtmExecute.GetThreadCount() == 0)
            {
                //设置轮询时间
                string sTimeout = Obremex.CommonLib.App.Global.config.getValue("request_5_pump_idle_tm");
                // A missing setting uses 10000; a non-numeric value makes int.Parse throw.
                int iTimeout = string.IsNullOrEmpty(sTimeout) ?
                    10000 : 
                    int.Parse(sTimeout);
                mtmExecute.ChangeSleepTimeOut(iTimeout);

                //add
                mtmExecute.AddThread(execute_task, null, 1, null, null);

                //开始后台线程
                mtmExecute.Start();
            }

            //初始化
            EnableRunTask = true;
        }

        /// <summary>
        /// 暂停/恢复任务线程
        /// </summary>
        public void PauseOrResumeTask()
        {
            if (mtmExecute.IsPause)
            {
                mtmExecute.Resume();
            }
            else
            {
                mtmExecute.Pause();
            }
        }

        /// <summary>
        /// 执行任务线程函数
        /// </summary>
        /// <returns></returns>
        public bool execute_task(object param)
        {
            try
            {
                // The method returns true on every path, including after an exception.
                if (!EnableRunTask) { return true; }
                if (Obremex.CommonLib.App.Global.IsTrial) { return true; }

                string sRet;
                // This reads only the Minutes component (0–59) of the elapsed span; for example,
                // 10 minutes 30 seconds gives 10 and triggers a pump.
                if ((DateTime.Now - dtLastRequestTime4Pump).Minutes >= 10)
                {
                    sRet = User.Instance.Pump(Obremex.CommonLib.App.Global.Token);
                    // An empty reply sets the offline flag, "invalid_token" and "pause" do nothing
                    // more, and any other reply refreshes the timestamp.
                    switch (sRet)
                    {
                        //网络异常
                        case "":
                            Global.Instance.IsOffLine = true;
                            break;
                        //非法 token
                        case "invalid_token":
                        //用户暂停
                        case "pause":
                            break;
                        default:
                            dtLastRequestTime4Pump = DateTime.Now;
                            break;
                    }
                    // Every reply except "none" is logged with the local time.
                    if (sRet != "none")
                    {
                        Log.OutputInfo(string.Format("{0} Pump请求返回值：{1}",
                            DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                            sRet));
                    }
                    // The timestamp is reset after every attempt, whatever the reply, so the next
                    // pump waits again.
                    dtLastRequestTime4Pump = DateTime.Now;
                }
                return true;
            }
            catch (Exception e)
            {
                Log.OutputInfo("请求Pump返回结果发生异常!");
                Log.OutputException(e);
                return true;
            }
        }

        /// <summary>
        /// 关闭后台线程
        /// </summary>
        /// <returns></returns>
        public void stop()
        {
            // Threads are removed and the flag cleared before the manager stops, so a run that
            // checks the flag after this point returns without pumping.
            mtmExecute.RemoveAllThread();
            EnableRunTask = false;
            mtmExecute.Stop();
        }

        /// <summary>
        /// 关闭资源
        /// </summary>
        public void close()
        {
            // Closing does only what stop does.
            stop();
        }

    }//end class
}//end file
