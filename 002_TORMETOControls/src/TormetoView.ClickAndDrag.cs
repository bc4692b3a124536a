/*
 * Handles mouse input for the grid: left, right and double clicks, drag selection with
 * auto-scroll, header column resizing, wheel scrolling, hover tooltips and button-cell repaints.
 * OnMouseDown sends a single left click to PerformClickColumn and a single right click to
 * PerformRightClickColumn. A left double click raises DoubleClickCell or goes to
 * PerformClickNonBodyColumn. Any click that misses a body cell ends up in
 * PerformClickNonBodyColumn. A press that starts a drag sets Capture, starts m_MouseDraggingTimer
 * and records m_DraggingElementType and m_DraggingSelectColumn. OnMouseDragging, documented as the
 * timer's callback, then scrolls and extends the selection, and OnMouseUp ends the drag and resets
 * those fields. Column resizing runs across three calls: OnMouseMove shows the SizeWE cursor over
 * an edge, PerformClickNonBodyColumn records the target in the m_Resize fields, and OnMouseUp
 * applies the width and clears them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 高速ビュー（データグリッド）を提供します。
    /// </summary>
    public partial class TormetoView : UserControl
    {
        /// <summary>
        /// ボディ１行クリック時の描画クリックに対する処理。マウスダウンイベントから呼ばれます。
        /// </summary>
        /// <param name="x">クリックしたｘ位置</param>
        /// <param name="y">クリックしたｙ位置</param>
        protected virtual void PerformClickColumn(int x, int y)
        {
            // inBody is taken from the raw click position before y can be shifted below, so
            // whether capture starts depends on where the user actually pressed.
            var inBody = this.ViewBodyRectangle.Contains(x, y);
            var enabled = true;
            // Any capture or drag timer left from an earlier gesture is stopped first, so capture
            // is only turned back on below if this click qualifies.
            this.StopCapture();
            // selectColumn carries the body column index in X and the row index in Y; a negative
            // part means the point is not on a body cell.
            var selectColumn = PointToColumn(x, y, true);
            var rowChanged = false;

            // Header, footer and gap clicks are treated as a left single click on a non-body area,
            // and none of the body selection logic below runs.
            if (selectColumn.X < 0 || selectColumn.Y < 0)
            {
                this.PerformClickNonBodyColumn(x, y, true);
                return;
            }
            var removeEditMode = false;
            // A pending inserted row is rolled back as soon as the user clicks any other row.
            if (this.IsInsertingRow && selectColumn.Y != this.InsertRowIndex)
            {
                var insertRowIndex = this.InsertRowIndex;
                this.RollbackInsertRowHelper();

                // Rolling back removes the inserted row, so a clicked row below it moves up by
                // one. Example: inserting at row 3 and clicking row 5 leaves the target at row 4,
                // and y is pulled up by one BodyHeight so it still hits that row. removeEditMode
                // then cancels the capture that would otherwise start.
                if (insertRowIndex < selectColumn.Y)
                {
                    selectColumn.Y -= 1;
                    y -= this.BodyHeight;
                    removeEditMode = true;
                }
                // rowChanged only requests the body repaint at the end of the method.
                rowChanged = true;
            }

            // The cell name is resolved after the row shift so it matches the row that remains
            // after the rollback.
            var clickedCellName = this.ColumnToCell(selectColumn, x, y);
            // enabled gates capture, selection changes, input-frame moves and the mouse-down
            // notification, but not the ClickCell event further down.
            enabled = CheckEnabledViewRect(clickedCellName, selectColumn);

            if (inBody && enabled)
            {// ← ボディのどこかを左クリックしたら
                // Capture is only taken for a press inside the body on a cell that
                // CheckEnabledViewRect accepts.
                this.Capture = true; // 有効にする
            }

            // After the insert-row rollback shifted the rows, the capture just taken is dropped
            // again, so no drag follows this click.
            if (removeEditMode)
            {
                StopCapture();
            }

            // During a drag, horizontal auto-scroll is only armed when the press began inside the
            // horizontally scrollable part of the body. The timer then drives OnMouseDragging.
            if (this.Capture)
            {
                var rect = Rectangle.Intersect(this.ViewBodyRectangle, this.ViewClientHScrollableRectangle);
                this.m_MouseDragHScroll = rect.Contains(x, y);
                this.m_MouseDraggingTimer.Start();
            }

            if (this.SelectColumnsMode && enabled)
            {
                // Shift extends the existing selection to include the clicked cell; with nothing
                // selected, Shift+click is handled like a normal click.
                if ((ModifierKeys & Keys.Shift) == Keys.Shift && this.SelectedColumns.IsSelected)
                {
                    // Shift+クリックでクリックした列を含むように選択領域を広げます
                    this.SelectedColumns.ExpandColumns(selectColumn);
                }
                else
                {
                    // Clicking exactly the selected range toggles it off. InputFrameMode is
                    // excluded so that clicking the same cell still counts as a click there.
                    if (SelectedColumns.IsSelected && SelectedColumns.Equals(selectColumn)
                        && InputFrameMode == false)
                    {
                        // 選択中の領域と等しい領域をクリックした場合は選択を解除します
                        // InputFrameMode場合は、同じセルでもクリックさせる為、除外する
                        this.SelectedColumns.Clear();
                    }
                    else
                    {
                        // exactEqual records whether a stored region matched the clicked cell
                        // exactly, so a Ctrl+click on it only deselects.
                        bool exactEqual = false;
                        // そうでないなら、
                        bool isForceStartDragging = false;
                        // On Ctrl+click the current selection is first stored as a region;
                        // AddAreaToRegion does nothing unless MultiSelectMode is on and something
                        // is selected. Then every stored region containing the clicked cell is
                        // removed, which toggles it off.
                        if ((ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            // Ctrl+クリックでRegionの追加を検討します
                            this.AddAreaToRegion();
                            // そしてクリック位置の領域が選択領域に含まれているなら領域から削除
                            this.SelectedRegion.RemoveAll(area =>
                            {
                                // The flag is set as a side effect while RemoveAll tests each
                                // region. The removal test is Contains, so larger regions that
                                // merely include the cell are removed too.
                                if (area.Equals(selectColumn))
                                {
                                    exactEqual = true;
                                }
                                return area.Contains(selectColumn);
                            });
                            // In row or column selection with an input frame, if the Ctrl+click
                            // left no stored regions, a drag is forced so that something stays
                            // selected.
                            if (this.SelectRowMode || this.SelectColumnMode)
                            {
                                if (this.InputFrameMode && this.SelectedRegion.Count == 0)
                                {
                                    isForceStartDragging = true;
                                }
                            }
                        }
                        // An exact match that is not forced only clears the selection. Otherwise a
                        // new drag selection starts at the clicked cell, and OnMouseDragging and
                        // OnMouseUp extend and finish it.
                        if (exactEqual && !isForceStartDragging)
                        {
                            this.SelectedColumns.Clear();
                        }
                        else
                        {
                            // ドラッグ開始
                            this.SelectedColumns.StartDragging(selectColumn);
                        }
                    }
                    // Without Ctrl, stored multi-select regions are discarded so the new selection
                    // stands alone. This also runs after the toggle-off branch above.
                    if ((ModifierKeys & Keys.Control) != Keys.Control)
                    {
                        this.SelectedRegion.Clear();
                    }
                }
                // Any click that reaches selection handling in SelectColumnsMode marks the body
                // for repaint, even when the selection did not change.
                rowChanged = true;
            }
            // The input frame becomes a one-cell range: its start and end are both the clicked
            // cell.
            if (InputFrameMode && enabled)
            {
                // 指定範囲に入力枠を移動させる
                InputColumns.SetSelectedColumns(selectColumn, selectColumn);
                rowChanged = true;
            }
            if (rowChanged)
            {
                // All of the selection and input-frame changes above share this single body
                // repaint.
                InvalidateHelper(ViewBodyRectangle);
            }
            // フォーカスを見えるように移動させる
            if (!this.DisableClickEnsureColumnVisible)
            {
                // The clicked cell is scrolled into view unless DisableClickEnsureColumnVisible
                // turns this off.
                EnsureColumnVisibleCore(selectColumn, clickedCellName);
            }

            // ClickCell is raised even for disabled cells, so handlers see every body click. Only
            // the mouse-down notification and the drag bookkeeping below are skipped.
            OnClickCell(new CellEventArgs(selectColumn, clickedCellName));
            if (!enabled)
            {
                return;
            }
            // OnMouseDragging compares later positions against m_DraggingSelectColumn. OnMouseUp
            // branches on m_DraggingElementType and then resets both fields.
            this.OnMouseDownBodyRow(new ViewRectEventArgs(selectColumn));
            this.m_DraggingElementType = ViewElementType.Body;
            this.m_DraggingSelectColumn = selectColumn;
        }

        /// <summary>
        /// Decides whether a clicked body cell may be interacted with. A null cell name is refused.
        /// A disabled row is refused, and so is a row where no cell of the clicked column is
        /// finally enabled; SelectRowMode makes one exception for a partnered cell on the input
        /// frame's row. Outside SelectRowMode a cell in a different column from the input frame's
        /// cell is refused. When neither InputFrameMode nor SelectColumnsMode is on, CanInputColumn
        /// has the last word.
        /// </summary>
        private bool CheckEnabledViewRect(string cellName, Point selectColumn)
        {
            if (cellName == null)
            {
                return false;
            }
            var row = this.Rows[selectColumn.Y];
            var cell = this.BodyColumns.GetCell(cellName);
            // In this class GetInputName returns null and GetInputPoint returns (-1,-1), so the
            // input-frame checks below only matter when a derived class overrides them.
            var inputFrameCellName = this.GetInputName();
            var inputFramePoint = this.GetInputPoint();
            var inputCell = BodyColumns.GetCell(inputFrameCellName);
            // When the Rows indexer yields null, the per-cell enabled checks are skipped and only
            // the later column and CanInputColumn checks apply.
            if (row != null)
            {
                if (row.Enabled == false)
                {
                    return false;
                }
                var column = this.BodyColumns[selectColumn.X];
                var valid = false;
                // 有効なセルがあるかチェック
                foreach (TormetoCell c in column.Cells)
                {
                    // A single finally-enabled cell in the clicked column makes the column count
                    // as usable in this row.
                    if (row.GetFinalEnabled(column.Name, c.Name))
                    { // ひとつでも有効なら行自体は有効
                        valid = true;
                        break;
                    }
                }
                if (valid == false)
                {
                    // In SelectRowMode a column with no enabled cell is still accepted, but only
                    // if three things hold. The clicked cell, if resolved, must have a non-empty
                    // Partner, an input frame cell must exist, and the click must be on the input
                    // frame's row.
                    if (this.SelectRowMode)
                    {
                        if (cell != null)
                        {
                            // インナーリターンで遷移ができるだけのパートナーがないセルならNG↓
                            if (string.IsNullOrEmpty(cell.Partner))
                            {
                                return false;
                            }
                        }
                        if (inputCell == null || selectColumn.Y != inputFramePoint.Y)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Outside SelectRowMode, a click on a different cell in a different column from the
            // input frame's cell is refused. Clicking the frame's own cell always passes this
            // check.
            if (!this.SelectRowMode)
            {
                if (cell != null && inputCell != null)
                {
                    if (cellName != inputFrameCellName)
                    {
                        if (inputCell.ParentColumn != cell.ParentColumn)
                        {
                            // 入力枠の列とクリックした列が異なるなら無効
                            return false;
                        }
                    }
                }
            }
            // CanInputColumn is only consulted when neither InputFrameMode nor SelectColumnsMode
            // is active.
            if (this.InputFrameMode == false && this.SelectColumnsMode == false)
            {
                if (this.CanInputColumn(selectColumn.X, row) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 指定した列を入力可能に出来るかを返す
        /// </summary>
        /// <param name="columnIndex">列インデックス</param>
        /// <param name="rowStyle">行のスタイル情報</param>
        /// <returns>列を入力可能にするのであれば<c>true</c>を返す</returns>
        protected virtual bool CanInputColumn(int columnIndex, TormetoRow rowStyle)
        {
            // The base class allows every column. Derived classes can override this to refuse
            // clicks on a column when neither selection mode is on.
            return true;
        }

        /// <summary>
        /// 通常は表示されない入力枠をつけるセル名を返すメソッド
        /// </summary>
        /// <returns>入力枠をつけるセル名</returns>
        protected virtual string GetInputName()
        {
            // Returning null means there is no hidden input frame. CheckEnabledViewRect and
            // PerformRightClickColumn use this name to keep clicks within the frame's column.
            return null;
        }

        /// <summary>
        /// 通常は表示されない入力枠をつける行，列インデックスを返すメソッド
        /// </summary>
        /// <returns>入力枠をつけるPoint</returns>
        protected virtual Point GetInputPoint()
        {
            // (-1,-1) never matches a real row index, so the SelectRowMode row comparison in
            // CheckEnabledViewRect fails unless this is overridden.
            return new Point(-1, -1);
        }

        /// <summary>
        /// 引数で指定した列のセルの中にEditModeが有効のセルが存在するかどうかを返す
        /// </summary>
        /// <param name="columnIndex">列インデックス</param>
        /// <returns>EditModeが有効のセルが存在するかどうかを返す</returns>
        private bool GetEditModeCellFromColumn(int columnIndex)
        {
            // Scans the column's cells in order and stops at the first one in EditMode. A column
            // with no cells returns false. columnIndex must be a valid BodyColumns index.
            for (int i = 0; i < this.BodyColumns[columnIndex].Cells.Count; i++)
            {
                if (this.BodyColumns[columnIndex].Cells[i].EditMode == true)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ボディ１行クリック時の描画クリックに対する処理。マウスダウンイベントから呼ばれます。
        /// </summary>
        /// <param name="x">マウスの座標x</param>
        /// <param name="y">マウスの座標y</param>
        protected virtual void PerformRightClickColumn(int x, int y)
        {
            // Right click: chooses the context menu for the area, raises RightClickCell, and moves
            // the selection to the clicked cell only when the cell is outside the current
            // selection.
            var selectColumn = PointToColumn(x, y, true);
            // Off a body cell, the header area uses the header menus only when they are set;
            // otherwise whatever menu was last assigned stays. Any other area restores the default
            // menus, and the click is then passed on as a right single click.
            if (selectColumn.X < 0 || selectColumn.Y < 0)
            {
                // ← クリックしたのはビューなので
                if (this.ViewHeadRectangle.Contains(x, y))
                {
                    if (this.m_HeadContextMenu != null)
                    {
                        base.ContextMenu = this.m_HeadContextMenu;
                    }
                    if (this.m_HeadContextMenuStrip != null)
                    {
                        base.ContextMenuStrip = this.m_HeadContextMenuStrip;
                    }
                }
                else
                {
                    base.ContextMenu = this.m_ContextMenu;
                    base.ContextMenuStrip = this.m_ContextMenuStrip; 
                }
                this.PerformClickNonBodyColumn(x, y, true, true);
                return;
            }
            // A body cell always gets the default menus, assigned here before the event and
            // selection changes below.
            base.ContextMenu = this.m_ContextMenu;
            base.ContextMenuStrip = this.m_ContextMenuStrip; 
            // ここまできたということは明細部を右クリックした場合の処理
            var cellName = ColumnToCell(selectColumn, x, y);

            // RightClickCell fires before any of the checks below, so handlers run even when the
            // selection is left unchanged.
            OnRightClickCell(new CellEventArgs(selectColumn, cellName));
            // With SelectColumnHScrollableOnly, a right click on a fixed column raises the event
            // but leaves the selection alone.
            if (this.SelectColumnHScrollableOnly && IsFixColumnIndex(selectColumn.X))
            {// 左右固定列のみを横スクロールするモードでは非固定列のみに対して適応
                return;
            }
            // This is the same column rule as in CheckEnabledViewRect: a right click outside the
            // input frame's column returns early, and the body is not repainted.
            if (this.SelectRowMode == false)
            {
                // 入力枠の列とクリックした列が異なる場合は選択を変更しない
                string inputFrameCellName = this.GetInputName();

                TormetoCell clickCell;
                TormetoCell inputFrameCell;

                inputFrameCell = this.BodyColumns.GetCell(inputFrameCellName);
                clickCell = this.BodyColumns.GetCell(cellName);

                if (clickCell != null && inputFrameCell != null && cellName != inputFrameCellName)
                {
                    if (inputFrameCell.ParentColumn != clickCell.ParentColumn)
                    {
                        // コントロールフォーカスを変更しない
                        return;
                    }
                }
            }
            // A right click inside the current selection keeps it, so a context menu can act on
            // it. Outside it, the selection is stored first. If a stored region holds the clicked
            // cell, that region becomes the active selection. Otherwise the single cell is
            // selected and all stored regions are dropped.
            if (this.SelectColumnsMode
                    && this.SelectedColumns.Contains(selectColumn) == false)
            {
                this.AddAreaToRegion();
                var region = this.SelectedRegion.Find(area =>
                {
                    return area.Contains(selectColumn);
                });
                if (region != null)
                {
                    // The region is taken out of the stored list so it is not both stored and
                    // active at the same time.
                    this.SelectedRegion.Remove(region);
                    this.SelectedColumns.SetSelectedColumns(region.SelectStart, region.SelectEnd);
                }
                else
                {
                    this.SelectedColumns.SetSelectedColumns(selectColumn, selectColumn);
                    this.SelectedRegion.Clear();
                }
            }
            // The input frame only moves when the clicked cell lies outside it.
            if (this.InputFrameMode
                && this.InputColumns.Contains(selectColumn) == false)
            {
                this.InputColumns.SetSelectedColumns(selectColumn, selectColumn);
            }
            // Every right click that reaches this point repaints the body, even if nothing
            // changed.
            this.InvalidateHelper(this.ViewBodyRectangle);
        }

        /// <summary>
        /// ボディ領域以外をクリック時の描画クリックに対する処理。マウスダウンイベントから呼ばれます。
        /// </summary>
        /// <param name="x">マウスの座標x</param>
        /// <param name="y">マウスの座標y</param>
        /// <param name="singleClick">シングルクリックならtrue</param>
        protected virtual void PerformClickNonBodyColumn(int x, int y, bool singleClick)
        {
            // The three-argument form is the left-button case: isRightClick is false.
            this.PerformClickNonBodyColumn(x, y, singleClick, false);
        }

        /// <summary>
        /// ボディ領域以外をクリック時の描画クリックに対する処理。マウスダウンイベントから呼ばれます。
        /// </summary>
        /// <param name="x">マウスの座標x</param>
        /// <param name="y">マウスの座標y</param>
        /// <param name="singleClick">シングルクリックならtrue</param>
        /// <param name="isRightClick">右ボタンならtrue</param>
        protected virtual void PerformClickNonBodyColumn(int x, int y, bool singleClick, bool isRightClick)
        {
            // Picks the event to raise first. A double click raises DoubleClickCell whatever the
            // button, a single right click raises RightClickCell, and a single left click raises
            // ClickCell. Example: singleClick false with isRightClick true still raises
            // DoubleClickCell.
            CellEventArgs args = null;
            var startDrag = false;
            Action<CellEventArgs> fireEvent = OnClickCell;
            if (singleClick && isRightClick)
            {
                fireEvent = this.OnRightClickCell;
            }
            if (singleClick == false)
            {
                fireEvent = OnDoubleClickCell;
            }

            // ↓ ヘッダーなら
            if (ViewHeadRectangle.Contains(x, y))
            {
                // A header press starts a resize only on the left button, and only when
                // OnMouseMove has already shown the SizeWE cursor and IsCursorOnRightSide has
                // flagged the edge.
                if (this.Cursor == Cursors.SizeWE && this.m_CursorOnColumnRightSide && !isRightClick)
                {
                    // Old resize state is cleared, then the resize is marked active. The start X
                    // is stored because OnMouseUp subtracts it from the release X.
                    this.ClearColumnResizeValue();
                    this.m_ColumnUserResizing = true;
                    this.m_ResizeColumnDragStartX = x;

                    var headColIndex = PointToHeadColumn(x, y);
                    if (0 <= headColIndex)
                    {
                        // columnStartX comes from CalcResizingWidth and the draw offset from
                        // GetDrawStratX. IsCursorOnRightSide uses the same pair, so the press and
                        // the hover agree on where the edge is.
                        var columnStartX = this.HeadColumns.CalcResizingWidth(0, headColIndex);
                        var columnDrawStartX = this.GetDrawStratX(headColIndex);
                        var resizeTarget = false;
                        var headColumn = this.HeadColumns[headColIndex];
                        // A column edge wins over a cell edge; the cell edge is only tested when
                        // no column edge was hit.
                        if (IsContainsColumnRightRect(x, columnStartX, columnDrawStartX, headColumn))
                        {// ↓ヘッダーの右端のリサイズ領域にカーソルがある時
                            this.m_ResizedTarget = ResizedTarget.Column;
                            this.m_ResizeTargetName = headColumn.Name;
                            resizeTarget = true;
                        }
                        if (resizeTarget)
                        {
                            // The head, body and foot column indices under this x are recorded so
                            // that OnMouseUp resizes all three together. The foot index is only
                            // looked up when the footer has height; otherwise it stays at the -1
                            // set by ClearColumnResizeValue.
                            this.m_ResizeHeadColumnIndex = headColIndex;
                            // The body column is found at the top of the body area at the same x
                            // as the header press.
                            var bodyPoint = ViewPointToLogical(x, this.ViewBodyRectangle.Top);
                            this.m_ResizeBodyColumnIndex = this.BodyColumns.PointToColumnIndex(bodyPoint);
                            if (this.FootHeight > 0)
                            {
                                var footColIndex = PointToFootColumn(x, this.ViewFootRectangle.Top);
                                this.m_ResizeFootColumnIndex = footColIndex;
                            }
                        }
                        // A cell edge sets ResizedTarget.Cell. OnMouseUp passes that target to
                        // FireColumnUserResized but changes no TextWidth for it.
                        if (resizeTarget == false)
                        {
                            var cellName = this.HeadColumnToCell(headColIndex, x, y);
                            if (IsContainsCellRightRect(x, y, columnStartX, columnDrawStartX, headColumn, cellName))
                            {
                                this.m_ResizedTarget = ResizedTarget.Cell;
                                this.m_ResizeTargetName = cellName;
                            }
                        }
                    }
                    // If neither edge matched, the resize state is reset. args stays null in this
                    // branch, so such a press raises no event.
                    if (string.IsNullOrEmpty(this.m_ResizeTargetName))
                    {
                        this.ClearColumnResizeValue();
                    }
                }
                else
                {
                    // An ordinary header press reports the header column with Y set to 0. A left
                    // single click also starts a header drag.
                    var column = PointToHeadColumn(x, y);
                    if (0 <= column)
                    {
                        var point = new Point(column, 0);
                        var cellName = this.HeadColumnToCell(column, x, y);
                        args = new CellEventArgs(point, cellName, ViewElementType.Head);
                        if (singleClick && isRightClick == false)
                        {
                            startDrag = true;
                        }
                    }
                }
            }
            // ↓ フッターなら
            else if (this.ViewFootRectangle.Contains(x, y))
            {
                // A footer press raises the event with type Foot, but never starts a drag.
                var column = PointToFootColumn(x, y);
                if (0 <= column)
                {
                    var point = new Point(column, 0);
                    var cellName = this.FootColumnToCell(column, x, y);
                    args = new CellEventArgs(point, cellName, ViewElementType.Foot);
                }
            }
            // ↓ 明細領域の隙間なら
            else if (ViewBodyRectangle.Contains(x, y))
            {
                // A press in a gap of the body is reported as EmptyBody with Y set to 0. The
                // computed row index is only used to resolve the cell name.
                var bodyConrtolPoint = ViewPointToLogical(x, y);
                var columnIndex = this.BodyColumns.PointToColumnIndex(bodyConrtolPoint);
                var rowIndex = this.BodyColumns.PointToRowIndex(bodyConrtolPoint);

                // Only a column index within m_BodyColumns produces an event; a gap outside every
                // column is ignored.
                if (0 <= columnIndex && columnIndex < m_BodyColumns.Count)
                {
                    var point = new Point(columnIndex, 0);
                    var cellName = this.ColumnToCell(new Point(columnIndex, rowIndex), x, y);
                    args = new CellEventArgs(point, cellName, ViewElementType.EmptyBody);
                }
            }
            // An active resize takes capture so the release reaches OnMouseUp. No click event is
            // raised and the drag timer is not started.
            if (this.m_ColumnUserResizing && string.IsNullOrEmpty(this.m_ResizeTargetName) == false)
            {
                this.Capture = true;
                return;
            }
            if (args != null)
            {
                // The event is raised before the header drag is set up, so handlers run before
                // capture begins.
                fireEvent(args);
                if (startDrag && !isRightClick)
                {
                    var point = args.Point;
                    this.Capture = true; // 有効にする
                    var rect = Rectangle.Intersect(this.ViewBodyRectangle, this.ViewClientHScrollableRectangle);
                    // For a header drag, only x is tested against the scrollable body's left and
                    // right edges, both inclusive, because the press itself lies in the header.
                    this.m_MouseDragHScroll = (rect.Left <= x && x <= rect.Right);
                    this.m_MouseDraggingTimer.Start();

                    // From here OnMouseDragging follows the header drag and reports column changes
                    // through OnMouseChangeHeadColumn.
                    this.OnMouseDownHeadColumn(new ViewRectEventArgs(point, ViewElementType.Head));
                    this.m_DraggingElementType = ViewElementType.Head;
                    this.m_DraggingSelectColumn = point;
                }
            }
        }

        /// <summary>
        /// Stores the current selection as a region, but only in MultiSelectMode with something
        /// selected. A Clone is added unless an equal region is already stored, so Ctrl+clicking
        /// the same range twice keeps one entry.
        /// </summary>
        private void AddAreaToRegion()
        {
            if (this.MultiSelectMode == false || this.SelectedColumns.IsSelected == false)
            {
                return;
            }
            if (this.SelectedRegion.Find(area =>
            {
                return area.Equals(this.SelectedColumns);
            }) == null)
            {
                this.SelectedRegion.Add(this.SelectedColumns.Clone() as SelectColumns);
            }
        }
        /// <summary>
        /// ドラッグ選択を中止します。
        /// </summary>
        /// <returns>ドラッグ選択状態だったならtrue</returns>
        protected bool StopCapture()
        {
            // Returns true if capture was on or the drag timer was running; OnMouseUp uses this to
            // tell whether a body drag was in progress. The horizontal-scroll flag and the
            // splitter capture are reset every time.
            var ret = false;
            if (this.Capture)
            {
                this.Capture = false;
                ret = true;
            }
            this.m_MouseDragHScroll = false;
            if (this.m_MouseDraggingTimer.Enabled)
            {
                this.m_MouseDraggingTimer.Stop();
                ret = true;
            }
            this.Splitter.StopCapture();
            return ret;
       }
        /// <summary>
        /// ドラッグタイマーを止めます。
        /// </summary>
        /// <returns>ドラッグタイマーが動作中だったならtrue</returns>
        protected bool StopMouseDraggingTimer()
        {
            // Works like StopCapture but leaves the control's Capture as it is, so mouse capture
            // continues while auto-scrolling stops.
            var ret = false;
            this.m_MouseDragHScroll = false;
            if (this.m_MouseDraggingTimer.Enabled)
            {
                this.m_MouseDraggingTimer.Stop();
                ret = true;
            }
            this.Splitter.StopCapture();
            return ret;
        }

        /// <summary>
        /// コントロール上で実際にマウスボタンが押されたときに発生します。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The base handler runs first, so MouseDown subscribers see the press before the grid
            // reacts to it.
            base.OnMouseDown(e);
            // Only a single press of the left or right button, or a left double click, is handled;
            // every other button and click count falls through.
            if (e.Clicks == 1)
            {
                // ↓ 左なら
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        this.PerformClickColumn(e.X, e.Y);
                        break;
                    // ↓ 右なら
                    case MouseButtons.Right:
                        this.PerformRightClickColumn(e.X, e.Y);
                        break;
                }
            }
            else if (e.Clicks == 2)
            {
                if (e.Button == MouseButtons.Left)
                {
                    var point = this.PointToColumn(e.X, e.Y, true);
                    // A double click on a body cell only raises DoubleClickCell. The first click
                    // of the pair already went through PerformClickColumn, so the selection is not
                    // touched again.
                    if (0 <= point.X && 0 <= point.Y)
                    {// 有効なセルならイベントが発生する為、それ以下のジェスチャを処理しない
                        var column = this.ColumnToCell(point, e.X, e.Y);
                        this.OnDoubleClickCell(new CellEventArgs(point, column));
                    }
                    else
                    {
                        // Off a body cell, the double click takes the non-body path, which raises
                        // DoubleClickCell with type Head, Foot or EmptyBody.
                        this.PerformClickNonBodyColumn(e.X, e.Y, false);
                    }
                }
            }
        }
        /// <summary>
        /// ClickCell の発生を促します。
        /// </summary>
        /// <param name="args">イベント パラメータ。</param>
        protected virtual void OnClickCell(CellEventArgs args)
        {
            // ↓ ClickCellイベントが登録されていれば
            if (ClickCell != null)
            {
                // ↓ 呼ばれます
                this.ClickCell(this, args);
            }
        }
        /// <summary>
        /// RightClickCell の発生を促します。
        /// </summary>
        /// <param name="args">イベント パラメータ。</param>
        protected virtual void OnRightClickCell(CellEventArgs args)
        {
            // ↓ RightClickCellイベントが登録されていれば
            if (RightClickCell != null)
            {
                // ↓ 呼ばれます
                this.RightClickCell(this, args);
            }
        }
        /// <summary>
        /// OnDoubleClickCell の発生を促します。
        /// </summary>
        /// <param name="args">イベント パラメータ。</param>
        protected virtual void OnDoubleClickCell(CellEventArgs args)
        {
            // ↓ DoubleClickCellイベントが登録されていれば
            if (DoubleClickCell != null)
            {
                // ↓ 呼ばれます
                this.DoubleClickCell(this, args);
            }
        }

        /// <summary>
        /// 右クリックメニューを表示します。
        /// </summary>
        /// <param name="pos">表示位置。</param>
        private void ShowContextMenu(System.Drawing.Point pos)
        {
            // With no ContextMenu assigned, nothing is shown. pos is in this control's client
            // coordinates.
            if (ContextMenu == null)
            {
                return;
            }
            ContextMenu.Show(this, pos);
        }

        #region ドラッグ選択
        /// <summary>
        /// ドラッグ選択処理。タイマから呼ばれます。
        /// </summary>
        /// <param name="myObject">sender</param>
        /// <param name="myEventArgs">イベント情報</param>
        protected virtual void OnMouseDragging(Object myObject, EventArgs myEventArgs)
        {
            // Called repeatedly while dragging: scrolls when the pointer is outside the body, then
            // extends the drag selection or reports row and column changes.
            var bodyRect = this.ViewBodyRectangle;
            // The pointer position is read fresh on every call because no mouse coordinates come
            // with the call.
            var ptLast = this.PointToClient(Control.MousePosition);
            var applyScroll = -1;
            // Scrolling only happens while capture is held.
            if (this.Capture)
            {
                var ptBody = -1;
                var ptColumns = -1;
                if (this.m_DraggingElementType == ViewElementType.Body)
                {
                    // Rows beyond the edge are counted in whole BodyHeight units. Less than one
                    // row out uses LargeChange; further out uses Drag. Example with BodyHeight 20:
                    // 10 px above the body gives 0, so LargeChange; 45 px gives 2, so Drag.
                    if (ptLast.Y < bodyRect.Top)
                    {
                        applyScroll = (bodyRect.Top - ptLast.Y) / this.BodyHeight;
                        ptBody = ChangeVScroll(false, applyScroll < 1 ? ScrollChangeType.LargeChange : ScrollChangeType.Drag);
                    }
                    else if (bodyRect.Bottom < ptLast.Y)
                    {
                        applyScroll = (ptLast.Y - bodyRect.Bottom) / this.BodyHeight;
                        ptBody = ChangeVScroll(true, applyScroll < 1 ? ScrollChangeType.LargeChange : ScrollChangeType.Drag);
                    }
                }
                // Horizontal scrolling only happens when the drag began in the scrollable area;
                // m_MouseDragHScroll records this.
                if (this.m_MouseDragHScroll)
                {
                    var rect = Rectangle.Intersect(bodyRect, this.ViewClientHScrollableRectangle);
                    if (ptLast.X < rect.Left)
                    {
                        ptColumns = ChangeHScroll(false);
                    }
                    else if (rect.Right < ptLast.X)
                    {
                        ptColumns = ChangeHScroll(true);
                    }
                }
                // ptBody and ptColumns stay -1 when no scroll was requested; a value is assigned
                // only when IsSafeRange accepts it.
                if (this.VScrollBar.IsSafeRange(ptBody))
                {
                    this.VScrollBar.Value = ptBody;
                }
                if (this.HScrollBar.IsSafeRange(ptColumns))
                {
                    this.HScrollBar.Value = ptColumns;
                }
            }

            if (this.m_DraggingElementType == ViewElementType.Body)
            {
                // The drag selection only grows while the pointer is on a real cell, where both
                // indices are non-negative.
                var newSelectColumn = this.PointToColumn(ptLast.X, ptLast.Y, false);

                if (this.SelectColumnsMode && this.SelectedColumns.IsDragging
                    && 0 <= newSelectColumn.X && 0 <= newSelectColumn.Y)
                {
                    // ExpandDragging returns true when the range changed. Stored regions that
                    // overlap the new range are then removed and the body is repainted.
                    if (this.SelectedColumns.ExpandDragging(newSelectColumn))
                    {
                        this.RemoveIntersectRegion();
                        // 再描画
                        this.Invalidate(bodyRect);
                    }
                }

                // OnMouseChangeBodyRow fires only when the row differs from the last call; moving
                // across columns within one row does not raise it.
                if (this.m_DraggingSelectColumn.Y != newSelectColumn.Y)
                {
                    this.OnMouseChangeBodyRow(new ViewRectEventArgs(newSelectColumn));
                }
                this.m_DraggingSelectColumn = newSelectColumn;
            }
            else if (this.m_DraggingElementType == ViewElementType.Head)
            {
                // A header drag tracks the column index only and raises OnMouseChangeHeadColumn
                // when it changes.
                var newColumn = this.PointToHeadColumn(ptLast.X, ptLast.Y);
                var newSelectColumn = new Point(newColumn, 0);

                if (this.m_DraggingSelectColumn.X != newSelectColumn.X)
                {
                    this.OnMouseChangeHeadColumn(new ViewRectEventArgs(newSelectColumn, ViewElementType.Head));
                }
                this.m_DraggingSelectColumn = newSelectColumn;
            }
        }

        /// <summary>
        /// マウスホイールが動いたときに発生します。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Over the body the wheel scrolls vertically; over the header or footer it scrolls
            // horizontally. A positive Delta moves up or left. All band edges are inclusive.
            var newScroll = -1;
            var rectHead = this.ViewHeadRectangle;
            var rectBody = this.ViewBodyRectangle;
            var rectFoot = this.ViewFootRectangle;
            if (rectBody.Y <= e.Y && e.Y <= rectBody.Bottom)
            {
                if (0 < e.Delta)
                {
                    newScroll = ChangeVScroll(false, ScrollChangeType.MouseWheel);
                }
                else
                {
                    newScroll = ChangeVScroll(true, ScrollChangeType.MouseWheel);
                }
                // A negative result from ChangeVScroll means no scroll, and the scrollbar is left
                // unchanged.
                if (0 <= newScroll)
                {
                    this.VScrollBar.Value = newScroll;
                }
            }
            if ((rectHead.Y <= e.Y && e.Y <= rectHead.Bottom) || (rectFoot.Y <= e.Y && e.Y <= rectFoot.Bottom))
            {
                if (0 < e.Delta)
                {
                    newScroll = ChangeHScroll(false);
                }
                else
                {
                    newScroll = ChangeHScroll(true);
                }
                if (0 <= newScroll)
                {
                    this.HScrollBar.Value = newScroll;
                }
            }
            // The base handler runs after the grid has scrolled.
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// ユーザーがマウスのボタンを上げたときに発生されます。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Only the left button is handled. It either finishes a column resize or ends a body
            // or header drag.
            var mouseUpBodyRow = false;
            var button = e.Button;
            switch (button)
            {
                case MouseButtons.Left:
                    // StopCapture's result tells whether a drag was actually active when the
                    // button came up.
                    mouseUpBodyRow = this.StopCapture();
                    // A resize is applied only while the cursor is still SizeWE and a resize
                    // target was recorded at the press.
                    if (this.m_ColumnUserResizing == true
                        && this.Cursor == Cursors.SizeWE
                        && string.IsNullOrEmpty(this.m_ResizeTargetName) == false)
                    {
                        // リサイズ
                        var t = (float)(e.X - this.m_ResizeColumnDragStartX) / this.SizeUnit.BaseWidth;
                        // リサイズ最小幅
                        var min = 25f / this.SizeUnit.BaseWidth;
                        // t is the pixel movement in BaseWidth units, and a column cannot go below
                        // 25 px. Example: BaseWidth 10, TextWidth 5, drag of -60 px gives t = -6
                        // and min = 2.5. Since 5 - 6 < 2.5, t becomes -2.5, leaving the column
                        // exactly at min.
                        if (m_ResizedTarget == ResizedTarget.Column)
                        {
                            var headColumn = this.HeadColumns[m_ResizeTargetName];
                            if (headColumn.TextWidth + t < min)
                            {
                                t = min - headColumn.TextWidth;
                            }
                        }

                        // t is passed by ref, so resize handlers can change the amount before it
                        // is applied below.
                        this.FireColumnUserResized(ref t
                            , this.m_ResizeTargetName
                            , this.m_ResizedTarget);
                        // ユーザーによる変更が行われたので幅設定する
                        if (m_ResizedTarget == ResizedTarget.Column)
                        {
                            // The same t goes to the head, foot and body columns recorded at the
                            // press. Each one is clamped to min on its own, and any index still at
                            // -1 is skipped.
                            TormetoColumn column;
                            if (this.m_ResizeHeadColumnIndex > -1)
                            {
                                column = this.HeadColumns[m_ResizeHeadColumnIndex];
                                column.TextWidth = column.TextWidth + t > min ? column.TextWidth + t : min;
                            }
                            if (this.m_ResizeFootColumnIndex > -1)
                            {
                                column = this.FootColumns[m_ResizeFootColumnIndex];
                                column.TextWidth = column.TextWidth + t > min ? column.TextWidth + t : min;
                            }
                            if (this.m_ResizeBodyColumnIndex > -1)
                            {
                                column = this.BodyColumns[m_ResizeBodyColumnIndex];
                                column.TextWidth = column.TextWidth + t > min ? column.TextWidth + t : min;
                            }
                        }

                        // Resize state is cleared and the cursor goes back to Default, so
                        // OnMouseMove can detect edges again.
                        this.ClearColumnResizeValue();
                        this.Cursor = Cursors.Default;
                    }
                    else
                    {
                        // The drag selection is only finalized if a drag was actually stopped,
                        // selection mode is on, a drag is in progress and the release is on a
                        // valid cell. OnMouseUpBodyRow is raised even when the release point is
                        // off the body.
                        if (this.m_DraggingElementType == ViewElementType.Body)
                        {
                            var ptLast = PointToColumn(e.X, e.Y, false);
                            if (mouseUpBodyRow && this.SelectColumnsMode && this.SelectedColumns.IsDragging
                                && 0 <= ptLast.X && 0 <= ptLast.Y)
                            {
                                if (this.SelectedColumns.IsSelected)
                                {
                                    this.SelectedColumns.EndDragging(ptLast);
                                    this.RemoveIntersectRegion();
                                    this.InvalidateHelper(ViewBodyRectangle);
                                }
                            }
                            this.OnMouseUpBodyRow(new ViewRectEventArgs(ptLast));
                        }
                        else if (this.m_DraggingElementType == ViewElementType.Head)
                        {
                            // A header release reports the header column under the pointer with Y
                            // set to 0.
                            var headColumn = this.PointToHeadColumn(e.X, e.Y);
                            var point = new Point(headColumn, 0);
                            this.OnMouseUpHeadColumn(new ViewRectEventArgs(point, ViewElementType.Head));
                        }
                        // Drag state is reset after every left release that was not a resize.
                        this.m_DraggingElementType = ViewElementType.None;
                        this.m_DraggingSelectColumn = Point.Empty;
                    }
                    break;
                default:
                    break;
            }
            // The base handler runs after the grid has finished its handling.
            base.OnMouseUp(e);
        }

        #endregion

        /// <summary>
        /// マウスが移動したときに発生します。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Tooltips and button hover repaints only update after the pointer moves more than
            // half a BaseHeight from the cached point. The cache only advances then, so small
            // moves add up. Example with BaseHeight 20: a move of (6,8) is exactly 10 px, which is
            // not over 10, so nothing updates.
            var currentPoint = e.Location;
            // マウスが移動したことは指定した大きさ以上か判別
            var movedX = System.Math.Pow(currentPoint.X - this.m_MousePointCache.X, 2);
            var movedY = System.Math.Pow(currentPoint.Y - this.m_MousePointCache.Y, 2);
            var lineLength = System.Math.Sqrt(movedX + movedY);
            if (this.m_SizeUnit.BaseHeight / 2 < lineLength)
            {
                // 文字列切り捨てのツールチップ表示
                if (this.ShowTipHelp(e.X, e.Y) == false)
                {
                    this.ClearToolTip();
                }

                // Both the old and new positions are repainted, so a button loses its hover look
                // and the one under the pointer gains it.
                if (this.m_HasButtonCell)
                {
                    this.RedrawButtonCell(this.m_MousePointCache);
                    this.RedrawButtonCell(e.Location);
                }
                this.m_MousePointCache = currentPoint;
            }
            // ↓ 列のリサイズ時は、通常のマウスモードをつかわず、
            //   ドラッグ操作になるようにする
            if (this.Cursor == Cursors.Default)
            {
                // The cursor only switches to SizeWE from Default, so other cursors are left
                // alone. It returns to Default only when no resize is in progress and the pointer
                // is off every edge.
                if (IsCursorOnRightSide(currentPoint))
                {
                    // ↓ 左右に矢印が向かうように
                    this.Cursor = Cursors.SizeWE;
                }
            }
            else if (this.Cursor == Cursors.SizeWE
                && this.m_ColumnUserResizing == false
                && !IsCursorOnRightSide(currentPoint))
            {
                this.Cursor = Cursors.Default;
            }
            // The base handler runs last.
            base.OnMouseMove(e);
        }

        /// <summary>
        /// 列リサイズの情報をクリアします。
        /// </summary>
        private void ClearColumnResizeValue()
        {
            // -1 marks "no column" for the indices that OnMouseUp checks, and an empty target name
            // means no resize is pending.
            this.m_CursorOnColumnRightSide = false;
            this.m_ColumnUserResizing = false;
            this.m_ResizeColumnDragStartX = 0;
            this.m_ResizeHeadColumnIndex = -1;
            this.m_ResizeBodyColumnIndex = -1;
            this.m_ResizeFootColumnIndex = -1;
            this.m_ResizedTarget = ResizedTarget.None;
            this.m_ResizeTargetName = string.Empty;
        }

        /// <summary>
        /// Returns true when the point is on a column's or a header cell's resize strip. There is
        /// never a hit when the header has no height or the point is outside it.
        /// </summary>
        private bool IsCursorOnRightSide(Point point)
        {
            if (this.HeadHeight < 1 || this.ViewHeadRectangle.Contains(point) == false)
            {
                return false;
            }
            var headColIndex = this.PointToHeadColumn(point.X, point.Y);
            if (headColIndex == -1)
            {
                return false;
            }
            var columnStartX = this.HeadColumns.CalcResizingWidth(0, headColIndex);
            var columnDrawStartX = this.GetDrawStratX(headColIndex);
            var headColumn = this.HeadColumns[headColIndex];
            // m_CursorOnColumnRightSide is set as a side effect and is not reset on a miss here;
            // only ClearColumnResizeValue clears it.
            if (IsContainsColumnRightRect(point.X, columnStartX, columnDrawStartX, headColumn))
            {
                // ↓ ヘッダーの右端のリサイズ領域にカーソルがある
                this.m_CursorOnColumnRightSide = true;
                return true;
            }
            var cellName = this.HeadColumnToCell(headColIndex, point.X, point.Y);
            if (IsContainsCellRightRect(point.X, point.Y, columnStartX, columnDrawStartX, headColumn, cellName))
            {
                this.m_CursorOnColumnRightSide = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests a 5 px strip at the right edge of a resizable header cell. The width falls back to
        /// the column width when ResizingWidth is 0, the height falls back to the column height
        /// when Height is 0, and the strip is shifted by ResizingLocation. Example: start 100,
        /// width 80, draw offset 30 puts the strip at x 145 to 149 before the shift.
        /// </summary>
        private bool IsContainsCellRightRect(int x, int y, int columnStartX, int columnDrawStartX, TormetoColumn headColumn, string cellName)
        {
            var headCell = this.HeadColumns.GetCell(cellName);
            if (headCell != null && headCell.AllowUserResize)
            {
                var cellWidth = headCell.ResizingWidth == 0 ? headColumn.Rect.Width : headCell.ResizingWidth;
                var rect = new Rectangle
                {
                    Location = new Point(columnStartX + cellWidth - columnDrawStartX - 5, 0)
                };
                rect.Offset(headCell.ResizingLocation);
                rect.Width = 5;
                rect.Height = headCell.Height == 0 ? headColumn.Rect.Height : headCell.Height;
                if (rect.Contains(new Point(x, y)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests x against the 5 px strip just left of a resizable column's drawn right edge, with
        /// the left end included and the right end excluded. Example: start 100, ResizingWidth 80,
        /// offset 30 gives edge 150, so x 145 to 149 hit and 150 misses.
        /// </summary>
        private static bool IsContainsColumnRightRect(int x, int columnStartX, int columnDrawStartX, TormetoColumn headColumn)
        {
            if (headColumn != null && headColumn.AllowUserResize)
            {
                var columnRightX = columnStartX + headColumn.ResizingWidth - columnDrawStartX;
                if (x >= columnRightX - 5 && columnRightX > x)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the horizontal offset to subtract from a column's logical x to get its drawn x.
        /// With smooth scrolling, leading fixed columns use 0, trailing fixed columns use Maximum -
        /// Width + 1, and the rest use the scrollbar value. Otherwise it is CalcResizingWidth from
        /// 0 to ViewColumnStart.
        /// </summary>
        private int GetDrawStratX(int headColIndex)
        {
            int columnDrawStartX = 0;
            if (this.m_SmoothHScroll)
            {
                if (headColIndex < this.FixBeginColumnCount)
                {
                    columnDrawStartX = 0;
                }
                else if (this.HeadColumns.Count - this.FixEndColumnCount <= headColIndex)
                {
                    columnDrawStartX = this.HScrollBar.Maximum - this.HScrollBar.Width + 1;
                }
                else
                {
                    columnDrawStartX = this.HScrollBar.Value;
                }
            }
            else
            {
                columnDrawStartX = this.HeadColumns.CalcResizingWidth(0, this.ViewColumnStart);
            }
            return columnDrawStartX;
        }

        /// <summary>
        /// Repaints the button cell under a point so its hover look updates. Points that are not on
        /// a Button cell cause no repaint.
        /// </summary>
        private void RedrawButtonCell(Point point)
        {
            var pointColumnLines = this.PointToColumn(point.X, point.Y, false);
            var pointX = this.ViewPointToLogical(point.X, point.Y);
            var columnStartX = this.BodyColumns.CalcResizingWidth(0, pointColumnLines.X);
            var rowStartY = this.BodyHeight * pointColumnLines.Y;

            // pv is the logical point made relative to the top-left of its column in that row,
            // which is the space PointToCell expects.
            var pv = new Point(pointX.X, pointX.Y);
            pv.Offset(-columnStartX, -rowStartY);

            TormetoCell cell = null;
            TormetoColumn tormetoColumn = null;
            if (0 <= pointColumnLines.X && pointColumnLines.X < this.BodyColumns.Count)
            {
                tormetoColumn = this.BodyColumns[pointColumnLines.X];
            }
            if (tormetoColumn != null)
            {
                cell = tormetoColumn.Cells.PointToCell(pv);
            }

            if (cell != null && cell.Type == CellType.Button)
            {
                var targetCellRect = tormetoColumn.Rect;
                var cellRect = new Rectangle();
                // D is the horizontal scroll offset, worked out on BodyColumns in the same way as
                // GetDrawStratX.
                int D = 0;
                if (this.m_SmoothHScroll)
                {
                    if (this.BodyColumns.Count - this.FixEndColumnCount <= pointColumnLines.X)
                    {
                        D = this.HScrollBar.Maximum - this.HScrollBar.Width + 1;
                    }
                    else
                    {
                        D = this.HScrollBar.Value;
                    }
                }
                else
                {
                    D = this.BodyColumns.CalcResizingWidth(0, this.ViewColumnStart);
                }

                // Adding the header height and subtracting the vertical scroll value turns the
                // logical row position into client coordinates for Invalidate.
                cellRect.Location = new Point(columnStartX - D, rowStartY + this.HeadColumns.Height - this.VScrollBar.Value);
                cellRect.Offset(cell.ResizingLocation);
                cellRect.Width = cell.ResizingWidth == 0 ? targetCellRect.Width : cell.ResizingWidth;
                cellRect.Height = cell.Height == 0 ? targetCellRect.Height : cell.Height;
                this.Invalidate(cellRect);
            }
        }

        /// <summary>
        /// マウスポインタがコントロールから離れたときに発生します。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // On leaving the control, the tooltip is cleared and the button under the last cached
            // point is repainted, so no hover highlight is left behind.
            this.ClearToolTip();
            if (this.m_HasButtonCell)
            {
                this.RedrawButtonCell(this.m_MousePointCache);
            }
            base.OnMouseLeave(e);
        }
    }
}
