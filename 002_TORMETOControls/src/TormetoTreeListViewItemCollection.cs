/*
 * Holds either a tree item's children or the view's top-level items, kept in tree order, and
 * mirrors the visible part into the owner list view's flat row list. The Insert, Set, Remove and
 * Clear overrides keep parent links, levels and rows in step with the stored list. SetExpandState
 * flips the expand flag and then calls InsertItemsByExpand or RemoveItemsByCollapse, which recurse
 * through each item's InsertCascadeItems or RemoveCascadeItems. Row positions are derived by
 * summing the ExpandedCount of preceding siblings.
 */
namespace TORMETO.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Forms;

	/// <summary>
	/// コレクションに含めることができるPcaTreeListViewItemのコレクションを表します。
	/// </summary>
	public class TormetoTreeListViewItemCollection : Collection<TormetoTreeListViewItem>
	{
		/// <summary>このコレクションの親アイテム</summary>
		private readonly TormetoTreeListViewItem m_Parent;
		/// <summary>コレクションが表示されているPcaTreeListView</summary>
		private TormetoTreeListView m_Owner;
		/// <summary>子アイテムが展開されているかどうか</summary>
		private bool m_Expand;

		#region "コンストラクタ"
		
			/// <summary>
			/// TormetoTreeListViewItemCollectionクラスの新しいインスタンスを初期化します
			/// </summary>
			/// <param name="parent">TormetoTreeListViewItemCollectionクラスのオーナー</param>
			internal TormetoTreeListViewItemCollection(TormetoTreeListViewItem parent)
			{
				// A child collection knows its parent item and receives its owner later through
				// the Owner setter.
				this.m_Parent = parent;
			}

			/// <summary>
			/// TormetoTreeListViewItemCollectionクラスの新しいインスタンスを初期化します
			/// </summary>
			/// <param name="owner">TormetoTreeListView</param>
			internal TormetoTreeListViewItemCollection(TormetoTreeListView owner)
			{
				// A top-level collection has an owner and a null Parent; the rest of this class
				// uses Parent == null to mean top level.
				this.m_Owner = owner;
			}
		#endregion

		/// <summary>
		/// このコレクションの親アイテムを取得します
		/// </summary>
		public TormetoTreeListViewItem Parent
		{
			get
			{
				return this.m_Parent;
			}
		}

		/// <summary>
		/// このコレクションが表示されているPcaTreeListViewを取得します
		/// </summary>
		public TormetoTreeListView Owner
		{
			get
			{
				return this.m_Owner;
			}
			internal set
			{
				if (this.m_Owner != value)
				{
					this.m_Owner = value;

					// コレクション内のアイテムとコレクション(これ自身)のOwnerが違うなら、アイテムのOwnerに設定する
					foreach (TormetoTreeListViewItem item in this)
					{
						// Each item's Owner setter passes the view on to that item's own children,
						// so the assignment covers the whole subtree.
						if(item.Owner != this.Owner){
							item.Owner = this.Owner;
						}
					}
				}
			}
		}

		/// <summary>
		/// このコレクションに属する子アイテムが表示されているかどうかを指定します
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				// An empty collection reports collapsed, whatever m_Expand holds.
				if (this.Count <= 0)
				{
					return false;
				}

				return this.m_Expand;
			}
		}

		/// <summary>
		/// 指定したアイテム名を持つPcaTreeListViewItemを取得します
		/// </summary>
		public TormetoTreeListViewItem this[string itemName]
		{
			get
			{
				if (string.IsNullOrEmpty(itemName))
				{
					return null;
				}
				// Here Items is Collection<T>'s inner list, not a child collection. The first item
				// with a matching Name wins, and a null or empty name returns null.
				foreach (TormetoTreeListViewItem item in this.Items)
				{
					if (item.Name == itemName)
					{
						return item;
					}
				}
				return null;
			}
		}

		#region "Collection<T>クラスのOverrideメソッド"
		
			/// <summary>
			/// 指定したインデックス位置にアイテムを挿入します
			/// </summary>
			/// <param name="index">挿入を開始する、0から始まるインデックス</param>
			/// <param name="item">挿入するPcaTreeListViewItem</param>
			protected override void InsertItem(int index, TormetoTreeListViewItem item)
			{
				if (item == null)
				{
					throw new ArgumentNullException("item");
				}

				// index == Count is accepted, which appends the item.
				if (index < 0 || this.Count < index)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				// The item is stored first; the later row calculation sums only the siblings
				// before index, so the new item itself is not counted.
				base.InsertItem(index, item);
				this.SetParentCore(item);

				if (this.Owner != null)
				{
					// Without an owner, only the tree is updated and no row is created here.
					this.SetOwnerCore(index, item);
				}
			}

			/// <summary>
			/// 指定したインデックス位置にあるアイテムを置き換えます
			/// </summary>
			/// <param name="index">置き換えるアイテムの、0から始まるインデックス</param>
			/// <param name="item">インデックス指定があるアイテムを置き換える値</param>
			protected override void SetItem(int index, TormetoTreeListViewItem item)
			{
				if (item == null)
				{
					throw new ArgumentNullException("item");
				}

				// Unlike insertion, index must point at an existing element.
				if (index < 0 || this.Count <= index)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				// The old item stays in the list until base.SetItem at the end, so row positions
				// are computed while it still occupies the slot.
				TormetoTreeListViewItem oldItem = base[index];
				this.SetParentCore(item);

				if (this.Owner != null)
				{
					ListView listView = this.Owner;

					listView.BeginUpdate();
					if (oldItem.Items != null && oldItem.Items.Count > 0)
					{
						// Descendant rows of the replaced item are removed first, and its own row
						// after, so the new item can take its place.
						oldItem.RemoveCascadeItems(false);
					}
					listView.Items.Remove(oldItem);
					this.SetOwnerCore(index, item);
					listView.EndUpdate();
				}

				base.SetItem(index, item);
			}

			/// <summary>
			/// 指定したインデックス位置にあるアイテムを削除します
			/// </summary>
			/// <param name="index">削除する要素の、0から始まるインデックス</param>
			protected override void RemoveItem(int index)
			{
				if (index < 0 || this.Count <= index)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				TormetoTreeListViewItem item = base[index];
				if (item == null)
				{
					return;
				}

				// Descendant rows are removed with collapse = false, so the descendants keep their
				// expand flags.
				if (item.Items != null && item.Items.Count > 0)
				{
					// 子アイテムをクリアするので、非表示にする
					item.RemoveCascadeItems(false);
				}

				if (this.Owner != null)
				{
					// Ownerの再表示処理(↑のクリアについてはRemoveCascadeItemsメソッドで処理済み)
					ListView listView = this.Owner;
					listView.BeginUpdate();
					listView.Items.Remove(item);
					listView.EndUpdate();
				}

				// Clearing Parent resets the indent to 0; together with Level = 0, this makes a
				// later SetParentCore compute a fresh level from the new parent.
				item.Parent = null;
				item.Level = 0;

				// Itemによってコントロール数が違うので、親アイテムをクリアしたとしても選択は残る
				if (item.Selected)
				{
					item.Selected = false;
				}

				// The stored element is removed last, after all of its rows are gone.
				base.RemoveItem(index);
			}

			/// <summary>
			/// リストアイテムを削除します
			/// </summary>
			protected override void ClearItems()
			{
				// 親の場合、子アイテムは削除
				if (this.Items != null && this.Items.Count > 0)
				{
					// Each child's own collection is cleared first, recursing through ClearItems,
					// so deeper rows leave the view before their parents' rows.
					foreach (TormetoTreeListViewItem item in this.Items)
					{
						item.Items.Clear();
					}
				}

				// ここでは明示的にコントロールのアイテム数が少ないのでItems.Removeのメソッドを使用
				if (this.Owner != null)
				{
					ListView listView = this.Owner;

					listView.BeginUpdate();
					foreach (TormetoTreeListViewItem item in this)
					{
						listView.Items.Remove(item);
					}
					listView.EndUpdate();
				}

				base.ClearItems();
			}
		#endregion
		#region "Internalメソッド"
		
			/// <summary>
			/// 子アイテムの折りたたみと展開を行います
			/// </summary>
			/// <param name="expand">子アイテムを追加するのか削除するのか図を指定。trueで展開、falseで折りたたみ</param>
			/// <param name="cascadeChildren">子アイテム全てを再帰的に設定するかどうか</param>
			internal void SetExpandState(bool expand, bool cascadeChildren)
			{
				// 親に対してしかメソッドが呼ばれない
				if (this.Count <= 0)
				{
					// With no children, the flag is reset and nothing else happens.
					this.m_Expand = false;
					return;
				}

				bool isChanged = false;

				if (this.m_Expand != expand)
				{
					this.m_Expand = expand;
					isChanged = true;
				}

				// With cascade, the work runs even when this flag is unchanged, so the descendants
				// are still forced. Owner must be non-null here.
				if (isChanged || cascadeChildren)
				{
					this.Owner.BeginUpdate();
					if (this.m_Expand)
					{
						// 子をOwnerのListViewコレクションに挿入
						// また、子アイテムの展開や子アイテムのExpandStateプロパティ復元等も行われる。
						int visualCount = this.InsertItemsByExpand(cascadeChildren);
						// 親アイテムのインデックスを取得
						int startIndex = ((ListViewItem)this.Parent).Index;
						// Example: parent on row 4 with 3 rows inserted; row 7 is scrolled into
						// view, then row 4, so the last child and the parent both end up visible.
						int displayIndex = startIndex + visualCount;

						// 親が存在している場合
						if (startIndex >= 0 && displayIndex >= 0)
						{
							// 展開した子アイテムにフォーカスする
							this.Owner.EnsureVisible(displayIndex);
							// 親にフォーカスを戻す
							this.Owner.EnsureVisible(startIndex);
						}

						// afterデリゲートコール（allowExpand = true）
						this.Owner.CallAfterExpandEvent(this.Parent);
					}
					else
					{
						// 子をOwnerのListViewコレクションから削除
						this.RemoveItemsByCollapse(cascadeChildren);

						// afterコール
						this.Owner.CallAfterCollapsEvent(this.Parent);
					}

					this.Owner.EndUpdate();
				}
			}

		// ↓ここの再帰メソッド。TormetoTreeListViewItem.InsertCascadeItemsメソッドに呼ばれる
		// 子アイテムのデータをOwnerのコレクションに挿入する
		// 親が展開されているかどうかは問わない
		/// <summary>
		/// 属する子アイテムをすべて挿入します。
		/// 属する子アイテムをOwnerのアイテムコレクションに挿入する処理を再帰的に行う
		/// TormetoTreeListViewItemCollectionクラスのRemoveItemsByCollapseメソッドと対になる処理
		/// </summary>
		/// <param name="expandChildren">属する子アイテムのExpandプロパティを有効にするかどうか</param>
		/// <returns>挿入されたアイテムのカウント数</returns>
		internal int InsertItemsByExpand(bool expandChildren)
		{
			// Owner(親のOwnerと同じもの)
			ListView listView = this.Owner;

			if (expandChildren)
			{
				// A cascading expand sets this flag; otherwise the stored flag is kept.
				this.m_Expand = true;
			}

			// 親アイテムのインデックスを取得
			int startIndex = listView.Items.IndexOf(this.Parent);

			// The parent has no row, for example under a collapsed ancestor, so nothing is
			// inserted and 0 is returned.
			if (startIndex < 0)
			{
				return 0;
			}

			// 挿入開始インデックス(計算しながら変更)
			int insertIndex = startIndex;

			foreach (TormetoTreeListViewItem item in this)
			{
				bool isChildContainsByParent = false;
				// ListViewに子アイテムが含まれないなら追加する
				if (!listView.Items.Contains(item))
				{
					// Each missing child goes directly after the last row placed so far.
					listView.Items.Insert(++insertIndex, item);
					isChildContainsByParent = true;
				}

				// 子アイテムを追加した、もしくは子アイテムを展開する場合
				if (isChildContainsByParent || expandChildren)
				{
					// 子アイテムと再帰する
					int visualCount = item.InsertCascadeItems(expandChildren);
					// Grandchild rows push the position forward. Example: parent on row 2 with a
					// leaf A and an expanded B that has two leaves gives A=3, B=4 and the leaves
					// on 5 and 6, and the method returns 4.
					insertIndex += visualCount;
				}
			}

			// The result is the number of rows now following the parent that this pass accounted
			// for.
			return insertIndex - startIndex;
		}

		// ↑TormetoTreeListViewItem.RemoveCascadeItemsメソッドに呼ばれるメソッド
		// 子アイテムのデータをOwnerのコレクションから削除する
		/// <summary>
		/// 属する子アイテムをすべて削除します
		/// 属する子アイテムをOwnerのアイテムコレクションから削除する処理を再帰的に行う
		/// TormetoTreeListViewItemCollectionクラスのInsertItemsByExpandメソッドと対になる処理
		/// </summary>
		/// <param name="collapseChildren">属する子アイテムのExpandedプロパティを無効にするかどうか</param>
		internal void RemoveItemsByCollapse(bool collapseChildren)
		{
			// これ＝'子コレクション'
			// Owner(親のOwnerと同じもの)
			ListView listView = this.Owner;

			if (collapseChildren)
			{
				// With collapse = false, descendants keep their flags, so a later expand can bring
				// back the same layout.
				this.m_Expand = false;
			}

			foreach (TormetoTreeListViewItem item in this)
			{
				// 常に存在チェックして削除するので、呼出し元で存在チェックしなくて大丈夫
				if (listView != null)
				{
					listView.Items.Remove(item);
				}

				// 折りたたみと同時に、ハイライト状態も解除させる
				if (item.Selected)
				{
					// A removed row's selection is cleared so hidden items do not stay selected.
					item.Selected = false;
				}

				// 子アイテムを削除
				item.RemoveCascadeItems(collapseChildren);
			}
		}

		#endregion
		#region "Privateメソッド"

		/// <summary>
		/// InsertItem・SetItemメソッドで使用
		/// TormetoTreeListViewItemインスタンスの親アイテムとレベルをセットします
		/// </summary>
		/// <param name="item">TormetoTreeListViewItem</param>
		private void SetParentCore(TormetoTreeListViewItem item)
		{
			// The Parent setter runs first, so the Level assignments below are measured against
			// the new parent.
			item.Parent = this.Parent;

			if (item.Indent == 0)
			{
				// A fresh item goes one level below its parent, or to level 0 at the top; under a
				// level-1 parent, this stores an indent of 1.
				item.Level = this.Parent == null ? 0 : this.Parent.Level + 1;
			}
			else
			{
				// A nonzero Indent is reused as an absolute level. With Indent 2 under a parent at
				// level 1, Level becomes 2 and the stored indent becomes 1.
				item.Level = item.Indent;
			}
		}

		/// <summary>
		/// InsertItem・SetItemメソッドで使用
		/// TormetoTreeListViewItemインスタンスのオーナーをセットし、リストビューに挿入します
		/// </summary>
		/// <param name="insertIndex">挿入された要素を含む、0から始まるインデックス</param>
		/// <param name="item">追加されたPcaTreeListViewItem</param>
		private void SetOwnerCore(int insertIndex, TormetoTreeListViewItem item)
		{
			// 子アイテムのオーナーがセット先のオーナーと違ううなら設定する
			if(item.Owner != this.Owner){
				// Setting the owner also passes it down to the item's whole subtree.
				item.Owner = this.Owner;
			}

			// 表示側Owner
			ListView listView = this.Owner;

			// 既にリストビューに入っているなら、追加せず復帰する
			if (listView.Items.Contains(item))
			{
				// An item that already has a row is left where it is.
				return;
			}

			// Ownerから親アイテムのインデックスを検索する
			int parentIndex = listView.Items.IndexOf(this.Parent);

			// Visual挿入位置を計算する
			int insertOwnerIndex = this.GetListViewInsertIndex(insertIndex, parentIndex);

			if (this.Parent == null)
			{
				// 表示用アイテムのOwner
				listView.BeginUpdate();
				// 表示用アイテムのOwnerに表示用アイテムを追加
				listView.Items.Insert(insertOwnerIndex, item);
				// 子アイテムが開いているならば、子アイテムのデータを追加する
				if (item.IsExpanded)
				{
					// Rows for the new item's visible descendants are added right after it.
					item.Items.InsertItemsByExpand(false);
				}

				listView.EndUpdate();
			}
			else
			{
				// 親アイテムが展開されている場合
				if (this.IsExpanded == true && parentIndex >= 0)
				{
					listView.BeginUpdate();
					listView.Items.Insert(insertOwnerIndex, item);
					// 子アイテムが開いているならば、子アイテムのデータを挿入する
					if (item.IsExpanded)
					{
						// Same descendant insertion as for a top-level item, but only when this
						// collection is expanded and the parent has a row.
						item.Items.InsertItemsByExpand(false);
					}
					listView.EndUpdate();
				}
				else{
					// 親が閉じている場合は、自分の親の部分だけを再描画する
					if (parentIndex >= 0)
					{
						// 自分の親がリストに表示されている場合には、自分の親の部分だけを再描画する
						listView.RedrawItems(parentIndex, parentIndex, true);
					}
				}
			}
		}

		/// <summary>
		/// リストの挿入位置を計算します
		/// </summary>
		/// <param name="insertIndex">挿入された要素を含む、0から始まるインデックス</param>
		/// <param name="parentListViewIndex">追加先アイテムのオーナーにおけるインデックス</param>
		/// <returns>リストの挿入位置</returns>
		private int GetListViewInsertIndex(int insertIndex, int parentListViewIndex)
		{
			int displayInsertIndex = 0;

			// 最上位のコレクションの場合
			if (this.Parent == null)
			{
				int listIndex = 0;

				// 渡された挿入位置－1
				int offsetIndex = insertIndex - 1;

				// ルックアップ基準位置が0以上
				if (offsetIndex >= 0)
				{
					for (int i = 0; i <= offsetIndex; i++)
					{
						// Owner.Items must be the top-level tree collection here, because
						// ExpandedCount is read from its elements. Example: top items A (1 row)
						// and B expanded with two leaves (3 rows); inserting at 2 gives row 4.
						listIndex += this.Owner.Items[i].ExpandedCount;
					}
				}

				displayInsertIndex = listIndex;
			}
			else
			{
				// ListViewの親IDオブジェクトの展開状態・折りたたみ状態で処理が違う
				if (this.IsExpanded)
				{
					// +1=親アイテムの分(Insert位置で指定した位置より一つ大きい)
					int listIndex = 0;

					// insertIndexはオーナーの中の位置のため＝子アイテムの数
					int offsetIndex = insertIndex - 1;

					if (offsetIndex >= 0)
					{
						for (int i = 0; i <= offsetIndex; i++)
						{
							// Rows taken by earlier siblings and their visible descendants.
							// Example: parent on row 5 and inserting at 1 after a sibling taking 2
							// rows gives 5 + 2 + 1 = 8.
							listIndex += this.Parent.Items[i].ExpandedCount;
						}
					}

					displayInsertIndex = parentListViewIndex + listIndex + 1;
				}
				else
				{
					// 折りたたまれている場合は、親の次
					displayInsertIndex = parentListViewIndex + insertIndex + 1;
				}
			}

			return displayInsertIndex;
		}
		#endregion
	}
}
