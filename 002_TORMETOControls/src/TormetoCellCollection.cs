/*
 * Keeps the cells of one column in an ArrayList and exposes them as a typed list and through the
 * untyped IList, ICollection and IEnumerable members, which check the type and then call the typed
 * ones. Add, Insert and both indexer setters attach a cell the same way: they set its Parent to
 * this collection, call its UpdateSizeUnit and subscribe to its CellStateChanged, which is
 * forwarded as CellsStateChanged. The removal methods only drop the entry from the list. The
 * geometry helpers combine the parent column's Rect with each cell's resizing location and size to
 * rescale cells, hit-test points and report cell rectangles, and FirstInputControl walks the cells
 * through TabSortedCellCollection.
 */
namespace TORMETO.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;

	using TORMETO.BaseFramework;

	/// <summary>
	/// カラムのセルを表すコレクションです。
	/// </summary>
	public class TormetoCellCollection : IList
	{
		#region フィールド


		/// <summary>
		/// コレクションを保持しているカラム
		/// </summary>
		private TormetoColumn m_Parent;


		/// <summary>
		/// セルのコレクション
		/// </summary>
		private ArrayList m_Cells = new ArrayList();

		#endregion


		#region イベント


		/// <summary>
		/// セルの状態が変更した時に発生する。
		/// </summary>
		internal event EventHandler CellsStateChanged;

		#endregion



		/// <summary>
		/// 指定したカラムの新しいインスタンスの初期化
		/// </summary>
		/// <param name="parent">親カラム</param>
		public TormetoCellCollection(TormetoColumn parent)
		{
			m_Parent = parent;
		}


		#region プロパティ


		/// <summary>
		/// 親カラムの適用中のスタイル
		/// </summary>
		internal TormetoColumnStyle InternalStyle
		{
			// Forwards to the parent column, which falls back to its column collection's
			// DefaultStyle when it has no style of its own.
			get { return Parent.InternalStyle; }
		}


		/// <summary>
		/// 親カラムの適用中の代替スタイル
		/// </summary>
		internal TormetoColumnStyle InternalAltStyle
		{
			get { return Parent.InternalAltStyle; }
		}


		/// <summary>
		/// 親カラム
		/// </summary>
		internal TormetoColumn Parent
		{
			get { return m_Parent; }
		}

		#endregion

		#region メソッド


		/// <summary>
		/// 指定したセル名に一致する最初のセルを取得する
		/// </summary>
		/// <param name="cellName">セル名</param>
		/// <returns>一致する最初のセル</returns>
		public TormetoCell GetCell(string cellName)
		{
			// Compares names with string ==, so matching is case-sensitive. Returns the first
			// match in list order, or null when nothing matches or the collection is empty.
			foreach (TormetoCell cell in this)
			{
				if (cell.Name == cellName) return cell;
			}
			return null;
		}


		/// <summary>
		/// セルの横幅を親カラムのリサイズ後の横幅に従って補正する
		/// </summary>
		/// <param name="parentColumn">親カラム</param>
		internal void ResizeWidth(TormetoColumn parentColumn)
		{
			// The float cast forces floating-point division. For example, ResizingWidth 150 over
			// Width 100 gives 1.5 instead of the integer 1. A Width of 0 produces an infinite or
			// NaN rate rather than an exception.
			float resizeRate = parentColumn.ResizingWidth / (float)parentColumn.Width;

			foreach (TormetoCell cell in this)
			{
				// Cells whose CanResize is false keep their current width.
				if (cell.CanResize) cell.ResizeWidth(parentColumn, resizeRate);
			}
		}


		/// <summary>
		/// セルサイズを単位変換時の値に更新する
		/// </summary>
		internal void UpdateSizeUnit()
		{
			foreach (TormetoCell cell in this)
			{
				cell.UpdateSizeUnit();
			}
		}


		/// <summary>
		/// 指定した座標位置に存在するセルを取得する
		/// </summary>
		/// <param name="clickPos">座標位置</param>
		/// <returns>指定した座標に存在するセル</returns>
		internal TormetoCell PointToCell(Point clickPos)
		{
			Rectangle columnRect = Parent.Rect;
			Rectangle rect = new Rectangle();

			// The column rectangle starts at (0,0), so clickPos is in column-local coordinates. A
			// point outside it returns null without scanning the cells.
			if (!columnRect.Contains(clickPos)) return null;

			foreach (TormetoCell cell in this)
			{
				rect.Location = cell.ResizingLocation;
				// A ResizingWidth or Height of 0 means the cell spans the whole column in that
				// direction. For example, a cell at (10,0) with width 0 in a 100-wide column is
				// tested as (10,0,100,h).
				rect.Width = cell.ResizingWidth == 0 ? columnRect.Width : cell.ResizingWidth;
				rect.Height = cell.Height == 0 ? columnRect.Height : cell.Height;
				// When cells overlap, the first one in list order wins; PointToCells returns every
				// overlapping cell.
				if (rect.Contains(clickPos)) return cell;
			}

			return null;
		}


		/// <summary>
		/// 指定した座標の位置に存在するセルを全て取得する
		/// </summary>
		/// <param name="clickPos">座標位置</param>
		/// <returns>指定した座標に存在するセル</returns>
		internal List<TormetoCell> PointToCells(Point clickPos)
		{
			Rectangle columnRect = Parent.Rect;
			Rectangle rect = new Rectangle();

			// Returns null when the point is outside the column, but an empty list when it is
			// inside and no cell matches. Callers must handle both results.
			if (!columnRect.Contains(clickPos)) return null;

			List<TormetoCell> cells = new List<TormetoCell>();
			foreach (TormetoCell cell in this)
			{
				rect.Location = cell.ResizingLocation;
				rect.Width = cell.ResizingWidth == 0 ? columnRect.Width : cell.ResizingWidth;
				rect.Height = cell.Height == 0 ? columnRect.Height : cell.Height;
				if (rect.Contains(clickPos)) cells.Add(cell);
			}

			return cells;
		}


		/// <summary>
		/// タブ順に検索し、最初に入力できるセルの名前を取得する
		/// </summary>
		/// <param name="row">行</param>
		/// <returns>セル名</returns>
		internal string FirstInputControl(TormetoRow row)
		{
			// A disabled row yields no input cell at all. A null row skips this check and also
			// counts as enabled in GetCellEnabled.
			if (row != null && !row.Enabled) return null;

			foreach (TormetoCell cell in new TabSortedCellCollection(this))
			{
				// A cell qualifies only if it can take input, is a tab stop and is enabled for the
				// row. The first qualifying cell in TabSortedCellCollection's order is returned.
				if (cell.CanInput && cell.TabStop && GetCellEnabled(cell, row)) return cell.Name;
			}

			return null;
		}


		/// <summary>
		/// セルの有効/無効を取得する。
		/// </summary>
		/// <param name="cell">セル</param>
		/// <param name="row">行</param>
		/// <returns>自分と親カラムの有効/無効</returns>
		private bool GetCellEnabled(TormetoCell cell, TormetoRow row)
		{
			// Without a row or a parent column there is nothing to combine, so the cell counts as
			// enabled. Otherwise the row decides, looked up by column name and cell name.
			if (row == null || cell.ParentColumn == null) return true;

			return row.GetFinalEnabled(cell.ParentColumn.Name, cell.Name);
		}


		/// <summary>
		/// 入力できるセル名を配列で取得する。
		/// </summary>
		internal string[] GetInputCellNames()
		{
			ArrayList cellNames = new ArrayList();

			foreach (TormetoCell cell in this)
			{
				if (cell.IsInputType) cellNames.Add(cell.Name);
			}

			// ToArray with typeof(string) yields a real string[]. It is empty when no cell is an
			// input type.
			return (string[])cellNames.ToArray(typeof(string));
		}


		/// <summary>
		/// セル名の表示位置と大きさ
		/// </summary>
		/// <param name="cellName">セル名</param>
		/// <returns>セルの表示位置と大きさ</returns>
		internal Rectangle GetCellRectangle(string cellName)
		{
			Rectangle columnRect = Parent.Rect;
			// cellName must exist. The string indexer returns null for an unknown name, and the
			// next line would then throw NullReferenceException.
			TormetoCell cell = this[cellName];
			// Uses the same zero-means-full-column rule as PointToCell, so the reported rectangle
			// matches what hit testing uses.
			int width = cell.ResizingWidth == 0 ? columnRect.Width : cell.ResizingWidth;
			int height = cell.Height == 0 ? columnRect.Height : cell.Height;
			Size cellSize = new Size(width, height);

			return new Rectangle(cell.ResizingLocation, cellSize);
		}

		#endregion


		#region イベント処理


		/// <summary>
		/// コレクションの１セルの状態が変化した時のイベント
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントの引数</param>
		private void OnCellStateChanged(object sender, EventArgs e)
		{
			// The collection passes itself as sender, not the cell, so listeners cannot tell which
			// cell changed.
			if (CellsStateChanged != null) CellsStateChanged(this, EventArgs.Empty);
		}

		#endregion


		#region IList メンバ


		/// <summary>
		/// 指定したインデックスにある項目
		/// </summary>
		public TormetoCell this[int index]
		{
			get { return (TormetoCell)m_Cells[index]; }
			set
			{
				// Attaches the cell before storing it. An out-of-range index still runs these
				// steps before ArrayList throws ArgumentOutOfRangeException.
				value.Parent = this;
				value.UpdateSizeUnit();
				value.CellStateChanged += OnCellStateChanged;
				m_Cells[index] = value;
			}
		}


		/// <summary>
		/// 指定した名前の項目
		/// </summary>
		public TormetoCell this[string name]
		{
			get
			{
				foreach (TormetoCell cell in this)
				{
					if (cell.Name == name) return cell;
				}

				return null;
			}
			set
			{
				// 指定した名前が存在するか確認
				int index = -1;
				// Linear search by name. Only the first cell with that name is replaced.
				for (int i = 0; i < Count; i++)
				{
					if (this[i].Name == name)
					{
						index = i;
						break;
					}
				}

				if (index < 0)
				{
					// Unlike the getter, which returns null, the setter cannot add a cell, so an
					// unknown name is an error.
					throw new TormetoArgumentException("指定したセル名は存在しません。");
				}

                value.Parent = this;
                value.UpdateSizeUnit();
                value.CellStateChanged += OnCellStateChanged;
                m_Cells[index] = value;
            }
		}


		/// <summary>
		/// 指定したインデックスにある項目を削除します。
		/// </summary>
		public void RemoveAt(int index)
		{
			m_Cells.RemoveAt(index);
		}


		/// <summary>
		/// 指定したインデックスに項目を挿入します。 
		/// </summary>
		public void Insert(int index, TormetoCell value)
		{
			value.Parent = this;
			value.UpdateSizeUnit();
			value.CellStateChanged += OnCellStateChanged;
			m_Cells.Insert(index, value);
		}


		/// <summary>
		/// 最初に見つかった特定のオブジェクトを削除します。 
		/// </summary>
		public void Remove(TormetoCell value)
		{
			// ArrayList.Remove does nothing when the cell is not in the list.
			m_Cells.Remove(value);
		}


		/// <summary>
		/// 特定の値がコレクションに存在するかどうかを確認します。 
		/// </summary>
		public bool Contains(TormetoCell value)
		{
			return m_Cells.Contains(value);
		}


		/// <summary>
		/// コレクションからすべての項目を削除します。 
		/// </summary>
		public void Clear()
		{
			m_Cells.Clear();
		}


		/// <summary>
		/// 特定の項目のインデックスを調べます。 
		/// </summary>
		public int IndexOf(TormetoCell value)
		{
			return m_Cells.IndexOf(value);
		}


		/// <summary>
		/// オブジェクトをコレクションに追加します。 
		/// </summary>
		public int Add(TormetoCell value)
		{
			value.Parent = this;
			value.UpdateSizeUnit();
			value.CellStateChanged += OnCellStateChanged;
			// Returns the index ArrayList.Add assigns, which is the previous Count.
			return m_Cells.Add(value);
		}
		#endregion


		#region ICollection メンバ


		/// <summary>
		/// コレクション内の項目数。 
		/// </summary>
		public int Count
		{
			get { return m_Cells.Count; }
		}


		/// <summary>
		/// 指定したインデックス位置から始まる配列にコレクションの要素をコピーします。 
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			m_Cells.CopyTo(array, index);
		}


		/// <summary>
		/// コレクションの反復子を取得する
		/// </summary>
		/// <returns>コレクションの反復子</returns>
		public IEnumerator GetEnumerator()
		{
			// This is ArrayList's enumerator, so adding or removing cells during a foreach over
			// the collection throws InvalidOperationException.
			return m_Cells.GetEnumerator();
		}


		/// <summary>
		/// IList として使用されたときに、指定したオブジェクトが正しいかどうかをテストする
		/// </summary>
		/// <param name="val">テストするオブジェクト</param>
		private void IsValidType(object val)
		{
			// Every untyped IList entry point goes through this check, so a non-cell value throws
			// TormetoException rather than an InvalidCastException.
			if (val is TormetoCell) return;
			
			// null also fails the is-test, so passing null through the untyped members throws here
			// as well.
			throw new TormetoException();
		}


		bool IList.IsReadOnly
		{
			get { return m_Cells.IsReadOnly; }
		}


		object IList.this[int index]
		{
			get { return this[index]; }
			set
			{
				IsValidType(value);
				// The type check runs first so the cast below cannot fail.
				this[index] = (TormetoCell)value;
			}
		}


		void IList.RemoveAt(int index)
		{
			RemoveAt(index);
		}


		void IList.Insert(int index, object value)
		{
			IsValidType(value);
			Insert(index, (TormetoCell)value);
		}


		void IList.Remove(object value)
		{
			IsValidType(value);
			Remove((TormetoCell)value);
		}


		bool IList.Contains(object value)
		{
			IsValidType(value);
			return Contains((TormetoCell)value);
		}


		void IList.Clear()
		{
			Clear();
		}


		int IList.IndexOf(object value)
		{
			IsValidType(value);
			return IndexOf((TormetoCell)value);
		}


		int IList.Add(object value)
		{
			IsValidType(value);
			return Add((TormetoCell)value);
		}


		bool IList.IsFixedSize
		{
			get { return m_Cells.IsFixedSize; }
		}

		#endregion

		#region ICollection メンバ


		bool ICollection.IsSynchronized
		{
			get { return m_Cells.IsSynchronized; }
		}


		int ICollection.Count
		{
			get { return Count; }
		}


		void ICollection.CopyTo(Array array, int index)
		{
			CopyTo(array, index);
		}


		object ICollection.SyncRoot
		{
			get { return m_Cells.SyncRoot; }
		}

		#endregion


		#region IEnumerable メンバ


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
