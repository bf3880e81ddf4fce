// Part of the maker's support library, rebuilt from its callers in src/.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Runs registered workers, each on its own background thread. A worker calls its execute
    /// function in a loop, sleeping between calls; it ends when the function returns false or
    /// the manager is stopped. Stop never waits for a thread, so a worker may stop its own manager.
    /// </summary>
    public class MultiThreadManager
    {
        /// <summary>
        /// One registered worker.
        /// </summary>
        private class Worker
        {
            public ExecuteCallbackFunction Execute;
            public object Param;
            public Action<ThreadEvent, object> EventCallback;
            public object EventParam;
            public Thread Thread;
            public bool Stopped;
        }

        private readonly object syncRoot = new object();
        private readonly List<Worker> workers = new List<Worker>();
        private int sleepTimeOut = 100;
        private bool isPause;

        /// <summary>
        /// Kept for the callers; every worker runs on its own thread whatever the value.
        /// </summary>
        public bool UseSingleThread { get; set; }

        /// <summary>
        /// True while paused.
        /// </summary>
        public bool IsPause
        {
            get
            {
                lock (syncRoot)
                {
                    return isPause;
                }
            }
        }

        /// <summary>
        /// Registers threadCount workers calling execute(param); Start() starts them. The event
        /// callback (may be null) gets Create and Over with eventParam.
        /// </summary>
        public void AddThread(ExecuteCallbackFunction execute, object param, int threadCount, Action<ThreadEvent, object> eventCallback, object eventParam)
        {
            lock (syncRoot)
            {
                for (int i = 0; i < threadCount; i++)
                {
                    Worker worker = new Worker();
                    worker.Execute = execute;
                    worker.Param = param;
                    worker.EventCallback = eventCallback;
                    worker.EventParam = eventParam;
                    workers.Add(worker);
                }
            }
        }

        /// <summary>
        /// Starts the registered workers not started yet, and ends a pause.
        /// </summary>
        public void Start()
        {
            lock (syncRoot)
            {
                isPause = false;
                foreach (Worker worker in workers)
                {
                    if (worker.Thread == null)
                    {
                        Worker current = worker;
                        worker.Thread = new Thread(() => Run(current));
                        worker.Thread.IsBackground = true;
                        // Workers may open dialogs (album selection, web login).
                        worker.Thread.SetApartmentState(ApartmentState.STA);
                        worker.Thread.Name = "MultiThreadManager worker";
                        worker.Thread.Start();
                    }
                }
                Monitor.PulseAll(syncRoot);
            }
        }

        /// <summary>
        /// Tells every worker to end after its current call and ends a pause; does not wait.
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                isPause = false;
                foreach (Worker worker in workers)
                {
                    worker.Stopped = true;
                }
                Monitor.PulseAll(syncRoot);
            }
        }

        /// <summary>
        /// Holds the workers before their next call.
        /// </summary>
        public void Pause()
        {
            lock (syncRoot)
            {
                isPause = true;
            }
        }

        /// <summary>
        /// Lets paused workers go on.
        /// </summary>
        public void Resume()
        {
            lock (syncRoot)
            {
                isPause = false;
                Monitor.PulseAll(syncRoot);
            }
        }

        /// <summary>
        /// Drops every registered worker; running ones end after their current call.
        /// </summary>
        public void RemoveAllThread()
        {
            lock (syncRoot)
            {
                foreach (Worker worker in workers)
                {
                    worker.Stopped = true;
                }
                workers.Clear();
                Monitor.PulseAll(syncRoot);
            }
        }

        /// <summary>
        /// Number of registered workers that have not ended.
        /// </summary>
        public int GetThreadCount()
        {
            lock (syncRoot)
            {
                return workers.Count;
            }
        }

        /// <summary>
        /// Sets the sleep between two calls of a worker, in milliseconds (default 100).
        /// </summary>
        public void ChangeSleepTimeOut(int milliseconds)
        {
            lock (syncRoot)
            {
                sleepTimeOut = milliseconds < 0 ? 0 : milliseconds;
            }
        }

        private void Run(Worker worker)
        {
            if (worker.EventCallback != null)
            {
                worker.EventCallback(ThreadEvent.Create, worker.EventParam);
            }
            try
            {
                while (WaitWhilePaused(worker))
                {
                    bool goOn;
                    try
                    {
                        goOn = worker.Execute(worker.Param);
                    }
                    catch (Exception e)
                    {
                        // Logged and called again, so one bad item does not end the worker.
                        Log.OutputException(e);
                        goOn = true;
                    }
                    if (!goOn || !SleepBetweenCalls(worker))
                    {
                        break;
                    }
                }
            }
            finally
            {
                lock (syncRoot)
                {
                    workers.Remove(worker);
                }
                if (worker.EventCallback != null)
                {
                    worker.EventCallback(ThreadEvent.Over, worker.EventParam);
                }
            }
        }

        /// <summary>
        /// Waits while paused; false once the worker is stopped.
        /// </summary>
        private bool WaitWhilePaused(Worker worker)
        {
            lock (syncRoot)
            {
                while (isPause && !worker.Stopped)
                {
                    Monitor.Wait(syncRoot);
                }
                return !worker.Stopped;
            }
        }

        /// <summary>
        /// Sleeps sleepTimeOut ms, waking early when stopped; false once the worker is stopped.
        /// </summary>
        private bool SleepBetweenCalls(Worker worker)
        {
            lock (syncRoot)
            {
                DateTime end = DateTime.UtcNow.AddMilliseconds(sleepTimeOut);
                while (!worker.Stopped)
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                    {
                        break;
                    }
                    Monitor.Wait(syncRoot, left);
                }
                return !worker.Stopped;
            }
        }
    }
}
