/*
 * Serves as the data source for a TormetoView, mapping cell names to column positions and keeping
 * row objects in a QueuedHashtable keyed by row index. Rows are created only when first touched,
 * in GetDataRow, and only for indices below the logical row count. InitializeColumnSchema must run
 * first: until then every get, set and row lookup returns null or does nothing. When a demand
 * handler is supplied, cells are loaded one by one through that event, with the parent view as
 * sender. Inserting and removing rows re-keys the buffered rows so that their keys keep following
 * the logical row positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	/// <summary>
	/// ビューデータセット
	/// TormetoViewのデータソースクラス
	/// 
	/// TormetoCellのプロパティはセル自身に持たせる
	/// なのでデータソースにスキーマ取得要求や更新は中央集中管理型
	/// </summary>
	/// <history>
	///		Mgr2013/4開発にて共有
	/// </history>
	/// <history from="Mgr2013/8" to="">
	///		データ取得をDemand(イベント)で行うように変更
	///		
	/// </history>
	internal class ViewDataSet : IViewDataSet
	{
		/// <summary>
		/// Maps cell name to column position; null until InitializeColumnSchema runs.
		/// </summary>
		Hashtable m_CellNameDictionary = null;
		/// <summary>
		/// Holds only rows touched so far, keyed by row index, so keys may be sparse, for example
		/// 0, 5 and 9.
		/// </summary>
		QueuedHashtable<int, ViewDataRow> m_DataRows = null;
		/// <summary>
		/// Logical row count, kept apart from the number of buffered rows. GetDataRow rejects
		/// indices at or beyond it. Clear leaves it unchanged.
		/// </summary>
		int m_DataRowCount = 0;
		DemandCellDataEventHandler DemandCellData = null;
		const bool m_LazyLoad = true;	//内部的な遅延ロードフラグ(固定的にtrue)
		TormetoView m_ParentView;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		/// <history from="Mgr2013/8" to="">
		///		データの結びつけを、イベントで行う
		///		→要求されたデータ時にイベントを呼び出して設定させてもらう
		/// </history>
		public ViewDataSet(int rowCapacity, DemandCellDataEventHandler demandCellDataEvent, TormetoView view)
		{
			//行インスタンスの配列生成
			this.m_DataRows = new QueuedHashtable<int, ViewDataRow>(rowCapacity);

			//データ要求イベント結びつけ
			if( null != demandCellDataEvent )
			{
				// Wraps the supplied delegate in a new handler of the same type; LazyLoad and
				// OnDemandCellData both test this field.
				this.DemandCellData = new DemandCellDataEventHandler(demandCellDataEvent);
			}

			//親ビュー
			m_ParentView = view;
		}

		/// <summary>
		/// コンストラクタ
		/// （ビルダーに必要な処理以外を記述しない事）
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		public ViewDataSet(TormetoView view)
			: this(1, null, view)
		{
			// A set built this way has one logical row and no handler. InsertDataRow accepts such
			// a set only when it holds exactly one buffered row.
			this.m_DataRowCount = 1;
		}

		#region 親PcaViewに対する処理
		/// <summary>
		/// 遅延ロードフラグ
		/// </summary>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		internal bool LazyLoad
		{
			// Lazy exactly when a handler exists: rows then start with null slots and fetch each
			// cell on demand. Without a handler, rows get empty cells up front.
			get{ return (this.DemandCellData != null) ? true : false; }
		}

		/// <summary>
		/// セルデータ要求イベント発生処理
		/// </summary>
		/// <history>
		///		Mgr2013/8
		/// </history>
		internal void OnDemandCellData(DemandCellEventArgs args)
		{
			// The sender is the parent view, not this data set.
			if( this.DemandCellData != null ) { this.DemandCellData(this.m_ParentView, args); }
		}

		#endregion

		#region IViewDataSetインターフェース実装
		/// <summary>
		/// データ行数
		/// </summary>
		int IViewDataSet.DataRowCount
		{
			get { return this.m_DataRowCount; }
			set
			{
				// Only updates the count; it neither creates nor discards buffered rows.
				if( this.m_DataRowCount == value ) return;

				this.m_DataRowCount = value;
			}
		}

		/// <summary>
		/// スキーマ定義のPcaCell数
		/// </summary>
		/// <history>
		///		Mgr2013/8
		/// </history>
		int IViewDataSet.Capacity
		{
			// Reads and writes the capacity of the row buffer.
			get{ return m_DataRows.Capacity; }
			set{ m_DataRows.Capacity = value; }
		}

		/// <summary>
		/// スキーマ定義値の内容でデータセットを初期化する
		/// </summary>
		/// <param name="cellNames">ビューのスキーマ定義</param>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		void IViewDataSet.InitializeColumnSchema(string[] cellNames)
		{
			//CellName探索用ディクショナリ生成
			this.m_CellNameDictionary = new Hashtable(cellNames.Length);

			//キャッシュ用の辞書作成
			for(int loopCounter=0; loopCounter < cellNames.Length; loopCounter++)
			{
				// A duplicate name overwrites the earlier index. With names {A,B,A}, A maps to 2
				// and B to 1, but rows are sized by Keys.Count (2), so A's index 2 is out of range
				// and reads as null.
				this.m_CellNameDictionary[cellNames[loopCounter]] = loopCounter;
			}

			//行が構成されていたって意味ない
			this.m_DataRows.Clear();
		}

		/// <summary>
		/// CellNameを元に、対応するセル値を返す
		/// 該当セルがない場合は、nullが返される
		/// </summary>
		object IViewDataSet.GetCellValue(int rowIndex, string cellName)
		{
			//キャッシュしていなかったら、ゴミ
			if( this.m_CellNameDictionary == null ) return null;

			//対象の行からセルを取得
			ViewDataCell value = this.GetDataCell(rowIndex, cellName);

			//セルの値を返す
			if( value == null ) return null;
			// A null cell from the lookup yields null here as well.
			return value.Value;
		}

		/// <summary>
		/// CellNameを元に、指定されたセル値を設定する
		/// </summary>
		void IViewDataSet.SetCellValue(int rowIndex, string cellName, object cellValue)
		{
			//キャッシュしていなかったら、ゴミ
			if( this.m_CellNameDictionary == null ) return;

			//対象の行を取得
			ViewDataRow dataRow = this.GetDataRow(rowIndex);
			// This happens when rowIndex is outside 0..DataRowCount-1.
			if( dataRow == null ) return;

			//対象行の値を更新する
			dataRow.SetCellValue(
						this.m_CellNameDictionary,
						rowIndex, cellName, cellValue);

			//リストを更新ために設定
			this.m_DataRows[rowIndex] = dataRow;
		}

		/// <summary>
		/// セルのスキーマの指定に基づいて、CellName対する書式化文字列を返す
		/// </summary>
		/// <param name="rowIndex">行ポジション</param>
		/// <param name="cellSchema">セルスキーマ</param>
		/// <param name="bodyCellStyle">本体のスタイル（整形に必要）</param>
		/// <param name="useDefaultValue">この関数内でセル値がなければデフォルト値を使用するかどうか</param>
		/// <returns>対象がなければnullが返される</returns>
		/// <history from="Mgr2013/8" to="">
		///		Gridからのセル値取得は、必ずNULLチェックを行う事、そしてConvertによる数値化も
		///		→数値化はGrid側で行う
		///		セルのスタイルからも値整形できるようにcellStyleは、保守工数増でそっちでやる（CellName要求に集中）
		/// </history>
		string IViewDataSet.GetFormatCellString(int rowIndex, TormetoCell cellSchema, TormetoCellStyle bodyCellStyle, bool useDefaultValue)
		{
			// The lookup may create the row and, in lazy mode, raise the demand event for this
			// cell.
			ViewDataCell dataCell = this.GetDataCell(rowIndex, cellSchema.Name);
			if( dataCell == null ) return null;

			//データセルに要求
			return dataCell.ToString(cellSchema, bodyCellStyle, useDefaultValue);
		}

		/// <summary>
		/// ロウを並び変えて挿入する
		/// </summary>
		void IViewDataSet.InsertDataRow(int rowIndex, IViewDataSet dataRow)
		{
			// The cast requires a ViewDataSet. Any other buffered count than exactly one makes the
			// insert a silent no-op.
			ViewDataSet target = (ViewDataSet)dataRow;
			if( target.BufferedRowCount != 1 ) return;

			Dictionary<int, ViewDataRow> temp = new Dictionary<int,ViewDataRow>();
			// Example: buffered keys 0, 2 and 3, inserting at 2, gives temp {3:row2, 4:row3}.
			// Collecting into temp first keeps m_DataRows unchanged while its Keys are enumerated.
			foreach( int iCount in this.m_DataRows.Keys )
			{
				if( rowIndex <= iCount )
				{
					//INDEXNOに対するインデックスと行とで辞書を構築
					temp.Add(iCount+1, this.m_DataRows[iCount]);
				}
			}
			foreach( int iCount in temp.Keys )
			{
				// Continuing the example, this removes the old keys 2 and 3 before the shifted
				// rows are written back at 3 and 4.
				this.m_DataRows.Remove(iCount-1);
			}
			foreach( int iCount in temp.Keys )
			{
				this.m_DataRows[iCount] = temp[iCount];
			}
			
			// The new row takes the freed key, which is row 0 of the source set, obtained through
			// that set's own GetDataRow.
			this.m_DataRows[rowIndex] = target.GetDataRow(0);
			this.m_DataRowCount++;
		}

		/// <summary>
		/// データソース配下のデータ行をクリアする
		/// 内容消すのと行数消すのは必ずセットで
		/// </summary>
		void IViewDataSet.Clear()
		{
			// Only the buffered rows are discarded; DataRowCount has to be reset by the caller.
			this.m_DataRows.Clear();
		}
		/// <summary>
		/// ロウを並び変えて削除する
		/// </summary>
		/// <param name="rowIndex">対象のIndex</param>
		void IViewDataSet.RemoveDataRow(int rowIndex)
		{
			// Example: buffered keys 0, 2 and 3, removing 1, gives temp {1:row2, 2:row3} and
			// countMax 3. Then key 1 is removed, old keys 2 and 3 are removed, and the rows are
			// written back at 1 and 2.
			Dictionary<int, ViewDataRow> temp = new Dictionary<int,ViewDataRow>();
			int countMax = rowIndex;
			foreach( int iCount in this.m_DataRows.Keys )
			{
				if( rowIndex < iCount )
				{
					//INDEXNOに対するインデックスと行とで辞書を構築
					temp.Add(iCount-1, this.m_DataRows[iCount]);
					// Tracks the highest key that was shifted; it stays at rowIndex when no later
					// rows are buffered.
					countMax = Math.Max(countMax, iCount);
				}
			}
			this.m_DataRows.Remove(rowIndex);
			foreach( int iCount in temp.Keys )
			{
				this.m_DataRows.Remove(iCount+1);
			}
			foreach( int iCount in temp.Keys )
			{
				this.m_DataRows[iCount] = temp[iCount];
			}
			
			if( 0 <= countMax )
			{
				// Removes the highest original key, so that nothing stays under the old last
				// position.
				this.m_DataRows.Remove(countMax);
			}
			// Decremented even when the removed row was never buffered.
			this.m_DataRowCount--;
		}
		#endregion

		/// <summary>
		/// Counts the buffered rows only, which can be fewer than DataRowCount.
		/// </summary>
		int BufferedRowCount{ get{ return this.m_DataRows.Count; } }

		#region 内部処理
		/// <summary>
		/// 指定された位置のデータ行インスタンスを返す
		/// 行が存在しない場合は、新たな行を生成する
		/// </summary>
		/// <remark>（※要GetCell）→これ修正すると、（メソッドとプロパティの併用が解消される）
		///		データを取得されている事を前提
		/// </remark>
		/// <history>
		///		Mgr2013/4開発にて共有
		/// </history>
		private ViewDataRow GetDataRow(int rowIndex)
		{
			//不正参照
			if( rowIndex < 0 || this.m_DataRowCount <= rowIndex ) return null;
			// Rows cannot be sized until the schema exists.
			if( null == this.m_CellNameDictionary ) return null;

			//指定位置の行を生成する
			if( !this.m_DataRows.ContainsKey(rowIndex) )
			{
				//行を生成する
				ViewDataRow newDataRow = new ViewDataRow(this.m_CellNameDictionary.Keys.Count, this);

				//遅延ロードなしの場合は、値取得
				if( !this.LazyLoad ) this.RetrieveDataRowValues(rowIndex, newDataRow);

				//行リストに追加する
				this.m_DataRows[rowIndex] = newDataRow;
			}
				
			//生成した行を返す
			return this.m_DataRows[rowIndex];
		}
				
		/// <summary>
		/// 指定された位置のデータセルインスタンスを返す
		/// 行が存在しない場合は、新たな行を生成し、取得する
		/// </summary>
		private ViewDataCell GetDataCell(int rowIndex, string cellName)
		{
			//キャッシュしていなかったら、ゴミ
			if( this.m_CellNameDictionary == null ) return null;

			//データ行を取得する
			ViewDataRow dataRow = this.GetDataRow(rowIndex);
			// This happens for an index outside the logical row range or when there is no schema.
			if( dataRow == null ) return null;

			//対象行のセルを取得
			return dataRow.GetDataCell(this.m_CellNameDictionary, rowIndex, cellName);
		}

		/// <summary>
		/// ユーザ(ユーザコントロール等)より、値取得イベントで値を取得して行に設定する
		/// </summary>
		/// <param name="rowIndex">データ行のインデックス</param>
		private void RetrieveDataRowValues(int rowIndex, ViewDataRow newDataRow)
		{
			if( this.DemandCellData == null ) return;

			// For each column the event is raised, and the handler's ViewDataCell is copied into
			// the row's existing cell.
			foreach( string name in this.m_CellNameDictionary.Keys )
			{
				//ユーザコントロールのイベント呼び出すぜよ
				DemandCellEventArgs args = new DemandCellEventArgs(rowIndex, name);
				this.OnDemandCellData(args);

				//デフォルトはヌルなので、なんにも値がない状態に相当する
				newDataRow.SetCellValue(this.m_CellNameDictionary, rowIndex, name, args.ViewDataCell);
			}
		}
		#endregion
	}
}
