/*
 * Extends the WinForms ListView with four features: sort arrows in the column headers driven by
 * column clicks, one column that stretches to fill the control width, tooltips for cell text wider
 * than its column, and an optional owner-drawn look with alternating row color and custom
 * selection colors. A column click goes through OnColumnClick to SetMarking and SetMarkingCore.
 * These write header formats through Win32 messages and store the column and order in m_Comparer,
 * which Sort then applies to the items. Bounds changes and WM_NCCALCSIZE both lead to
 * ResizeColumns, which does nothing while a column width change is in progress. The Enabled,
 * parent-enabled and SortMarkEnabled paths hide or restore the arrows while m_Comparer keeps the
 * stored sort state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.PInvoke;

namespace TORMETO.Controls
{
    #region TormetoListView

    /// <summary>
    /// PCAシリーズ独自のListViewコントロールです。
    /// </summary>
    [ToolboxBitmap(typeof(TreeView))]
    public partial class TormetoListView : ListView
    {
        #region Win32Message

        #region Win32Message

        /// <summary>
        /// Win32 constants and user32 imports used by the focus-cue, header-height and scroll-bar
        /// code below.
        /// </summary>
        private static class Win32Message
        {
            /// <summary>
            /// Sent from OnGotFocus with a wParam built by MakeParam: the action goes in the low
            /// word and the flag in the high word.
            /// </summary>
            public const int WM_UPDATEUISTATE = 0x0128;

            public const int UIS_SET = 1;

            public const int UIS_CLEAR = 2;

            public const int UISF_HIDEFOCUS = 0x1;

            public const int UISF_ACTIVE = 0x4;

            public const int LVM_FIRST = 0x1000;

            /// <summary>
            /// Asks the list view for the window handle of its header control; GetHeaderHeight
            /// measures that window.
            /// </summary>
            public const int LVM_GETHEADER = (LVM_FIRST + 31);

            public const int GWL_STYLE = (-16);

            /// <summary>
            /// Style bit that CalcHeightByItemsCount tests against GetWindowLong(GWL_STYLE) to see
            /// whether the window currently carries a horizontal scroll bar.
            /// </summary>
            public const int WS_HSCROLL = 0x00100000;

            /// <summary>
            /// Overload with int parameters, used for WM_UPDATEUISTATE and LVM_GETHEADER; other
            /// messages in this class go through Win32Native.SendMessage.
            /// </summary>
            [DllImport("user32.dll", SetLastError = false)]
            public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

            [DllImport("user32.dll", SetLastError = true)]
            public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

            /// <summary>
            /// Fills RECT with the window's screen rectangle. Only the height difference is used,
            /// so the coordinate origin does not matter.
            /// </summary>
            [DllImport("user32.dll", SetLastError = false)]
            public static extern bool GetWindowRect(HandleRef hwnd, out RECT lpRect);
            
            /// <summary>
            /// Packs two 16-bit values into one message parameter, with only the low word masked.
            /// For example, MakeParam(UIS_CLEAR = 2, UISF_HIDEFOCUS = 1) gives (1 &lt;&lt; 16) | 2
            /// = 65538.
            /// </summary>
            public static int MakeParam(int loWord, int hiWord)
            {
                return (hiWord << 16) | (loWord & 0xffff);
            }
        }

        #endregion

        #region RECT

        /// <summary>
        /// RECT
        /// </summary>
        [Serializable]
        private struct RECT
        {
            /// <summary>左</summary>
            public int Left;

            /// <summary>上</summary>
            public int Top;

            /// <summary>右</summary>
            public int Right;

            /// <summary>下</summary>
            public int Bottom;
        }
        #endregion

        #endregion Win32Message

        #region フィールド

        /// <summary>SortMarkEnabled</summary>
        private bool m_SortMarkEnabled;
        /// <summary>SmoothRender</summary>
        private bool m_SmoothRender = true;

        /// <summary>ToolTip</summary>
        private ToolTip m_ToolTip;
        /// <summary>ColumnFontScaling</summary>
        private bool m_ColumnFontScaling;
        /// <summary>ControlSizeHelper</summary>
        private ControlSizeUnit m_SizeUnit;
        /// <summary>Factor</summary>
        private SizeF m_Factor;
        /// <summary>WidthCache</summary>
        private int m_WidthCache;
        /// <summary>ResizeColumnIndex</summary>
        private int m_ResizeColumnIndex = -1;

        /// <summary>ToolTipVisible</summary>
        private bool m_ToolTipVisible = true;

        /// <summary>ComparerCache</summary>
        private ListViewItemComparer m_Comparer = new ListViewItemComparer();

        /// <summary>VirtualSearchTextSupport</summary>
        private bool m_VirtualSearchTextSupport = true;

        /// <summary>IsInternalSpecifiedNull</summary>
        private bool m_IsInternalSpecifiedNull;
        /// <summary>IsDefaultComparerChenged</summary>
        private bool m_IsDefaultComparerChenged;

        /// <summary>HideSelection</summary>
        private bool m_HideSelection = true;

        /// <summary>SelectOnCheck</summary>
        private bool m_SelectOnCheck;

        /// <summary>MenberComponents</summary>
        private System.ComponentModel.IContainer m_Components;

        /// <summary>マーキング情報（ソート方向）</summary>
        private SortOrder m_TempOrder;
        /// <summary>マーキング情報（カラムインデックス）</summary>
        private int m_TempIndex = -1;

        /// <summary>水平スクロールバー</summary>
        private const int SB_HORZ = 0;

        /// <summary>WM_NCCALCSIZE</summary>
        private const int WM_NCCALCSIZE = 0x0083;

        /// <summary>
        /// Shows or hides one scroll bar of a window; ResizeColumns calls it with SB_HORZ and false
        /// once the columns fit the client width.
        /// </summary>
        [DllImport("user32", EntryPoint = "ShowScrollBar")]
        private static extern int ShowScrollBar(IntPtr handle, int wBar, bool bShow);
        #endregion フィールド

        #region プロパティ

        /// <summary>
        /// カラムクリック時に三角マークを表示させるかどうか。
        /// 初期値はfalse。
        /// </summary>
        [Category("PCA表示")]
        [Description("カラムクリック時に三角マークを表示させるかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool SortMarkEnabled
        {
            get
            {
                return m_SortMarkEnabled;
            }
            set
            {
                if (m_SortMarkEnabled != value)
                {
                    // ソートマークを有効にする場合
                    if (value == true)
                    {
                        // The field is set before SetMarking runs, because SetMarkingCore only
                        // writes arrows into the header while SortMarkEnabled is true.
                        m_SortMarkEnabled = true;
                        // ソートマークを付ける
                        SetMarking();
                    }
                    // ソートマークを無効にする場合
                    else
                    {
                        // マーキングを消す
                        ClearMarkingOnlyDisplay();
                        // Cleared only after ClearMarkingOnlyDisplay has stripped the arrows,
                        // since that call needs SortMarkEnabled still true to write the header.
                        // m_Comparer keeps its column and order, so re-enabling shows the same
                        // arrow again.
                        m_SortMarkEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// ちらつきを抑えて描画を行うかどうか。
        /// 初期値はtrue。
        /// </summary>
        [Category("PCA動作")]
        [Description("ちらつきを抑えて描画を行うかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool SmoothRender
        {
            get
            {
                return m_SmoothRender;
            }
            set
            {
                if (m_SmoothRender != value)
                {
                    m_SmoothRender = value;
                    // ResizeRedraw repaints the whole control on each size change and
                    // DoubleBuffered paints off-screen; both follow the one flag, so toggling
                    // SmoothRender switches them together.
                    this.SetStyle(ControlStyles.ResizeRedraw, m_SmoothRender);
                    this.DoubleBuffered = m_SmoothRender;
                }
            }
        }

        /// <summary>
        /// コントロールのサイズ変更時に連動して変更されるカラムのインデックス。
        /// </summary>
        [Category("PCA動作")]
        [Description("コントロールのサイズ変更時に連動して変更されるカラムのインデックス")]
        [DefaultValue(typeof(int), "-1")]
        public int ResizeColumnIndex
        {
            get
            {
                return m_ResizeColumnIndex;
            }
            set
            {
                if (m_ResizeColumnIndex != value)
                {
                    // Any value is stored. ResizeColumns and CalcHeightByItemsCount ignore an
                    // index that is negative or past the last column, so -1 turns column
                    // stretching off, and a new value takes effect at the next resize, not here.
                    m_ResizeColumnIndex = value;
                }
            }
        }

        /// <summary>
        /// フォント変更時に連動してカラム幅が変更されるかどうか。
        /// 初期値はfalse。
        /// </summary>
        [Category("PCA動作")]
        [Description("フォント変更時に連動してカラム幅が変更されるかどうか")]
        [DefaultValue(false)]
        public bool ColumnFontScaling
        {
            get
            {
                return m_ColumnFontScaling;
            }
            set
            {
                if (m_ColumnFontScaling != value)
                {
                    // Read only in OnFontChanged; changing it does not rescale existing columns
                    // until the next font change that follows a ScaleControl call.
                    m_ColumnFontScaling = value;
                }
            }
        }

        /// <summary>
        /// リストデータの末尾が省略表示されているテキストに対して、
        /// ツールチップを表示するかどうか。
        /// 初期値はtrue。
        /// </summary>
        [Category("PCA表示")]
        [Description("リストデータの末尾が省略表示されているテキストに対してツールチップを表示する")]
        [DefaultValue(typeof(bool), "true")]
        public bool ToolTipVisible
        {
            get
            {
                return m_ToolTipVisible;
            }
            set
            {
                // Checked on every mouse move. Turning it off stops new tooltips but leaves a tip
                // that is already showing until the mouse leaves the control.
                m_ToolTipVisible = value;
            }
        }

        /// <summary>
        /// 有効状態。
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                if (value == true)
                {
                    // base.Enabled is raised first because SetMarking writes the header only while
                    // Enabled is true; while disabled it would just store the column and order in
                    // m_Comparer.
                    base.Enabled = value;
                    // マーキングを再設定
                    SetMarking();
                }
                else
                {
                    // マーキングを消す
                    ClearMarkingOnlyDisplay();
                    // The arrows are cleared while the control is still enabled. The stored sort
                    // state survives, so the enabling branch above can bring the same arrow back.
                    base.Enabled = value;
                }
            }
        }

        /// <summary>
        /// ListViewItemの並び替えに使用する比較コントローラです。
        /// 初期値はListViewItemComparer。
        /// </summary>
        public new IComparer ListViewItemSorter
        {
            get
            {
                return base.ListViewItemSorter;
            }
            set
            {
                // Any value set from outside that is not a ListViewItemComparer, null included,
                // sets m_IsDefaultComparerChenged, and nothing here resets it. From then on Sort
                // defers to base.Sort with the caller's comparer instead of m_Comparer.
                // Assignments inside this class go through base.ListViewItemSorter and skip this
                // check.
                if (m_IsInternalSpecifiedNull == false &&
                    !(value is ListViewItemComparer))
                {
                    m_IsDefaultComparerChenged = true;
                }
                base.ListViewItemSorter = value;
            }
        }

        /// <summary>
        /// 仮想モード時の検索機能を有効にするかどうか。
        /// 初期値はtrue。
        /// </summary>
        [Category("PCA動作")]
        [Description("仮想モード時の検索機能を有効にするかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool VirtualSearchTextSupport
        {
            get
            {
                return m_VirtualSearchTextSupport;
            }
            set
            {
                if (m_VirtualSearchTextSupport != value)
                {
                    // When false, OnSearchForVirtualItem leaves the search entirely to
                    // SearchForVirtualItem handlers.
                    m_VirtualSearchTextSupport = value;
                }
            }
        }

        /// <summary>
        /// コントロールがフォーカスを失ったときに、
        /// そのコントロールで選択されている項目が強調表示されたままかどうかを示す値を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コントロールがフォーカスを失ったときに、そのコントロールで選択されている項目が強調表示されたままかどうかを示す値を取得または設定します。")]
        [DefaultValue(true)]
        public new bool HideSelection
        {
            get
            {
                return m_HideSelection;
            }
            set
            {
                if (m_HideSelection != value)
                {
                    m_HideSelection = value;
                    // The requested value stays in m_HideSelection and reaches the base control
                    // through SetHideSelection, which forces hiding while the control is disabled.
                    // The getter therefore reports the requested value, not the one in effect.
                    SetHideSelection();
                }
            }
        }

        /// <summary>
        /// チェック状態を変更した際に、
        /// 変更した行を選択状態にするかどうかを示す値を取得または設定します。。
        /// </summary>
        [Category("PCA表示")]
        [Description("チェック状態を変更した際に、変更した行を選択状態にするかどうかを示す値を取得または設定します。")]
        [DefaultValue(false)]
        public bool SelectOnCheck
        {
            get
            {
                return m_SelectOnCheck;
            }
            set
            {
                if (m_SelectOnCheck != value)
                {
                    // Acted on in OnItemCheck, and only when CheckBoxes is on and MultiSelect is
                    // off.
                    m_SelectOnCheck = value;
                }
            }
        }

        /// <summary>
        /// マーキングされているカラムのインデックスを返します。
        /// </summary>
        public int SortIndex
        {
            get
            {
                // Reports the column index held in m_Comparer, as set by SetMarking, a column
                // click or ClearMarking.
                return m_Comparer.ColumnIndex;
            }
        }

        /// <summary>
        /// マーキングされているカラムのソート順を返します。
        /// </summary>
        public SortOrder SortOrder
        {
            // In virtual mode OnColumnClick only updates this value and SortIndex; it does not
            // reorder any items.
            get { return m_Comparer.Order; }
        }

        #endregion プロパティ

        #region コンストラクタ / デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoListView()
            : base()
        {
            // ResizeRedraw and DoubleBuffered are applied directly, because the SmoothRender
            // setter acts only on a change and its field already starts at true.
            this.SetStyle(ControlStyles.ResizeRedraw, this.SmoothRender);
            this.DoubleBuffered = SmoothRender;
            this.SortMarkEnabled = false;
            // The container owns the ToolTip, so Dispose releases it together with any other
            // component added to m_Components.
            this.m_Components = new System.ComponentModel.Container();
            this.m_ToolTip = new ToolTip(this.m_Components);
        }

        #region Dispose

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースは破棄する場合は true。
        /// アンマネージ リソースだけを破棄する場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing &&
                this.m_Components != null)
            {
                this.m_Components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #endregion コンストラクタ / デストラクタ

        #region イベント

        #region Overrids

        /// <summary>
        /// OnHandleCreated
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Created once the handle exists, and again each time the handle is recreated;
            // OnMouseMove reads its BaseHeight.
            this.m_SizeUnit = new ControlSizeUnit(this);

            if (this.DesignMode == true) return;
            if (this.Sorting != System.Windows.Forms.SortOrder.None)
            {
                // setSort is false, so column 0 gets its order stored and the control is refreshed
                // without the per-column header writes.
                this.SetMarking(0, this.Sorting, false);
            }
            // Overwrites the order SetMarkingCore stored, so m_Comparer.Order follows Sorting
            // exactly; with Sorting None the column index is left as it was.
            this.m_Comparer.Order = this.Sorting;
        }

        /// <summary>
        /// OnSearchForVirtualItem
        /// </summary>
        /// <param name="e">SearchForVirtualItemEventArgs</param>
        protected override void OnSearchForVirtualItem(SearchForVirtualItemEventArgs e)
        {
            // SearchForVirtualItem handlers run first. If one sets e.Index, the first probe below
            // returns true at once and the handler's answer is kept, unless the row at StartIndex
            // also matches, in which case StartIndex replaces it.
            base.OnSearchForVirtualItem(e);

            if (this.VirtualSearchTextSupport == true)
            {
                // Tests one row and reports whether e.Index now points at a match; reading
                // Items[i] in virtual mode asks RetrieveVirtualItem for the row. The main text
                // matches on an ordinal, case-insensitive prefix. Subitems, index 0 included,
                // match on equal text or, for prefix searches, on a culture-aware,
                // case-insensitive prefix.
                Func<int, bool> searchingForwardFunction = (i) =>
                {
                    if (this.Items[i].Text.StartsWith(e.Text, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        e.Index = i;
                    }
                    else if (e.IncludeSubItemsInSearch == true)
                    {
                        for (int j = 0; j < this.Items[i].SubItems.Count; j++)
                        {
                            ListViewItem.ListViewSubItem listViewSubItem = this.Items[i].SubItems[j];
                            if (string.Equals(e.Text, listViewSubItem.Text, StringComparison.OrdinalIgnoreCase) == true)
                            {
                                e.Index = i;
                            }
                            else if (e.IsPrefixSearch == true &&
                                CultureInfo.CurrentCulture.CompareInfo.IsPrefix(listViewSubItem.Text, e.Text,
                                     CompareOptions.IgnoreCase) == true)
                            {
                                e.Index = i;
                            }
                        }
                    }
                    return (0 <= e.Index);
                };

                // 開始位置から要素を走査する
                for (int i = e.StartIndex; i < this.VirtualListSize; i++)
                {
                    if (searchingForwardFunction(i) == true)
                    {
                        return;
                    }
                }
                for (int i = 0; i < e.StartIndex; i++)
                {
                    if (searchingForwardFunction(i) == true)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// OnColumnClick
        /// </summary>
        /// <param name="e">ColumnClickEventArgs</param>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            // Focus is taken first. When focus does not land in this control, the click is dropped
            // before base raises ColumnClick, so no marking or sorting happens.
            Focus();
            if (this.ContainsFocus == false) return;

            base.OnColumnClick(e);

            // A click on the column already marked Ascending gives Descending; any other click,
            // including a repeat on a Descending column, gives Ascending. Clicking column 2 three
            // times yields Ascending, Descending, Ascending.
            SortOrder order = SortOrder.Ascending;
            // カラムが同じで、ソート順が昇順ならば降順にする
            if (this.m_Comparer.ColumnIndex == e.Column &&
                this.m_Comparer.Order == SortOrder.Ascending)
            {
                order = SortOrder.Descending;
            }
            // マーキングを行う
            SetMarking(e.Column, order);

            // ListView.Sort throws in virtual mode, so a virtual list only gets the new marking.
            if (this.VirtualMode == false)
            {
                // ソートを行う
                Sort();
            }
        }

        /// <summary>
        /// Comparerでソートする
        /// </summary>
        public new void Sort()
        {
            // Setting the base sorter makes ListView sort the items with m_Comparer, which carries
            // the column and order from SetMarkingCore. The sorter is then set back to null so it
            // is not left on the base. m_IsInternalSpecifiedNull is true only for that clearing
            // assignment.
            if (m_IsDefaultComparerChenged == false)
            {
                base.ListViewItemSorter = m_Comparer;
                m_IsInternalSpecifiedNull = true;
                base.ListViewItemSorter = null;
                m_IsInternalSpecifiedNull = false;
            }
            else
            {
                // Once a comparer of another type has been assigned through ListViewItemSorter,
                // sorting uses the base's current sorter, and the column and order in m_Comparer
                // are not applied by this path.
                base.Sort();
            }
        }

        /// <summary>
        /// OnFontChanged
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // m_Factor holds the factor from the latest ScaleControl call. Each column width is
            // multiplied by its Width part and truncated: with a factor of 1.25, a 100 px column
            // becomes 125 px and a 75 px column becomes 93 px. A factor of exactly 1, or none
            // recorded, leaves the columns alone.
            if (this.ColumnFontScaling == true && m_Factor != SizeF.Empty && m_Factor.Width != 1)
            {
                foreach (ColumnHeader column in this.Columns)
                {
                    column.Width = (int)(column.Width * m_Factor.Width);
                }
                // Raised after the widths change, so Resize handlers see the rescaled columns.
                this.OnResize(EventArgs.Empty);
            }
            // Cleared on every font change, so a later change with no ScaleControl call before it
            // does not rescale again.
            m_Factor = SizeF.Empty;
        }

        /// <summary>
        /// ScaleControl
        /// </summary>
        /// <param name="factor">SizeF</param>
        /// <param name="specified">BoundsSpecified</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Only recorded here; OnFontChanged applies it to the column widths when
            // ColumnFontScaling is on.
            m_Factor = factor;
            base.ScaleControl(factor, specified);
        }

        private int MinResizableWidth
        {
            // リサイザー矢印が出なくなるピクセル数
            get { return 100; }
        }

        /// <summary>
        /// True between ColumnWidthChanging and ColumnWidthChanged. ResizeColumns does nothing
        /// while it is set, so a width change in progress is not overridden.
        /// </summary>
        private bool UserColumnWidthChanging { get; set; }

        /// <summary>
        /// SetBoundsCore
        /// </summary>
        /// <seealso cref="ListView.SetBoundsCore"/>
        protected override void SetBoundsCore
        (int x,
        int y,
        int width,
        int height,
        BoundsSpecified specified)
        {
            // When the control shrinks, the stretched column is narrowed first against the new
            // width, so it is already small when the base applies the smaller bounds. After the
            // base call it is fitted again against the final client size.
            if (width < this.m_WidthCache)
            {
                this.ResizeColumns(width);
            }
            base.SetBoundsCore(x, y, width, height, specified);
            this.ResizeColumns(width);
            // The actual Width is cached rather than the requested one, because the base can clamp
            // the bounds (for example to MinimumSize); the next call compares against this value
            // to detect shrinking.
            this.m_WidthCache = this.Width;
        }

        /// <summary>
        /// OnColumnWidthChanging
        /// </summary>
        /// <param name="e">ColumnWidthChangingEventArgs</param>
        /// <seealso cref="ListView.OnColumnWidthChanging"/>
        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            this.UserColumnWidthChanging = true;
            base.OnColumnWidthChanging(e);
        }

        /// <summary>
        /// OnColumnWidthChanged
        /// </summary>
        /// <param name="e">ColumnWidthChangedEventArgs</param>
        /// <seealso cref="ListView.OnColumnWidthChanged"/>
        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            this.UserColumnWidthChanging = false;
        }

        /// <summary>
        /// Public entry point that fits the stretched column to the current Width; WndProc also
        /// calls it on WM_NCCALCSIZE.
        /// </summary>
        public void ResizeColumn()
        {
            this.ResizeColumns(this.Width);
        }

        /// <summary>
        /// カラムの幅を調整します。
        /// </summary>
        private void ResizeColumns(int width)
        {
            #region DesignMode対策

            if (this.Parent == null) return;
            if (this.IsHandleCreated == false || this.View != System.Windows.Forms.View.Details) return;

            #endregion DesignMode対策

            if (this.Columns == null || this.Columns.Count == 0) return;
            // An index of -1, or one past the last column, is ignored rather than rejected, so
            // ResizeColumnIndex can be set before the columns are added.
            if (this.ResizeColumnIndex < 0 || this.ResizeColumnIndex > this.Columns.Count - 1) return;

            if (this.UserColumnWidthChanging == true) return;

            // dw is the space that the frame and any vertical scroll bar take, measured from the
            // current size. For example, Width 500 and ClientSize.Width 479 give dw 21. With the
            // other columns at 150 and 120 and width 500, the stretched column gets 500 - 21 - 270
            // = 209 px; if the others sum to 400, the result of 79 is raised to MinResizableWidth,
            // which is 100.
            int dw = this.Width - this.ClientSize.Width;
            int newWidth = width - dw - this.GetNonResizeColumnsWidth();

            if (newWidth < this.MinResizableWidth)
            {
                newWidth = this.MinResizableWidth;
            }

            this.Columns[this.ResizeColumnIndex].Width = newWidth;

            // After the clamp the columns can still be wider than the client area, so the
            // horizontal bar is hidden only when they fit.
            if (this.GetTotalColumnWidth() <= this.ClientSize.Width)
            {
                ShowScrollBar(this.Handle, SB_HORZ, false);
            }
        }

        #region GetColumnsWith

        /// <summary>
        /// カラム合計幅
        /// </summary>
        /// <returns>int</returns>
        private int GetTotalColumnWidth()
        {
            // Column幅の取得
            return this.Columns.Cast<ColumnHeader>().Sum(c => c.Width);
        }

        /// <summary>
        /// リサイズ対象カラムを除いた幅
        /// </summary>
        /// <returns>int</returns>
        private int GetNonResizeColumnsWidth()
        {
            // 本来のカラム幅を取得する
            return this.Columns.Cast<ColumnHeader>().Sum(c => c.Index != this.ResizeColumnIndex ? c.Width : 0);
        }

        #endregion GetColumnsWith

        /// <summary>
        /// マウス移動イベント
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.View != System.Windows.Forms.View.Details) return;
            if (this.ToolTipVisible == false) return;

            // 一定距離以上移動したらツールチップを非表示にし
            // 現在座標を記憶する

            Point curPos = e.Location;

            // Euclidean distance from the point where the tooltip was last evaluated. With
            // BaseHeight 20 the threshold is 10: a move from (0,0) to (6,8) is exactly 10 and does
            // nothing, while a move to (9,9) is about 12.7 and re-evaluates. The cached point
            // moves only when the threshold is passed, so small moves add up until they cross it.
            double xDiff = Math.Pow(curPos.X - m_MousePointCache.X, 2);
            double yDiff = Math.Pow(curPos.Y - m_MousePointCache.Y, 2);
            double distance = Math.Sqrt(xDiff + yDiff);

            if ((this.m_SizeUnit.BaseHeight / 2) < distance)
            {
                // ShowTipHelp returns true when it shows a tip or the same cell's tip is already
                // up; any other result hides the tip.
                if (ShowTipHelp(e.X, e.Y) == false)
                {
                    ClearToolTip();
                }
                m_MousePointCache = curPos;
            }
        }

        /// <summary>
        /// マウス移動イベント
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control always closes the tip, even while ToolTipVisible is off.
            ClearToolTip();
        }

        /// <summary>ToolTipの表示状態、表示アイテムの管理</summary>
        private Point m_MousePointCache = Point.Empty;

        /// <summary>
        /// 省略表示されているテキストをツールチップで表示します。
        /// </summary>
        private bool ShowTipHelp(int x, int y)
        {
            ListViewHitTestInfo test;

            // An exception from HitTest is treated as no cell under the pointer.
            try
            {
                test = this.HitTest(x, y);
            }
            catch
            {
                return false;
            }

            if (test.Item == null) return false;
            if (test.SubItem == null) return false;

            int row = test.Item.Index;
            // col is the subitem position and also indexes Columns below; row and col together
            // identify the cell whose tip is showing.
            int col = test.Item.SubItems.IndexOf(test.SubItem);
            string itemText = test.SubItem.Text;

            if (String.IsNullOrEmpty(itemText))
            {
                return false;
            }

            Point cellPosition = new Point(col, row);
            // For the cell whose tip is already showing, success is reported without calling Show
            // again, so the tip does not jump along with the pointer.
            if (cellPosition == m_ToolTipItemPos)
            {
                return true;
            }
            Rectangle cellRect = test.SubItem.Bounds;

            if (cellRect.X == 0)
            {
                // 先頭カラムの場合
                // チェックイメージとアイコンイメージの表示幅を除く
                IEnumerable<ListViewItem.ListViewSubItem> subtems = test.Item.SubItems.Cast<ListViewItem.ListViewSubItem>();
                cellRect.Width -= subtems.Sum(subItem => subItem.Bounds.X == 0 ? 0 : subItem.Bounds.Width);
            }

            // サブアイテムの場合はサブアイテムのテキストの幅と比較する。
            // サブアイテムのない項目の長さをもとにテキストが省略されているかどうかを判断すると
            // 見た目の実際の文字長より先にツールチップが表示されてしまう場合があるため。
            if (CalcItemMinWidth((col != 0), itemText) <= this.Columns[col].Width)
            {
                return false;
            }

            // The tip is placed just under the cell's bottom edge, at the pointer's x plus half
            // the cursor width. It is shown only when CalcItemMinWidth exceeds the column's width.
            int ty = cellRect.Top + cellRect.Height;
            // With the limit on, text over 100 characters is cut: 130 characters become the first
            // 100 plus " ...", 104 in all.
            if (this.ToolTipTextLengthLimited == true &&
                itemText.Length > 100)
            {
                itemText = itemText.Substring(0, 100) + " ...";
            }

            this.m_ToolTip.Show(itemText, this,
                new Point(x + this.Cursor.Size.Width / 2, ty));

            // Remembered so that later moves inside the same cell keep the tip without showing it
            // again.
            m_ToolTipItemPos = cellPosition;
            return true;
        }

        /// <summary>
        /// ツールチップのテキストの長さを制限するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("ツールチップのテキストの長さを制限するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool ToolTipTextLengthLimited { get; set; } = true;

        /// <summary>
        /// 指定文字列表示に必要な幅を計算します。
        /// </summary>
        /// <param name="subItem">サブアイテムの場合はtrue、サブアイテムがない場合はfalse</param>
        /// <param name="itemText">計算対象文字列</param>
        private int CalcItemMinWidth(bool subItem, string itemText)
        {
            int itemLength;
            // An unparented, throwaway ListView with the same Font and CheckBoxes measures the
            // text by auto-sizing a column to its content. A new one is built on each call and
            // disposed once the width is read.
            using (ListView tempListVieww = new ListView())
            {
                tempListVieww.View = View.Details;
                tempListVieww.Font = this.Font;
                tempListVieww.CheckBoxes = this.CheckBoxes;
                if (subItem == true)
                {
                    // 計算対象列まで進んだ時にツールチップを表示したい。
                    // そのため自動調整用文字列は計算対象文字列を含む必要がある。
                    // 他の計算が正確で無いため、自動調整用文字列の調整がシビアで、
                    // そのため先頭列のサブアイテムに計算対象文字列を登録した。

                    // 先頭ダミー列
                    ColumnHeader ch = new ColumnHeader("");
                    tempListVieww.Columns.Add(ch);
                    // 計算対象とする最初のカラム
                    ColumnHeader ch2 = new ColumnHeader("");
                    tempListVieww.Columns.Add(ch2);

                    ListViewItem l = new ListViewItem("");
                    l.SubItems.Add(itemText);
                    tempListVieww.Items.Add(l);


                    // ダミー列をリサイズする
                    tempListVieww.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                    // For a subitem, the text sits in column 1 behind an empty column 0, so the
                    // measured width is that of a plain subitem column, without the checkbox space
                    // that column 0 would add.
                    itemLength = tempListVieww.Columns[1].Width;
                }
                else
                {
                    // 先頭ダミー列
                    ColumnHeader ch = new ColumnHeader("");
                    tempListVieww.Columns.Add(ch);

                    // For the first column the text is the item text itself, so the auto-sized
                    // width includes the checkbox space when CheckBoxes is on.
                    ListViewItem l = new ListViewItem(itemText);
                    tempListVieww.Items.Add(l);

                    // ダミー列をリサイズする
                    tempListVieww.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);

                    // サブアイテムがない場合は境界線とマージンを引く
                    itemLength = tempListVieww.Columns[0].Width - 2;
                }
            }
            return itemLength;
        }

        /// <summary>
        /// ToolTipが表示されているかどうか
        /// </summary>
        private Point? m_ToolTipItemPos = default(Point?);

        /// <summary>
        /// ツールチップを閉じます。
        /// </summary>
        private void ClearToolTip()
        {
            // m_ToolTipItemPos is reset together with the hide, so ShowTipHelp does not treat the
            // next hover over the same cell as already shown.
            if (this.m_ToolTip != null)
            {
                this.m_ToolTip.Hide(this);
                this.m_ToolTipItemPos = default(Point?);
            }
        }

        #endregion Overrids

        #endregion

        #region カラム幅調整

        /// <summary>
        /// カラム幅を変更します
        /// </summary>
        public void AdjustColumnWidth()
        {
            // Widens each column to fit its header text; columns that are already wider stay as
            // they are.
            for (int i = 0; i < this.Columns.Count; i++)
            {
                this.SetColumnWidth(i);
            }
        }

        /// <summary>
        /// カラム幅を変更
        /// </summary>
        public void AdjustColumnWidth(int columnIndex)
        {
            // -1 means every column; anything below -1, or at or past Columns.Count, throws
            // ArgumentOutOfRangeException. With 3 columns, the accepted values are 0 to 2 and -1.
            if (columnIndex < -1 ||
                this.Columns.Count <= columnIndex)
            {
                throw new ArgumentOutOfRangeException();
            }
            else if (columnIndex == -1)
            {
                AdjustColumnWidth();
            }
            else
            {
                this.SetColumnWidth(columnIndex);
            }
        }

        /// <summary>
        /// 最小幅
        /// </summary>
        private const int MinimumColumnWidth = 50;
        /// <summary>
        /// カラム幅を変更
        /// </summary>
        private void SetColumnWidth(int columnIndex)
        {
            // ヘッダーのテキストサイズを取得
            ColumnHeader header = this.Columns[columnIndex];
            // Only the header text is measured, not the cell contents, using the control's font.
            int width = TextRenderer.MeasureText(header.Text, this.Font).Width;

            // Padding is added to the measured width: 14 before Vista and 8 from Vista on. A
            // further 30 is added when SortMarkEnabled is on and either the system is Windows 2000
            // or later but before Vista, or, from Vista on, visual styles are not supported.
            if (OperationSystemExtension.IsWindowsVistaOrLater(Environment.OSVersion) == false)
            {
                // カラム幅調整時に境界線の幅を考慮していないため追加している
                // Vista以外
                width += 14;

                // ソートマーク有効時
                if (OperationSystemExtension.IsWindows2000OrLater(Environment.OSVersion) == true &&
                    this.SortMarkEnabled == true)
                { width += 30; }
            }
            else
            {
                // Vista以降
                width += 8;

                if (VisualStyleRenderer.IsSupported == false &&
                    this.SortMarkEnabled == true)
                {
                    width += 30;
                }
            }

            // あまりに小さい値を指定すると画面端まで伸びてしまうため
            // ここでからくりを用意しておく
            if (width < TormetoListView.MinimumColumnWidth)
            {
                // For example, a 30 px header text on Vista with visual styles gives 38, which is
                // raised to the 50 px floor, while a 90 px text gives 98.
                width = TormetoListView.MinimumColumnWidth;
            }

            // The width only grows: a column at 120 px keeps 120 when 98 is computed, while one at
            // 60 px becomes 98.
            if (header.Width < width)
            {
                header.Width = width;
            }
        }

        #endregion カラム幅調整

        #region

        #region マーキング自動化

        /// <summary>
        /// WinOSのバージョンチェック
        /// </summary>
        /// <remarks>
        /// ColumnHeaderイベントハンドラが反応しない書くのが、Win95/98/NT
        /// </remarks>
        private bool CanMarked
        {
            get
            {
                // Without a handle there is no header to message, and systems earlier than Windows
                // 2000 are excluded as well.
                if (this.IsHandleCreated == false) return false;
                if (OperationSystemExtension.IsEarlierThanWindows2000(Environment.OSVersion)) return false;
                return true;
            }
        }

        /// <summary>
        /// ヘッダー情報
        /// </summary>
        private IntPtr GetHeaderInfo
        {
            get
            {
                // Read anew through LVM_GETHEADER on each access, so it follows any recreation of
                // the handle.
                return Win32Native.SendMessage(this.Handle, Win32Message.LVM_GETHEADER,
                    IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// ソート方向の表示を解除する
        /// </summary>
        public void ClearMarking()
        {
            // Marks no column (index -1), so every written header item loses its arrow. While
            // enabled, m_Comparer ends at -1 with order None; while disabled it stores -1 with the
            // Sorting value. The temp fields are reset afterwards because SetMarkingCore rewrites
            // them while it walks the columns.
            this.SetMarking(-1, this.Sorting, true);
            this.m_TempOrder = SortOrder.None;
            this.m_TempIndex = -1;
        }

        /// <summary>
        /// ディスプレイのソート表示のみ解除する
        /// </summary>
        private void ClearMarkingOnlyDisplay()
        {
            // Saves the comparer state, strips the arrows by marking column -1, then restores the
            // state so that SetMarking can later redraw the same arrow. It calls SetMarkingCore
            // directly, so the Enabled check in SetMarking does not apply.
            int column = this.m_Comparer.ColumnIndex;
            SortOrder order = this.m_Comparer.Order;
            this.SetMarkingCore(-1, this.Sorting, true);
            this.m_Comparer.ColumnIndex = column;
            this.m_Comparer.Order = order;
        }

        /// <summary>
        /// マーキング設定
        /// </summary>
        private void SetMarking()
        {
            // Re-applies the stored column and order with header writes turned on; used whenever
            // the arrows should become visible again.
            this.SetMarking(this.m_Comparer.ColumnIndex, this.m_Comparer.Order, true);
        }

        /// <summary>
        /// マーキング設定
        /// </summary>
        /// <param name="index">カラムインデックス</param>
        /// <param name="order">ソート方向</param>
        public void SetMarking(int index, SortOrder order)
        {
            this.SetMarking(index, order, true);
        }

        /// <summary>
        /// マーキング設定
        /// </summary>
        /// <param name="index">カラムインデックス</param>
        /// <param name="order">ソート方向</param>
        /// <param name="setSort">ソートを行う場合はtrue。
        /// 表示の更新のみ行う場合はfalse。</param>
        internal void SetMarking(int index, SortOrder order, bool setSort)
        {
            // While disabled, the column and order are stored as given, with no mapping of None
            // and no header change; SetMarking() applies them once the control is enabled.
            if (this.Enabled == false)
            {
                this.m_Comparer.ColumnIndex = index;
                this.m_Comparer.Order = order;
            }
            else
            {
                this.SetMarkingCore(index, order, setSort);
            }
        }

        /// <summary>
        /// マーキング設定
        /// </summary>
        /// <param name="index">カラムインデックス</param>
        /// <param name="order">ソート方向</param>
        /// <param name="setSort">ソートを行う場合はtrue。
        /// 表示の更新のみ行う場合はfalse。</param>
        private void SetMarkingCore(int index, SortOrder order, bool setSort)
        {
            // Without a handle, or on a system before Windows 2000, this returns before touching
            // m_Comparer, so the requested column and order are not stored.
            if (this.CanMarked == false) return;

            IntPtr header = this.GetHeaderInfo;

            int markingIndex = -1;
            SortOrder markingSortOrder = SortOrder.None;
            for (int i = 0; i < this.Columns.Count; i++)
            {
                // Each header item is rebuilt from CreateHeader with its sort flags stripped, so
                // among the items written, at most the one at index carries an arrow.
                HeaderItem headerItem = this.CreateHeader(i);
                ListViewColumnFormat format = headerItem.Format;
                headerItem.Format &= ~
                    (ListViewColumnFormat.SortDown | ListViewColumnFormat.SortUp);

                if (i == index)
                {
                    // Order mapping for the chosen column: Descending stays Descending and
                    // Ascending stays Ascending. None becomes Descending when the built format has
                    // the DefaultOrder bit, and Ascending otherwise.
                    if ((order == SortOrder.None && ((format & ListViewColumnFormat.DefaultOrder) > 0)) ||
                        (order == SortOrder.Descending))
                    {
                        headerItem.Format |= ListViewColumnFormat.SortDown;
                        markingSortOrder = SortOrder.Descending;
                    }
                    else
                    {
                        headerItem.Format |= ListViewColumnFormat.SortUp;
                        markingSortOrder = SortOrder.Ascending;
                    }
                    markingIndex = index;
                }
                // Header items are written only when setSort is true and arrows are enabled.
                // m_TempIndex ends at the last column index, and m_TempOrder at the order decided
                // up to that point, which is the marked order whenever index is in range.
                if (setSort == true && this.SortMarkEnabled == true)
                {
                    // ピクトグラム表示
                    TormetoListView.SetMarkingCore(header, i, headerItem);

                    // 情報記憶
                    this.m_TempOrder = markingSortOrder;
                    this.m_TempIndex = i;
                }
            }
            // An index of -1, or one out of range, leaves markingSortOrder at None, so m_Comparer
            // reads (index, None); ClearMarking on an enabled control ends at (-1, None).
            this.m_Comparer.ColumnIndex = index;
            this.m_Comparer.Order = markingSortOrder;
            if (SortMarkEnabled == true)
            {
                // A list-view message carrying the marked column as wParam, sent only while arrows
                // are enabled; -1 is passed when no column is marked.
                Win32Native.SendMessage(this.Handle, 4236u, (IntPtr)markingIndex, IntPtr.Zero);
            }
            // Refresh invalidates and repaints at once, so the header and rows show the new state
            // before this method returns.
            this.Refresh();
        }

        /// <summary>
        /// ColumnHeader作成
        /// </summary>
        /// <param name="count">index</param>
        /// <returns>HeaderItem</returns>
        private HeaderItem CreateHeader(int count)
        {
            HeaderItem item = new HeaderItem();

            // The format combines the string flag, any arrow recorded in m_TempIndex and
            // m_TempOrder, and the column's TextAlign; Mask is set to HeaderItemMask.Format.
            item.Format |= ListViewColumnFormat.String;
            item.Mask = HeaderItemMask.Format;

            if (count == this.m_TempIndex)
            {
                if (this.m_TempOrder == SortOrder.Ascending)
                {
                    item.Format |= ListViewColumnFormat.SortUp;
                }
                else if (this.m_TempOrder == SortOrder.Descending)
                {
                    item.Format |= ListViewColumnFormat.SortDown;
                }
            }
            ColumnHeader header = this.Columns[count];
            if (header.TextAlign == HorizontalAlignment.Left)
            {
                item.Format |= ListViewColumnFormat.Left;
            }
            else if (header.TextAlign == HorizontalAlignment.Center)
            {
                item.Format |= ListViewColumnFormat.Center;
            }
            else if (header.TextAlign == HorizontalAlignment.Right)
            {
                item.Format |= ListViewColumnFormat.Right;
            }
            return item;
        }

        /// <summary>
        /// ピクトグラム表示
        /// </summary>
        /// <param name="header">IntPtr</param>
        /// <param name="count">index</param>
        /// <param name="item">HeaderItem</param>
        private static void SetMarkingCore(IntPtr header, int count, HeaderItem item)
        {
            // The struct is copied into unmanaged memory sized by Marshal.SizeOf and passed with
            // the column index to the header window. It is freed after SendMessage returns,
            // because SendMessage does not return until the window has handled the message.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(item));
            Marshal.StructureToPtr(item, ptr, false);
            Win32Native.SendMessage(header, 4620u, (IntPtr)count, ptr);
            Marshal.FreeHGlobal(ptr);
        }

        #endregion マーキング自動化

        /// <summary>
        /// OnEnabledChanged
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Re-evaluates the effective HideSelection, which is forced to true while the control
            // is disabled.
            this.SetHideSelection();
        }

        /// <summary>
        /// OnParentEnabledChanged
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnParentEnabledChanged(EventArgs e)
        {
            base.OnParentEnabledChanged(e);
            // When the parent is disabled, the arrows are hidden but m_Comparer is kept. When the
            // parent is enabled, SetMarking re-applies them, writing the header only if this
            // control reports Enabled, which is false while any parent is disabled.
            if (this.Parent == null) return;
            if (this.Parent.Enabled == true)
            {
                this.SetMarking();
            }
            else
            {
                this.ClearMarkingOnlyDisplay();
            }
        }

        #endregion

        #region 選択表示

        /// <summary>
        /// 選択状態を表示する。
        /// </summary>
        private void SetHideSelection()
        {
            // Disabled: the selection is always hidden. Enabled: the value from the HideSelection
            // property is passed through.
            base.HideSelection =
            this.Enabled == true
            ? this.HideSelection
            : true;
        }

        /// <summary>
        /// OnItemCheck
        /// </summary>
        /// <param name="ice">ItemCheckEventArgs</param>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);

            // チェックボックス有効かつ複数選択が無効の場合、選択行を変更する。
            if (this.SelectOnCheck == true)
            {
                // Only single-selection lists with checkboxes move the selection to the row whose
                // check changed.
                if (this.CheckBoxes == true && base.MultiSelect == false)
                {
                    Select(ice.Index);
                }
            }
        }

        /// <summary>
        /// 指定行を選択する。
        /// </summary>
        /// <param name="index"></param>
        private void Select(int index)
        {
            // In virtual mode the selection is set through SelectedIndices after clearing the
            // previous one; otherwise the item itself is selected and focused.
            if (this.VirtualMode == true)
            {
                this.SelectedIndices.Clear();
                this.SelectedIndices.Add(index);
            }
            else
            {
                ListViewItem item = this.Items[index];
                item.Selected = true;
                item.Focused = true;
            }
        }

        #endregion

        #region ToolTip
        /// <summary>
        /// GotFocus
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnGotFocus(EventArgs e)
        {
            // フォーカス枠の非表示状態を解除する
            Win32Message.SendMessage(this.Handle, Win32Message.WM_UPDATEUISTATE, Win32Message.MakeParam(Win32Message.UIS_CLEAR, Win32Message.UISF_HIDEFOCUS), 0);

            // Runs after the hide-focus flag has been cleared (UIS_CLEAR with UISF_HIDEFOCUS,
            // wParam 65538), so focus rectangles show even where keyboard cues would otherwise be
            // hidden.
            base.OnGotFocus(e);
        }
        #endregion

        /// <summary>
        /// 指定行数を表示するために必要なコントロールの高さを取得します。
        /// </summary>
        /// <param name="count">行数</param>
        public int CalcHeightByItemsCount(int count)
        {
            // The height is the header plus the row height times count, then room for a horizontal
            // bar, then the frame. For example, a 24 px header, 17 px rows and count 5 give 109;
            // adding a 17 px scroll bar and a 4 px frame gives 130.
            int listViewHeight = this.GetHeaderHeight() + this.GetItemHeight() * count;
            if (this.Scrollable == true)
            {
                // 水平方向スクロールバーの有無を検知
                if (this.ResizeColumnIndex < 0 || this.Columns.Count - 1 < this.ResizeColumnIndex)
                {
                    // Room for the bar is added only when no column stretches (ResizeColumnIndex
                    // is invalid) and the window style currently lacks WS_HSCROLL.
                    if ((Win32Message.GetWindowLong(this.Handle, Win32Message.GWL_STYLE) & Win32Message.WS_HSCROLL) == 0)
                    {
                        listViewHeight += SystemInformation.HorizontalScrollBarHeight;
                    }
                }
            }
            // Height minus ClientRectangle.Height covers the frame and any bars already shown
            // outside the client area.
            listViewHeight += this.Height - this.ClientRectangle.Height;
            return listViewHeight;
        }

        /// <summary>
        /// 項目1行のHeightを取得する（項目がなければフォントと小さいアイコンの高さから求める）
        /// </summary>
        private int GetItemHeight()
        {
            if (0 < this.Items.Count)
            {
                // With items present, the bounds of the first row give the height.
                return this.GetItemRect(0).Height;
            }
            // For an empty list the height is the taller of the font height and the small image
            // height, plus 1; for example, a 12 px font with 16 px images gives 17.
            int imageHeight = (this.SmallImageList != null) ? this.SmallImageList.ImageSize.Height : 0;
            return Math.Max(this.Font.Height, imageHeight) + 1;
        }

        /// <summary>
        /// HeaderのHeightを取得する
        /// </summary>
        private int GetHeaderHeight()
        {
            // The header's height is taken from its window rectangle; 0 is returned when
            // GetWindowRect fails.
            IntPtr headerPr = Win32Message.SendMessage(this.Handle, Win32Message.LVM_GETHEADER, 0, 0);

            RECT pr;
            if (Win32Message.GetWindowRect(new HandleRef(null, headerPr), out pr) == true)
            {
                return (pr.Bottom - pr.Top);
            }
            return 0;
        }

        /// <summary>
        /// WndProc
        /// </summary>
        /// <param name="m">Message</param>
        /// <remarks>オーナドローでのスクロールバー再描画なし</remarks>
        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;
            // On WM_NCCALCSIZE the stretched column is refitted before the base recomputes the
            // non-client area.
            if (msg == WM_NCCALCSIZE)
            {
                this.ResizeColumn();
                base.WndProc(ref m);
                return;
            }
            base.WndProc(ref m);
        }

        #region 独自描画対応 2008-06-12

        /// <summary>シリーズ共通の独自描画を使用するかどうか</summary>
        [Category("PCA表示")]
        [Description("シリーズ製品で共通の独自描画を使用するかどうか")]
        [DefaultValue(false)]
        public bool UseBaseOwnerDraw { get; set; }

        /// <summary>偶数行に代替の背景色を使用するかどうか</summary>
        [Category("PCA表示")]
        [Description("偶数行に代替の背景色を使用するかどうか")]
        [DefaultValue(false)]
        public bool UseAltBackColor { get; set; }

        /// <summary>フォーカスを失っているときの選択行に対する背景色</summary>
        [Category("PCA表示")]
        [Description("フォーカスを失っているときの選択行に対する背景色")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color DeactiveSelectionBackColor { get; set; }

        /// <summary>
        /// ヘッダーを描画する直前に発生します。
        /// </summary>
        /// <param name="e">DrawListViewColumnHeaderEventArgs</param>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            if (this.UseBaseOwnerDraw)
            {
                // With the shared owner draw, headers are drawn by the system; without it,
                // DrawColumnHeader handlers decide how to draw them.
                e.DrawDefault = true;
            }

            base.OnDrawColumnHeader(e);
        }

        /// <summary>
        /// 代替の背景色で使用するブラシ
        /// </summary>
        private Brush m_AltBackBrush = Brushes.AliceBlue;

        // 独自描画設定有効の場合は独自描画を行う

        /// <summary>
        /// OnDrawItem
        /// </summary>
        /// <param name="e">DrawListViewItemEventArgs</param>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (this.UseBaseOwnerDraw)
            {
                // 余白部分は背景描画
                if (e.ItemIndex % 2 == 0 && this.UseAltBackColor && this.m_AltBackBrush != null)
                {
                    DrawAltBlankSpace(e.Graphics, e.Item.Bounds);
                }
            }
            base.OnDrawItem(e);
        }

        /// <summary>
        /// 余白部分は背景描画
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="bounds">描画範囲</param>
        private void DrawAltBlankSpace(Graphics g, Rectangle bounds)
        {
            // 描画開始位置の決定
            Rectangle r = bounds;

            // The strip starts where the columns end and runs to the client edge. For example,
            // columns totalling 300 px in a 450 px client area fill X 300 to 450 at the row's
            // height; when the columns reach past the edge, nothing is drawn.
            int widthTotal = this.Columns.Cast<ColumnHeader>().Sum(col => col.Width);

            // 描画幅の決定
            r.X = widthTotal;
            r.Width = this.ClientRectangle.Width - widthTotal;

            if (0 < r.Width)
            {
                g.FillRectangle(this.m_AltBackBrush, r);
            }
        }

        /// <summary>
        /// カスタム描画を行います。
        /// </summary>
        /// <param name="e">DrawListViewSubItemEventArgsオブジェクト</param>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            if (this.UseBaseOwnerDraw == false)
            {
                // Without the shared owner draw, the base raises DrawSubItem and its handlers
                // paint the cell.
                base.OnDrawSubItem(e);
                return;
            }

            Color foreColor = e.Item.ForeColor;

            // Backgrounds, selection and the focus rectangle are painted first; foreColor may be
            // switched to the highlight text color for a selected row.
            DrawSelectRectangles(e, ref foreColor);

            ListViewItem myLvi = e.Item;
            // BackColor、ForeColor
            int captionItemLeft = 4;
            // Every column of the row that has a subitem is drawn on each subitem event, so the
            // loop reaches all of them whatever e.ColumnIndex is.
            for (int i = 0; i < this.Columns.Count && i < myLvi.SubItems.Count; i++)
            {
                ColumnHeader column = this.Columns[i];
                ListViewItem.ListViewSubItem subItem = myLvi.SubItems[i];
                Rectangle r = subItem.Bounds;

                // Text is cut with an ellipsis, kept to one line, centered vertically, and "&" is
                // shown literally; the horizontal alignment follows the column.
                TextFormatFlags textFormatFlags =
                    TextFormatFlags.EndEllipsis |
                    TextFormatFlags.NoPrefix |
                    TextFormatFlags.SingleLine |
                    TextFormatFlags.VerticalCenter;
                switch (column.TextAlign)
                {
                    case HorizontalAlignment.Center:
                        textFormatFlags |= TextFormatFlags.HorizontalCenter;
                        break;
                    case HorizontalAlignment.Left:
                        textFormatFlags |= TextFormatFlags.Default;
                        break;
                    case HorizontalAlignment.Right:
                        textFormatFlags |= TextFormatFlags.Right;
                        break;
                }

                // The text of every cell starts 4 px in from its bounds.
                r.X += captionItemLeft;
                r.Width -= captionItemLeft;

                if (i == 0)
                {
                    // Subitem 0 bounds start at the row's left edge, so when column 0 has been
                    // dragged to another display position, its x is moved right by the widths of
                    // the columns shown before it. With neither checkboxes nor images, the 4 px
                    // inset is then taken back.
                    if (0 < column.DisplayIndex)
                    {
                        r.X = r.X + Columns.Cast<ColumnHeader>().Where(x => x.DisplayIndex < column.DisplayIndex).Sum(x => x.Width);
                        if (this.CheckBoxes == false && this.SmallImageList == null)
                        {
                            // CheckBox、SmallImage非表示時は表示位置が「4」のため
                            r.X -= captionItemLeft;
                        }
                    }

                    if (this.CheckBoxes == true)
                    {
                        #region Draw CheckBoxes

                        // The checkbox is centered vertically in the row and clipped to the column
                        // when the column is too narrow for the glyph plus 7 px. Text then starts
                        // 3 px (7 - 4) after the glyph: with a 13 px glyph, r.X moves 16 px and
                        // the width becomes the column width minus 20.
                        int left = 7;
                        CheckBoxState state =
                            myLvi.Checked
                            ? CheckBoxState.CheckedNormal
                            : CheckBoxState.UncheckedNormal;

                        Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, state);

                        int y = myLvi.Bounds.Y + (r.Height - glyphSize.Height) / 2;

                        Point point = new Point(r.X, y);

                        if (column.Width > glyphSize.Width + left)
                        {
                            CheckBoxRenderer.DrawCheckBox(e.Graphics, point, state);
                        }
                        else
                        {
                            Rectangle bounds = default(Rectangle);
                            bounds.Location = point;
                            bounds.Height = r.Height;
                            bounds.Width = column.Width - captionItemLeft;
                            e.Graphics.SetClip(bounds);
                            CheckBoxRenderer.DrawCheckBox(e.Graphics, point, state);
                            e.Graphics.ResetClip();
                        }

                        r.X += glyphSize.Width + (left - captionItemLeft);
                        r.Width = column.Width - (glyphSize.Width + left);

                        #endregion Draw CheckBoxes
                    }
                    else
                    {
                        // Subitem 0 bounds span the whole row, so the width is cut back to the
                        // column's own width.
                        r.Width = column.Width;
                    }

                    if (this.SmallImageList != null)
                    {
                        #region Draw SmallImages

                        Size size = this.SmallImageList.ImageSize;

                        int imageIndex = -1;

                        // ImageIndex is used when it is within the list's range; otherwise a
                        // non-empty ImageKey is looked up, and a missing key (-1) skips drawing.
                        if (e.Item.ImageIndex >= 0 &&
                            this.SmallImageList.Images.Count > e.Item.ImageIndex)
                        {
                            imageIndex = e.Item.ImageIndex;
                        }
                        else if (string.IsNullOrEmpty(e.Item.ImageKey) == false)
                        {
                            imageIndex = this.SmallImageList.Images.IndexOfKey(e.Item.ImageKey);
                        }
                        if (imageIndex != -1)
                        {
                            Rectangle imagePoint = new Rectangle(r.Location, size);

                            // When the row and image heights differ, the image is centered
                            // vertically: a 24 px row with 16 px images places it 4 px down.
                            if (r.Height != imagePoint.Height)
                            {
                                imagePoint.Y = r.Y + (r.Height - imagePoint.Height) / 2;
                            }

                            // The image is drawn whole when its right edge is inside column.Width,
                            // cropped to column.Width minus its left when only its left edge is,
                            // and not drawn otherwise. The text still moves right by the image
                            // width in every case.
                            if (column.Width > imagePoint.Right)
                            {
                                this.SmallImageList.Draw(e.Graphics, imagePoint.Location, imageIndex);
                            }
                            else if (column.Width > imagePoint.Left)
                            {
                                this.SmallImageList.Draw(e.Graphics, imagePoint.Location.X, imagePoint.Location.Y, column.Width - imagePoint.Left, imagePoint.Height, imageIndex);
                            }
                        }

                        r.Width -= size.Width;
                        r.X += size.Width;

                        #endregion Draw SmallImages
                    }
                }
                else if (this.FullRowSelect == false)
                {
                    // Without full-row select only the first column keeps the selected foreground;
                    // later cells use WindowText, and that value stays for the rest of the loop.
                    foreColor = SystemColors.WindowText;
                }

                #region DrawText

                // Each cell's own Font is used rather than the control's.
                TextRenderer.DrawText(e.Graphics, subItem.Text, subItem.Font, r, foreColor, textFormatFlags);

                #endregion DrawText
            }

            // Raised after the custom painting, so DrawSubItem handlers draw on top of it.
            base.OnDrawSubItem(e);
        }

        /// <summary>
        /// Paints the backgrounds for one subitem event and returns, through foreColor, the text
        /// color to use. r0 is the area to highlight and r3 the area for the alternate color. r1
        /// and r2 split the highlight around column 0 when full-row select is on and column 0 is
        /// displayed elsewhere, leaving out the checkbox and image lane.
        /// </summary>
        private void DrawSelectRectangles(DrawListViewSubItemEventArgs e, ref Color foreColor)
        {
            Rectangle r = e.Item.Bounds;
            Rectangle r0 = e.Header.Index == 0 ? e.Bounds : Rectangle.Empty;
            Rectangle r1 = Rectangle.Empty;
            Rectangle r2 = Rectangle.Empty;
            Rectangle r3 = e.Bounds;

            int width = 0;
            if (this.CheckBoxes)
            {
                CheckBoxState state = e.Item.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
                Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, state);
                glyphSize.Width += 7;
                // width is the checkbox lane (glyph plus 7 px), capped at the width of column 0.
                width = (this.Columns[0].Width > glyphSize.Width) ? glyphSize.Width : this.Columns[0].Width;
            }

            int sw = 0;
            // sw is the image lane: the image width, plus 4 when no checkbox precedes it, shrunk
            // to what is left of column 0 after the checkbox, or 0 when nothing is left. For
            // example, column 0 at 30 px with a 20 px checkbox lane and a 16 px image gives sw 10,
            // so distwidth is 30.
            if (this.SmallImageList != null)
            {
                sw = this.SmallImageList.ImageSize.Width;
                if (width == 0)
                {
                    sw += 4; // 左の間隔
                }
                if (this.Columns[0].Width > (width + sw))
                {
                    // イメージ表示可能な場合
                    sw = sw;
                }
                else if (this.Columns[0].Width > width)
                {
                    // チェックボックスとイメージの間
                    sw = this.Columns[0].Width - width;
                }
                else
                {
                    // それ以降はイメージを表示しない
                    sw = 0;
                }
            }

            int distwidth = width + sw;
            // Full-row select highlights the whole row minus the checkbox and image lane.
            if (this.FullRowSelect)
            {
                r0 = r;
                r3 = r;

                if (distwidth > 0)
                {
                    int displayIndex = this.Columns[0].DisplayIndex;
                    if (displayIndex == 0)
                    {
                        r0.Width -= distwidth;
                        r0.X += distwidth;
                    }
                    else
                    {
                        // When column 0 has been moved, r1 covers the row from its start up to
                        // column 0, and r2 covers from the end of the lane to the row's end. For
                        // example, a row at X 0 that is 400 wide, with 100 px of columns before
                        // column 0 and distwidth 20, gives r1 from X 0 to 100 and r2 at X 120, 280
                        // wide.
                        int sum = this.Columns.Cast<ColumnHeader>().Where(x => x.DisplayIndex < displayIndex).Sum(x => x.Width);
                        r1 = new Rectangle(r0.X, r0.Y, sum - r0.X, r0.Height);
                        int remainingWideth = r0.Width - (sum - r0.X) - distwidth;
                        r2 = new Rectangle(sum + distwidth, r0.Y, remainingWideth, r0.Height);
                    }
                }
            }
            else
            {
                // Without full-row select r0 stays empty for columns other than 0, so only column
                // 0 is highlighted; a moved column 0 is shifted by the widths of the columns
                // displayed before it.
                if (e.Header.Index == 0 && 0 < e.Header.DisplayIndex)
                {
                    r0.X = r0.X + Columns.Cast<ColumnHeader>().Where(x => x.DisplayIndex < e.Header.DisplayIndex).Sum(x => x.Width); ;
                    r3.X = r0.X;
                }
                // With checkboxes, r3 keeps the full cell for the alternate color while r0 loses
                // the checkbox and image lane.
                if (this.CheckBoxes == true && e.Header.Index == 0)
                {
                    // 選択背景は左下の選択背景を使用する。
                    r3 = r0;
                    r0.Width -= distwidth;
                    r0.X += distwidth;
                }
            }

            // 背景カラーの設定
            if (e.ItemIndex % 2 == 0 && this.UseAltBackColor && this.m_AltBackBrush != null)
            {
                // The alternate color on even rows covers r3 when checkboxes are on; otherwise it
                // covers r0, falling back to the event bounds when r0 is empty.
                if (this.CheckBoxes == true)
                {
                    e.Graphics.FillRectangle(this.m_AltBackBrush, r3);
                }
                else
                {
                    e.Graphics.FillRectangle(this.m_AltBackBrush, r0 != Rectangle.Empty ? r0 : e.Bounds);
                }
            }

            // A focused selected row uses Highlight with HighlightText. An unfocused one is
            // painted only when HideSelection is off, with DeactiveSelectionBackColor if set, or
            // otherwise with GrayText and HighlightText.
            if (e.Item.Selected == true)
            {
                // 行選択が有効でなくても選択対象となっている１行は背景を
                // 選択色で塗りつぶす
                if (this.Focused == true)
                {
                    // フォーカス時
                    foreColor = SystemColors.HighlightText;
                    if (r1 == Rectangle.Empty)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, r0);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, r1);
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, r2);
                    }
                }
                else
                {
                    if (this.HideSelection == false)
                    {
                        //  非フォーカス時
                        Color BackColor = this.DeactiveSelectionBackColor;
                        if (BackColor != Color.Empty)
                        {
                            using (SolidBrush sb = new SolidBrush(BackColor))
                            {
                                if (r1 == Rectangle.Empty)
                                {
                                    e.Graphics.FillRectangle(sb, r0);
                                }
                                else
                                {
                                    e.Graphics.FillRectangle(sb, r1);
                                    e.Graphics.FillRectangle(sb, r2);
                                }
                            }

                            // A back color that ColorTool.IsDarker reports as darker at 0.5
                            // switches the text to HighlightText; otherwise the item's own fore
                            // color is kept.
                            if (ColorTool.IsDarker(BackColor, 0.5f) == true)
                            {
                                foreColor = SystemColors.HighlightText;
                            }
                        }
                        else
                        {
                            if (r1 == Rectangle.Empty)
                            {
                                e.Graphics.FillRectangle(SystemBrushes.GrayText, r0);
                            }
                            else
                            {
                                e.Graphics.FillRectangle(SystemBrushes.GrayText, r1);
                                e.Graphics.FillRectangle(SystemBrushes.GrayText, r2);
                            }
                            foreColor = SystemColors.HighlightText;
                        }
                    }
                }
            }

            // The focus rectangle surrounds r0 with 1 px to spare on each side, so it covers the
            // same area as the highlight.
            if (e.Item.Focused)
            {
                // header1の背景のちらつき対策
                e.DrawFocusRectangle(Rectangle.Inflate(r0, 1, 1));
            }
        }

        #endregion 独自描画対応 2008-06-12
    }

    #endregion
}
