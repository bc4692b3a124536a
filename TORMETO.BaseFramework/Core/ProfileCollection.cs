/*
 * Stores named items in a case-insensitive dictionary and keeps their names in a list in first-use
 * order. Reading the indexer with an unknown name calls the factory passed to the constructor,
 * stores its result and appends the name, so even a plain read adds an item. Enumeration walks the
 * name list and looks each name up in the dictionary, so the two stores must change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 名前で引くプロファイルの要素の集まり。ない名前は引いたときに作ります。
	/// </summary>
	public class ProfileCollection<T> : IEnumerable<T>
	{
		#region フィールド

		private readonly Func<string, T> m_Factory;
		private readonly Dictionary<string, T> m_Items = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> m_Order = new List<string>();

		#endregion

		#region コンストラクタ

		internal ProfileCollection(Func<string, T> factory)
		{
			this.m_Factory = factory;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 名前の要素（なければ作成）。
		/// </summary>
		public T this[string name]
		{
			get
			{
				T item;
				if (!this.m_Items.TryGetValue(name, out item))
				{
					item = this.m_Factory(name);
					this.m_Items.Add(name, item);
					this.m_Order.Add(name);
				}
				return item;
			}
		}

		/// <summary>
		/// 要素数。
		/// </summary>
		public int Count
		{
			get { return this.m_Items.Count; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 名前の要素があるかどうか。
		/// </summary>
		public bool Contains(string name)
		{
			return this.m_Items.ContainsKey(name);
		}

		/// <summary>
		/// 名前の要素を取り除きます。
		/// </summary>
		internal void Remove(string name)
		{
			if (this.m_Items.Remove(name))
			{
				// The list is matched ignoring case because it holds the spelling first used,
				// which may differ in case from name.
				this.m_Order.RemoveAll(item => string.Equals(item, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>
		/// 列挙子。
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			foreach (string name in this.m_Order)
			{
				yield return this.m_Items[name];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
