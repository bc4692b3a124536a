/*
 * A WinForms user control that draws a grid in head, body and foot column bands, with its own
 * scroll bars and a draggable splitter; this part builds the control and exposes its layout,
 * scrolling and selection properties. The constructor creates the three column collections and the
 * row collection, builds the child controls, and wires the collection change events, the data
 * managers, the drag timer and the splitter drag events. Setters that change band heights, fixed
 * columns or row counts call UpdateLayout, while purely visual settings only call Invalidate. The
 * selection and input-frame objects exist only while their modes are on, so a null field means the
 * feature is off. The row-versus-column selection flags are coupled through their setters, so
 * setting one can switch another.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.ComponentModel;

namespace TORMETO.Controls
{
    /// <summary>
    /// TORMETOView
    /// </summary>
    // 属性は TormetoView.PublicMembers.cs に記述
    //[ToolboxBitmap(typeof(System.Windows.Forms.DataGrid)), DefaultProperty("DataRowCount"), DefaultEvent("DemandCellData")]
    public partial class TormetoView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Both scroll bars are created and wired in InitializeComponent, not in the constructor
        /// body.
        /// </summary>
        private TormetoHScrollBar HScrollBar;
        private TormetoVScrollBar VScrollBar;
        private SplitterLabel Splitter;

        /// <summary>
        /// Set through the CellIamgeList property, which repaints the control after each
        /// assignment.
        /// </summary>
        private ImageList m_CellImageList = null;

        private System.ComponentModel.Container components;  // 必要なデザイナ変数です。
        /// <summary>
        /// Ticks every 100 ms into OnMouseDragging once started; it is registered with components,
        /// so Dispose(true) releases it.
        /// </summary>
        private Timer m_MouseDraggingTimer;
        private ToolTip m_ToolTip;

        private ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// Body data source, created with a capacity of 100 rows; DataRowCount and BufferRowCount
        /// read and write straight through to it.
        /// </summary>
        private IViewDataSet m_DataManager;
        private IViewDataSet m_HeadManager;
        private IViewDataSet m_FootManager;
        private IViewDataSet m_InsertRowManager;
        private TormetoColumnCollection m_HeadColumns;
        private TormetoColumnCollection m_BodyColumns;
        private TormetoColumnCollection m_FootColumns;
        private TormetoRowCollection m_Rows;
        private TormetoRow m_FootRow;
        private TormetoRow m_HeadRow;
        private TormetoRow m_InsertRow;
        /// <summary>
        /// Null whenever SelectColumnsMode is off; the getter of SelectColumnsMode is simply this
        /// null test.
        /// </summary>
        private SelectColumns m_SelectedColumns;
        /// <summary>
        /// History of extra selected areas; it is created and discarded together with
        /// m_SelectedColumns, so both are null or both are set.
        /// </summary>
        private List<SelectColumns> m_SelectedRegion;
        /// <summary>
        /// Null whenever InputFrameMode is off; holds a single cell, because InputFrame always sets
        /// start and end to the same point.
        /// </summary>
        private SelectColumns m_InputColumns;
        /// <summary>
        /// The setters of this field and m_FixEndColumnCount keep their sum below
        /// BodyColumns.Count, so at least one horizontally scrollable column remains.
        /// </summary>
        private int m_FixBeginColumnCount;
        private int m_FixEndColumnCount;
        private int m_BodyRowCount;
        /// <summary>
        /// Raw stored value; the ViewColumnStart getter never reports less than
        /// FixBeginColumnCount.
        /// </summary>
        private int m_ViewColumnStart;
        private int m_ViewRowStart;
        private bool m_LastRowInsertMode;
        private bool m_MouseDragHScroll;
        private bool m_SuspendPaint;
        private bool m_Initialized;
        private bool m_ParentFormFound;
        private bool m_SplitterEnabled;
        private bool m_EmptyDateCheckVisible;
        private bool m_UseCompatibleKeyMoving;
        private ContextMenu m_ContextMenu;
        private ContextMenu m_HeadContextMenu;
        private ContextMenuStrip m_ContextMenuStrip;
        private ContextMenuStrip m_HeadContextMenuStrip;
        private Font m_ButtonFont;
        private bool m_LockedForNull;
        private bool m_CursorOnColumnRightSide;
        private bool m_ColumnUserResizing;
        private ResizedTarget m_ResizedTarget;
        private int m_ResizeColumnDragStartX;
        internal const int InputBorderWidth = 2;
        /// <summary>
        /// Created once in the static constructor and shared by every instance, so it must not be
        /// disposed by any one control.
        /// </summary>
        private static readonly SolidBrush m_SelectedColumnsBrush;
        /// <summary>
        /// Invoked by the ViewColumnStart and ViewRowStart setters after a change, and on every
        /// assignment while smooth horizontal scrolling is on.
        /// </summary>
        protected ViewOffsetEventHandler m_FireViewOffset;
        private ViewElementType m_DraggingElementType;
        private Point m_DraggingSelectColumn;
        private TormetoCell m_ToolTipCell;
        private int m_ToolTipTop;
        private bool m_HasButtonCell;
        private int m_SplitterDragStartX;
        private int m_FixHeadColumnCount;
        private int m_FixFootColumnCount;
        private float[] m_ResizeColumnTextWidthSet;

        /// <summary>
        /// Defaults to true; the SelectRowMode and SelectColumnMode setters make the two flags
        /// exclusive when either is turned on, although both can be false.
        /// </summary>
        private bool m_SelectRowMode = true;
        private bool m_SelectColumnMode;
        private bool m_SelectColumnHScrollableOnly;
        private bool m_MultiSelectMode;
        private bool m_SmoothHScroll = true;
        /// <summary>
        /// A value of -1 means no row is being inserted; IsInsertingRow tests for zero or more.
        /// </summary>
        private int m_InsertRowIndex = -1;
        private bool m_DropDownButtonVisible = true;
        private Color m_InputBorderColor = Color.Blue;
        private Color m_DeactiveInputBorderColor = Color.Blue;
        private int m_SplitterResizeColumnIndex = -1;
        private DisabledViewStyle m_DisabledViewStyle = DisabledViewStyle.Default;
        /// <summary>
        /// System pens are shared objects owned by the framework, so these fields are never
        /// disposed here.
        /// </summary>
        private Pen m_LightPen = SystemPens.ControlLightLight;
        private Pen m_DarkPen = SystemPens.ControlDark;

        private int m_ResizeHeadColumnIndex = -1;
        private int m_ResizeBodyColumnIndex = -1;
        private int m_ResizeFootColumnIndex = -1;
        private string m_ResizeTargetName = string.Empty;
        private Point m_MousePointCache = Point.Empty;
        private Rectangle m_RedrawRectCache = Rectangle.Empty;
        private int m_SplitterResizeTargetIndex = -1;

        // コンストラクタ
        public TormetoView()
        {
            // The column and row collections are created before InitializeComponent and before the
            // event wiring below, so every later step finds them in place.
            m_HeadColumns = new TormetoColumnCollection(this);
            m_BodyColumns = new TormetoColumnCollection(this);
            m_FootColumns = new TormetoColumnCollection(this);
            // The foot band starts with a text height of 0, which matches the FootTextHeight
            // default of 0, while head and body default to 1.0.
            m_FootColumns.TextHeight = 0;
            m_Rows = new TormetoRowCollection(this);

            // この呼び出しは、Windows.Forms フォーム デザイナで必要です。
            InitializeComponent();

            // ResizeRedraw repaints the whole control on every resize; UserPaint with
            // AllPaintingInWmPaint and DoubleBuffer paints only in WM_PAINT into an off-screen
            // buffer, which avoids flicker.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);


            // Each band's collection reports its own state changes to a separate handler, so the
            // view can react per band.
            m_HeadColumns.ColumnsStateChanged += OnHeadColumnsStateChanged;
            m_BodyColumns.ColumnsStateChanged += OnBodyColumnsStateChanged;
            m_FootColumns.ColumnsStateChanged += OnFootColumnsStateChanged;


            // The body manager gets a 100-row buffer, matching the BufferRowCount default, and
            // calls OnCellDataUpdate when it needs cell data; the head and foot managers get no
            // callback.
            m_DataManager = new ViewDataSet(100, new DemandCellDataEventHandler(OnCellDataUpdate), this);
            m_HeadManager = new ViewDataSet(this);
            m_FootManager = new ViewDataSet(this);

            // The container is made here rather than in InitializeComponent; the timer and tooltip
            // join it so that Dispose releases them together.
            components = new System.ComponentModel.Container();
            m_MouseDraggingTimer = new Timer(components);
            m_MouseDraggingTimer.Tick += OnMouseDragging;
            // The interval is set, but the timer is not started here.
            m_MouseDraggingTimer.Interval = 100;

            m_ToolTip = new ToolTip(components);

            // The splitter is added after InitializeComponent has added the scroll bars; its drag
            // start, slide and stop events drive column resizing from the splitter.
            Splitter = new SplitterLabel();
            Controls.Add(Splitter);
            Splitter.DragStart += Splitter_DragStart;
            Splitter.DragStop += Splitter_DragStop;
            Splitter.DragSlide += Splitter_DragSlide;
        }
        /// <summary>
        /// Static, so one configuration is read once and shared by every TormetoView in the
        /// process.
        /// </summary>
        private static TormetoViewConfig Config { get; set; }

        /// <summary>
        /// Runs once before the type is first used; an exception from Read surfaces as a
        /// TypeInitializationException, and the type then stays unusable.
        /// </summary>
        static TormetoView()
        {
            // The alpha value of 50 makes this a mostly transparent overlay, so selected cells
            // stay readable beneath it.
            m_SelectedColumnsBrush = new SolidBrush(Color.FromArgb(50, 0, 0, 60));
            var c = new TormetoViewConfig();
            c.Read();
            Config = c;
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only when disposing is true; the button font and the
            // container, which holds the timer and tooltip, belong to this control.
            if (disposing)
            {
                if (m_ButtonFont != null)
                {
                    m_ButtonFont.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.VScrollBar = new TormetoVScrollBar();
            this.HScrollBar = new TormetoHScrollBar();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            this.VScrollBar.AlwaysVisible = false;
            this.VScrollBar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.VScrollBar.Location = new System.Drawing.Point(296, 16);
            this.VScrollBar.Name = "VScrollBar";
            this.VScrollBar.Size = new System.Drawing.Size(16, 224);
            this.VScrollBar.TabIndex = 1;
            this.VScrollBar.ValueChanged += new System.EventHandler(VScrollBar_ValueChanged);
            this.VScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(VScrollBar_Scroll);
            // 
            // hScrollBar
            // 
            this.HScrollBar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.HScrollBar.Location = new System.Drawing.Point(16, 240);
            this.HScrollBar.Name = "HScrollBar";
            this.HScrollBar.Size = new System.Drawing.Size(272, 16);
            this.HScrollBar.TabIndex = 0;
            this.HScrollBar.ValueChanged += new System.EventHandler(HScrollBar_ValueChanged);
            this.HScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(HScrollBar_Scroll);
            // 
            // TormetoView
            // 
            this.Controls.Add(this.VScrollBar);
            this.Controls.Add(this.HScrollBar);
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.Name = "TormetoView";
            this.Size = new System.Drawing.Size(320, 264);
            this.ParentChanged += new System.EventHandler(Control_ParentChanged);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// カラムの選択領域機能をサポートするかどうか
        /// </summary>
        [Category("PCA動作"), Description("カラムの選択領域機能をサポートするかどうか"), DefaultValue(typeof(bool), "false")]
        public bool SelectColumnsMode
        {
            get
            {
                return m_SelectedColumns != null;
            }
            set
            {
                // Assigning the current state does nothing, so turning the mode on again keeps the
                // existing selection and history.
                if ((m_SelectedColumns != null) == value)
                {
                    return;
                }
                if (value)
                {
                    // Turning the mode on starts with an empty selection and empty history;
                    // turning it off discards both.
                    m_SelectedColumns = new SelectColumns(this);
                    m_SelectedRegion = new List<SelectColumns>();
                }
                else
                {
                    m_SelectedColumns = null;
                    m_SelectedRegion = null;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// カラムの入力領域機能をサポートするかどうか
        /// </summary>
        [Category("PCA動作"), Description("カラムの入力領域機能をサポートするかどうか"), DefaultValue(typeof(bool), "false")]
        public bool InputFrameMode
        {
            get
            {
                return m_InputColumns != null;
            }
            set
            {
                // As with SelectColumnsMode, repeating the current state is a no-op, and turning
                // it off throws away the current input frame.
                if ((m_InputColumns != null) == value)
                {
                    return;
                }
                if (value)
                {
                    m_InputColumns = new SelectColumns(this);
                }
                else
                {
                    m_InputColumns = null;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// カラムの選択(入力)領域機能を行レベルで管理するかどうか
        /// </summary>
        [Category("PCA動作"), Description("カラムの選択(入力)領域機能を行レベルで管理するかどうか"), DefaultValue(typeof(bool), "true")]
        public bool SelectRowMode
        {
            get
            {
                return m_SelectRowMode;
            }
            set
            {
                if (m_SelectRowMode != value)
                {
                    m_SelectRowMode = value;
                    // Turning row mode on switches column mode off through its setter; turning row
                    // mode off changes nothing else, so both modes may end up false.
                    if (value)
                    {
                        SelectColumnMode = false;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// カラムの選択(入力)領域機能を列レベルで管理するかどうか
        /// </summary>
        [Category("PCA動作"), Description("カラムの選択(入力)領域機能を列レベルで管理するかどうか"), DefaultValue(typeof(bool), "false")]
        public bool SelectColumnMode
        {
            get
            {
                return m_SelectColumnMode;
            }
            set
            {
                if (m_SelectColumnMode != value)
                {
                    m_SelectColumnMode = value;
                    // Trace: SelectColumnMode = true stores true, then SelectRowMode = false
                    // stores false without recursing, because only a true value there touches
                    // column mode.
                    if (value)
                    {
                        SelectRowMode = false;
                    }
                    else
                    {
                        // Turning column mode off also clears SelectColumnHScrollableOnly, since
                        // that flag only has meaning in column mode.
                        SelectColumnHScrollableOnly = false;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// trueの時、左右の固定カラムに入力枠、選択枠が入らない
        /// </summary>
        [Category("PCA動作"), Description("このプロパティがtrueの時、左右の固定カラムに入力枠、選択枠が入りません。"), DefaultValue(typeof(bool), "false")]
        public bool SelectColumnHScrollableOnly
        {
            get
            {
                return m_SelectColumnHScrollableOnly;
            }
            set
            {
                if (m_SelectColumnHScrollableOnly != value)
                {
                    m_SelectColumnHScrollableOnly = value;
                    // Turning this on forces SelectColumnMode on, which in turn forces
                    // SelectRowMode off; the field is stored first, so the nested setter calls
                    // find nothing left to change.
                    if (value)
                    {
                        SelectColumnMode = true;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 複数の連続しない選択領域を管理するかどうか
        /// </summary>
        [Category("PCA動作"), Description("複数の連続しない選択領域を管理するかどうか"), DefaultValue(typeof(bool), "false")]
        public bool MultiSelectMode
        {
            get
            {
                return m_MultiSelectMode;
            }
            set
            {
                if (m_MultiSelectMode != value)
                {
                    m_MultiSelectMode = value;
                    // Any change of mode clears the selection history, but only when selection
                    // objects exist, because m_SelectedRegion is null while SelectColumnsMode is
                    // off.
                    if (SelectColumnsMode)
                    {
                        SelectedRegion.Clear();
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 水平方向にスムースにスクロールするかどうか
        /// </summary>
        [Category("PCA動作"), Description("水平方向にスムースにスクロールするかどうか"), DefaultValue(typeof(bool), "true")]
        public bool SmoothHScrollMode
        {
            get
            {
                return m_SmoothHScroll;
            }
            set
            {
                if (m_SmoothHScroll != value)
                {
                    // Besides repainting, this flag makes the ViewColumnStart and ViewRowStart
                    // setters fire the offset delegate even when the index is unchanged.
                    m_SmoothHScroll = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// ヘッダーの高さ
        /// </summary>
        [Category("TORMETO"), Description("ヘッダーの高さ"), Browsable(false)]
        public int HeadHeight
        {
            get
            {
                // Throws InvalidOperationException while SizeUnit is null; the value is the
                // collection's computed Height, not the TextHeight multiplier.
                if (object.ReferenceEquals(SizeUnit, null))
                {
                    throw new InvalidOperationException("ハンドルが作成される前にこのプロパティにアクセスすることはできません。");
                }
                return m_HeadColumns.Height;
            }
        }

        /// <summary>
        /// ヘッダーの固定ピッチテキストの高さに対する倍率
        /// </summary>
        [Category("PCA配置"), Description("ヘッダーの固定ピッチテキストの高さに対する倍率"), DefaultValue(typeof(float), "1.0")]
        public float HeadTextHeight
        {
            get
            {
                return m_HeadColumns.TextHeight;
            }
            set
            {
                // Zero is accepted for the head, unlike BodyTextHeight, which must be strictly
                // positive.
                if (value < 0f)
                {
                    throw new TormetoArgumentException("0または正の実数を入力してください。");
                }
                // Layout is recomputed only when the multiplier really changes.
                if (m_HeadColumns.TextHeight != value)
                {
                    m_HeadColumns.TextHeight = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ボディの一行分の高さ
        /// </summary>
        [Category("TORMETO"), Description("ボディの一行分の高さ"), Browsable(false)]
        public int BodyHeight
        {
            get
            {
                if (object.ReferenceEquals(SizeUnit, null))
                {
                    throw new InvalidOperationException("ハンドルが作成される前にこのプロパティにアクセスすることはできません。");
                }
                return m_BodyColumns.Height;
            }
        }

        /// <summary>
        /// ボディ一行分の固定ピッチテキストの高さに対する倍率
        /// </summary>
        [Category("PCA配置"), Description("ボディ一行分の固定ピッチテキストの高さに対する倍率"), DefaultValue(typeof(float), "1.0")]
        public float BodyTextHeight
        {
            get
            {
                return m_BodyColumns.TextHeight;
            }
            set
            {
                // The body multiplier must be greater than zero; 0 is rejected here although head
                // and foot accept it.
                if (value <= 0f)
                {
                    throw new TormetoArgumentException("正の実数を入力してください。");
                }
                if (m_BodyColumns.TextHeight != value)
                {
                    m_BodyColumns.TextHeight = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// フッターの高さ
        /// </summary>
        [Category("PCA配置"), Description("フッターの高さ"), Browsable(false)]
        public int FootHeight
        {
            get
            {
                if (object.ReferenceEquals(SizeUnit, null))
                {
                    throw new InvalidOperationException("ハンドルが作成される前にこのプロパティにアクセスすることはできません。");
                }
                return m_FootColumns.Height;
            }
        }

        /// <summary>
        /// フッターの固定ピッチテキストの高さに対する倍率
        /// </summary>
        [Category("PCA配置"), Description("フッターの固定ピッチテキストの高さに対する倍率"), DefaultValue(typeof(float), "0")]
        public float FootTextHeight
        {
            get
            {
                return m_FootColumns.TextHeight;
            }
            set
            {
                // Zero is allowed, which is also the foot band's initial value set in the
                // constructor.
                if (value < 0f)
                {
                    throw new TormetoArgumentException("0または正の実数を入力してください。");
                }
                if (m_FootColumns.TextHeight != value)
                {
                    m_FootColumns.TextHeight = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 固定開始カラムの数
        /// </summary>
        [Category("PCA動作"), Description("固定開始カラムの数"), DefaultValue(typeof(int), "0")]
        public int FixBeginColumnCount
        {
            get
            {
                return m_FixBeginColumnCount;
            }
            set
            {
                if (value < 0)
                {
                    throw new TormetoArgumentException("0または正の整数を入力してください。");
                }
                // The value must stay below BodyColumns.Count minus FixEndColumnCount. With 10
                // columns and 2 fixed at the end, 0 to 7 are accepted and 8 throws; with no body
                // columns even 0 throws, so columns must exist before this is set.
                if (BodyColumns.Count - FixEndColumnCount <= value)
                {
                    throw new TormetoArgumentException("指定可能なカラム数を超えています。");
                }
                if (m_FixBeginColumnCount != value)
                {
                    m_FixBeginColumnCount = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 固定終了カラムの数
        /// </summary>
        [Category("PCA動作"), Description("固定終了カラムの数"), DefaultValue(typeof(int), "0")]
        public int FixEndColumnCount
        {
            get
            {
                return m_FixEndColumnCount;
            }
            set
            {
                if (value < 0)
                {
                    throw new TormetoArgumentException("0または正の整数を入力してください。");
                }
                // Mirror of the check in FixBeginColumnCount: with 10 columns and 3 fixed at the
                // start, 0 to 6 are accepted and 7 throws.
                if (BodyColumns.Count - FixBeginColumnCount <= value)
                {
                    throw new TormetoArgumentException("指定可能なカラム数を超えています。");
                }
                if (m_FixEndColumnCount != value)
                {
                    m_FixEndColumnCount = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ビューのボディ行数
        /// </summary>
        [Category("PCA動作"), Description("ビューのボディ行数"), DefaultValue(typeof(int), "0")]
        public int BodyRowCount
        {
            get
            {
                return m_BodyRowCount;
            }
            set
            {
                // Zero is a valid body row count; only negative values throw.
                if (value < 0)
                {
                    throw new TormetoArgumentException("0または正の整数を入力してください。");
                }
                if (m_BodyRowCount != value)
                {
                    m_BodyRowCount = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 描画を開始するカラムインデックス
        /// </summary>
        [Category("TORMETO"), Description("描画を開始するカラムインデックス"), DefaultValue(typeof(int), "0"), Browsable(false)]
        public int ViewColumnStart
        {
            get
            {
                // A stored start that lies inside the fixed begin columns reads as the first
                // scrollable column.
                if (m_ViewColumnStart < FixBeginColumnCount)
                {
                    return FixBeginColumnCount;
                }
                return m_ViewColumnStart;
            }
            protected set
            {
                bool changed = false;
                // The comparison uses the raw field, so the event is raised only when the stored
                // value differs.
                if (m_ViewColumnStart != value)
                {
                    // Out-of-range values reset to the first scrollable column rather than
                    // clamping to the nearest. With 10 columns, 1 fixed at the start and 2 at the
                    // end, 1 to 7 are kept, while both 0 and 8 become 1.
                    if (value < FixBeginColumnCount || m_BodyColumns.Count - FixEndColumnCount <= value)
                    {
                        m_ViewColumnStart = FixBeginColumnCount;
                    }
                    else
                    {
                        m_ViewColumnStart = value;
                    }
                    changed = true;
                    if (ViewColumnStartChanged != null)
                    {
                        ViewColumnStartChanged(this, EventArgs.Empty);
                    }
                }
                // When smooth horizontal scrolling is on, the offset delegate fires on every
                // assignment, even when the column index did not change.
                if (changed || m_SmoothHScroll)
                {
                    if (m_FireViewOffset != null)
                    {
                        m_FireViewOffset();
                    }
                }
            }
        }

        /// <summary>
        /// 描画を開始する行インデックス
        /// </summary>
        [Category("TORMETO"), Description("描画を開始する行インデックス"), DefaultValue(typeof(int), "0"), Browsable(false)]
        public int ViewRowStart
        {
            get
            {
                return m_ViewRowStart;
            }
            protected set
            {
                bool changed = false;
                if (m_ViewRowStart != value)
                {
                    // Out-of-range values reset to row 0 rather than clamping. With
                    // VScrollableDataRowCount at 50, 49 is kept, while 50 and -1 both become 0.
                    if (value < 0 || VScrollableDataRowCount <= value)
                    {
                        m_ViewRowStart = 0;
                    }
                    else
                    {
                        m_ViewRowStart = value;
                    }
                    changed = true;
                    if (ViewRowStartChanged != null)
                    {
                        ViewRowStartChanged(this, EventArgs.Empty);
                    }
                }
                // This uses the same smooth-scroll flag as ViewColumnStart, so the offset delegate
                // fires on every row assignment while that flag is on.
                if (changed || m_SmoothHScroll)
                {
                    if (m_FireViewOffset != null)
                    {
                        m_FireViewOffset();
                    }
                }
            }
        }

        /// <summary>
        /// 行データを挿入している行インデックス
        /// </summary>
        [Category("TORMETO"), Description("行データを挿入している行インデックス"), Browsable(false)]
        public int InsertRowIndex
        {
            get
            {
                // Read-only here; -1 means no insertion is in progress.
                return m_InsertRowIndex;
            }
        }

        /// <summary>
        /// 最終行に挿入用の空白行を用意するかどうか
        /// </summary>
        [Category("PCA動作"), Description("最終行に挿入用の空白行を用意するかどうか"), DefaultValue(typeof(bool), "false")]
        public virtual bool LastRowInsertMode
        {
            get
            {
                return m_LastRowInsertMode;
            }
            set
            {
                if (m_LastRowInsertMode != value)
                {
                    m_LastRowInsertMode = value;
                    // Toggling the trailing blank row changes the number of rows laid out, so the
                    // layout is recomputed, not just repainted.
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ドロップダウンボタンを入力項目以外でも常に表示するかどうか
        /// </summary>
        [Category("PCA表示"), Description("ドロップダウンボタンを入力項目以外でも常に表示するかどうか"), DefaultValue(typeof(bool), "true")]
        public bool DropDownButtonVisible
        {
            get
            {
                return m_DropDownButtonVisible;
            }
            set
            {
                if (m_DropDownButtonVisible != value)
                {
                    m_DropDownButtonVisible = value;
                    // This calls UpdateLayout rather than Invalidate, so showing or hiding the
                    // buttons recomputes the layout.
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 縦スクロールバーを常に表示しておくかどうか
        /// </summary>
        [Category("PCA表示"), Description("縦スクロールバーを常に表示しておくかどうか"), DefaultValue(typeof(bool), "false")]
        public bool VScrollAlwaysVisible
        {
            get
            {
                return VScrollBar.AlwaysVisible;
            }
            set
            {
                // No field backs this setting; it lives on the scroll bar itself.
                if (VScrollBar.AlwaysVisible != value)
                {
                    VScrollBar.AlwaysVisible = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ビューのヘッダーカラムオブジェクトのコレクション
        /// </summary>
        [Category("TORMETO"), Description("ビューのヘッダーカラムオブジェクトのコレクション"), DefaultValue(typeof(TormetoColumnCollection), "null"), Browsable(false)]
        public TormetoColumnCollection HeadColumns
        {
            get
            {
                return m_HeadColumns;
            }
        }

        /// <summary>
        /// ビューのボディカラムオブジェクトのコレクション
        /// </summary>
        [Category("TORMETO"), Description("ビューのボディカラムオブジェクトのコレクション"), DefaultValue(typeof(TormetoColumnCollection), "null"), Browsable(false)]
        public TormetoColumnCollection BodyColumns
        {
            get
            {
                return m_BodyColumns;
            }
        }

        /// <summary>
        /// ビューのフッターカラムオブジェクトのコレクション
        /// </summary>
        [Category("TORMETO"), Description("ビューのフッターカラムオブジェクトのコレクション"), DefaultValue(typeof(TormetoColumnCollection), "null"), Browsable(false)]
        public TormetoColumnCollection FootColumns
        {
            get
            {
                return m_FootColumns;
            }
        }

        /// <summary>
        /// ボディの行ごとのカラムコレクションオブジェクトのコレクション
        /// </summary>
        [Category("TORMETO"), Description("ボディの行ごとのカラムコレクションオブジェクトのコレクション"), Browsable(false)]
        public TormetoRowCollection Rows
        {
            get
            {
                return m_Rows;
            }
        }

        /// <summary>
        /// フッター行に対するカラムコレクションオブジェクト
        /// </summary>
        [Category("TORMETO"), Description("フッター行に対するカラムコレクションオブジェクト"), DefaultValue(typeof(TormetoRow), "null"), Browsable(false)]
        public TormetoRow FootRow
        {
            get
            {
                return m_FootRow;
            }
            set
            {
                // Assigning only stores the reference; no relayout or repaint follows, which also
                // holds for HeadRow and InsertRow.
                m_FootRow = value;
            }
        }

        /// <summary>
        /// ヘッダー行に対するカラムコレクションオブジェクト
        /// </summary>
        [Category("TORMETO"), Description("ヘッダー行に対するカラムコレクションオブジェクト"), DefaultValue(typeof(TormetoRow), "null"), Browsable(false)]
        public TormetoRow HeadRow
        {
            get
            {
                return m_HeadRow;
            }
            set
            {
                m_HeadRow = value;
            }
        }

        /// <summary>
        /// 挿入行に対するカラムコレクションオブジェクト
        /// </summary>
        [DefaultValue(typeof(TormetoRow), "null"), Browsable(false)]
        public TormetoRow InsertRow
        {
            get
            {
                return m_InsertRow;
            }
            set
            {
                m_InsertRow = value;
            }
        }

        /// <summary>
        /// セルイメージデータ用のイメージリスト
        /// </summary>
        [Category("PCA動作"), Description("セルイメージデータ用のイメージリスト"), DefaultValue(typeof(ImageList), "null")]
        public ImageList CellIamgeList
        {
            get
            {
                return m_CellImageList;
            }
            set
            {
                // A repaint follows every assignment, even when the same list is assigned again.
                m_CellImageList = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// ビューに対する全データ行数
        /// </summary>
        [Category("PCA動作"), Description("ビューに対する全データ行数"), DefaultValue(typeof(int), "0")]
        public virtual int DataRowCount
        {
            get
            {
                return m_DataManager.DataRowCount;
            }
            set
            {
                // Negative counts throw; layout is recomputed only when the body manager's count
                // actually changes.
                if (value < 0)
                {
                    throw new TormetoArgumentException("0または正の整数を入力してください。");
                }
                if (m_DataManager.DataRowCount != value)
                {
                    m_DataManager.DataRowCount = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 管理するデータ行数
        /// </summary>
        [Category("PCA動作"), Description("管理するデータ行数"), DefaultValue(typeof(int), "100")]
        public int BufferRowCount
        {
            get
            {
                return m_DataManager.Capacity;
            }
            set
            {
                // Only the buffer capacity changes, so no relayout follows; the value is passed on
                // even when it is the same.
                if (value < 0)
                {
                    throw new TormetoArgumentException("0または正の整数を入力してください。");
                }
                m_DataManager.Capacity = value;
            }
        }

        /// <summary>
        /// 現在の入力領域カラム
        /// </summary>
        [Category("PCA動作"), Description("現在の入力領域カラム"), DefaultValue(typeof(Point), "-1, -1")]
        public virtual Point InputFrame
        {
            get
            {
                // Returns (-1, -1) when the mode is off or nothing is selected, which matches the
                // DefaultValue attribute.
                if (!InputFrameMode || !InputColumns.IsSelected)
                {
                    return new Point(-1, -1);
                }
                return InputColumns.SelectStart;
            }
            set
            {
                // The assignment is ignored without error when the mode is off or there are no
                // body columns.
                if (!InputFrameMode || BodyColumns.Count <= 0)
                {
                    return;
                }
                // Any negative coordinate clears the input frame, so (-1, -1) is the way to remove
                // it.
                if (value.X < 0 || value.Y < 0)
                {
                    InputColumns.Clear();
                    InvalidateHelper(ViewBodyRectangle);
                    return;
                }
                // Past this point the coordinates must lie inside the body columns and the
                // scrollable data rows, or an exception is thrown.
                if (BodyColumns.Count <= value.X)
                {
                    throw new TormetoArgumentException("指定可能なX座標の範囲外です。");
                }
                if (VScrollableDataRowCount <= value.Y)
                {
                    throw new TormetoArgumentException("指定可能なY座標の範囲外です。");
                }
                // A fixed column under SelectColumnHScrollableOnly clears the frame instead of
                // throwing.
                if (SelectColumnHScrollableOnly && IsFixColumnIndex(value.X))
                {
                    InputColumns.Clear();
                    InvalidateHelper(ViewBodyRectangle);
                    return;
                }
                // The frame covers one cell, with start equal to end; when selection is also on,
                // the selection moves to the same cell and the history is dropped, so both stay in
                // step.
                InputColumns.SetSelectedColumns(value, value);
                if (SelectColumnsMode)
                {
                    SelectedColumns.SetSelectedColumns(value, value);
                    SelectedRegion.Clear();
                }
                // The view scrolls the frame into view before the body is repainted.
                EnsureSelectColumnsVisible(InputColumns);
                InvalidateHelper(ViewBodyRectangle);
            }
        }

        /// <summary>
        /// 現在の選択領域カラム
        /// </summary>
        [Category("PCA動作"), Description("現在の選択領域カラム"), DefaultValue(typeof(Rectangle), "-1, -1, 0, 0")]
        public virtual Rectangle SelectedArea
        {
            get
            {
                // Returns (-1, -1, 0, 0) when the mode is off or nothing is selected.
                if (!SelectColumnsMode || !SelectedColumns.IsSelected)
                {
                    return new Rectangle(-1, -1, 0, 0);
                }
                return SelectedColumns.SelectedArea;
            }
            set
            {
                if (!SelectColumnsMode)
                {
                    return;
                }
                // Negative origins and zero sizes make ValidateSelectArea return false, which
                // clears the selection and history; out-of-range areas throw instead.
                if (!ValidateSelectArea(value))
                {
                    SelectedColumns.Clear();
                    SelectedRegion.Clear();
                    InvalidateHelper(ViewBodyRectangle);
                    return;
                }
                if (SelectColumnHScrollableOnly)
                {
                    // Only the first column and the last column (Right - 1) are tested; for X = 2
                    // and Width = 3 the tests are on columns 2 and 4.
                    if (IsFixColumnIndex(value.Left) || IsFixColumnIndex(value.Right - 1))
                    {
                        SelectedColumns.Clear();
                        SelectedRegion.Clear();
                        InvalidateHelper(ViewBodyRectangle);
                        return;
                    }
                }
                // The width and height are turned into an inclusive end cell: X = 2, Y = 5, Width
                // = 3, Height = 2 gives end point (4, 6).
                SelectedColumns.SetSelectedColumns(value.Location, new Point(value.X + value.Width - 1, value.Y + value.Height - 1), true);
                if (InputFrameMode)
                {
                    // Setting a selection area removes the input frame, the reverse of InputFrame,
                    // which resets the selection.
                    InputColumns.Clear();
                }
                EnsureSelectColumnsVisible(SelectedColumns);
                InvalidateHelper(ViewBodyRectangle);
            }
        }

        /// <summary>
        /// 選択領域カラムの選択履歴
        /// </summary>
        [Category("PCA動作"), Description("選択領域カラムの選択履歴")]
        public Rectangle[] SelectedMultiArea
        {
            get
            {
                // Returns an empty array when selection is off; otherwise it returns a fresh
                // array, so changing it does not change the history.
                if (!SelectColumnsMode)
                {
                    return new Rectangle[0];
                }
                Rectangle[] areas = new Rectangle[SelectedRegion.Count];
                int index = 0;
                foreach (SelectColumns region in SelectedRegion)
                {
                    areas[index++] = region.SelectedArea;
                }
                return areas;
            }
            set
            {
                // Ignored unless both SelectColumnsMode and MultiSelectMode are on.
                if (!SelectColumnsMode || !MultiSelectMode)
                {
                    return;
                }
                // The history is replaced, not extended; an out-of-range rectangle throws midway,
                // after the earlier rectangles in the array have already been added.
                SelectedRegion.Clear();
                foreach (Rectangle area in value)
                {
                    // Rectangles with a negative origin or zero size are skipped without error.
                    if (ValidateSelectArea(area))
                    {
                        SelectColumns region = new SelectColumns(this);
                        region.SetSelectedColumns(area.Location, new Point(area.X + area.Width - 1, area.Y + area.Height - 1));
                        if (region.IsSelected)
                        {
                            // Any accepted region that overlaps the current primary selection
                            // clears that selection, but the region is still added.
                            if (region.IntersectsWith(SelectedColumns))
                            {
                                SelectedColumns.Clear();
                            }
                            SelectedRegion.Add(region);
                        }
                    }
                }
                InvalidateHelper(ViewBodyRectangle);
            }
        }

        /// <summary>
        /// 選択領域が指定可能な範囲内かどうかを検証します。
        /// </summary>
        protected bool ValidateSelectArea(Rectangle rect)
        {
            // A negative origin or a zero width or height is reported as false rather than thrown,
            // so callers treat it as an empty selection.
            if (rect.X < 0 || rect.Y < 0 || rect.Width == 0 || rect.Height == 0)
            {
                return false;
            }
            if (BodyColumns.Count <= rect.X)
            {
                throw new TormetoArgumentException("指定可能なX座標の範囲外です。");
            }
            if (VScrollableDataRowCount <= rect.Y)
            {
                throw new TormetoArgumentException("指定可能なY座標の範囲外です。");
            }
            // The last covered column is X + Width - 1: with 10 columns, X = 8 and Width = 3 reach
            // column 10 and throw.
            if (BodyColumns.Count <= rect.X + rect.Width - 1)
            {
                throw new TormetoArgumentException("指定可能な幅を超えています。");
            }
            if (VScrollableDataRowCount <= rect.Y + rect.Height - 1)
            {
                throw new TormetoArgumentException("指定可能な高さを超えています。");
            }
            return true;
        }

        /// <summary>
        /// 固定開始(終了)カラムを含む、表示上のボディカラム数
        /// </summary>
        [Category("TORMETO"), Description("固定開始(終了)カラムを含む、表示上のボディカラム数"), Browsable(false)]
        public int ViewColumnCount
        {
            get
            {
                // The sum of both fixed counts and the visible scrollable columns, so it varies
                // with the client width and ViewColumnStart.
                return FixBeginColumnCount + ViewHScrollableColumnCount + FixEndColumnCount;
            }
        }

        /// <summary>
        /// 表示上の水平スクロール可能なボディカラム数
        /// </summary>
        [Category("TORMETO"), Description("表示上の水平スクロール可能なボディカラム数"), Browsable(false)]
        public int ViewHScrollableColumnCount
        {
            get
            {
                // The loop counts only columns that fit completely. With a width of 250 and column
                // widths of 100, the running totals are 100 and 200 (both counted), then 300,
                // which exceeds 250 and stops the count at 2.
                int clientWidth = ViewClientHScrollableRectangle.Width;
                int totalWidth = 0;
                int count = 0;
                for (int index = ViewColumnStart; index < m_BodyColumns.Count - FixEndColumnCount; index++)
                {
                    totalWidth += m_BodyColumns[index].ResizingWidth;
                    // The strict comparison lets a column that ends exactly at the client edge
                    // still count.
                    if (clientWidth < totalWidth)
                    {
                        break;
                    }
                    count++;
                }
                return count;
            }
        }

        /// <summary>
        /// 表示上のボディ行数
        /// </summary>
        [Category("TORMETO"), Description("表示上のボディ行数"), Browsable(false)]
        public int ViewRowCount
        {
            get
            {
                if (object.ReferenceEquals(SizeUnit, null))
                {
                    throw new InvalidOperationException("ハンドルが作成される前にこのプロパティにアクセスすることはできません。");
                }
                // Integer division drops any partial row: a 230-pixel body with 20-pixel rows
                // gives 11.
                return ViewBodyRectangle.Height / BodyHeight;
            }
        }

        /// <summary>
        /// 現在行データを挿入中かどうか
        /// </summary>
        [Category("TORMETO"), Description("現在行データを挿入中かどうか"), Browsable(false)]
        public bool IsInsertingRow
        {
            get
            {
                // True for any index from zero up, since -1 is the only value the shown code uses
                // for no insertion.
                return 0 <= InsertRowIndex;
            }
        }
    }
}
