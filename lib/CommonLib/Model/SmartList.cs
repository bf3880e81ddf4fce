// Part of the maker's support library, rebuilt from its callers in src/.
using System.Collections.Generic;

namespace Obremex.CommonLib.Model
{
    /// <summary>
    /// List of items under unique keys, each with a group label, kept in insertion order.
    /// Safe to use from several threads.
    /// </summary>
    public class SmartList<T>
    {
        private class Entry
        {
            public string Key;
            public T Value;
            public string Group;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private readonly Dictionary<string, Entry> byKey = new Dictionary<string, Entry>();

        /// <summary>
        /// Adds value under key in group; an existing key gets the new value and group.
        /// </summary>
        public void Add(string key, T value, string group)
        {
            lock (entries)
            {
                Entry entry;
                if (byKey.TryGetValue(key, out entry))
                {
                    entry.Value = value;
                    entry.Group = group;
                    return;
                }
                entry = new Entry { Key = key, Value = value, Group = group };
                entries.Add(entry);
                byKey.Add(key, entry);
            }
        }

        /// <summary>
        /// True when key is present.
        /// </summary>
        public bool IsIn(string key)
        {
            lock (entries)
            {
                return key != null && byKey.ContainsKey(key);
            }
        }

        /// <summary>
        /// Values of one group in insertion order; an empty list when there are none.
        /// </summary>
        public List<T> GetValueByGroup(string group)
        {
            lock (entries)
            {
                List<T> result = new List<T>();
                foreach (Entry entry in entries)
                {
                    if (entry.Group == group)
                    {
                        result.Add(entry.Value);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Removes the entry under key, if any.
        /// </summary>
        public void Remove(string key)
        {
            lock (entries)
            {
                Entry entry;
                if (byKey.TryGetValue(key, out entry))
                {
                    entries.Remove(entry);
                    byKey.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes everything.
        /// </summary>
        public void Clear()
        {
            lock (entries)
            {
                entries.Clear();
                byKey.Clear();
            }
        }
    }
}
