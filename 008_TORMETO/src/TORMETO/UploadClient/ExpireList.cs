using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// 要素ごとに有効期限を持つスレッド セーフなリストです。期限切れの要素は参照時に取り除かれます。
    /// </summary>
    internal class ExpireList<T>
    {
        private readonly List<(T Item, DateTime Expires)> m_Items = new();

        /// <summary>
        /// 要素を <paramref name="lifetime"/> の間だけ追加します。
        /// </summary>
        public void Add(T item, TimeSpan lifetime)
        {
            lock (this.m_Items)
            {
                this.m_Items.Add((item, DateTime.Now + lifetime));
            }
        }

        /// <summary>
        /// 期限内で条件に一致する要素をすべて取り除き、取り除いた要素を返します。
        /// </summary>
        public IEnumerable<T> RemoveAll(Func<T, bool> predicate)
        {
            lock (this.m_Items)
            {
                var now = DateTime.Now;
                // Expired items are dropped first, so they are never matched or returned.
                this.m_Items.RemoveAll(x => x.Expires <= now);
                // Copied to a list so the predicate runs once per element and m_Items is not
                // modified while it is being enumerated.
                var removes = this.m_Items.Where(x => predicate(x.Item)).ToList();
                this.m_Items.RemoveAll(x => removes.Contains(x));
                // The result is a copy made under the lock, so callers can enumerate it freely.
                return removes.Select(x => x.Item).ToList();
            }
        }

        /// <summary>
        /// すべての要素を取り除きます。
        /// </summary>
        public void Clear()
        {
            lock (this.m_Items)
            {
                this.m_Items.Clear();
            }
        }
    }
}
