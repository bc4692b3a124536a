/*
 * Turns a list-view row into a tree node: each item keeps a parent link, the owning view, a child
 * collection, its own three-state check value and an indent relative to its parent. Expand,
 * collapse and toggle requests go to the child collection, which inserts or removes descendant
 * rows in the owner's flat item list. Level is computed by walking up the parent chain and adding
 * indents. Index means the position among siblings in the tree, not the row number in the view.
 */
namespace TORMETO.Controls
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// TormetoTreeListViewのアイテムを保持するクラスを定義します
	/// </summary>
	public class TormetoTreeListViewItem : ListViewItem
	{
		/// <summary>親アイテム</summary>
		private TormetoTreeListViewItem m_Parent;
		/// <summary>オーナーのPcaTreeListView</summary>
		private TormetoTreeListView m_Owner;
		/// <summary>子アイテムのコレクション</summary>
		private TormetoTreeListViewItemCollection m_ChildItems;
		/// <summary>チェックボックスの状態</summary>
		private CheckState m_CheckState;
		/// <summary>先頭位置からのインデント</summary>
		private int m_Indent;

		#region "コンストラクタ"

			/// <summary>
			/// TormetoTreeListViewItemクラスの新しいインスタンスを初期化します
			/// </summary>
			public TormetoTreeListViewItem() : base()
			{
				// The child collection is created with this item as its parent and no owner; the
				// Owner setter later passes the view down to it.
				this.m_ChildItems = new TormetoTreeListViewItemCollection(this);
			}

		#endregion

		/// <summary>
		/// TormetoTreeListViewItemが表示されているツリー上の親アイテムを設定、または取得します
		/// </summary>
		[Browsable(false)]
		public TormetoTreeListViewItem Parent
		{
			get
			{
				return this.m_Parent;
			}
			internal set
			{
				if (this.m_Parent != value)
				{
					// Detaching from a parent resets the stored indent to 0, so Level reports 0
					// once the parent link is cleared.
					if (this.m_Parent != null && value == null)
					{
						this.m_Indent = 0;
					}

					this.m_Parent = value;
				}
			}
		}

		/// <summary>
		/// TormetoTreeListViewItemが配置されているPcaTreeListViewを設定、または取得します
		/// </summary>
		[Browsable(false)]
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
				}

				// Runs even when m_Owner was already equal, so the child collection, and through
				// its Owner setter every descendant, picks up the view.
				if (this.Items.Owner != value)
				{
					this.Items.Owner = value;
				}
			}
		}

		/// <summary>
		/// TormetoTreeListViewに含まれるPcaTreeListViewItemのコレクションを取得します
		/// </summary>
		[Browsable(false)]
		public TormetoTreeListViewItemCollection Items
		{
			get
			{
				return this.m_ChildItems;
			}
		}

		/// <summary>
		/// チェックされたアイテムのコレクションを取得する
		/// </summary>
		[Browsable(false)]
		public List<TormetoTreeListViewItem> CheckedItems
		{
			get
			{
				List<TormetoTreeListViewItem> checkedItems = new List<TormetoTreeListViewItem>();

				// Returns an empty list when there is no owner or the owner shows no check boxes.
				// Only direct children are examined, not deeper descendants.
				if (this.Owner == null || (this.Owner != null && this.Owner.CheckBoxes == false))
				{
					return checkedItems;
				}

				foreach (TormetoTreeListViewItem item in this.Items)
				{
					if (item != null && item.Checked)
					{
						checkedItems.Add(item);
					}
				}

				return checkedItems;
			}
		}

		/// <summary>
		/// チェックされたアイテムのインデックスコレクションを取得します
		/// </summary>
		[Browsable(false)]
		public List<int> CheckedIndices
		{
			get
			{
				List<int> indices = new List<int>();
				
				if (this.Owner == null || (this.Owner != null && this.Owner.CheckBoxes == false))
				{
					return indices;
				}

				// The indices come from the hiding Index property, so they are positions within
				// this item's child collection.
				foreach (TormetoTreeListViewItem item in this.CheckedItems)
				{
					indices.Add(item.Index);
				}
				
				return indices;
			}
		}

		/// <summary>
		/// TormetoTreeListViewItemCollectionコレクション内でPcaTreeListViewItemのインデックスを取得します
		/// </summary>
		[Browsable(false)]
		public new int Index
		{
			// Hides ListViewItem.Index with the tree position. For example, the second child of a
			// parent returns 1 whatever row it sits on. Top-level items are looked up in the
			// owner's Items, and an item with neither parent nor owner returns -1.
			get
			{
				if (this.Parent == null)
				{
					if (this.Owner == null || this.Owner.Items == null)
					{
						return -1;
					}
					return this.Owner.Items.IndexOf(this);
				}
				else {
					if (this.Parent.Items == null)
					{
						return -1;
					}
					return this.Parent.Items.IndexOf(this);
				}
			}
		}

		/// <summary>
		/// TormetoTreeListViewItemの子アイテムが展開されているかどうかを取得します
		/// </summary>
		[Browsable(false)]
		public bool IsExpanded
		{
			get
			{
				// The collection reports false when it has no children, even if its expand flag is
				// set.
				return this.Items.IsExpanded;
			}
		}

		/// <summary>
		/// TormetoTreeListView内のPcaTreeViewItemのツリー上のレベルを取得します
		/// </summary>
		[Browsable(false)]
		public int Level
		{
			get
			{
				if (this.Parent != null)
				{
					// Recursive sum of indents up the parent chain: a parent at level 2 plus an
					// indent of 1 gives 3.
					return this.Parent.Level + m_Indent;
				}
				else
				{
					return this.m_Indent;
				}
			}
			set
			{
				if (0 > value)
				{
					// Negative levels are rejected before anything is stored.
					throw new ArgumentOutOfRangeException("Level", value, "Levelプロパティに 0より小さい値は設定できません");
				}

				if (this.Level != value)
				{
					// Stores the level relative to the parent. Setting Level to 3 under a parent
					// at level 2 stores an indent of 1; at the top, the indent equals the level.
					this.m_Indent = this.Parent == null ? value : value - this.Parent.Level;
				}
			}
		}

		/// <summary>
		/// TormetoTreeListViewチェックボックスが3状態表示にされていない場合に、TormetoTreeListViewItemがチェックされているかどうかを示す値を設定、または取得します
		/// </summary>
		[Browsable(false)]
		public new bool Checked
		{
			get
			{
				// Indeterminate counts as checked, so only Unchecked yields false.
				return this.CheckState != CheckState.Unchecked;
			}
			set
			{
				if (this.Checked != value)
				{
					// Setting true on an Indeterminate item changes nothing, since Checked is
					// already true; setting false moves it to Unchecked.
					this.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
				}
			}
		}

		/// <summary>
		/// TormetoTreeListViewItemのチェックボックスの値を設定、または取得します
		/// </summary>
		[Browsable(false)]
		public CheckState CheckState
		{
			get
			{
				return this.m_CheckState;
			}
			set
			{
				if (this.m_CheckState != value)
				{
					this.m_CheckState = value;
					// Mirrors the state into the base check flag, with Indeterminate mirrored as
					// true, and then repaints the owner.
					base.Checked = this.Checked;

					if (this.Owner != null)
					{
						this.Owner.Invalidate();
					}
				}
			}
		}

		/// <summary>先頭位置からのインデントを取得します</summary>
		[Browsable(false)]
		internal int Indent
		{
			get
			{
				return this.m_Indent;
			}
		}

		/// <summary>展開されているアイテムのカウント数を取得します</summary>
		internal int ExpandedCount
		{
			get
			{
				// The count is the rows this item occupies in the view: itself plus the rows of
				// its visible descendants. An expanded item whose two children are a leaf and an
				// expanded child with three leaves gives 1 + 1 + (1 + 3) = 6; if it is collapsed,
				// it gives 1.
				if (this.Items == null || this.Items.Count <= 0)
				{
					return 1;
				}

				int count = 1;

				if (this.IsExpanded)
				{
					foreach (TormetoTreeListViewItem item in this.Items)
					{
						count += item.ExpandedCount;
					}
				}

				return count;
			}
		}

		#region "TormetoTreeListViewItemクラスの公開メソッド"

			/// <summary>
			/// TormetoTreeListViewItemの展開状態を切り替えます
			/// </summary>
			public void Toggle()
			{
				// The expand and collapse methods all delegate to the child collection's
				// SetExpandState; the All variants pass cascade = true, which also sets the flags
				// of this item's descendants.
				this.Items.SetExpandState(!this.IsExpanded, false);
			}
			
			/// <summary>
			/// TormetoTreeListViewItemにPcaTreeListViewItemを展開するように命令します
			/// </summary>
			public void Expand()
			{
				this.Items.SetExpandState(true, false);
			}
			
			/// <summary>
			/// TormetoTreeListViewItemTormetoTreeListViewItemに自分の兄弟と子アイテム全てを展開するよう命令します
			/// </summary>
			public void ExpandAll()
			{
				this.Items.SetExpandState(true, true);
			}

			/// <summary>
			/// TormetoTreeListViewItemにPcaTreeListViewItemを折りたたむように命令します
			/// </summary>
			public void Collapse()
			{
				this.Items.SetExpandState(false, false);
			}

			/// <summary>
			/// TormetoTreeListViewItemにPcaTreeListViewItemに自分の兄弟と子アイテム全てを折りたたむように命令します
			/// </summary>
			public void CollapseAll()
			{
				this.Items.SetExpandState(false, true);
			}

		#endregion

		#region "TormetoTreeListViewItemクラスのOverrideメソッド"

			/// <summary>
			/// TormetoTreeListViewItemインスタンスをPcaTreeListViewから削除、または親PcaTreeListViewItemの子アイテムから除外します
			/// </summary>
			public override void Remove()
			{
				// A top-level item is removed through the owner's Items, so Owner must be set; a
				// child goes through its parent's collection, whose RemoveItem also removes the
				// rows.
				if (this.Parent == null)
				{
					this.Owner.Items.Remove(this);
				}
				else {
					this.Parent.Items.Remove(this);
				}
			}

		#endregion

		#region "Internalメソッド"

			/// <summary>
			/// TormetoTreeListViewItemの子アイテムをPcaTreeListViewのコレクションに挿入（挿入されたアイテムのカウント数を返す）
			/// </summary>
			/// <param name="expandChildren">属する子アイテムのExpandedプロパティを有効にするかどうか</param>
			internal int InsertCascadeItems(bool expandChildren)
			{
				// A collapsed item adds no rows unless expansion is forced, which keeps hidden
				// subtrees out of the view.
				if (!expandChildren && !this.Items.IsExpanded)
				{
					return 0;
				}

				// Returns the number of rows inserted; the caller adds this to its running insert
				// position.
				return this.Items.InsertItemsByExpand(expandChildren);
			}

			/// <summary>
			/// TormetoTreeListViewItemの子アイテムをPcaTreeListViewのコレクションから削除します
			/// </summary>
			/// <param name="collapseChildren">属する子アイテムのExpandedプロパティを無効にするかどうか</param>
			internal void RemoveCascadeItems(bool collapseChildren)
			{
				// Recurses whether or not this item is expanded, so every descendant row is
				// removed.
				this.Items.RemoveItemsByCollapse(collapseChildren);
			}

		#endregion
	}
}
