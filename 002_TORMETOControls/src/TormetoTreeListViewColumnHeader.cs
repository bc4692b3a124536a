/*
 * Adds a Fixed flag to the standard list-view column header, plus an AutoResize method. AutoResize
 * sizes the column first through ColumnHeader and then through the owning TormetoTreeListView,
 * inside a single BeginUpdate/EndUpdate pair.
 */
namespace TORMETO.Controls
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;

	/// <summary>
	/// TormetoTreeListViewの列ヘッダの定義を保持するクラス
	/// </summary>
	public class TormetoTreeListViewColumnHeader : ColumnHeader
	{
		/// <summary>
		/// Backing value for Fixed; the code here only stores and returns it.
		/// </summary>
		private bool m_Fixed;

		#region "コンストラクタ"

			/// <summary>
			/// TormetoTreeListViewColumnHeaderクラスの新しいインスタンスを初期化します
			/// </summary>
			public TormetoTreeListViewColumnHeader() : base()
			{

			}

			/// <summary>
			/// 指定したimageIndexを持つPcaTreeListViewColumnHeaderクラスの新しいインスタンスを初期化します
			/// </summary>
			/// <param name="imageIndex">イメージリストのインデックス番号</param>
			public TormetoTreeListViewColumnHeader(int imageIndex) : base(imageIndex)
			{
			}

			/// <summary>
			/// 指定したimageKeyを持つPcaTreeListViewColumnHeaderクラスの新しいインスタンスを初期化します
			/// </summary>
			/// <param name="imageKey">イメージリストのインデックス番号</param>
			public TormetoTreeListViewColumnHeader(string imageKey) : base(imageKey)
			{
			}

		#endregion

			/// <summary>
			/// 列ヘッダーを固定するかどうかを設定、または取得します
			/// </summary>
			[Category("PCA動作")]
			[DefaultValue(false)]
			[Description("列ヘッダーを固定するかどうかです。")]
			public bool Fixed
			{
				get
				{
					return m_Fixed;
				}
				set
				{
					// Assignment is skipped when the value is unchanged, so setting the same value
					// has no effect.
					if (this.m_Fixed != value)
					{
						this.m_Fixed = value;
					}
				}
			}

		#region "Overrideメソッド"

			/// <summary>
			/// 指定したオートリサイズスタイルを使用して、必要に応じて列ヘッダーのサイズを変更します
			/// </summary>
			/// <param name="autoResizeStyle">ColumnHeaderAutoResizeStyle値のいずれか</param>
			public void AutoResize(ColumnHeaderAutoResizeStyle autoResizeStyle)
			{
				// Declared without override, so it hides ColumnHeader.AutoResize; only calls made
				// through a TormetoTreeListViewColumnHeader reference reach this version. The
				// header must already belong to a TormetoTreeListView, because ListView and the
				// cast result are used directly.
				base.ListView.BeginUpdate();
				TormetoTreeListView treeListView = this.ListView as TormetoTreeListView;
				
				base.AutoResize(autoResizeStyle);
				// The owner's resize runs after the base resize, using this header's column Index.
				treeListView.AutoResizeColumn(this.Index, autoResizeStyle);
				
				base.ListView.EndUpdate();
			}

		#endregion

	}
}
