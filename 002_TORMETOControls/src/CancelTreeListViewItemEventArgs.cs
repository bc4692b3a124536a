using System.ComponentModel;

namespace TORMETO.Controls
{
	/// <summary>
	/// 選択変更前のアイテムを保持する、キャンセル可能なイベントデータです。
	/// </summary>
	public class CancelTreeListViewItemEventArgs : CancelEventArgs
	{
		/// <summary>
		/// 選択の変更前に選択されていたアイテム。
		/// 変更前に選択されているアイテムがなければ null を返します。
		/// </summary>
		private TormetoTreeListViewItem m_PreSelectedItem;

		/// <summary>
		/// CancelTreeListViewItemEventArgs クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="selectedItem">変更前に選択されていたアイテム</param>
		public CancelTreeListViewItemEventArgs(
			TormetoTreeListViewItem selectedItem)
		{
			// null is accepted and means nothing was selected before the change. Cancel starts
			// false, as inherited from CancelEventArgs.
			m_PreSelectedItem = selectedItem;
		}

		/// <summary>
		/// 選択の変更前に選択されていたアイテムの取得します。
		/// 変更前に選択されているアイテムがなければ null を返します。
		/// </summary>
		public TormetoTreeListViewItem PreSelectedItem
		{
			get
			{
				return m_PreSelectedItem;
			}
		}
	}
}
