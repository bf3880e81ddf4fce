// Part of the maker's support library, rebuilt from its callers in src/.

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Body of a worker thread, called again and again with the same param. Returning true keeps
    /// the worker going (after the manager's sleep); returning false ends that worker.
    /// </summary>
    public delegate bool ExecuteCallbackFunction(object param);

    /// <summary>
    /// Events of a worker thread, passed to the optional event callback of the thread managers.
    /// </summary>
    public enum ThreadEvent
    {
        /// <summary>
        /// The worker thread has started.
        /// </summary>
        Create,

        /// <summary>
        /// The worker thread has ended.
        /// </summary>
        Over
    }
}
