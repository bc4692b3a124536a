/*
 * Keeps one row's cells in fixed slots, where each slot number comes from a name-to-index
 * Hashtable that the caller passes in (ViewDataSet passes its schema dictionary). Cells are either
 * created empty up front or left null and filled the first time they are read, by raising the
 * parent set's demand event for that row index and cell name. Unknown names or indices outside the
 * slot array are not an error: a read returns null and a write does nothing.
 */
using System;
using System.Collections;

namespace TORMETO.Controls
{
	/// <summary>
	/// ビューデータ行クラス
	/// スレッド的に、外部（＝ユーザコントロール）からの更新が行われる構造（シングルならOK）
	/// </summary>
	/// <history>
	///		Mgr2013/4開発にて共有
	/// </history>
	internal class ViewDataRow
	{
		/// <summary>
		/// Slot i holds the cell for dictionary index i; a null slot in lazy mode means it has not
		/// been fetched yet. The whole array is null when capacity is zero or less.
		/// </summary>
		private ViewDataCell[] m_Cells;		//行が保有しているセル群
		private ViewDataSet m_Parent;

		#region インスタンス生成
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		/// <history from="Mgr2013/8" to="">
		///		親を初期化
		///		遅延ロードのための先行生成配列にヌルを登録
		/// </history>
		public ViewDataRow(int capacity, ViewDataSet parent)
		{
			//親のセット
			this.m_Parent = parent;

			//インスタンス配列生成側
			if (0 < capacity)
			{
				this.m_Cells = new ViewDataCell[capacity];
				// Without a parent, or with a parent that is not lazy, every slot gets an empty
				// cell now. In lazy mode the slots stay null so that GetDataCellHelper fetches
				// each one on first access.
				if (this.m_Parent == null || !this.m_Parent.LazyLoad)
				{
					for (int iCount = 0; iCount < this.m_Cells.Length; iCount++)
					{
						//遅延ロードなしの場合は、空のインスタンスを登録する
						this.m_Cells[iCount] = new ViewDataCell();
					}
				}
			}
			else
			{
				// With a null array CellCapacity reports 0, so GetCellIndex rejects every index
				// and the array is never indexed.
				this.m_Cells = null;
			}
		}
		#endregion

		#region 行プロパティアクセス
		/// <summary>
		/// データ行が保持するセル数
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		public int CellCapacity
		{
			get
			{
				if (this.m_Cells == null) return 0;
				return this.m_Cells.Length;
			}
		}
		#endregion


		/// <summary>
		/// CellNameに対応するセルのインデックスを返す
		/// </summary>
		private int GetCellIndex(Hashtable cellNameDictionary, string cellName)
		{
			// The cast assumes the stored value is an int, as ViewDataSet.InitializeColumnSchema
			// stores. The bounds check guards against a dictionary index beyond this row's slots:
			// index 2 with capacity 2 gives -1.
			if (!cellNameDictionary.ContainsKey(cellName)) return -1;

			int index = (int)cellNameDictionary[cellName];
			if (index < 0 || this.CellCapacity <= index) return -1;

			return index;
		}

		public ViewDataCell GetDataCell(Hashtable cellNameDictionary, int rowIndex, string cellName)
		{
			int index = this.GetCellIndex(cellNameDictionary, cellName);
			if (index < 0) return null;

			// rowIndex is not used for the slot lookup; it is only carried along as the key for a
			// demand event if the slot is still empty.
			return this.GetDataCellHelper(index, rowIndex, cellName);
		}

		/// <summary>
		/// 指定されたCellNameに相当するデータセルに値を設定する
		/// </summary>
		/// <param name="cellName"></param>
		/// <param name="cellValue"></param>
		public void SetCellValue(Hashtable cellNameDictionary, int rowIndex, string cellName, object cellValue)
		{
			int index = this.GetCellIndex(cellNameDictionary, cellName);
			if (index < 0) return;

			// In lazy mode, a cell not yet loaded is first fetched through the demand event, and
			// then its Value is overwritten.
			this.GetDataCellHelper(index, rowIndex, cellName).Value = cellValue;
		}

		/// <summary>
		/// 指定されたCellNameに相当するデータセルに値を設定する
		/// </summary>
		/// <param name="cellName"></param>
		/// <param name="newDataCell"></param>
		public void SetCellValue(Hashtable cellNameDictionary, int rowIndex, string cellName, ViewDataCell newDataCell)
		{
			int index = this.GetCellIndex(cellNameDictionary, cellName);
			if (index < 0) return;

			ViewDataCell dataCell = this.GetDataCellHelper(index, rowIndex, cellName);
			// The slot keeps its existing cell instance and only receives newDataCell's contents
			// through CopyTo.
			newDataCell.CopyTo(dataCell);
		}

		#region 内部処理
		/// <summary>
		/// 指定されたインデックスのセルを返す
		/// 対象がヌルなら、値取得処理を行う
		/// </summary>
		/// <param name="cellIndex">取得するセルのインデックス</param>
		/// <param name="rowIndex">行のインデックス（セルを取得するための検索キー）</param>
		/// <returns>対象のセル</returns>
		private ViewDataCell GetDataCellHelper(int cellIndex, int rowIndex, string cellName)
		{
			ViewDataCell dataCell = this.m_Cells[cellIndex];
			if (dataCell == null)
			{
				dataCell = this.RetrieveDataCellValue(rowIndex, cellName);
				// Caching the fetched cell means the demand event fires at most once per slot for
				// this row instance.
				this.m_Cells[cellIndex] = dataCell;
			}
			return dataCell;
		}


		/// <summary>
		/// ユーザコントロールに実装したイベント経由で、セル値の取得を行う
		/// </summary>
		/// <param name="rowIndex">行のインデックス（セルを取得するための検索キー）</param>
		/// <param name="cellName">取得するセルのCellName</param>
		/// <returns>対象のセル</returns>
		private ViewDataCell RetrieveDataCellValue(int rowIndex, string cellName)
		{
			// With no parent this empty cell is returned as is.
			ViewDataCell dataCell = new ViewDataCell();

			if (null != this.m_Parent)
			{
				//ユーザコントロールのイベント呼び出すぜよ
				DemandCellEventArgs args = new DemandCellEventArgs(rowIndex, cellName);
				// The parent forwards the event only if a handler is attached; the handler fills
				// args.ViewDataCell, which is then copied into the new cell.
				this.m_Parent.OnDemandCellData(args);

				//デフォルトはヌルなので、なんにも値がない状態に相当する
				args.ViewDataCell.CopyTo(dataCell);
			}
			return dataCell;
		}

		#endregion
	}
}
