/*
 * Shows a tooltip for the tooltip-enabled cell under a point in the body, head or foot, located by
 * FindToolTipCell. The text is the fixed text for Text cells, or else the formatted or raw value
 * from the data, head or foot manager. With PopupOnlyBeyond, text that fits inside the cell is not
 * shown. FirePopupTipHelp can change or cancel the text, then tabs are expanded and long text is
 * cut. m_ToolTipCell and m_ToolTipTop record what is shown, and ClearToolTip hides the tip and
 * resets them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace TORMETO.Controls
{
    partial class TormetoView
    {
        #region TipHelp

        protected bool ShowTipHelp(int x, int y)
        {
            Point selectColumn = PointToColumn(x, y, true);
            string cellName = string.Empty;
            TormetoCell toolTipCell = null;
            int toolTipTop = 0;
            ViewElementType elementType = ViewElementType.None;

            if (!FindToolTipCell(x, y, ref selectColumn, ref cellName, ref toolTipCell, ref toolTipTop, ref elementType))
            {
                return false;
            }
            // The same cell at the same vertical position is already showing, so true is returned
            // without showing again.
            if (toolTipCell == m_ToolTipCell && toolTipTop == m_ToolTipTop)
            {
                return true;
            }

            string tips = null;
            // While a row is being inserted, pointing at it shows nothing; rows below map back by
            // one to data rows, e.g. insert at 5 and pointer row 8 give data row 7.
            if (IsInsertingRow)
            {
                if (selectColumn.Y == InsertRowIndex)
                {
                    return false;
                }
                else if (selectColumn.Y > InsertRowIndex)
                {
                    selectColumn.Y -= 1;
                }
            }

            // 行取得
            int row = selectColumn.Y;

            #region オートヘルプを表示するか判定

            // オートヘルプを表示するか判定
            // 折り返しポップアップヘルプの場合の文字列数

            string wrappedString = null;
            // 描画域の幅と高さ
            Size wrappedLength = new Size(0, 0);
            Rectangle rect = new Rectangle();

            TormetoColumn column = toolTipCell.ParentColumn;
            // The measuring rectangle uses the cell's own size, falling back to the column width
            // or height when the cell's is 0, and loses one pixel per side for text-drawn cells.
            rect.Width = (0 < toolTipCell.ResizingWidth) ? toolTipCell.ResizingWidth : column.ResizingWidth;
            rect.Height = (0 < toolTipCell.Height) ? toolTipCell.Height : column.Rect.Height;

            if (IsTextDraw(toolTipCell))
            {
                rect.Inflate(-1, 0);
            }

            CellType type = toolTipCell.Type;
            bool allowOrverride = true;

            // CellはCELLTYPE_Text
            if (type == CellType.Text)
            {
                // A positive TextWrapLength breaks the text every that many characters, both in
                // the tip and for measuring. Length 0 wraps by words to the cell only for
                // measuring, so the tip itself stays unwrapped.
                tips = toolTipCell.CellStyle.FixText;
                wrappedString = tips;

                using (Graphics g = CreateGraphics())
                {
                    Rectangle validTextRect = this.GetTextCellRect(g, toolTipCell, rect, toolTipCell.CellStyle);

                    if (toolTipCell.TextWrap && 0 < toolTipCell.TextWrapLength)
                    {
                        tips = InsertNewLineChar(tips, toolTipCell.TextWrapLength);
                        wrappedString = tips;
                    }
                    else if (toolTipCell.TextWrap && toolTipCell.TextWrapLength == 0)
                    {
                        wrappedString = InsertNewLineCharWordWrap(g, tips, this.Font, validTextRect);
                    }

                    // Measures with a font scaled by FontRate, when it is set, and suppresses the
                    // tip when the text fits the cell in both width and height.
                    if (toolTipCell.ToolTipBehaviour == ToolTipBehaviour.PopupOnlyBeyond && !string.IsNullOrEmpty(wrappedString))
                    {
                        if (toolTipCell.FontRate != 0.0f)
                        {
                            using (System.Drawing.Font f = new System.Drawing.Font(this.Font.Name, this.Font.Size * toolTipCell.FontRate, this.Font.Style))
                            {
                                wrappedLength = TextRenderer.MeasureText(wrappedString, f, validTextRect.Size,
                                    TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
                            }
                        }
                        else
                        {
                            wrappedLength = TextRenderer.MeasureText(wrappedString, this.Font, validTextRect.Size,
                                TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
                        }
                        if ((validTextRect.Width >= wrappedLength.Width) && (validTextRect.Height >= wrappedLength.Height))
                        {
                            return false;
                        }
                    }
                }

                // The handler may replace tips or clear allowOrverride, and returning false
                // cancels the tip.
                if (!FirePopupTipHelp(selectColumn, cellName, ref tips, elementType, ref allowOrverride))
                {
                    return false;
                }
            }

            // CELLTYPE_Text以外の全セル
            else if (m_DataManager != null && row < DataRowCount && 0 <= row)
            {
                // Covers data rows in range for non-Text cells. A cell lock, a row-level lock or a
                // password char hides the tip, and the row's overrides are merged into the style
                // used for formatting.
                TormetoRow r = this.Rows[row];
                TormetoColumn c = toolTipCell.ParentColumn;
                TormetoCellStyle style = toolTipCell.CellStyle;

                // ロックされているか
                if (toolTipCell.Locked || 0 != toolTipCell.PasswordChar) return false;
                // PCA標準なのでいらない用な気がするけど念のため
                if (null != r && null != c)
                {
                    if (r.GetFinalLocked(c.Name, toolTipCell.Name)) return false;
                    style = r.GetFinalCellStyle(style, c.Name, toolTipCell.Name);
                }

                // The formatted string is preferred; the raw value's ToString is the fallback, and
                // a null value with no format leaves tips null, so nothing is shown.
                object drawObj = m_DataManager.GetCellValue(row, toolTipCell.Name);

                string formatString = m_DataManager.GetFormatCellString(row, toolTipCell, style, true);
                if (!string.IsNullOrEmpty(formatString))
                {
                    tips = formatString;
                }
                else
                {
                    if (drawObj != null)
                    {
                        tips = drawObj.ToString();
                    }
                }

                wrappedString = tips;

                using (Graphics g = this.CreateGraphics())
                {
                    Rectangle validTextRect = this.GetTextCellRect(g, toolTipCell, rect, style);

                    if (!string.IsNullOrEmpty(tips) && toolTipCell.Type == CellType.Text && toolTipCell.TextWrap && 0 < toolTipCell.TextWrapLength)
                    {
                        tips = InsertNewLineChar(tips, toolTipCell.TextWrapLength);
                        wrappedString = tips;
                    }
                    else if (!string.IsNullOrEmpty(tips) && toolTipCell.Type == CellType.Text && toolTipCell.TextWrap && toolTipCell.TextWrapLength == 0)
                    {
                        wrappedString = InsertNewLineCharWordWrap(g, tips, this.Font, validTextRect);
                    }

                    if (toolTipCell.ToolTipBehaviour == ToolTipBehaviour.PopupOnlyBeyond && !string.IsNullOrEmpty(wrappedString))
                    {
                        if (toolTipCell.FontRate != 0.0f)
                        {
                            using (System.Drawing.Font f = new System.Drawing.Font(this.Font.Name, this.Font.Size * toolTipCell.FontRate, this.Font.Style))
                            {
                                wrappedLength = TextRenderer.MeasureText(wrappedString, f, validTextRect.Size,
                                    TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
                            }
                        }
                        else
                        {
                            wrappedLength = TextRenderer.MeasureText(g, wrappedString, this.Font, validTextRect.Size,
                                TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
                        }
                        if ((validTextRect.Width >= wrappedLength.Width) && (validTextRect.Height >= wrappedLength.Height))
                        {
                            return false;
                        }
                    }
                }

                if (!FirePopupTipHelp(selectColumn, cellName, ref tips, elementType, ref allowOrverride))
                {
                    return false;
                }
            }
            // CELLTYPE_TEXT以外のヘッド
            else
            {
                // Row -1 reads record 0 of the head manager and row -2 record 0 of the foot
                // manager. Any other row that reaches here, such as one past the data, leaves the
                // text empty, so nothing is shown.
                object drawObj = null;
                string formatString = string.Empty;
                TormetoRow r = null;
                TormetoColumn c = toolTipCell.ParentColumn;
                TormetoCellStyle style = toolTipCell.CellStyle;

                // ロックされているか
                if (toolTipCell.Locked || 0 != toolTipCell.PasswordChar) return false;

                if (m_HeadManager != null && row == -1)
                {
                    r = this.HeadRow;
                    if (null != r && null != c)
                    {
                        if (r.GetFinalLocked(c.Name, toolTipCell.Name)) return false;
                        style = r.GetFinalCellStyle(style, c.Name, toolTipCell.Name);
                    }
                    drawObj = m_HeadManager.GetCellValue(0, toolTipCell.Name);

                    // ヘッド用のヘッダインデックスは0で固定
                    formatString = m_HeadManager.GetFormatCellString(0, toolTipCell, null, false); ;
                }
                else if (m_FootManager != null && row == -2)
                {
                    r = this.FootRow;
                    if (null != r && null != c)
                    {
                        if (r.GetFinalLocked(c.Name, toolTipCell.Name)) return false;
                        style = r.GetFinalCellStyle(style, c.Name, toolTipCell.Name);
                    }
                    drawObj = m_FootManager.GetCellValue(0, toolTipCell.Name);

                    // フット用のヘッダインデックスは0で固定
                    formatString = m_FootManager.GetFormatCellString(0, toolTipCell, style, false); ;
                }

                if (!string.IsNullOrEmpty(formatString))
                {
                    tips = formatString;
                }
                else
                {
                    if (drawObj != null)
                    {
                        tips = drawObj.ToString();
                    }
                }

                wrappedString = tips;

                using (Graphics g = this.CreateGraphics())
                {
                    Rectangle validTextRect = this.GetTextCellRect(g, toolTipCell, rect, style);

                    if (!string.IsNullOrEmpty(tips) && toolTipCell.Type == CellType.Text && toolTipCell.TextWrap && 0 < toolTipCell.TextWrapLength)
                    {
                        tips = InsertNewLineChar(tips, toolTipCell.TextWrapLength);
                        wrappedString = tips;
                    }
                    else if (!string.IsNullOrEmpty(tips) && toolTipCell.Type == CellType.Text && toolTipCell.TextWrap && toolTipCell.TextWrapLength == 0)
                    {
                        wrappedString = InsertNewLineCharWordWrap(g, tips, this.Font, validTextRect);
                    }

                    if (toolTipCell.ToolTipBehaviour == ToolTipBehaviour.PopupOnlyBeyond && !string.IsNullOrEmpty(wrappedString))
                    {
                        if (toolTipCell.FontRate != 0.0f)
                        {
                            using (System.Drawing.Font f = new System.Drawing.Font(this.Font.Name, this.Font.Size * toolTipCell.FontRate, this.Font.Style))
                            {
                                wrappedLength = TextRenderer.MeasureText(wrappedString, f, validTextRect.Size,
                                    TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
                            }
                        }
                        else
                        {
                            wrappedLength = TextRenderer.MeasureText(g, wrappedString, this.Font, validTextRect.Size,
                                TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
                        }
                        if ((validTextRect.Width >= wrappedLength.Width) && (validTextRect.Height >= wrappedLength.Height))
                        {
                            return false;
                        }
                    }
                }

                if (!FirePopupTipHelp(selectColumn, cellName, ref tips, elementType, ref allowOrverride))
                {
                    return false;
                }
            }

            #endregion

            if (string.IsNullOrEmpty(tips))
            {
                return false;
            }

            // Tabs become four spaces before display.
            tips = tips.Replace("\t", "    ");

            // 長いポップアップヘルプは省略する
            if (allowOrverride && tips.Length > 100)
            {
                // E.g. a 250-character tip becomes its first 100 characters plus " ...".
                tips = tips.Substring(0, 100) + " ...";
            }

            // The tip appears at the pointer's X, just below the cell, and the cell and position
            // are recorded for the duplicate check.
            m_ToolTip.Show(tips, this, new Point(x, toolTipTop));
            m_ToolTipCell = toolTipCell;
            m_ToolTipTop = toolTipTop;

            return true;
        }

        /// <summary>
        /// Tries the body first, when PointToColumn gave a valid column and row, then the head
        /// rectangle, then the foot rectangle, and takes the first cell with ToolTipVisible.
        /// toolTipTop is that cell's bottom in control pixels. In the body it is head height + row
        /// height * (row - ViewRowStart) + cell Y + cell height, e.g. 24 + 20 * 2 + 0 + 20 = 84.
        /// </summary>
        private bool FindToolTipCell(int x, int y, ref Point selectColumn, ref string cellName, ref TormetoCell toolTipCell, ref int toolTipTop, ref ViewElementType elementType)
        {
            int toolTipHeight = 0;
            int invisibleHeight = 0;

            if (0 <= selectColumn.X && 0 <= selectColumn.Y)
            {
                // ToolTip開始位置取得（画面ピクセル）

                // セル座標に変換する
                List<TormetoCell> cells = ColumnToCells(selectColumn, x, y);

                // 表示幅が0のボディ行では返却できる適切なセル情報が返されないので、処理を抜ける
                if (cells == null || cells.Count == 0)
                {
                    return false;
                }

                // ツールチップがOnのセルを取得
                foreach (TormetoCell tmpCell in cells)
                {
                    if (tmpCell.ToolTipVisible)
                    {
                        toolTipCell = tmpCell;
                        break;
                    }
                }
                if (toolTipCell == null)
                {
                    return false;
                }
                cellName = toolTipCell.Name;

                // ツールチップを表示するピクセルを算出
                invisibleHeight = HeadColumns.Height + BodyColumns.Height * (selectColumn.Y - this.ViewRowStart) + toolTipCell.ResizingLocation.Y;
                toolTipHeight = (0 < toolTipCell.Height) ? toolTipCell.Height : BodyColumns.Height;

                toolTipTop = invisibleHeight + toolTipHeight;
                elementType = ViewElementType.Body;
                return true;
            }
            else if (this.ViewHeadRectangle.Contains(x, y))
            {
                // ToolTip開始位置取得（画面ピクセル）
                int headX = PointToHeadColumn(x, y);

                if (0 <= headX)
                {
                    // Head cells are marked with row -1 so ShowTipHelp reads them from the head
                    // manager.
                    selectColumn = new Point(headX, -1);

                    // セル座標に変換する
                    List<TormetoCell> cells = HeadColumnToCells(headX, x, y);

                    if (cells == null || cells.Count == 0)
                    {
                        return false;
                    }

                    // ツールチップがOnのセルを取得
                    foreach (TormetoCell tmpCell in cells)
                    {
                        if (tmpCell.ToolTipVisible)
                        {
                            toolTipCell = tmpCell;
                            break;
                        }
                    }
                    if (toolTipCell == null)
                    {
                        return false;
                    }
                    cellName = toolTipCell.Name;

                    // ツールチップを表示するピクセルを算出
                    invisibleHeight = 0 + toolTipCell.ResizingLocation.Y;
                    toolTipHeight = (0 < toolTipCell.Height) ? toolTipCell.Height : HeadColumns.Height;

                    toolTipTop = invisibleHeight + toolTipHeight;
                    elementType = ViewElementType.Head;
                    return true;
                }
            }
            else if (this.ViewFootRectangle.Contains(x, y))
            {
                int footX = PointToFootColumn(x, y);

                if (0 <= footX)
                {
                    // Foot cells are marked with row -2, and their top offset starts below the
                    // head and all visible rows.
                    selectColumn = new Point(footX, -2);

                    // セル座標に変換する
                    List<TormetoCell> cells = FootColumnToCells(footX, x, y);

                    if (cells == null || cells.Count == 0)
                    {
                        return false;
                    }

                    // ツールチップがOnのセルを取得
                    foreach (TormetoCell tmpCell in cells)
                    {
                        if (tmpCell.ToolTipVisible)
                        {
                            toolTipCell = tmpCell;
                            break;
                        }
                    }
                    if (toolTipCell == null)
                    {
                        return false;
                    }
                    cellName = toolTipCell.Name;

                    // ツールチップを表示するピクセルを算出
                    invisibleHeight = HeadColumns.Height + BodyColumns.Height * ViewRowCount + toolTipCell.ResizingLocation.Y;
                    toolTipHeight = (0 < toolTipCell.Height) ? toolTipCell.Height : FootColumns.Height;

                    toolTipTop = invisibleHeight + toolTipHeight;
                    elementType = ViewElementType.Foot;
                    return true;
                }
            }
            else
            {
                return false;
            }
            // Reached when the point is in the head or foot area but on no column.
            return false;
        }

        /// <summary>
        /// Resetting the recorded cell and top lets the next ShowTipHelp for the same cell show the
        /// tip again.
        /// </summary>
        protected void ClearToolTip()
        {
            if (m_ToolTip != null)
            {
                m_ToolTip.Hide(this);
                m_ToolTipCell = null;
                m_ToolTipTop = 0;
            }
        }

        #endregion
    }
}
