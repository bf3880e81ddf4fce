// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Threading;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Runs one worker on its own thread: execute(param) in a loop while EnableRun is true, until
    /// it returns false. The thread is a foreground thread, so work started while the main window
    /// closes (the update download) is finished before the process ends.
    /// </summary>
    public class SingleThreadManager
    {
        private const int SleepTimeOut = 100;

        private volatile bool enableRun;
        private Thread thread;
        private ExecuteCallbackFunction execute;
        private object param;
        private Action<ThreadEvent, object> eventCallback;
        private object eventParam;

        /// <summary>
        /// Lets the worker loop run; false ends it after the current call.
        /// </summary>
        public bool EnableRun
        {
            get { return enableRun; }
            set { enableRun = value; }
        }

        /// <summary>
        /// Creates the worker calling execute(param); Start() starts it. The event callback (may be
        /// null) gets Create and Over with eventParam.
        /// </summary>
        public void CreateThread(Action<ThreadEvent, object> eventCallback, ExecuteCallbackFunction execute, object param, object eventParam)
        {
            this.eventCallback = eventCallback;
            this.execute = execute;
            this.param = param;
            this.eventParam = eventParam;
            thread = new Thread(Run);
            thread.IsBackground = false;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "SingleThreadManager worker";
        }

        /// <summary>
        /// Starts the worker created by CreateThread, once.
        /// </summary>
        public void Start()
        {
            if (thread != null && thread.ThreadState == ThreadState.Unstarted)
            {
                thread.Start();
            }
        }

        private void Run()
        {
            if (eventCallback != null)
            {
                eventCallback(ThreadEvent.Create, eventParam);
            }
            try
            {
                while (enableRun)
                {
                    bool goOn;
                    try
                    {
                        goOn = execute(param);
                    }
                    catch (Exception e)
                    {
                        // Ends the worker: a foreground thread must not loop on a failing call.
                        Log.OutputException(e);
                        goOn = false;
                    }
                    if (!goOn)
                    {
                        break;
                    }
                    Thread.Sleep(SleepTimeOut);
                }
            }
            finally
            {
                if (eventCallback != null)
                {
                    eventCallback(ThreadEvent.Over, eventParam);
                }
            }
        }
    }
}
