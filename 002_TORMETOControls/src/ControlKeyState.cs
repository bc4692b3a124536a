/*
 * Holds one key press on a TormetoView and works out how far, and in which direction, the view's
 * focus or scroll should move for it. ScrollForKey must run first: it turns the key code into a
 * signed ChangeValue, an Increase flag and, for vertical keys, a ChangeType. It uses the view's
 * visible row count for page keys and its scrollable data row count for Home and End. A caller
 * then passes the current frame position to CorrectChangeTopValue, CorrectChangeRightValue or
 * CorrectChangeValue. These walk from the raw target to a row or column that can take focus and
 * rewrite ChangeValue as the distance to it, while ChangeValueOriginal keeps the uncorrected step.
 */
using System;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// キーボード入力条件の状態を保持する構造体
    /// </summary>
    internal class ControlKeyState
    {
        /// <summary>
        /// Supplies row counts, columns, row definitions and the focus checks for the page,
        /// Home/End and all correction paths, so it must be non-null before those run; the plain
        /// arrow branches of ScrollForKey do not touch it.
        /// </summary>
        private TormetoView m_View = null;

        public ControlKeyState(TormetoView view,Keys keyCode, Keys modifiers)
        {
            this.m_View = view;
            this.m_KeyCode = keyCode;
            this.m_Modifiers = modifiers;
        }

        /// <summary>
        /// Signed step in rows or columns: negative moves up or left, positive moves down or right.
        /// It stays 0 until ScrollForKey handles an arrow, page, Home or End key, and the Correct
        /// methods replace it with the corrected distance.
        /// </summary>
        public int ChangeValue = 0;
        /// <summary>
        /// These two start at -1 and are not assigned anywhere in this class.
        /// </summary>
        public int VScrollValue = -1;
        public int HScrollValue = -1;
        public Boolean Increase = true;
        public ScrollChangeType ChangeType;
        public Boolean NeedJumpScroll = false;
        public Boolean OutOfViewRows = false;

        /// <summary>
        /// ViewKeyPressで得たKeyCode
        /// </summary>
        private Keys m_KeyCode = Keys.Return;
        /// <summary>
        /// ViewKeyPressで得たModifiers
        /// </summary>
        private Keys m_Modifiers = Keys.Return;
        /// <summary>
        /// 補正前のスクロールデータ
        /// </summary>
        private Int32 m_ChangeValueOriginal;

        public Keys KeyCode
        {
            get { return m_KeyCode; }
        }
        public Keys Modifiers
        {
            get { return m_Modifiers; }
        }
        /// <summary>
        /// Set together with ChangeValue in every ScrollForKey branch, so it keeps the raw step
        /// after a Correct method has rewritten ChangeValue. It stays 0 for a key that ScrollForKey
        /// ignores.
        /// </summary>
        public Int32 ChangeValueOriginal
        {
            get { return m_ChangeValueOriginal; }
            private set { m_ChangeValueOriginal = value; }
        }
        /// <summary>
        /// True for Up, Down, PageUp, PageDown, Home and End; modifiers make no difference because
        /// only KeyCode is compared.
        /// </summary>
        public Boolean IsUpDownKey
        {
            get
            {
                if (IsUpKey || IsDownKey)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// 現在入力されているキーが上スクロールの装飾キーならtrueを返す
        /// </summary>
        public Boolean IsUpKey
        {
            get
            {
                // Home and PageUp count as upward keys along with Up, so the Correct methods
                // search towards row 0 for all three.
                switch (KeyCode)
                {
                    case Keys.Home:
                    case Keys.PageUp:
                    case Keys.Up:
                        return true;
                    default:
                        break;
                }
                return false;
            }
        }
        /// <summary>
        /// 現在入力されているキーが下スクロールの装飾キーならtrueを返す
        /// </summary>
        public Boolean IsDownKey
        {
            get
            {
                // End and PageDown join Down as downward keys, so the row searches for all three
                // walk towards the last scrollable row.
                switch (KeyCode)
                {
                    case Keys.End:
                    case Keys.PageDown:
                    case Keys.Down:
                        return true;
                    default:
                        break;
                }
                return false;
            }
        }
        /// <summary>
        /// 現在入力されているキーが左右スクロールの装飾キーならtrueを返す
        /// </summary>
        public Boolean IsLeftRightKey
        {
            get
            {
                if (IsLeftKey || IsRightKey) 
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// 現在入力されているキーが左スクロールの装飾キーならtrueを返す
        /// </summary>
        public Boolean IsLeftKey
        {
            get
            {
                switch (KeyCode)
                {
                    case Keys.Left:
                        return true;
                    default:
                        break;
                }
                return false;
            }
        }
        /// <summary>
        /// 現在入力されているキーが右スクロールの装飾キーならtrueを返す
        /// </summary>
        public Boolean IsRightKey
        {
            get
            {
                switch (KeyCode)
                {
                    case Keys.Right:
                        return true;
                    default:
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// 現在のViewマスタによってKeys状態から
        /// ChangeValue,ChaneType,Increaseを決定する
        /// </summary>
        public void ScrollForKey()
        {
            // Vertical keys are checked first and each branch returns, so a key is never handled
            // as both kinds. Any other key leaves ChangeValue, Increase and ChangeType unchanged.
            if (IsUpDownKey == true)
            {
                ScrollForUpDownKey();
                return;
            }
            if (IsLeftRightKey == true)
            {
                ScrollForLeftRightKey();
                return;
            }
        }

        /// <summary>
        /// 現在のViewマスタによってKeys状態がUpDownならばChangeValue,ChangeType,Increaseを決定する
        /// </summary>
        private void ScrollForUpDownKey()
        {
            // Arrow keys step one row with Small. PageUp and PageDown step by the visible row
            // count with Large. Home and End step by the whole scrollable row count with Max,
            // which from any current row reaches past the end, so the correction pulls it back to
            // the outermost focusable row.
            if (KeyCode == Keys.Up)
            {
                ChangeValue = -1;
                ChangeValueOriginal = ChangeValue;
                Increase = false;
                ChangeType = ScrollChangeType.Small;
            }
            else if (KeyCode == Keys.Down)
            {
                ChangeValue = 1;
                ChangeValueOriginal = ChangeValue;
                Increase = true;
                ChangeType = ScrollChangeType.Small;
            }
            else if (KeyCode == Keys.PageUp)
            {
                // Example: with ViewRowCount 12, PageUp gives ChangeValue -12 and PageDown gives
                // 12.
                ChangeValue = -(m_View.ViewRowCount);
                ChangeValueOriginal = ChangeValue;
                Increase = false;
                ChangeType = ScrollChangeType.Large;
            }
            else if (KeyCode == Keys.PageDown)
            {
                ChangeValue = m_View.ViewRowCount;
                ChangeValueOriginal = ChangeValue;
                Increase = true;
                ChangeType = ScrollChangeType.Large;
            }
            else if (KeyCode == Keys.Home)
            {
                ChangeValue = -(m_View.VScrollableDataRowCount);
                ChangeValueOriginal = ChangeValue;
                Increase = false;
                ChangeType = ScrollChangeType.Max;
            }
            else if (KeyCode == Keys.End)
            {
                ChangeValue = m_View.VScrollableDataRowCount;
                ChangeValueOriginal = ChangeValue;
                Increase = true;
                ChangeType = ScrollChangeType.Max;
            }
        }

        /// <summary>
        /// 現在のViewマスタによってKeys状態がLeftRightならばChangeValue,ChangeType,Increaseを決定する
        /// </summary>
        private void ScrollForLeftRightKey()
        {
            // Horizontal steps are one column either way, and ChangeType is left as it was.
            if (KeyCode == Keys.Left)
            {
                ChangeValue = -1;
                ChangeValueOriginal = ChangeValue;
                Increase = false; 
            }
            else if (KeyCode == Keys.Right)
            {
                ChangeValue = 1;
                ChangeValueOriginal = ChangeValue;
                Increase = true;
            }
        }

        /// <summary>
        /// ChangeValueが方向指示キーの場合は移動先の行が方向指定に従って入力して移動先を決められる
        /// 行であることを保障する
        /// </summary>
        /// <param name="frameRow"></param>
        /// <param name="frameColumn"></param>
        public void CorrectChangeTopValue(int frameRow, int frameColumn)
        {
            // A negative row or column leaves ChangeValue as ScrollForKey set it.
            if (frameRow < 0 || frameColumn < 0) return;

            // 移動先指定値 = 現在行 + 変更値
            int newFrameRow = frameRow + ChangeValue;
            if (IsDownKey)
            {
                SetNewFrameBottomRow(ref newFrameRow, frameRow, frameColumn);
            }
            else if (IsUpKey)
            {
                SetNewFrameTopRow(ref newFrameRow, frameRow, frameColumn);
            }

            // Converting back to a distance lets callers apply the corrected move the same way as
            // a raw one. For a key that is neither up nor down, the target is the raw one, so
            // ChangeValue comes out unchanged.
            ChangeValue = newFrameRow - frameRow;
        }

        /// <summary>
        /// SetNewFrameBottomRow メソッドは、新規フレーム下を設定する
        /// </summary>
        /// <param name="newFrameRow">新規行インデックス</param>
        /// <param name="frameRow">行インデックス</param>
        /// <param name="frameCol">列インデックス</param>
        private void SetNewFrameBottomRow(ref int newFrameRow, int frameRow, int frameCol)
        {
            // Walks forward from the raw target to the first row CanFocusInputRow accepts for this
            // column. When no row qualifies, newFrameRow ends at or past VScrollableDataRowCount.
            while (newFrameRow < m_View.VScrollableDataRowCount)
            {
                if (m_View.CanFocusInputRow( newFrameRow, frameCol) == true)
                {
                    break;
                }
                newFrameRow++;
            }

            // Example: PageDown with ViewRowCount 5 from row 3 of 10 targets row 8. If rows 8 and
            // 9 cannot take focus, the walk ends at 10. Because the step is not 1, the loop below
            // searches back from row 9 to row 3 and takes the first focusable row, say 7, so
            // ChangeValue becomes 4. A single arrow step skips this fallback, and if nothing down
            // to row 3 qualifies the value stays past the end.
            if (Math.Abs(ChangeValue) != 1)
            {
                if (m_View.VScrollableDataRowCount <= newFrameRow)
                {
                    for (int dataRow = m_View.VScrollableDataRowCount - 1; frameRow <= dataRow; dataRow--)
                    {
                        if (m_View.CanFocusInputRow(dataRow, frameCol))
                        {
                            newFrameRow = dataRow;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SetNewFrameTopRow メソッドは、新規フレームの上にセットします
        /// </summary>
        /// <param name="newFrameRow">新規行インデックス</param>
        /// <param name="frameRow">行インデックス</param>
        /// <param name="frameCol">列インデックス</param>
        private void SetNewFrameTopRow(ref int newFrameRow, int frameRow, int frameCol)
        {
            // Mirror of the downward walk: it steps back from the raw target towards row 0 and can
            // end at -1 or below.
            while (0 <= newFrameRow)
            {
                if (m_View.CanFocusInputRow( newFrameRow, frameCol) == true)
                {
                    break;
                }
                newFrameRow--;
            }

            // Example: Home from row 7 with 20 scrollable rows targets -13, so the walk above does
            // not run. The fallback then scans rows 0 to 7 and takes the first focusable one, so
            // Home lands on the topmost input row.
            if (Math.Abs(ChangeValue) != 1)
            {
                if (newFrameRow < 0)
                {
                    for (int dataRow = 0; dataRow <= frameRow; dataRow++)
                    {
                        if (m_View.CanFocusInputRow(dataRow, frameCol))
                        {
                            newFrameRow = dataRow;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ChangedValueが方向指示キーの場合は移動先の列が方向指定に従って入力して移動先を決められる
        /// 列であることを保障する
        /// </summary>
        /// <param name="frameRow"></param>
        /// <param name="frameColumn"></param>
        public void CorrectChangeRightValue(int frameRow, int frameColumn)
        {
            if (frameRow < 0 || frameColumn < 0) return;

            // 移動先指定値 = 現在列 + 変更値
            int newFrameCol = frameColumn + ChangeValue;

            if (IsRightKey)
            {
                SetRightFrameColumn(ref newFrameCol, frameColumn, frameRow);
            }
            else if (IsLeftKey)
            {
                SetLeftFrameColumn(ref newFrameCol, frameColumn, frameRow);
            }

            ChangeValue = newFrameCol - frameColumn;
        }

        /// <summary>
        /// SetRightFrameColumn メソッドは、右端縦フレームをセットする
        /// </summary>
        /// <param name="newFrameColumn">移動後の列インデックス</param>
        /// <param name="frameColumn">列インデックス</param>
        /// <param name="frameRow">現在の行インデックス</param>
        private void SetRightFrameColumn(ref int newFrameColumn, int frameColumn, int frameRow)
        {
            // フォーカスを移動できる列まで進める
            while (newFrameColumn < m_View.BodyColumns.Count)
            {
                // CanFocusInputColumn takes the row first and the column second, the reverse of
                // this method's parameter order.
                if (m_View.CanFocusInputColumn(frameRow, newFrameColumn) == true)
                {
                    break;
                }
                newFrameColumn++;
            }

            // With the step of one column that ScrollForKey gives Left and Right, this block is
            // skipped, and a walk past the last column is kept as it is.
            if (Math.Abs(ChangeValue) != 1)
            {
                if (m_View.BodyColumns.Count <= newFrameColumn)
                {
                    for (int currentCol = m_View.BodyColumns.Count - 1; frameColumn <= currentCol; currentCol--)
                    {
                        if (m_View.CanFocusInputColumn(frameRow, newFrameColumn))
                        {
                            // 指定された列に変更して移動先指定列として終了
                            newFrameColumn = currentCol;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SetLeftFrameColumn メソッドは、左端縦フレームをセットする
        /// </summary>
        /// <param name="newFrameColumn">移動後の列インデックス</param>
        /// <param name="frameColumn">列インデックス</param>
        /// <param name="frameRow">現在の行インデックス</param>
        private void SetLeftFrameColumn(ref int newFrameColumn, int frameColumn, int frameRow)
        {
            // フォーカスを移動できる列まで戻す
            while (0 <= newFrameColumn)
            {
                if (m_View.CanFocusInputColumn(frameRow, newFrameColumn) == true)
                {
                    break;
                }
                newFrameColumn--;
            }

            if (Math.Abs(ChangeValue) != 1)
            {
                if (newFrameColumn < 0)
                {
                    for (int currentCol = 0; currentCol <= frameColumn; currentCol++)
                    {
                        if (m_View.CanFocusInputColumn(frameRow, newFrameColumn))
                        {
                            // 指定された列に変更して移動先指定列として終了
                            newFrameColumn = currentCol;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ChangeValueが方向指示キーの場合は移動先の列が方向指定に従って入力して移動先を決められる
        /// 列か行であることを保障する
        /// </summary>
        /// <param name="frameRowOrColumn"></param>
        public void CorrectChangeValue(int frameRowOrColumn)
        {
            // Single-position variant. The argument is read as a row for vertical keys and as a
            // column for horizontal ones. The checks use row definitions and column input cells
            // directly instead of the view's CanFocus methods.
            if (frameRowOrColumn < 0) return;

            //行の移動
            if (IsUpDownKey)
            {
                // 移動先行指定値 = 現在行 + 変更値
                int newFrameRow = frameRowOrColumn + ChangeValue;

                // A null row definition counts as a stop, as does an enabled row; only a row that
                // is defined but disabled is skipped.
                TormetoRow catchTarget = null;
                if (IsDownKey)
                {
                    // 指定された行インデックスが行数をオーバーしているならば
                    for (; newFrameRow < m_View.VScrollableDataRowCount; newFrameRow++)
                    {
                        // 行定義が存在するか終了ならば
                        catchTarget = m_View.Rows[newFrameRow];
                        if (catchTarget == null || catchTarget.Enabled == true)
                            break;
                    }

                    // As in SetNewFrameBottomRow, only page and End jumps that overran fall back
                    // to the last enabled or undefined row between the final scrollable row and
                    // the current one.
                    if (Math.Abs(ChangeValue) != 1)
                    {
                        if (m_View.VScrollableDataRowCount <= newFrameRow)
                        {
                            for (int dataRow = m_View.VScrollableDataRowCount - 1; frameRowOrColumn <= dataRow; dataRow--)
                            {
                                catchTarget = m_View.Rows[dataRow];
                                if (catchTarget == null || catchTarget.Enabled == true)
                                {
                                    newFrameRow = dataRow;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (IsUpKey)
                {
                    // 指定された行インデックスがフレーム内でないならば
                    for (; 0 <= newFrameRow; newFrameRow--)
                    {
                        // 行定義が存在するか終了ならば
                        catchTarget = m_View.Rows[newFrameRow];
                        if (catchTarget == null || catchTarget.Enabled == true)
                            break;
                    }

                    if (Math.Abs(ChangeValue) != 1)
                    {
                        if (newFrameRow < 0)
                        {
                            for (int dataRow = 0; dataRow <= frameRowOrColumn; dataRow++)
                            {
                                catchTarget = m_View.Rows[dataRow];
                                if (catchTarget == null || catchTarget.Enabled == true)
                                {
                                    newFrameRow = dataRow;
                                    break;
                                }
                            }
                        }
                    }
                }
                ChangeValue = newFrameRow - frameRowOrColumn;
            }

            //列の移動
            if (IsLeftRightKey)
            {
                // 移動先指定値 = 現在列 + 変更値
                int frameCol = frameRowOrColumn;
                // Up/down keys and left/right keys are disjoint, so at most one of the two blocks
                // rewrites ChangeValue.
                int newFrameColumn = frameCol + ChangeValue;

                if (IsRightKey)
                {
                    // 指定された列インデックスがフレーム内でないならば
                    SetRightFrameColumn(ref newFrameColumn, frameCol);
                }
                else if (IsLeftKey)
                {
                    // 指定された列インデックスがフレーム内でないならば
                    SetLeftFrameColumn(ref newFrameColumn, frameCol);
                }

                ChangeValue = newFrameColumn - frameCol;
            }

        }

        /// <summary>
        /// Unlike the three-argument overload, this decides for itself whether a column can take
        /// focus. Outside column-select mode, a column qualifies when it has an input control for
        /// the row GetFirstInputRow returns for SelectedArea.Y. In column-select mode, it qualifies
        /// when any scrollable row has one.
        /// </summary>
        private void SetRightFrameColumn(ref int newFrameColumn, int frameColumn)
        {
            while (newFrameColumn < m_View.BodyColumns.Count)
            {
                if (m_View.SelectColumnMode == false)
                {
                    if (m_View.BodyColumns[newFrameColumn].Cells.FirstInputControl(m_View.Rows[m_View.GetFirstInputRow(m_View.SelectedArea.Y)]) != null)
                    {
                        break;
                    }
                }
                else
                {
                    bool inputExists = false;
                    // A single row with an input control in this column is enough to accept the
                    // column, and the scan stops there.
                    for (int i = 0; i < m_View.VScrollableDataRowCount; i++)
                    {
                        if (m_View.BodyColumns[newFrameColumn].Cells.FirstInputControl(m_View.Rows[i]) != null)
                        {
                            inputExists = true;
                            break;
                        }
                    }

                    if(inputExists == true)
                    {
                        break;
                    }
                }

                newFrameColumn = newFrameColumn + 1;
            }

            // For steps wider than one column that ran past the last column, this searches back to
            // the current column with the same two tests and takes the rightmost column that
            // qualifies. If none does, the value stays at or beyond the column count.
            if (Math.Abs(ChangeValue) != 1)
            {
                if (m_View.BodyColumns.Count <= newFrameColumn)
                {
                    for (int currentCol = m_View.BodyColumns.Count - 1; frameColumn <= currentCol; currentCol--)
                    {
                        // 入力を受け付けられる列を見つけたら
                        if (m_View.SelectColumnMode == false)
                        {
                            if (m_View.BodyColumns[currentCol].Cells.FirstInputControl(m_View.Rows[m_View.GetFirstInputRow(m_View.SelectedArea.Y)]) != null)
                            {
                                // 指定された列に変更して移動先指定列として終了
                                newFrameColumn = currentCol;
                                break;
                            }
                        }
                        else
                        {
                            bool inputExists = false;
                            for (int i = 0; i < m_View.VScrollableDataRowCount; i++)
                            {
                                if (m_View.BodyColumns[currentCol].Cells.FirstInputControl(m_View.Rows[i]) != null)
                                {
                                    inputExists = true;
                                    break;
                                }
                            }

                            if (inputExists == true)
                            {
                                newFrameColumn = currentCol;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Leftward mirror of the overload above, except that outside column-select mode it tests
        /// against GetLastInputRow instead of GetFirstInputRow.
        /// </summary>
        private void SetLeftFrameColumn(ref int newFrameColumn, int frameColumn)
        {
            while (0 <= newFrameColumn)
            {
                if (m_View.SelectColumnMode == false)
                {
                    if (m_View.BodyColumns[newFrameColumn].Cells.FirstInputControl(m_View.Rows[m_View.GetLastInputRow(m_View.SelectedArea.Y)]) != null)
                    {
                        break;
                    }
                }
                else
                {
                    bool inputExists = false;
                    for (int i = 0; i < m_View.VScrollableDataRowCount; i++)
                    {
                        if (m_View.BodyColumns[newFrameColumn].Cells.FirstInputControl(m_View.Rows[i]) != null)
                        {
                            inputExists = true;
                            break;
                        }
                    }

                    if (inputExists == true)
                    {
                        break;
                    }
                }

                newFrameColumn = newFrameColumn - 1;
            }
            // The fallback scans from column 0 up to the current one, so a long leftward jump
            // lands on the leftmost column that qualifies.
            if (Math.Abs(ChangeValue) != 1)
            {
                if (newFrameColumn < 0)
                {
                    for (int currentCol = 0; currentCol <= frameColumn; currentCol++)
                    {
                        // 入力を受け付けられる列を見つけたら
                        if (m_View.SelectColumnMode == false)
                        {
                            if (m_View.BodyColumns[currentCol].Cells.FirstInputControl(m_View.Rows[m_View.GetLastInputRow(m_View.SelectedArea.Y)]) != null)
                            {
                                // 指定された列に変更して移動先指定列として終了
                                newFrameColumn = currentCol;
                                break;
                            }
                        }
                        else
                        {
                            bool inputExists = false;
                            for (int i = 0; i < m_View.VScrollableDataRowCount; i++)
                            {
                                if (m_View.BodyColumns[currentCol].Cells.FirstInputControl(m_View.Rows[i]) != null)
                                {
                                    inputExists = true;
                                    break;
                                }
                            }

                            if (inputExists == true)
                            {
                                newFrameColumn = currentCol;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
