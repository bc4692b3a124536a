/*
 * Keeps the selected block of cells in a TormetoView grid, by column index X and row index Y, and
 * changes it through mouse drags, keyboard moves and direct calls. The block lives in one
 * Rectangle whose Width and Height hold the span minus one, so a single cell has size zero. An X
 * or Y below zero means nothing is selected, and a separate anchor point records where the
 * selection began. Every setter goes through the private four-int SetSelectedColumns, which orders
 * the corners, checks bounds, and applies the parent's row mode, column mode and fixed-column
 * rules. It then calls the parent's OnSelectColumnsChanged when the block or anchor changed.
 * StartDragging must come before ExpandDragging and EndDragging, which throw otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TORMETO.Controls
{
    /// <summary>
    /// テーブルの指定列・指定行を範囲選択するためのクラスです。
    /// </summary>
    public class SelectColumns : ICloneable
    {
        /// <summary>
        /// Set by StartDragging and cleared by EndDragging, Clear, or SetSelectedColumns with
        /// clearDragging; IsDragging also requires a non-negative anchor.
        /// </summary>
        private bool m_Dragging;

        /// <summary>
        /// View that supplies column and row counts, selection modes, fixed-column counts and focus
        /// checks, and that is told of every change; a clone shares it.
        /// </summary>
        private TormetoView m_Parent;
        
        /// <summary>
        /// Selected block in cell indices; Width and Height are the column and row span minus one,
        /// so (2,1,3,2) covers columns 2 to 5 and rows 1 to 3. X or Y below zero marks no
        /// selection.
        /// </summary>
        private Rectangle m_Selected = new Rectangle(-1, -1, 0, 0);

        /// <summary>
        /// Anchor cell where the selection started, kept as passed rather than as the top-left
        /// corner; row mode stores its X as 0 and column mode its Y as 0, and it is (-1,-1) when
        /// cleared.
        /// </summary>
        private Point m_DragStart = new Point(-1, -1);

        #region 初期化/終了

        /// <summary>
        /// SelectColumns クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parent">セル選択の対象となる View クラスのインスタンスを指定します。</param>
        public SelectColumns(TormetoView parent)
        {
            this.m_Parent = parent;
        }

        #endregion 初期化/終了

        #region public プロパティ

        /// <summary>
        /// データ選択の対象となるのベース列の列数を取得します。
        /// </summary>
        private int ColumnCount
        {
            get
            {
                return m_Parent.BodyColumns.Count;
            }
        }

        /// <summary>
        /// データ選択の対象となるベース行の行数を取得します。
        /// </summary>
        private int DataRowCount
        {
            get
            {
                // The row limit for every check and clamp in this class is the parent's vertically
                // scrollable data row count.
                return this.VScrollableDataRowCount;
            }
        }

        /// <summary>
        /// データ選択の対象となる垂直方向のスクロールバーが表示される行数を取得します。
        /// </summary>
        private int VScrollableDataRowCount
        {
            get
            {
                return this.m_Parent.VScrollableDataRowCount;
            }
        }

        /// <summary>
        /// テーブル/ビューの描画の開始行インデックスを取得します。
        /// </summary>
        private int ViewRowStart
        {
            get
            {
                return this.m_Parent.ViewRowStart;
            }
        }

        /// <summary>
        /// テーブル/ビューの描画の行数を取得します。
        /// </summary>
        private int ViewRowCount
        {
            get
            {
                return this.m_Parent.ViewRowCount;
            }
        }

        /// <summary>
        /// 列範囲が選択中であるかどうかを示す値を取得します。
        /// </summary>
        /// <returns>列範囲が選択中である場合、true。それ以外の場合は false。</returns>
        public bool IsSelected
        {
            get
            {
                // Only the location is tested; a cleared block sits at (-1,-1) with size zero.
                return 0 <= this.m_Selected.X && 0 <= this.m_Selected.Y;
            }
        }

        /// <summary>
        /// 行単位で選択中であるかどうかを示す値を取得します。
        /// </summary>
        /// <returns>行単位で選択中である場合、true。それ以外の場合は false。</returns>
        public bool IsRowAll
        {
            get
            {
                return this.m_Parent.SelectRowMode;
            }
        }

        /// <summary>
        /// 列単位で選択中であるかどうかを示す値を取得します。
        /// </summary>
        /// <returns>列単位で選択中である場合、true。それ以外の場合は false。</returns>
        public bool IsColumnAll
        {
            get
            {
                return this.m_Parent.SelectColumnMode;
            }
        }

        /// <summary>
        /// ドラッグ中であるかどうかを示す値を取得します。
        /// </summary>
        /// <returns>ドラッグ中である場合、true。それ以外の場合は false。</returns>
        public bool IsDragging
        {
            get
            {
                return this.m_Dragging && 0 <= this.m_DragStart.X && 0 <= this.m_DragStart.Y;
            }
        }

        /// <summary>
        /// 選択されている範囲を System.Drawing.Rectangle 構造体で表します。
        /// </summary>
        public Rectangle SelectedArea
        {
            get
            {
                if (!this.IsSelected)
                {
                    throw new InvalidOperationException();
                }
                // The size is given as cell counts, one more than the stored spans, so a single
                // cell gives 1 by 1.
                return new Rectangle(m_Selected.Location, new Size(this.Width, this.Height));
            }
        }

        /// <summary>
        /// 選択されている列範囲の幅を取得します。
        /// </summary>
        public int Width
        {
            get
            {
                if (!this.IsSelected)
                {
                    return 0;
                }
                // Stored span plus one: columns 2 to 5 store 3 and report 4.
                return m_Selected.Width + 1;
            }
        }

        /// <summary>
        /// 選択されている列範囲の高さを取得します。
        /// </summary>
        public int Height
        {
            get
            {
                if (!this.IsSelected)
                {
                    return 0;
                }
                return this.m_Selected.Height + 1;
            }
        }

        /// <summary>
        /// 選択範囲の上端となる列の行インデックスを取得します。
        /// </summary>
        public int Top
        {
            get
            {
                if (!this.IsSelected)
                {
                    throw new InvalidOperationException();
                }
                return this.m_Selected.Y;
            }
        }

        /// <summary>
        /// 選択範囲の下端となる列の行インデックスを取得します。
        /// </summary>
        public int Bottom
        {
            get
            {
                if (!this.IsSelected)
                {
                    throw new InvalidOperationException();
                }
                // Inclusive index of the last selected row, not one past it.
                return this.m_Selected.Y + this.m_Selected.Height;
            }
        }

        /// <summary>
        /// 選択範囲の左端となる列のインデックスを取得します。
        /// </summary>
        public int Left
        {
            get
            {
                if (!this.IsSelected)
                {
                    throw new InvalidOperationException();
                }
                return this.m_Selected.X;
            }
        }

        /// <summary>
        /// 選択範囲の右端となる列のインデックスを取得します。
        /// </summary>
        public int Right
        {
            get
            {
                if (!this.IsSelected)
                {
                    throw new InvalidOperationException();
                }
                // Inclusive index of the last selected column, not one past it.
                return this.m_Selected.X + this.m_Selected.Width;
            }
        }

        /// <summary>
        /// 範囲選択開始位置のセルアドレスを示す System.Drawing.Point 構造体を取得します。
        /// </summary>
        public Point SelectStart
        {
            get
            {
                if (!this.IsSelected)
                {
                    throw new InvalidOperationException();
                }
                // The anchor itself; after a reversed drag from (5,3) to (2,1) this is (5,3), not
                // the top-left corner.
                return this.m_DragStart;
            }
        }

        /// <summary>
        /// 範囲選択終了位置のセルアドレスを示す System.Drawing.Point 構造体を取得します。
        /// </summary>
        public Point SelectEnd
        {
            get
            {
                if (!this.IsSelected)
                {
                    throw new InvalidOperationException();
                }
                // Corner diagonal to the anchor: for the block (2,1) to (5,3) anchored at (5,3)
                // this is (2,1). If the anchor is not a corner of the block, (-1,-1) comes back.
                return this.GetOppositePoint(this.m_DragStart);
            }
        }
        #endregion public プロパティ

        #region イベント

        /// <summary>
        /// 選択状態であるかどうかを示す値を取得します。
        /// </summary>
        /// <param name="point">セル位置を示す値を指定します。</param>
        /// <returns>指定したセル位置が選択範囲に含まれている場合、true。それ以外の場合は、false。</returns>
        public bool Contains(Point point)
        {
            // Inclusive bounds through the stored span plus one; with no selection the block sits
            // at -1, so no cell with non-negative indices is inside. Row and column mode need no
            // test here because they are already applied to the stored block.
            return this.m_Selected.X <= point.X && point.X < this.m_Selected.X + this.m_Selected.Width + 1 &&
                   this.m_Selected.Y <= point.Y && point.Y < this.m_Selected.Y + this.m_Selected.Height + 1;
        }

        /// <summary>
        /// 指定した System.Drawing.Point と、現在の単一セルの選択位置が等しいかどうかを判断します。
        /// </summary>
        /// <param name="point">セル位置を示す値を指定します。</param>
        /// <returns>現在の単一セルの選択位置と一致している場合、true。それ以外の場合は、false。</returns>
        public bool Equals(Point point)
        {
            if (this.IsRowAll)
            {
                // Row mode spans every column, so a single selected row matches any column of that
                // row.
                return this.m_Selected.Y == point.Y && this.m_Selected.Height == 0;
            }
            if (this.IsColumnAll)
            {
                // Column mode spans every row, so a single selected column matches any row of that
                // column.
                return this.m_Selected.X == point.X && this.m_Selected.Width == 0;
            }

            return this.m_Selected.X == point.X && this.m_Selected.Y == point.Y &&
                   this.m_Selected.Height == 0 && this.m_Selected.Width == 0;
        }

        /// <summary>
        /// 指定した(単一セルであるかどうかを意図しない)SelectColumns と、現在の選択範囲が等しいかどうかを判断します。
        /// </summary>
        /// <param name="selectColumns">イベントに関連付けられている SelectColumns を渡します。</param>
        /// <returns>指定された SelectColumns が現在の SelectColumns と等しい場合、true。それ以外の場合は、false。</returns>
        public bool Equals(SelectColumns selectColumns)
        {
            // Compares only the blocks; the anchor and the dragging flag are ignored.
            return this.m_Selected.Equals(selectColumns.m_Selected);
        }

        /// <summary>
        /// 現在の列を選択状態を破棄します。
        /// </summary>
        public void Clear()
        {
            // Reset to the empty state that IsSelected tests for.
            this.m_Selected.Location = new Point(-1, -1);
            this.m_Selected.Height = 0;
            this.m_Selected.Width = 0;
            this.m_DragStart = this.m_Selected.Location;
            this.m_Dragging = false;
            // The parent is notified even when nothing was selected before.
            this.m_Parent.OnSelectColumnsChanged(this);
        }

        /// <summary>
        /// ドラッグ開始からドラッグ状態に入ります。
        /// </summary>
        public void StartDragging(Point startPoint)
        {
            // Selects the single start cell first; a cell outside the grid throws
            // IndexOutOfRangeException before any drag state is set, and the change notification
            // runs while m_Dragging still has its old value.
            this.SetSelectedColumns(startPoint, startPoint);
            // Set here directly because SetSelectedColumns returns without updating the anchor
            // when the cell lies wholly in fixed columns under SelectColumnHScrollableOnly.
            this.m_DragStart = startPoint;
            if (this.IsRowAll)
            {
                // Row mode moves the anchor to column 0, matching the anchor SetSelectedColumns
                // stores.
                this.m_DragStart.Offset(this.m_DragStart.X * -1, 0);
            }
            else
            if (this.IsColumnAll)
            {
                // Column mode moves the anchor to row 0, matching the anchor SetSelectedColumns
                // stores.
                this.m_DragStart.Offset(0, this.m_DragStart.Y * -1);
            }
            // Set last, so a failed selection above leaves dragging off.
            this.m_Dragging = true;
        }

        /// <summary>
        /// ドラッグのセル範囲を拡張します。
        /// </summary>
        /// <param name="currentPoint">現在のセルの位置を指定します。</param>
        /// <returns>ドラッグのセル範囲が拡張した場合、true。それ以外の場合は false。</returns>
        public bool ExpandDragging(Point currentPoint)
        {
            // Requires a prior StartDragging that stored a real anchor.
            if (!this.m_Dragging || this.m_DragStart.X < 0 || this.m_DragStart.Y < 0)
            {
                throw new InvalidOperationException();
            }

            Rectangle old = this.m_Selected;
            this.SetSelectedColumns(this.m_DragStart, currentPoint);
            // Only the block is compared; an anchor change alone reports false.
            return !this.m_Selected.Equals(old);
        }

        /// <summary>
        /// ドラッグ状態を終了します。
        /// </summary>
        public void EndDragging(Point currentPoint)
        {
            if (!this.m_Dragging || this.m_DragStart.X < 0 || this.m_DragStart.Y < 0)
            {
                throw new InvalidOperationException();
            }

            this.SetSelectedColumns(this.m_DragStart, currentPoint);
            // The anchor is kept, so SelectStart and SelectEnd still describe the finished drag.
            this.m_Dragging = false;
        }

        /// <summary>
        /// 範囲選択操作中の最初のセル位置を表す Point 構造体と最後のセルを表す Point 構造体を指定して、列範囲を設定します。
        /// </summary>
        /// <param name="startPoint">範囲選択操作中の最初のセルを表す Point 構造体を指定します。</param>
        /// <param name="endPoint">範囲選択操作中の最後のセルを表す Point 構造体を指定します。</param>
        public void SetSelectedColumns(Point startPoint, Point endPoint)
        {
            this.SetSelectedColumns(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
        }

        /// <summary>
        /// 範囲選択操作中の最初のセル位置を表す Point 構造体と最後のセルを表す Point 構造体を指定して、列範囲を設定します。
        /// </summary>
        /// <param name="startPoint">範囲選択操作中の最初のセルを表す Point 構造体を指定します。</param>
        /// <param name="endPoint">範囲選択操作中の最後のセルを表す Point 構造体を指定します。</param>
        /// <param name="clearDragging">これまでに行われた範囲選択操作を破棄するかどうかを示す値を指定します。</param>
        public void SetSelectedColumns(Point startPoint, Point endPoint, bool clearDragging)
        {
            if (clearDragging)
            {
                // Only the flag is dropped; the anchor is replaced by startPoint below, as in any
                // other call.
                this.m_Dragging = false;
            }
            SetSelectedColumns(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
        }

        /// <summary>
        /// 範囲選択操作中の最初のセルを単一列の暦桁位置から示す整数値を指定して、列範囲を設定します。
        /// </summary>
        /// <param name="startX">範囲選択操作中の最初のセルを単一列の暦桁位置から示す整数値を指定します。</param>
        /// <param name="startY">範囲選択操作中の最初のセルを単一行の行インデックスを指定します。</param>
        /// <param name="endX">範囲選択操作中の最後のセルを単一列の暦桁位置から示す位置を整数値を指定します。</param>
        /// <param name="endY">範囲選択操作中の最後のセルを単一行の行インデックスを指定します。</param>
        private void SetSelectedColumns(int startX, int startY, int endX, int endY)
        {
            // The anchor is taken from the start values before they are swapped, so it stays the
            // cell the selection began at. Example: start (5,3) and end (2,1) keep (5,3) as anchor
            // while the block becomes columns 2 to 5, rows 1 to 3.
            Point old_dragging = new Point(
                this.IsRowAll ? 0 : startX,
                this.IsColumnAll ? 0 : startY);

            // Order the corners so start is top-left and end is bottom-right.
            if (endX < startX)
            {
                int tmp = endX;
                endX = startX;
                startX = tmp;
            }
            if (endY < startY)
            {
                int tmp = endY;
                endY = startY;
                startY = tmp;
            }

            // Rejects any corner outside the grid, negative cells included; nothing has changed
            // when it throws.
            if (startX < 0 || startY < 0 || endX < 0 || endY < 0 ||
                this.ColumnCount <= endX || this.DataRowCount <= endY)
            {
                throw new IndexOutOfRangeException();
            }

            // With SelectColumnHScrollableOnly the column range is clipped to the columns between
            // the fixed leading and trailing ones. Example: 10 columns, 2 fixed at the start and 1
            // at the end leave columns 2 to 8. A request for 0 to 5 becomes 2 to 5, 7 to 9 becomes
            // 7 to 8, and 0 to 1 changes nothing.
            if (this.m_Parent.SelectColumnHScrollableOnly)
            {
                if (startX < this.m_Parent.FixBeginColumnCount)
                {
                    if (endX < this.m_Parent.FixBeginColumnCount)
                    {
                        // The whole range lies in the leading fixed columns, so the block and
                        // anchor stay as they are and no notification is raised.
                        return;
                    }
                    startX = this.m_Parent.FixBeginColumnCount;
                }
                if (endX >= this.m_Parent.BodyColumns.Count - this.m_Parent.FixEndColumnCount)
                {
                    if (startX >= this.m_Parent.BodyColumns.Count - this.m_Parent.FixEndColumnCount)
                    {
                        // The whole range lies in the trailing fixed columns, so the block and
                        // anchor stay as they are and no notification is raised.
                        return;
                    }
                    endX = this.m_Parent.BodyColumns.Count - this.m_Parent.FixEndColumnCount - 1;
                }
            }

            Rectangle old = m_Selected;
            Point old_drag = m_DragStart;
            // Row mode forces the block to start at column 0, and column mode at row 0.
            m_Selected.Location = new Point(
                this.IsRowAll ? 0 : startX,
                this.IsColumnAll ? 0 : startY);
            // Column mode spans all scrollable rows whatever endY is.
            m_Selected.Height = this.IsColumnAll ?
                this.VScrollableDataRowCount - 1 : endY - startY;
            // Row mode spans all columns whatever endX is, so the fixed-column clipping above has
            // no effect then.
            m_Selected.Width = this.IsRowAll ?
                ColumnCount - 1 : endX - startX;
            m_DragStart = old_dragging;
            // Notify only on a real change of block or anchor, so repeated calls with the same
            // cell raise nothing.
            if (!m_Selected.Equals(old) || !m_DragStart.Equals(old_drag))
            {
                m_Parent.OnSelectColumnsChanged(this);
            }
        }

        /// <summary>
        /// 指定したセル位置で範囲を拡張します。
        /// </summary>
        /// <param name="endPoint">拡張先のセルを表す Point 構造体を指定します。</param>
        public void ExpandColumns(Point endPoint)
        {
            // No dragging check: it reuses whatever anchor is stored, and throws
            // IndexOutOfRangeException when the anchor is (-1,-1).
            SetSelectedColumns(m_DragStart, endPoint);
        }

        /// <summary>
        /// 選択範囲を行数分拡張します。
        /// </summary>
        /// <param name="rowCount">拡張する行数を指定します。</param>
        /// <returns>列選択範囲が変更された場合、true。それ以外の場合は、false。</returns>
        public bool InflateRows(int rowCount)
        {
            Rectangle old = m_Selected;
            // The moving end is the corner opposite the anchor; if the anchor is not a corner of
            // the block, (-1,-1) comes back and nothing changes.
            Point point = GetOppositePoint(m_DragStart);
            if (0 <= point.X && 0 <= point.Y)
            {
                // Example: anchor (2,1) with end (2,3); rowCount 2 gives (2,5), while rowCount -5
                // gives (2,-2), clamped to (2,0), so the block becomes rows 0 to 1.
                point.Offset(0, rowCount);
                point = CorrectPoint(point);
                // After the clamp this fails only when there are no data rows, where the clamp
                // yields -1.
                if (0 <= point.Y && point.Y < DataRowCount)
                {
                    SetSelectedColumns(m_DragStart, point);
                }
            }
            return !m_Selected.Equals(old);
        }

        /// <summary>
        /// 選択範囲を列数分拡張します。
        /// </summary>
        /// <param name="columnCount">拡張する列数を指定します。</param>
        /// <returns>列選択範囲が変更された場合、true。それ以外の場合は、false。</returns>
        public bool InflateColumns(int columnCount)
        {
            if (this.IsRowAll)
            {
                // Row mode already covers every column, so there is nothing to widen.
                return false;
            }

            Rectangle old = m_Selected;
            Point point = GetOppositePoint(m_DragStart);
            if (0 <= point.X && 0 <= point.Y)
            {
                point.Offset(columnCount, 0);
                point = CorrectPoint(point);
                // After the clamp this fails only when there are no columns.
                if (0 <= point.X && point.X < ColumnCount)
                {
                    SetSelectedColumns(m_DragStart, point);
                }
            }
            return !m_Selected.Equals(old);
        }

        /// <summary>
        /// 指定した列数および行数で選択位置を移動します。
        /// </summary>
        /// <param name="columnCount">列数を指定します。</param>
        /// <param name="rowCount">行数を指定します。</param>
        /// <param name="disabledRowExclude">編集禁止座の行を除外するかどうかを示す値を指定します。</param>
        /// <returns>列選択範囲が変更された場合、true。それ以外の場合は、false。</returns>
        public bool MoveColumns(int columnCount, int rowCount, bool disabledRowExclude)
        {
            // 範囲選択の拡張後の範囲の位置を編集禁止座の列を除外して取得して移動選択を行う
            Rectangle old = m_Selected;
            Point point;

            // Any negative count takes this backward branch, even when the other count is
            // positive; the move starts from the top-left cell of the block.
            if (columnCount < 0 || rowCount < 0)
            {
                // 上/左方向(shift + tab)の移動
                point = m_Selected.Location;
                if (point.X < 0 || point.Y < 0)
                {
                    // With nothing selected, the start is the last column of the last visible row,
                    // kept between 0 and DataRowCount - 1.
                    int top = this.ViewRowStart + this.ViewRowCount - 1;
                    top = (0 <= top) ? top : 0;
                    point = new Point(ColumnCount - 1, (top < this.DataRowCount) ? top : this.DataRowCount - 1);
                    // Offset by the opposite amount so the common offset below lands exactly on
                    // that cell.
                    point.Offset(columnCount * -1, rowCount * -1);
                }
            }
            else if (0 < columnCount || 0 < rowCount)
            {
                // 下/右方向(tab)の移動
                point = GetOppositePoint(m_Selected.Location);
                // No selection gives (-1,-1) here, so the move starts from cell (0,0). With
                // columnCount 1 this makes (-1,0), and the offset below brings it back to (0,0),
                // so the first forward move selects the first cell.
                if (point.X < 0 || point.Y < 0)
                {
                    point = new Point(0, 0);
                    point.Offset(columnCount * -1, rowCount * -1);
                }
            }
            else
            {
                // Both counts are zero: nothing moves.
                return false;
            }

            // Example: the single cell (2,1) with columnCount 1 becomes (3,1).
            point.Offset(columnCount, rowCount);
            // Scan rows in the move direction from the target for one the parent lets take focus;
            // if none is found, the row stays as offset and the clamp below deals with it.
            if (rowCount != 0 && disabledRowExclude)
            {
                int currentRow = point.Y;
                int currentColumn = point.X;
                if (0 < rowCount)
                {
                    // 下方向
                    for (; currentRow < this.DataRowCount; currentRow++)
                    {
                        // 移動先の行が編集可能である場合
                        if (this.m_Parent.CanFocusInputRow(currentRow, currentColumn))
                        {
                            point.Y = currentRow;
                            break;
                        }
                    }
                }
                else if (rowCount < 0)
                {
                    // 上方向
                    for (; 0 <= currentRow; currentRow--)
                    {
                        // 移動先の行が編集可能である場合
                        if (this.m_Parent.CanFocusInputRow(currentRow, currentColumn))
                        {
                            point.Y = currentRow;
                            break;
                        }
                    }
                }
            }
            // Same scan for columns, using the row chosen above.
            if (columnCount != 0 && disabledRowExclude)
            {
                int currentColumn = point.X;
                int currentRow = point.Y;
                if (0 < columnCount)
                {
                    // 右方向
                    for (; currentColumn < this.m_Parent.BodyColumns.Count; currentColumn++)
                    {
                        // 移動先の列が編集可能である場合
                        if (this.m_Parent.CanFocusInputColumn(currentRow, currentColumn))
                        {
                            point.X = currentColumn;
                            break;
                        }
                    }
                }
                else if (columnCount < 0)
                {
                    // 左方向
                    for (; 0 <= currentColumn; currentColumn--)
                    {
                        // 移動先の列が編集可能である場合
                        if (this.m_Parent.CanFocusInputColumn(currentRow, currentColumn))
                        {
                            point.X = currentColumn;
                            break;
                        }
                    }
                }
            }

            if (rowCount != 0)
            {
                // Clamp into the grid and, when excluding, between the first and last focusable
                // rows of the column.
                point = CorrectTopPoint(point, disabledRowExclude);
            }
            if (columnCount != 0)
            {
                // Clamp the column the same way; a forward move from the last column is pulled
                // back onto it, so the block stays the same and the method returns false.
                point = CorrectRightPoint(point, disabledRowExclude);
            }

            // Targets still outside the grid, as when no row or column can take focus, leave the
            // selection unchanged.
            if (0 <= point.X && point.X < this.ColumnCount && 
                0 <= point.Y && point.Y < this.DataRowCount)
            {
                // The result is always a single cell, so a larger block collapses and the anchor
                // moves to that cell.
                SetSelectedColumns(point, point);
            }
            return !m_Selected.Equals(old);
        }

        /// <summary>
        /// 指定したセル位置から正規の表示位置を取得します。
        /// </summary>
        /// <param name="bodyColumns">列情報を取得します。</param>
        /// <param name="bodyStartY">表示領域(ボディ)の開始Y座標を取得します。</param>
        public Rectangle GetRectangle(IList bodyColumns, int bodyStartY, int bodyRowHeight)
        {
            // Pixel rectangle of the selection; bodyColumns must hold TormetoColumn items, and
            // the row height is uniform.
            return new Rectangle()
            {
                X = this.GetStartX(bodyColumns),
                Y = this.GetStartY(bodyStartY, bodyRowHeight),
                Height = this.GetHeight(bodyRowHeight),
                Width = this.GetWidth(bodyColumns)
            };
        }

        /// <summary>
        /// 現在の列選択範囲が指定した列選択範囲を含んでいるかどうかを判断します。
        /// </summary>
        /// <param name="selectColumns">含まれているか比較する列選択範囲を指定します。</param>
        /// <returns>現在の列選択範囲に指定した列選択範囲が含まれているかどうかを示す値を取得します。</returns>
        public bool IntersectsWith(SelectColumns selectColumns)
        {
            // An unselected block never intersects anything.
            if (!this.IsSelected || !selectColumns.IsSelected)
            {
                return false;
            }
            // Uses the cell-count sizes, so blocks sharing at least one cell intersect and blocks
            // that only border each other do not.
            return this.SelectedArea.IntersectsWith(selectColumns.SelectedArea);
        }

        #endregion イベント

        #region 内部メソッド

        #region Clone
        /// <summary>
        /// このインスタンスの複製を表す新しいオブジェクトを作成します。
        /// </summary>
        /// <returns> このインスタンスのクローンである Object </returns>
        public object Clone()
        {
            // Rectangle and Point are structs, so the copy's block and anchor are independent
            // values while the parent view is shared; no notification is raised.
            return new SelectColumns(this.m_Parent)
            {
                m_Selected = this.m_Selected,
                m_DragStart = this.m_DragStart,
                m_Dragging = this.m_Dragging,
            };
        }

        #endregion Clone

        #region m_Selected

        /// <summary>
        /// Returns the corner diagonal to the given one. For a one-cell block every corner equals
        /// its location, so the first branch returns that same cell. For (2,1) with spans 3 and 2,
        /// the point (5,1) gives (2,3).
        /// </summary>
        private Point GetOppositePoint(Point point)
        {
            Point retPoint;
            if (m_Selected.Location.Equals(point))
            {
                retPoint = new Point(
                    m_Selected.X + m_Selected.Width,
                    m_Selected.Y + m_Selected.Height);
            }
            else if (m_Selected.X + m_Selected.Width == point.X &&
                     m_Selected.Y == point.Y)
            {
                retPoint = new Point(
                    m_Selected.X,
                    m_Selected.Y + m_Selected.Height);
            }
            else if (m_Selected.X == point.X &&
                     m_Selected.Y + m_Selected.Height == point.Y)
            {
                retPoint = new Point(
                    m_Selected.X + m_Selected.Width,
                    m_Selected.Y);
            }
            else if (m_Selected.X + m_Selected.Width == point.X &&
                     m_Selected.Y + m_Selected.Height == point.Y)
            {
                retPoint = m_Selected.Location;
            }
            else
            {
                /* 範囲選択の矩形がひとつのセルを表していて、かつ、指定したセルと矩形の位置が一致していないとき */
                retPoint = new Point(-1, -1);
            }
            return retPoint;
        }

        /// <summary>
        /// Clamps into the grid; with zero columns or rows the coordinate becomes -1.
        /// </summary>
        private Point CorrectPoint(Point point)
        {
            if (point.X < 0)
            {
                point.X = 0;
            }
            if (ColumnCount <= point.X)
            {
                point.X = ColumnCount - 1;
            }
            if (point.Y < 0)
            {
                point.Y = 0;
            }
            if (DataRowCount <= point.Y)
            {
                point.Y = DataRowCount - 1;
            }
            return point;
        }

        /// <summary>
        /// Clamps X to the grid, then Y to the grid or, when excluding, to the span from the first
        /// to the last row that can take focus in that column. Example: 10 rows with rows 8 and 9
        /// not focusable turn Y 9 into 7. With no focusable row, Y ends at -1.
        /// </summary>
        private Point CorrectTopPoint(Point point, bool disabledRowExclude)
        {
            if (point.X < 0)
            {
                point.X = 0;
            }
            if (ColumnCount <= point.X)
            {
                point.X = ColumnCount - 1;
            }

            int firstRow = 0;
            int lastRow = DataRowCount - 1;
            if (disabledRowExclude)
            {
                for (; firstRow < DataRowCount; firstRow++)
                {
                    if (this.m_Parent.CanFocusInputRow(firstRow, point.X))
                    {
                        break;
                    }
                }
                while (0 <= lastRow)
                {
                    if (this.m_Parent.CanFocusInputRow(lastRow, point.X))
                    {
                        break;
                    }
                    lastRow--;
                }
            }

            if (point.Y < firstRow)
            {
                point.Y = firstRow;
            }
            if (lastRow < point.Y)
            {
                point.Y = lastRow;
            }
            return point;
        }

        /// <summary>
        /// Column counterpart of CorrectTopPoint, using the row after its own clamp; with no
        /// focusable column, X ends at -1.
        /// </summary>
        private Point CorrectRightPoint(Point point, bool disabledRowExclude)
        {
            if (point.Y < 0)
            {
                point.Y = 0;
            }
            if (DataRowCount <= point.Y)
            {
                point.Y = DataRowCount - 1;
            }

            int firstColumn = 0;
            int lastColumn = this.m_Parent.BodyColumns.Count - 1;
            if (disabledRowExclude)
            {
                for (; firstColumn < this.ColumnCount - 1; firstColumn++)
                {
                    if (this.m_Parent.CanFocusInputColumn(point.Y, firstColumn))
                    {
                        break;
                    }
                }
                while (0 <= lastColumn)
                {
                    if (this.m_Parent.CanFocusInputColumn(point.Y, lastColumn))
                    {
                        break;
                    }
                    lastColumn--;
                }
            }

            if (point.X < firstColumn)
            {
                point.X = firstColumn;
            }
            if (lastColumn < point.X)
            {
                point.X = lastColumn;
            }
            return point;
        }

        /// <summary>
        /// Pixel offset of the block is the sum of the ResizingWidth of the columns left of it:
        /// widths 50, 60 and 70 with X 2 give 110.
        /// </summary>
        private int GetStartX(IList bodyColumns)
        {
            int startX = 0;
            for (int rx = 0; rx < this.m_Selected.X; rx++)
            {
                startX += ((TormetoColumn)bodyColumns[rx]).ResizingWidth;
            }
            return startX;
        }

        /// <summary>
        /// Rows share one height, so row Y starts Y row heights below bodyStartY.
        /// </summary>
        private int GetStartY(int bodyStartY, int bodyRowHeight)
        {
            return bodyStartY + bodyRowHeight * this.m_Selected.Y;
        }

        /// <summary>
        /// Adds the widths of every selected column: X 1 with span 1 over widths 50, 60 and 70
        /// gives 130.
        /// </summary>
        private int GetWidth(IList bodyColumns)
        {
            int width = 0;
            for (int rx = this.m_Selected.X; rx < this.m_Selected.X + this.m_Selected.Width + 1; rx++)
            {
                width += ((TormetoColumn)bodyColumns[rx]).ResizingWidth;
            }
            return width;
        }

        /// <summary>
        /// Cell count times row height: span 2 with height 20 gives 60.
        /// </summary>
        private int GetHeight(int bodyRowHeight)
        {
            return bodyRowHeight * (this.m_Selected.Height + 1);
        }

        #endregion m_Selected

        #endregion 内部メソッド
    }
}
