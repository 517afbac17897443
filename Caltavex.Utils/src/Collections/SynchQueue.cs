using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Caltavex.Utils.Collections
{
    /// <summary>
    /// A queue shared by threads: producers enqueue, a consumer waits for items until waiting is
    /// disabled. Enumerating it (under a lock on the queue) lists the items waiting.
    /// </summary>
    public class SynchQueue<T> : IEnumerable<T>
    {
        private readonly Queue<T> items_ = new Queue<T>();
        private bool waitDisabled_;

        /// <summary>
        /// Adds an item and wakes a waiting consumer.
        /// </summary>
        public void Enqueue(T item)
        {
            lock (items_)
            {
                items_.Enqueue(item);
                Monitor.PulseAll(items_);
            }
        }

        /// <summary>
        /// Adds the items in their order and wakes a waiting consumer.
        /// </summary>
        public void Enqueue(ICollection<T> items)
        {
            lock (items_)
            {
                foreach (T item in items)
                {
                    items_.Enqueue(item);
                }
                Monitor.PulseAll(items_);
            }
        }

        /// <summary>
        /// Takes the first item, waiting for one; the default value once waiting is disabled.
        /// </summary>
        public T DequeueWait()
        {
            lock (items_)
            {
                while (items_.Count == 0 && !waitDisabled_)
                {
                    Monitor.Wait(items_);
                }
                return items_.Count == 0 || waitDisabled_ ? default(T) : items_.Dequeue();
            }
        }

        /// <summary>
        /// Takes up to <paramref name="maxItems"/> items, waiting for at least one; an empty
        /// collection once waiting is disabled.
        /// </summary>
        public ICollection<T> DequeueWait(int maxItems)
        {
            List<T> result = new List<T>();
            lock (items_)
            {
                while (items_.Count == 0 && !waitDisabled_)
                {
                    Monitor.Wait(items_);
                }
                while (!waitDisabled_ && items_.Count > 0 && result.Count < maxItems)
                {
                    result.Add(items_.Dequeue());
                }
            }
            return result;
        }

        /// <summary>
        /// Releases every waiting consumer; from now on no call waits.
        /// </summary>
        public void DisableWait()
        {
            lock (items_)
            {
                waitDisabled_ = true;
                Monitor.PulseAll(items_);
            }
        }

        /// <summary>
        /// True when no item waits.
        /// </summary>
        public bool IsEmpty()
        {
            lock (items_)
            {
                return items_.Count == 0;
            }
        }

        /// <summary>
        /// The items waiting, oldest first (a copy).
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (items_)
            {
                return new List<T>(items_).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
