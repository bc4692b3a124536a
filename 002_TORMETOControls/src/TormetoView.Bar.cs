/*
 * Lets the user drag the boundary of the fixed leading columns, and maps the two scroll bars onto
 * the grid. Drag start records the starting X and the text widths of the target body column and of
 * the last fixed head and foot columns. Each slide adds the mouse offset, in units of
 * SizeUnit.BaseWidth, to all three widths, and drag stop clears that state. Vertical scroll values
 * are row indexes times BodyHeight. Horizontal scroll values are summed ResizingWidth of
 * scrollable columns after the fixed leading ones. The Change and Jump methods return a target
 * scroll value, or -1 for no move, and the ValueChanged handlers turn values into ViewRowStart or
 * ViewColumnStart and repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TORMETO.Controls
{
    partial class TormetoView
    {
        #region Splitter

        /// <summary>
        /// Resets every drag field; Splitter_DragSlide treats a start X of 0, a null width set or a
        /// negative target index as "no drag in progress" and ignores the move.
        /// </summary>
        private void ClearSplitterDragState()
        {
            m_SplitterDragStartX = 0;
            this.m_FixHeadColumnCount = 0;
            this.m_FixFootColumnCount = 0;
            this.m_ResizeColumnTextWidthSet = null;
            this.m_SplitterResizeTargetIndex = -1;
        }

        private void Splitter_DragStart(object sender, MouseEventArgs e)
        {
            ClearSplitterDragState();

            // With no scrollable body column after the fixed ones there is nothing to resize, so
            // the cleared state makes every slide a no-op.
            if (BodyColumns.Count <= FixBeginColumnCount)
            {
                return;
            }

            // A configured index inside the fixed range picks that column; otherwise the last
            // fixed column is resized, e.g. FixBeginColumnCount 3 gives target index 2.
            if (0 <= SplitterResizeColumnIndex && SplitterResizeColumnIndex < FixBeginColumnCount)
            {
                m_SplitterResizeTargetIndex = SplitterResizeColumnIndex;
            }
            else
            {
                m_SplitterResizeTargetIndex = FixBeginColumnCount - 1;
            }
            // beginWidth is the pixel width of all fixed body columns and targetWidth the width up
            // to and including the target column; head and foot use both to find how many of their
            // columns are fixed, so their last fixed column moves with the body one.
            int beginWidth = BodyColumns.CalcFixBeginWidth(FixBeginColumnCount);
            int targetWidth = BodyColumns.CalcFixBeginWidth(m_SplitterResizeTargetIndex + 1);

            // e.X is relative to the splitter control, so adding Splitter.Left gives a position in
            // this control's coordinates, comparable with later slide positions.
            m_SplitterDragStartX = Splitter.Left + (e.X);
            this.m_FixHeadColumnCount = HeadColumns.CalcFixBeginColumnCount(beginWidth, targetWidth);
            this.m_FixFootColumnCount = FootColumns.CalcFixBeginColumnCount(beginWidth, targetWidth);

            // Slot 0 holds the head width, slot 1 the body target width and slot 2 the foot width;
            // a slot stays 0 when that set has no fixed column to resize.
            this.m_ResizeColumnTextWidthSet = new float[3];
            if (0 < this.m_FixHeadColumnCount)
            {
                this.m_ResizeColumnTextWidthSet[0] = HeadColumns[this.m_FixHeadColumnCount - 1].TextWidth;
            }
            if (0 <= m_SplitterResizeTargetIndex)
            {
                this.m_ResizeColumnTextWidthSet[1] = BodyColumns[m_SplitterResizeTargetIndex].TextWidth;
            }
            if (0 < this.m_FixFootColumnCount)
            {
                this.m_ResizeColumnTextWidthSet[2] = FootColumns[this.m_FixFootColumnCount - 1].TextWidth;
            }
        }

        private void Splitter_DragStop(object sender, MouseEventArgs e)
        {
            ClearSplitterDragState();
        }

        private void Splitter_DragSlide(object sender, MouseEventArgs e)
        {
            // Moves without a started drag, or after a start that found nothing to resize, are
            // ignored.
            if (!Splitter.IsDragging)
            {
                return;
            }
            if (m_SplitterDragStartX == 0
                || m_ResizeColumnTextWidthSet == null)
            {
                return;
            }
            if (m_SplitterResizeTargetIndex < 0)
            {
                return;
            }
            if (m_ResizeColumnTextWidthSet.Length != 3
                || (m_ResizeColumnTextWidthSet[0] <= 0 && m_ResizeColumnTextWidthSet[1] <= 0 && m_ResizeColumnTextWidthSet[2] <= 0))
            {
                return;
            }

            TormetoColumn bodyColumn = BodyColumns[m_SplitterResizeTargetIndex];

            int MouseMovingX = Splitter.Left + (e.X);
            // Pixel movement becomes text-width units, e.g. BaseWidth 8 and a 24-pixel move right
            // gives +3.0, so a TextWidth of 10 becomes 13.
            float MouseMovingWidthOffset = (float)(MouseMovingX - m_SplitterDragStartX) / SizeUnit.BaseWidth;
            float newTextWidth = m_ResizeColumnTextWidthSet[1] + MouseMovingWidthOffset;

            // Keeps room for three base widths, plus the fixed trailing columns, to the right of
            // the splitter; the new width must also stay at least 3 units.
            int scrollableWidth = SizeUnit.BaseWidth * 3;
            if (0 < FixEndColumnCount)
            {
                scrollableWidth += FixEndColumnWidth;
            }

            if (3 <= newTextWidth && MouseMovingX < ViewBodyRectangle.Right - scrollableWidth)
            {
                // A SplitterMoving subscriber can veto the move through Cancel, and then none of
                // the three columns is changed.
                if (SplitterMoving != null)
                {
                    ViewSplitterEventArgs args = new ViewSplitterEventArgs(newTextWidth);
                    SplitterMoving(this, args);
                    if (args.Cancel) return;
                }
                bodyColumn.TextWidth = newTextWidth;

                // Head and foot add the same offset to their own starting widths, so their
                // boundaries track the body boundary.
                if (0 < m_FixHeadColumnCount)
                {
                    bodyColumn = HeadColumns[m_FixHeadColumnCount - 1];
                    bodyColumn.TextWidth = m_ResizeColumnTextWidthSet[0] + MouseMovingWidthOffset;
                }
                if (0 < m_FixFootColumnCount)
                {
                    bodyColumn = FootColumns[m_FixFootColumnCount - 1];
                    bodyColumn.TextWidth = m_ResizeColumnTextWidthSet[2] + MouseMovingWidthOffset;
                }
            }
        }

        /// <summary>
        /// Hides the splitter when there are no fixed columns or nothing to scroll; otherwise
        /// centres it on the fixed boundary, e.g. fixed width 200 and splitter width 4 give Left
        /// 198. It spans from one pixel above the body (clamped at 0) down to the top of the foot
        /// area.
        /// </summary>
        private void UpdateSplitterLayout()
        {
            if (FixBeginColumnCount <= 0 || BodyColumns.Count <= FixBeginColumnCount)
            {
                if (Splitter != null && Splitter.IsHandleCreated)
                {
                    Splitter.Visible = false;
                }
                return;
            }

            int top = Math.Max(ViewBodyRectangle.Top - 1, 0);
            int left = FixBeginColumnWidth - (Splitter.Width / 2);
            int bottom = ViewFootRectangle.Top;

            Splitter.Top = top;
            Splitter.Left = left;
            Splitter.Height = bottom - top;

            if (Splitter.Visible != SplitterEnabled)
            {
                Splitter.Visible = SplitterEnabled;
            }
        }
        #endregion

        #region ScrollBar
        /// <summary>
        /// Vertical range is set from the data row height; horizontal range covers only the
        /// scrollable middle, total column width minus the fixed leading and trailing widths.
        /// </summary>
        private void InitializeScrollBars()
        {
            int rowHeight = CalcDataRowHeight();
            VScrollBar.Initialize(rowHeight);
            VScrollBar.UpdateLargeChange(rowHeight);

            int totalWidth = BodyColumns.ResizingWidth;
            totalWidth -= this.FixBeginColumnWidth;
            totalWidth -= this.FixEndColumnWidth;
            HScrollBar.Initialize(totalWidth);
            HScrollBar.UpdateLargeChange(totalWidth);

            UpdateScrollBarBounds();
        }
        /// <summary>
        /// The vertical bar is sized and placed first because the horizontal bar's bounds are
        /// computed from it.
        /// </summary>
        private void UpdateScrollBarBounds()
        {
            VScrollBar.Width = SystemInformation.VerticalScrollBarWidth;
            HScrollBar.Height = SystemInformation.HorizontalScrollBarHeight;
            VScrollBar.UpdateBounds(this.ClientRectangle, this.ViewBodyRectangle);
            HScrollBar.UpdateBounds(this.ClientRectangle, VScrollBar, FixBeginColumnWidth, FixEndColumnWidth);
        }

        /// <summary>
        /// Row start is Value / BodyHeight, e.g. 95 / 20 gives row 4. At the highest reachable
        /// value (Maximum - LargeChange + 1), with the last row already shown, the start is pinned
        /// so the last ViewRowCount rows fill the view, e.g. 50 rows and 12 visible give 38.
        /// </summary>
        private void VScrollBar_ValueChanged(object sender, EventArgs e)
        {
            int rowStart = VScrollBar.Value / BodyHeight;

            if (VScrollBar.Value == VScrollBar.Maximum - VScrollBar.LargeChange + 1 && VScrollableDataRowCount <= this.ViewRowStart + ViewRowCount)
            {
                rowStart = VScrollableDataRowCount - ViewRowCount;
                if (rowStart < 0)
                {
                    rowStart = 0;
                }
            }
            // A row start past the data leaves ViewRowStart unchanged, but the body is still
            // repainted.
            if (rowStart < VScrollableDataRowCount)
            {
                this.ViewRowStart = rowStart;
            }

            InvalidateHelper(ViewBodyRectangle);
        }

        /// <summary>
        /// Only arrow-button steps are replaced, so each click moves exactly one row; other scroll
        /// types keep the value the bar computed.
        /// </summary>
        private void VScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            int moveValue = -1;
            switch (e.Type)
            {
                case ScrollEventType.SmallDecrement:
                    moveValue = ChangeVScroll(false, ScrollChangeType.Small);
                    break;
                case ScrollEventType.SmallIncrement:
                    moveValue = ChangeVScroll(true, ScrollChangeType.Small);
                    break;
            }
            if (0 <= moveValue)
            {
                e.NewValue = moveValue;
            }
        }

        /// <summary>
        /// Chooses a row step by change type (one row, a page, the configured wheel lines or a
        /// page, or the whole count). It moves ViewRowStart by that step, clamped to the range 0
        /// through the last row. It then converts the row to pixels, caps the result at the highest
        /// reachable value, and returns -1 when the bar is already there.
        /// </summary>
        private int ChangeVScroll(bool increment, ScrollChangeType changeType)
        {
            int scrollMoveValue = -1,
                resultRowStart = -1;

            int scrollMoveRowUnit = 1;
            switch (changeType)
            {
                case ScrollChangeType.Small:
                    scrollMoveRowUnit = 1;
                    break;
                case ScrollChangeType.Large:
                    scrollMoveRowUnit = this.ViewRowCount;
                    break;
                case ScrollChangeType.MouseWheel:
                    if (Config.MouseWheelScrollType == TormetoMouseWheelScrollType.Lines)
                    {
                        scrollMoveRowUnit = Config.MouseWheelScrollLines;
                    }
                    else
                    {
                        scrollMoveRowUnit = this.ViewRowCount;
                    }
                    break;
                case ScrollChangeType.Max:
                    scrollMoveRowUnit = VScrollableDataRowCount;
                    break;
            }
            if (increment)
            {
                // Increment clamps to the last row, e.g. 50 rows, start 45, step 10 gives 49
                // rather than 55.
                if (this.ViewRowStart < VScrollableDataRowCount - scrollMoveRowUnit)
                {
                    resultRowStart = this.ViewRowStart + scrollMoveRowUnit;
                }
                else
                {
                    resultRowStart = VScrollableDataRowCount - 1;
                }
            }
            else
            {
                // Decrement clamps to 0, e.g. step 10 from start 7 gives 0, and from start 15
                // gives 5.
                if (scrollMoveRowUnit - 1 < this.ViewRowStart)
                {
                    resultRowStart = this.ViewRowStart - scrollMoveRowUnit;
                }
                else
                {
                    resultRowStart = 0;
                }
            }

            if (0 <= resultRowStart)
            {
                // E.g. BodyHeight 20 and row 49 give 980, which is lowered to Maximum -
                // LargeChange + 1 when that is smaller.
                scrollMoveValue = this.BodyHeight * resultRowStart;

                if (VScrollBar.Maximum - VScrollBar.LargeChange + 1 < scrollMoveValue)
                {
                    scrollMoveValue = VScrollBar.Maximum - VScrollBar.LargeChange + 1;
                }

                if (VScrollBar.Value == scrollMoveValue)
                {
                    scrollMoveValue = -1;
                }
            }
            return scrollMoveValue;
        }

        /// <summary>
        /// Rows outside the scrollable data throw. A row above the view becomes the top row; a row
        /// below becomes the last visible row, e.g. ViewRowCount 10 and row 25 give top row 16, so
        /// 16 * BodyHeight. A row already visible returns -1.
        /// </summary>
        protected int JumpVScroll(int rowIndex)
        {
            int scrollMoveValue = -1;

            if (rowIndex < 0 || VScrollableDataRowCount <= rowIndex)
            {
                throw new IndexOutOfRangeException();
            }
            if (rowIndex < this.ViewRowStart)
            {
                scrollMoveValue = this.BodyHeight * rowIndex;
            }
            else if (this.ViewRowStart + this.ViewRowCount <= rowIndex)
            {
                scrollMoveValue = this.BodyHeight * (rowIndex - this.ViewRowCount + 1);
            }
            return scrollMoveValue;
        }

        private void HScrollBar_ValueChanged(object sender, EventArgs e)
        {
            UpdateViewColumnStart();
        }

        /// <summary>
        /// Finds the column under pixel offset HScrollBar.Value. At the maximum value it instead
        /// walks back from the last scrollable column, summing widths. Smooth scrolling starts at
        /// the first column that no longer fits, e.g. view 300 with widths 100, 150, 120 from the
        /// right starts at the 120 column, shown partly. Without smooth scrolling it starts one
        /// column later, so only whole columns show.
        /// </summary>
        internal void UpdateViewColumnStart()
        {
            int scrollColumnStart = 0;
            scrollColumnStart = BodyColumns.PointToColumnIndex(new Point(HScrollBar.Value, 0), FixBeginColumnCount, FixEndColumnCount);
            if (HScrollBar.Value == HScrollBar.Maximum - HScrollBar.LargeChange + 1)
            {
                // 最大スクロールカット
                int viewWidth = this.ViewClientHScrollableRectangle.Width;
                int accWidth = 0;

                for (int i = BodyColumns.Count - FixEndColumnCount - 1; FixBeginColumnCount <= i; i--)
                {
                    accWidth += BodyColumns[i].ResizingWidth;

                    // スムーズスクロールが有効場合
                    if (m_SmoothHScroll)
                    {
                        // 描画可能領域
                        if (viewWidth > accWidth)
                        {
                            // 描画可能領域なので次へ
                            continue;
                        }
                        else
                        {
                            accWidth -= BodyColumns[i].ResizingWidth;

                            // When even the last scrollable column alone does not fit, it becomes
                            // the start column.
                            if (accWidth == 0)
                            {
                                scrollColumnStart = BodyColumns.Count - FixEndColumnCount - 1;
                            }
                            else
                            {
                                scrollColumnStart = i;
                            }
                            break;
                        }
                    }
                    // 無効場合
                    else
                    {
                        if (viewWidth < accWidth)
                        {
                            accWidth -= BodyColumns[i].ResizingWidth;

                            if (accWidth == 0)
                            {
                                scrollColumnStart = BodyColumns.Count - FixEndColumnCount - 1;
                            }
                            else
                            {
                                scrollColumnStart = i + 1;
                            }
                            break;
                        }
                    }
                }
            }
            // Out-of-range results leave ViewColumnStart unchanged; the whole control is repainted
            // either way.
            if (FixBeginColumnCount <= scrollColumnStart
                && scrollColumnStart < BodyColumns.Count - FixEndColumnCount)
            {
                this.ViewColumnStart = scrollColumnStart;
            }

            this.Invalidate();
        }

        /// <summary>
        /// As with the vertical bar, only arrow-button steps are replaced, moving by one column.
        /// </summary>
        private void HScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            int moveValue = -1;

            switch (e.Type)
            {
                case ScrollEventType.SmallDecrement:
                    moveValue = ChangeHScroll(false);
                    break;
                case ScrollEventType.SmallIncrement:
                    moveValue = ChangeHScroll(true);
                    break;
            }
            if (0 <= moveValue)
            {
                e.NewValue = moveValue;
            }
        }

        /// <summary>
        /// Returns the pixel offset of the left edge of the next or previous start column, capped
        /// at the highest reachable value, or -1 when there is no change.
        /// </summary>
        private int ChangeHScroll(bool increment)
        {
            int resultScrollValue = -1;
            int resultColumnStart = -1;
            int displayWidth = 0;

            if (increment)
            {
                // Increment only happens while the columns from ViewColumnStart through the last
                // scrollable one are wider than the view. Zero-width columns are skipped, and the
                // next start is one past the visible one, never beyond the last scrollable column.
                displayWidth = BodyColumns.CalcResizingWidth(this.ViewColumnStart, BodyColumns.Count - FixEndColumnCount);

                // 表示より大きい場合は表示
                if (this.ViewClientHScrollableRectangle.Width < displayWidth)
                {
                    int colIndex = this.ViewColumnStart;
                    if (BodyColumns[colIndex].Width == 0)
                    {
                        for (; colIndex < m_BodyColumns.Count - FixEndColumnCount - 1; colIndex++)
                        {
                            if (BodyColumns[colIndex].Width > 0) break;
                        }
                    }
                    if (colIndex < m_BodyColumns.Count - FixEndColumnCount - 1)
                    {
                        resultColumnStart = colIndex + 1;
                    }
                }
            }
            else
            {
                displayWidth = BodyColumns.CalcResizingWidth(FixBeginColumnCount, this.ViewColumnStart);

                // If Value is at or before the current start column's left edge, the previous
                // column becomes the start; if the view is partly into the current column, it
                // snaps back to that column's edge.
                if (HScrollBar.Value <= displayWidth)
                {
                    resultColumnStart = this.ViewColumnStart - 1;
                }
                else
                {
                    resultColumnStart = this.ViewColumnStart;
                }
                // Skips hidden columns backwards but never past the first scrollable column.
                while (FixBeginColumnCount < resultColumnStart && BodyColumns[resultColumnStart].Width <= 0)
                {
                    resultColumnStart--;
                }
            }

            if (0 <= resultColumnStart)
            {
                // Offset is the summed width of scrollable columns before resultColumnStart.
                displayWidth = BodyColumns.CalcResizingWidth(FixBeginColumnCount, resultColumnStart);

                if (HScrollBar.Maximum - HScrollBar.LargeChange + 1 < displayWidth)
                {
                    displayWidth = HScrollBar.Maximum - HScrollBar.LargeChange + 1;
                }
                if (HScrollBar.Value != displayWidth)
                {
                    resultScrollValue = displayWidth;
                }
            }
            return resultScrollValue;
        }

        /// <summary>
        /// Throws outside the scrollable columns. A column wider than the view, or at or before
        /// ViewColumnStart, gets its left edge aligned; a column past the visible ones is brought
        /// in from the right; a visible column returns -1.
        /// </summary>
        private int JumpHScroll(int colIndex)
        {
            int resultScrollValue = -1;

            if (colIndex < FixBeginColumnCount || m_BodyColumns.Count - FixEndColumnCount <= colIndex)
            {
                throw new IndexOutOfRangeException();
            }

            int viewWidth = this.ViewClientHScrollableRectangle.Width;

            if (BodyColumns[colIndex].ResizingWidth > viewWidth || colIndex <= this.ViewColumnStart)
            {
                resultScrollValue = BodyColumns.CalcResizingWidth(FixBeginColumnCount, colIndex);
            }
            else if (this.ViewColumnStart + this.ViewHScrollableColumnCount <= colIndex)
            {
                int tmpWidth = 0,
                    tmpColIndex = 0;
                // Walks left from colIndex while the summed widths fit, e.g. view 300 with widths
                // 120, 100, 150 for columns 8, 7, 6 keeps tmpColIndex 7 and breaks with tmpWidth
                // 370.
                for (int i = colIndex; FixBeginColumnCount <= i; i--)
                {
                    tmpWidth += m_BodyColumns[i].ResizingWidth;
                    if (viewWidth < tmpWidth)
                    {
                        break;
                    }
                    tmpColIndex = i;
                }
                if (m_SmoothHScroll)
                {
                    // Smooth scrolling puts colIndex's right edge at the view's right edge: the
                    // start of the overflowing column plus the overflow, e.g. 370 - 300 = 70. A
                    // result left of the current Value is dropped.
                    resultScrollValue = BodyColumns.CalcResizingWidth(FixBeginColumnCount, tmpColIndex - 1);
                    resultScrollValue += tmpWidth - viewWidth;

                    if (resultScrollValue < HScrollBar.Value)
                    {
                        resultScrollValue = -1;
                    }
                }
                else
                {
                    // Without smooth scrolling, the leftmost column that still fits is aligned, so
                    // only whole columns show.
                    resultScrollValue = BodyColumns.CalcResizingWidth(FixBeginColumnCount, tmpColIndex);
                }
            }

            return resultScrollValue;
        }
        /// <summary>
        /// Differs from the column-only overload only when the column is wider than the view; the
        /// named cell's position inside the column then decides the offset.
        /// </summary>
        private int JumpHScroll(int colIndex, string cellName)
        {
            int resultScrollValue = -1;

            if (colIndex < FixBeginColumnCount || m_BodyColumns.Count - FixEndColumnCount <= colIndex)
            {
                throw new IndexOutOfRangeException();
            }

            int viewWidth = this.ViewClientHScrollableRectangle.Width;
            TormetoColumn column = BodyColumns[colIndex];
            if (column.ResizingWidth > viewWidth)
            {
                TormetoCell cell = BodyColumns.GetCell(cellName);
                // An unknown cell name yields -1, so there is no horizontal move.
                if (cell == null) return -1;

                int cellWidth = (cell.ResizingWidth == 0) ? column.ResizingWidth : cell.ResizingWidth;

                // Combines ColumnDrawStartX, the cell's X inside the column and the widths of
                // preceding scrollable columns, then compares the result with the body rectangle's
                // edges.
                int totalWidth = ColumnDrawStartX * -1 + cell.ResizingLocation.X + BodyColumns.CalcResizingWidth(FixBeginColumnCount, colIndex);

                if (!m_SmoothHScroll)
                {
                    resultScrollValue = BodyColumns.CalcResizingWidth(FixBeginColumnCount, colIndex);
                }
                else if (cellWidth > viewWidth || totalWidth < this.ViewBodyRectangle.Left)
                {
                    resultScrollValue = BodyColumns.CalcResizingWidth(FixBeginColumnCount, colIndex);
                    if (cell.ResizingLocation.X > 0) resultScrollValue += cell.ResizingLocation.X;
                }
                else if (totalWidth + cell.ResizingWidth > this.ViewBodyRectangle.Right)
                {
                    int tmpColIndex = colIndex; int tmpWidth = 0;
                    // Starts from the cell's right end inside the column and adds preceding
                    // columns until the view overflows, so the cell's right edge lands at the
                    // view's right edge.
                    tmpWidth = cell.ResizingLocation.X + cell.ResizingWidth;

                    for (int i = colIndex - 1; FixBeginColumnCount <= i; i--)
                    {
                        tmpColIndex = i;

                        tmpWidth += m_BodyColumns[i].ResizingWidth;
                        if (viewWidth < tmpWidth)
                        {
                            break;
                        }
                    }
                    resultScrollValue = BodyColumns.CalcResizingWidth(FixBeginColumnCount, tmpColIndex);
                    resultScrollValue += tmpWidth - viewWidth;

                    if (resultScrollValue < HScrollBar.Value)
                    {
                        resultScrollValue = -1;
                    }
                }
            }
            else
            {
                return this.JumpHScroll(colIndex);
            }

            return resultScrollValue;
        }

        /// <summary>
        /// 引数で渡された座標のカラムが表示域に存在しない場合に該当カラムが表示域に存在するようにスクロールする
        /// </summary>
        /// <param name="columnPosition">カラム情報</param>
        protected void EnsureColumnVisibleCore(Point columnPosition)
        {
            // X is a column index and Y a row index; a value of -1 from the helper, or one
            // IsSafeRange rejects, leaves that bar alone.
            if (!m_Initialized) return;

            int vScrollValue = -1;
            int hScrollValue = -1;
            this.JumpScrollHelper(columnPosition, ref vScrollValue, ref hScrollValue);
            if (VScrollBar.IsSafeRange(vScrollValue))
            {
                VScrollBar.Value = vScrollValue;
            }
            if (HScrollBar.IsSafeRange(hScrollValue))
            {
                HScrollBar.Value = hScrollValue;
            }
        }
        protected void EnsureColumnVisibleCore(Point columnPosition, string cellName)
        {
            if (!m_Initialized) return;

            int vScrollValue = -1;
            int hScrollValue = -1;
            this.JumpScrollHelper(columnPosition, cellName, ref vScrollValue, ref hScrollValue);
            if (VScrollBar.IsSafeRange(vScrollValue))
            {
                VScrollBar.Value = vScrollValue;
            }
            if (HScrollBar.IsSafeRange(hScrollValue))
            {
                HScrollBar.Value = hScrollValue;
            }
        }

        /// <summary>
        /// Scrolls toward the end point of a selection. IsRowAll drops the horizontal move and
        /// IsColumnAll drops the vertical one.
        /// </summary>
        private void EnsureSelectColumnsVisible(SelectColumns selectColumns)
        {
            int vScrollValue = -1;
            int hScrollValue = -1;

            this.JumpScrollHelper(selectColumns.SelectEnd, ref vScrollValue, ref hScrollValue);

            if (selectColumns.IsRowAll)
            {
                // 列全選択の場合
                hScrollValue = -1;
            }
            else if (selectColumns.IsColumnAll)
            {
                // 行全選択の場合
                vScrollValue = -1;
            }

            // With no scroll pending, the body is repainted directly so the new selection still
            // shows; a scroll repaints through the ValueChanged handlers.
            if (vScrollValue < 0 && hScrollValue < 0)
            {
                this.InvalidateHelper(this.ViewBodyRectangle);
            }

            if (VScrollBar.IsSafeRange(vScrollValue))
            {
                VScrollBar.Value = vScrollValue;
            }
            if (HScrollBar.IsSafeRange(hScrollValue))
            {
                HScrollBar.Value = hScrollValue;
            }
        }
        /// <summary>
        /// Vertical jumps happen only for rows outside the visible range, and negative rows never
        /// scroll. Horizontal jumps happen only for scrollable columns, and a column equal to
        /// ViewColumnStart is re-jumped so its left edge aligns.
        /// </summary>
        protected void JumpScrollHelper(Point inputPoint, ref int vScrollValue, ref int hScrollValue)
        {
            // 垂直方向
            int orgRow = inputPoint.Y;
            if ((orgRow < this.ViewRowStart && 0 <= orgRow || this.ViewRowStart + this.ViewRowCount <= orgRow))
            {
                vScrollValue = JumpVScroll(orgRow);
            }

            // 水平方向
            int orgCol = inputPoint.X;
            if (FixBeginColumnCount <= orgCol && orgCol < BodyColumns.Count - FixEndColumnCount)
            {
                if (orgCol <= this.ViewColumnStart || this.ViewColumnStart + this.ViewHScrollableColumnCount <= orgCol)
                {
                    hScrollValue = JumpHScroll(orgCol);
                }
            }
        }
        /// <summary>
        /// Same rules as the overload above, but the horizontal jump uses the named cell inside the
        /// column.
        /// </summary>
        protected void JumpScrollHelper(Point inputPoint, string cellName, ref int vScrollValue, ref int hScrollValue)
        {
            // 垂直方向
            int orgRow = inputPoint.Y;
            if ((orgRow < this.ViewRowStart && 0 <= orgRow || this.ViewRowStart + this.ViewRowCount <= orgRow))
            {
                vScrollValue = JumpVScroll(orgRow);
            }

            // 水平方向
            int orgCol = inputPoint.X;
            if (FixBeginColumnCount <= orgCol && orgCol < BodyColumns.Count - FixEndColumnCount)
            {
                if (orgCol <= this.ViewColumnStart || this.ViewColumnStart + this.ViewHScrollableColumnCount <= orgCol)
                {
                    hScrollValue = JumpHScroll(orgCol, cellName);
                }
            }
        }
        #endregion
    }

}
