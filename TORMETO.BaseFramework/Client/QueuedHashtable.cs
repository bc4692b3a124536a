/*
 * Keeps a bounded key/value map that evicts entries in insertion order. A Dictionary holds the
 * values and a LinkedList holds the keys oldest-first, and every path that adds or removes a key
 * updates both so they stay in step. Only new keys are appended to the queue, so overwriting an
 * existing key keeps its original place. Eviction therefore follows first insertion, not last use.
 */
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 容量を超えると最も古く追加した要素から捨てるハッシュテーブル（行バッファ用）。
	/// </summary>
	public class QueuedHashtable<TKey, TValue>
	{
		#region フィールド

		private readonly Dictionary<TKey, TValue> m_Items = new Dictionary<TKey, TValue>();
		private readonly LinkedList<TKey> m_Queue = new LinkedList<TKey>();
		private int m_Capacity;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 容量を指定して作成します。
		/// </summary>
		public QueuedHashtable(int capacity)
		{
			this.m_Capacity = capacity;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 保持できる要素数。減らすと古い要素から捨てます。
		/// </summary>
		public int Capacity
		{
			get { return this.m_Capacity; }
			set
			{
				this.m_Capacity = value;
				// Trim(0) drops the oldest entries until the count fits the new capacity; lowering
				// it from 5 to 3 with 5 items removes the two oldest.
				this.Trim(0);
			}
		}

		/// <summary>
		/// 要素数。
		/// </summary>
		public int Count
		{
			get { return this.m_Items.Count; }
		}

		/// <summary>
		/// キーの一覧（複写）。
		/// </summary>
		public ICollection<TKey> Keys
		{
			get { return new List<TKey>(this.m_Items.Keys); }
		}

		/// <summary>
		/// 値。ないキーは既定値を返します。新しいキーの設定で容量を超えると最も古い要素を捨てます。
		/// </summary>
		public TValue this[TKey key]
		{
			get
			{
				TValue value;
				this.m_Items.TryGetValue(key, out value);
				return value;
			}
			set
			{
				if (!this.m_Items.ContainsKey(key))
				{
					// Trim(1) makes room before the add: at capacity 3 with 3 items, 3 < 3 + 1
					// holds once, so exactly the oldest key is evicted.
					this.Trim(1);
					this.m_Queue.AddLast(key);
				}
				this.m_Items[key] = value;
			}
		}

		#endregion

		#region メソッド

		/// <summary>
		/// キーがあるかどうか。
		/// </summary>
		public bool ContainsKey(TKey key)
		{
			return this.m_Items.ContainsKey(key);
		}

		/// <summary>
		/// キーの要素を削除します。
		/// </summary>
		public bool Remove(TKey key)
		{
			this.m_Queue.Remove(key);
			return this.m_Items.Remove(key);
		}

		/// <summary>
		/// すべて削除します。
		/// </summary>
		public void Clear()
		{
			this.m_Items.Clear();
			this.m_Queue.Clear();
		}

		// 追加する数の空きができるまで古い要素を捨てる（容量 0 以下は無制限）
		private void Trim(int adding)
		{
			// A capacity of 0 or less turns eviction off, and the queue check stops the loop once
			// nothing is left to drop.
			while (0 < this.m_Capacity && this.m_Capacity < this.m_Items.Count + adding && 0 < this.m_Queue.Count)
			{
				this.m_Items.Remove(this.m_Queue.First.Value);
				this.m_Queue.RemoveFirst();
			}
		}

		#endregion
	}
}
