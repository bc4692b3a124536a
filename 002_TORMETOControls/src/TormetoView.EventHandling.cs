/*
 * Handles the view's lifecycle and input events. The size unit is created when the window handle
 * exists, and resizes are skipped until then. A resize runs three layout passes under suspended
 * painting and layout, then updates the splitters. A font change refreshes the size units of the
 * head, body and foot column collections before relayout. The parent form's Deactivate is hooked
 * once to stop drag scrolling and clear column-resize state. Cell data requests, selection
 * changes, tip popups and user column resizes are relayed as the control's public events.
 * Appearance returned for a cell is stored in the row styles.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TORMETO.BaseFramework;

#endregion

namespace TORMETO.Controls
{
    public partial class TormetoView : UserControl
    {
        #region イベント処理

        /// <summary>
        /// Resizeイベント
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnResize(EventArgs e)
        {
            // m_SizeUnit is created in OnHandleCreated, so before that point no layout work is
            // done and only the base event runs.
            if (!IsHandleCreated || m_SizeUnit == null)
            {
                base.OnResize(e);
                return;
            }

            // 基准テーブルの再描画を抑制する
            SuspendPaint();
            // Paired with ResumeLayout(false) below, which does not force an immediate layout
            // pass.
            SuspendLayout();

            // Each pass reads the scroll positions and column widths that the previous pass may
            // have changed, so a later pass starts from updated state.
            ResizeHelper();
            ResizeHelper();

            ResizeHelper();

            // スプリッタレイアウトを更新する
            UpdateSplitterLayout();

            ResumeLayout(false);

            // 中間バッファを解放する
            ResumePaint(false);

            // Called last, so Resize subscribers see the finished layout.
            base.OnResize(e);
        }

        /// <summary>
        /// One layout pass. It pulls the first visible row back so the view is not past the data
        /// end, and scrolls horizontally left when the right side would show empty space. It then
        /// resizes the head, body and foot columns to the view width and refreshes both scroll
        /// bars.
        /// </summary>
        private void ResizeHelper()
        {
            // ビュー領域内の行数が表示すべき行数よりも大きい場合は
            if (VScrollableDataRowCount <= ViewRowStart + ViewRowCount)
            {
                // For example, with 30 scrollable rows, 10 view rows and a start of 25, the check
                // 35 >= 30 holds and the start becomes 20. With fewer rows than the view holds,
                // the result is negative and is clamped to 0.
                int temp = VScrollableDataRowCount - ViewRowCount;

                ViewRowStart = temp < 0 ? 0 : temp;

                // スクロールボックスを移動する
                int value = ViewRowStart * BodyHeight;

                // Assigned only when it differs and IsSafeRange accepts it.
                if (VScrollBar.Value != value && VScrollBar.IsSafeRange(value))
                {
                    VScrollBar.Value = value;
                }
            }

            // ビューの初期位置よりも右に行キャレット・行選択がある場合は
            // 右端からビュー幅分を表示する

            int vw = 0;
            int bw = 0;

            // クライアント領域を基にスマートスクロールモードの計算を行う
            if (m_SmoothHScroll)
            {
                // Pixel mode: bw is the body width remaining to the right of the current scroll
                // offset.
                vw = ViewBodyRectangle.Width;
                bw = (BodyColumns.ResizingWidth - HScrollBar.Value);

                // 右側にスクロールされているときのみ
                if (0 < HScrollBar.Value && bw < vw)
                {
                    // For example, with total width 1000, scroll 700 and view 400, bw is 300. The
                    // scroll moves to 600, so the last column ends at the right edge. If the
                    // columns are narrower than the view, the scroll goes to 0.
                    int delta = BodyColumns.ResizingWidth - vw;

                    if (delta < 0)
                    {
                        delta = 0;
                    }

                    // スクロールボックスを左にずらす
                    if (HScrollBar.Value != delta && HScrollBar.IsSafeRange(delta))
                    {
                        HScrollBar.Value = delta;
                    }
                }
            }
            else
            {
                // Column mode: bw is the width from the first visible column up to the fixed end
                // columns.
                vw = ViewClientHScrollableRectangle.Width;
                bw = BodyColumns.CalcResizingWidth(ViewColumnStart, BodyColumns.Count - FixEndColumnCount);

                // 右側にスクロールされているときのみ
                if (0 < ViewColumnStart && bw < vw)
                {
                    int screenRightColumnIndex = 0;
                    bw = 0;

                    // 右端から見て最も右にある列をビューの先頭列とする
                    for (int i = m_BodyColumns.Count - FixEndColumnCount - 1; FixBeginColumnCount <= i; i--)
                    {
                        bw += m_BodyColumns[i].ResizingWidth;

                        // 右端から見て最も右にあると判定される列を取得する
                        if (vw < bw)
                        {
                            bw -= m_BodyColumns[i].ResizingWidth;

                            // When the rightmost column alone is wider than the view, bw is back
                            // to 0 and the index falls to 0.
                            screenRightColumnIndex = bw == 0 ? 0 : i + 1;

                            break;
                        }
                    }

                    if (bw < vw)
                    {
                        // The width up to the chosen column, from CalcResizingWidth, becomes the
                        // horizontal scroll value.
                        int temp = BodyColumns.CalcResizingWidth(FixBeginColumnCount, screenRightColumnIndex);

                        if (HScrollBar.Value != temp && HScrollBar.IsSafeRange(temp))
                        {
                            HScrollBar.Value = temp;
                        }
                    }
                }
            }

            // 列をビュー内に収める横幅を求める
            int viewSubWidth = ViewBodyRectangle.Width - BodyColumns.Width;

            // ビューを構成する各コレクションをリサイズする
            m_HeadColumns.ResizeWidth(viewSubWidth);
            m_BodyColumns.ResizeWidth(viewSubWidth);
            m_FootColumns.ResizeWidth(viewSubWidth);

            // Runs after the collections are resized, so the bounds use the new widths.
            UpdateScrollBarBounds();
            
            // The scrollable width excludes the fixed columns. For example, 1200 - 100 - 50 gives
            // 1050.
            int range = BodyColumns.ResizingWidth - FixBeginColumnWidth - FixEndColumnWidth;

            VScrollBar.UpdateLargeChange(CalcDataRowHeight());
            HScrollBar.Initialize(range);
            HScrollBar.UpdateLargeChange(range);
        }

        /// <summary>
        /// HandleCreatedイベント
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Creating the size unit here enables OnResize and gives columns a BaseWidth to scale
            // by.
            m_SizeUnit = new ControlSizeUnit(this);

            // 各レイアウトを更新する
            UpdateLayout();
        }

        /// <summary>
        /// CreateControlイベント
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // The splitters are placed once the control is created, before any resize.
            UpdateSplitterLayout();
        }

        /// <summary>
        /// 基準フォントが変更された場合に幅単位を更新します
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // 各コレクションのフォント幅単位を更新する
            HeadColumns.UpdateSizeUnit();
            // Size units are refreshed first so that UpdateLayout works with widths recomputed
            // from the new font.
            BodyColumns.UpdateSizeUnit();
            FootColumns.UpdateSizeUnit();

            // ビューのサイズにあわせて列のリサイズおよび
            // スクロールバーに反映を行う
            UpdateLayout();
        }

        /// <summary>
        /// 表示状態が変更された場合にレイアウトを更新します
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Relayout runs on both showing and hiding.
            UpdateLayout();
        }

        /// <summary>
        /// ParentChangedイベント
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }

        /// <summary>
        /// 親子のクラス関係が確立された後に発生するイベントです。
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // The Deactivate handler is attached at most once; later loads return here.
            if (m_ParentFormFound)
            {
                return;
            }
            
            // If no form is found, nothing is subscribed and the flag stays false.
            Form parentForm = this.FindForm();

            if (parentForm != null)
            {
                parentForm.Deactivate += new EventHandler(OnParentFormDeactivate);

                m_ParentFormFound = true;

                return;
            }
        }


        /// <summary>
        /// Walks up the parent chain. When a parent is a Form, its Deactivate is hooked and the
        /// flag is set. Otherwise this same handler is attached to that parent's ParentChanged, so
        /// it runs again when that ancestor is attached.
        /// </summary>
        private void Control_ParentChanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;

            if (m_ParentFormFound)
            {
                return;
            }
            
            // A control that was just removed from its parent is ignored.
            if (control.Parent == null)
            {
                return;
            }

            if (control.Parent is Form)
            {
                ((Form)(control.Parent)).Deactivate += new EventHandler(OnParentFormDeactivate);

                m_ParentFormFound = true;

                return;
            }

            control.Parent.ParentChanged += new EventHandler(Control_ParentChanged);
        }

        /// <summary>
        /// 入力枠モードの設定により入力枠を再描画する
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnEnter(EventArgs e)
        {
            // Redraws the body only in input frame mode with a selection, so the frame reflects
            // the focus change.
            if (InputFrameMode && InputColumns.IsSelected)
            {
                InvalidateHelper(ViewBodyRectangle);
            }

            base.OnEnter(e);
        }

        /// <summary>
        /// 入力枠モードの設定により入力枠を再描画する
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnLeave(EventArgs e)
        {
            if (InputFrameMode && InputColumns.IsSelected)
            {
                InvalidateHelper(ViewBodyRectangle);
            }

            base.OnLeave(e);
        }

        /// <summary>
        /// コントロールが使用不可になった際には列選択範囲を無効にする
        /// </summary>
        /// <param name="e">EventArgsオブジェクト</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            // Disabling the control in column selection mode clears the selected area.
            if (!Enabled && SelectColumnsMode)
            {
                SelectedArea = Rectangle.Empty;
            }
        }

        /// <summary>
        /// KeyDownイベント
        /// </summary>
        /// <param name="e">KeyEventArgsオブジェクト</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        /// <summary>
        /// KeyPressイベント
        /// </summary>
        /// <param name="e">KeyPressEventArgsオブジェクト</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        /// <summary>
        /// 親フォームがDeactivateされた際には、列のリサイズ状態検出領域を初期化する
        /// </summary>
        /// <param name="sender">eventを発行したオブジェクト</param>
        /// <param name="e">EventArgsオブジェクト</param>
        protected virtual void OnParentFormDeactivate(object sender, EventArgs e)
        {
            // 自動スクロール用のタイマを停止する
            StopMouseDraggingTimer();

            // 列リサイズ検出クラスを破棄する
            ClearColumnResizeValue();
        }

        /// <summary>
        /// サブクラスに対してデータ更新を通知する
        /// </summary>
        /// <param name="sender">eventを発行したオブジェクト</param>
        /// <param name="e">DemandCellEventArgsオブジェクト</param>
        private void OnCellDataUpdate(object sender, DemandCellEventArgs e)
        {
            // With no subscriber, the lookup is skipped and no appearance is stored.
            if (DemandCellData != null)
            {
                TormetoCell cell = BodyColumns.GetCell(e.Name);

                if (cell != null)
                {
                    TormetoColumn column = cell.ParentColumn;

                    if (column != null)
                    {
                        // ColumnIndex is filled from the body column holding the named cell before
                        // handlers run; an unknown name leaves it as constructed.
                        e.ColumnIndex = BodyColumns.IndexOf(column);
                    }
                }

                // 外部のイベントを発行する
                DemandCellData(sender, e);

                // 設定された外観情報を保持する
                if (e.RowCell != null)
                {
                    // An appearance set by a handler is kept in the row styles for that row and
                    // cell.
                    SetRowCell(e.RowIndex, e.Name, e.RowCell);
                }
            }
        }

        /// <summary>
        /// 指定された行にセルの外観情報を設定します
        /// </summary>
        /// <param name="rowIndex">行インデックス</param>
        /// <param name="cellName">セル名</param>
        /// <param name="newRowCell">設定する外観情報</param>
        private void SetRowCell(int rowIndex, string cellName, TormetoRowCell newRowCell)
        {
            // Finds or creates the row style and its column entry, then replaces any existing
            // appearance for the cell name. Each row column therefore keeps at most one entry per
            // cell name.
            TormetoCell cell = BodyColumns.GetCell(cellName);

            if (cell == null || cell.ParentColumn == null)
            {
                return;
            }

            TormetoRow row = null;

            if (Rows.ExistStyle(rowIndex))
            {
                row = Rows[rowIndex];
            }
            else
            {
                // A row without a stored style gets a new one registered at that index.
                row = new TormetoRow();
                Rows[rowIndex] = row;
            }

            // The cell name must belong to a body column; an unknown name is ignored above.
            string columnName = cell.ParentColumn.Name;

            TormetoRowColumn rowColumn = row.FindColumn(columnName);

            if (rowColumn == null)
            {
                rowColumn = new TormetoRowColumn(columnName);
                row.Columns.Add(rowColumn);
            }

            TormetoRowCell rowCell = rowColumn.FindCell(cellName);

            if (rowCell != null)
            {
                // An existing entry is removed before adding, so the new appearance replaces it
                // rather than duplicating it.
                rowColumn.Cells.Remove(rowCell);
            }

            rowColumn.Cells.Add(newRowCell);
        }

        /// <summary>
        /// 入力列および選択列の変更を自コントロールに通知し、
        /// イベントの発行を行う
        /// </summary>
        /// <param name="selectColumns">対象SelectColumnsオブジェクト</param>
        internal void OnSelectColumnsChanged(SelectColumns selectColumns)
        {
            // Matched by reference; any other SelectColumns instance raises nothing.
            if (selectColumns == InputColumns)
            {
                FireInputFrameChanged();
            }
            else if (selectColumns == SelectedColumns)
            {
                FireSelectedAreaChanged();
            }
        }

        /// <summary>
        /// 入力枠が変更された際にイベント発行を行います。
        /// </summary>
        private void FireInputFrameChanged()
        {
            if (InputFrameChanged != null)
            {
                InputFrameChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 列選択領域が変更された際にイベント発行を行います。
        /// </summary>
        private void FireSelectedAreaChanged()
        {
            if (SelectedAreaChanged != null)
            {
                SelectedAreaChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// ツールのポップアップ表示の通知とその値を取得します
        /// </summary>
        /// <param name="selectColumn">通知するカラムオブジェクト</param>
        /// <param name="cellName">通知するセル名</param>
        /// <param name="tipText">ツールの表示する文字列</param>
        /// <param name="elementType">表示要素タイプ</param>
        /// <param name="tipHelpTextLengthLimited">ツールヘルプ表示テキストを短縮表示する場合はtrue、
        /// テキストエリア挿入および短縮表示の解除はfalse</param>
        /// <returns>ツールのポップアップ表示をする場合はtrue、イベント引数がCancel指定された場合にはfalse</returns>
        private bool FirePopupTipHelp(Point selectColumn, string cellName, ref string tipText, ViewElementType elementType, ref bool tipHelpTextLengthLimited)
        {
            // With no subscriber, the result is true and both ref values are left as passed in.
            if (PopupTipHelp != null)
            {
                TipHelpEventArgs e = new TipHelpEventArgs(selectColumn, cellName, tipText, elementType);

                PopupTipHelp(this, e);

                // On cancel, the ref values are not updated.
                if (e.Cancel) 
                {
                    return false;
                }

                tipText = e.TipText;
                tipHelpTextLengthLimited = e.TextLengthLimited;
            }

            return true;
        }

        /// <summary>
        /// 列の幅が変更された際にイベント発行を行います。
        /// </summary>
        /// <param name="diffTextWidth">増加した幅単位</param>
        /// <param name="targetName">対象の名前</param>
        /// <param name="target">変更対象コレクションタイプ</param>
        private void FireColumnUserResized(ref float diffTextWidth, string targetName, ResizedTarget target)
        {
            // With no subscriber or an empty name, diffTextWidth keeps its incoming value.
            if (ColumnUserResized == null)
            {
                return;
            }
            
            if (string.IsNullOrEmpty(targetName))
            {
                return;
            }

            ColumnUserResizedEventArgs e = new ColumnUserResizedEventArgs(targetName, target, diffTextWidth);

            ColumnUserResized(this, e);
            
            // A handler can change the applied increase through IncreasedWidth, which is written
            // back to the caller.
            diffTextWidth = e.IncreasedWidth;
        }

        /// <summary>
        /// ヘッド欄のStateChangedイベント
        /// </summary>
        /// <param name="sender">eventを発行したオブジェクト</param>
        /// <param name="e">EventArgsオブジェクト</param>
        private void OnHeadColumnsStateChanged(object sender, EventArgs e)
        {
            // 各レイアウトを更新する
            UpdateLayout();
        }

        /// <summary>
        /// 本体欄のStateChangedイベント
        /// </summary>
        /// <param name="sender">eventを発行したオブジェクト</param>
        /// <param name="e">EventArgsオブジェクト</param>
        private void OnBodyColumnsStateChanged(object sender, EventArgs e)
        {
            // 各レイアウトを更新する
            UpdateLayout();
        }

        /// <summary>
        /// フット欄のStateChangedイベント
        /// </summary>
        /// <param name="sender">eventを発行したオブジェクト</param>
        /// <param name="e">EventArgsオブジェクト</param>
        private void OnFootColumnsStateChanged(object sender, EventArgs e)
        {
            // 各レイアウトを更新する
            UpdateLayout();
        }

        #endregion

        #region イベント定義

        protected delegate void ViewOffsetEventHandler();

        #endregion
    }
}
