/*
 * Event data carrying one tree item, set at construction and exposed read-only through
 * TreeListViewItem.
 */
namespace TORMETO.Controls
{
	using System;

	/// <summary>
	/// TormetoTreeListViewのアイテムのイベント引数クラス
	/// </summary>
	public class TreeListViewItemEventArgs : EventArgs
	{
		/// <summary>
		/// Assigned only in the constructor, so the carried item never changes afterwards.
		/// </summary>
		private TormetoTreeListViewItem m_TreeListViewItem;

		/// <summary>
		/// TreeListViewItemEventArgsクラスの新しいインスタンスを初期化する
		/// </summary>
		/// <param name="treeListViewItem">対象のPcaTreeListViewItem</param>
		public TreeListViewItemEventArgs (TormetoTreeListViewItem treeListViewItem) : base()
		{
			m_TreeListViewItem = treeListViewItem;
		}

		/// <summary>
		/// TreeListViewItemを取得する
		/// </summary>
		public TormetoTreeListViewItem TreeListViewItem
		{
			get
			{
				return this.m_TreeListViewItem;
			}
		}
	}
}
