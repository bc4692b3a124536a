/*
 * Paints one cell of the TormetoView grid. PaintCellValue first maps the grid row (0 and up for
 * data, -1 for the header, -2 for the footer) to a data row. It takes the cell value from the
 * value being typed, the insert-row manager, the data manager, or the header or footer manager,
 * and collects the row's enabled, read-only, lock and cancel-line settings. Text-like cells are
 * then placed by GetTextCellRect, masked for lock or password and wrapped, then drawn with a
 * distribute helper or with TextRenderer using ConvertToTextFormatFlags. Checkboxes, radio groups,
 * images and buttons go to their own Draw methods. Button drawing shares the m_ButtonFont cache
 * kept by SetButtonFont and sets m_HasButtonCell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    // ビューの描写系処理
    public partial class TormetoView : UserControl
    {
        // ============================================================
        #region セルへのデータ描写処理

        /// <summary>
        /// セルの値を描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cell"></param>
        /// <param name="rowIndex"><c>0～</c>はデータ行、
        /// <c>-1</c>はヘッダ行、
        /// <c>-2</c>はフッタ行</param>
        /// <param name="cellRect"></param>
        /// <param name="style"></param>
        /// <param name="altStyle"></param>
        /// <param name="cellStyle"></param>
        private void PaintCellValue(Graphics graph, TormetoCell cell, int rowIndex,
                Rectangle cellRect, TormetoColumnStyle style, TormetoColumnStyle altStyle, TormetoCellStyle cellStyle)
        {
            // Data rows whose scrolled position is at or past VScrollableDataRowCount are beyond
            // the end and draw nothing; the header (-1) and footer (-2) skip this test. Example:
            // ViewRowStart 10 and rowIndex 5 give 15, so with a count of 15 the method returns.
            if ((VScrollableDataRowCount <= (ViewRowStart + rowIndex)
                && rowIndex != -1 && rowIndex != -2))
            {
                return;
            }

            // dataRowIndex indexes Rows and the data manager, and drawRowIndex is the displayed
            // position; both start at rowIndex so -1 and -2 pass through unchanged.
            int dataRowIndex = rowIndex;
            int drawRowIndex = rowIndex;
            // 文字表示設定
            StringFormat drawFormat = new StringFormat();
            // データ行の場合は、matrixIndexをGrid座標からデータ座標へ変換する
            if (0 <= rowIndex)
            {
                // Converts the visible grid row to a scrolled position, e.g. ViewRowStart 20 plus
                // grid row 3 gives 23.
                dataRowIndex = drawRowIndex = (ViewRowStart + rowIndex);
            }
            drawFormat.Alignment = cellStyle.Alignment;
            drawFormat.LineAlignment = cellStyle.LineAlignment;
            // Wrapping is off by default. It is turned on only for Text and Label cells with
            // TextWrap set and TextWrapLength 0, which wrap by measured width; a positive
            // TextWrapLength wraps later by inserting line breaks, so NoWrap stays.
            drawFormat.FormatFlags |= StringFormatFlags.NoWrap;
            // 一部のセルでは折り返し指定を有効にする
            if (cell.Type == CellType.Text
                || cell.Type == CellType.Label)
            {
                if (cell.TextWrap && (cell.TextWrapLength == 0))
                {
                    drawFormat.FormatFlags &= (~StringFormatFlags.NoWrap);
                }
            }
            Color forColor;

            // グレーアウト判定
            if (!IsAreaGrayout())
            {
                // The text color alternates by displayed row: even rows use style.ForeColor and
                // odd rows use altStyle.ForeColor.
                if (0 <= drawRowIndex)
                {
                    //行Index
                    forColor = ((drawRowIndex % 2) == 0) ? style.ForeColor : altStyle.ForeColor;
                    // While a row is being inserted, rows shown below the insert position sit one
                    // place lower than their data, so the data index drops by one: with
                    // InsertRowIndex 4, display row 6 reads data row 5.
                    if (IsInsertingRow && (InsertRowIndex < drawRowIndex))
                        dataRowIndex--;
                }
                else
                {
                    //ヘッダ
                    forColor = style.ForeColor;
                }
            }
            else
            {
                //領域グレーアウト
                forColor = SystemColors.ControlDark;
            }

            #region マトリクスインデックスに応じたセル値の取得
            // cellString is the text that gets drawn; cellValue is the raw value, used for the
            // lock text, checkbox, radio, image and date checks.
            string cellString = null;
            object cellValue = null;
            if ((cell.Type == CellType.Label) || (cell.Type == CellType.Button))//固定テキスト
            {
                // Label and Button cells always show the style's fixed text, whatever row they are
                // on.
                cellString = cellStyle.FixText;
            }
            else if ((0 <= drawRowIndex) && (drawRowIndex < VScrollableDataRowCount))//データテキスト
            {
                //入力行の入力中を先に検索
                object inputCellValue = GetInputCellValue(drawRowIndex, cell.Name);
                // A value currently being typed into the row takes priority over stored data and
                // is formatted through ViewDataCell.
                if (inputCellValue != null)
                {
                    cellString = (new ViewDataCell(inputCellValue)).ToString(cell, cellStyle, true);
                    cellValue = inputCellValue;
                }
                else
                {
                    // The insert row always reads row 0 of m_InsertRowManager.
                    if (m_InsertRowManager != null && (drawRowIndex == InsertRowIndex))//以下はnull時の表示設定
                    {
                        cellString = m_InsertRowManager.GetFormatCellString(0, cell, cellStyle, true);
                        cellValue = m_InsertRowManager.GetCellValue(0, cell.Name);
                    }
                    else if (m_DataManager != null && (dataRowIndex < DataRowCount))
                    {
                        // Stored data is read with the shifted dataRowIndex, and only while it is
                        // below DataRowCount; otherwise both values stay null.
                        cellString = m_DataManager.GetFormatCellString(dataRowIndex, cell, cellStyle, true);
                        cellValue = m_DataManager.GetCellValue(dataRowIndex, cell.Name);
                    }
                    // DefaultValue fills only cellValue, not cellString, so the drawn text is
                    // unchanged but the lock, checkbox and image logic see the default.
                    if (cellValue == null && cell.DefaultValue != null)
                        cellValue = cell.DefaultValue;
                }
            }
            else if ((m_HeadManager != null) && (drawRowIndex == -1))//ヘッダテキスト
            {
                // The header is formatted with no cell style and false as the last argument,
                // unlike the data and footer rows.
                cellString = m_HeadManager.GetFormatCellString(0, cell, null, false);
                cellValue = m_HeadManager.GetCellValue(0, cell.Name);
            }
            else if ((m_FootManager != null) && (drawRowIndex == -2))//フッタテキスト
            {
                cellString = m_FootManager.GetFormatCellString(0, cell, cellStyle, true);
                cellValue = m_FootManager.GetCellValue(0, cell.Name);
            }
            #endregion

            #region マトリクスインデックスに応じた行データの描写条件取得
            // The nullable flags stay null when no row setting applies, and
            // IsAreaGrayout(rowEnabled, rowCellEnabled) receives them that way later. finalEnabled
            // defaults to true, so header and footer glyphs draw as enabled.
            bool? rowCellEnabled = null;
            bool? rowEnabled = null;
            bool finalEnabled = true;
            bool cellCanceled = false;
            bool? rowReadOnly = null;
            // A lock on the cell itself wins; the row's lock is asked only when the cell is not
            // locked.
            bool cellLocked = cell.Locked;
            // Comparing drawRowIndex with InsertRowIndex separates ordinary data rows, read from
            // Rows[dataRowIndex], from the insert row, read from InsertRow.
            if (0 <= dataRowIndex && drawRowIndex != InsertRowIndex)//データ行
            {
                TormetoRow row = Rows[dataRowIndex];
                if (row != null)
                {
                    // Row settings are looked up by column and cell name, so a cell with no
                    // ParentColumn keeps the defaults.
                    TormetoColumn column = cell.ParentColumn;

                    if (column != null)
                    {
                        rowEnabled = row.Enabled;
                        rowCellEnabled = row.GetRowCellEnabled(column.Name, cell.Name);
                        finalEnabled = row.GetFinalEnabled(column.Name, cell.Name);
                        cellCanceled = row.GetFinalCancelLine(column.Name, cell.Name);
                        rowReadOnly = row.GetFinalReadOnly(column.Name, cell.Name);
                        if (!cellLocked)
                            cellLocked = row.GetFinalLocked(column.Name, cell.Name);
                    }
                }
            }
            else if (0 <= dataRowIndex && drawRowIndex == InsertRowIndex)//入力行
            {
                // The insert row supplies the same set of settings as a data row, taken from
                // InsertRow instead of Rows.
                if (InsertRow != null)
                {
                    TormetoColumn column = cell.ParentColumn;

                    if (column != null)
                    {
                        rowEnabled = InsertRow.Enabled;
                        rowCellEnabled = InsertRow.GetRowCellEnabled(column.Name, cell.Name);
                        finalEnabled = InsertRow.GetFinalEnabled(column.Name, cell.Name);
                        cellCanceled = InsertRow.GetFinalCancelLine(column.Name, cell.Name);
                        rowReadOnly = InsertRow.GetFinalReadOnly(column.Name, cell.Name);
                        if (!cellLocked)
                            cellLocked = InsertRow.GetFinalLocked(column.Name, cell.Name);
                    }
                }
            }
            else if (dataRowIndex == -1)//ヘッダ行
            {
                // Header and footer rows supply only the cancel line and the lock; enabled and
                // read-only keep their defaults.
                if (HeadRow != null)
                {
                    TormetoColumn column = cell.ParentColumn;

                    if (column != null)
                    {
                        cellCanceled = HeadRow.GetFinalCancelLine(column.Name, cell.Name);
                        if (!cellLocked)
                            cellLocked = HeadRow.GetFinalLocked(column.Name, cell.Name);
                    }
                }
            }
            else if (dataRowIndex == -2)//フッタ行
            {
                if (FootRow != null)
                {
                    TormetoColumn column = cell.ParentColumn;

                    if (column != null)
                    {
                        cellCanceled = FootRow.GetFinalCancelLine(column.Name, cell.Name);
                        if (!cellLocked)
                            cellLocked = FootRow.GetFinalLocked(column.Name, cell.Name);
                    }
                }
            }
            #endregion

            // Text-like types take this branch; IsTextDraw sends checkboxes, images, radio groups
            // and buttons to the glyph branch below.
            if (IsTextDraw(cell))
            {
                // 文字表示領域の算出と修正
                cellRect.Inflate(-1, 0);
                // Inflate(-1, 0) followed by Offset(1, 0) moves the left edge in by 2 pixels and
                // leaves the right edge where it was. This narrowed cellRect is also used for the
                // date checkbox, the dropdown button and the cancel line.
                cellRect.Offset(1, 0);
                if (cell.Type == CellType.Text || cell.Type == CellType.Label)
                {
                    // Fixed-length wrapping breaks the text every TextWrapLength units, as counted
                    // by GetStringLength in InsertNewLineChar.
                    if (cell.TextWrap && (0 < cell.TextWrapLength))
                    {
                        if (!string.IsNullOrEmpty(cellString))
                            cellString = InsertNewLineChar(cellString, cell.TextWrapLength);
                    }
                }
                // drawRect bounds only the text; cellRect stays the frame for the checkbox, button
                // and cancel line.
                Rectangle drawRect = GetTextCellRect(graph, cell, cellRect, cellStyle);

                // ロックセルの場合は、描写文字を変換する。
                if (cellLocked)
                {
                    // A locked Label with no value uses its fixed text as the value, so
                    // ToLockValue does not return empty just because the value is null.
                    if ((cell.Type == CellType.Label) && (!string.IsNullOrEmpty(cellStyle.FixText)) && (cellValue == null))
                        cellValue = cellStyle.FixText;
                    // A locked cell shows mask text instead of its value, sized to drawRect with
                    // room left for a dropdown button.
                    cellString = ToLockValue(graph, cellValue, cellStyle, this.Font, drawRect, cell.HasDropDownButton);
                }
                else if (cell.PasswordChar != '\0' && cellString != null)
                {
                    // Password masking applies only to unlocked cells that have text. It runs
                    // after fixed-length wrapping, so the inserted line breaks survive.
                    cellString = ToPasswordValue(cellString, cell);
                }

                // 文字表示
                if (!string.IsNullOrEmpty(cellString))
                {
                    // The brush turns gray when IsAreaGrayout reports the area, row or cell as
                    // disabled; otherwise it uses the alternating row color.
                    using (SolidBrush drawBrush = new SolidBrush(
                        IsAreaGrayout(rowEnabled, rowCellEnabled) ? SystemColors.ControlDark : forColor))
                    {
                        // A FontRate of 0 means the control's own font is used as it is. Otherwise
                        // a scaled copy is made, e.g. a rate of 1.5 on a 9 pt font gives 13.5 pt,
                        // and only that copy is disposed at the end.
                        bool fontError = (cell.FontRate == 0);
                        Font drawFont = fontError ? this.Font : new Font(this.Font.Name, cell.FontRate * this.Font.Size, this.Font.Style);
                        if (cellStyle.AlignmentEx == StringAlignmentEx.Distribute)
                        {
                            // The distribute alignments widen the rectangle by 2 pixels on each
                            // side before the helper lays out the characters.
                            drawRect.Inflate(2, 0);
                            ControlTool.DrawStringAlignedDistribute(graph, cellString, drawFont, drawBrush, drawRect, drawFormat);
                        }
                        else if (cellStyle.AlignmentEx == StringAlignmentEx.DistributeWithoutKeyword)
                        {
                            drawRect.Inflate(2, 0);
                            ControlTool.DrawStringAlignedDistributeWithoutKeyword(graph, cellString, drawFont, drawBrush, drawRect, drawFormat);
                        }
                        else if (cellStyle.AlignmentEx == StringAlignmentEx.DistributeCustom)
                        {
                            drawRect.Inflate(2, 0);
                            ControlTool.DrawStringAlignedDistributeCustom(graph, cellString, drawFont, drawBrush, drawRect, drawFormat);
                        }
                        else
                        {
                            // The default path draws through GDI with TextRenderer, converting the
                            // StringFormat alignment to TextFormatFlags.
                            TextFormatFlags flags = ConvertToTextFormatFlags(drawFormat, cell);
                            // The flags never include WordBreak, so when NoWrap was cleared the
                            // line breaks are inserted here by measuring against drawRect.
                            if ((drawFormat.FormatFlags & StringFormatFlags.NoWrap) == 0)
                            {
                                cellString = InsertNewLineCharWordWrap(graph, cellString, drawFont, drawRect);
                            }
                            TextRenderer.DrawText(graph, cellString, drawFont, drawRect, drawBrush.Color, flags);
                        }
                        // Only the scaled font created above is disposed; this.Font belongs to the
                        // control.
                        if (!fontError) drawFont.Dispose();
                    }
                }

                //日付入力チェック
                if (cell.Type == CellType.Date && cell.DateAllowEmpty && cell.EditMode)
                {
                    // Date cells that allow empty values show a checkbox in edit mode. It is
                    // checked only when the value is an IntDate, or an int converted to one, that
                    // differs from IntDate.Empty.
                    bool dateChecked;
                    if (cellValue == null)
                    {
                        dateChecked = false;
                    }
                    else if (!(cellValue is IntDate) && !(cellValue is int))
                    {
                        dateChecked = false;
                    }
                    else
                    {
                        IntDate cellDate = IntDate.Empty;
                        if (cellValue is IntDate)
                            cellDate = (IntDate)cellValue;
                        else
                            cellDate = (IntDate)(int)cellValue;
                        dateChecked = (cellDate != IntDate.Empty);
                    }
                    // With EmptyDateCheckVisible off, the box is drawn only for dates that are
                    // set.
                    if (this.EmptyDateCheckVisible || dateChecked)
                    { 
                        // The checkbox sits in cellRect inset by 2 pixels; GetTextCellRect has
                        // already moved the date text right to leave room for it.
                        Rectangle checkboxRect = cellRect;
                        checkboxRect.Inflate(-2, 0);
                        DrawCheckBox(graph, dateChecked, this.Font, checkboxRect, drawFormat, finalEnabled, cellLocked);
                    }
                }

                //ドロップダウンボタン描写
                if (cell.HasDropDownButton)
                {
                    // For an enabled Date cell the button's state follows read-only instead: the
                    // row's read-only setting, when present, overrides cell.ReadOnly.
                    bool cellEnabled = finalEnabled;
                    if (((cell.Type == CellType.Date) && (cellEnabled)))
                    {
                        cellEnabled = !cell.ReadOnly;
                        if (rowReadOnly.HasValue)
                            cellEnabled = !rowReadOnly.Value;
                    }

                    // DrawDropDownButton draws nothing when DropDownButtonVisible is off.
                    DrawDropDownButton(graph, cellRect, cellEnabled);
                }

                //セルキャンセル表示
                if (cellCanceled && !string.IsNullOrEmpty(cellString))
                    DrawCancelLine(graph, this.Font, cellRect, drawFormat, cell.HasDropDownButton);//キャンセル線描写
            }
            else
            {
                // The glyph branch covers Boolean, ItemSelect in radio-button mode, Image and
                // Button cells.
                if (cell.Type == CellType.Boolean)//CheckBox
                {
                    // チェックボックス描写
                    DrawCheckBox(graph, cellValue, this.Font, cellRect, drawFormat, finalEnabled, cellLocked);
                }
                else if (cell.Type == CellType.ItemSelect)//複数項目選択
                {
                    // 複数ラジオボタン描写
                    DrawMultiRadioButton(graph, cell, cellValue, this.Font, cellRect, finalEnabled, cellLocked);
                }
                else if (cell.Type == CellType.Image)//画像セル
                {
                    DrawImage(graph, cellValue, cellRect, finalEnabled, cellLocked);
                }
                else if (cell.Type == CellType.Button)//ボタンセル
                {
                    // With ButtonColorEnabled the caption takes the row's text color, or
                    // ControlDark when the cell is disabled; otherwise the renderer's own colors
                    // are used.
                    if (!cell.ButtonColorEnabled)
                    {
                        DrawButton(graph, cellString, cellRect, finalEnabled, cellLocked, cell.EditMode);
                    }
                    else
                    {
                        Color foreColor = finalEnabled ? forColor : SystemColors.ControlDark;
                        DrawButton(graph, cellString, cellRect, finalEnabled, cellLocked, cell.EditMode, foreColor);
                    }
                }
            }
        }

        /// <summary>
        /// 文字の描写領域を取得する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cell"></param>
        /// <param name="cellRect"></param>
        /// <param name="cellStyle"></param>
        /// <returns></returns>
        private Rectangle GetTextCellRect(Graphics graph, TormetoCell cell, Rectangle cellRect, TormetoCellStyle cellStyle)
        {
            // Starts from the rectangle the caller already narrowed and adjusts it per cell type.
            Rectangle drawRect = cellRect;

            // セルレイアウトの調整
            if (cell.Type == CellType.Label || cell.Type == CellType.Text
                || cell.Type == CellType.Number
                || cell.Type == CellType.Money)
            {
                // Offset(-1, 0) then Inflate(-2, 0) gives x+1 and width-4, e.g. x 10, width 100
                // becomes x 11, width 96.
                drawRect.Offset(-1, 0);
                drawRect.Inflate(-2, 0);
            }
            else if (cell.Type == CellType.Term)
            {
                // For Term cells this gives x+2 and width-6.
                drawRect.Offset(-1, 0);
                drawRect.Inflate(-3, 0);
            }
            else if (cell.Type == CellType.Time)
            {
                drawRect.Offset(-1, 0);
                drawRect.Inflate(-2, 0);
            }
            else if (cell.Type == CellType.Date)
            {
                // For Date cells this gives x+2 and width-4.
                drawRect.Inflate(-2, 0);
            }

            if (cell.HasDropDownButton)
            {
                if (DropDownButtonVisible)
                {
                    // When the button is visible, the type adjustments above are discarded: the
                    // rectangle is rebuilt from cellRect's left edge with the button width removed
                    // from the right.
                    drawRect = new Rectangle(
                        //Grid座標では「Location.X」だが、描画に入りボタン描画座標は「Left」なので
                        cellRect.Location, new Size(
                            cellRect.Width - ControlSizeUnit.DropDownButtonWidth,
                            //Grid座標では「Size.Height」だが、描画に入りボタン描画座標は「Bottom」なので
                            cellRect.Height));
                    if (cell.Type == CellType.Date)
                    {
                        // For Date cells this moves the left edge in by 2 pixels and the right
                        // edge in by 0.
                        drawRect.Offset(1, 0);
                        drawRect.Inflate(-1, 0);
                    }
                }
                // These adjustments apply to cells that have a button even when
                // DropDownButtonVisible is off.
                if (cell.Type == CellType.ItemSelect && cell.ItemSelectMode != ItemSelectMode.MultiRadioButton)
                {
                    // Inflate(-2, 0) then Offset(-1, 0) gives x+1 and width-4.
                    drawRect.Inflate(-2, 0);
                    drawRect.Offset(-1, 0);
                }
                else if (cell.Type == CellType.ItemSelectOrInput)
                {
                    drawRect.Offset(1, 0);
                }
            }
            if (cell.Type == CellType.Date || cell.Type == CellType.Term)
            {
                if (cell.DateAllowEmpty)
                {
                    // Space for the empty-date checkbox scales with DPI. At a factor of 1.0,
                    // sizeInit is 20 and cbWidth is 10, so the left edge moves right by 20 and the
                    // right edge stays. At 1.5, sizeInit is 29 and cbWidth is 14, so the left edge
                    // moves 29 and the right edge moves 1.
                    float dpiRate = Tool.GetDpiScalingFactor();
                    int sizeInit = (int)(18 * dpiRate) + 2;

                    int cbWidth = sizeInit / 2;
                    drawRect.Inflate(-1 * cbWidth, 0);
                    drawRect.Offset(sizeInit - cbWidth, 0);
                }
            }

            if (cellStyle.AlignmentEx == StringAlignmentEx.Default) // 文字描画
            {
                if (cell.TextWrap)
                {
                    // For wrapped text with default alignment, the top moves down 2 pixels and the
                    // bottom stays.
                    drawRect.Inflate(0, -1);
                    drawRect.Offset(0, 1);
                }
            }
            return drawRect;
        }

        /// <summary>
        /// StringFormatからTextFormatFlagsへ表示形式を変換する
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private TextFormatFlags ConvertToTextFormatFlags(System.Drawing.StringFormat format, TormetoCell cell)
        {
            // NoPrefix keeps '&' literal, PreserveGraphicsClipping respects the clip the grid has
            // set, and NoPadding keeps text aligned with the adjusted rectangle. WordBreak is
            // never added, so multi-line text relies on inserted line breaks.
            TextFormatFlags flags = TextFormatFlags.NoPrefix
                                    | TextFormatFlags.TextBoxControl
                                    | TextFormatFlags.PreserveGraphicsClipping
                                    | TextFormatFlags.NoPadding;

            switch (format.Alignment)
            {
                case StringAlignment.Center:
                    flags |= TextFormatFlags.HorizontalCenter; break;
                case StringAlignment.Far:
                    flags |= TextFormatFlags.Right; break;
                case StringAlignment.Near:
                    // Default is zero, so Near adds nothing and leaves the text left- or
                    // top-aligned.
                    flags |= TextFormatFlags.Default; break; //AlignLeft;  
            }

            switch (format.LineAlignment)
            {
                case StringAlignment.Center:
                    flags |= TextFormatFlags.VerticalCenter; break;
                case StringAlignment.Far:
                    flags |= TextFormatFlags.Bottom; break;
                case StringAlignment.Near:
                    flags |= TextFormatFlags.Default; break; //AlignTop;  
            }

            // Multi-combo-box cells draw with GDI's standard padding instead of none.
            if (cell.Type == CellType.ItemSelect && cell.ItemSelectMode == ItemSelectMode.MultiComboBox)
            {
                // パディングを付けて描画する
                flags &= ~TextFormatFlags.NoPadding;
            }

            return flags;
        }

        /// <summary>
        /// セルの値が文字列に変換できるかを取得する
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        protected bool IsTextDraw(TormetoCell cell)
        {
            // チェックボックス・画像
            if (cell.Type == CellType.Boolean || cell.Type == CellType.Image)
                return false;

            // 複数ラジオボタン
            if (cell.Type == CellType.ItemSelect && cell.ItemSelectMode == ItemSelectMode.MultiRadioButton)
                return false;

            // コマンドボタン
            if (cell.Type == CellType.Button)
                return false;

            // Every other type, including Date, Time, Number and ItemSelect outside radio mode, is
            // drawn as text.
            return true;
        }

        /// <summary>
        /// 指定したライン長で指定した文字列に改行コードを挿入して返す。
        /// </summary>
        /// <param name="text">加工処理を行う文字列</param>
        /// <param name="lineByteLength">ラインはすべて半角の幅 (例：ラインが全角、英字、ASCII の順で構成される場合はそれぞれ 2、 1、 1 バイト幅が使用されると考える )</param>
        /// <returns>改行された文字列。</returns>
        protected static string InsertNewLineChar(string text, int lineByteLength)
        {
            StringBuilder sb = new StringBuilder();
            int currentLength = 0;
            int appendLength = 0;
            // Enumerating text elements keeps surrogate pairs and combining sequences together on
            // one line.
            TextElementEnumerator enm = StringInfo.GetTextElementEnumerator(text);
            while (enm.MoveNext())
            {
                appendLength = enm.GetTextElement().GetStringLength();
                // A break goes in before any element that would push the line past the limit. With
                // a limit of 5 and element lengths 2, 2, 2, the third gives 6, so it starts a new
                // line. The break is added even on an empty line, so an element longer than the
                // limit is preceded by a line break.
                if ((lineByteLength < (currentLength + appendLength)))
                {
                    // AppendLine inserts Environment.NewLine, which ToPasswordValue later keeps as
                    // is.
                    sb.AppendLine();
                    currentLength = 0;
                }
                sb.Append(enm.Current);
                currentLength += appendLength;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Wraps text to the pixel width of rect. It grows the current line one text element at a
        /// time, measures it each time, and breaks before the element that made it too wide; breaks
        /// can fall between any two elements, not only at spaces.
        /// </summary>
        private static string InsertNewLineCharWordWrap(Graphics graph, string drawText, Font font, Rectangle rect)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder lineText = new StringBuilder();

            TextElementEnumerator enm = StringInfo.GetTextElementEnumerator(drawText);
            while (enm.MoveNext())
            {
                lineText.Append(enm.Current);
                // The measuring flags match the drawing flags apart from alignment, so measured
                // widths agree with what TextRenderer draws.
                int size = TextRenderer.MeasureText(graph, lineText.ToString(), font,
                    rect.Size, TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding).Width;

                if (rect.Width < size)
                {
                    // The element that overflowed starts the new line, so the next measurement
                    // includes it.
                    sb.AppendLine();
                    lineText = new StringBuilder();
                    lineText.Append(enm.Current);
                }
                sb.Append(enm.Current);
            }

            return sb.ToString();
        }
        #endregion
        // ============================================================

        // ============================================================
        #region セルの自描画関数

        /// <summary>
        /// キャンセル線を描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="font"></param>
        /// <param name="cellRect"></param>
        /// <param name="sf"></param>
        /// <param name="dropDownButton"></param>
        protected void DrawCancelLine(Graphics graph, Font font, Rectangle cellRect, StringFormat sf, bool dropDownButton)
        {
            Point p1 = new Point();
            Point p2 = new Point();

            // A cell with a dropdown button keeps the strike lines clear of the button plus 2
            // pixels.
            int bw = dropDownButton ? ControlSizeUnit.DropDownButtonWidth + 2 : 0;
            //セル描写位置から、キャンセル線描写線位置を計算する
            int ypos = (cellRect.Top + cellRect.Bottom) / 2;
            // The lines are centered on the cell unless the text is top- or bottom-aligned. Then
            // the height of "W" finds the text's middle, e.g. a height of 14 puts it at Top+7 or
            // at Bottom-8.
            if (sf.LineAlignment != StringAlignment.Center)
            {
                SizeF textSize = graph.MeasureString("W", font);
                float fTextHeight = textSize.Height;
                switch (sf.LineAlignment)
                {
                    case StringAlignment.Near:
                        ypos = cellRect.Top + (int)(fTextHeight / 2); break;
                    case StringAlignment.Far:
                        ypos = cellRect.Bottom - (int)(fTextHeight / 2) - 1; break;
                }
            }
            p1.X = cellRect.Left + 1;
            // The lines span the whole usable width of the cell, from Left+1 to Right-4 minus the
            // button width, regardless of the text's length.
            p2.X = cellRect.Right - 4 - bw;
            // Two red lines are drawn 4 pixels apart, 2 above and 2 below the computed middle.
            p1.Y = p2.Y = ypos - 2;
            graph.DrawLine(Pens.Red, p1, p2);
            p1.X = cellRect.Left + 1;
            p2.X = cellRect.Right - 4 - bw;
            p1.Y = p2.Y = ypos + 2;
            graph.DrawLine(Pens.Red, p1, p2);
        }

        /// <summary>
        /// ロックセル値を文字列化する
        /// </summary>
        /// <param name="cellValue"></param>
        /// <param name="cellStyle"></param>
        /// <returns></returns>
        protected string ToLockValue(Graphics graph, object cellValue, TormetoCellStyle cellStyle, Font font, Rectangle cellRect, bool dropDownButton)
        {
            // A null value is masked only when LockedForNull is set; otherwise the locked cell
            // shows nothing.
            if (cellValue == null && !LockedForNull)
                return string.Empty;

            // ロック文字の描写文字がある場合は、優先して利用する
            var roValue = cellStyle.LockText;
            // A LockText of two or more characters is shown as it is; a single character is
            // repeated to fill the width.
            if (!string.IsNullOrEmpty(roValue) && 1 < roValue.Length)
                return roValue;

            // 1文字ずつ描写領域をはみ出すまでプラスしていき、
            // 描写文字を作る
            int bw = dropDownButton ? ControlSizeUnit.DropDownButtonWidth + 2 : 0;
            //幅を変わりにはみ出すかをチェックにする
            int width = cellRect.Width - bw;
            // With no LockText, '*' is repeated.
            if (string.IsNullOrEmpty(roValue))
                roValue = "*";
            // The builder starts with one copy and the loop adds copies until the measured width
            // reaches the usable width, then one copy is removed. Example: 30 pixels and 6 pixels
            // per '*' measures 12, 18, 24 and 30, stops, and returns four stars at 24 pixels. At
            // least one copy always remains.
            StringBuilder builder = new StringBuilder(roValue);
            Size textSize;
            do
            {
                builder.Append(roValue);
                textSize = TextRenderer.MeasureText(graph, builder.ToString(), font, cellRect.Size,
                    TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding);
            } while (textSize.Width < width);
            // 1文字多いからひとつだけ減らす
            builder.Remove(builder.Length - roValue.Length, roValue.Length);
            return builder.ToString();
        }

        /// <summary>
        /// Replaces each UTF-16 char with the cell's password character, so a surrogate pair
        /// becomes two masking characters.
        /// </summary>
        private string ToPasswordValue(string drawString, TormetoCell cell)
        {
            // 改行は残す
            StringBuilder builder = new StringBuilder();
            foreach (var ch in drawString)
            {
                // Carriage returns and line feeds stay, so wrapped text keeps its line layout.
                if (ch == '\r' || ch == '\n')
                    builder.Append(ch);
                else
                    builder.Append(cell.PasswordChar);
            }
            return builder.ToString();
        }

        /// <summary>
        /// ドロップダウンボタンを描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cellRect"></param>
        /// <param name="cellEnabled"></param>
        protected void DrawDropDownButton(Graphics graph, Rectangle cellRect, bool cellEnabled)
        {
            if (!DropDownButtonVisible)
                return;
            // The button is right-aligned inside cellRect, 1 pixel in from the right, top and
            // bottom.
            Rectangle drawRect = new Rectangle(
                    cellRect.Right - (ControlSizeUnit.DropDownButtonWidth + 1),//21128 1pixの修正
                    cellRect.Y + 1,
                    ControlSizeUnit.DropDownButtonWidth,
                    cellRect.Height - 2);

            // Uses the visual-style combo button when supported; otherwise the classic button is
            // drawn 1 pixel narrower and 1 pixel shorter at the top and bottom.
            if (ComboBoxRenderer.IsSupported)
            {

                // The button is shown disabled when either the whole control or this cell is
                // disabled.
                ComboBoxRenderer.DrawDropDownButton(graph, drawRect,
                    (Enabled && cellEnabled) ? ComboBoxState.Normal : ComboBoxState.Disabled);
            }
            else
            {
                drawRect.Width -= 1;
                drawRect.Y += 1;
                drawRect.Height -= 2;
                ControlPaint.DrawComboButton(graph, drawRect, ((Enabled && cellEnabled) ? ButtonState.Normal : ButtonState.Inactive));
            }
        }

        /// <summary>
        /// チェックボックスを描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cellValue"></param>
        /// <param name="font"></param>
        /// <param name="cellRect"></param>
        /// <param name="drawFormat"></param>
        protected void DrawCheckBox(
            Graphics graph, object cellValue, Font font,
            Rectangle cellRect, StringFormat drawFormat, bool cellEnabled, bool locked)
        {
            CheckBoxState chkBoxState = CheckBoxState.UncheckedNormal;
            bool isChecked = false;
            Size cbSize;
            Point cbPoint;

            // 真偽値に変換する
            if (cellValue != null)
            {
                // A bool is used directly; other values go through bool.TryParse on their text, so
                // "True" checks the box while an int 1 leaves it unchecked.
                if (cellValue is bool)
                {
                    isChecked = (bool)cellValue;
                }
                else
                {
                    bool isTrueFlag;
                    if (bool.TryParse(cellValue.ToString(), out isTrueFlag))
                        isChecked = isTrueFlag;
                }
            }

            #region 状態に応じて描写する図形を切り替える
            if (isChecked)
                chkBoxState = CheckBoxState.CheckedNormal;
            // A lock overrides the checked state and shows the mixed glyph.
            if (locked)
                chkBoxState = CheckBoxState.MixedNormal;

            // Each normal state maps to its disabled counterpart when the control or the cell is
            // disabled.
            if (!Enabled || !cellEnabled)
            {
                switch (chkBoxState)
                {
                    case CheckBoxState.UncheckedNormal:
                        chkBoxState = CheckBoxState.UncheckedDisabled;
                        break;
                    case CheckBoxState.CheckedNormal:
                        chkBoxState = CheckBoxState.CheckedDisabled;
                        break;
                    case CheckBoxState.MixedNormal:
                        chkBoxState = CheckBoxState.MixedDisabled;
                        break;
                }
            }
            #endregion

            #region セルの中心位置を算出する
            // The glyph is positioned by the cell's alignment. Centered, a 13-pixel glyph in a
            // 100-pixel cell starts 43 pixels in; Near is 2 pixels in from the left or top, and
            // Far ends 3 pixels in from the right or bottom.
            cbSize = CheckBoxRenderer.GetGlyphSize(graph, chkBoxState);
            cbPoint = cellRect.Location;

            if (drawFormat.Alignment == StringAlignment.Center)
            {
                cbPoint.X = cellRect.Left + (cellRect.Width - cbSize.Width) / 2;
            }
            else if (drawFormat.Alignment == StringAlignment.Near)
            {
                cbPoint.X += 2;
            }
            else if (drawFormat.Alignment == StringAlignment.Far)
            {
                cbPoint.X = cellRect.Right - (cbSize.Width + 3);
            }

            if (drawFormat.LineAlignment == StringAlignment.Center)
            {
                cbPoint.Y = cellRect.Top + (cellRect.Height - cbSize.Height) / 2;
            }
            else if (drawFormat.LineAlignment == StringAlignment.Near)
            {
                cbPoint.Y += 2;
            }
            else if (drawFormat.LineAlignment == StringAlignment.Far)
            {
                cbPoint.Y = cellRect.Bottom - (cbSize.Height + 3);
            }
            #endregion

            // チェックボックスの描写
            CheckBoxRenderer.DrawCheckBox(graph, cbPoint, chkBoxState);
            return;
        }

        /// <summary>
        /// ラジオボタンを描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cellValue"></param>
        /// <param name="font"></param>
        /// <param name="cellRect"></param>
        protected void DrawMultiRadioButton(Graphics graph, TormetoCell cell, object cellValue, Font font, Rectangle cellRect, bool cellEnabled, bool locked)
        {
            // 選択番号を算出する
            int selectIndex = -1;
            // currentIndex counts only items with non-empty captions, so the int value selects by
            // position among the visible items.
            int currentIndex = 0;

            if (cellValue != null)
            {
                // Only int values select an item; a locked cell keeps selectIndex at -1, so no
                // button shows as selected.
                if (cellValue is int)
                {
                    // グレーアウトセルの時は、表示しない
                    if (!locked)
                        selectIndex = (int)cellValue;
                }
            }

            //ドローポイント調整
            Size cbSize = RadioButtonRenderer.GetGlyphSize(graph, RadioButtonState.CheckedNormal);
            Point drawPoint = new Point();
            Rectangle drawRect = new Rectangle();
            // The first glyph starts 5 pixels in from the left and is centered vertically.
            drawPoint.X = cellRect.Left + 5;
            drawPoint.Y = cellRect.Top + (cellRect.Height - cbSize.Height) / 2;

            drawRect.Y = cellRect.Y;
            drawRect.Height = cellRect.Height;

            RadioButtonState drawState = RadioButtonState.CheckedNormal;
            foreach (var item in cell.SelectItems)
            {
                string caption = item.ToString();
                if (caption.Length != 0)
                {
                    // Each caption starts 3 pixels right of its glyph. Its width comes from the
                    // caption's string width through SizeUnit plus 7.
                    drawRect.X = drawPoint.X + cbSize.Width + 3;
                    drawRect.Width = SizeUnit.GetControlWidth(caption.GetStringWidth()) + 7;

                    if (Enabled && cellEnabled)
                        drawState = (currentIndex == selectIndex) ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal;
                    else
                        drawState = (currentIndex == selectIndex) ? RadioButtonState.CheckedDisabled : RadioButtonState.UncheckedDisabled;
                    RadioButtonRenderer.DrawRadioButton(graph, drawPoint, drawRect, caption, font, TextFormatFlags.VerticalCenter, false, drawState);

                    // The next glyph starts 10 pixels after the previous caption; the items are
                    // not limited to the cell's width.
                    drawPoint.X = drawRect.Right + 10;
                    currentIndex++;
                }
            }
            return;
        }

        /// <summary>
        /// 画像を描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cellValue"></param>
        /// <param name="cellRect"></param>
        protected void DrawImage(Graphics graph, object cellValue, Rectangle cellRect, bool cellEnabled, bool locked)
        {
            // Nothing is drawn without an image list, without a value, or for a locked cell.
            if (((CellIamgeList == null) || (cellValue == null)) | locked)
                return;

            // Only int or short values are treated as image indexes; any other type draws nothing.
            if (!(cellValue is int) && !(cellValue is short))
                return;

            int imageIndex = Convert.ToInt32(cellValue);
            // An index outside the list draws nothing.
            if ((0 <= imageIndex) && (imageIndex < CellIamgeList.Images.Count))
            {
                Size imgSize = CellIamgeList.Images[imageIndex].Size;
                // The image is drawn at its own size and centered, e.g. a 16-pixel image in a
                // 40-pixel cell starts 12 pixels in. Larger images overflow the cell evenly on
                // both sides.
                graph.DrawImageUnscaled(CellIamgeList.Images[imageIndex],
                                        cellRect.X + ((cellRect.Width - imgSize.Width) / 2),
                                        cellRect.Y + ((cellRect.Height - imgSize.Height) / 2));
            }
        }

        /// <summary>
        /// ビューワーボタンを描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cellValue"></param>
        /// <param name="cellRect"></param>
        /// <param name="locked"></param>
        protected void DrawButton(Graphics graph, string cellValue, Rectangle cellRect, bool cellEnabled, bool locked, bool hotable)
        {
            // Color.Empty tells the full overload to leave the caption color to ButtonRenderer.
            DrawButton(graph, cellValue, cellRect, cellEnabled, locked, hotable, Color.Empty);
        }
        /// <summary>
        /// ビューワーボタンを描写する
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="cellValue"></param>
        /// <param name="cellRect"></param>
        /// <param name="cellEnabled"></param>
        /// <param name="locked"></param>
        /// <param name="hotable"></param>
        /// <param name="foreColor"></param>
        protected void DrawButton(Graphics graph, string cellValue, Rectangle cellRect, bool cellEnabled, bool locked, bool hotable, Color foreColor)
        {
            PushButtonState state = PushButtonState.Normal;
            // Disabled takes precedence; otherwise a hotable button shows Hot while the mouse,
            // compared in screen coordinates, is over the cell.
            if ((!cellEnabled) || !this.Enabled)
                state = PushButtonState.Disabled;
            else if (hotable)
            {
                if ((this.RectangleToScreen(cellRect)).Contains(Control.MousePosition))
                    state = PushButtonState.Hot;
            }
            // The cached button font must match the control's current font before the caption is
            // drawn.
            SetButtonFont();

            if (foreColor == Color.Empty)
            {
                ButtonRenderer.DrawButton(graph, cellRect, cellValue, m_ButtonFont, false, state);
            }
            else
            {
                // セルにあわせて文字を描写する
                // ButtonRendererは文字色を指定できないため、Borderの描写部分のみ呼び出す。
                ButtonRenderer.DrawButton(graph, cellRect, false, state);

                // ボーダーの描写に合わせて、Textの描写領域を調整する
                Rectangle textRect;
                // When visual styles are in effect, the caption area comes from the style's
                // content rectangle for the current state; otherwise it is the cell inset by 3
                // pixels.
                if (!ButtonRenderer.RenderMatchingApplicationState
                    || Application.RenderWithVisualStyles)
                {
                    var vse = VisualStyleElement.Button.PushButton.Normal;
                    VisualStyleRenderer vsr = new VisualStyleRenderer(vse.ClassName, vse.Part, (int)state);
                    textRect = vsr.GetBackgroundContentRectangle(graph, cellRect);
                }
                else
                {
                    textRect = Rectangle.Inflate(cellRect, -3, -3);
                }

                // 文字のみを描写します
                TextRenderer.DrawText(graph, cellValue, m_ButtonFont, textRect, foreColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }

            // The flag is set by the first button drawn and is never cleared in these methods.
            if (!m_HasButtonCell)
            {
                m_HasButtonCell = true;
            }
        }

        /// <summary>
        /// Rebuilds m_ButtonFont when it is missing or its size, style, unit, character set or
        /// vertical setting differs from the control font. The family name is fixed and is not
        /// compared, and the old font is disposed before it is replaced.
        /// </summary>
        private void SetButtonFont()
        {
            if (m_ButtonFont == null
                || m_ButtonFont.Size != this.Font.Size
                || m_ButtonFont.Style != this.Font.Style
                || m_ButtonFont.Unit != this.Font.Unit
                || m_ButtonFont.GdiCharSet != this.Font.GdiCharSet
                || m_ButtonFont.GdiVerticalFont != this.Font.GdiVerticalFont)
            {
                if (m_ButtonFont != null) m_ButtonFont.Dispose();
                m_ButtonFont = new Font("MS UI Gothic", this.Font.Size, this.Font.Style, this.Font.Unit,
                    this.Font.GdiCharSet, this.Font.GdiVerticalFont);
            }
        }

        #endregion
        // ============================================================

    }

}
