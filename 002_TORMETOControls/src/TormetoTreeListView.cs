/*
 * Turns a single-select ListView into an owner-drawn tree grid. Column 0 of each row is drawn
 * indented by the item's Level, followed by optional dotted connector lines, an expander glyph, a
 * checkbox and a small image, with the cell text in the space left over. Mouse and keyboard
 * handlers toggle expansion and check state through hit tests that rebuild the same geometry the
 * drawing uses. Selection changes are deferred with BeginInvoke to OnSelectItemChanging, which
 * raises the cancelable SelectItemChanging and puts back the previous item when a handler cancels.
 * WndProc, SetBoundsCore and ResizeColumns manage column widths, the horizontal scroll bar and
 * tooltips for clipped text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 拡張リストコンポーネント。
    /// </summary>
    /// <remarks>
    /// .net系プロダクトで一貫して使用される「拡張リストビューコントロール」です。
    /// </remarks>
    public partial class TormetoTreeListView : ListView
    {
        #region メンバ変数
        /// <summary>
        /// Wrapper collection returned by the Items property, which hides base.Items. CheckedItems,
        /// ExpandAll and CollapseAll enumerate this wrapper. Drawing, hit testing and width
        /// calculation work on the rows of the underlying ListView instead.
        /// </summary>
        TormetoTreeListViewItemCollection m_Items;
        /// <summary>
        /// Backing field for ShowLines; OnDrawSubItem reads it on every paint of column 0.
        /// </summary>
        bool m_ShowLines;
        /// <summary>
        /// Backing field for ThreeState; CheckChange reads it to decide whether a checked item
        /// moves to Indeterminate or back to Unchecked.
        /// </summary>
        bool m_ThreeState;
        /// <summary>
        /// Re-entry guard that is true only while SelectItemChanging handlers run. A selection
        /// change a handler makes during that time is then ignored by OnSelectItemChanging instead
        /// of raising a nested event.
        /// </summary>
        bool m_InSelectItemChanging;
        /// <summary>
        /// Set by OnMouseDown on a left double click and cleared by OnDoubleClick or by the next
        /// mouse down. While it is set, OnItemCheck keeps the check state unchanged.
        /// </summary>
        bool m_IsLButtonDoubleClick;
        /// <summary>
        /// Item recorded by SelectItem when a cancelled selection is put back. OnMouseUpAsync
        /// selects and focuses it again after a mouse-up, then clears it.
        /// </summary>
        TormetoTreeListViewItem m_FocusTarget;
        /// <summary>
        /// Last selection that was accepted. OnSelectItemChanging compares the new selection
        /// against it and restores it on cancel. Starts as null.
        /// </summary>
        TormetoTreeListViewItem m_PreSelectedItem;
        /// <summary>
        /// Lower bound in pixels for the tree column. It is the floor in OnColumnWidthChanging, the
        /// starting value of both width calculations, and, through MinResizableWidth, the least
        /// width ResizeColumns will assign.
        /// </summary>
        private const int MinTreeColumnWidth = 100;
        private bool m_ColumnFontScaling;
        /// <summary>
        /// Single tooltip shared by every cell. It is created with the components container, so
        /// disposing components in Dispose disposes it too.
        /// </summary>
        private ToolTip m_ToolTip;
        /// <summary>
        /// Cell whose tooltip is showing, stored as (column index, row index). It is null while no
        /// tip is shown, so any cell compares unequal to it.
        /// </summary>
        private Point? m_ToolTipItemPos;
        /// <summary>
        /// Created in OnHandleCreated. OnMouseMove uses its BaseHeight to decide how far the mouse
        /// must move before the tooltip is checked again.
        /// </summary>
        ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// Scale factor stored by ScaleControl. OnFontChanged uses it once for column widths and
        /// then resets it to SizeF.Empty.
        /// </summary>
        private SizeF m_Factor;
        /// <summary>
        /// Control width after the last SetBoundsCore call. The next call compares against it to
        /// tell shrinking from growing. It starts at 0, so the first call takes the growing path.
        /// </summary>
        private int m_WidthCache;
        /// <summary>
        /// Bar identifier passed to ShowScrollBar to select the horizontal scroll bar.
        /// </summary>
        private const int SB_HORZ = 0;

        /// <summary>
        /// Win32 message identifiers checked in WndProc. Header notifications reach the list view
        /// as WM_NOTIFY, and the mouse-button messages are filtered by hit testing.
        /// </summary>
        private const int WM_NOTIFY = 0x004E;
        private const int WM_NCCALCSIZE = 0x0083;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        /// <summary>
        /// Header notification codes come in ANSI (A) and Unicode (W) forms, and WndProc accepts
        /// both.
        /// </summary>
        private const int HDN_DIVIDERDBLCLICKA = -305;
        private const int HDN_DIVIDERDBLCLICKW = -325;
        private const int HDN_ENDTRACKA = -307;
        private const int HDN_ENDTRACKW = -327;

        /// <summary>
        /// Win32 ShowScrollBar; WmNcCalcSize calls it to hide the horizontal bar.
        /// </summary>
        [DllImport("user32")]
        private static extern int ShowScrollBar(IntPtr handle, int wBar, bool bShow);
        
        /// <summary>
        /// -1 means no column follows the control's width. ResizeColumns does nothing for any value
        /// outside 0..Columns.Count-1.
        /// </summary>
        private int m_ResizeColumnIndex = -1;
        private bool m_ToolTipVisible = true;
        /// <summary>
        /// Mouse position at the last tooltip check. It starts at (0,0), so the first move far
        /// enough from the corner triggers a check.
        /// </summary>
        private Point m_MousePointCache = Point.Empty;
        #endregion

        #region 構造体
        /// <summary>
        /// TormetoTreeListViewでのクリックを判定するためのパラメータを
        /// 取得するための構造体
        /// </summary>
        private struct NMHDR
        {
            /// <summary>
            /// Mirrors the Win32 NMHDR header so Message.GetLParam can marshal it from lParam.
            /// </summary>
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            /// <summary>
            /// Notification code. WndProc reads it first to decide whether lParam should be read
            /// again as the larger NMHEADER.
            /// </summary>
            public int code;
        }

        /// <summary>
        /// TormetoTreeListViewでのクリックを判定するためのパラメータを
        /// 取得するための構造体
        /// </summary>
        private struct NMHEADER
        {
            /// <summary>
            /// NMHEADER begins with NMHDR, so the same lParam can be marshalled as either struct.
            /// </summary>
            public NMHDR hdr;
            /// <summary>
            /// Index of the header item, meaning the column, that the notification refers to.
            /// </summary>
            public Int32 iItem;
            public Int32 iButton;
            public IntPtr pitem;
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        public TormetoTreeListView()
        {
            // Must run first: it creates the components container that the tooltip below is
            // registered in, and the expander image lists that drawing and hit testing use.
            InitializeComponent();
            // ListViewその他を初期化
            base.View = System.Windows.Forms.View.Details;      // Viewはデフォルト設定
            // The base setters are used because the new View, OwnerDraw, FullRowSelect and
            // MultiSelect properties of this class are getter-only and hide the base ones.
            base.OwnerDraw = true;                              // OwnerDrawはデフォルト設定
            base.FullRowSelect = true;							// FullRowSelectはデフォルト設定

            this.HeaderStyle = ColumnHeaderStyle.Nonclickable;	// ヘッダクリック不可設定
            base.MultiSelect = false;							// 複数選択禁止
            DoubleBuffered = true;                              // ちらつきを防止

            // StateImageListを表示できるように設定する
            StateImageList = new ImageList() { ImageSize = new System.Drawing.Size(1, 17) };

            // アイテムのコレクションを作る
            m_Items = new TormetoTreeListViewItemCollection(this);

            // ToolTip作成
            m_ToolTip = new ToolTip(components);
        }
        #endregion

        #region イベントタグ
        /// <summary>
        /// 選択アイテムを変更しようとするときに発行されるキャンセル可能なイベント。
        /// </summary>
        [Category("TORMETO")]
        [Description("選択アイテムを変更しようとするときに発行されるキャンセル可能なイベントです。")]
        public event EventHandler<CancelTreeListViewItemEventArgs> SelectItemChanging;

        /// <summary>
        /// ノードが展開された時のイベント。
        /// </summary>
        [Category("TORMETO")]
        [Description("ノードが展開された時に発行されるイベントです。")]
        public event EventHandler<TreeListViewItemEventArgs> AfterExpand;

        /// <summary>
        /// ノードが折りたたまれた時のイベント。
        /// </summary>
        [Category("TORMETO")]
        [Description("ノードが折りたたまれた時に発行されるイベントです。")]
        public event EventHandler<TreeListViewItemEventArgs> AfterCollapse;
        #endregion

        #region プロパティ タグ

        /// <summary>
        /// <para>常にDetailsで表示します。</para>
        /// <para>TormetoTreeListViewの場合はProperty表示時に[PCA表示]タグが消えない様に、デフォルト値の適用を行っています。</para>
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(System.Windows.Forms.View.Details)]
        public new System.Windows.Forms.View View
        {
            // Getter-only, so callers and the designer cannot move the control out of Details; the
            // constructor sets the real base value.
            get { return System.Windows.Forms.View.Details; }
        }

        /// <summary>
        /// <para>常に独自描画を行います。</para>
        /// <para>TormetoTreeListViewの場合はProperty表示時に[PCA表示]タグが消えない様に、デフォルト値の適用を行っています。</para>
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(true)]
        public new bool OwnerDraw
        {
            get { return true; }
        }

        /// <summary>
        /// <para>行選択時は常に行全体を反転表示にします。</para>
        /// <para>TormetoTreeListViewの場合はProperty表示時に[PCA表示]タグが消えない様に、デフォルト値の適用を行っています。</para>
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(true)]
        public new bool FullRowSelect
        {
            get { return true; }
        }

        /// <summary>
        /// ヘッダクリック時の動作設定。
        /// </summary>
        [DefaultValue(ColumnHeaderStyle.Nonclickable)]
        public new ColumnHeaderStyle HeaderStyle
        {
            // Passes straight through to the base property. The DefaultValue attribute matches the
            // Nonclickable value the constructor sets.
            get { return base.HeaderStyle; }
            set
            {
                base.HeaderStyle = value;
            }
        }

        /// <summary>
        /// <para>複数選択を許可しない設定です。</para>
        /// <para>TormetoTreeListViewの場合はProperty表示時に[PCA表示]タグが消えない様に、デフォルト値の適用を行っています。</para>
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public new bool MultiSelect
        {
            get { return false; }
        }

        /// <summary>
        /// 使用禁止。
        /// </summary>
        [Obsolete("使用禁止", true)]
        [System.ComponentModel.Browsable(false)]
        public new System.Windows.Forms.ListView.SelectedListViewItemCollection
            SelectedItems { set { } }

        /// <summary>
        /// リストアイテムを取得するプロパティ。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new TormetoTreeListViewItemCollection Items
        {
            // Returns the wrapper created in the constructor, not the base ListViewItemCollection.
            get { return m_Items; }
        }

        /// <summary>
        /// 選択アイテムを取得するプロパティ。
        /// </summary>
        ///  <remarks>
        /// この親の例が公開する「シングルセレクト」ツリーでは、
        /// SelectedItemのプロパティは、ビューで現在選択されているノードを決定します。
        /// SelectedItemがnullの値であるなら、現在ツリーノードビュー制御では何もノードが選択されません。
        /// </remarks>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TormetoTreeListViewItem SelectedItem
        {
            get
            {
                // With MultiSelect forced off there is at most one selected row. The result is
                // null when nothing is selected or when that row is not a TormetoTreeListViewItem.
                if ((null == base.SelectedItems) ||
                    (0 >= base.SelectedItems.Count))
                {
                    return null;
                }
                return base.SelectedItems[0] as TormetoTreeListViewItem;
            }
        }

        /// <summary>
        /// チェックアイテムを取得するプロパティ。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TormetoTreeListViewItem> CheckedItems
        {
            get
            {
                // A new list is built on every read, so changing it does not change any check
                // state.
                List<TormetoTreeListViewItem> items = new List<TormetoTreeListViewItem>();

                // CheckBoxを表示していない場合、常になし。
                if (CheckBoxes == false)
                {
                    return items;
                }

                // Enumerates through the wrapper collection, so which items appear and in what
                // order depends on that collection. Null entries are skipped.
                foreach (TormetoTreeListViewItem item in Items)
                {
                    if (item != null && item.Checked == true)
                    {
                        items.Add(item);
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// チェックアイテムのindexを取得するプロパティ。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<int> CheckedIndices
        {
            get
            {
                List<int> indices = new List<int>();

                // CheckBoxを表示していない場合、常になし。
                if (CheckBoxes == false)
                {
                    return indices;
                }

                // Reuses CheckedItems, so the indices come in the same order and the list is empty
                // when CheckBoxes is off.
                foreach (TormetoTreeListViewItem item in CheckedItems)
                {
                    indices.Add(item.Index);
                }

                return indices;
            }
        }

        /// <summary>
        /// <para>ノード間を結ぶ線を描画するかどうかを取得または設定する値</para>
        /// <para>既定値はfalse（線を表示しない）です。</para>
        /// </summary>
        [Category("PCA表示")]
        [Description("ノード間を結ぶ線を描画するかどうかを示します。")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(typeof(bool), "false")]
        public bool ShowLines
        {
            get { return m_ShowLines; }
            set
            {
                // Repaints only when the value actually changes; the lines are drawn in
                // OnDrawSubItem.
                if (m_ShowLines != value)
                {
                    m_ShowLines = value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// <para>チェックボックスが２つではなく３つのチェックされた状態を許可するかどうかを取得または設定する値</para>
        /// <para>既定値はfalse（３状態を許可しない）です。</para>
        /// </summary>
        [Category("PCA表示")]
        [Description("チェックボックスが２つではなく３つのチェックされた状態を許可するかどうかを示します。")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(typeof(bool), "false")]
        public bool ThreeState
        {
            get { return m_ThreeState; }
            set
            {
                // Invalidates only on a real change. Check-state cycling in CheckChange reads the
                // new value on the next click.
                if (m_ThreeState != value)
                {
                    m_ThreeState = value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// コントロールのサイズ変更時に連動して変更されるカラムのインデックス
        /// </summary>
        [Category("PCA動作")]
        [Description("コントロールのサイズ変更時に連動して変更されるカラムのインデックス")]
        [System.ComponentModel.DefaultValue(typeof(int), "-1")]
        public int ResizeColumnIndex
        {
            get { return m_ResizeColumnIndex; }
            set
            {
                // Not validated here. An out-of-range index makes ResizeColumns return early, and
                // the new index takes effect on the next SetBoundsCore.
                if (m_ResizeColumnIndex != value)
                {
                    m_ResizeColumnIndex = value;
                }
            }
        }

        /// <summary>
        /// フォント変更時に連動してカラム幅が変更されるかどうか
        /// </summary>
        [Category("PCA動作")]
        [Description("フォント変更時に連動してカラム幅が変更されるかどうか")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ColumnFontScaling
        {
            get { return m_ColumnFontScaling; }
            set
            {
                // Read by OnFontChanged, which scales column widths only when this is true.
                if (m_ColumnFontScaling != value)
                {
                    m_ColumnFontScaling = value;
                }
            }
        }

        private int MinResizableWidth
        {
            // ResizeColumns does not give the resize column a width below this value.
            get { return MinTreeColumnWidth; }
        }

        /// <summary>
        /// Written in the finally block of ResizeColumns: true only when that call assigned a
        /// width. While it is true, WmNcCalcSize hides the horizontal scroll bar.
        /// </summary>
        private bool UserResizing { get; set; }

        /// <summary>
        /// リストデータの末尾が省略表示されているテキストに対してツールチップを表示するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("リストデータの末尾が省略表示されているテキストに対してツールチップを表示する")]
        [System.ComponentModel.DefaultValue(typeof(bool), "true")]
        public bool ToolTipVisible
        {
            get { return m_ToolTipVisible; }
            // Checked only in OnMouseMove. Setting it to false stops new tips from appearing but
            // does not hide one already shown; OnMouseLeave still hides it.
            set { m_ToolTipVisible = value; }
        }

        /// <summary>
        /// フォーカスを失っているときの選択行に対する背景色
        /// </summary>
        [Category("PCA表示")]
        [Description("フォーカスを失っているときの選択行に対する背景色")]
        [System.ComponentModel.DefaultValue(typeof(Color), "Empty")]
        public Color DeactiveSelectionBackColor
        {
            // Color.Empty is the default, and OnDrawSubItem then paints unfocused selected rows
            // with SystemBrushes.Control.
            get;
            set;
        }
        #endregion

        #region オーバーライドメソッド
        /// <summary>
        /// キー入力終了時に動作する処理
        /// </summary>
        /// <param name="e">イベント発生時のキー情報</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+Space is marked handled before the base call, so KeyDown subscribers see it as
            // handled and WinForms does not pass it on to the native list view.
            if (e.KeyCode == Keys.Space && (e.Modifiers & Keys.Control) == Keys.Control)
            {
                e.Handled = true;
            }

            base.OnKeyDown(e);

            // Keyboard handling below needs a focused tree item; without one the key is left to
            // the base handling alone.
            TormetoTreeListViewItem focusTarget = FocusedItem as TormetoTreeListViewItem;
            if (focusTarget == null)
            {
                return;
            }

            // KeyData is compared exactly, so Left or Right pressed with any modifier skips this
            // branch.
            if (e.KeyData == Keys.Left || e.KeyData == Keys.Right)
            {
                // 子要素がある場合
                TormetoTreeListViewItem changedItem = null;
                if (0 < focusTarget.Items.Count)
                {
                    // Right on a collapsed parent expands it, and Left on an expanded parent
                    // collapses it. Setting Handled stops the move to a parent or child below from
                    // also happening on the same key press.
                    if ((!focusTarget.IsExpanded && e.KeyData == Keys.Right) ||
                        (focusTarget.IsExpanded && e.KeyData == Keys.Left))
                    {
                        ToggleExpander(focusTarget);
                        e.Handled = true;
                    }

                    // Right on an already expanded parent moves to the row right after it, which
                    // is taken as its first child. After a toggle this value is also computed, but
                    // Handled is already true so it is not used.
                    if (focusTarget.IsExpanded && e.KeyData == Keys.Right)
                    {
                        changedItem = base.Items[FocusedItem.Index + 1] as TormetoTreeListViewItem;
                    }
                }

                // Left on a collapsed item, or on one without children, moves to its parent. On an
                // expanded parent the collapse above wins because Handled is already set.
                if (e.KeyData == Keys.Left && focusTarget.Parent != null)
                {
                    changedItem = focusTarget.Parent;
                }

                // 親要素に変更する
                if (e.Handled == false && changedItem != null)
                {
                    // Moves focus, then clears the selection and selects the target. The selection
                    // change goes through OnSelectedIndexChanged and so through the cancelable
                    // SelectItemChanging path.
                    FocusedItem = changedItem;

                    SelectedIndices.Clear();
                    changedItem.Selected = true;

                    e.Handled = true;
                    return;
                }
            }
            else if (e.KeyData == Keys.Space)
            {
                // 選択アイテムのチェックを切り替える
                if (CheckBoxes == true && SelectedItem != null)
                {
                    // Flips Checked directly instead of going through CheckChange, so the
                    // ThreeState cycle used for mouse clicks is not applied here.
                    SelectedItem.Checked = !SelectedItem.Checked;
                    e.Handled = true;
                    return;
                }
            }
            else if (e.KeyData == Keys.Return)
            {
                // 選択アイテムの子要素の表示を切り替える
                ToggleExpander(SelectedItem);
            }
        }

        /// <summary>
        /// InputKeyイベントの発生後、ダイアログまたは、
        /// フォームのキー処理をイベントを渡す前に必要かどうかを判別します。
        /// </summary>
        /// <param name="keyData">入力したキー</param>
        /// <returns>プリプロセスされるときに、値を返します。</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Numeric keypad + expands and - collapses the focused item, only when it has children
            // and is not already in that state; returning true consumes the key.
            if (keyData == Keys.Add || keyData == Keys.Subtract)
            {
                // 選択アイテムの子要素の表示を切り替える
                TormetoTreeListViewItem focusTarget = FocusedItem as TormetoTreeListViewItem;
                if (focusTarget != null && 0 < focusTarget.Items.Count)
                {
                    if ((!focusTarget.IsExpanded && keyData == Keys.Add) ||
                        (focusTarget.IsExpanded && keyData == Keys.Subtract))
                    {
                        ToggleExpander(focusTarget);
                        return true;
                    }
                }
            }

            // Numeric keypad * expands the whole subtree of the focused item, and Shift+*
            // collapses it.
            if (keyData == Keys.Multiply || keyData == (Keys.Multiply | Keys.Shift))
            {
                // 選択アイテムのすべての子ノードを表示する
                TormetoTreeListViewItem focusTarget = FocusedItem as TormetoTreeListViewItem;
                if (focusTarget != null)
                {
                    // The Shift bit selects collapse; without it the subtree is expanded.
                    if ((keyData & Keys.Shift) != 0)
                    {
                        focusTarget.CollapseAll();
                    }
                    else
                    {
                        focusTarget.ExpandAll();
                    }

                    // 再描画
                    RedrawItems(FocusedItem.Index, FocusedItem.Index, true);

                    // The key is consumed whenever a focused tree item exists, even if the subtree
                    // was already in the requested state.
                    return true;
                }
            }

            // Any other key, or +/- that changed nothing, goes to the default dialog-key handling.
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// ウィンドウ作成時の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The base call comes first so the handle exists when ControlSizeUnit is built for
            // this control.
            base.OnHandleCreated(e);

            // コントロールのサイズ単位情報を初期化
            m_SizeUnit = new ControlSizeUnit(this);
        }

        /// <summary>
        /// マウスがクリックを押した時の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // ダブルクリック判定
            if (e.Clicks == 2 && e.Button == MouseButtons.Left)
            {
                // Clicks == 2 with the left button marks a double click, so the OnItemCheck call
                // that follows can undo the native check toggle.
                m_IsLButtonDoubleClick = true;
            }
            else
            {
                m_IsLButtonDoubleClick = false;
            }
        }

        /// <summary>
        /// チェック状態が変更された時の処理
        /// </summary>
        /// <param name="ice">イベント引数</param>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            // During a left double click the new value is reset to the current one and
            // base.OnItemCheck is skipped, so the check state stays the same and ItemCheck
            // subscribers are not called.
            if (m_IsLButtonDoubleClick)
            {
                ice.NewValue = ice.CurrentValue;
            }
            else
            {
                base.OnItemCheck(ice);
            }
        }

        /// <summary>
        /// ダブルクリック時の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnDoubleClick(EventArgs e)
        {
            // Clears the flag after subscribers run, so later ItemCheck events are handled
            // normally.
            base.OnDoubleClick(e);

            // ダブルクリックフラグを下ろしておく
            m_IsLButtonDoubleClick = false;
        }

        /// <summary>
        /// クリック時の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // For a left click, the checkbox hit test runs before the expander hit test. Both
            // rebuild the geometry that OnDrawSubItem uses for column 0.
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Left)
            {
                // チェックボックス
                TormetoTreeListViewItem targetItem = IsHitCheckBox(e.Location);
                if (targetItem != null)
                {
                    CheckChange(targetItem);
                }

                // Expander
                targetItem = IsHitExpander(e.Location);
                if (targetItem != null)
                {
                    ToggleExpander(targetItem);
                }
            }
        }

        /// <summary>
        /// ダブルクリック時の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // A left double click outside the checkbox toggles the row under the cursor.
            // ToggleExpander ignores a null row and does nothing visible for a row without
            // children.
            base.OnMouseDoubleClick(e);

            if (e.Button == MouseButtons.Left)
            {
                TormetoTreeListViewItem item = IsHitCheckBox(e.Location);
                if (item == null)
                {
                    item = HitTest(e.Location.X, e.Location.Y).Item as TormetoTreeListViewItem;

                    ToggleExpander(item);
                }
            }
        }

        /// <summary>
        /// マウスのクリックを離したときの後処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // OnMouseUpAsync is posted to run after the current message finishes, so any selection
            // restored by SelectItem is applied after the mouse-up processing is done.
            base.OnMouseUp(e);

            // 後でノードにフォーカスを当てる(マウスアップ処理を終了させるため)
            // インスペクタの表示更新処理を終了されるためBeginInvokeで後処理
            this.BeginInvoke(new MethodInvoker(OnMouseUpAsync));
        }

        /// <summary>
        /// マウスが動いた時の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (View != View.Details || ToolTipVisible == false)
            {
                return;
            }
            Point currentPoint = e.Location;
            // Euclidean distance from the last checked position. For example, from (10,10) to
            // (13,14) it is 5.
            double powX = Math.Pow(currentPoint.X - m_MousePointCache.X, 2);
            double powY = Math.Pow(currentPoint.Y - m_MousePointCache.Y, 2);
            double lenght = Math.Sqrt(powX + powY);   // 2点の距離

            // 現在位置のアイテムとキャッシュ位置のアイテムが同じか判断するため、
            // マウス位置の移動距離がアイテムの縦の長さの半分以上なら
            // ツールチップ表示判定
            if (m_SizeUnit.BaseHeight / 2 < lenght)
            {
                // The tooltip is re-checked only after a move larger than half of BaseHeight. If
                // no tip fits the new cell, any existing tip is hidden.
                if (ShowTipHelp(e.X, e.Y) == false)
                {
                    ClearToolTip();
                }

                // マウス位置をキャッシュ
                m_MousePointCache = currentPoint;
            }
        }

        /// <summary>
        /// マウスがコントロールから離れた時の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            ClearToolTip();
        }

        /// <summary>
        /// ツールチップ表示判定
        /// </summary>
        /// <param name="x">マウスの位置X</param>
        /// <param name="y">マウスの位置Y</param>
        private bool ShowTipHelp(int x, int y)
        {
            ListViewHitTestInfo hit;
            try
            {
                // A failed hit test is treated as no tooltip rather than allowed to escape the
                // mouse handler.
                hit = this.HitTest(x, y);
            }
            catch
            {
                return false;
            }
            // The pointer is not over any cell, for example over empty space below the last row.
            if (hit.Item == null || hit.SubItem == null)
            {
                return false;
            }

            //--- ヒットした場所がアイテムの位置かどうかの判別 ---
            int itemIndex = hit.Item.Index;
            // The sub-item's position within the row is used as the column index for
            // Columns[columnID].
            int columnID = hit.Item.SubItems.IndexOf(hit.SubItem);
            string cellText = hit.SubItem.Text;

            if (string.IsNullOrEmpty(cellText))
            {
                return false;
            }

            // X holds the column and Y the row. Staying on the cell that already shows a tip
            // returns true without showing it again, which avoids flicker.
            Point newItemPosition = new Point(columnID, itemIndex);
            if (newItemPosition == m_ToolTipItemPos)
            {
                return true;
            }

            // Only Top and Height of this rectangle position the tip.
            System.Drawing.Rectangle rect = hit.SubItem.Bounds;

            //Bounds.Xが0のときはツリー列の右から残りの幅を計算する
            if (rect.X == 0)
            {
                // In Details view the first sub-item's Bounds start at X 0 and span the row. The
                // other sub-items' widths are subtracted to leave the first column. For example, a
                // 400 px row with other cells 150 and 100 px wide leaves 150.
                rect.Width = rect.Width - hit.Item.SubItems.Cast<ListViewItem.ListViewSubItem>().Sum(
                    subItem =>
                    {
                        if (subItem.Bounds.X == 0)
                        {
                            return 0;
                        }
                        return subItem.Bounds.Width;
                    });
            }

            // The tree column's needed width depends on indent, expander, checkbox and image as
            // well as text. CalcTreeColumnMinWidth returns at least 100, or -1 for an unknown row,
            // and in both cases a column at least that wide gets no tip.
            if (columnID == 0)
            {
                //TreeColumnに関しては、項目が子ノードか、親ノードかによって幅が異なるので、
                //TreeColumnの幅も考慮する

                if (CalcTreeColumnMinWidth(itemIndex) <= Columns[0].Width)
                {
                    return false;
                }
            }
            else
            {
                //文字列の幅・表示幅を取得しツールチップ
                int strW = TextRenderer.MeasureText(cellText, Font).Width;
                // Text that fits the column width is not truncated by EndEllipsis, so no tip is
                // shown for it.
                if (strW <= Columns[columnID].Width)
                {
                    return false;
                }
            }

            // The tip is placed half a cursor width to the right of the pointer and just below the
            // cell's bottom edge.
            int tipX = x + Cursor.Size.Width / 2;
            int tipY = rect.Top + rect.Height;

            m_ToolTip.Show(cellText, this, new Point(tipX, tipY));
            // Remembers the cell so later moves inside it return early.
            m_ToolTipItemPos = newItemPosition;

            return true;
        }

        /// <summary>
        /// ツールチップの情報をクリア
        /// </summary>
        private void ClearToolTip()
        {
            // Forgetting the position lets the next ShowTipHelp show the tip again, even for the
            // same cell.
            if (m_ToolTip != null)
            {
                m_ToolTip.Hide(this);
                m_ToolTipItemPos = null;
            }
        }

        /// <summary>
        /// SelectedIndexChangedイベント時に行う処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // 後で選択アイテムの更新を行う(選択アイテム変更処理を終了させるため)
            // インスペクタの表示更新処理を終了されるためBeginInvokeで後処理
            this.BeginInvoke(new Action<EventArgs>(OnSelectItemChanging), e);
        }

        /// <summary>
        /// Windowsメッセージを処理します。
        /// </summary>
        /// <param name="m">処理する Windows Message。</param>
        protected override void WndProc(ref Message m)
        {
            // ヘッダからの通知メッセージを処理する。
            if (WM_NOTIFY == m.Msg)
            {
                // Only the NMHDR header is marshalled first; its code decides whether lParam is
                // read again as NMHEADER.
                int nCode = ((NMHDR)m.GetLParam(typeof(NMHDR))).code;

                // Double-clicking the divider of column 0 sets its width from
                // CalculateTreeColumnWidth, so indent, expander, checkbox and image are included.
                // The method then returns, so the native auto-size and the Fixed check in
                // OnColumnWidthChanging do not run. Other columns fall through to base.
                if (HDN_DIVIDERDBLCLICKW == nCode || HDN_DIVIDERDBLCLICKA == nCode)
                {
                    // ダブルクリック
                    NMHEADER nm = (NMHEADER)m.GetLParam(typeof(NMHEADER));

                    if (nm.iItem == 0)
                    {
                        // ColumnIndex=0はプロパティの変更不可が設定されても変更する
                        Columns[nm.iItem].Width = CalculateTreeColumnWidth();
                        return;
                    }
                }
                else if (HDN_ENDTRACKW == nCode || HDN_ENDTRACKA == nCode)
                {
                    // Notifications for columns other than 0, and for a column 0 that is not a
                    // TormetoTreeListViewColumnHeader, always continue to base.
                    NMHEADER nm = (NMHEADER)m.GetLParam(typeof(NMHEADER));

                    // For the tree column, HDN_ENDTRACK is passed on to the base only when the
                    // column is a TormetoTreeListViewColumnHeader with Fixed set. A non-fixed
                    // tree column swallows the notification.
                    if (nm.iItem == 0)
                    {
                        TormetoTreeListViewColumnHeader treeListViewColumn = Columns[nm.iItem] as TormetoTreeListViewColumnHeader;
                        if (treeListViewColumn != null)
                        {
                            if (treeListViewColumn.Fixed == false)
                            {
                                // ColumnIndex=0はプロパティの変更不可が設定されていない場合は通知を処理しない
                                return;
                            }
                        }
                    }
                }
            }

            // アイテムのない位置でのクリックは無視する
            if (WM_RBUTTONDOWN == m.Msg || WM_LBUTTONDOWN == m.Msg || WM_LBUTTONDBLCLK == m.Msg || WM_RBUTTONDBLCLK == m.Msg)
            {
                // For mouse-button messages the low word of lParam is the client X and the high
                // word is Y.
                int x = (int)m.LParam & 0xFFFF;
                int y = ((int)m.LParam >> 16) & 0xFFFF;
                // A click where no row is hit never reaches base.WndProc, so neither the native
                // control nor the mouse event overrides see it, and the selection stays as it is.
                if (HitTest(x, y).Item == null)
                {
                    return;
                }
            }

            // ウィンドウフレームのスクロールバーの非表示を制御
            if (m.Msg == WM_NCCALCSIZE)
            {
                // WmNcCalcSize calls base.WndProc itself, so returning here avoids handling the
                // message twice.
                WmNcCalcSize(ref m);
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// OnColumnWidthChangingイベントが発生したときの処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            // Guards against an index the Columns collection does not hold before reading the
            // column.
            if (0 < Columns.Count && e.ColumnIndex < Columns.Count)
            {
                ColumnHeader column = Columns[e.ColumnIndex];
                bool fixedColumn = false;

                // Only a TormetoTreeListViewColumnHeader can be marked Fixed; plain ColumnHeader
                // columns are never fixed.
                TormetoTreeListViewColumnHeader treeColumn = column as TormetoTreeListViewColumnHeader;
                if (treeColumn != null)
                {
                    fixedColumn = treeColumn.Fixed;
                }

                // A fixed column keeps its current width and the drag is cancelled.
                if (fixedColumn)
                {
                    // 列情報を固定する場合
                    e.NewWidth = column.Width;
                    e.Cancel = true;
                }
                else
                {
                    // The tree column cannot be dragged below 100 px. Dragging it to 80 sets it to
                    // 100 and cancels, so the drag does not go on below the minimum.
                    if (e.ColumnIndex == 0 && e.NewWidth < MinTreeColumnWidth)
                    {
                        // TreeColumnに関しては最小受け幅設定
                        e.NewWidth = MinTreeColumnWidth;
                        column.Width = e.NewWidth;  // 最小幅未満の処理を継続しないように幅をリセット
                        e.Cancel = true;
                    }
                }
            }
            // Runs in every case, so ColumnWidthChanging subscribers see arguments that may
            // already be cancelled or adjusted.
            base.OnColumnWidthChanging(e);
        }

        /// <summary>
        /// ヘッダの描画
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            // Headers keep the system rendering; only item cells are owner-drawn.
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        /// <summary>
        /// アイテムの描画
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // ベースとなる色
            Color itemForeColor = e.Item.ForeColor;

            // Enabled である場合は標準色で背景を描画する
            // Disabled では文字色を灰色に指定しても常に初期化された黒になるため
            // 背景を塗ることで対応する
            if (this.Enabled)
            {
                // When Enabled, the standard background is drawn. When disabled, the row is
                // painted in the Control color instead, because the gray text color is not applied
                // there.
                e.DrawBackground();
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            }

            // アイテムの背景色を塗る
            if (SelectedIndices.Contains(e.ItemIndex))
            {
                // With focus, a selected row gets the Highlight fill, and the text color changes
                // to HighlightText.
                if (Focused == true)
                {
                    // フォーカスを持っている場合はハイライト表示
                    itemForeColor = SystemColors.HighlightText;
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                }
                else if (HideSelection == false)
                {
                    // フォーカスはないが、選択行情報を隠さない設定の場合
                    Color customDeactiveBrushColor = this.DeactiveSelectionBackColor;
                    // Without focus and with HideSelection off, the custom color is used if one is
                    // set. Otherwise the fallback below paints the Control color.
                    if (customDeactiveBrushColor != Color.Empty)
                    {
                        using (SolidBrush myBrush = new SolidBrush(customDeactiveBrushColor))
                        {
                            e.Graphics.FillRectangle(myBrush, e.Bounds);
                        }

                        // When ColorTool.IsDarker reports the custom color as dark at 0.5f, the
                        // text switches to HighlightText.
                        if (TORMETO.BaseFramework.ColorTool.IsDarker(customDeactiveBrushColor, 0.5f) == true)
                        {
                            // 背景色が暗い色の場合は文字色を白にする
                            itemForeColor = SystemColors.HighlightText;
                        }
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    }
                }
            }

            // フォーカス枠の描画
            if ((e.ItemState & ListViewItemStates.Selected) != 0)
            {
                // 指定したBoundsよりも1px大きいRectangleをグラフィックに渡して描画させる
                e.DrawFocusRectangle(Rectangle.Inflate(e.Item.Bounds, 1, 1));
            }

            // 各種情報取得
            ColumnHeader column = Columns[e.ColumnIndex];
            // Cast without a check; the column 0 branch relies on it being a
            // TormetoTreeListViewItem for Level, Items and CheckState.
            TormetoTreeListViewItem listItem = e.Item as TormetoTreeListViewItem;
            // The width of this list's images is the unit for indentation, expander and checkbox
            // slots. IsHitExpander, IsHitCheckBox and both width calculations use the same unit.
            ImageList imageList = ImageListExpander;
            // Non-tree columns draw their text across the whole cell; column 0 replaces this
            // rectangle with what is left after its icons.
            Rectangle drawingDataRect = e.Bounds;

            // TreeColumnの描画
            if (e.ColumnIndex == 0)
            {
                // 子の情報が指定した列の描画範囲になるように制限をかける
                e.Graphics.Clip = new Region(new Rectangle(0, e.Bounds.Top, column.Width, e.Bounds.Height));

                // The clip set just above keeps all tree-column drawing inside the column width,
                // even when an indent is wider than the column.
                int itemLeft = e.Bounds.Left;
                int itemTop = e.Bounds.Top;

                // Expanderの描画位置
                itemLeft += imageList.ImageSize.Width * listItem.Level;
                // Floor of half the image width: 16 gives 8, and 15 gives 7. Connector lines run
                // through this centre of a slot.
                int iconHalfWidth = (int)(Math.Floor(imageList.ImageSize.Width / 2d));
                int itemRectHalfHeight = (int)Math.Floor(e.Bounds.Height / 2d);
                // The row's vertical middle, moved down to an even offset. A row height of 17
                // gives half 8 and offset 8; a height of 19 gives half 9 and offset 10.
                int lineIconTop = e.Bounds.Y + itemRectHalfHeight + itemRectHalfHeight % 2;
                // One pixel of gap after the expander slot; the horizontal connector extends
                // across it.
                int expanderImageMargin = 1;    // 画像の右外部余白（px）

                if (this.ShowLines)
                {
                    // A 1 px black dotted pen with round dash caps is used for all connector
                    // lines.
                    using (Pen lipen = new Pen(Color.Black))
                    {
                        lipen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        lipen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                        lipen.DashOffset = 0;
                        lipen.Width = 1;

                        // たて棒
                        this.DrawParentLine(e, lipen, listItem.Parent, imageList.ImageSize.Width, iconHalfWidth);

                        int lineParentLeft = 0;
                        if (listItem.Parent != null)
                        {
                            // X where the parent's children begin: one slot past the parent's own
                            // indent. With 16 px slots and a level-0 parent, that is Left+16; a
                            // root item uses Left.
                            lineParentLeft = e.Bounds.Left + listItem.Parent.Level * imageList.ImageSize.Width + imageList.ImageSize.Width;
                        }
                        else
                        {
                            lineParentLeft = e.Bounds.Left;
                        }
                        // The connector column is the centre of that slot, Left+24 in the same
                        // example. The vertical part below depends on position: a single root gets
                        // none, a last child or last root runs from top to middle, the first of
                        // several roots runs from middle to bottom, and any other item runs the
                        // full height.
                        int lineLeft = lineParentLeft + iconHalfWidth;

                        // よこ棒
                        e.Graphics.DrawLine(lipen, new Point(lineLeft, lineIconTop), new Point(itemLeft + imageList.ImageSize.Width + expanderImageMargin, lineIconTop));

                        // たて棒
                        if (listItem.Parent == null && listItem.Index == listItem.Owner.Items.Count - 1 && listItem.Owner.Items.Count == 1)
                        {
                            // 一番上のみなら何も描画しない
                        }
                        else if (listItem.Parent != null && listItem.Index == listItem.Parent.Items.Count - 1 ||
                                 listItem.Parent == null && listItem.Index == listItem.Owner.Items.Count - 1)
                        {
                            // 父のアイテムがあり、アイテムが最後のアイテムである、もしくは、父のアイテムがなく、一番上以外ならコネクタを描画し、下を閉じる
                            e.Graphics.DrawLine(lipen, new Point(lineLeft, e.Bounds.Top), new Point(lineLeft, lineIconTop));
                        }
                        else if (listItem.Parent == null && listItem.Index == 0 && 1 < listItem.Owner.Items.Count)
                        {
                            // 父のアイテムがなく、一番上なら、アイテムが１つ以上の場合にコネクタを描画し、下を開く
                            e.Graphics.DrawLine(lipen, new Point(lineLeft, lineIconTop), new Point(lineLeft, e.Bounds.Bottom));
                        }
                        else
                        {
                            // 父のアイテムがあるならコネクタを描画し、下に続ける
                            e.Graphics.DrawLine(lipen, new Point(lineLeft, e.Bounds.Top), new Point(lineLeft, e.Bounds.Bottom));
                        }
                    }
                }

                // 子のいるアイテムのみexpanderを描画
                if (0 < listItem.Items.Count)
                {
                    // Image 0 (minus10.ico) is shown when the item is expanded and image 1
                    // (plus10.ico) when it is collapsed. Only items that have children get a
                    // glyph.
                    Image expaderImage = imageList.Images[listItem.IsExpanded == true ? 0 : 1];
                    // Centres the image vertically, rounding an odd margin up to even. A 17 px row
                    // with a 10 px image gives floor(3.5)=3, then 3+1=4.
                    int vertMargin = (int)Math.Floor(((double)(e.Bounds.Height - imageList.ImageSize.Height) / 2));
                    itemTop += vertMargin + vertMargin % 2;
                    Rectangle newRect = new Rectangle(new Point(itemLeft, itemTop), imageList.ImageSize);
                    e.Graphics.DrawImage(expaderImage, newRect);
                }

                // The cursor advances past the expander slot even when no glyph was drawn, so
                // checkboxes and text of leaf and parent rows at one level line up.
                itemLeft += imageList.ImageSize.Width + expanderImageMargin;

                // チェックボックスの描画
                if (CheckBoxes)
                {
                    // Indeterminate is drawn as MixedHot. IsHitCheckBox uses the same mapping, so
                    // both measure the same glyph size.
                    CheckBoxState cbs = CheckBoxState.UncheckedNormal;
                    if (listItem.CheckState == CheckState.Checked)
                    {
                        cbs = CheckBoxState.CheckedNormal;
                    }
                    else if (listItem.CheckState == CheckState.Indeterminate)
                    {
                        cbs = CheckBoxState.MixedHot;
                    }
                    Size cbsIconSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, cbs);
                    // The checkbox is centred in a slot as wide as an expander image. Horizontal
                    // rounding is down and vertical rounding is up.
                    int cbsMarginWidth = (int)Math.Floor((double)(imageList.ImageSize.Width - cbsIconSize.Width) / 2);
                    int cbsMarginHeight = (int)Math.Ceiling((double)(e.Bounds.Height - cbsIconSize.Height) / 2);

                    CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(itemLeft + cbsMarginWidth, (e.Bounds.Top + cbsMarginHeight)), cbs);

                    // The checkbox takes exactly one slot width, the amount CalcTreeColumnMinWidth
                    // and CalculateTreeColumnWidth add for it.
                    itemLeft += imageList.ImageSize.Width;
                }

                // 画像の描画
                if (SmallImageList != null && 0 < SmallImageList.Images.Count && 0 <= listItem.ImageIndex)
                {
                    // The image is placed from the row top and centred vertically by its own
                    // height, separately from the expander margin.
                    itemTop = e.Bounds.Top;
                    Image imageIcon = SmallImageList.Images[listItem.ImageIndex];

                    int imgiconMarginHeight = (int)Math.Floor((double)(e.Bounds.Height - SmallImageList.ImageSize.Height) / 2);
                    itemTop += imgiconMarginHeight;

                    Rectangle newRect = new Rectangle(new Point(itemLeft, itemTop), SmallImageList.ImageSize);
                    e.Graphics.DrawImage(imageIcon, newRect);

                    // The image width is added so the text starts right after the icon.
                    itemLeft += newRect.Width;
                }

                // 残りは文字描画領域
                drawingDataRect = new Rectangle(itemLeft, e.Bounds.Top, column.Width - itemLeft, e.Bounds.Height);
            }

            // Rectangle.IsEmpty is true only when location and size are all zero; a zero-width
            // rectangle at a non-zero X still goes on to DrawText.
            if (!drawingDataRect.IsEmpty)
            {
                // EndEllipsis cuts long text with an ellipsis, the case ShowTipHelp covers with a
                // tooltip. NoPrefix shows '&' literally instead of as a mnemonic.
                TextFormatFlags format = TextFormatFlags.EndEllipsis |
                                         TextFormatFlags.NoPrefix |
                                         TextFormatFlags.SingleLine |
                                         TextFormatFlags.VerticalCenter;

                // 水平方向のテキスト配置
                switch (column.TextAlign)
                {
                    // Each column header's TextAlign sets the text alignment; Left adds no flag,
                    // because TextFormatFlags.Default is zero.
                    case HorizontalAlignment.Center:
                        format |= TextFormatFlags.HorizontalCenter;
                        break;

                    case HorizontalAlignment.Left:
                        format |= TextFormatFlags.Default;
                        break;

                    case HorizontalAlignment.Right:
                        format |= TextFormatFlags.Right;
                        break;
                }

                // 文字表示処理
                // MSゴシックの場合GDI Plusでは文字描画が遅いためそれを回避する。
                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, listItem.Font, drawingDataRect,
                                      itemForeColor, format);

            }

            // The base call runs after the custom drawing. DrawDefault is never set, so the base
            // does not paint over the cell.
            base.OnDrawSubItem(e);
        }
        #endregion

        #region イベント処理に関するメソッド
        /// <summary>
        /// 選択アイテムが変更された際のイベントに対する処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        private void OnSelectItemChanging(EventArgs e)
        {
            // Runs later through BeginInvoke from OnSelectedIndexChanged, which is the only place
            // base.OnSelectedIndexChanged is raised. A change that leaves nothing selected ends
            // here without raising SelectedIndexChanged.
            if (this.SelectedItem == null)
            {
                return;
            }

            // A selection change made by a SelectItemChanging handler is dropped here instead of
            // starting a nested round.
            if (m_InSelectItemChanging)
            {
                return;
            }

            TormetoTreeListViewItem newSelectedItem = this.SelectedItem;

            // Nothing is raised when the selection is unchanged, for example the extra deferred
            // calls posted while SelectItem clears and then re-selects.
            if (newSelectedItem == m_PreSelectedItem)
            {
                return;
            }

            // Without subscribers the base event is raised directly; m_PreSelectedItem is not
            // updated on this path.
            if (SelectItemChanging == null)
            {
                base.OnSelectedIndexChanged(e);
                return;
            }

            // The arguments carry the previously accepted item, not the new one; handlers read the
            // new one from SelectedItem.
            CancelTreeListViewItemEventArgs cancelEventArgs = new CancelTreeListViewItemEventArgs(m_PreSelectedItem);

            // 再入防止
            m_InSelectItemChanging = true;
            SelectItemChanging(this, cancelEventArgs);
            m_InSelectItemChanging = false;

            if (cancelEventArgs.Cancel)
            {
                // On cancel the previous item is selected again and the base event is not raised.
                // The deferred call that restore causes stops at the unchanged-selection check. If
                // there was no previous item, the selection is left empty.
                this.SelectItem(m_PreSelectedItem);
            }
            else
            {
                // Recorded only after handlers accept the change, so a later cancel restores this
                // item.
                m_PreSelectedItem = newSelectedItem;

                base.OnSelectedIndexChanged(e);
            }
        }

        /// <summary>
        /// マウスアップ時 Invokeを使用した遅延処理が行われる
        /// </summary>
        private void OnMouseUpAsync()
        {
            // 選択アイテムのNullチェック
            if (m_FocusTarget != null)
            {
                // Runs after every mouse-up but acts only when SelectItem left a target. The
                // target is cleared after use so later mouse-ups do nothing.
                m_FocusTarget.Selected = true;
                m_FocusTarget.Focused = true;
                
                //変数をnull参照に戻す
                m_FocusTarget = null;
            } 
        }

        /// <summary>
        /// フォント変更時に動作
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnFontChanged(EventArgs e)
        {
            // Widths are scaled only when ColumnFontScaling is on and ScaleControl left a width
            // factor other than 1. For example, a factor of 1.25 turns 100 into 125, and 1.5 turns
            // 75 into 112 because of truncation.
            base.OnFontChanged(e);

            // フォントに合わせてカラム幅を変更する
            if (ColumnFontScaling == true && m_Factor != SizeF.Empty && m_Factor.Width != 1.0)
            {
                foreach (ColumnHeader column in Columns)
                {
                    column.Width = (int)(column.Width * m_Factor.Width);
                }
                // Triggers OnResize so the control repaints with the new widths.
                OnResize(EventArgs.Empty);
            }
            // Reset on every font change, so a later font change without new scaling does not
            // apply the old factor again.
            m_Factor = SizeF.Empty;
        }

        /// <summary>
        /// ScaleControlが呼ばれる前に実行される
        /// </summary>
        /// <param name="factor">新しい倍率</param>
        /// <param name="specified">境界逸脱時の位置情報</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Saved before base scaling so that a later OnFontChanged can apply it to the column
            // widths.
            m_Factor = factor;
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Keeps the column at ResizeColumnIndex filling the control as it is resized. When
        /// shrinking, the column is narrowed before the bounds change; when growing, it is widened
        /// after. The result is cached for the next comparison.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (width < m_WidthCache)
            {
                this.ResizeColumns(width);
                base.SetBoundsCore(x, y, width, height, specified);
            }
            else
            {
                base.SetBoundsCore(x, y, width, height, specified);
                this.ResizeColumns(width);
            }

            // Caches the width the control actually took, which can differ from the requested
            // width.
            m_WidthCache = this.Width;
        }

        /// <summary>
        /// OnResizeイベント
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Repaints the whole control after every resize, because tree cells and connector
            // lines depend on column widths.
            this.Invalidate();
        }
        #endregion

        #region リスト操作メソッド
        /// <summary>
        /// すべてのアイテムを削除します。
        /// </summary>
        public new void Clear()
        {
            // Clears the wrapper first, then the ListView. ListView.Clear also removes the
            // columns.
            Items.Clear();
            base.Clear();
        }

        /// <summary>
        /// 全アイテムを展開します。
        /// </summary>
        public void ExpandAll()
        {
            // BeginUpdate and EndUpdate suspend repainting while every top-level item in the
            // wrapper expands its subtree.
            this.BeginUpdate();
            foreach (TormetoTreeListViewItem item in this.Items)
            {
                item.ExpandAll();
            }
            this.EndUpdate();
        }

        /// <summary>
        /// 全アイテムを縮小します。
        /// </summary>
        public void CollapseAll()
        {
            this.BeginUpdate();
            foreach (TormetoTreeListViewItem item in this.Items)
            {
                item.CollapseAll();
            }
            this.EndUpdate();
        }

        /// <summary>
        /// 明示的に折りたたまれたイベントを発行する
        /// </summary>
        /// <param name="focusedItem">明示的に折りたたまれたアイテム</param>
        public void CallAfterCollapsEvent(TormetoTreeListViewItem focusedItem)
        {
            // Checks the item's current state, so calling it for an item that is still expanded,
            // or with no subscribers, raises nothing.
            if (AfterCollapse != null && !focusedItem.IsExpanded)
            {
                AfterCollapse(this, new TreeListViewItemEventArgs(focusedItem));
            }
        }

        /// <summary>
        /// 明示的に展開されたイベントを発行する
        /// </summary>
        /// <param name="focusedItem">明示的に展開されたアイテム</param>
        public void CallAfterExpandEvent(TormetoTreeListViewItem focusedItem)
        {
            // Raises AfterExpand only if the item is expanded at the time of the call.
            if (AfterExpand != null && focusedItem.IsExpanded)
            {
                AfterExpand(this, new TreeListViewItemEventArgs(focusedItem));
            }
        }

        /// <summary>
        /// すべてのカラムの幅を自動的にサイズ変更します。
        /// </summary>
        /// <param name="autoResizeStyle">サイズ調整スタイル。</param>
        public new void AutoResizeColumns(ColumnHeaderAutoResizeStyle autoResizeStyle)
        {
            this.BeginUpdate();
            if (Columns != null)
            {
                // For each column the native auto-size runs first; SetColumnWidth then widens
                // column 0 to fit the tree layout.
                for (int i = 0; i < Columns.Count; i++)
                {
                    // 標準処理
                    base.AutoResizeColumn(i, autoResizeStyle);

                    // 追加処理
                    this.SetColumnWidth(i, autoResizeStyle);
                }
            }

            this.EndUpdate();
        }

        /// <summary>
        /// 選択したカラムの幅を自動的にサイズ変更します。
        /// </summary>
        /// <param name="columnIndex">対象カラムインデックス</param>
        /// <param name="headerAutoResize">サイズ調整スタイル。</param>
        public new void AutoResizeColumn(int columnIndex, ColumnHeaderAutoResizeStyle headerAutoResize)
        {
            // ハンドルが未作成の場合は作成する
            if (!this.IsHandleCreated)
            {
                // Makes sure a handle exists before the native auto-size and before
                // CalculateTreeColumnWidth creates a Graphics for the control.
                this.CreateHandle();
            }

            this.BeginUpdate();

            // 既定の列幅にする
            base.AutoResizeColumn(columnIndex, headerAutoResize);

            // TreeColumnの列幅を存在する要素に合わせる
            SetColumnWidth(columnIndex, headerAutoResize);

            this.EndUpdate();
        }
        #endregion

        #region 内部使用メソッド
        /// <summary>
        /// Toggles a row's expansion and repaints that row so the expander glyph updates. A null
        /// row is ignored; a row that is not a TormetoTreeListViewItem fails the cast.
        /// </summary>
        private void ToggleExpander(ListViewItem targetItem)
        {
            if (targetItem != null)
            {
                ((TormetoTreeListViewItem)targetItem).Toggle();
                RedrawItems(targetItem.Index, targetItem.Index, true);
            }
        }

        /// <summary>
        /// Moves a row to its next check state and repaints it. Without ThreeState the cycle is
        /// Unchecked, then Checked, then Unchecked; with ThreeState it is Unchecked, Checked,
        /// Indeterminate, Unchecked.
        /// </summary>
        private void CheckChange(ListViewItem targetItem)
        {
            if (targetItem != null)
            {
                TormetoTreeListViewItem listItem = targetItem as TormetoTreeListViewItem;
                switch (listItem.CheckState)
                {
                    case CheckState.Unchecked:
                        listItem.CheckState = CheckState.Checked;
                        break;

                    case CheckState.Checked:
                        if (ThreeState)
                        {
                            listItem.CheckState = CheckState.Indeterminate;
                        }
                        else
                        {
                            listItem.CheckState = CheckState.Unchecked;
                        }
                        break;

                    // Indeterminate, and any other value, goes back to Unchecked.
                    default:
                        listItem.CheckState = CheckState.Unchecked;
                        break;
                }

                RedrawItems(targetItem.Index, targetItem.Index, true);
            }
        }

        /// <summary>
        /// Returns the row when the point lies on its expander slot. This is the slot OnDrawSubItem
        /// uses: one image width wide, starting at Level slots from the row's left edge, and as
        /// tall as the row.
        /// </summary>
        private TormetoTreeListViewItem IsHitExpander(Point pos)
        {
            TormetoTreeListViewItem item = HitTest(pos.X, pos.Y).Item as TormetoTreeListViewItem;

            // Rows without children have no expander, so a click there is not treated as toggling.
            if (item == null || item.Items.Count <= 0)
            {
                return null;
            }

            int imgWidth = ImageListExpander.ImageSize.Width;
            int indentSize = (item.Level * imgWidth);
            // With 16 px images, a level-2 row at X 0 gets a hit area from X 32 to 47.
            Rectangle expanderRect = new Rectangle(item.Bounds.X + indentSize, item.Bounds.Y, imgWidth, item.Bounds.Height);

            if (expanderRect.Contains(pos))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Returns the row when the point lies on its checkbox glyph. It rebuilds the position from
        /// the same slot layout OnDrawSubItem uses, and returns null whenever CheckBoxes is off.
        /// </summary>
        private TormetoTreeListViewItem IsHitCheckBox(Point pos)
        {
            if (CheckBoxes == false)
            {
                return null;
            }

            TormetoTreeListViewItem item = HitTest(pos.X, pos.Y).Item as TormetoTreeListViewItem;
            if (item == null)
            {
                return null;
            }

            // チェックボックス画像取得
            CheckBoxState cbs = CheckBoxState.UncheckedNormal;
            if (item.CheckState == CheckState.Checked)
            {
                cbs = CheckBoxState.CheckedNormal;
            }
            else if (item.CheckState == CheckState.Indeterminate)
            {
                cbs = CheckBoxState.MixedHot;
            }

            Size checkBoxSize = Size.Empty;
            // A Graphics for the window is needed to measure the visual-style glyph, and it is
            // disposed right after.
            using(Graphics g = Graphics.FromHwnd(this.Handle))
            {
                checkBoxSize = CheckBoxRenderer.GetGlyphSize(g, cbs);
            }

            // チェックボーックスの縦・横の補正値算出
            Size expanderSize = ImageListExpander.ImageSize;
            // Integer division centres the glyph in an expander-sized slot; a 16 px slot and a 13
            // px glyph give a margin of 1.
            int marginWidth = (expanderSize.Width - checkBoxSize.Width) / 2;
            int marginHeight = (expanderSize.Height - checkBoxSize.Height) / 2;

            // リストコンポーネントのインデント分(子ノード数 × 画像幅)に
            // 親ノードの表示アイコンの幅を足し
            // 画像上の位置を調整
            int offsetWidth = item.Level * expanderSize.Width + expanderSize.Width + marginWidth;

            // チェックボックスのある箇所の範囲を作成
            Rectangle checkboxRect = new Rectangle(item.Bounds.X + offsetWidth, item.Bounds.Y + marginHeight, checkBoxSize.Width, checkBoxSize.Height);

            // The checkbox starts after the indent and the expander slot. With 16 px slots and
            // level 1 that is 16 + 16 + 1 = 33 px from the row's left edge.
            if (checkboxRect.Contains(pos))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// 特定のノードからコレクション最下層のノードまでの間に存在するノードの幅の内、最も長いものを取得
        /// </summary>
        /// <param name="rowIndex">ノードの位置</param>
        /// <returns>幅</returns>
        private int CalcTreeColumnMinWidth(int rowIndex)
        {
            // Width row rowIndex needs in the tree column, with the same sum as
            // CalculateTreeColumnWidth but without the extra 5 px and for one row only.
            ListView listView = this;

            // listView is typed as ListView, so Items here are the base rows, not the wrapper. A
            // row index past the end returns -1, which ShowTipHelp reads as fitting.
            if (listView.Items.Count - 1 < rowIndex)
            {
                return -1;
            }

            // 最小幅を取得する
            int minWidth = MinTreeColumnWidth;
            int tmpWidth = 0;

            int imgWidth = ImageListExpander.ImageSize.Width;
            int boundaryLineWidth = 1;
            using (Graphics listViewGraphics = this.CreateGraphics())
            {
                TormetoTreeListViewItem item = listView.Items[rowIndex] as TormetoTreeListViewItem;
                // Indent plus one expander slot plus 1 px. With 16 px slots, level 2, a checkbox
                // and 60 px of text, the total is 32 + 16 + 1 + 16 + 60 = 125.
                tmpWidth = item.Level * imgWidth + imgWidth + boundaryLineWidth;
                if (this.CheckBoxes)
                {
                    tmpWidth += imgWidth;
                }
                
                if (SmallImageList != null && 0 < SmallImageList.Images.Count && 0 <= item.ImageIndex)
                {
                    Image imageIcon = SmallImageList.Images[item.ImageIndex];
                    tmpWidth += imageIcon.Size.Width;
                }

                // DrawText以外でWidthを取得するにはTextRendererを使用すること
                tmpWidth += TextRenderer.MeasureText(item.Text, item.Font).Width;

                // A result smaller than MinTreeColumnWidth is raised to 100.
                minWidth = Math.Max(minWidth, tmpWidth);

                return minWidth;
            }
        }

        /// <summary>
        /// コレクション最下層の要素から最もツリーが深く・かつ・もっとも文字数が多い要素を選出し
        /// 画面解像度 dpi 設定に合わせた幅の計算
        /// </summary>
        private int CalculateTreeColumnWidth()
        {
            // 最小幅を取得する
            int minWidth = MinTreeColumnWidth;
            // Largest width any row needs in the tree column, and never less than 100. It is used
            // by the divider double click and by auto-sizing column 0.
            int tmpWidth = 0;
            int imgWidth = ImageListExpander.ImageSize.Width;
            int boundaryLineWidth = 1;
            using (Graphics listViewGraphics = this.CreateGraphics())
            {
                // Goes over every row currently in the ListView, so descendants whose rows are not
                // in the list are not measured.
                foreach (TormetoTreeListViewItem item in base.Items)
                {
                    // Same parts as CalcTreeColumnMinWidth plus 5 px. A level-1 row with 16 px
                    // slots, no checkbox, no image and 80 px of text needs 16 + 16 + 1 + 5 + 80 =
                    // 118.
                    tmpWidth = item.Level * imgWidth + imgWidth + boundaryLineWidth + 5;
                    if (this.CheckBoxes)
                    {
                        tmpWidth += imgWidth;
                    }
                    if(SmallImageList != null && 0 < SmallImageList.Images.Count && 0 <= item.ImageIndex)
                    {
                        Image imageIcon = SmallImageList.Images[item.ImageIndex];
                        tmpWidth += imageIcon.Size.Width;
                    }
                    // DrawText以外でWidthを取得するにはTextRendererを使用すること
                    tmpWidth += TextRenderer.MeasureText(item.Text, item.Font).Width;
                    minWidth = Math.Max(minWidth, tmpWidth);

                }
                return minWidth;
            }
        }

        /// <summary>
        /// Draws the vertical lines that pass through a row for its ancestors, walking up through
        /// Parent by recursion. A line is drawn for each ancestor that still has a sibling below
        /// it.
        /// </summary>
        private void DrawParentLine(DrawListViewSubItemEventArgs e, Pen linePen, TormetoTreeListViewItem parent, int iconWidth, int iconHalfWidth)
        {
            if (parent == null)
            {
                return;
            }

            // For a top-level ancestor the line is at the root connector column, Left plus half a
            // slot, unless that ancestor is the last top-level item.
            if (parent.Parent == null)
            {
                // 親がルートならここで描画確定
                int lineTop = e.Bounds.Left + iconHalfWidth;

                // ただし、親が最下層ならやらない
                if (parent.Index != parent.Owner.Items.Count - 1)
                {
                    e.Graphics.DrawLine(linePen, new Point(lineTop, e.Bounds.Top), new Point(lineTop, e.Bounds.Bottom));
                }

                return;
            }

            // 横幅描画判定
            if (parent.Index != parent.Parent.Items.Count - 1)
            {
                // An ancestor that is not the last child gets a line in the connector column of
                // its own parent's children. With 16 px slots and a grandparent at level 0, that
                // is Left + 16 + 8.
                int lineLeft = e.Bounds.Left + parent.Parent.Level * iconWidth + iconWidth + iconHalfWidth;

                e.Graphics.DrawLine(linePen, new Point(lineLeft, e.Bounds.Top), new Point(lineLeft, e.Bounds.Bottom));
            }
            
            if (parent.Parent != null)
            {
                DrawParentLine(e, linePen, parent.Parent, iconWidth, iconHalfWidth);
            }
            
        }

        /// <summary>
        /// Replaces the selection with one row, or with none when the row is null. Each change
        /// posts another OnSelectItemChanging. The row is also kept in m_FocusTarget so
        /// OnMouseUpAsync can apply it again after a pending mouse-up.
        /// </summary>
        private void SelectItem(TormetoTreeListViewItem targetItem)
        {
            this.FocusedItem = null;
            this.SelectedIndices.Clear();

            if (targetItem != null)
            {
                targetItem.Selected = true;
                targetItem.Focused = true;

                // 記憶(以下の処理で初期化されるので)
                m_FocusTarget = targetItem;
            }
        }

        /// <summary>
        /// Extra sizing that applies only to column 0. ColumnContent sets the computed tree width
        /// exactly. HeaderSize only widens the column, keeping a header-based width that is already
        /// larger. Other styles and columns are left as the base sizing set them.
        /// </summary>
        private void SetColumnWidth(int columnIndex, ColumnHeaderAutoResizeStyle autoResizeStyle)
        {
            if (columnIndex == 0)
            {
                if (autoResizeStyle == ColumnHeaderAutoResizeStyle.ColumnContent)
                {
                    Columns[columnIndex].Width = CalculateTreeColumnWidth();
                }
                else if (autoResizeStyle == ColumnHeaderAutoResizeStyle.HeaderSize)
                {
                    int desireWidth = CalculateTreeColumnWidth();

                    if (Columns[columnIndex].Width < desireWidth)
                    {
                        Columns[columnIndex].Width = desireWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the column at ResizeColumnIndex the width that is left after the borders and all
        /// other columns. It does nothing when the parent is missing, the handle is missing, the
        /// index is invalid, or the result would be below 100.
        /// </summary>
        private void ResizeColumns(int width)
        {
            bool tmpUserResizing = false;

            try
            {
                // アプリケーションメンバー編集画面など、複数画面に配置されている場合に
                // 1つの画面が破棄されたときにParentの情報が再描画タイミングで
                // アクセスしてしまい、Access Violationが発生する問題を修正
                if (this.Parent == null)
                {
                    return;
                }

                if (!this.IsHandleCreated || View != View.Details)
                {
                    return;
                }

                if (Columns == null || Columns.Count == 0)
                {
                    return;
                }

                if (ResizeColumnIndex < 0 || Columns.Count - 1 < ResizeColumnIndex)
                {
                    return;
                }

                // Difference between the control's current outer width and its client width,
                // covering the borders and any scroll bar.
                int borderWidth = this.Width - this.ClientSize.Width;
                // For example, a width of 500 with a border of 4 and other columns of 120 and 80
                // gives 296 for the resize column.
                int newWidth = width - borderWidth - GetNonResizeColumnsWidth();
                if (newWidth < this.MinResizableWidth)
                {
                    return;
                }

                Columns[ResizeColumnIndex].Width = newWidth;

                // Set only after a width is assigned; the finally block writes it on every path,
                // so any early return resets UserResizing to false.
                tmpUserResizing = true;
            }
            finally
            {
                UserResizing = tmpUserResizing;
            }
        }

        /// <summary>
        /// Sums the widths of every column except the one at ResizeColumnIndex; with no valid
        /// index, all columns are summed.
        /// </summary>
        private int GetNonResizeColumnsWidth()
        {
            return Columns.Cast<ColumnHeader>().Sum(c => c.Index != ResizeColumnIndex ? c.Width : 0);
        }

        private void WmNcCalcSize(ref Message m)
        {
            // After ResizeColumns has fitted the columns to the control, the horizontal bar is
            // hidden before the non-client area is calculated, so column-width rounding does not
            // bring it back.
            if (UserResizing)
            {
                ShowScrollBar(Handle, SB_HORZ, false);
            }

            base.WndProc(ref m);
        }
        #endregion
    }
}
