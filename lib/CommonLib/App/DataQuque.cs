// Part of the maker's support library, rebuilt from its callers in src/.
using System.Collections.Generic;

namespace Obremex.CommonLib.App
{
    /// <summary>
    /// Queue whose members used by the program are thread-safe, with DequeueData to take several
    /// items at once.
    /// </summary>
    public class DataQuque<T> : Queue<T>
    {
        private readonly object syncRoot = new object();

        /// <summary>
        /// Number of queued items.
        /// </summary>
        public new int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return base.Count;
                }
            }
        }

        /// <summary>
        /// Adds an item at the end.
        /// </summary>
        public new void Enqueue(T item)
        {
            lock (syncRoot)
            {
                base.Enqueue(item);
            }
        }

        /// <summary>
        /// Takes the first item; throws when empty, like Queue.
        /// </summary>
        public new T Dequeue()
        {
            lock (syncRoot)
            {
                return base.Dequeue();
            }
        }

        /// <summary>
        /// Copy of the queued items in order.
        /// </summary>
        public new T[] ToArray()
        {
            lock (syncRoot)
            {
                return base.ToArray();
            }
        }

        /// <summary>
        /// Removes every item.
        /// </summary>
        public new void Clear()
        {
            lock (syncRoot)
            {
                base.Clear();
            }
        }

        /// <summary>
        /// Takes up to count items from the front; an empty list when the queue is empty.
        /// </summary>
        public List<T> DequeueData(int count)
        {
            List<T> list = new List<T>();
            lock (syncRoot)
            {
                while (list.Count < count && base.Count > 0)
                {
                    list.Add(base.Dequeue());
                }
            }
            return list;
        }
    }
}
