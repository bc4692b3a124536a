/*
 * Maps view pixel positions to cells in the head, body and foot column sets of the table mapping,
 * and paints the control. OnPaint clips to the view client area and paints the head band (row
 * index -1), the foot band (-2) and each visible body row. It then draws the selection region, the
 * selected cell highlight and the input frame over them. PaintColumns splits each column set into
 * a fixed-begin band, a scrollable band and a fixed-end band. PaintColumnsHelper resolves each
 * column's style from row, insert-row, head or foot overrides, fills it, then calls DrawInnerLines
 * and PaintCells and draws borders. PaintCells repeats that style resolution for each cell. The
 * scroll offset ColumnDrawStartX, ViewRowStart and the insert-row fields are shared, and the
 * insert-row index remap appears three times and must stay identical.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCAビューコントロールクラス
    /// </summary>
    public partial class TormetoView : UserControl
    {
        #region ビューPCAテーブルマッピング関数

        /// <summary>
        /// ビュー列ポジションを基準にセルの名前を取得
        /// </summary>
        private string ColumnToCell(Point columnPos, int pointX, int pointY)
        {
            // Converts the view point to logical coordinates, then makes it relative to one body
            // cell block. It subtracts the width CalcResizingWidth reports for the columns before
            // columnPos.X and the height of columnPos.Y whole body rows. Example: a reported width
            // of 200, BodyHeight 40 and columnPos.Y 3 turn logical (250,130) into (50,10).
            Point logicalPos = ViewPointToLogical(pointX, pointY);
            int hScrollPoint = m_BodyColumns.CalcResizingWidth(0, columnPos.X);
            int vScrollPoint = BodyHeight * columnPos.Y;
            Point scrollPoint = new Point(logicalPos.X, logicalPos.Y);
            scrollPoint.Offset(hScrollPoint * -1, vScrollPoint * -1);

            // Indexes BodyColumns directly, so columnPos.X must already be a valid column index.
            TormetoColumn column = BodyColumns[columnPos.X];

            // Stays null when PointToCell finds no cell at the shifted point, so callers must
            // handle a null name.
            string returnVal = null;
            TormetoCell cell = column.Cells.PointToCell(scrollPoint);
            if (null != cell)
            {
                returnVal = cell.Name;
            }

            return returnVal;
        }
        /// <summary>
        /// ビュー列ポジションを基準にセルリストを取得
        /// </summary>
        private List<TormetoCell> ColumnToCells(Point columnPos, int pointX, int pointY)
        {
            // Uses the same offset arithmetic as ColumnToCell but returns every cell PointToCells
            // reports at the point. The two methods must change together or names and lists would
            // disagree.
            Point logicalPos = ViewPointToLogical(pointX, pointY);
            int hScrollPoint = m_BodyColumns.CalcResizingWidth(0, columnPos.X);
            int vScrollPoint = BodyHeight * columnPos.Y;
            Point scrollPoint = new Point(logicalPos.X, logicalPos.Y);
            scrollPoint.Offset(hScrollPoint * -1, vScrollPoint * -1);
            return BodyColumns[columnPos.X].Cells.PointToCells(scrollPoint);
        }

        /// <summary>
        /// PCAテーブルマッピングのヘッダ（列）を特定するビューの座標値を取得
        /// </summary>
        protected int PointToHeadColumn(int xPos, int yPos)
        {
            // ヘッダではorgPointのYは見ていない
            Point logicalPos = ViewHeadPointToLogical(xPos, yPos);
            // The Y of the logical point is not offset for rows because the header has a single
            // row starting at the top of the view.
            int col = HeadColumns.PointToColumnIndex(logicalPos);
            HeadColumns.PointToRowIndex(logicalPos);
            // Any index outside 0..Count-1 is reported as -1, so callers only test for one "no
            // column" value.
            if (0 <= col && col < HeadColumns.Count)
            {
                return col;
            }

            return -1;
        }
        
        /// <summary>
        /// Turns a view point in the header into a logical point in the full column layout. By
        /// default it adds the horizontal scroll ColumnDrawStartX, because scrollable columns are
        /// drawn shifted left by that amount. Fixed-begin columns never scroll, so their scroll is
        /// 0. For fixed-end columns, X is rebuilt as the width before the fixed-end group plus the
        /// distance into that rectangle. Example: offset 500, rectangle Left 300 and x 320 give
        /// 520.
        /// </summary>
        private Point ViewHeadPointToLogical(int xPos, int yPos)
        {
            int headScrollPoint = ColumnDrawStartX;
            Point orgPoint = new Point(xPos, yPos);

            // The fixed-begin rectangle is tested first, so a point inside both rectangles is
            // treated as fixed-begin.
            if (ViewClientFixBeginColumnRectangle.Contains(orgPoint))
            {
                headScrollPoint = 0;
            }
            else if (ViewClientFixEndColumnRectangle.Contains(orgPoint))
            {
                headScrollPoint = 0;
                // Counts the columns before the fixed-end group, using the header's own column
                // count minus FixEndColumnCount.
                int offset = HeadColumns.CalcResizingWidth(0, HeadColumns.Count - FixEndColumnCount);
                orgPoint.X = offset + (orgPoint.X - ViewClientFixEndColumnRectangle.Left);
            }

            // Only X is shifted; Y stays a plain view coordinate because the header starts at the
            // top of the view.
            orgPoint.Offset(headScrollPoint, 0);

            return orgPoint;
        }
        /// <summary>
        /// PCAテーブルマッピングのヘッダ（列）を基準にセルの名前を取得
        /// </summary>
        private string HeadColumnToCell(int colIndex, int pointX, int pointY)
        {
            // Unlike the body version, only the horizontal offset is removed, because the header
            // has no row stacking.
            Point logicalPos = ViewHeadPointToLogical(pointX, pointY);
            int hScrollPoint = HeadColumns.CalcResizingWidth(0, colIndex);
            Point scrollPoint = new Point(logicalPos.X, logicalPos.Y);
            scrollPoint.Offset(hScrollPoint * -1, 0);

            // colIndex must be a valid header index, for example a non-negative result of
            // PointToHeadColumn.
            TormetoColumn column = HeadColumns[colIndex];

            string returnVal = null;
            TormetoCell cell = column.Cells.PointToCell(scrollPoint);
            if (null != cell)
            {
                returnVal = cell.Name;
            }

            return returnVal;
        }
        /// <summary>
        /// PCAテーブルマッピングのヘッダ（列）を基準にセルリストを取得
        /// </summary>
        private List<TormetoCell> HeadColumnToCells(int colIndex, int pointX, int pointY)
        {
            // Must stay in step with HeadColumnToCell, which applies the same horizontal offset
            // before hit-testing.
            Point logicalPos = ViewHeadPointToLogical(pointX, pointY);
            int hScrollPoint = HeadColumns.CalcResizingWidth(0, colIndex);
            Point scrollPoint = new Point(logicalPos.X, logicalPos.Y);
            scrollPoint.Offset(hScrollPoint * -1, 0);
            return HeadColumns[colIndex].Cells.PointToCells(scrollPoint);
        }

        /// <summary>
        /// PCAテーブルマッピングのフッタ（列）を特定するビューの座標値を取得
        /// </summary>
        protected int PointToFootColumn(int xPos, int yPos)
        {
            // フッタではorgPointのYは見ていない
            Point logicalPos = ViewFootPointToLogical(xPos, yPos);
            int col = FootColumns.PointToColumnIndex(logicalPos);
            FootColumns.PointToRowIndex(logicalPos);
            // As in the header, out-of-range indexes collapse to -1.
            if (0 <= col && col < FootColumns.Count)
            {
                return col;
            }

            return -1;
        }

        /// <summary>
        /// Follows the same rules as ViewHeadPointToLogical for X, using the foot columns' own
        /// widths for the fixed-end offset. It also makes Y relative to the top of the foot band.
        /// </summary>
        private Point ViewFootPointToLogical(int xPos, int yPos)
        {
            int footScrollPointX = ColumnDrawStartX;
            Point orgPoint = new Point(xPos, yPos);

            if (ViewClientFixBeginColumnRectangle.Contains(orgPoint))
            {
                footScrollPointX = 0;
            }
            else if (ViewClientFixEndColumnRectangle.Contains(orgPoint))
            {
                footScrollPointX = 0;
                // Uses FootColumns rather than BodyColumns so the fixed-end offset matches the
                // foot layout, which may differ in widths.
                int offset = FootColumns.CalcResizingWidth(0, FootColumns.Count - FixEndColumnCount);
                orgPoint.X = offset + (orgPoint.X - ViewClientFixEndColumnRectangle.Left);
            }

            // Example: with the foot band top at 400, a view Y of 415 becomes 15 inside the foot
            // row.
            orgPoint.Offset(footScrollPointX, ViewFootRectangle.Top * -1);

            return orgPoint;
        }
        /// <summary>
        /// PCAテーブルマッピングのフッタ（列）を基準にセルの名前を取得
        /// </summary>
        private string FootColumnToCell(int colIndex, int pointX, int pointY)
        {
            Point logicalPos = ViewFootPointToLogical(pointX, pointY);
            // Only the width of the preceding foot columns is removed; Y was already made
            // band-relative by ViewFootPointToLogical.
            int hScrollPoint = FootColumns.CalcResizingWidth(0, colIndex);
            Point scrollPoint = new Point(logicalPos.X, logicalPos.Y);
            scrollPoint.Offset(hScrollPoint * -1, 0);

            TormetoColumn column = FootColumns[colIndex];

            string returnVal = null;
            TormetoCell cell = column.Cells.PointToCell(scrollPoint);
            if (null != cell)
            {
                returnVal = cell.Name;
            }

            return returnVal;
        }
        /// <summary>
        /// PCAテーブルマッピングのフッタ（列）を基準にセルリストを取得
        /// </summary>
        private List<TormetoCell> FootColumnToCells(int colIndex, int pointX, int pointY)
        {
            // Same offset as FootColumnToCell, returning every matching cell instead of one name.
            Point logicalPos = ViewFootPointToLogical(pointX, pointY);
            int hScrollPoint = FootColumns.CalcResizingWidth(0, colIndex);
            Point scrollPoint = new Point(logicalPos.X, logicalPos.Y);
            scrollPoint.Offset(hScrollPoint * -1, 0);
            return FootColumns[colIndex].Cells.PointToCells(scrollPoint);
        }
        #endregion

        #region ビューの表示域

        /// <summary>
        /// データ行大きさ計算
        /// </summary>
        protected int CalcDataRowHeight()
        {
            // Example: BodyHeight 24 and VScrollableDataRowCount 10 give 240 pixels.
            return BodyHeight * VScrollableDataRowCount;
        }

        /// <summary>
        /// 指定した列が固定列かどうかを判断
        /// </summary>
        /// <param name="columnIndex">列インデックス</param>
        protected bool IsFixColumnIndex(int columnIndex)
        {
            // Decides by column count, not by width. Example: 10 body columns with 2 fixed-begin
            // and 1 fixed-end make indexes 0, 1 and 9 fixed.
            if (columnIndex < FixBeginColumnCount ||
                columnIndex >= m_BodyColumns.Count - FixEndColumnCount)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Paint関数

        /// <summary>
        /// ビューの描画
        /// </summary>
        /// <param name="e">描画イベント引数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // While painting is suspended only the base handler runs, so no table content is
            // drawn.
            if (m_SuspendPaint)
            {
                base.OnPaint(e);
                return;
            }

            System.Drawing.Graphics graph = e.Graphics;

            // In the designer a placeholder grid is drawn instead of real columns, because no row
            // or cell data is read.
            if (DesignMode)
            {
                PaintDesignMode(graph);
                base.OnPaint(e);
                return;
            }

            // Keeps everything drawn below inside the view client area.
            graph.IntersectClip(ViewClientRectangle);

            // Read once so head, foot and all body rows use the same scroll offset within one
            // paint pass.
            int columnStartX = ColumnDrawStartX;

            // The sentinels -1 and -2 tell PaintColumnsHelper and PaintCells to use HeadRow and
            // FootRow styles instead of data rows.
            PaintColumns(graph, m_HeadColumns, columnStartX, 0, -1);
            PaintColumns(graph, m_FootColumns, columnStartX, ViewFootRectangle.Top, -2);

            int rowTop = ViewBodyRectangle.Top;
            // i is relative to the visible rows; PaintColumnsHelper adds ViewRowStart to reach the
            // data row. Each row is placed BodyHeight pixels below the previous one.
            for (int i = 0; i < ViewRowCount; i++)
            {
                PaintColumns(graph, m_BodyColumns, columnStartX, rowTop + (i * BodyHeight),
                    i);
            }

            // Overlays are painted after all cells so they sit on top; the region comes first,
            // then the selected cell, then the input frame.
            PaintSelectedRegion(graph, columnStartX);
            PaintSelectedColumns(graph, columnStartX);
            PaintInputColumns(graph, columnStartX);

            base.OnPaint(e);
        }
        
        /// <summary>
        /// デザインモードの場合の描画
        /// </summary>
        private void PaintDesignMode(System.Drawing.Graphics graph)
        {
            // Fills the whole client area first so space outside the placeholder bands shows the
            // workspace color.
            using (SolidBrush back = new SolidBrush(SystemColors.AppWorkspace))
            {
                graph.FillRectangle(back, ClientRectangle);
            }

            // The head and foot bands use BackColor and body rows use the window color, mirroring
            // the layout of a real paint.
            PaintDesignModeColumn(graph, 0, HeadHeight, BackColor);
            PaintDesignModeColumn(graph, ViewFootRectangle.Top, FootHeight, BackColor);

            int rowTop = ViewBodyRectangle.Top;
            for (int i = 0; i < ViewRowCount; i++)
            {
                PaintDesignModeColumn(graph, rowTop + (i * BodyHeight), BodyHeight,
                    SystemColors.Window);
            }
        }

        /// <summary>
        /// デザインモードの場合の描画（列の表示）
        /// </summary>
        private void PaintDesignModeColumn(System.Drawing.Graphics graph, int top, int height,
            Color backColor)
        {
            // A band with no height, such as a missing header or footer, draws nothing.
            if (height <= 0)
            {
                return;
            }

            // Always ten 60-pixel placeholder columns, 600 pixels in total, whatever the real
            // column setup.
            const int COL_COUNT = 10;
            int columnWidth = 60;

            for (int i = 0; i < COL_COUNT; i++)
            {
                Rectangle rect = new Rectangle(columnWidth * i, top, columnWidth, height);
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    graph.FillRectangle(backBrush, rect);
                }

                const Border3DSide BORDER_ALL = Border3DSide.Left | Border3DSide.Top
                    | Border3DSide.Right | Border3DSide.Bottom;
                ControlPaint.DrawBorder3D(graph, rect, Border3DStyle.RaisedInner, BORDER_ALL);
                // Repeats the left and top edges for cells touching the control's top or left, as
                // in real painting.
                DrawTopLeftEdge(graph, rect, BORDER_ALL);

                // The control's type name is drawn only in the first placeholder cell of a band
                // starting at Y 0.
                if (top == 0 && i == 0)
                {
                    using (SolidBrush text = new SolidBrush(ForeColor))
                    {
                        StringFormat sf = new StringFormat();
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        sf.FormatFlags |= StringFormatFlags.NoWrap;
                        graph.DrawString(GetType().Name, Font, text, rect, sf);
                    }
                }
            }
        }

        /// <summary>
        /// 選択範囲の表示
        /// </summary>
        protected void PaintSelectedRegion(System.Drawing.Graphics graph, int columnStartX)
        {
            // Nothing is drawn unless column selection mode is on. Each remembered selection is
            // painted with the same core routine as the single selection.
            if (false == SelectColumnsMode)
            {
                return;
            }

            foreach (SelectColumns column in SelectedRegion)
            {
                PaintSelectedColumnsCore(graph, columnStartX, column);
            }
        }

        /// <summary>
        /// 選択中セルの強調表示
        /// </summary>
        protected void PaintSelectedColumns(System.Drawing.Graphics graph, int columnStartX)
        {
            if (false == SelectColumnsMode)
            {
                return;
            }

            // In input frame mode, with no remembered region and the input frame selected, the
            // highlight is skipped when the selection equals the input frame's start. The input
            // frame painted next then marks that position alone.
            if (InputFrameMode)
            {
                if (0 == SelectedRegion.Count)
                {
                    if (InputColumns.IsSelected)
                    {
                        if (SelectedColumns.Equals(InputColumns.SelectStart))
                        {
                            return;
                        }
                    }
                }
            }

            PaintSelectedColumnsCore(graph, columnStartX, SelectedColumns);
        }
        /// <summary>
        /// 入力枠の表示
        /// </summary>
        protected void PaintInputColumns(System.Drawing.Graphics graph, int columnStartX)
        {
            if (false == InputFrameMode)
            {
                // InputFrameModeでなければ ───>> 抜ける
                return;
            }

            // With column selection on, the input frame is suppressed when a region exists or when
            // a different cell is selected, so the selection highlight shows instead.
            if (SelectColumnsMode)
            {
                // SelectColumnsModeの時
                if (0 < SelectedRegion.Count)
                {
                    // 選択領域の記憶が入力されている場合は ───>> 抜ける
                    return;
                }

                if (SelectedColumns.IsSelected)
                {
                    if (false == InputColumns.Equals(SelectedColumns))
                    {
                        // 選択列が入力列と異なる場合は ───>> 抜ける
                        return;
                    }
                }
            }

            // Reached only in input frame mode, and when selection mode is on only if no region
            // exists and no differing cell is selected.
            PaintInputColumnsCore(graph, columnStartX);
        }
        /// <summary>
        /// 表ヘッダ、表ボディ、表フッタの表示
        /// </summary>
        /// <param name="columns">列コレクション</param>
        /// <param name="columnStartX">列表示の開始X座標</param>
        /// <param name="rowStartY">行表示の開始Y座標</param>
        /// <param name="rowIndex">行インデックス</param>
        protected void PaintColumns(System.Drawing.Graphics graph,
            TormetoColumnCollection columns, int columnStartX, int rowStartY,
            int rowIndex)
        {
            // The fixed counts are computed per column set from the fixed widths, so head, body
            // and foot can each have a different number of fixed columns. They stay 0 when the
            // matching fixed count is not positive.
            int fixBeginColumnCount = 0;
            int fixEndColumnCount = 0;

            if (0 < FixBeginColumnCount)
            {
                fixBeginColumnCount = columns.CalcFixBeginColumnCount(FixBeginColumnWidth);
            }
            if (0 < FixEndColumnCount)
            {
                fixEndColumnCount = columns.CalcFixEndColumnCount(FixEndColumnWidth);
            }

            // The scrollable band is painted first, starting after the fixed-begin columns.
            // Example: 12 columns with 2 fixed-begin and 1 fixed-end paint indexes 2 through 10.
            if (0 <= fixBeginColumnCount && 0 <= fixEndColumnCount)
            {
                PaintColumnsHelper(graph, columns, columnStartX, rowStartY, rowIndex,
                    ViewClientHScrollableRectangle,
                    fixBeginColumnCount, columns.Count - fixBeginColumnCount - fixEndColumnCount);
            }
            if (0 < fixBeginColumnCount)
            {
                // A columnStartX of -1 tells PaintColumnsHelper not to apply the scroll offset, so
                // fixed columns stay in place; they are painted after the scrollable band and lie
                // over it.
                PaintColumnsHelper(graph, columns, -1, rowStartY, rowIndex,
                    ViewClientFixBeginColumnRectangle, 0, fixBeginColumnCount);
            }
            if (0 < fixEndColumnCount)
            {
                // The fixed-end band covers the last fixedEndColumnCount columns, placed from the
                // fixed-end rectangle's left edge.
                PaintColumnsHelper(graph, columns, -1, rowStartY, rowIndex,
                    ViewClientFixEndColumnRectangle, columns.Count - fixEndColumnCount,
                    fixEndColumnCount);
            }
        }

        /// <summary>
        /// Paints columns startColumnIndex through startColumnIndex+columnCount-1 side by side from
        /// paintRect.X, clipped to paintRect. Each visible column is drawn in this order: style
        /// resolution, background, inner lines, cells, border, underline.
        /// </summary>
        private void PaintColumnsHelper(System.Drawing.Graphics graph,
            TormetoColumnCollection columns, int columnStartX, int rowStartY, int rowIndex,
            Rectangle paintRect, int startColumnIndex, int columnCount)
        {
            int accessLeft = paintRect.X;
            bool editAvailable = true;

            // 優先採用罫線位置
            System.Drawing.PointF[] priorityInnerLines = null;

            for (int columnIndex = startColumnIndex;
                columnIndex < (startColumnIndex + columnCount); columnIndex++)
            {
                TormetoColumn column = columns[columnIndex];

                Rectangle columnRect = new Rectangle();
                columnRect.X = accessLeft;
                columnRect.Y = rowStartY;
                columnRect.Height = columns.Height;
                columnRect.Width = column.ResizingWidth;

                // Only non-negative scroll values shift the column; the fixed bands pass -1.
                if (0 <= columnStartX)
                {
                    columnRect.Offset(columnStartX * -1, 0);
                }

                // The running left edge advances before any skip test, so skipped columns still
                // take up their width and later columns stay aligned.
                accessLeft = accessLeft + columnRect.Width;

                if (columnRect.IsEmpty)
                {
                    continue;
                }

                // Columns lie left to right, so once one starts beyond the paint area no later
                // column can be visible.
                if (columnRect.Left > paintRect.Right)
                {
                    break;
                }

                if (columnRect.Right < paintRect.Left)
                {
                    continue;
                }

                // barColumnRect is the clipped area used for fill and borders. columnRect stays
                // unclipped so cells and inner lines keep their true positions.
                Rectangle barColumnRect = columnRect;
                barColumnRect.Intersect(paintRect);

                if (barColumnRect.Width == 0 || barColumnRect.Height == 0)
                {
                    continue;
                }

                TormetoColumnStyle style = column.InternalStyle;
                TormetoColumnStyle altStyle = column.InternalAltStyle;

                if (0 <= rowIndex)
                {
                    // Remaps the visible row to a data row while an insert row is shown. Example:
                    // InsertRowIndex 3, ViewRowStart 0: visible row 3 becomes -1 (the insert row),
                    // row 5 becomes data row 4, and rows 0 to 2 are unchanged.
                    int targetRowIndex = ViewRowStart + rowIndex;
                    if (IsInsertingRow)
                    {
                        // 挿入行が選択されている場合の行インデックス
                        if (InsertRowIndex == targetRowIndex)
                        {
                            targetRowIndex = -1;
                        }
                        else if (InsertRowIndex < targetRowIndex)
                        {
                            targetRowIndex--;
                        }
                    }

                    // A data row's style is layered over the column style only when the row has
                    // one. The row's Enabled flag and its per-column inner lines are also taken
                    // from it.
                    if (0 <= targetRowIndex && Rows.ExistStyle(targetRowIndex))
                    {
                        style = Rows[targetRowIndex].GetFinalStyle(style, column.Name);
                        altStyle = Rows[targetRowIndex].GetFinalStyle(altStyle, column.Name);
                        editAvailable = Rows[targetRowIndex].Enabled;
                        priorityInnerLines = Rows[targetRowIndex].GetColumnInnerLines(column.Name);
                    }

                    // The insert row (remapped to -1) takes its style, enabled state and inner
                    // lines from InsertRow instead of Rows.
                    if (null != InsertRow && targetRowIndex == -1)
                    {
                        style = InsertRow.GetFinalStyle(style, column.Name);
                        altStyle = InsertRow.GetFinalStyle(altStyle, column.Name);
                        editAvailable = InsertRow.Enabled;
                        priorityInnerLines = InsertRow.GetColumnInnerLines(column.Name);
                    }
                }
                else if (-1 == rowIndex)
                {
                    if (null != HeadRow)
                    {
                        style = HeadRow.GetFinalStyle(style, column.Name);
                        altStyle = HeadRow.GetFinalStyle(altStyle, column.Name);
                    }
                }
                else if (-2 == rowIndex)
                {
                    if (null != FootRow)
                    {
                        style = FootRow.GetFinalStyle(style, column.Name);
                        altStyle = FootRow.GetFinalStyle(altStyle, column.Name);
                    }
                }

                Color backColor;
                // Only the row's enabled state is passed; cell-level state is checked later in
                // PaintCells.
                if (IsAreaGrayout(editAvailable, null))
                {
                    backColor = SystemColors.Control;
                }
                else
                {
                    if (0 <= rowIndex)
                    {
                        // Alternation uses the visible position plus ViewRowStart, not the
                        // remapped data index. Example: ViewRowStart 7 and rowIndex 0 give 7,
                        // which is odd, so the alternate background is used.
                        backColor = ((ViewRowStart + rowIndex) % 2 != 0) ?
                            altStyle.BackColor : style.BackColor;
                    }
                    else
                    {
                        backColor = style.BackColor;
                    }
                }

                bool paintGradient = false;
                // With Gradient None, head and foot columns still get a gradient while body
                // columns are filled flat. With On, a gradient is drawn only if a gradient mode is
                // set; any other value gives a flat fill.
                switch (column.Gradient)
                {
                case GradientEnabled.None:
                    if (rowIndex < 0)
                    {
                        paintGradient = true;
                    }
                    break;
                case GradientEnabled.On:
                    if (LabelGradientMode.None != column.GradientMode)
                    {
                        paintGradient = true;
                    }
                    break;
                }

                if (paintGradient)
                {
                    // The gradient brush is sized to the clipped rectangle, so a partly visible
                    // column shows the gradient over its visible part only.
                    using (Brush brush =
                        DefaultLabelStyle.CreateGradientBrush(column.GradientMode,
                        barColumnRect, backColor))
                    {
                        graph.FillRectangle(brush, barColumnRect);
                    }
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(backColor))
                    {
                        graph.FillRectangle(brush, barColumnRect);
                    }
                }

                // 列に入力枠罫線を描画
                DrawInnerLines(graph, column, columnRect, priorityInnerLines);
                // セルを描画
                PaintCells(graph, column, columnRect, paintRect, rowIndex);

                // The column border is drawn after the cells so it lies over any cell fill at the
                // column edges.
                if (style.Border == BorderStyle.Fixed3D)
                {
                    // 3D枠線を描画（枠線は常に描画する）
                    const Border3DSide BORDER_ALL = Border3DSide.Left | Border3DSide.Top
                        | Border3DSide.Right | Border3DSide.Bottom;
                    DrawBorder3D(graph, barColumnRect, BORDER_ALL);
                    DrawTopLeftEdge(graph, barColumnRect, BORDER_ALL);
                }
                else if (style.Border == BorderStyle.FixedSingle)
                {
                    // 単線枠線を描画（枠線は常に描画する）
                    ControlPaint.DrawBorder(graph, barColumnRect,
                        SystemColors.ControlDark, ButtonBorderStyle.Solid);
                }

                // 下線を描画
                if (0 <= rowIndex)
                {
                    // Repeats the same insert-row remap as above, because the underline must
                    // follow the same data row as the style.
                    int targetRowIndex = ViewRowStart + rowIndex;
                    if (IsInsertingRow)
                    {
                        // 挿入行が選択されている場合の行インデックス
                        if (InsertRowIndex == targetRowIndex)
                        {
                            targetRowIndex = -1;
                        }
                        else if (InsertRowIndex < targetRowIndex)
                        {
                            targetRowIndex--;
                        }
                    }

                    if (0 <= targetRowIndex && Rows.ExistStyle(targetRowIndex)
                        && Rows[targetRowIndex].Underline)
                    {
                        // 下線を描画（下線スタイルの枠線は常に描画する）
                        ButtonBorderStyle style2 = ButtonBorderStyle.Solid;
                        // Only the bottom edge gets a width, 2 pixels; the other three sides are
                        // passed width 0 so nothing is drawn there.
                        ControlPaint.DrawBorder(graph, barColumnRect,
                            SystemColors.ControlDark, 0, style2,
                            SystemColors.ControlDark, 0, style2,
                            SystemColors.ControlDark, 0, style2,
                            SystemColors.ControlDark, 2, style2);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a raised 3D edge with the control's light pen on top and left and its dark pen on
        /// bottom and right. Right-1 and Bottom-1 keep the lines inside the rectangle's last pixel
        /// row and column.
        /// </summary>
        private void DrawBorder3D(System.Drawing.Graphics graphics, Rectangle rectangle,
            Border3DSide border3DSide)
        {
            // Top
            if ((border3DSide & Border3DSide.Top) != 0)
            {
                graphics.DrawLine(m_LightPen, rectangle.X, rectangle.Y,
                    rectangle.Right - 1, rectangle.Y);
            }

            // Left
            if ((border3DSide & Border3DSide.Left) != 0)
            {
                graphics.DrawLine(m_LightPen, rectangle.X, rectangle.Y,
                    rectangle.X, rectangle.Bottom - 1);
            }

            // Bottom
            if ((border3DSide & Border3DSide.Bottom) != 0)
            {
                graphics.DrawLine(m_DarkPen, rectangle.X, rectangle.Bottom - 1,
                    rectangle.Right - 1, rectangle.Bottom - 1);
            }

            // Right
            if ((border3DSide & Border3DSide.Right) != 0)
            {
                graphics.DrawLine(m_DarkPen, rectangle.Right - 1, rectangle.Y,
                    rectangle.Right - 1, rectangle.Bottom - 1);
            }
        }

        /// <summary>
        /// Passes null for both row and cell state, so only the control-level rule can return true.
        /// </summary>
        private bool IsAreaGrayout()
        {
            // 行・セルの状態を問わない（コントロール単位の）グレーアウト判定
            return IsAreaGrayout(null, null);
        }

        /// <summary>
        /// Each grayout source applies only if its flag is set in DisabledViewStyle. A null
        /// rowEnabled or rowCellEnabled means that level is not checked. Example: with only the Row
        /// flag set, a disabled control is not grayed, but a row with Enabled false is.
        /// </summary>
        private bool IsAreaGrayout(bool? rowEnabled, bool? rowCellEnabled)
        {
            bool isControlGrayout =
                (DisabledViewStyle & DisabledViewStyle.Control) > 0;
            bool isRowGrayout =
                (DisabledViewStyle & DisabledViewStyle.Row) > 0;
            bool isCellGrayout =
                (DisabledViewStyle & DisabledViewStyle.RowCell) > 0;

            if (!Enabled && isControlGrayout)
            {
                // ビューコントロールがEnabled=falseでDisabled時の表示スタイルで
                // グレーアウトの場合
                return true;
            }
            else if ((rowEnabled != null && !rowEnabled.Value)
                && isRowGrayout)
            {
                // 行がEnabled=falseでDisabled時の表示スタイルでグレーアウトの場合
                return true;
            }
            else if ((rowCellEnabled != null && !rowCellEnabled.Value)
                && isCellGrayout)
            {
                // 行セルがEnabled=falseでDisabled時の表示スタイルでグレーアウトの場合
                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws the extra dark and light inner edge only for rectangles touching the left or top
        /// edge of the drawing surface. Only sides that are requested and touching are drawn.
        /// </summary>
        protected void DrawTopLeftEdge(System.Drawing.Graphics graph,
            Rectangle columnRect, Border3DSide borderSide)
        {
            // 左端または上端の場合
            // 左端CELLまたは上端CELLを描画すると左上角で黒線が発生するので、左端または上端の場合に描画する
            if (columnRect.X == 0 || columnRect.Y == 0)
            {
                Border3DSide drawBorderSide = 0;
                // 上端のCELLで上部分の罫線を描画するか、右部分の罫線を描画するか
                if (columnRect.X == 0
                    && (borderSide & Border3DSide.Left) != 0)
                {
                    drawBorderSide |= Border3DSide.Left;

                    // Shortening the height keeps the left edge from overwriting the bottom
                    // border's last pixel. Example: a 60x20 rectangle at (0,0) with all sides gets
                    // a left edge 19 pixels tall.
                    if ((borderSide & Border3DSide.Bottom) != 0)
                    {
                        // 下部分の罫線が必要なら、描画する矩形を短くする
                        --columnRect.Height;
                    }
                }

                if (columnRect.Y == 0
                    && (borderSide & Border3DSide.Top) != 0)
                {
                    drawBorderSide |= Border3DSide.Top;

                    // Likewise the top edge is cut one pixel short so it stops before the right
                    // border.
                    if ((borderSide & Border3DSide.Right) != 0)
                    {
                        // 右部分の罫線が必要なら、描画する矩形を短くする
                        --columnRect.Width;
                    }
                }

                DrawTopLeftBorder3D(graph, columnRect, drawBorderSide);
            }
        }

        /// <summary>
        /// Each requested side gets two lines: a dark outer line on the edge and a light line one
        /// pixel inside it.
        /// </summary>
        private void DrawTopLeftBorder3D(System.Drawing.Graphics graphics, Rectangle rectangle,
            Border3DSide border3DSide)
        {
            // Top
            if ((border3DSide & Border3DSide.Top) != 0)
            {
                graphics.DrawLine(SystemPens.ControlDark, rectangle.X, rectangle.Y,
                    rectangle.Right - 1, rectangle.Y);
                graphics.DrawLine(SystemPens.ControlLightLight, rectangle.X + 1,
                    rectangle.Y + 1, rectangle.Right - 1, rectangle.Y + 1);
            }

            // Left
            if ((border3DSide & Border3DSide.Left) != 0)
            {
                graphics.DrawLine(m_DarkPen, rectangle.X, rectangle.Y,
                    rectangle.X, rectangle.Bottom - 1);
                graphics.DrawLine(m_LightPen, rectangle.X + 1, rectangle.Y + 1,
                    rectangle.X + 1, rectangle.Bottom - 1);
            }
        }

        /// <summary>
        /// 列にPcaView一般プロパティで指定した入力枠罫線を描く
        /// </summary>
        private void DrawInnerLines(Graphics graph, TormetoColumn column, Rectangle columnRect,
            PointF[] rowColumnInnerLines)
        {
            // Row-level lines do not replace the column's lines. When both exist, the row's lines
            // are drawn first and the column's lines on top, all with the same 1-pixel light gray
            // pen.
            if (null == column.InnerLines && null == rowColumnInnerLines)
            {
                return;
            }

            using (Pen pen = new Pen(Color.LightGray, 1f))
            {
                if (null != rowColumnInnerLines)
                {
                    DrawInnerLinesHelper(graph, columnRect, rowColumnInnerLines, pen);
                }

                if (null != column.InnerLines)
                {
                    DrawInnerLinesHelper(graph, columnRect, column.InnerLines, pen);
                }
            }
        }

        /// <summary>
        /// innerLines holds pairs of points, each pair one line segment. A trailing unpaired point
        /// is ignored.
        /// </summary>
        private void DrawInnerLinesHelper(Graphics graph, Rectangle columnRect, PointF[] innerLines, Pen linePen)
        {
            if (null == innerLines)
            {
                return;
            }

            Point point1, point2;
            point1 = new Point();
            point2 = new Point();

            for (int i = 0; i < innerLines.Length; i+=2)
            {
                if (i + 1 >= innerLines.Length)
                {
                    break;
                }
                PointF fromPoint = innerLines[i];
                PointF toPoint = innerLines[i + 1];

                // Coordinates are in size units: X is scaled by SizeUnit.BaseWidth and Y by
                // SizeUnit.ControlHeight, rounded, then offset by the column's origin. Example:
                // (1, 0.5) with BaseWidth 8 and ControlHeight 20 becomes (8,10) plus the column
                // location.
                point1.X = (int)TableTool.RoundOff(fromPoint.X * SizeUnit.BaseWidth);
                point1.Y = (int)TableTool.RoundOff(fromPoint.Y * SizeUnit.ControlHeight);
                point2.X = (int)TableTool.RoundOff(toPoint.X * SizeUnit.BaseWidth);
                point2.Y = (int)TableTool.RoundOff(toPoint.Y * SizeUnit.ControlHeight);
                point1.Offset(columnRect.Location.X, columnRect.Location.Y);
                point2.Offset(columnRect.Location.X, columnRect.Location.Y);

                graph.DrawLine(linePen, point1, point2);
            }
        }

        /// <summary>
        /// セルを描画
        /// </summary>
        private void PaintCells(Graphics graph, TormetoColumn column,
            Rectangle columnRect, Rectangle paintRect, int rowIndex)
        {
            bool? rowCellEnabled = null;

            foreach (TormetoCell cell in column.Cells)
            {
                Rectangle cellRect = new Rectangle();
                Point logicalLocation;

                // A cell's location is relative to its column; the Offset below moves it into view
                // coordinates.
                logicalLocation = cell.ResizingLocation;

                cellRect.Location = logicalLocation;
                // A cell with no width of its own spans the column width, and one with no height
                // takes the full row height.
                cellRect.Width = cell.ResizingWidth > 0 ? cell.ResizingWidth : column.ResizingWidth;
                cellRect.Height = cell.Height > 0 ? cell.Height : columnRect.Height;
                cellRect.Offset(columnRect.Location);

                Rectangle cellPaintRect = cellRect;
                // The painted area is clipped to both the column and the band's paint area. Cells
                // with nothing visible are skipped before any style work.
                cellPaintRect.Intersect(columnRect);
                cellPaintRect.Intersect(paintRect);

                if (cellPaintRect.Height <= 0 || cellPaintRect.Width <= 0)
                {
                    continue;
                }

                TormetoColumnStyle cellStyle = cell.InternalStyle;
                TormetoColumnStyle cellAltStyle = cell.InternalAltStyle;
                TormetoCellStyle style = cell.CellStyle;

                if (0 <= rowIndex)
                {
                    int targetRowIndex = ViewRowStart + rowIndex;
                    if (IsInsertingRow)
                    {
                        // 挿入行が選択されている場合の行インデックス
                        if (InsertRowIndex == targetRowIndex)
                        {
                            targetRowIndex = -1;
                        }
                        else if (InsertRowIndex < targetRowIndex)
                        {
                            targetRowIndex--;
                        }
                    }

                    if (0 <= targetRowIndex)
                    {
                        // Touch is called for every visible cell of a real data row before its
                        // style is read; the insert row and head or foot bands are not touched.
                        Touch(targetRowIndex, cell.Name);
                    }

                    if (0 <= targetRowIndex
                        && Rows.ExistStyle(targetRowIndex))
                    {
                        // 行スタイルを取得
                        TormetoRow row = Rows[targetRowIndex];

                        // カラムの優先度を取得
                        TormetoColumnStyle columnRowStyle =
                            row.GetFinalStyle(column.InternalStyle, column.Name);
                        TormetoColumnStyle columnRowAltStyle =
                            row.GetFinalStyle(column.InternalAltStyle, column.Name);

                        // Cell styles are resolved with both the column and cell names, so a row
                        // can override a single cell.
                        cellStyle = row.GetFinalStyle(cellStyle, column.Name, cell.Name);
                        cellAltStyle = row.GetFinalStyle(cellAltStyle, column.Name, cell.Name);
                        style = row.GetFinalCellStyle(style, column.Name, cell.Name);

                        rowCellEnabled = row.GetRowCellEnabled(column.Name, cell.Name);

                        // グラデーションが有効ではない場合の処理
                        if (cell.Gradient != GradientEnabled.On)
                        {
                            // 行セルスタイル内の背景色が空でなくて、
                            // 列スタイルの背景色と同じ場合
                            // 列の背景色を行セルで空にして前色透過で描画
                            if (columnRowStyle.BackColor
                                == cellStyle.BackColor)
                            {
                                cellStyle.BackColor = Color.Empty;
                            }

                            // 行セルスタイル内の第二背景色が空でなくて、
                            // 列スタイルの第二背景色と同じ場合
                            // 列の第二背景色を行セルで空にして前色透過で描画
                            if (columnRowAltStyle.BackColor
                                == cellAltStyle.BackColor)
                            {
                                cellAltStyle.BackColor = Color.Empty;
                            }
                        }
                    }

                    if (null != InsertRow && targetRowIndex == -1)
                    {
                        // Same resolution and background clearing as for data rows, but against
                        // InsertRow.
                        TormetoColumnStyle columnRowStyle =
                            InsertRow.GetFinalStyle(column.InternalStyle, column.Name);
                        TormetoColumnStyle columnRowAltStyle =
                            InsertRow.GetFinalStyle(column.InternalAltStyle, column.Name);

                        cellStyle = InsertRow.GetFinalStyle(cellStyle, column.Name, cell.Name);
                        cellAltStyle = InsertRow.GetFinalStyle(cellAltStyle, column.Name, cell.Name);
                        style = InsertRow.GetFinalCellStyle(style, column.Name, cell.Name);

                        rowCellEnabled = InsertRow.GetRowCellEnabled(column.Name, cell.Name);

                        if (cell.Gradient != GradientEnabled.On)
                        {
                            if (columnRowStyle.BackColor
                                == cellStyle.BackColor)
                            {
                                cellStyle.BackColor = Color.Empty;
                            }
                            if (columnRowAltStyle.BackColor
                                == cellAltStyle.BackColor)
                            {
                                cellAltStyle.BackColor = Color.Empty;
                            }
                        }
                    }
                }
                else if (-1 == rowIndex)
                {
                    if (null != HeadRow)
                    {
                        TormetoColumnStyle columnRowStyle =
                            HeadRow.GetFinalStyle(column.InternalStyle, column.Name);
                        cellStyle = HeadRow.GetFinalStyle(cellStyle, column.Name, cell.Name);
                        style = HeadRow.GetFinalCellStyle(style, column.Name, cell.Name);

                        // Head and foot bands have no alternate style, so only the main background
                        // is compared and cleared.
                        if (columnRowStyle.BackColor
                            == cellStyle.BackColor
                            && cell.Gradient != GradientEnabled.On)
                        {
                            cellStyle.BackColor = Color.Empty;
                        }
                    }
                }
                else if (-2 == rowIndex)
                {
                    if (null != FootRow)
                    {
                        TormetoColumnStyle columnRowStyle =
                            FootRow.GetFinalStyle(column.InternalStyle, column.Name);
                        cellStyle = FootRow.GetFinalStyle(cellStyle, column.Name, cell.Name);
                        style = FootRow.GetFinalCellStyle(style, column.Name, cell.Name);

                        if (columnRowStyle.BackColor
                            == cellStyle.BackColor
                            && cell.Gradient != GradientEnabled.On)
                        {
                            cellStyle.BackColor = Color.Empty;
                        }
                    }
                }

                // Cells without a border that do not fit the column are not filled, leaving the
                // column background visible.
                if (style.Border != BorderStyle.None || cell.IsFitColumn)
                {
                    // セルの枠表示が有る場合、または、セルが列にFitしているなら、セルの塗りつぶしをする
                    Color backColor = Color.Empty;
                    // Only meaningful for body rows; head and foot bands ignore it below.
                    bool cellRowIsAlt = (ViewRowStart + rowIndex) % 2 != 0;
                    if (IsAreaGrayout(null, rowCellEnabled))
                    {
                        // In head and foot bands a grayed cell is filled gray only if it has a
                        // background of its own; otherwise it keeps the Empty color.
                        if (0 <= rowIndex || cellStyle.BackColor != Color.Empty)
                        {
                            backColor = SystemColors.Control;
                        }
                    }
                    else
                    {
                        if (0 <= rowIndex)
                        {
                            backColor = (cellRowIsAlt) ?
                                cellAltStyle.BackColor : cellStyle.BackColor;
                        }
                        else
                        {
                            backColor = cellStyle.BackColor;
                        }
                    }

                    // A gradient is drawn only when it is switched on for the cell with a real
                    // mode. Otherwise a solid fill with the resolved color is used.
                    if (cell.Gradient == GradientEnabled.On
                        && LabelGradientMode.None != cell.GradientMode
                        && cellPaintRect.Height > 0 && cellPaintRect.Width > 0)
                    {
                        using (Brush brush = DefaultLabelStyle.CreateGradientBrush(cell.GradientMode,
                            cellPaintRect, backColor))
                        {
                            graph.FillRectangle(brush, cellPaintRect);
                        }
                    }
                    else
                    {
                        using (SolidBrush backBrush = new SolidBrush(backColor))
                        {
                            graph.FillRectangle(backBrush, cellPaintRect);
                        }
                    }
                }

                if (style.Border == BorderStyle.Fixed3D)
                {
                    // 3D枠線を描画（枠線は常に描画する）
                    Border3DSide convBorderSide = 0;
                    if ((style.BorderSide & CellBorderSide.Left) != 0)
                    {
                        convBorderSide |= Border3DSide.Left;
                    }
                    if ((style.BorderSide & CellBorderSide.Top) != 0)
                    {
                        convBorderSide |= Border3DSide.Top;
                    }
                    if ((style.BorderSide & CellBorderSide.Right) != 0)
                    {
                        convBorderSide |= Border3DSide.Right;
                    }
                    if ((style.BorderSide & CellBorderSide.Bottom) != 0)
                    {
                        convBorderSide |= Border3DSide.Bottom;
                    }
                    DrawBorder3D(graph, cellPaintRect, convBorderSide);
                    DrawTopLeftEdge(graph, cellPaintRect, convBorderSide);
                }
                else if (style.Border == BorderStyle.FixedSingle)
                {
                    DrawBorderHelper(graph, cellPaintRect, style.BorderSide, style.BorderEx, style.BorderColor);
                }

                // Correction sides are drawn after the main border, in the same style and color,
                // and also apply to cells with no main border.
                if (style.CorrectBorderSide != CellBorderSide.None)
                {
                    DrawBorderHelper(graph, cellPaintRect, style.CorrectBorderSide, style.BorderEx, style.BorderColor);
                }

                // The value is painted last, on top of fill and borders. It receives the unclipped
                // cellRect together with the resolved styles.
                PaintCellValue(graph, cell, rowIndex, cellRect, cellStyle, cellAltStyle, style);
            }
        }

        private void DrawBorderHelper(Graphics graph, Rectangle rect, CellBorderSide borderSide, CellBorderStyle borderEx, Color borderColor)
        {
            // The grouped flag is split off and the remaining bits are cast to ButtonBorderStyle,
            // so those bits must match ButtonBorderStyle values.
            int targetStyle = (int)borderEx & (int)~CellBorderStyle.tormetoGrouped;
            bool grouped = 0 < ((int)borderEx & (int)CellBorderStyle.tormetoGrouped);

            ButtonBorderStyle buttonbordersStyle = (ButtonBorderStyle)targetStyle;

            bool bLeft = 0 < ((int)borderSide & (int)CellBorderSide.Left);
            bool bTop = 0 < ((int)borderSide & (int)CellBorderSide.Top);
            bool bRight = 0 < ((int)borderSide & (int)CellBorderSide.Right);
            bool bBottom = 0 < ((int)borderSide & (int)CellBorderSide.Bottom);

            // Inset and outset borders need two pixel lines to show their shading; other styles
            // use one.
            int twinSize = 1;
            if (buttonbordersStyle == ButtonBorderStyle.Inset
                || buttonbordersStyle == ButtonBorderStyle.Outset)
            {
                twinSize = 2;
            }

            ControlPaint.DrawBorder(graph, rect, borderColor,
                (bLeft ? twinSize : 0), buttonbordersStyle,
                borderColor, (bTop ? twinSize : 0), buttonbordersStyle,
                borderColor, (bRight ? twinSize : 0), buttonbordersStyle,
                borderColor, (bBottom ? twinSize : 0), buttonbordersStyle);


            // A grouped border draws a second frame 2 pixels inside each requested side. Example:
            // rect (10,10,50,20) with left and top sides gives an inner frame at (12,12,48,18).
            if (grouped)
            {
                if (bLeft)
                {
                    rect.X += 2;
                    rect.Width -= 2;
                }
                if (bTop)
                {
                    rect.Y += 2;
                    rect.Height -= 2;
                }
                if (bRight)
                {
                    rect.Width -= 2;
                }
                if (bBottom)
                {
                    rect.Height -= 2;
                }

                ControlPaint.DrawBorder(graph, rect, borderColor,
                    (bLeft ? twinSize : 0), buttonbordersStyle,
                    borderColor, (bTop ? twinSize : 0), buttonbordersStyle,
                    borderColor, (bRight ? twinSize : 0), buttonbordersStyle,
                    borderColor, (bBottom ? twinSize : 0), buttonbordersStyle);
            }
        }
        #endregion
    }
}
