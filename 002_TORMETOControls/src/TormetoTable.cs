using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Controls
{
	/// <summary>
	/// テーブル形式フォーム上にボディ部を作成するコントロールを表します。
	/// </summary>
	[ToolboxBitmap(typeof(DataGrid))]
	public class TormetoTable : TormetoView, IReferableControl, ISupportStatusMessage
    {
        /// <summary>
		/// 入力セルがフォーカスを取得したことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("入力可能セルがフォーカスを取得したことを通知するイベントです。")]
        public event CellEventHandler GotCellFocus;

		/// <summary>
		/// 入力セルの値に対して検証していることを通知するイベントです
		/// </summary>
		[Category("TORMETO")]
        [Description("入力可能セルの値に対して検証していることを通知するイベントです")]
        public event CancelCellEventHandler ValidatingCell;

		/// <summary>
		/// 入力セルが検証終了したことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("入力可能セルが検証終了したことを通知するイベントです。")]
        public event CellEventHandler ValidatedCell;

		/// <summary>
		/// 入力セルがフォーカスを喪失したことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("入力可能セルがフォーカスを喪失したことを通知するイベントです。")]
        public event CellEventHandler LostCellFocus;

		/// <summary>
		/// 新しい入力行に変更されようとしていることを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("新しい入力行に変更されようとしていることを通知するイベントです。")]
        public event InputRowEventHandler EnterInputRow;

		/// <summary>
		/// 入力行が変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("入力行が変更されたことを通知するイベントです。")]
        public event EventHandler InputRowChanged;

		/// <summary>
		/// 現在の入力行から移動しようとしていることを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("現在の入力行から移動しようとしていることを通知するイベントです。")]
        public event InputRowEventHandler LeaveInputRow;

		/// <summary>
		/// セルの値が編集中に変更されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("セルの値が編集中に変更されたことを通知するイベントです。")]
        public event EditingCellEventHandler CellValueChanged;

		/// <summary>
		/// 参照ボタンが押されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("参照ボタンが押されたことを通知するイベントです。")]
        public event CellEventHandler ClickRefButton;

		/// <summary>
		/// 入力中に特別キーが押されたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("入力中に特別キーが押されたことを通知するイベントです。")]
        public event EventHandler<SpecialKeyEventArgs> SpecialKeyDown;

		/// <summary>
		/// ボタンセルがクリックされたことを通知するイベントです。
		/// </summary>
		[Category("TORMETO")]
        [Description("ボタンセルがクリックされたことを通知するイベントです。")]
        public event CellEventHandler ClickButtonCell;

        /// <summary>
        /// テーブルがアクティブになった時に、自動的に最初のセルにフォーカスが移動しようとしていることを通知するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("テーブルがアクティブになった時に、自動的に最初のセルにフォーカスが移動しようとしていることを通知するイベントです。")]
        public event EventHandler<HandleCellEventArgs> EnterFirstCellFocus;

        /// <summary>
        /// 入力中の日付が確定されたことを通知するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("入力中の日付が確定されたことを通知するイベントです。")]
        public event EventHandler<DateCellFixInputDateEventArgs> FixInputDateCell;

        /// <summary>
        /// 入力中の日付セル上でF8キーが押下されたことを通知するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("入力中の日付セルでF8キーが押下、またはクリックされたことを通知するイベントです。")]
        public event CellEventHandler ClickF8Key;


        #region IReferableControl メンバ

        /// <summary>
        /// Reports whether the current input cell supports a reference action. A Date cell
        /// qualifies only when its control is a TormetoDate showing a calendar in JapaneseEra or
        /// MonthDay style. A Text cell qualifies only with a reference button. A Money or Number
        /// cell qualifies with a reference button, or with the calculator enabled and F8 not
        /// suppressed. Any other cell type, or no cell found for InputName, gives false.
        /// </summary>
        bool IReferableControl.CanRefer
        {
            get {

                TormetoCell cell = this.BodyColumns.GetCell(this.InputName);

                if (cell != null) {

                    if (cell.Type == CellType.Date) {

                        TormetoDate ctrl = cell.Control as TormetoDate;
                        // The cast can fail, so a Date cell whose control is not a TormetoDate is
                        // treated as not referable.
                        if(ctrl != null && ctrl.ShowCalendar && 
                            (ctrl.DisplayStyle == DateDisplayStyle.JapaneseEra ||
                            ctrl.DisplayStyle == DateDisplayStyle.MonthDay)
                            ) {
                            return true;
                        }

                    } else if (cell.Type == CellType.Text) {

                        if (cell.HasRefButton) {
                            return true;
                        }

                    } else if (cell.Type == CellType.Money || cell.Type == CellType.Number) {

                        if (cell.HasRefButton) {
                            return true;
                        }

                        if (cell.CalculatorEnabled && !cell.SuppressF8Key) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Runs the action that CanRefer advertises. m_F8Processed is set by TextBox_F8Press after
        /// that handler has already triggered the reference click, so Text, Money and Number cells
        /// skip a second click while it is set. Date cells ignore the flag and always go through
        /// PerformRefClick.
        /// </summary>
        void IReferableControl.PerformRefer()
        {
            TormetoCell cell = this.BodyColumns.GetCell(this.InputName);

            if (cell != null)
            {
                if (cell.Type == CellType.Date)
                {
                    this.PerformRefClick();

                }
                else if (cell.Type == CellType.Text)
                {
                    if (!m_F8Processed)
                    {
                        this.PerformRefClick();
                    }

                }
                else if (cell.Type == CellType.Money || cell.Type == CellType.Number)
                {

                    if (!m_F8Processed)
                    {

                        // A reference button takes priority over the calculator; the calculator
                        // dialog opens only for cells without one.
                        if (cell.HasRefButton)
                        {
                            this.PerformRefClick();

                        }
                        else if (cell.CalculatorEnabled && !cell.SuppressF8Key)
                        {

                            // The control is tried as both TormetoNumberBox and TormetoMoneyBox,
                            // and whichever cast succeeds opens its calculator dialog.
                            TormetoNumberBox numberBox = cell.Control as TormetoNumberBox;
                            if (numberBox != null)
                            {
                                numberBox.ShowCalculatorDialog();
                            }
                            TormetoMoneyBox moneyBox = cell.Control as TormetoMoneyBox;
                            if (moneyBox != null)
                            {
                                moneyBox.ShowCalculatorDialog();
                            }
                        }
                    }
                }
            }
            // The flag is cleared on every call, whether or not any action ran, so it suppresses
            // at most one refer.
            m_F8Processed = false;
        }


        #endregion

        #region ISupportStatusMessage メンバ

        /// <summary>
        /// Status text for the current cell. A message registered through InitializeStatusMessage
        /// for InputName takes priority. Otherwise, if m_FocusedTextBox is set, its own standard
        /// message is used; that field is non-null only while SetInputCellFocus raises PreEnter.
        /// With neither, a single space is returned.
        /// </summary>
        public string GetStandardMessage()
        {
            if (InputName != null && m_CellStatusMessageDictionary.ContainsKey(InputName))
            {
                // The stored delegate runs on each call, so a Func registration can return text
                // that reflects current state.
                return m_CellStatusMessageDictionary[InputName]();

            }
            else if (m_FocusedTextBox != null)
            {
                return m_FocusedTextBox.GetStandardMessage();
            }
            return " ";
        }

        /// <summary>
        /// Raised from OnEnter and from SetInputCellFocus when a control first receives focus, so
        /// status-message listeners can query GetStandardMessage at that moment.
        /// </summary>
        [Browsable(false)]
        public event EventHandler PreEnter;

        public void InitializeStatusMessage(string cell, string message)
        {
            // Wraps the fixed string in a delegate so both overloads share one dictionary.
            InitializeStatusMessage(cell, () => message);
        }

        public void InitializeStatusMessage(string cell, Func<string> getMessage)
        {
            // Only the first registration for a cell name is kept; later calls with the same name
            // leave the existing entry in place.
            if (!m_CellStatusMessageDictionary.ContainsKey(cell))
            {
                m_CellStatusMessageDictionary.Add(cell, getMessage);
            }
        }

        #endregion

        /// <summary>
		/// TormetoTable クラスのコンストラクタです。
		/// </summary>
		public TormetoTable()
        {
            // 
            // コンポーネント必須デザイナ変数
            // 
            InitializeComponent();

            // 
            // コントロールファクトリを構築する
            // 
            m_ControlFactory = new ControlFactory(
                new EventHandler(Control_ValueChanged),
                new EventHandler(this.TextBox_F8Press),
                new EventHandler(this.ButtonCell_Click),
                new MouseEventHandler(this.TextBox_MouseWheel),
                new EventHandler<FixDateEventArgs>(this.DateCell_FixInputDate)
                );
            // The factory receives the table's handlers for value changes, F8 presses, button cell
            // clicks, mouse wheel in text boxes and date fixing, so the editors it builds report
            // back into this table. All controls are built here, before any cell is entered.
            m_ControlFactory.CreateAllControls();

            // 
            // 参照ボタンのイベントハンドラを設定
            // 
            m_RefButton.Click += new EventHandler(this.RefButton_Click);
            // Reading Handle forces the window handle of the reference button to be created now;
            // the returned value is discarded.
            IntPtr tmp = m_RefButton.Handle;

            // 
            // OnChangeViewOffset(ViewOffsetEventHandler型)キャストに待避しておく
            // 
            m_FireViewOffset = new ViewOffsetEventHandler(this.OnChangeViewOffset);
            // Defaults to true; a "PaintOptimization" custom setting can override it, and
            // UpdateControls suspends painting only while it is true.
            m_PaintOptimization = TableTool.GetCustomSettings("PaintOptimization", m_PaintOptimization);

        }

        #region コンポーネント デザイナで生成されたコード

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// -1 means no input row. Only SetInputRow writes it, and it ignores values below -1.
        /// </summary>
        private int m_InputRow = -1;
        /// <summary>
        /// null means no input cell. SetInputName stores the name resolved by
        /// BodyColumns.GetInputCell, which can differ from the requested one.
        /// </summary>
        private string m_InputName;
        /// <summary>
        /// Disposed and set to null in Dispose, so later disposal calls skip it.
        /// </summary>
        private ControlFactory m_ControlFactory;
        /// <summary>
        /// EnableInputControl disposes and replaces this button on each full (non-layout) update,
        /// so a Button obtained from RefButton before that call is the disposed instance.
        /// </summary>
        private TormetoRefButton m_RefButton;
        private bool m_AutoInputMode;
        private InputDirection m_InputDirection;
        /// <summary>
        /// Created in EnableInputControl for cells that ImmComposeWorker.CheckTargetCell accepts.
        /// UpdateCellValue writes its kana into the partner cell after validation succeeds and then
        /// disposes it; HideInputControl also disposes it when asked.
        /// </summary>
        private ImmComposeWorker m_ImmComposeWorker;
        /// <summary>
        /// While set, IsInputEnabled reports false and OnResize and OnChangeViewOffset skip
        /// relayout. It is a plain bool, so one resume ends any suspension.
        /// </summary>
        private bool m_SuspendUpdateControls;
        /// <summary>
        /// Gates the CellValueChanged event and the kana-partner clearing in Control_ValueChanged.
        /// UpdateControls and UpdateCellValue turn it off while they assign values, so those
        /// assignments are not reported as user edits.
        /// </summary>
        private bool m_CellValueEditing;
        /// <summary>
        /// True only while OnLeave runs; it stops HideInputControl from parking focus on the
        /// reference button and stops SetCellValue from refocusing the editor.
        /// </summary>
        private bool m_IsOnLeave;
        /// <summary>
        /// Set by TextBox_F8Press after a reference click, cleared by PerformRefer and whenever the
        /// input row or cell changes.
        /// </summary>
        private bool m_F8Processed;
        private bool m_PaintOptimization = true;
        /// <summary>
        /// Non-null only while SetInputCellFocus raises PreEnter for a TormetoTextBox.
        /// </summary>
        private TormetoTextBox m_FocusedTextBox;
        /// <summary>
        /// Keyed by cell name; filled by InitializeStatusMessage and read by GetStandardMessage.
        /// </summary>
        private readonly Dictionary<string, Func<string>> m_CellStatusMessageDictionary = new Dictionary<string, Func<string>>();
        /// <summary>
        /// True when a text cell received focus while an arrow, Tab or Return key was held;
        /// textBox_KeyUp uses it to restore the IME mode once, then clears it.
        /// </summary>
        private bool m_TextBoxControlDirectionKeyFocus;
        private bool m_UpDownKeyAsTab;
        private bool m_ButtonCellClickOnReturn;
        /// <summary>
        /// None normally. OnMouseDown sets Watching, OnParentFormDeactivate turns Watching into
        /// Detected, and PerformInputActionOnClick sets Detected when a click opens a dropdown
        /// part. OnMouseDown stops mouse capture on Detected and resets to None.
        /// </summary>
        private FocusInterceptState m_FocusInterceptState;

        /// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
        {
            // Managed children are released only on explicit disposal; the base call runs in both
            // cases.
            if (disposing)
            {
                if (m_ControlFactory != null)
                {
                    m_ControlFactory.Dispose();
                    m_ControlFactory = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_RefButton = new TORMETO.Controls.TormetoRefButton();
            this.SuspendLayout();
            // 
            // m_RefButton
            // 
            this.m_RefButton.Location = new System.Drawing.Point(109, 77);
            this.m_RefButton.Name = "m_RefButton";
            this.m_RefButton.Size = new System.Drawing.Size(25, 23);
            this.m_RefButton.TabIndex = 10000;
            this.m_RefButton.TabStop = false;
            this.m_RefButton.Visible = false;
            this.Controls.Add(this.m_RefButton);
            // 
            // TormetoTable
            // 
            this.Name = "TormetoTable";
            this.Controls.SetChildIndex(this.m_RefButton, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
		/// 入力行の行インデックスを取得します。
		/// </summary>
		[Category("TORMETO")]
        [Description("入力行の行インデックス")]
        [Browsable(false)]
        public int InputRow
        {
            get
            {
                return m_InputRow;
            }
        }

        /// <summary>
		/// 入力セルの名前を取得します。
		/// </summary>
		[Category("TORMETO")]
        [Description("入力セルの名前")]
        [Browsable(false)]
        public string InputName
        {
            get
            {
                return m_InputName;
            }
        }

        /// <summary>
		/// 上下キーによる入力行の変更時に自動的に入力状態にするかどうかを取得または設定します。
		/// </summary>
		[Category("PCA動作")]
        [Description("上下キーによる入力行の変更時に自動的に入力状態にするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool AutoInputMode
        {
            get
            {
                return m_AutoInputMode;
            }
            set
            {
                // Read only through AutoInputModeHelper, which consults it in input-frame mode
                // when the direction and select mode do not already force automatic input.
                if (m_AutoInputMode != value)
                {
                    m_AutoInputMode = value;
                }
            }
        }

        /// <summary>
		/// タブやリターンキーによる入力セルの移動方向を取得または設定します。
		/// </summary>
		[Category("PCA動作")]
        [Description("タブやリターンキーによる入力セルの移動方向")]
        [DefaultValue(typeof(InputDirection), "Right")]
        public InputDirection InputDirection
        {
            get
            {
                return m_InputDirection;
            }
            set
            {
                // Right moves Tab and Return across cells of a row and then to the next row;
                // Bottom makes Tab and Return move down rows (see GetUpDownState and
                // GetPrevNextState).
                m_InputDirection = value;
            }
        }

        /// <summary>
		/// 現在入力コントロールが有効な状態かどうかを取得します。
		/// </summary>
		[Category("TORMETO")]
        [Description("現在入力コントロールが有効な状態かどうか")]
        [Browsable(false)]
        public bool IsInputEnabled
        {
            get
            {
                // While UpdateScrollValues or RollbackInsertRow has suspended updates, code inside
                // those base calls that checks this property sees no input cell.
                if (m_SuspendUpdateControls)
                {
                    return false;
                }
                // Both parts are needed: a row without a cell name, such as after entering a row
                // with no editable cells, is not treated as active input.
                return (0 <= this.InputRow && !string.IsNullOrEmpty(this.InputName));
            }
        }

        /// <summary>
		/// 参照ボタンオブジェクトへの参照を取得します。
		/// </summary>
		[Category("PCA動作")]
        [Description("参照ボタンオブジェクトへの参照")]
        public Button RefButton
        {
            get
            {
                return m_RefButton;
            }
        }

        /// <summary>
        /// 現在の入力領域カラムを取得または設定します。
        /// </summary>
        /// <value>現在の入力領域カラムを表す座標点。</value>
        /// <remarks>入力領域モードでは、この値はテーブルコントロールの現在の入力行、列を表します。</remarks>
        [Category("PCA動作")]
        [Description("現在の入力領域カラム")]
        [DefaultValue(typeof(Point), "-1, -1")]
        public override Point InputFrame
        {
            get
            {
                return base.InputFrame;
            }
            set
            {
                // Setting the frame is ignored outside InputFrameMode or with no body columns. The
                // range checks throw only for X or Y too large; negative values pass them.
                if (!this.InputFrameMode || this.BodyColumns.Count <= 0)
                {
                    return;
                }
                if (this.BodyColumns.Count <= value.X)
                {
                    throw new TormetoArgumentException("指定可能なX座標の範囲外です。");
                }
                if (this.VScrollableDataRowCount <= value.Y)
                {
                    throw new TormetoArgumentException("指定可能なY座標の範囲外です。");
                }
                Point oldInputFrame = base.InputFrame;
                Point newInputFrame = value;

                // 
                // 現在の入力フレームが存在している
                // 
                if (0 <= oldInputFrame.Y)
                {
                    // The current row is left, with validation, when the frame changes row, unless
                    // the new row is the pending insert row itself, or when the column changes in
                    // SelectColumnMode. Example: frame (2,3) to (2,5) with no insert leaves row 3;
                    // with an insert pending at row 5 it does not.
                    if (oldInputFrame.Y != newInputFrame.Y &&
                        (!this.IsInsertingRow || this.IsInsertingRow && this.InsertRowIndex != newInputFrame.Y) ||
                        this.SelectColumnMode && oldInputFrame.X != newInputFrame.X
                        )
                    {
                        // A false return means validation or a LeaveInputRow handler cancelled, so
                        // the frame keeps its old value.
                        if (!LeaveInputRowProcess(newInputFrame.Y, this.InputName, Keys.None, ValidatingCause.ClientCall, true))
                        {
                            return;
                        }
                        // After a successful leave the editor is hidden and the input cleared, so
                        // the frame is not shown together with an editor on the old row.
                        if (this.IsInputEnabled)
                        {
                            this.ClearInputState();
                            UpdateControls();
                        }
                        
                        // Handlers or the insert rollback during the leave step can shrink the row
                        // count, so the target row is checked again before it is stored.
                        if (this.VScrollableDataRowCount <= newInputFrame.Y)
                        {
                            return;
                        }
                    }
                }

                base.InputFrame = value;
            }
        }

        /// <summary>
        /// 現在の選択領域カラムを取得または設定します。
        /// </summary>
        /// <value>現在の入力領域カラムを表す矩形。</value>
        /// <remarks>選択複数列モードでは、この値はテーブルコントロールの現在の入力セル（列）、ステータスバー上の表示のための色選択セルを表します。</remarks>
        [Category("PCA動作")]
        [Description("現在の選択領域カラム")]
        [DefaultValue(typeof(Rectangle), "-1, -1, 0, 0")]
        public override Rectangle SelectedArea
        {
            get
            {
                return base.SelectedArea;
            }
            set
            {
                // Ignored unless SelectColumnsMode is active.
                if (!this.SelectColumnsMode)
                {
                    return;
                }
                ValidateSelectArea(value);
                // Passing -1 and null makes LeaveInputRowProcess treat this as leaving the row
                // altogether, so LeaveInputRow fires and any insert row is rolled back.
                if (!LeaveInputRowProcess(-1, null, Keys.None, ValidatingCause.ClientCall, true))
                {
                    return;
                }
                if (this.IsInputEnabled)
                {
                    this.ClearInputState();
                    UpdateControls();
                }
                // When the area has rows and its last row, Y + Height - 1, lies past the current
                // row count, the assignment is dropped. Example: Y 8 and Height 3 with 10 rows
                // gives last row 10, so nothing is stored.
                if (-1 < value.Y && 0 < value.Height)
                {
                    if (this.VScrollableDataRowCount <= value.Y || this.VScrollableDataRowCount <= value.Y + value.Height - 1)
                    {
                        return;
                    }
                }
                base.SelectedArea = value;
            }
        }

        /// <summary>
		/// 上下キーでのフォーカス移動動作をタブキー押下時と同様の動作にするかどうか
		/// </summary>
		/// <remarks>上下キーでのフォーカス移動動作を有効にしたい場合に true を設定します。</remarks>
		[Category("PCA動作")]
        [Description("上下キーでのフォーカス移動動作をタブキー押下時と同様の動作にするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool UpDownKeyAsTab
        {
            get
            {
                return m_UpDownKeyAsTab;
            }
            set
            {
                if (m_UpDownKeyAsTab != value)
                {
                    m_UpDownKeyAsTab = value;
                }
            }
        }

        /// <summary>
        /// ボタンセルに対してEnterキーをクリックと見なすかどうか。
        /// </summary>
        [Category("PCA動作")]
        [Description("ボタンセルに対してEnterキーをクリックと見なすかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool ButtonCellClickOnReturn
        {
            get
            {
                return m_ButtonCellClickOnReturn;
            }
            set
            {
                if (m_ButtonCellClickOnReturn != value)
                {
                    m_ButtonCellClickOnReturn = value;
                }
            }
        }

        /// <summary>
        /// 現在のセルに値を設定します。
        /// </summary>
        /// <param name="rowIndex">対象の行を表す行インデックス。</param>
        /// <param name="cellName">対象のセルを表すセル名。</param>
        /// <param name="cellValue">セルに対して設定する値。</param>
        /// <remarks>入力フレームのX座標を指定するとその行全体の値を指定した値で入れ替えます。 アクティブな（入力中）のセルを指定した場合は、表示上のコントロールにも変更が反映されます。</remarks>
        public override void SetCellValue(int rowIndex, string cellName, object cellValue) 
        {
            // When the target is the cell being edited and no insert is pending, the value is also
            // pushed into the live editor, setting ValueType first so the control reads the value
            // as the cell's table type.
            if (!this.IsInsertingRow && this.InputRow == rowIndex && this.InputName == cellName) {
                TormetoCell cell = this.BodyColumns.GetCell(cellName);
                if (cell != null) {

                    if (cell.Control is ITableValueType) {
                        ((ITableValueType)cell.Control).ValueType = cell.TableType;
                    }
                    if (cell.Control is ITableControl) {
                        ((ITableControl)cell.Control).CellValue = cellValue;
                    }
                    Form activeForm = Form.ActiveForm;
                    // The editor is refocused to show the new value only when this table's form is
                    // the active form, the control is visible and OnLeave is not running.
                    if (activeForm != null && activeForm == this.ParentForm && cell.Control.Visible && !m_IsOnLeave) {
                        // 現在入力中の値として実際のコントロールに反映
                        SetInputCellFocus(cell.Control);
                    }
                }
            }
            // The stored value is written through the base in every case, whether or not the live
            // editor was updated.
            base.SetCellValue(rowIndex, cellName, cellValue);
        }

        public override void SetInsertCellValue(string cellName, object cellValue)
        {
            // Throws unless an insert row is pending.
            if (!this.IsInsertingRow) {
                throw new TormetoException("行データの挿入中ではありません。");
            }
            // Mirrors SetCellValue for the insert row, but the refocus below checks only
            // visibility, not the active form or m_IsOnLeave.
            if (this.InputRow == this.InsertRowIndex && this.InputName == cellName) {
                TormetoCell cell = this.BodyColumns.GetCell(cellName);
                if (cell != null) {

                    if (cell.Control is ITableValueType) {
                        ((ITableValueType)cell.Control).ValueType = cell.TableType;
                    }
                    if (cell.Control is ITableControl) {
                        ((ITableControl)cell.Control).CellValue = cellValue;
                    }
                    if (cell.Control.Visible) {
                        // 現在入力中の値として実際のコントロールに反映
                        SetInputCellFocus(cell.Control);
                    }
                }
            }
            base.SetInsertCellValue(cellName, cellValue);
        }

        /// <summary>
        /// 入力セルの値をクリアします。
        /// </summary>
        public override void ClearCellValues()
        {
            // The parameterless form validates the current cell before clearing.
            ClearCellValues(true);
        }

        public void ClearCellValues(bool inputCellValidation)
        {
            // With inputCellValidation false the editor's value is still written back without
            // raising ValidatingCell; LostCellFocus and LeaveInputRow still fire, and a cancelled
            // LeaveInputRow stops the clear.
            if (!LeaveInputRowProcess(-1, null, Keys.None, ValidatingCause.ClientCall, inputCellValidation))
            {
                return;
            }
            if (this.IsInputEnabled)
            {
                this.ClearInputState();
                UpdateControls();
            }
            base.ClearCellValues();
        }

        /// <summary>
        /// 既存行を削除します。
        /// </summary>
        /// <param name="rowIndex">削除行を表す行インデックス。 0 以上、現在の表示可能行数 - ヘッダー部行数（1行以上） -フッター行数に満たないである必要があります。</param>
        /// <remarks>行挿入モード中の場合は BeginInsertRow に渡された行インデックスの行が一時的な挿入行であるため、この行は削除できないためやインデックス不正で例外が発生します。 行の削除にアクティブな（入力中）行が含まれる場合は全体のフォーカスが消失します。</remarks>
        public override void RemoveRow(int rowIndex)
        {
            // Row removal is refused while an insert row is pending.
            if (this.IsInsertingRow)
            {
                throw new TormetoArgumentException("行挿入状態のため、行を削除することができません。");
            }

            if (rowIndex < 0 || this.DataRowCount <= rowIndex)
            {
                throw new TormetoArgumentException("指定可能な行インデックスの範囲外です。");
            }
            // Remembers which row had input, the frame row in input-frame mode or the live input
            // row which takes precedence, so input can be restored after the row is removed.
            int targetInputRow = -1;
            if (this.InputFrameMode)
            {
                targetInputRow = this.InputFrame.Y;
            }
            // The live input is cleared and its editor hidden before removal; no validation,
            // LostCellFocus or LeaveInputRow events are fired for it here.
            if (this.IsInputEnabled)
            {
                targetInputRow = this.InputRow;
                ClearInputState();
                UpdateControls();
            }
            base.RemoveRow(rowIndex);

            if (targetInputRow < 0)
            {
                return;
            }
            // In input-frame mode, when the remembered row is now past the end, the frame moves to
            // the nearest row above that has an input cell, at that cell's column; if no row has
            // one, ClearCellValues runs. Example: 5 rows with the frame on row 4, removing row 2
            // leaves 4 rows, so the scan starts at row 3.
            if (this.InputFrameMode)
            {
                if (this.VScrollableDataRowCount <= targetInputRow)
                {
                    int rowIdx = this.VScrollableDataRowCount - 1;
                    int colIdx = -1;
                    TormetoRow rowStyle = null;
                    for (; 0 <= rowIdx; rowIdx--)
                    {
                        rowStyle = this.Rows[rowIdx];
                        string cellName = this.BodyColumns.FirstInputControl(rowStyle);
                        if (!string.IsNullOrEmpty(cellName))
                        {
                            colIdx = this.BodyColumns.CellToColumnIndex(cellName);
                            break;
                        }
                    }
                    if (0 <= rowIdx)
                    {
                        UpdateSelectColumns(new Point(colIdx, rowIdx));
                    }
                    else
                    {
                        ClearCellValues();
                    }
                }
            }

            // When the remembered row is now the last-row insert position, a new insert row is
            // started there at the first input cell, going through EnterInputRow with the Insert
            // state.
            if (CheckInsertLastRow(targetInputRow))
            {
                int inputRow = targetInputRow;
                string inputName = this.BodyColumns.FirstInputControl(null);

                int dataRowCount = this.DataRowCount;
                if (!FireEnterInputRow(inputRow, TableRowState.Insert))
                {
                    return;
                }
                // If a handler added or removed rows during EnterInputRow, the target index no
                // longer matches, so the entry is abandoned through CancelEnterInputRow. The same
                // check follows every EnterInputRow call in this class.
                if (dataRowCount != this.DataRowCount)
                {
                    CancelEnterInputRow();
                    return;
                }
                SetInputRow(inputRow);
                SetInputName(inputName);
                UpdateScrollValues();

                // The insert row begins only after the editor was placed; if a GotCellFocus
                // handler then moved the input elsewhere, the rest is skipped.
                if (UpdateControls())
                {
                    BeginInsertRowCore(this.InputRow);
                    FireGotCellFocus();
                    if (this.InputRow != inputRow || this.InputName != inputName)
                    {
                        return;
                    }
                }
                // A row without any input cell is left immediately after being entered, and any
                // half-set state is cleared.
                if (string.IsNullOrEmpty(inputName))
                {
                    FireLeaveInputRow(Keys.None);
                }
                if (InputRow < 0 || string.IsNullOrEmpty(InputName))
                {
                    ClearInputState();
                }
            }

        }

        /// <summary>
		/// 行挿入の状態を開始します。
		/// </summary>
		/// <param name="rowIndex">行挿入を行う行インデックス。 0 以上、現在の表示可能行数 - ヘッダー部行数（1行以上） -フッター行数に満たないである必要があります。</param>
		/// <remarks>新規入力の準備状態にし、指定の行インデックスの前に空白行を差し込んだ状態で初期表示を行います。</remarks>
		public override void BeginInsertRow(int rowIndex)
        {
            // The index must lie within the scrollable data rows; both bounds throw.
            if (rowIndex < 0 || this.VScrollableDataRowCount <= rowIndex)
            {
                throw new TormetoArgumentException("指定可能な行インデックスの範囲外です。");
            }
            // RowInsert is passed as the cause so ValidatingCell handlers can tell this case from
            // other leaves.
            if (!LeaveInputRowProcess(-1, null, Keys.None, ValidatingCause.RowInsert, true))
            {
                return;
            }
            // Handlers or a rollback during the leave step can reduce the row count, so the index
            // is checked again.
            if (this.VScrollableDataRowCount <= rowIndex)
            {
                return;
            }

            int dataRowCount = this.DataRowCount;
            if (!FireEnterInputRow(rowIndex, TableRowState.Insert))
            {
                return;
            }
            if (dataRowCount != this.DataRowCount)
            {
                CancelEnterInputRow();
                return;
            }

            int inputRow = rowIndex;
            string inputName = this.BodyColumns.FirstInputControl(null);
            // The base insert starts before SetInputName, because SetInputName resolves the cell
            // against a null row style only when the input row is the insert row.
            base.BeginInsertRow(inputRow);
            SetInputRow(inputRow);
            SetInputName(inputName);
            // When the new row is not in view, UpdateControls returns false and scrolling,
            // selection update and GotCellFocus are skipped.
            if (UpdateControls())
            {
                UpdateScrollValues();
                UpdateSelectColumns();
                FireGotCellFocus();
            }
        }

        /// <summary>
		/// 行挿入の状態をロールバックします。
		/// </summary>
		/// <remarks>新規入力の準備状態を物理的に未設定の状態に戻します。</remarks>
		public override void RollbackInsertRow()
        {

            // Read before the base call, which ends the insert state.
            bool isInsertingRow = this.IsInsertingRow;
            // Suspension makes IsInputEnabled false while the base rollback runs.
            SuspendUpdateControls();
            base.RollbackInsertRow();
            ResumeUpdateControls();
            // Input state is cleared and the editor hidden only when an insert was actually
            // pending.
            if (isInsertingRow)
            {
                ClearInputState();
                UpdateControls();
            }
        }

        private void SuspendUpdateControls()
        {
            m_SuspendUpdateControls = true;
        }

        private void ResumeUpdateControls()
        {
            m_SuspendUpdateControls = false;
        }

        /// <summary>
        /// Overrides the base hook with no action; this class handles input state in
        /// RollbackInsertRow instead.
        /// </summary>
        protected override void RollbackInsertRowHelper()
        {
        }

        public void NextInputCell(string curCellName)
        {
            // Moves within the current row only; the row's style decides which cells are
            // reachable.
            MoveInputCellHepler(curCellName, true);
        }

        public void PreviousInputCell(string curCellName)
        {
            MoveInputCellHepler(curCellName, false);
        }

        /// <summary>
        /// Moves input to the given cell, running the full leave and enter sequence when the row
        /// changes.
        /// </summary>
        public void SetCellFocus(int rowIndex, string cellName)
        {
            if (!ValidateInputCell(rowIndex, cellName))
            {
                return;
            }
            TormetoCell newCell = this.BodyColumns.GetCell(cellName);
            // Unknown cells and cells that cannot take input are ignored without raising any
            // event.
            if (newCell == null || !newCell.CanInput)
            {
                return;
            }
            // For the cell already being edited only focus is restored; no events fire.
            if (this.InputRow == rowIndex && this.InputName == cellName)
            {
                SetInputCellFocus(newCell.Control);
                return;
            }
            
            if (!LeaveInputRowProcess(rowIndex, cellName, Keys.None, ValidatingCause.ClientCall, true))
            {
                return;
            }
            // Row changes raise EnterInputRow; a cell change within the same row raises only the
            // cell events.
            if (this.InputRow != rowIndex) {
                if (this.IsInputEnabled)
                {
                    RollbackInsertRow();
                }

                TableRowState tableRowState = TableRowState.Update;
                // Entering the last row in LastRowInsertMode reports the Insert state to
                // EnterInputRow.
                if (CheckInsertLastRow(rowIndex))
                {
                    tableRowState = TableRowState.Insert;
                }

                int dataRowCount = this.DataRowCount;
                if (!FireEnterInputRow(rowIndex, tableRowState))
                {
                    return;
                }
                if (dataRowCount != this.DataRowCount)
                {
                    CancelEnterInputRow();
                    return;
                }
            }

            this.SetInputRow(rowIndex);
            this.SetInputName(cellName);

            this.UpdateScrollValues();
            if (this.UpdateControls())
            {
                // An insert row is started on the last-row insert position once the editor is
                // placed, unless one is already pending.
                if (!this.IsInsertingRow && CheckInsertLastRow(this.InputRow))
                {
                    base.BeginInsertRow(this.InputRow);
                }
                this.UpdateSelectColumns();
                FireGotCellFocus();
            }
        }

        /// <summary>
        /// Steps to the next or previous input cell in the current row. It stops at the row edge;
        /// unlike key navigation it never wraps to another row.
        /// </summary>
        private void MoveInputCellHepler(string curCellName, bool next)
        {
            if (this.InputRow < 0)
            {
                return;
            }
            string cellName = null;

            TormetoRow rowStyle = null;
            // The insert row has no entry in Rows, so a null style is used while inserting.
            if (!IsInsertingRow)
            {
                rowStyle = Rows[this.InputRow];
            }

            if (next)
            {
                cellName = this.BodyColumns.NextInputControl(curCellName, rowStyle);
            }
            else
            {
                cellName = this.BodyColumns.PreviousInputControl(curCellName, rowStyle);
            }

            if (cellName == null || cellName.Length == 0)
            {
                return;
            }
            // A lookup that returns the current cell is treated as no move, so no events fire.
            if (cellName == this.InputName)
            {
                return;
            }

            if (this.IsInputEnabled)
            {
                // The value is written back without validation, so moves through NextInputCell and
                // PreviousInputCell never raise ValidatingCell; LostCellFocus still fires.
                this.UpdateCellValue(InputRow, InputName, false, Keys.None, ValidatingCause.ClientCall, false);
                FireLostCellFocus();
            }

            SetInputName(cellName);

            if (this.UpdateControls())
            {
                this.UpdateSelectColumns();
                FireGotCellFocus();
            }
        }

        /// <summary>
        /// Validates the current cell and leaves its row. Returns true when there is no input.
        /// </summary>
        public bool ValidateInputRow()
        {
            if (!this.IsInputEnabled)
            {
                return true;
            }
            bool valid = LeaveInputRowProcess(-1, null, Keys.None, ValidatingCause.ClientCall, true);
            // Only in input-frame mode does a successful check also clear the input; otherwise the
            // input cell stays active after LeaveInputRow has fired.
            if (valid && this.InputFrameMode)
            {
                ClearInputState();
                UpdateControls();
            }
            return valid;
        }

        public bool ValidateInputCellValue()
        {
            if (!this.IsInputEnabled)
            {
                return true;
            }
            // Validates and stores the current cell without leaving it or its row.
            return this.UpdateCellValue(this.InputRow, this.InputName, true, Keys.None, ValidatingCause.ClientCall, false);
        }

        /// <summary>
		/// 現在入力中のセルに対して参照ボタンのクリックと同じ処理を行います。
		/// </summary>
		/// <remarks>外部で現在入力中のセルの参照と同様の処理を行うための呼出しを行うことができます。 </remarks>
		public void PerformRefClick()
        {
            if (!this.IsInputEnabled)
            {
                return;
            }

            TormetoCell curCell = this.BodyColumns.GetCell(InputName);
            // Cells without a reference button are ignored unless they are Date cells.
            if (!curCell.HasRefButton && curCell.Type != CellType.Date)
            {
                return;
            }

            if (curCell.Type == CellType.Date)
            {

                TormetoDate ctrl = curCell.Control as TormetoDate;
                if (ctrl != null)
                {
                    // A Date cell opens its drop-down unless F8 is suppressed for it, in which
                    // case only ClickF8Key is raised.
                    if (!curCell.SuppressF8Key)
                    {
                        ctrl.PerformDropDown();
                    }
                    else
                    {
                        // 
                        // F8の抑止指定がある場合は専用イベントにて
                        // 
                        if (this.ClickF8Key != null) {
                            CellEventArgs e = new CellEventArgs(this.InputPoint, this.InputName);
                            this.ClickF8Key(this, e);
                        }
                    }
                }

                return;
            }

            // Other cells go through RefButton_Click, which also requires the button to be visible
            // and validates the cell with the Reference cause.
            RefButton_Click(this.RefButton, EventArgs.Empty);
        }

        /// <summary>
		/// テーブル列構成または、テーブル行の追加・削除を行った場合に、表示コントロールの作成を行います。
		/// </summary>
		public void UpdateTable()
        {
            // The view is rebuilt first, then an editor is created and registered, hidden and
            // without tab stop, for each cell of each body column.
            UpdateView();
            this.SuspendLayout();
            foreach (TormetoColumn column in this.BodyColumns)
            {
                foreach (TormetoCell cell in column.Cells)
                {
                    Control ctrl = cell.CreateControl(this.ControlFactory);
                    RegisterInputControl(ctrl);
                }
            }
            this.ResumeLayout(false);

            // The current input is left and cleared afterwards, so the next entry builds its
            // editor against the new layout.
            if (!LeaveInputRowProcess(-1, null, Keys.None, ValidatingCause.ClientCall, true))
            {
                return;
            }
            if (this.IsInputEnabled)
            {
                this.ClearInputState();
                UpdateControls();
            }
        }

        public override void SwitchSelectMode(bool rowSelect)
        {
            // Acts only in input-frame or select-columns mode, only when row or column selection
            // is already active, and only when the requested mode differs from the current one.
            if (!this.InputFrameMode && !this.SelectColumnsMode)
            {
                return;
            }
            if (!this.SelectRowMode && !this.SelectColumnMode)
            {
                return;
            }
            if (this.SelectRowMode && rowSelect ||
                this.SelectColumnMode && !rowSelect)
            {
                return;
            }
            base.SwitchSelectMode(rowSelect);
            if (this.IsInputEnabled)
            {
                // A layout-only refresh keeps the same cell and value while the editor is
                // repositioned for the new selection mode.
                this.UpdateControls(true);
                this.UpdateSelectColumns();
            }
        }

        /// <summary>
        /// Returns a snapshot of the live editor's text and selection for Text, Number, Money and
        /// ItemSelectOrInput cells; null for other types or when there is no input.
        /// </summary>
        public InputControlState GetInputCellState()
        {
            if (!this.IsInputEnabled)
            {
                return null;
            }
            TormetoCell curCell = this.BodyColumns.GetCell(this.InputName);
            InputControlState state;
            Control ctrl;
            switch (curCell.Type)
            {
                case CellType.Text:
                case CellType.Number:
                case CellType.Money:
                    state = new InputControlState();
                    ctrl = curCell.CreateControl(this.ControlFactory);
                    if (ctrl == null)
                    {
                        return null;
                    }
                    // The casts assume the factory builds a TormetoTextBoxBase for the text-like
                    // types and a TormetoComboBox for ItemSelectOrInput.
                    TormetoTextBoxBase textCtrl = (TormetoTextBoxBase)ctrl;
                    state.Text = textCtrl.Text;
                    state.SelectedText = textCtrl.SelectedText;
                    state.SelectionStart = textCtrl.SelectionStart;
                    state.SelectionLength = textCtrl.SelectionLength;
                    return state;
                case CellType.ItemSelectOrInput:
                    state = new InputControlState();
                    ctrl = curCell.CreateControl(this.ControlFactory);
                    if (ctrl == null)
                    {
                        return null;
                    }
                    TormetoComboBox combo = (TormetoComboBox)ctrl;
                    state.Text = combo.Text;
                    state.SelectedText = combo.SelectedText;
                    state.SelectionStart = combo.SelectionStart;
                    state.SelectionLength = combo.SelectionLength;
                    return state;
            }
            return null;
        }

        /// <summary>
        /// 現在の選択セルが項目選択入力である場合、選択項目最新化。
        /// <para>
        /// 現在の選択セルが項目選択入力である場合のみ。
        /// </para>
        /// </summary>
        public void RefreshSelectItems() {

            if (!this.IsInputEnabled)
            {
                return;
            }
            TormetoCell curCell = this.BodyColumns.GetCell(this.InputName);
            // Only ItemSelect and ItemSelectOrInput cells have items to refresh; other types are
            // left alone.
            if (curCell.Type != CellType.ItemSelect &&
                curCell.Type != CellType.ItemSelectOrInput)
            {
                return;
            }
            curCell.RefreshSelectItems();
        }

        private Point InputPoint
        {
            get
            {
                // Column index from the input cell name, row from InputRow; with no input this
                // yields whatever CellToColumnIndex returns for the current name.
                return new Point(this.InputColumnIndex, this.InputRow);
            }
        }

        protected int InputColumnIndex
        {
            get
            {
                return this.BodyColumns.CellToColumnIndex(this.InputName);
            }
        }

        /// <summary>
        /// Decides whether vertical key moves enter input directly. Outside input-frame mode it is
        /// always true; inside it, Bottom direction without column selection and Right direction
        /// with column selection also force true; otherwise AutoInputMode decides.
        /// </summary>
        private bool AutoInputModeHelper
        {
            get
            {
                if (!this.InputFrameMode)
                {
                    return true;
                }
                if (this.InputDirection == InputDirection.Bottom && !this.SelectColumnMode)
                {
                    return true;
                }
                if (this.InputDirection == InputDirection.Right && this.SelectColumnMode)
                {
                    return true;
                }
                return this.AutoInputMode;
            }
        }

        /// <summary>
        /// True when more than one cell is selected: any region entry, a whole-row selection
        /// spanning more than one row, a whole-column selection spanning more than one column, or a
        /// rectangle wider or taller than one cell. Example: width 1 and height 2 gives true.
        /// </summary>
        private bool IsMultiSelectedArea
        {
            get
            {
                if (!this.SelectColumnsMode)
                {
                    return false;
                }
                bool isRowOrColMode = false;
                if (0 < this.SelectedRegion.Count)
                {
                    isRowOrColMode = true;
                }
                else if (this.SelectedColumns.IsRowAll)
                {
                    isRowOrColMode = 1 < this.SelectedColumns.Height;
                }
                else if (this.SelectedColumns.IsColumnAll)
                {
                    isRowOrColMode = 1 < this.SelectedColumns.Width;
                }
                else
                {
                    isRowOrColMode = 1 < this.SelectedColumns.Width || 1 < this.SelectedColumns.Height;
                }
                return isRowOrColMode;
            }
        }

        internal ControlFactory ControlFactory
        {
            get
            {
                return m_ControlFactory;
            }
        }

        /// <summary>
        /// Computes the input cell's on-screen bounds the same way UpdateControls does and reports
        /// whether they fall outside the body rectangle. GetDirectionState uses it so a single-step
        /// key first scrolls an off-screen cell back into view.
        /// </summary>
        private bool IsInputCellOutOfViewBodyRectangle
        {
            get
            {
                // The start X is the negated horizontal scroll offset, so scrolled columns move
                // left.
                int columnStartX = this.ColumnDrawStartX * -1;
                int rowStartY = this.InputRow - this.ViewRowStart;
                int colIdx = this.InputColumnIndex;

                // Leading fixed columns do not scroll, so their start is 0.
                if(colIdx < this.FixBeginColumnCount) {
                    columnStartX = 0;
                }
                // Trailing fixed columns are placed as if scrolled fully right. Example: total
                // width 900 with 100 fixed on each side leaves 700 scrollable; with a 500-wide
                // scrollable client area the start becomes -200.
                if (this.BodyColumns.Count - this.FixEndColumnCount <= colIdx) {

                    int totalWidth = 
                        this.BodyColumns.ResizingWidth - this.FixBeginColumnWidth - this.FixEndColumnWidth;
                    Rectangle clientRc = this.ViewClientHScrollableRectangle;
                    columnStartX = (totalWidth - clientRc.Width) * -1;
                }

                foreach (TormetoColumn column in this.BodyColumns)
                {
                    foreach (TormetoCell cell in column.Cells)
                    {
                        if (!cell.CanInput || cell.Name != this.InputName)
                        {
                            continue;
                        }
                        Rectangle cellBounds = CalcCellBounds(
                            cell,
                            columnStartX,
                            (this.HeadHeight + rowStartY * this.BodyHeight),
                            cell.ParentColumn.ResizingWidth,
                            this.BodyHeight);

                        return !this.ContainBodyRectangle(cellBounds);
                    }

                    // Each column's width is added until the column holding the input cell is
                    // reached.
                    columnStartX += column.ResizingWidth;
                }
                // No matching cell, which includes having no input, counts as inside.
                return false;
            }
        }

        /// <summary>
        /// スクロール位置やコントロールの実際の表示位置に変更があった場合に、コントロールの状態の再構築を行います。
        /// </summary>
        /// <returns>再構築が完了した場合は true、現在の表示行内に入力行が発見できなかったり、表示列内に入力セルが発見できなかった場合は、操作のために入力領域のオブジェクトの生成ができないため false となります。</returns>
        protected bool UpdateControls()
        {
            // Full update: reloads style, value and focus as well as position.
            return UpdateControls(false);
        }

        /// <summary>
        /// Positions and loads the editor for the current input cell. Returns false, with the
        /// editor hidden, when the input row is outside the visible rows or no input cell matches
        /// InputName. layoutOnly is used after resize, scroll-offset changes and select-mode
        /// switches; it moves the editor without reloading its value or style and without disposing
        /// the focused editor.
        /// </summary>
        protected virtual bool UpdateControls(bool layoutOnly)
        {
            try
            {
                // Painting is suspended only when the paint optimization setting is on; the
                // finally block resumes it on every path.
                if (m_PaintOptimization)
                {
                    this.SuspendPaint();
                }
                // Value-change reporting stays off while the editor is loaded and is turned back
                // on only on the success path below, so it stays off after a false return.
                SetValueChangedEventEnabled(false);

                int columnStartX = this.ColumnDrawStartX * -1;
                // Row position relative to the first visible row. Example: InputRow 12 with
                // ViewRowStart 10 gives 2, so the editor top is HeadHeight + 2 × BodyHeight.
                int rowStartY = this.InputRow - this.ViewRowStart;
                int colIdx = this.InputColumnIndex;

                if (colIdx < this.FixBeginColumnCount)
                {
                    columnStartX = 0;
                }
                if (this.BodyColumns.Count - this.FixEndColumnCount <= colIdx)
                {

                    int totalWidth =
                        this.BodyColumns.ResizingWidth - this.FixBeginColumnWidth - this.FixEndColumnWidth;
                    Rectangle clientRc = this.ViewClientHScrollableRectangle;
                    columnStartX = (totalWidth - clientRc.Width) * -1;
                }

                // The active control's location is kept so that, if the editor is hidden, focus
                // can be parked at that spot.
                Point currentFocus = this.ActiveControl == null ? Point.Empty : this.ActiveControl.Location;
                // An input row outside the visible rows hides the editor. A full update returns
                // false here; a layout-only update continues and the containment check below
                // decides.
                if (rowStartY < 0 || this.ViewRowCount <= rowStartY)
                {
                    HideInputControl(true, currentFocus, layoutOnly);
                    if (!layoutOnly)
                    {
                        return false;
                    }
                }
                Rectangle controlBounds = Rectangle.Empty;
                TormetoColumn curColumn = null;
                TormetoCell curCell = null;
                bool curCellDetected = false;
                foreach (TormetoColumn column in this.BodyColumns)
                {
                    foreach (TormetoCell cell in column.Cells)
                    {
                        if (!cell.CanInput || cell.Name != this.InputName)
                        {
                            continue;
                        }

                        controlBounds = CalcControlBounds(
                            cell,
                            columnStartX,
                            (this.HeadHeight + rowStartY * this.BodyHeight),
                            cell.ParentColumn.ResizingWidth,
                            this.BodyHeight);

                        curCellDetected = true;
                        curCell = cell;
                        curColumn = column;
                        break;
                    }
                    if (curCellDetected)
                    {
                        break;
                    }

                    columnStartX += column.ResizingWidth;
                }

                if (!layoutOnly)
                {
                    // スプリッタを移動しようとしているセルが現在入力のセルで現在のコントロールが編集状態だった場合に
                    // 誤って以前の値でコントロールが消滅するのを避けるため、一時的にコントロールの座標を変更して範囲外にしておく。
                    HideInputControl(true, controlBounds.Location, layoutOnly);
                }

                if (curCellDetected)
                {
                    // In layout-only mode an editor that would fall outside the body area is
                    // hidden without disposing the IME worker, so composition survives scrolling
                    // away and back.
                    if (layoutOnly && !ContainBodyRectangle(controlBounds))
                    {
                        HideInputControl(false, currentFocus, layoutOnly);
                        return false;
                    }

                    // The cell's own style is combined with any row-specific style for the input
                    // row.
                    TormetoColumnStyle finalStyle = curCell.InternalStyle;
                    if (Rows.ExistStyle(this.InputRow))
                    {
                        finalStyle = Rows[this.InputRow].GetFinalStyle(finalStyle, curColumn.Name, curCell.Name);
                    }
                    EnableInputControl(curCell, finalStyle, controlBounds, layoutOnly);
                    SetValueChangedEventEnabled(true);
                    return true;
                }
                return false;
            }
            finally
            {
                if (m_PaintOptimization)
                {
                    ResumePaint(true);
                }
            }
        	
        }

        /// <summary>
        /// Shows the cell's editor at the given bounds. On a full update it also applies style,
        /// read-only state, IME mode and the stored value, and recreates the reference button; in
        /// both modes it places that button.
        /// </summary>
        protected void EnableInputControl(TormetoCell cell, TormetoColumnStyle style, Rectangle controlBounds, bool layoutOnly)
        {
            // Registering is idempotent; controls already in Controls are skipped.
            Control cellInputControl = cell.CreateControl(this.ControlFactory);
            RegisterInputControl(cellInputControl);
            cellInputControl.Bounds = controlBounds;
            if (!layoutOnly)
            {

                cell.SetProperty(style);
                if (cell.Type == CellType.ItemSelect && cell.ItemSelectMode == ItemSelectMode.MultiRadioButton)
                {
                    // Multi-radio cells receive the input-frame flag instead of the read-only
                    // setting.
                    cell.SetCustomProperty("AjustVertical", this.InputFrameMode);

                }
                else if (cell.CanReadOnly)
                {
                    // A row-level ReadOnly setting replaces the cell's read-only state only when
                    // the row defines one; the insert row uses InsertRow.
                    TormetoRow row = IsInsertingRow ? this.InsertRow : this.Rows[this.InputRow];
                    TormetoColumn col = cell.ParentColumn;
                    if (row != null && col != null)
                    {
                        bool? finalReadOnly = row.GetFinalReadOnly(col.Name, cell.Name);
                        if (finalReadOnly.HasValue)
                        {
                            cell.SetCustomProperty("ReadOnly", (bool)finalReadOnly);
                        }
                    }
                }
                if (cell.Type == CellType.Text)
                {

                    TormetoTextBox textBox = (TormetoTextBox)cellInputControl;

                    // GetKeyboardState fills a 256-byte array indexed by virtual-key code, and bit
                    // 0x80 of an entry means the key is down.
                    byte[] keyboardState = new byte[256];
                    if (Win32Message.GetKeyboardState(keyboardState))
                    {
                        bool caughtDirectionKeyFocus =
                            (keyboardState[Win32Message.VK_LEFT] & 0x80) != 0 ||
                            (keyboardState[Win32Message.VK_UP] & 0x80) != 0 ||
                            (keyboardState[Win32Message.VK_RIGHT] & 0x80) != 0 ||
                            (keyboardState[Win32Message.VK_DOWN] & 0x80) != 0 ||
                            (keyboardState[Win32Message.VK_TAB] & 0x80) != 0 ||
                            (keyboardState[Win32Message.VK_RETURN] & 0x80) != 0;

                        // When focus arrived through an arrow, Tab or Return key, IME mode setting
                        // is suspended, keeping the Disable mode set by HideInputControl; the flag
                        // lets textBox_KeyUp restore the cell's IME mode when the key is released.
                        if (caughtDirectionKeyFocus)
                        {
                            textBox.SuspendSetImeMode();
                            m_TextBoxControlDirectionKeyFocus = true;

                        }
                        else
                        {
                            textBox.ResumeSetImeMode();
                            textBox.ImeMode = cell.ImeMode;
                            m_TextBoxControlDirectionKeyFocus = false;
                        }
                    }
                    else
                    {
                        // Without keyboard state the cell's IME mode is applied at once.
                        textBox.ResumeSetImeMode();
                        textBox.ImeMode = cell.ImeMode;
                        m_TextBoxControlDirectionKeyFocus = false;

                    }

                }
            }
            if (!layoutOnly)
            {
                if (0 <= this.InputRow)
                {
                    // A kana worker is created for cells that feed a kana partner, starting from
                    // the partner's stored value.
                    if (ImmComposeWorker.CheckTargetCell(this, cell))
                    {
                        m_ImmComposeWorker =
                            new ImmComposeWorker(this, cell, (string)GetCellValueCore(this.InputRow, cell.KanaPartner));
                    }
                    if (cellInputControl is ITableValueType)
                    {
                        ((ITableValueType)cellInputControl).ValueType = cell.TableType;
                    }
                    if (cellInputControl is ITableControl)
                    {
                        object val = GetCellValueCore(this.InputRow, cell.Name);
                        // The cell's DefaultValue is shown only when nothing is stored for this
                        // row.
                        if (val == null && cell.DefaultValue != null)
                        {
                            val = cell.DefaultValue;
                        }
                        ((ITableControl)cellInputControl).CellValue = val;
                    }
                }
            }
            // Only a hidden editor is shown and focused; a visible one, as in layout-only moves,
            // keeps its focus and selection.
            if (!cellInputControl.Visible)
            {
                cellInputControl.Visible = true;
                SetInputCellFocus(cellInputControl);
                // If focusing did not make a child active, the editor is set as ActiveControl
                // directly.
                if (this.ActiveControl == null)
                {
                    this.ActiveControl = cellInputControl;
                }
                EnsureColumnVisibleCore(InputPoint, this.InputName);
            }

            // On each full update the reference button is disposed and replaced by a fresh one
            // with the same size, name, tab settings and click handler.
            if (!layoutOnly) {

                Size refBtnSize = m_RefButton.Size;
                m_RefButton.Dispose();
                m_RefButton = new TormetoRefButton();
                m_RefButton.Name = "m_RefButton";
                m_RefButton.Size = refBtnSize;
                m_RefButton.TabIndex = 10000;
                m_RefButton.TabStop = false;
                m_RefButton.Visible = false;
                this.Controls.Add(m_RefButton);
                // 
                // 参照ボタンのイベントハンドラを設定
                // 
                m_RefButton.Click += new EventHandler(this.RefButton_Click);
            }

            // Only Text, Number and Money cells show the reference button.
            if (cell.Type == CellType.Text || cell.Type == CellType.Number || cell.Type == CellType.Money)
            {
                if (cell.HasRefButton)
                {
                    m_RefButton.Top = (!InputFrameMode ? cellInputControl.Top : cellInputControl.Top - 2);

                    float textWidth = cell.TextWidth ==  0 ? cell.ParentColumn.TextWidth : cell.TextWidth;
                    // When the input area is wider than the cell's text width and the button would
                    // pass the right edge of the scrollable area, the button goes to the left of
                    // the editor. Example: editor right 480, button width 25, area right 500 gives
                    // 505, so it is placed on the left.
                    if (cell.InputTextBounds.Width > textWidth &&
                        cellInputControl.Right + m_RefButton.Width > this.ViewClientHScrollableRectangle.Right)
                    {
                        m_RefButton.Left = cellInputControl.Left - m_RefButton.Width;
                    }
                    else
                    {
                        m_RefButton.Left = cellInputControl.Right;
                    }
                    m_RefButton.Height = cellInputControl.Height;
                    m_RefButton.Visible = true;
                }
            }
        }

        /// <summary>
        /// Moves keyboard focus into the given editor. A control that is already focused only has
        /// its content selected and returns without raising PreEnter.
        /// </summary>
        private void SetInputCellFocus(Control control)
        {
            // Controls that can neither focus nor be selected are skipped.
            if (!control.CanFocus && !control.CanSelect)
            {
                return;
            }
            if (!this.Focused)
            {
                this.Focus();
            }
            // A control without focus gets Focus and Select, then the code falls through to raise
            // PreEnter.
            if (!control.Focused)
            {
                if (control.CanFocus)
                {
                    control.Focus();
                }
                if (control.CanSelect)
                {
                    control.Select();
                }
            }
            else
            {
                // A drop-down combo selects all its text, a date or time control moves to its
                // first part, and a text box selects all.
                if (control is ComboBox)
                {
                    if (((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        ((ComboBox)control).SelectAll();
                    }
                    return;
                }
                else if (control is TormetoDate)
                {
                    ((TormetoDate)control).SetFirstFocus();
                    return;

                } else if (control is TormetoTime) {
                    ((TormetoTime)control).FocusFirst();
                    return;
                }
                else if (control is TormetoTextBoxBase)
                {
                    ((TormetoTextBoxBase)control).SelectAll();
                    return;
                }

            }

            // m_FocusedTextBox is exposed only for the duration of PreEnter, so GetStandardMessage
            // can use the text box's own message during that callback.
            if (control is TormetoTextBox) {
                m_FocusedTextBox = control as TormetoTextBox;
            }
            if(PreEnter != null) {
                PreEnter(this, EventArgs.Empty);
            }
            m_FocusedTextBox = null;
        }

        /// <summary>
        /// Adds an editor to the table once, hidden and without tab stop, with TabIndex one above
        /// the highest among other children, ignoring scroll bars and reference buttons, and at
        /// least 101. Example: children with 100 and 105 give 106.
        /// </summary>
        private void RegisterInputControl(Control inputControl)
        {
            if (inputControl == null)
            {
                return;
            }

            if (this.Controls.Contains(inputControl))
            {
                return;
            }

            int baseTabIndex = 100;
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is ScrollBar || ctrl is TormetoRefButton)
                {
                    continue;
                }
                baseTabIndex = Math.Max(baseTabIndex, ctrl.TabIndex);
            }
            inputControl.Visible = false;
            inputControl.TabStop = false;
            inputControl.TabIndex = ++baseTabIndex;

            TormetoTextBox tormetoText = inputControl as TormetoTextBox;
            if (tormetoText != null)
            {
                // KeyUp is hooked only for TormetoTextBox editors and only at first registration,
                // so the handler is attached once per control.
                tormetoText.KeyUp += new KeyEventHandler(textBox_KeyUp);
            }

            this.Controls.Add(inputControl);
        }

        /// <summary>
        /// Runs on every key release in a registered text box but acts only when
        /// m_TextBoxControlDirectionKeyFocus is set, and then clears it so the IME restore happens
        /// once per focus arrival.
        /// </summary>
        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            TormetoCell cell = this.BodyColumns.GetCell(InputName);

            if (m_TextBoxControlDirectionKeyFocus) {

                // テキストボックスの入力中カーソル方向キーフォーカス取得に一旦別のコントロール上にフォーカスを
                // 移してからまたテキスト側に戻すことで、禁止にしていたIMEを復活させる。

                var ctrl = cell.CreateControl(ControlFactory);
                // The editor is taken from the factory again and given the cell's IME mode before
                // focus is bounced.
                ctrl.ImeMode = cell.ImeMode;
                this.Focus();
                ctrl.Focus();

                m_TextBoxControlDirectionKeyFocus = false;
            }
        }

        /// <summary>
        /// Hides every child except scroll bars and splitter labels, including the reference
        /// button, and disables their IME.
        /// </summary>
        protected void HideInputControl(bool disposeImmWorker, Point inputControlLocation, bool layoutOnly)
        {
            Control focusedCtrl = null;
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is ScrollBar || ctrl is SplitterLabel)
                {
                    continue;
                }
                ctrl.Visible = false;
                ctrl.ImeMode = ImeMode.Disable;
                if (ctrl.Focused || ctrl.ContainsFocus)
                {
                    focusedCtrl = ctrl;
                }
            }
            // When focus sat inside a hidden control other than the reference button, focus is
            // parked on the reference button at the given location. On a full update the editor
            // that had focus is disposed through the factory.
            if (!m_IsOnLeave && this.ContainsFocus && focusedCtrl != null &&
                focusedCtrl != m_RefButton)
            {
                EscapeControlFocus(inputControlLocation);
                if (!layoutOnly)
                {
                    this.ControlFactory.DisposeEditingControl(focusedCtrl);
                }
            }
            // The IME worker is disposed only when the caller asks; layout-only hiding keeps it.
            if (disposeImmWorker && m_ImmComposeWorker != null)
            {
                m_ImmComposeWorker.Dispose();
                m_ImmComposeWorker = null;
            }
        }

        /// <summary>
        /// コントロールの移動で消滅してしまうフォーカスを一時的に救うために、フォーカスのある参照ボタンを入力行位置に有効にします。
        /// </summary>
        private void EscapeControlFocus(Point inputControlLocation)
        {
            // The button is made visible with zero size at the location just long enough to take
            // focus, then its visibility and size are restored; its location stays at the parking
            // point.
            bool btnVisible = m_RefButton.Visible;
            Size btnSize = m_RefButton.Size;
            m_RefButton.Bounds = new Rectangle(inputControlLocation, Size.Empty);
            m_RefButton.Visible = true;
            m_RefButton.Focus();
            m_RefButton.Visible = btnVisible;
            m_RefButton.Size = btnSize;
        }

        /// <summary>
        /// Ends input when a mouse drag or Shift key has produced a multi-cell selection; with a
        /// single cell selected it does nothing.
        /// </summary>
        private void DisableInputControl(Keys keyData)
        {
            if (!this.IsMultiSelectedArea)
            {
                return;
            }
            TormetoCell curCell = this.BodyColumns.GetCell(InputName);
            if (curCell != null && curCell.CanFocus)
            {
                // No validation runs here, and the LeaveInputRow result is ignored, so a handler
                // cannot keep the input.
                FireLostCellFocus();
                FireLeaveInputRow(keyData);
                if (curCell.Control.Visible)
                {
                    curCell.Control.Visible = false;
                }
                if (curCell.HasRefButton)
                {
                    m_RefButton.Visible = false;
                }
                this.RollbackInsertRow();
                this.ClearInputState();
                EscapeControlFocus(curCell.Control.Location);
            }
        }

        /// <summary>
        /// Goes through the setters, so clearing does not raise InputRowChanged (it fires only for
        /// rows of 0 or more).
        /// </summary>
        protected void ClearInputState()
        {
            this.SetInputRow(-1);
            this.SetInputName(null);
        }

        /// <summary>
        /// Redraws the row and, when asked and the row is the current non-insert input row,
        /// reapplies the final style and read-only state to the live editor.
        /// </summary>
        public void RedrawRow(int rowIndex, bool applyRowSettings)
        {
            RedrawRow(rowIndex);

            if (applyRowSettings)
            {
                if (!this.IsInputEnabled || this.IsInsertingRow || rowIndex != InputRow)
                {
                    return;
                }
                TormetoRow row = Rows[this.InputRow];
                TormetoCell cell = BodyColumns.GetCell(this.InputName);
                if (row != null && cell != null)
                {
                    TormetoColumnStyle finalStyle = cell.InternalStyle;
                    // Unlike EnableInputControl, the cell's own ReadOnly is applied when the row
                    // has no override, so an override removed from the row is undone on the
                    // editor.
                    bool finalReadOnly = cell.ReadOnly;

                    TormetoColumn col = cell.ParentColumn;
                    if (col != null)
                    {
                        finalStyle = row.GetFinalStyle(finalStyle, col.Name, cell.Name);
                        cell.SetProperty(finalStyle, true);
                        bool? rowReadOnly = row.GetFinalReadOnly(col.Name, cell.Name);
                        if (rowReadOnly.HasValue)
                        {
                            finalReadOnly = (bool)rowReadOnly;
                        }
                        cell.SetCustomProperty("ReadOnly", finalReadOnly);
                    }
                }
            }
        }

        /// <summary>
        /// While the given cell is being edited, returns the editor's UncompletedCellValue, the
        /// value as typed so far; otherwise null.
        /// </summary>
        protected override object GetInputCellValue(int rowIndex, string cellName)
        {
            if (this.IsInputEnabled && this.InputRow == rowIndex && this.InputName == cellName)
            {
                ITableControl tableCtrl = BodyColumns.GetCell(cellName).CreateControl(ControlFactory) as ITableControl;
                if (tableCtrl != null)
                {
                    return tableCtrl.UncompletedCellValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans from the last data row upward for a row with a focusable cell and selects it. A
        /// row with no style counts at column 0; otherwise the first tab-sorted cell whose column
        /// CanFocusColumn accepts is used. With no such row, both selections are cleared.
        /// </summary>
        private void SelectLastDataRow()
        {
            int rowIndex = DataRowCount - 1;
            int columnIndex = -1;

            for (; 0 <= rowIndex; rowIndex--)
            {
                if (Rows[rowIndex] == null)
                {
                    columnIndex = 0;
                    break;
                }
                else
                {
                    bool hasEnableCell = false;
                    foreach (TormetoCell cell in BodyColumns.GetTabSortedCells(false))
                    {
                        columnIndex = BodyColumns.CellToColumnIndex(cell.Name);
                        if (CanFocusColumn(columnIndex, rowIndex))
                        {
                            hasEnableCell = true;
                            break;
                        }
                    }
                    if (hasEnableCell)
                    {
                        break;
                    }
                }
            }

            if (0 <= rowIndex)
            {
                UpdateSelectColumns(new Point(columnIndex, rowIndex));
            }
            else
            {
                this.InputColumns.Clear();
                this.SelectedColumns.Clear();
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // For Tab, an editor that implements ITableProcessKey and has focus can substitute the
            // key it recorded.
            keyData = GetLastProcessKey(keyData);

            bool thisResult = false;

            Keys keyCode = keyData & ~(Keys.Shift | Keys.Control | Keys.Alt);
            Keys keyModifiers = keyData & (Keys.Shift | Keys.Control | Keys.Alt);

            // With UpDownKeyAsTab, Up becomes Shift+Tab and Down becomes Tab with any Shift
            // removed; Shift+Down therefore moves forward like Tab.
            if (UpDownKeyAsTab)
            {
                if (keyCode == Keys.Up)
                {
                    keyData &= ~Keys.Up;
                    keyData |= Keys.Shift | Keys.Tab;
                }
                else if (keyCode == Keys.Down)
                {
                    keyData &= ~Keys.Down;
                    keyData &= ~Keys.Shift;
                    keyData |= Keys.Tab;
                }
                // The code and modifiers are split again after the substitution.
                keyCode = keyData & ~(Keys.Shift | Keys.Control | Keys.Alt);
                keyModifiers = keyData & (Keys.Shift | Keys.Control | Keys.Alt);
            }

            // Space, Shift+OemMinus and F3 are first offered to SpecialKeyDown; a handled result
            // consumes the key.
            if (keyCode == Keys.Space || IsEqualKey(keyCode, keyModifiers) || IsF3Key(keyCode, keyModifiers))
            {
                if (FireSpecialKeyDown(keyData))
                {
                    return true;
                }
            }

            int curRowIdx = this.InputRow;
            string curCellName = this.InputName;

            int newRowIdx = -1;
            string newCellName = null;

            bool jumpedFromInsertRow = false;
            bool forwardOutside = true;
            bool onlyScrollState = false;

            // FindInputCell works out the target cell without changing state; its out values drive
            // the rest of this method.
            bool foundNext =
                IsInputEnabled && FindInputCell(keyData, out newRowIdx, out newCellName, out jumpedFromInsertRow, out forwardOutside, out onlyScrollState);

            // Validation and leaving are skipped only when the target lies outside the table and
            // IsRepeatingKey reports the key as repeating, so a held key stops at the table edge.
            if (!jumpedFromInsertRow || !IsRepeatingKey(keyData))
            {
                if (foundNext)
                {
                    // A cancelled validation consumes the key and keeps the input where it is; the
                    // last argument tells handlers whether the row is changing.
                    if (!UpdateCellValue(InputRow, InputName, true, keyData, ValidatingCause.DialogKey, curRowIdx != newRowIdx))
                    {
                        return true;
                    }
                    FireLostCellFocus();
                    // A LostCellFocus handler that moved the input ends processing.
                    if (InputRow != curRowIdx || InputName != curCellName)
                    {
                        return true;
                    }

                    // The target is recomputed because handlers may have changed rows or cells.
                    FindInputCell(keyData, out newRowIdx, out newCellName, out jumpedFromInsertRow, out forwardOutside, out onlyScrollState);
                    if (InputRow != newRowIdx)
                    {
                        if (!FireLeaveInputRow(keyData))
                        {
                            return true;
                        }
                        // 前依存の処理によっては行が登録前に移動してしまう可能性がある
                        if (newRowIdx >= VScrollableDataRowCount)
                        {
                            return true;
                        }
                        // Leaving a row rolls back any pending insert. If that insert was not on
                        // the last-row insert position, the input is cleared, the table scrolls
                        // vertically to 0 and the key is consumed.
                        bool isInsertingLastRow1 = this.IsInsertingRow;
                        bool isLastRow = CheckInsertLastRow(InputRow);
                        this.RollbackInsertRow();
                        if (isInsertingLastRow1 && !isLastRow)
                        {
                            ClearInputState();
                            UpdateControls();
                            SetScrollValues(-1, 0, true);
                            return true;
                        }
                    }
                }
            }
            // In LastRowInsertMode the rollback can change the row count, so the target outside
            // the table is worked out again.
            if (jumpedFromInsertRow && LastRowInsertMode && forwardOutside && IsInputEnabled)
            {
                FindInputCell(keyData, out newRowIdx, out newCellName, out jumpedFromInsertRow, out forwardOutside, out onlyScrollState);
            }

            // A target outside the table clears the input and moves focus to the next or previous
            // control, except for a repeating key, and always consumes the key.
            if (jumpedFromInsertRow)
            {
                if (!IsRepeatingKey(keyData))
                {
                    DeactiveTableControl(forwardOutside);
                }
                return true;
            }

            int fireLeaveInputRow = -1;
            string fireLeaveInputName = null;

            // From here the target is a different cell or row inside the table.
            if (curRowIdx != newRowIdx || curCellName != newCellName)
            {
                bool jumpedInputName = false;

                fireLeaveInputRow = newRowIdx;
                fireLeaveInputName = newCellName;

                if (curRowIdx != newRowIdx)
                {
                    TableRowState tableRowState = TableRowState.Update;
                    if (CheckInsertLastRow(newRowIdx))
                    {
                        tableRowState = TableRowState.Insert;
                    }

                    int dataRowCount = this.DataRowCount;
                    // A cancelled EnterInputRow clears the input and consumes the key.
                    if (!FireEnterInputRow(newRowIdx, tableRowState, keyData))
                    {
                        ClearInputState();
                        UpdateControls();
                        return true;
                    }
                    if (dataRowCount != this.DataRowCount)
                    {
                        CancelEnterInputRow();
                        return true;
                    }

                    // With Right direction a new row is entered at its first input cell for
                    // forward keys or on the insert row, and at its last input cell for backward
                    // keys; vertical keys keep the cell found earlier.
                    if (InputDirection == InputDirection.Right)
                    {
                        int prevNextState = GetPrevNextState(keyCode, keyModifiers);
                        TormetoRow newRow = null;
                        if (tableRowState == TableRowState.Update)
                        {
                            newRow = Rows[newRowIdx];
                        }
                        if (0 < prevNextState || tableRowState == TableRowState.Insert)
                        {
                            newCellName = BodyColumns.FirstInputControl(newRow);
                        }
                        else if (prevNextState < 0)
                        {
                            newCellName = BodyColumns.LastInputControl(newRow);
                        }
                        if (!string.IsNullOrEmpty(newCellName))
                        {
                            fireLeaveInputName = newCellName;
                        }
                    }
                    jumpedInputName = true;
                }
                SetInputRow(newRowIdx);
                SetInputName(newCellName);

                UpdateScrollValues();
                if (UpdateControls())
                {
                    // An insert row begins when input lands on the last-row insert position from
                    // another row.
                    if (InputRow != curRowIdx && !this.IsInsertingRow && CheckInsertLastRow(InputRow))
                    {
                        BeginInsertRowCore(InputRow);
                    }
                    // The values after placement are saved so a GotCellFocus handler that moves
                    // the input can be detected.
                    newRowIdx = this.InputRow;
                    newCellName = this.InputName;
                    UpdateSelectColumns();
                    this.FireGotCellFocus();
                    if (this.InputRow != newRowIdx || this.InputName != newCellName)
                    {
                        return true;
                    }
                }

                // A row entered by a row change but with no input cell is left at once.
                if (jumpedInputName && string.IsNullOrEmpty(InputName))
                {
                    FireLeaveInputRow(keyData);
                }
                if (InputRow < 0 || string.IsNullOrEmpty(InputName))
                {
                    ClearInputState();
                }

                thisResult = true;
            }

            // When the input cell was off-screen and the key was a single step, the table only
            // scrolls it back into view and relays out the editor.
            if (curRowIdx == newRowIdx && curCellName == newCellName &&
                onlyScrollState)
            {
                UpdateScrollValues();
                UpdateControls(true);
                thisResult = true;
            }

            bool resultDefaultKey = false;
            // When the table did not handle the key, or the move ended with no input, suitable
            // dialog keys go to ExecuteControlKey, unless this was a scroll-only step.
            if (!thisResult || (thisResult && !this.IsInputEnabled))
            {
                if (IsTargetDialogKey(keyCode) && IsTargetDialogKeyCondition(keyCode, keyModifiers) && !onlyScrollState)
                {
                    ExecuteControlKey(keyCode, keyModifiers);
                    resultDefaultKey = true;
                }
            }

            // If the move ended without active input but the target was a valid cell, the
            // selection and frame move to that cell and it is scrolled into view.
            if (thisResult && !this.IsInputEnabled && ValidateInputCell(fireLeaveInputRow, fireLeaveInputName))
            {
                int colIdx = this.BodyColumns.CellToColumnIndex(fireLeaveInputName);
                Point cellPos = new Point(colIdx, fireLeaveInputRow);
                UpdateSelectColumns(cellPos);
                this.EnsureColumnVisible(cellPos);
            }
            // With no input and nothing handled, the key may start input from the selected frame.
            if (!IsInputEnabled && !thisResult)
            {
                ActiveNextInputControl(keyData, ref thisResult);
            }

            if (this.InputRow != curRowIdx || this.InputName != curCellName)
            {
                // When only the scrollable area is selectable, a move into a fixed column clears
                // the selection and frame.
                if (SelectColumnHScrollableOnly)
                {
                    if (this.BodyColumns.CellToColumnIndex(InputName) < this.FixBeginColumnCount ||
                        this.BodyColumns.CellToColumnIndex(InputName) >= BodyColumns.Count - this.FixEndColumnCount
                        )
                    {
                        if (this.SelectColumnsMode)
                        {
                            this.SelectedColumns.Clear();
                        }
                        if (this.InputFrameMode)
                        {
                            this.InputColumns.Clear();
                        }
                    }
                }
            }

            // A Shift modifier may end input if it produced a multi-cell selection.
            if (0 < (keyModifiers & Keys.Shift))
            {
                DisableInputControl(keyData);
            }

            if (thisResult || resultDefaultKey)
            {
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        private static bool IsEqualKey(Keys keyCode, Keys keyModifiers)
        {
            // Matches Shift plus the OemMinus key.
            return keyModifiers == Keys.Shift && keyCode == Keys.OemMinus;
        }
        private static bool IsF3Key(Keys keyCode, Keys keyModifiers)
        {
            return keyModifiers == Keys.None && keyCode == Keys.F3;
        }

        /// <summary>
        /// Called when no input is active and the key was not handled; tries to start input from
        /// the selected input frame through JumpInputControl. Sets thisResult when input started or
        /// the key is one the frame consumes.
        /// </summary>
        private void ActiveNextInputControl(Keys keyData, ref bool thisResult)
        {

            // No input is started while several cells are selected.
            if (IsMultiSelectedArea)
            {
                return;
            }

            Keys keyCode = keyData & ~(Keys.Shift | Keys.Control | Keys.Alt);
            Keys keyModifiers = keyData & (Keys.Shift | Keys.Control | Keys.Alt);

            int prevNextState = GetPrevNextState(keyCode, keyModifiers);
            // Horizontal keys, and Tab and Return in Right direction, start input from the frame;
            // in SelectColumnMode only with Right direction.
            if (0 != prevNextState || keyCode == Keys.Left || keyCode == Keys.Right)
            {
                if (SelectColumnMode)
                {
                    if (InputDirection == InputDirection.Right)
                    {
                        JumpInputControl(prevNextState, keyData);
                        if (IsInputEnabled || keyCode == Keys.Left || keyCode == Keys.Right)
                        {
                            thisResult = true;
                            return;
                        }
                    }
                }
                else
                {
                    JumpInputControl(prevNextState, keyData);
                    if (IsInputEnabled || keyCode == Keys.Left || keyCode == Keys.Right)
                    {
                        thisResult = true;
                        return;
                    }
                }
            }
            else
            {
                bool verticalIncrement = true;
                int verticalChangeValue = GetUpDownState(keyCode, keyModifiers, ref verticalIncrement);

                if (SelectColumnMode)
                {
                    // In SelectColumnMode a single-step Up or Down enters the frame's first or
                    // last input row.
                    if (Math.Abs(verticalChangeValue) == 1)
                    {
                        if (verticalIncrement)
                        {
                            JumpInputControl(+1, keyData);
                        }
                        else
                        {
                            JumpInputControl(-1, keyData);
                        }
                        // 前依存で最終行で処理が行われていたら次セルに移動していて本前提処理はスキップされているべき
                        if (IsInputEnabled || IsUpDownDirectionKey(keyCode))
                        {
                            thisResult = true;
                            return;
                        }
                    }
                }
                else
                {
                    // In Right direction, Shift+Down only counts as a one-row step for the
                    // last-row check below; other vertical keys enter input only with
                    // AutoInputMode in input-frame mode.
                    if (this.InputDirection == InputDirection.Right)
                    {
                        if (keyCode == Keys.Down && keyModifiers == Keys.Shift)
                        {
                            verticalChangeValue = 1;
                        }
                        else
                        {
                            if (0 < verticalChangeValue && this.AutoInputMode && this.InputFrameMode)
                            {
                                if (verticalIncrement)
                                {
                                    JumpInputControl(+1, keyData);
                                }
                                else
                                {
                                    JumpInputControl(-1, keyData);
                                }
                                if (IsInputEnabled || IsUpDownDirectionKey(keyCode))
                                {
                                    thisResult = true;
                                }

                            }
                        }
                    }
                    else if (this.InputDirection == InputDirection.Bottom)
                    {
                        // In Bottom direction every vertical key in input-frame mode enters input
                        // from the frame.
                        if (0 < verticalChangeValue && this.InputFrameMode)
                        {
                            if (verticalIncrement)
                            {
                                JumpInputControl(+1, keyData);
                            }
                            else
                            {
                                JumpInputControl(-1, keyData);
                            }
                            if (IsInputEnabled || IsUpDownDirectionKey(keyCode))
                            {
                                thisResult = true;
                            }
                        }
                    }

                    // A downward key on a whole-row frame at the last-row insert position begins
                    // input there.
                    if (0 < verticalChangeValue)
                    {
                        if (CheckLastRowInputFrame())
                        {
                            JumpInputControl(+1, keyData);
                        }
                    }
                }
            }
        }

        private bool IsUpDownDirectionKey(Keys keyCode)
        {
            switch (keyCode)
            {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Up:
                case Keys.Down:
                    return true;
                default:
                    return false;
            }
        }

        private bool IsTargetDialogKeyCondition(Keys keyCode, Keys keyModifiers)
        {
            // In Bottom direction without modifiers, Up on the last input row and Down on the
            // first input row are not passed to ExecuteControlKey.
            if (this.InputDirection == InputDirection.Bottom &&
                keyModifiers == Keys.None)
            {
                if ((this.InputRow == GetLastInputRow(VScrollableDataRowCount - 1) && keyCode == Keys.Up) ||
                    (this.InputRow == GetFirstInputRow(0) && keyCode == Keys.Down)
                    )
                {

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Defaults the outputs to the current position and returns false when there is no input;
        /// otherwise dispatches by InputDirection. A true return means the key implies a move.
        /// </summary>
        private bool FindInputCell(Keys keyData, out int moveInputRow, out string moveInputName, out bool outOfTableRows, out bool forwardOutside, out bool scrollOnly)
        {
            moveInputRow = this.InputRow;
            moveInputName = this.InputName;

            outOfTableRows = false;
            forwardOutside = true;
            scrollOnly = false;
            if (!IsInputEnabled)
            {
                return false;
            }

            bool isNext = false;
            if (this.InputDirection == InputDirection.Right)
            {
                isNext = FindRightDirectionInputCell(keyData, out moveInputRow, out moveInputName, out outOfTableRows, out forwardOutside, out scrollOnly);
            }
            else
            {
                isNext = FindBottomDirectionInputCell(keyData, out moveInputRow, out moveInputName, out outOfTableRows, out forwardOutside, out scrollOnly);
            }
            return isNext;
        }

        /// <summary>
        /// Right-direction navigation: Left, Right, Tab and Return move along the row and wrap to
        /// the next or previous row; Up, Down, PageUp, PageDown, Home and End keep the same cell in
        /// another row.
        /// </summary>
        private bool FindRightDirectionInputCell(Keys keyData, out int moveInputRow, out string moveInputName, out bool outOfTableRows, out bool forwardOutside, out bool scrollOnly)
        {
            moveInputRow = this.InputRow;
            moveInputName = this.InputName;

            outOfTableRows = false;
            forwardOutside = true;
            scrollOnly = false;

            int verticalChangeValue = 0;
            bool verticalIncrement = true;
            int movePrevNext = 0;

            // GetDirectionState supplies the row distance, its direction, the step along the row
            // and the scroll-only flag.
            bool move = GetDirectionState(keyData, ref verticalChangeValue, ref verticalIncrement, ref movePrevNext, ref scrollOnly);
            bool jumpedToTop = false;

            if (0 != movePrevNext)
            {
                TormetoRow rowStyle = null;
                int currentRowIndex = this.InputRow;
                if (0 <= currentRowIndex && !IsInsertingRow)
                {
                    rowStyle = Rows[currentRowIndex];
                }

                if (0 < movePrevNext)
                {
                    moveInputName = this.BodyColumns.NextInputControl(this.InputName, rowStyle);
                    // At the end of the row the name is left null and a one-row step forward is
                    // requested, so the loop below picks the next row's first input cell.
                    if (moveInputName == null)
                    {
                        verticalIncrement = true;
                        verticalChangeValue = 1;
                        jumpedToTop = true;
                    }
                }
                else
                {
                    // At the start of the row the search continues at the previous row's last
                    // input cell.
                    moveInputName = this.BodyColumns.PreviousInputControl(this.InputName, rowStyle);
                    if (moveInputName == null)
                    {
                        verticalIncrement = false;
                        verticalChangeValue = 1;
                        jumpedToTop = true;
                    }
                }
            }

            if (0 < verticalChangeValue)
            {
                TormetoRow rowStyle = null;
                if (verticalIncrement)
                {
                    moveInputRow = this.InputRow + verticalChangeValue;
                    // Multi-row steps past the end clamp to the last row; a single step past the
                    // end does not, so the loop does not run and the target is outside the table.
                    // Example: row 8, step 5, 10 rows gives 13, clamped to 9.
                    if (!(moveInputRow < this.VScrollableDataRowCount) && 1 < verticalChangeValue)
                    {
                        moveInputRow = this.VScrollableDataRowCount - 1;
                    }

                    for (; moveInputRow < VScrollableDataRowCount; moveInputRow++)
                    {

                        // The insert row has no TormetoRow, so Rows is not read for it and the
                        // previous style is kept.
                        if (moveInputRow != InsertRowIndex)
                        {
                            rowStyle = this.Rows[moveInputRow];
                        }

                        // With a known name the same cell must be enterable in that row; after a
                        // wrap the first input cell of the row is taken. Rows that fail are
                        // skipped.
                        if (moveInputName != null)
                        {
                            if (this.BodyColumns.NextRowInputControl(moveInputName, rowStyle))
                            {
                                break;
                            }
                        }
                        else
                        {
                            moveInputName = this.BodyColumns.FirstInputControl(rowStyle);
                            if (!string.IsNullOrEmpty(moveInputName))
                            {
                                break;
                            }
                        }
                    }

                    // Running past the last row marks the target as outside the table, going
                    // forward.
                    if (this.VScrollableDataRowCount <= moveInputRow)
                    {
                        moveInputRow = -1;
                        moveInputName = null;
                        outOfTableRows = true;
                        forwardOutside = true;
                    }
                }
                else
                {
                    moveInputRow = this.InputRow - verticalChangeValue;
                    // Multi-row upward steps clamp to row 0; a single step above row 0 leaves the
                    // table going backward.
                    if (!(moveInputRow >= 0) && 1 < verticalChangeValue)
                    {
                        moveInputRow = 0;
                    }

                    for (; 0 <= moveInputRow; moveInputRow--)
                    {

                        if (moveInputRow != InsertRowIndex)
                        {
                            rowStyle = this.Rows[moveInputRow];
                        }

                        if (moveInputName != null)
                        {
                            if (this.BodyColumns.NextRowInputControl(moveInputName, rowStyle))
                            {
                                break;
                            }
                        }
                        else
                        {
                            moveInputName = this.BodyColumns.LastInputControl(rowStyle);
                            if (!string.IsNullOrEmpty(moveInputName))
                            {
                                break;
                            }
                        }
                    }

                    if (moveInputRow < 0)
                    {
                        moveInputRow = -1;
                        moveInputName = null;
                        outOfTableRows = true;
                        forwardOutside = false;
                    }
                }
            }
            // Without automatic input, a vertical step that is not a wrap does not carry the input
            // into the new row, except onto the last-row insert position, which is entered at its
            // first input cell; otherwise the target is cleared so the move ends the input.
            if (!AutoInputModeHelper)
            {
                if (0 < verticalChangeValue && !jumpedToTop)
                {
                    if (CheckInsertLastRow(moveInputRow))
                    {
                        moveInputName = this.BodyColumns.FirstInputControl(null);
                    }
                    else
                    {
                        moveInputRow = -1;
                        moveInputName = null;
                    }
                }
            }

            return move;
        }

        /// <summary>
        /// Bottom-direction navigation: vertical keys, Return and Tab move down or up through rows
        /// in the same cell; past the last or first row the search moves to the next or previous
        /// input cell, starting again from the first or last input row.
        /// </summary>
        private bool FindBottomDirectionInputCell(Keys keyData, out int moveInputRow, out string moveInputName, out bool outOfTableRows, out bool forwardOutside, out bool scrollOnly)
        {
            moveInputRow = this.InputRow;
            moveInputName = this.InputName;
            outOfTableRows = false;
            forwardOutside = true;
            scrollOnly = false;

            int verticalChangeValue = 0;
            bool verticalIncrement = true;
            int movePrevNext = 0;

            bool move = GetDirectionState(keyData, ref verticalChangeValue, ref verticalIncrement, ref movePrevNext, ref scrollOnly);

            string rowInputName = InputName;
            bool detected = false;
            if (0 < verticalChangeValue)
            {
                TormetoRow rowStyle = null;
                if (verticalIncrement)
                {
                    moveInputRow = this.InputRow + verticalChangeValue;
                    // Same clamping as the Right-direction search: only multi-row steps clamp to
                    // the end.
                    if (!(moveInputRow < this.VScrollableDataRowCount) && 1 < verticalChangeValue)
                    {
                        moveInputRow = this.VScrollableDataRowCount - 1;
                    }
                    for (; moveInputRow < VScrollableDataRowCount; moveInputRow++)
                    {
                        if (moveInputRow != InsertRowIndex)
                        {
                            rowStyle = this.Rows[moveInputRow];
                        }
                        if (BodyColumns.NextRowInputControl(rowInputName, rowStyle))
                        {
                            break;
                        }
                    }

                    // Past the end the search continues with the next cell from the first input
                    // row.
                    if (this.VScrollableDataRowCount <= moveInputRow)
                    {
                        moveInputRow = this.GetFirstInputRow(0);
                        movePrevNext = +1;
                    }
                }
                else
                {
                    moveInputRow = this.InputRow - verticalChangeValue;
                    if (!(moveInputRow >= 0) && 1 < verticalChangeValue)
                    {
                        moveInputRow = 0;
                    }
                    for (; 0 <= moveInputRow; moveInputRow--)
                    {
                        if (moveInputRow != InsertRowIndex)
                        {
                            rowStyle = this.Rows[moveInputRow];
                        }
                        if (BodyColumns.NextRowInputControl(rowInputName, rowStyle))
                        {
                            break;
                        }
                    }

                    if (moveInputRow < 0)
                    {
                        // Before the start it continues with the previous cell from the last input
                        // row.
                        moveInputRow = this.GetLastInputRow(VScrollableDataRowCount - 1);
                        movePrevNext = -1;
                    }
                }
                detected = true;
            }
            // Left and Right also land here directly, with movePrevNext from GetPrevNextState,
            // starting at the current row.
            if (0 != movePrevNext)
            {
                TormetoRow rowStyle = null;
                bool detectProcess = false;
                if (0 < movePrevNext)
                {
                    // The cell order ignores row styles; each row's availability is checked by
                    // NextRowInputControl instead.
                    moveInputName = BodyColumns.NextInputControl(rowInputName, null);
                    while (moveInputName != null)
                    {
                        for (; moveInputRow < VScrollableDataRowCount; moveInputRow++)
                        {
                            if (moveInputRow != InsertRowIndex)
                            {
                                rowStyle = this.Rows[moveInputRow];
                            }
                            else
                            {
                                rowStyle = null;
                            }
                            if (BodyColumns.NextRowInputControl(moveInputName, rowStyle))
                            {
                                detectProcess = true;
                                break;
                            }
                        }

                        if (detectProcess)
                        {
                            break;
                        }
                        // When no row accepts the candidate, the next cell in order is tried from
                        // the first input row; running out of cells leaves the table forward.
                        moveInputName = BodyColumns.NextInputControl(moveInputName, null);
                        moveInputRow = this.GetFirstInputRow(0);
                    }
                    if (moveInputName == null)
                    {
                        moveInputRow = -1;
                        moveInputName = null;
                        outOfTableRows = true;
                        forwardOutside = true;
                    }
                }
                else
                {
                    moveInputName = BodyColumns.PreviousInputControl(rowInputName, null);
                    while (moveInputName != null)
                    {
                        for (; 0 <= moveInputRow; moveInputRow--)
                        {
                            if (moveInputRow != InsertRowIndex)
                            {
                                rowStyle = this.Rows[moveInputRow];
                            }
                            else
                            {
                                rowStyle = null;
                            }

                            if (BodyColumns.NextRowInputControl(moveInputName, rowStyle))
                            {
                                detectProcess = true;
                                break;
                            }
                        }

                        if (detectProcess)
                        {
                            break;
                        }
                        // Backward mirror: the previous cell is tried from the last input row, and
                        // running out leaves the table backward.
                        moveInputName = BodyColumns.PreviousInputControl(moveInputName, null);
                        moveInputRow = this.GetLastInputRow(VScrollableDataRowCount - 1);
                    }
                    if (moveInputName == null)
                    {
                        moveInputRow = -1;
                        moveInputName = null;
                        outOfTableRows = true;
                        forwardOutside = false;
                    }
                }

            }

            if (!this.AutoInputModeHelper)
            {
                // Without automatic input, a move along cells that did not come from a vertical
                // step ends the input unless it lands on the last-row insert position.
                if (movePrevNext != 0 && !detected && !CheckInsertLastRow(moveInputRow))
                {
                    moveInputRow = -1;
                    moveInputName = null;
                }
            }
            return move;
        }

        /// <summary>
        /// Converts a key into a row distance and a step along the row. Returns true when either is
        /// non-zero.
        /// </summary>
        private bool GetDirectionState(Keys keyData, ref int verticalChangeValue, ref bool verticalIncrement, ref int movePrevNext, ref bool scrollOnly)
        {
            Keys keyCode = keyData & ~(Keys.Shift | Keys.Control | Keys.Alt);
            Keys keyModifiers = keyData & (Keys.Shift | Keys.Control | Keys.Alt);

            scrollOnly = false;
            verticalChangeValue = this.GetUpDownState(keyCode, keyModifiers, ref verticalIncrement);
            movePrevNext = this.GetPrevNextState(keyCode, keyModifiers);

            // When the input cell is off-screen, a one-row or one-cell step is turned into a
            // scroll-only request, so the first press brings the cell into view and a later press
            // moves. Page, Home and End steps still move.
            if (IsInputCellOutOfViewBodyRectangle)
            {

                if (Math.Abs(verticalChangeValue) == 1 || Math.Abs(movePrevNext) == 1)
                {
                    verticalChangeValue = 0;
                    movePrevNext = 0;
                    scrollOnly = true;
                    return false;
                }

            }

            if (verticalChangeValue != 0 || movePrevNext != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the row distance for a key and sets verticalIncrement. Up and Down give 1,
        /// PageUp and PageDown give ViewRowCount, Home and End give VScrollableDataRowCount, and
        /// Return and Tab give 1 only in Bottom direction. verticalIncrement is true for Down,
        /// PageDown and End, and false with Shift for Return and Tab.
        /// </summary>
        private int GetUpDownState(Keys keyCode, Keys keyModifiers, ref bool verticalIncrement)
        {
            int verticalChangeValue = 0;

            switch (keyCode)
            {
                case Keys.Up:
                case Keys.Down:
                    if ((this.SelectColumnsMode && keyModifiers == Keys.Shift) || // 縦選択モード中はシフトキーとの同時操作は無視
                        (keyModifiers == Keys.Control) // また行範囲選択同時押しシフト無しは無視するため
                        )
                    {
                        break;
                    }
                    // A modifier key counts only when no column selection needs it: Alt or no
                    // modifier always counts, and Shift counts outside SelectColumnMode or in
                    // SelectRowMode. Example: Shift+Down in SelectColumnMode without SelectRowMode
                    // gives 0.
                    if (keyModifiers == Keys.Alt || keyModifiers == Keys.None ||
                        !this.SelectColumnMode || this.SelectRowMode
                        )
                    {
                        verticalIncrement = keyCode == Keys.Down;
                        verticalChangeValue = 1;
                    }
                    break;
                case Keys.PageUp:
                case Keys.PageDown:
                    if ((this.SelectColumnsMode && keyModifiers == Keys.Shift) || // 縦選択モード中はシフトキーとの同時操作は無視
                        (keyModifiers == Keys.Control) // また行範囲選択同時押しシフト無しは無視するため
                        )
                    {
                        break;
                    }
                    if (keyModifiers == Keys.Alt || keyModifiers == Keys.None ||
                        !this.SelectColumnMode || this.SelectRowMode
                        )
                    {
                        verticalIncrement = keyCode == Keys.PageDown;
                        verticalChangeValue = this.ViewRowCount;
                    }
                    break;
                case Keys.End:
                case Keys.Home:
                    if ((this.SelectColumnsMode && keyModifiers == Keys.Shift) || // 縦選択モード中はシフトキーとの同時操作は無視
                        (keyModifiers == Keys.Control) // また行範囲選択同時押しシフト無しは無視するため
                        )
                    {
                        break;
                    }
                    if (keyModifiers == Keys.Alt || keyModifiers == Keys.None ||
                        !this.SelectColumnMode || this.SelectRowMode
                        )
                    {
                        verticalIncrement = keyCode == Keys.End;
                        verticalChangeValue = this.VScrollableDataRowCount;
                    }
                    break;
                case Keys.Return:
                    if (this.InputDirection == InputDirection.Bottom)
                    {
                        verticalIncrement = (keyModifiers & Keys.Shift) == Keys.None;
                        verticalChangeValue = 1;
                    }
                    break;
                case Keys.Tab:
                    // Ctrl+Tab is left to the form's own tab handling.
                    if (this.InputDirection == InputDirection.Bottom &&
                        (keyModifiers & Keys.Control) == Keys.None)
                    {
                        verticalIncrement = (keyModifiers & Keys.Shift) == Keys.None;
                        verticalChangeValue = 1;
                    }
                    break;
                case Keys.Left:
                case Keys.Right:
                    break;
            }
            return verticalChangeValue;
        }

        /// <summary>
        /// Returns -1, 0 or +1 for moving along cells. Left and Right count in any direction;
        /// Return and Tab count only in Right direction, with Shift reversing them and Ctrl+Tab
        /// excluded.
        /// </summary>
        private int GetPrevNextState(Keys keyCode, Keys keyModifiers)
        {
            int movePrevNext = 0;
            switch (keyCode)
            {
                case Keys.Left:
                    if ((this.SelectColumnsMode && keyModifiers == Keys.Shift) || // 横選択複数モード中はシフトキーとの同時操作は無視
                    (keyModifiers == Keys.Control) // また列範囲選択同時押しシフト無しは無視するため
                    )
                    {
                        break;
                    }
                    // Shift+Left and Shift+Right are ignored in SelectRowMode without
                    // SelectColumnMode, leaving Shift free for row range selection.
                    if (keyModifiers == Keys.Alt || keyModifiers == Keys.None ||
                        this.SelectColumnMode || !this.SelectRowMode
                        )
                    {
                        movePrevNext = -1;
                    }
                    break;
                case Keys.Right:
                    if ((this.SelectColumnsMode && keyModifiers == Keys.Shift) || // 横選択複数モード中はシフトキーとの同時操作は無視
                    (keyModifiers == Keys.Control) // また列範囲選択同時押しシフト無しは無視するため
                    )
                    {
                        break;
                    }
                    if (keyModifiers == Keys.Alt || keyModifiers == Keys.None ||
                        this.SelectColumnMode || !this.SelectRowMode
                        )
                    {
                        movePrevNext = 1;
                    }
                    break;
                case Keys.Return:
                    if (this.InputDirection == InputDirection.Right)
                    {
                        movePrevNext = ((keyModifiers & Keys.Shift) == Keys.None) ? 1 : -1;
                    }
                    break;
                case Keys.Tab:
                    if (this.InputDirection == InputDirection.Right &&
                        (keyModifiers & Keys.Control) == Keys.None)
                    {
                        movePrevNext = ((keyModifiers & Keys.Shift) == Keys.None) ? 1 : -1;
                    }
                    break;
            }

            return movePrevNext;
        }

        /// <summary>
        /// Clears and hides the input, then moves focus to the next or previous control outside the
        /// table.
        /// </summary>
        private void DeactiveTableControl(bool forward)
        {
            this.ClearInputState();
            UpdateControls();
            ControlTool.SelectNextControl(this, forward);
        }

        /// <summary>
        /// Starts input from the selected input frame: forward at the first input row from the
        /// frame's top, backward at the last input row from its bottom. It does nothing without a
        /// frame selection or with several cells selected.
        /// </summary>
        private void JumpInputControl(int moveNext, Keys keyDate)
        {
            if (!this.InputFrameMode || !this.InputColumns.IsSelected)
            {
                return;
            }
            if (IsMultiSelectedArea)
            {
                return;
            }

            int inputRow = -1;
            if (0 < moveNext)
            {
                inputRow = GetFirstInputRow(InputColumns.Top);
            }
            else if (moveNext < 0)
            {
                inputRow = GetLastInputRow(InputColumns.Bottom);
            }
            string inputName = null;
            TormetoRow rowStyle = null;

            TableRowState tableRowState = TableRowState.Update;
            if (CheckInsertLastRow(inputRow))
            {
                tableRowState = TableRowState.Insert;
            }

            // A disabled row is not entered and no event fires.
            if (tableRowState == TableRowState.Update)
            {
                rowStyle = Rows[inputRow];

                if (rowStyle != null && !rowStyle.Enabled)
                {
                    return;
                }
            }

            int dataRowCount = this.DataRowCount;
            if (!FireEnterInputRow(inputRow, tableRowState, keyDate))
            {
                return;
            }
            if (dataRowCount != this.DataRowCount)
            {
                CancelEnterInputRow();
                return;
            }

            // The row style is read again because the EnterInputRow handler may have changed it.
            if (tableRowState == TableRowState.Update)
            {
                rowStyle = Rows[inputRow];
            }

            // In row selection the first or last input cell of the row is used; otherwise the next
            // or previous input cell from the frame's column, taken from SelectedArea in
            // select-columns mode.
            if (SelectRowMode)
            {
                if (0 < moveNext)
                {
                    inputName = BodyColumns.FirstInputControl(rowStyle);
                }
                else if (moveNext < 0)
                {
                    inputName = BodyColumns.LastInputControl(rowStyle);
                }
            }
            else
            {
                int xPos;
                if (this.SelectColumnsMode)
                {
                    xPos = this.SelectedArea.X;
                }
                else
                {
                    xPos = this.InputFrame.X;
                }

                if (0 < moveNext)
                {
                    inputName = BodyColumns.NextInputControl(xPos, rowStyle);
                }
                else if (moveNext < 0)
                {
                    inputName = BodyColumns.PreviousInputControl(xPos, rowStyle);
                }
            }

            SetInputRow(inputRow);
            SetInputName(inputName);

            UpdateScrollValues();
            if (UpdateControls())
            {
                // An insert row begins when the entered row is the last-row insert position.
                if (!IsInsertingRow && CheckInsertLastRow(this.InputRow))
                {
                    base.BeginInsertRow(this.InputRow);
                }
                UpdateSelectColumns();
                FireGotCellFocus();
            }

            // A row without an input cell is left at once.
            if (string.IsNullOrEmpty(inputName))
            {
                FireLeaveInputRow(keyDate);
            }
            if (InputRow < 0 || string.IsNullOrEmpty(InputName))
            {
                ClearInputState();
            }

            // If input could not be activated but the target was valid, the selection and frame
            // still move to it.
            if (!IsInputEnabled && ValidateInputCell(inputRow, inputName))
            {
                int colIdx = this.BodyColumns.CellToColumnIndex(inputName);
                if (colIdx > -1)
                {
                    UpdateSelectColumns(new Point(colIdx, inputRow));
                    this.EnsureColumnVisible(new Point(colIdx, inputRow));
                }
            }
        }

        /// <summary>
        /// True when the frame is a whole-row selection whose top row is the last-row insert
        /// position.
        /// </summary>
        private bool CheckLastRowInputFrame()
        {
            if (!this.InputFrameMode || !this.InputColumns.IsSelected)
            {
                return false;
            }
            if (!this.InputColumns.IsRowAll)
            {
                return false;
            }
            int targetRowIndex = InputColumns.Top;

            return CheckInsertLastRow(targetRowIndex);
        }

        /// <summary>
        /// Turns a mouse press into input moves. OnMouseDown calls it once for a left click and
        /// twice for a right click, first with rightButtonMode true. A false return stops the base
        /// mouse handling; isRollBack reports that a rolled-back insert shifted the click.
        /// </summary>
        private bool ClickInputState(ref Point clickPos, bool rightButtonMode, MouseButtons mouseButton, ref bool isRollBack)
        {

            Point columnPos = this.PointToColumn(clickPos.X, clickPos.Y, true);
            bool cellRelativePos = false;
            // A click outside any cell activates the table, except in LastRowInsertMode, where a
            // click inside the body below the rows at a valid column targets the insert row at its
            // first input cell.
            if (columnPos.X < 0 || columnPos.Y < 0)
            {
                Point logicalCellPos = ViewPointToLogical(clickPos.X, clickPos.Y);
                int colIdx = this.BodyColumns.PointToColumnIndex(logicalCellPos);

                if (this.LastRowInsertMode)
                {
                    if (this.ViewBodyRectangle.Contains(clickPos) && 0 <= colIdx && colIdx < this.BodyColumns.Count)
                    {
                        string inputCellName = this.BodyColumns.FirstInputControl(null);
                        int newInputColIdx = inputCellName == null ? 0 : this.BodyColumns.CellToColumnIndex(inputCellName);

                        int newInputRowIdx = this.DataRowCount;
                        // When the input is already on the last-row insert position, the target
                        // row is one further, DataRowCount + 1.
                        if (CheckInsertLastRow(this.InputRow) && IsInputEnabled)
                        {
                            newInputRowIdx = this.DataRowCount + 1;
                        }

                        columnPos = new Point(newInputColIdx, newInputRowIdx);
                        cellRelativePos = true;
                    }
                    else
                    {
                        ActiveTableControl(true, true, EnterTableCause.MouseClick);
                        return true;
                    }
                }
                else
                {
                    ActiveTableControl(true, true, EnterTableCause.MouseClick);
                    return true;
                }
            }

            int rowIndex = columnPos.Y;

            string cellName = null;
            if (cellRelativePos)
            {
                cellName = BodyColumns.FirstInputControl(null);
            }
            else
            {
                cellName = ColumnToInputCellName(columnPos, clickPos.X, clickPos.Y);
            }

            if (cellName == null && mouseButton == MouseButtons.Left)
            {
                // A left click on a cell with no input cell does nothing when neither frame nor
                // column selection is active, or when the column cannot take focus in that row.
                if (!InputFrameMode && !SelectColumnsMode ||
                    (InputFrameMode || SelectColumnsMode) && !CanFocusColumn(columnPos.X, columnPos.Y))
                {
                    return true;
                }
            }

            bool moveForClickOutside = false;
            // In the right-button pass, a click outside the current frame (other row in row mode,
            // other column in column mode, other cell otherwise) is treated as leaving to nowhere.
            if (rightButtonMode && ClickOutsideInputFrame(columnPos.X, rowIndex))
            {
                moveForClickOutside = true;
                rowIndex = -1;
                cellName = String.Empty;
            }

            // Clicking the cell being edited needs no move.
            if (this.InputRow == rowIndex && this.InputName == cellName)
            {
                return true;
            }

            if (moveForClickOutside || mouseButton == MouseButtons.Left)
            {
                bool clickedAftreInsertRow = this.IsInsertingRow && columnPos.Y != this.InsertRowIndex;
                int preInsertRow = this.InsertRowIndex;
                int preDataRowCount = DataRowCount;
                if (!LeaveInputRowProcess(rowIndex, cellName, Keys.None, ValidatingCause.MouseClick, true))
                {
                    return false;
                }
                // When the click was below a pending insert row and leaving rolled that row back
                // without changing the data row count, the rows under it moved up by one, so the
                // target moves up one row and the click point one BodyHeight. Example: insert at
                // row 3 and a click on row 6 becomes row 5.
                if (clickedAftreInsertRow && rowIndex > preInsertRow && preDataRowCount == this.DataRowCount)
                {
                    isRollBack = true;
                    columnPos.Y -= 1;
                    rowIndex--;
                    clickPos.Y -= this.BodyHeight;
                }
            }

            // The right-button pass ends here; it only clears the input when the click was outside
            // the frame.
            if (rightButtonMode)
            {
                if (moveForClickOutside)
                {
                    ClearInputState();
                    UpdateControls();
                }
                return true;
            }
            string destInputName = null;

            if (cellRelativePos)
            {
                string inputCellName = BodyColumns.FirstInputControl(null);
                int inputColIdx = inputCellName == null ? 0 : BodyColumns.CellToColumnIndex(inputCellName);

                columnPos = new Point(inputColIdx, DataRowCount);
                rowIndex = columnPos.Y;
            }
            else
            {
                // The cell is looked up again from the possibly shifted click point.
                columnPos = this.PointToColumn(clickPos.X, clickPos.Y, true);
            }

            if (columnPos.X < 0 || columnPos.Y < 0)
            {
                return true;
            }

            if (cellRelativePos)
            {
                destInputName = BodyColumns.FirstInputControl(null);
            }
            else
            {
                destInputName = ColumnToInputCellName(columnPos, clickPos.X, clickPos.Y);
            }

            if (destInputName == null && mouseButton == MouseButtons.Left)
            {
                if (!InputFrameMode && !SelectColumnsMode ||
                    (InputFrameMode || SelectColumnsMode) && !CanFocusColumn(columnPos.X, columnPos.Y))
                {
                    return true;
                }
            }

            bool fireLeaveInputRow = false;
            int preDataRowCount2 = this.DataRowCount;

            TableRowState tableRowState = TableRowState.Update;
            if (this.InputRow != rowIndex)
            {
                bool lastRowInsert = CheckInsertLastRow(rowIndex);

                // A right click never enters an existing row; only the last-row insert position
                // can be entered this way.
                if (lastRowInsert == false && mouseButton == MouseButtons.Right)
                {
                    return true;
                }

                tableRowState = (lastRowInsert ? TableRowState.Insert : TableRowState.Update);
                if (tableRowState == TableRowState.Update)
                {
                    Keys keyData = Control.ModifierKeys;

                    // Shift, or Ctrl in multi-select mode, on another row starts a range or multi
                    // selection instead of input, so the input is cleared.
                    bool shiftKeyDown = (keyData & Keys.Shift) == Keys.Shift;
                    bool ctrlKeyDown = (keyData & Keys.Control) == Keys.Control;

                    if (shiftKeyDown || (ctrlKeyDown && MultiSelectMode))
                    {
                        ClearInputState();
                        UpdateControls();
                        return true;
                    }
                }


                // A cancelled EnterInputRow clears the input and stops base handling.
                if (!FireEnterInputRow(rowIndex, tableRowState))
                {
                    ClearInputState();
                    UpdateControls();
                    return false;
                }
                fireLeaveInputRow = true;
            }
            else
            {
                if (mouseButton == MouseButtons.Right)
                {
                    return true;
                }

                // In SelectColumnMode a Shift or Ctrl click in the same row also selects instead
                // of editing.
                if (this.SelectColumnMode)
                {
                    Keys keyData = Control.ModifierKeys;

                    bool shiftKeyDown = (keyData & Keys.Shift) == Keys.Shift;
                    bool ctrlKeyDown = (keyData & Keys.Control) == Keys.Control;

                    if (shiftKeyDown || (ctrlKeyDown && this.MultiSelectMode))
                    {
                        ClearInputState();
                        UpdateControls();
                        return true;
                    }
                }
            }

            // Rows added or removed during EnterInputRow cancel the entry.
            if (preDataRowCount2 != DataRowCount)
            {
                CancelEnterInputRow();
                return false;
            }

            if (cellRelativePos)
            {
                destInputName = BodyColumns.FirstInputControl(null);
            }
            else
            {
                destInputName = ColumnToInputCellName(columnPos, clickPos.X, clickPos.Y);
            }

            SetInputRow(rowIndex);
            SetInputName(destInputName);

            if (UpdateControls())
            {
                // Entering the last-row insert position begins an insert row.
                if (!this.IsInsertingRow && CheckInsertLastRow(this.InputRow))
                {
                    base.BeginInsertRow(this.InputRow);
                }
                UpdateSelectColumns();
                FireGotCellFocus();
                // A GotCellFocus handler that moved the input stops base handling.
                if (this.InputRow != rowIndex || this.InputName != destInputName)
                {
                    return false;
                }

                // When only the scrollable area is selectable, clicking a fixed column clears the
                // selection and frame.
                if (SelectColumnHScrollableOnly)
                {
                    if (columnPos.X < this.FixBeginColumnCount ||
                        columnPos.X >= BodyColumns.Count - this.FixEndColumnCount
                        )
                    {
                        if (this.SelectColumnsMode)
                        {
                            this.SelectedColumns.Clear();
                        }
                        if (this.InputFrameMode)
                        {
                            this.InputColumns.Clear();
                        }
                    }
                }
            }
            // A row entered without an input cell is left with the same row state used to enter
            // it.
            if (fireLeaveInputRow && string.IsNullOrEmpty(destInputName))
            {
                FireLeaveInputRow(Keys.None, tableRowState);
            }
            if (InputRow < 0 || string.IsNullOrEmpty(InputName))
            {
                ClearInputState();
            }
            return true;
        }

        /// <summary>
        /// Decides what counts as outside the frame: the row in row-select mode, the column in
        /// column-select mode, both otherwise.
        /// </summary>
        private bool ClickOutsideInputFrame(int clickColumnIndex, int clickRowIndex)
        {
            if (this.SelectRowMode)
            {
                if (this.InputRow != clickRowIndex)
                {
                    return true;
                }
            }
            else if (this.SelectColumnMode)
            {
                if (this.InputColumnIndex != clickColumnIndex)
                {
                    return true;
                }
            }
            else
            {
                if (this.InputRow != clickRowIndex || this.InputColumnIndex != clickColumnIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether any cell of the column is enabled in the given row.
        /// </summary>
        private bool CanFocusColumn(int columnIndex, int rowIndex)
        {
            TormetoColumn column = this.BodyColumns[columnIndex];
            TormetoRow row = this.Rows[rowIndex];
            // During an insert, the insert row has no style and rows after it are found one index
            // lower in Rows. Example: insert at 4, rowIndex 6 reads Rows[5].
            if (this.IsInsertingRow)
            {
                if (this.InsertRowIndex == rowIndex)
                {
                    row = null;
                }
                else if (this.InsertRowIndex < rowIndex)
                {
                    row = this.Rows[rowIndex - 1];
                }
            }
            if (row == null)
            {
                // A row without a style can always take focus.
                return true;
            }
            if (!row.Enabled)
            {
                return false;
            }
            bool hasSelectableCell = false;
            foreach (TormetoCell cell in column.Cells)
            {
                if (row.GetFinalEnabled(column.Name, cell.Name)) {
                    hasSelectableCell = true;
                    break;
                }
            }
            if (!hasSelectableCell)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Routes mouse presses through ClickInputState before the base class sees them.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
        	
            Point pos = new Point(e.X, e.Y);
            bool isRollBack = false;

            // Watching lets OnParentFormDeactivate catch a form deactivation caused during this
            // press.
            m_FocusInterceptState = FocusInterceptState.Watching;

            bool thisResult = true;
            if (e.Button == MouseButtons.Right)
            {
                // The right-button pass runs first; the normal pass below runs only if it returned
                // true.
                thisResult = ClickInputState(ref pos, true, e.Button, ref isRollBack);
                
            }
            if (thisResult)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                    case MouseButtons.Right:
                        thisResult = ClickInputState(ref pos, false, e.Button, ref isRollBack);
                        // The event is rebuilt with the possibly shifted position so the base
                        // class uses the corrected row.
                        e = new MouseEventArgs(e.Button, e.Clicks, pos.X, pos.Y, e.Delta);
                        break;
                }
            }
            if (thisResult)
            {
                base.OnMouseDown(e);
                if (e.Button == MouseButtons.Left)
                {
                    // A left click is also forwarded to the editor when it hit the current cell.
                    PerformInputActionOnClick(pos);
                }
            }
            // After an insert rollback shifted the click, or after a dropdown or deactivation was
            // detected, mouse capture is stopped.
            if (isRollBack)
            {
                StopCapture();
            }
            if (m_FocusInterceptState == FocusInterceptState.Detected)
            {
                StopCapture();
            }
            m_FocusInterceptState = FocusInterceptState.None;
        }

        /// <summary>
        /// Forwards a left click to the live editor when it lands on the current input cell of the
        /// input row.
        /// </summary>
        private void PerformInputActionOnClick(Point clickPos)
        {
            if (!IsInputEnabled)
            {
                return;
            }
            Point relativePos = Point.Empty;
            TormetoCell clickedCell = null;
            // The point relative to the clicked cell is computed; an empty rectangle means no cell
            // was hit.
            if (CalcRelativeCellRect(clickPos.X, clickPos.Y, ref relativePos, ref clickedCell) == Rectangle.Empty)
            {
                return;
            }

            Point curPos = PointToColumn(clickPos.X, clickPos.Y, false);
            if (InputRow != curPos.Y)
            {
                return;
            }
            TormetoCell curCell = BodyColumns.GetCell(InputName);
            if (curCell != clickedCell)
            {
                return;
            }

            if (curCell.Type == CellType.ItemSelect && curCell.ItemSelectMode == ItemSelectMode.ComboBox ||
                curCell.Type == CellType.ItemSelectOrInput)
            {
                TormetoComboBox combo = curCell.Control as TormetoComboBox;
                // A combo box acts only when drop-down buttons are shown; opening it marks
                // Detected so OnMouseDown stops capture.
                if (combo != null && DropDownButtonVisible)
                {
                    if (combo.PerformActionOnClick(relativePos))
                    {
                        m_FocusInterceptState = FocusInterceptState.Detected;
                        return;
                    }
                }
            }
            else if (curCell.Type == CellType.ItemSelect && curCell.ItemSelectMode == ItemSelectMode.MultiRadioButton)
            {
                TormetoMultiRadioButton radioBox = curCell.Control as TormetoMultiRadioButton;
                if (radioBox != null)
                {
                    radioBox.PerformActionOnClick(relativePos);
                    return;
                }
            }
            else if (curCell.Type == CellType.Date)
            {
                TormetoDate combo = curCell.Control as TormetoDate;
                bool isDatePartCombo = false;
                if (combo != null && combo.PerformActionOnClick(relativePos, ref isDatePartCombo))
                {
                    if (isDatePartCombo)
                    {
                        m_FocusInterceptState = FocusInterceptState.Detected;
                        return;
                    }
                }
            }
            else if (curCell.Type == CellType.Boolean)
            {
                TormetoCheckBox box = curCell.Control as TormetoCheckBox;
                if (box != null)
                {
                    // Check boxes receive the click point in table coordinates, and only when it
                    // lies inside the control's bounds, edges included.
                    if (curCell.Control.Bounds.X <= clickPos.X &&
                        clickPos.X <= curCell.Control.Bounds.X + curCell.Control.Bounds.Width &&
                        curCell.Control.Bounds.Y <= clickPos.Y &&
                        clickPos.Y <= curCell.Control.Bounds.Y + curCell.Control.Bounds.Height
                        )
                    {
                        box.PerformActionOnClick(clickPos);
                        return;
                    }

                }
            }
            else if (curCell.Type == CellType.Button)
            {
                TormetoButton btn = curCell.Control as TormetoButton;
                if (btn != null)
                {
                    btn.PerformActionOnClick(relativePos);
                }
            }
        }

        protected override void OnMouseDragging(object myObject, EventArgs myEventArgs)
        {
            base.OnMouseDragging(myObject, myEventArgs);

            // A drag that selects several cells ends input.
            DisableInputControl(Keys.None);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // After a selection ends, a whole-row frame on the last-row insert position begins
            // input there.
            DisableInputControl(Keys.None);
            if (!IsInputEnabled && CheckLastRowInputFrame())
            {
                JumpInputControl(+1, Keys.None);
            }
        }

        /// <summary>
        /// A column can take input in a row when it has a first input control for that row's style.
        /// </summary>
        protected override bool CanInputColumn(int columnIndex, TormetoRow rowStyle)
        {
            if (this.BodyColumns[columnIndex].Cells.FirstInputControl(rowStyle) != null)
            {
                return true;
            } 
            return false;
        }

        /// <summary>
        /// With no input, the base class sees no input name.
        /// </summary>
        protected override string GetInputName()
        {
            if (IsInputEnabled)
            {
                return this.InputName;
            }
            return null;
        }

        protected override Point GetInputPoint()
        {
            if (this.IsInputEnabled)
            {
                return new Point(InputColumnIndex, this.InputRow);
            }
            // With no input, the base class sees (-1, -1).
            return new Point(-1, -1);
        }

        /// <summary>
        /// Scrolls so the input cell is visible. JumpScrollHelper computes the values, starting
        /// from -1.
        /// </summary>
        private void UpdateScrollValues()
        {
            if (!IsInputEnabled)
            {
                return;
            }
            int newHScrollValue = -1;
            int newVScrollValue = -1;
            JumpScrollHelper(this.InputPoint, ref newHScrollValue, ref newVScrollValue);

            // OnResize and OnChangeViewOffset check this flag, so the scroll change does not relay
            // out the editor mid-move; callers run UpdateControls afterwards.
            SuspendUpdateControls();
            SetScrollValues(newHScrollValue, newVScrollValue, false);
            ResumeUpdateControls();
        }

        private void SetInputRow(int inputRow)
        {
            // Values below -1 are ignored.
            if (inputRow < -1)
            {
                return;
            }
            // A real change resets the F8 flag; InputRowChanged fires only for rows of 0 or more.
            if (this.InputRow != inputRow)
            {
                m_InputRow = inputRow;
                ResetF8Processed();
                if (this.InputRowChanged != null && 0 <= m_InputRow) {
                    this.InputRowChanged(this, EventArgs.Empty);
                }
            }
        }

        private void SetInputName(string inputName)
        {
            // null clears the name without resetting the F8 flag.
            if (inputName == null)
            {
                m_InputName = null;
                return;
            }
            TormetoCell cell = this.BodyColumns.GetCell(inputName);
            if (cell == null)
            {
				// An unknown cell name throws.
				throw new TormetoArgumentException("指定したセル名のセルは存在しません。");
            }
            TormetoRow rowStyle = this.Rows[InputRow];
            // The insert row is resolved against a null style.
            if (IsInsertingRow && InsertRowIndex == InputRow)
            {
                rowStyle = null;
            }

            // GetInputCell maps the requested cell to the cell actually entered for this row
            // style, so the stored name can differ from the argument.
            string finalCellName = this.BodyColumns.GetInputCell(cell, rowStyle);

            if (this.InputName != finalCellName)
            {
                m_InputName = finalCellName;
                ResetF8Processed();
            }
        }

        private void ResetF8Processed()
        {
            m_F8Processed = false;
        }

        /// <summary>
        /// Writes the editor's value back into the table, optionally raising ValidatingCell.
        /// Returns false only when validation is cancelled without MoveForCancel; returns true when
        /// there is no valid cell, the cell cannot take input or its control is not an
        /// ITableControl.
        /// </summary>
        protected virtual bool UpdateCellValue(int inputRow, string cellName, bool validate, Keys keyData, ValidatingCause validatingCause, bool leavingInputRow)
        {
            if (!ValidateInputCell(inputRow, cellName))
            {
                return true;
            }
            TormetoCell cell = this.BodyColumns.GetCell(cellName);
            if (cell == null || !cell.CanInput)
            {
                return true;
            }

            ITableControl tableCtrl = cell.Control as ITableControl;
            if (tableCtrl == null)
            {
                return true;
            }

            if (cell.Control is ITableValueType)
            {
                ((ITableValueType)cell.Control).ValueType = cell.TableType;
            }
            // Completion finishes any partial input in the control before its value is read.
            if (cell.Control is ITableValueCompletion)
            {
                ((ITableValueCompletion)cell.Control).Complete();
            }

            // Value-change reporting is off while values are written, and its earlier state is
            // restored on every return path after this point.
            bool valueChangedEventEnabled = GetValueChangedEventEnabled();
            SetValueChangedEventEnabled(false);
            if (!validate)
            {
                // Without validation the control's value is stored as is.
                SetCellValueCore(inputRow, cellName, tableCtrl.CellValue);
                SetValueChangedEventEnabled(valueChangedEventEnabled);
                return true;
            }

            object curValue = GetCellValueCore(inputRow, cellName);
            object value = tableCtrl.CellValue;

            bool currentResult = true;
            bool moveForCancel = false;
            // The handler receives the stored value and the control's value, and may cancel or ask
            // to move on despite cancelling.
            bool fireValidatingCellResult =
                FireValidatingCell(curValue, value, keyData, validatingCause, leavingInputRow, ref moveForCancel);

            // The control's value is read again, so a change made by the handler is what gets
            // stored.
            tableCtrl = cell.Control as ITableControl;
            if (fireValidatingCellResult)
            {
                SetCellValueCore(inputRow, cellName, tableCtrl.CellValue);
                // After success the kana collected during IME composition is filtered by the
                // partner cell's allowed and filtered text flags and stored in the partner cell,
                // then the worker is disposed, so this happens once per editing session.
                if (m_ImmComposeWorker != null)
                {
                    string kana = m_ImmComposeWorker.CurrentKana;
                    if (!string.IsNullOrEmpty(kana))
                    {
                        TormetoCell partner = BodyColumns.GetCell(m_ImmComposeWorker.KanaPartner);
                        if (partner != null)
                        {
                            StringFilter sf = new StringFilter();
                            sf.AllowTextFlags = partner.AllowTextFlags;
                            sf.FilterTextFlags = partner.FilterTextFlags;
                            kana = sf.GetAllowText(kana);
                        }
                    }
                    SetCellValueCore(inputRow, m_ImmComposeWorker.KanaPartner, kana);
                    m_ImmComposeWorker.Dispose();
                    m_ImmComposeWorker = null;
                }
                FireValidatedCell();
            }
            else
            {
                // On cancel the control is reset to the previously stored value, but only when a
                // stored value exists.
                if (GetCellValueCore(inputRow, cellName) != null)
                {
                    tableCtrl.CellValue = curValue;
                }
                // With MoveForCancel the move proceeds; the new value is not stored and the editor
                // does not regain focus.
                if (!moveForCancel)
                {
                    SetInputCellFocus(cell.Control);
                    currentResult = false;
                }
            }
            SetValueChangedEventEnabled(valueChangedEventEnabled);

            return currentResult;
        }

        /// <summary>
        /// Reads from the insert row when the index is the pending insert row, otherwise from the
        /// data row.
        /// </summary>
        private object GetCellValueCore(int inputRow, string cellName)
        {
            object curValue = null;
            if (this.IsInsertingRow && inputRow == this.InsertRowIndex)
            {
                curValue = GetInsertCellValue(cellName);
            }
            else
            {
                curValue = GetCellValue(inputRow, cellName);
            }
            return curValue;
        }

        /// <summary>
        /// Writes through the base class directly, so the overrides in this class that also update
        /// the live editor are bypassed.
        /// </summary>
        protected virtual void SetCellValueCore(int inputRow, string cellName, object cellValue)
        {
            if (this.IsInsertingRow && inputRow == this.InsertRowIndex)
            {
                base.SetInsertCellValue(cellName, cellValue);
            }
            else
            {
                base.SetCellValue(inputRow, cellName, cellValue);
            }
        }

        /// <summary>
        /// Starts input when the table gains focus through Select or a click outside cells. Does
        /// nothing with no rows or when input is already active.
        /// </summary>
        private void ActiveTableControl(bool forward, bool ensureVisible, EnterTableCause enterTableCause)
        {
            if (VScrollableDataRowCount <= 0)
            {
                return;
            }
            if (IsInputEnabled)
            {
                return;
            }

            int targetInputRow = -1;
            string targetInputName = null;
            bool autoInputMode = this.AutoInputModeHelper;
            // A selected input frame gives the starting row and, outside row selection, the
            // starting cell.
            if (this.InputFrameMode && this.InputColumns.IsSelected)
            {
                targetInputRow = GetFirstInputRow(InputColumns.Top);
                if (!SelectRowMode)
                {
                    targetInputName = BodyColumns[InputColumns.Left].Cells.FirstInputControl(Rows[targetInputRow]);
                }
            }

            // Without a cell from the frame, the first or last input cell is searched by
            // direction.
            if (targetInputName == null)
            {
                if (this.InputDirection == InputDirection.Right)
                {
                    if (forward)
                    {
                        FindRightDirectionFirstInputCell(ref targetInputName, ref targetInputRow);
                    }
                    else
                    {
                        FindRightDirectionLastInputCell(ref targetInputName, ref targetInputRow);
                    }
                }
                else
                {
                    if (forward)
                    {
                        FindBottomDirectionFirstInputCell(ref targetInputName, ref targetInputRow);
                    }
                    else
                    {
                        FindBottomDirectionLastInpuCell(ref targetInputName, ref targetInputRow);
                    }
                }
            }
            // The last-row insert position always enters input at its first input cell, even
            // without automatic input.
            if (CheckInsertLastRow(targetInputRow))
            {
                targetInputName = this.BodyColumns.FirstInputControl(null);
                autoInputMode = true;
            }


            // An EnterFirstCellFocus handler that reports Handled takes over the entry and nothing
            // more is done here.
            if (ValidateInputCell(targetInputRow, targetInputName) && FireEnterFirstCellFocus(new Point(BodyColumns.CellToColumnIndex(targetInputName), targetInputRow), targetInputName, enterTableCause))
            {
                return;
            }

            if (ensureVisible && InputFrameMode && this.InputColumns.IsSelected)
            {
                EnsureColumnVisibleCore(forward ? InputColumns.SelectStart : InputColumns.SelectEnd);
            }

            if (ValidateInputCell(targetInputRow, targetInputName))
            {

                // With automatic input the full enter sequence runs; otherwise only the input
                // frame moves to the target.
                if (autoInputMode)
                {
                    TableRowState tableRowState = TableRowState.Update;
                    if (CheckInsertLastRow(targetInputRow))
                    {
                        tableRowState = TableRowState.Insert;
                    }

                    int dataRowCount = this.DataRowCount;
                    if (FireEnterInputRow(targetInputRow, tableRowState))
                    {
                        if (dataRowCount != this.DataRowCount)
                        {
                            CancelEnterInputRow();
                            return;
                        }
                        SetInputRow(targetInputRow);
                        SetInputName(targetInputName);
                        if (ensureVisible)
                        {
                            UpdateScrollValues();
                        }
                        if (UpdateControls())
                        {
                            if (CheckInsertLastRow(this.InputRow))
                            {
                                base.BeginInsertRow(this.InputRow);
                            }
                            UpdateSelectColumns();
                            FireGotCellFocus();
                        }
                    }
                    else
                    {
                        ClearInputState();
                        UpdateControls();
                    }
                }
                else
                {
                    if (this.InputFrameMode)
                    {
                        InputFrame = new Point(BodyColumns.CellToColumnIndex(targetInputName), targetInputRow);
                    }
                }
            }
            // The body is repainted to show the new frame or selection.
            Invalidate(ViewBodyRectangle);
        }

        /// <summary>
        /// Scans rows downward from the given row, or from 0 when it is -1, for the first row with
        /// an input cell. When none is found the row ends at VScrollableDataRowCount and the name
        /// stays null.
        /// </summary>
        private void FindRightDirectionFirstInputCell(ref string targetInputName, ref int targetInputRow)
        {
            TormetoRow rowStyle = null;
            if (targetInputRow == -1)
            {
                targetInputRow = 0;
            }
            for (; targetInputRow < VScrollableDataRowCount; targetInputRow++)
            {
                // While inserting, every row is checked with a null style.
                rowStyle = IsInsertingRow ? null : this.Rows[targetInputRow];
                targetInputName = this.BodyColumns.FirstInputControl(rowStyle);
                if (targetInputName != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Mirrors the forward search, scanning upward for the last input cell.
        /// </summary>
        private void FindRightDirectionLastInputCell(ref string targetInputName, ref int targetInputRow)
        {
            TormetoRow rowStyle = null;
            if (targetInputRow == -1)
            {
                targetInputRow = this.VScrollableDataRowCount - 1;
            }
            for (; 0 <= targetInputRow; targetInputRow--)
            {
                rowStyle = IsInsertingRow ? null : this.Rows[targetInputRow];
                targetInputName = this.BodyColumns.LastInputControl(rowStyle);
                if (targetInputName != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Column-first search for Bottom direction: starting at the column of the first input
        /// cell, rows are scanned for a cell of that column that can take input, has a tab stop and
        /// is enterable in the row. If none is found, the search moves to the next input cell after
        /// the last cell examined and restarts at row 0.
        /// </summary>
        private void FindBottomDirectionFirstInputCell(ref string targetInputName, ref int targetInputRow)
        {
            TormetoRow rowStyle = null;
            bool detected = false;
            if (targetInputRow == -1)
            {
                targetInputRow = 0;
            }

            targetInputName = BodyColumns.FirstInputControl(null);
            string oldInputName = targetInputName;
            while (targetInputName != null)
            {
                for (; targetInputRow < VScrollableDataRowCount; targetInputRow++)
                {
                    rowStyle = IsInsertingRow ? null : this.Rows[targetInputRow];
                    foreach (TormetoCell cell in BodyColumns.GetCell(targetInputName).ParentColumn.Cells)
                    {
                        if (cell.CanInput && cell.TabStop && BodyColumns.NextRowInputControl(cell.Name, rowStyle))
                        {
                            detected = true;
                            targetInputName = cell.Name;
                            break;
                        }
                        // The last cell examined is remembered so the next search continues after
                        // this column.
                        oldInputName = cell.Name;
                    }

                    if (detected)
                    {
                        break;
                    }
                }
                if (detected)
                {
                    break;
                }
                targetInputName = this.BodyColumns.NextInputControl(oldInputName, null);
                targetInputRow = 0;
            }
        }

        /// <summary>
        /// Mirrors the forward search: from the last input cell's column, scanning rows upward,
        /// then earlier cells from the last row.
        /// </summary>
        private void FindBottomDirectionLastInpuCell(ref string targetInputName, ref int targetInputRow)
        {
            TormetoRow rowStyle = null;
            bool detected = false;
            if (targetInputRow == -1)
            {
                targetInputRow = VScrollableDataRowCount - 1;
            }

            targetInputName = this.BodyColumns.LastInputControl(null);
            string oldInputName = targetInputName;
            while (targetInputName != null)
            {
                for (; 0 <= targetInputRow; targetInputRow--)
                {
                    rowStyle = IsInsertingRow ? null : this.Rows[targetInputRow];
                    foreach (TormetoCell cell in BodyColumns.GetCell(targetInputName).ParentColumn.Cells)
                    {
                        if (cell.CanInput && cell.TabStop && BodyColumns.NextRowInputControl(cell.Name, rowStyle))
                        {
                            detected = true;
                            targetInputName = cell.Name;
                            break;
                        }
                        oldInputName = cell.Name;
                    }

                    if (detected)
                    {
                        break;
                    }
                }
                if (detected)
                {
                    break;
                }
                targetInputName = this.BodyColumns.PreviousInputControl(oldInputName, null);
                targetInputRow = VScrollableDataRowCount - 1;
            }
        }

        /// <summary>
        /// The shared leave step. It writes back the current value, with or without validation,
        /// fires LostCellFocus and, when the row changes or no target cell is given, fires
        /// LeaveInputRow and rolls back any insert row. Returns true with no input; false when
        /// validation or a handler cancels or moves the input. It does not clear the input state;
        /// callers do.
        /// </summary>
        private bool LeaveInputRowProcess(int newInputRow, string newInputName, Keys keyData, ValidatingCause validatingCause, bool inputCellValidation)
        {
            if (!IsInputEnabled)
            {
                return true;
            }
            int cellRowIndex = this.InputRow;
            string cellName = this.InputName;

            if (!UpdateCellValue(
                InputRow, InputName, inputCellValidation, keyData, validatingCause, cellRowIndex != newInputRow))
            {
                return false;
            }
            FireLostCellFocus();
            // A LostCellFocus handler that changed the input cancels the caller's move.
            if (InputRow != cellRowIndex || InputName != cellName)
            {
                return false;
            }
            // Staying in the same row with a target cell skips LeaveInputRow and the rollback.
            if (InputRow != newInputRow || string.IsNullOrEmpty(newInputName))
            {
                if (!FireLeaveInputRow(keyData))
                {
                    return false;
                }
                RollbackInsertRow();
            }
            return true;
        }

        private bool ValidateInputCell(int inputRow, string inputName)
        {
            // Checks only that the row is 0 or more and the name is non-empty; it does not check
            // that the cell exists.
            return 0 <= inputRow && inputName != null && inputName.Length != 0;
        }

        private void UpdateSelectColumns()
        {
            if (!IsInputEnabled)
            {
                return;
            }
            UpdateSelectColumns(InputPoint);
        }

        /// <summary>
        /// Makes the given cell the single selected cell and frame and repaints. Negative
        /// coordinates are ignored.
        /// </summary>
        private void UpdateSelectColumns(Point inputPoint)
        {
            if (inputPoint.X < 0 || inputPoint.Y < 0)
            {
                return;
            }

            if (SelectColumnsMode)
            {
                SelectedColumns.SetSelectedColumns(inputPoint, inputPoint);
                SelectedRegion.Clear();
            } 
            if (InputFrameMode)
            {
                InputColumns.SetSelectedColumns(inputPoint, inputPoint);
            }
            Invalidate(ViewBodyRectangle);
        }

        /// <summary>
        /// In LastRowInsertMode the insert position is the last scrollable row. Example:
        /// VScrollableDataRowCount 6 gives row 5.
        /// </summary>
        private bool CheckInsertLastRow(int rowIndex)
        {
            if (!this.LastRowInsertMode)
            {
                return false;
            }
            return rowIndex == this.VScrollableDataRowCount - 1;

        }

        /// <summary>
        /// Abandons an entry after the row count changed. When the frame lies past the last data
        /// row, the last focusable row is selected instead. Example: 4 data rows and frame row 4
        /// calls SelectLastDataRow.
        /// </summary>
        private void CancelEnterInputRow()
        {
            if (InputFrameMode || SelectColumnsMode)
            {
                if (InputFrame.Y > DataRowCount - 1)
                {
                    SelectLastDataRow();
                }
            }
            ClearInputState();
            UpdateControls();
        }

        #region CreateControl implementation
        /// <summary>
        /// Finds the cell under a client point and the point relative to that cell's top-left
        /// corner. It returns the cell's rectangle moved to the origin, or an empty rectangle when
        /// no cell is hit. Zero width or height means the full column.
        /// </summary>
        private Rectangle CalcRelativeCellRect(int pointX, int pointY, ref Point relativePos, ref TormetoCell clickedCell)
        {
            Point columnPos = PointToColumn(pointX, pointY, true);

            if (columnPos.X < 0 || columnPos.Y < 0)
            {
                return Rectangle.Empty;
            }
            Point originPos = CalcCellRelativePos(columnPos, pointX, pointY);

            TormetoCell resCell = null;
            TormetoColumn column = this.BodyColumns[columnPos.X];
            if (column != null)
            {
                resCell = column.Cells.PointToCell(originPos);
            }
            if (resCell == null)
			{
                return Rectangle.Empty;
            }

            Rectangle cellRect = column.Rect;
            Rectangle originalCellBounds;
            originalCellBounds = new Rectangle();
            originalCellBounds.Location = resCell.ResizingLocation;
            originalCellBounds.Width = resCell.ResizingWidth == 0 ? cellRect.Width : resCell.ResizingWidth;
            originalCellBounds.Height = resCell.Height == 0 ? cellRect.Height : resCell.Height;
            // Shifting both by the cell's negated location makes them cell-relative. Example: cell
            // at (40,0) and a column-relative point (55,7) give (15,7), and the rectangle starts
            // at (0,0).
            Point offsetPos = new Point(originalCellBounds.Left * -1, originalCellBounds.Top * -1);
            originPos.Offset(offsetPos);
            originalCellBounds.Offset(offsetPos);
            relativePos = originPos;
            clickedCell = resCell;
            return originalCellBounds;
        }

        /// <summary>
        /// Converts the point to logical coordinates, then subtracts CalcResizingWidth(0, X)
        /// horizontally and BodyHeight × row vertically. Example: row 3 with BodyHeight 20
        /// subtracts 60.
        /// </summary>
        private Point CalcCellRelativePos(Point columnPos, int pointX, int pointY)
        {

            Point clickedPos = ViewPointToLogical(pointX, pointY);
            int sumDisplayWith = this.BodyColumns.CalcResizingWidth(0, columnPos.X);
            int sumDisplayHeight = this.BodyHeight * columnPos.Y;
            Point originPos = new Point(clickedPos.X, clickedPos.Y);
            originPos.Offset(sumDisplayWith * -1, sumDisplayHeight * -1);
            return originPos;
        }

        /// <summary>
        /// Resolves the cell under the point through GetInputCell for the row style and falls back
        /// to the column's first input cell.
        /// </summary>
        private string ColumnToInputCellName(Point columnPos, int pointX, int pointY)
        {
            string cellName = null;

            Point originPos = CalcCellRelativePos(columnPos, pointX, pointY);

            TormetoColumn column = this.BodyColumns[columnPos.X];
            TormetoRow rowStyle = this.Rows[columnPos.Y];

            // During an insert the row style is found the same way as in CanFocusColumn.
            if (IsInsertingRow)
            {
                if (this.InsertRowIndex == columnPos.Y)
                {
                    rowStyle = null;
                }
                else if (this.InsertRowIndex < columnPos.Y)
                {
                    rowStyle = this.Rows[columnPos.Y - 1];
                }
            }

            TormetoCell resCell = column.Cells.PointToCell(originPos);
            if (resCell != null)
            {
                cellName = this.BodyColumns.GetInputCell(resCell, rowStyle);
            }
            if (cellName == null && column != null)
            {
                cellName = column.Cells.FirstInputControl(rowStyle);
            }
            return cellName;
        }

        /// <summary>
        /// Horizontally only bounds lying entirely outside the body are rejected, while vertically
        /// full containment is required.
        /// </summary>
        protected bool ContainBodyRectangle(Rectangle controlBounds)
        {
            if (controlBounds.Left > this.ViewBodyRectangle.Right ||
                controlBounds.Right < this.ViewBodyRectangle.Left ||
                controlBounds.Top < this.ViewBodyRectangle.Top ||
                controlBounds.Bottom > this.ViewBodyRectangle.Bottom)
            {
                return false;
            }
            // With fixed columns, an input cell in a fixed column always counts as inside. With
            // only leading fixed columns the left edge must lie within the scrollable area, with
            // only trailing ones the right edge, and with both the whole rectangle.
            if (0 < this.FixBeginColumnCount || 0 < this.FixEndColumnCount)
            {
                if (this.InputColumnIndex < this.FixBeginColumnCount)
                {
                    return true;
                }

                if (this.BodyColumns.Count - this.FixEndColumnCount <= this.InputColumnIndex)
                {
                    return true;
                }

                if (0 < this.FixBeginColumnCount && this.FixEndColumnCount == 0)
                {
                    if (controlBounds.Left < this.ViewClientHScrollableRectangle.Left ||
                        controlBounds.Left > this.ViewClientHScrollableRectangle.Right)
                    {
                        return false;
                    }
                }
                else if (0 < this.FixEndColumnCount && this.FixBeginColumnCount == 0)
                {
                    if (controlBounds.Right < this.ViewClientHScrollableRectangle.Left ||
                        controlBounds.Right > this.ViewClientHScrollableRectangle.Right)
                    {
                        return false;
                    }
                }
                else if (!this.ViewClientHScrollableRectangle.Contains(controlBounds))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Bounds utility implementation
        /// <summary>
        /// Computes the editor's bounds for a cell. An InputTextBounds rectangle is given in size
        /// units and scaled by SizeUnit.BaseWidth and ControlHeight; otherwise the cell's own
        /// rectangle is used, with zero width or height meaning the column's.
        /// </summary>
        protected Rectangle CalcControlBounds(
            TormetoCell cell,
            int columnStartX,
            int rowStartY,
            int columnWidth,
            int rowHeight)
        {
            Rectangle controlBounds;
            controlBounds = new Rectangle();
            if (cell.InputTextBounds != RectangleF.Empty)
            {
                PointF virtualLocation = cell.InputTextBounds.Location;
                // Example: X 2.5 with BaseWidth 8 gives 20 after rounding.
                int x = (int)TableTool.RoundOff(virtualLocation.X * SizeUnit.BaseWidth);
                int y = (int)TableTool.RoundOff(virtualLocation.Y * SizeUnit.ControlHeight);
                controlBounds.Location = new Point(x, y);
                controlBounds.Width = (int)TableTool.RoundOff(cell.InputTextBounds.Width * SizeUnit.BaseWidth);
                controlBounds.Height = (int)TableTool.RoundOff(cell.InputTextBounds.Height * SizeUnit.ControlHeight);
                controlBounds.Offset(columnStartX, rowStartY);

                float textWidth = cell.TextWidth == 0 ? cell.ParentColumn.TextWidth : cell.TextWidth;
                
                // An input area wider than the text width that runs past the scrollable area's
                // right edge is aligned to the cell's right edge, if that still starts right of
                // the area's left edge. Example: column start 300, cell X 0, width 100 and a
                // 160-wide editor give 240.
                if (cell.InputTextBounds.Width > textWidth &&
                    controlBounds.Right > this.ViewClientHScrollableRectangle.Right)
                {
                    int totalWidth = cell.ResizingWidth == 0 ? columnWidth : cell.ResizingWidth;
                    int newLeft = cell.ResizingLocation.X + totalWidth + columnStartX - controlBounds.Width;
                    if (newLeft > this.ViewClientHScrollableRectangle.Left)
                    {
                        controlBounds.X = newLeft;
                    }
                }
            }
            else
            {
                Point virtualLocation = cell.ResizingLocation;
                virtualLocation.Offset(columnStartX, rowStartY);
                controlBounds.Location = virtualLocation;
                controlBounds.Width = cell.ResizingWidth == 0 ? columnWidth : cell.ResizingWidth;
                // A reference button drawn inside the cell takes its width from the editor.
                if (cell.HasRefButton && cell.InsideRefButton)
                {
                    controlBounds.Width -= m_RefButton.Width;
                }
                controlBounds.Height = cell.Height == 0 ? rowHeight : cell.Height;
            }

            // The edge inset applies in input-frame mode, except for fixed columns when only the
            // scrollable area is selectable, and always to Boolean and multi-radio cells.
            if (InputFrameMode && 
                (!SelectColumnHScrollableOnly || !IsFixColumnIndex(this.BodyColumns.CellToColumnIndex(cell.Name))) ||
                cell.Type == CellType.Boolean ||
                cell.Type == CellType.ItemSelect && cell.ItemSelectMode == ItemSelectMode.MultiRadioButton
                )
            {
                Rectangle columnBounds;

                columnBounds = new Rectangle();

                columnBounds.Location = new Point(columnStartX, rowStartY);
                columnBounds.Width = columnWidth;
                columnBounds.Height = rowHeight;

                AjustControlBounds(ref controlBounds, columnBounds, cell);
            }
            return controlBounds;
        }

        /// <summary>
        /// Insets the editor 2 pixels from the column edges it touches so the frame lines stay
        /// visible. Example: a (0,0,100,20) editor filling its column with all edges active becomes
        /// (2,2,96,16).
        /// </summary>
        private void AjustControlBounds(ref Rectangle controlBounds, Rectangle columnBounds, TormetoCell cell)
        {
            int adjusterWidth = 2;

            // Buttons keep their bounds.
            if (cell.Type == CellType.Button)
            {
                return;
            }
            // Multi-radio cells shrink on all sides unconditionally.
            if (cell.Type == CellType.ItemSelect && cell.ItemSelectMode == ItemSelectMode.MultiRadioButton)
            {
                controlBounds.Offset(adjusterWidth, adjusterWidth);
                controlBounds.Width -= adjusterWidth * 2;
                controlBounds.Height -= adjusterWidth * 2;
                return;
            }

            bool isFirstColumn = this.BodyColumns.IndexOf(cell.ParentColumn) == 0 ? true : false;
            bool isLastColumn = this.BodyColumns.IndexOf(cell.ParentColumn) == this.BodyColumns.Count - 1 ? true : false;

            // In input-frame mode without row selection, and for Boolean cells, both side edges
            // are treated as outer edges.
            if (this.InputFrameMode && !this.SelectRowMode)
            {
                isFirstColumn = isLastColumn = true;
            }

            if (cell.Type == CellType.Boolean)
            {
                isFirstColumn = isLastColumn = true;
            }

            if (isFirstColumn)
            {
                if (controlBounds.X == columnBounds.X)
                {
                    controlBounds.Offset(adjusterWidth, 0);
                    controlBounds.Width -= adjusterWidth;
                }
            }
            if (isLastColumn)
            {
                if (controlBounds.X + controlBounds.Width == columnBounds.X + columnBounds.Width)
                {
                    controlBounds.Width -= adjusterWidth;
                }
            }

            // Combo, input combo and date cells get only the horizontal inset.
            if (cell.Type == CellType.ItemSelect && cell.ItemSelectMode == ItemSelectMode.ComboBox ||
                cell.Type == CellType.ItemSelectOrInput ||
                cell.Type == CellType.Date)
            {
                return;
            }

            bool isTopRow = this.InputRow == 0 ? true : false;
            bool isBottomRow = false;
            // The bottom row is DataRowCount in LastRowInsertMode, the insert position, and
            // DataRowCount - 1 otherwise.
            if (this.LastRowInsertMode)
            {
                isBottomRow = (this.DataRowCount == this.InputRow ? true : false);
            }
            else
            {
                isBottomRow = (this.DataRowCount - 1 == this.InputRow ? true : false);
            }

            if (controlBounds.Y == columnBounds.Y)
            {
                // Top and bottom insets apply outside SelectColumnMode, or in it only on the first
                // or last row.
                if (!this.SelectColumnMode || isTopRow)
                {
                    controlBounds.Offset(0, adjusterWidth);
                    controlBounds.Height -= adjusterWidth;
                }
            }
            if (controlBounds.Y + controlBounds.Height == columnBounds.Y + columnBounds.Height)
            {
                if (!this.SelectColumnMode || isBottomRow)
                {
                    controlBounds.Height -= adjusterWidth;
                }
            }
        }

        /// <summary>
        /// The cell's full rectangle, without the input text area, reference button or inset used
        /// for editors; used to test visibility.
        /// </summary>
        private Rectangle CalcCellBounds(
            TormetoCell cell,
            int columnStartX,
            int rowStartY,
            int columnWidth,
            int rowHeight)
        {
            Rectangle cellBounds;

            cellBounds = new Rectangle();
            Point virtualLocation = cell.ResizingLocation;
            virtualLocation.Offset(columnStartX, rowStartY);
            cellBounds.Location = virtualLocation;
            cellBounds.Width = cell.ResizingWidth == 0 ? columnWidth : cell.ResizingWidth;
            cellBounds.Height = cell.Height == 0 ? rowHeight : cell.Height;
            
            return cellBounds;
        }
        #endregion

        #region Event fire utility implementation
        /// <summary>
		/// GotCellFocusイベントを送出します。
		/// </summary>
        private void FireGotCellFocus()
        {
            // GotCellFocus fires only when a handler exists and input is active.
            if (this.GotCellFocus == null)
            {
                return;
            }

            if (this.IsInputEnabled)
            {
                CellEventArgs e = new CellEventArgs(this.InputPoint, this.InputName);
                this.GotCellFocus(this, e);
            }
        }

        /// <summary>
		/// LostCellFocusイベントを送出します。
		/// </summary>
        private void FireLostCellFocus()
        {
            if (this.LostCellFocus == null)
            {
                return;
            }

            if (this.IsInputEnabled)
            {
                CellEventArgs e = new CellEventArgs(this.InputPoint, this.InputName);

                this.LostCellFocus(this, e);
            }
        }

        /// <summary>
		/// ValidatingCellイベントを送出します。
		/// </summary>
        private bool FireValidatingCell(object curValue, object newValue, Keys keyData, ValidatingCause validatingCause, bool leavingInputRow, ref bool moveForCancel)
        {
            // With no handler or no input, validation passes; otherwise the handler's Cancel
            // decides and its MoveForCancel is copied out.
            if (this.ValidatingCell == null)
            {
                return true;
            }

            if (this.IsInputEnabled)
            {
                CancelCellEventArgs e = new CancelCellEventArgs(this.InputPoint, this.InputName, curValue, newValue, keyData, validatingCause, leavingInputRow);
                this.ValidatingCell(this, e);
                moveForCancel = e.MoveForCancel;
                return !e.Cancel;
            }
            
            return true;
        }

        /// <summary>
		/// ValidatedCellイベントを送出します。
		/// </summary>
        private void FireValidatedCell()
        {
            if (this.ValidatedCell == null)
            {
                return;
            }

            if (this.IsInputEnabled)
            {
                CellEventArgs e = new CellEventArgs(this.InputPoint, this.InputName);
                this.ValidatedCell(this, e);
            }
        }

        /// <summary>
		/// EnterInputRowイベントを送出します。
		/// </summary>
		/// <param name="newRowIndex">新規入力行の表示対象行</param>
        /// <returns>入力行の移動が中止されたときは false、それ以外は true。</returns>
        private bool FireEnterInputRow(int newRowIndex, TableRowState rowState)
        {
            return FireEnterInputRow(newRowIndex, rowState, Keys.None);
        }

        /// <summary>
		/// EnterInputRowイベントを送出します。
		/// </summary>
		/// <param name="newRowIndex">新規入力行の表示対象行</param>
        /// <returns>入力行の移動が中止されたときは false、それ以外は true。</returns>
        private bool FireEnterInputRow(int newRowIndex, TableRowState rowState, Keys keyData)
        {
            // With no handler, or a negative row, entry is allowed without raising the event.
            if (this.EnterInputRow == null)
            {
                return true;
            }

            if (0 <= newRowIndex)
            {
                InputRowEventArgs e = new InputRowEventArgs(newRowIndex, rowState, keyData);
                this.EnterInputRow(this, e);
                return !e.Cancel;
            }
            
            return true;
        }

        /// <summary>
		/// LeaveInputRowイベントを送出します。
		/// </summary>
		/// <returns>入力行の移動が中止されたときは false、それ以外は true。</returns>
        private bool FireLeaveInputRow(Keys keyData)
        {
            // The state reported is Insert while an insert row is pending, Update otherwise.
            if (0 <= this.InputRow)
            {
                TableRowState tableRowState = TableRowState.Update;
                if (this.IsInsertingRow)
                {
                    tableRowState = TableRowState.Insert;
                }
                return FireLeaveInputRow(keyData, tableRowState);
            }
            
            return true;
        }

        /// <summary>
        /// LeaveInputRowイベントを送出します。
        /// </summary>
        /// <returns>入力行の移動が中止されたときは false、それ以外は true。</returns>
        private bool FireLeaveInputRow(Keys keyData, TableRowState rowState)
        {
            if (this.LeaveInputRow == null)
            {
                return true;
            }

            if (0 <= this.InputRow)
            {
                InputRowEventArgs e = new InputRowEventArgs(this.InputRow, rowState, keyData);
                this.LeaveInputRow(this, e);
                return !e.Cancel;
            }

            return true;
        }

        /// <summary>
        /// When the input cell's editor implements ITableProcessKey and has focus, the key it
        /// recorded replaces the incoming key data for Tab handling.
        /// </summary>
        protected Keys GetLastProcessKey(Keys keyData)
        {
            if (IsInputEnabled)
            {
                if ((keyData & Keys.Tab) > 0)
                {
                    TormetoCell curCell = BodyColumns.GetCell(InputName);
                    ITableProcessKey tableCtrl = curCell.Control as ITableProcessKey;
                    if (tableCtrl != null)
                    {
                        if (curCell.Control.Focused || curCell.Control.ContainsFocus)
                        {
                            keyData = tableCtrl.LastProcessKey;
                        }
                    }
                }
            }
            return keyData;
        }

        /// <summary>
        /// Offers a special key to SpecialKeyDown with the caret selection of text, number and
        /// money editors, or -1 for both otherwise. Returns the handler's Handled value.
        /// </summary>
        private bool FireSpecialKeyDown(Keys keyData)
        {
            bool handled = false;
            if (SpecialKeyDown == null)
            {
                return handled;
            }

            if (IsInputEnabled)
            {
                TormetoCell curCell = this.BodyColumns.GetCell(InputName);

                int selectionStart = -1;
                int selectionLength = -1;
                if (curCell != null)
                {
                    if (curCell.Type == CellType.Text || curCell.Type == CellType.Number || curCell.Type == CellType.Money)
                    {
                        TextBoxBase textCtrl = curCell.Control as TextBoxBase;
                        if (textCtrl != null)
                        {
                            selectionStart = textCtrl.SelectionStart;
                            selectionLength = textCtrl.SelectionLength;
                        }
                    }
                }

                SpecialKeyEventArgs e = new SpecialKeyEventArgs(this.InputPoint, this.InputName, keyData, selectionStart, selectionLength);
                SpecialKeyDown(this, e);
                handled = e.Handled;

            }

            return handled;
        }

        /// <summary>
        /// Returns false with no handler; otherwise the handler's Handled value.
        /// </summary>
        private bool FireEnterFirstCellFocus(Point point, string cellName, EnterTableCause cause)
        {
            if (EnterFirstCellFocus == null)
            {
                return false;
            }
            HandleCellEventArgs e = new HandleCellEventArgs(point, cellName, cause);
            EnterFirstCellFocus(this, e);
            return e.Handled;
        }

        #endregion

        #region Inner component event handler
        /// <summary>
        /// Handles the reference button and is reused by PerformRefClick and TextBox_F8Press. Runs
        /// only with active input and a visible button, and raises ClickRefButton only after the
        /// cell validates with the Reference cause.
        /// </summary>
        private void RefButton_Click(object sender, EventArgs e)
        {
            if (!IsInputEnabled)
            {
                return;
            }
            if (!m_RefButton.Visible)
            {
                return;
            }

            if (!UpdateCellValue(InputRow, InputName, true, Keys.None, ValidatingCause.Reference, false))
            {
                return;
            }

            if (this.ClickRefButton != null)
            {
                CellEventArgs ce = new CellEventArgs(this.InputPoint, this.InputName);
                this.ClickRefButton(this, ce);
            }
        }

        /// <summary>
        /// Raises ClickButtonCell for the current cell when input is active.
        /// </summary>
        private void ButtonCell_Click(object sender, EventArgs e)
        {
            if (!this.IsInputEnabled)
            {
                return;
            }

            if (this.ClickButtonCell != null)
            {
                CellEventArgs ce = new CellEventArgs(this.InputPoint, this.InputName);
                this.ClickButtonCell(this, ce);
            }
        }

        /// <summary>
        /// Only multi-line text cells pass wheel events on to the table, with the position taken
        /// from the cursor in table coordinates.
        /// </summary>
        private void TextBox_MouseWheel(object sender, MouseEventArgs e) {

            TormetoCell cell = this.BodyColumns.GetCell(this.InputName);
            if (cell != null && cell.Type == CellType.Text && cell.MultilineText) {

                Point controlPos = this.PointToClient(Cursor.Position);
                MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, controlPos.X, controlPos.Y, e.Delta);
                this.OnMouseWheel(args);
            }
        }

        protected void SetValueChangedEventEnabled(bool enabled)
        {
            m_CellValueEditing = enabled;
        }

        private bool GetValueChangedEventEnabled()
        {
            return m_CellValueEditing;
        }

        /// <summary>
        /// Reports edits in the live editor as CellValueChanged, with the stored value and the
        /// editor's value, only while value-change reporting is on.
        /// </summary>
        private void Control_ValueChanged(object sender, EventArgs args)
        {
            if (!IsInputEnabled)
            {
                return;
            }
            if (this.CellValueChanged != null && m_CellValueEditing)
            {
                object curValue = GetCellValueCore(this.InputPoint.Y, this.InputName);
                object newValue = null;
                TormetoCell curCell = this.BodyColumns.GetCell(InputName);
                if (curCell != null)
                {
                    if (curCell.Control is ITableValueType)
                    {
                        ((ITableValueType)curCell.Control).ValueType = curCell.TableType;
                    }
                    if (curCell.Control is ITableControl)
                    {
                        newValue = ((ITableControl)curCell.Control).CellValue;
                    }
                }
                EditingCellEventArgs e = new EditingCellEventArgs(this.InputPoint, this.InputName, curValue, newValue);
                this.CellValueChanged(this, e);
            }

            // The kana-partner handling below also runs only while reporting is on, so values
            // loaded by UpdateControls do not clear the partner.
            if (m_CellValueEditing) {

                var cell = this.BodyColumns.GetCell(this.InputName);
                if (cell != null && cell.Type == CellType.Text) {

                    // 
                    // 入力値が空になった場合に、カナ変換対象セルの値をクリアする。
                    // 
                    TormetoTextBox text = cell.Control as TormetoTextBox;
                    if (text != null && cell.KanaPartner != null) {

                        object val = text.CellValue;
                        if (val == null || string.IsNullOrEmpty(val.ToString())) {
                            this.SetCellValueCore(InputRow, cell.KanaPartner, string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// F8 in a text editor triggers the reference click when the cell has a reference button.
        /// The flag is set first so a following PerformRefer does not repeat the click, and it is
        /// reset when another form became active in the meantime.
        /// </summary>
        private void TextBox_F8Press(object sender, EventArgs e)
        {
            if (!IsInputEnabled)
            {
                return;
            }

            if (!this.BodyColumns.GetCell(InputName).HasRefButton)
            {
                return;
            }
            m_F8Processed = true;
            RefButton_Click(sender, e);
            if (Form.ActiveForm != null && ParentForm != null && Form.ActiveForm != ParentForm)
            {
                ResetF8Processed();
            }
        }

        /// <summary>
        /// Lets FixInputDateCell handlers replace a fixed date; the new date is copied back only
        /// when the handler marked it dirty.
        /// </summary>
        private void DateCell_FixInputDate(object sender, FixDateEventArgs e) {

            if (!IsInputEnabled)
            {
                return;
            }

            if (this.FixInputDateCell != null) {

                DateCellFixInputDateEventArgs ee = new DateCellFixInputDateEventArgs(this.InputPoint, this.InputName, e.Year, e.Month, e.Day, e.ItemType);
                this.FixInputDateCell(this, ee);
                if (ee.IsDirty) {
                    e.FixedDate = ee.FixedDate;
                }
            }
        }

        #endregion

        #region Overriden event handler
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            this.SuspendLayout();
            // A resize relays out the editor without reloading it, unless updates are suspended.
            if (!this.m_SuspendUpdateControls)
            {
                UpdateControls(true);
            }
            this.ResumeLayout(false);
        }

        protected override void Select(bool directed, bool forward)
        {
        	
            base.Select(directed, forward);

            if (this.Enabled && ContainsFocus)
            {
                // A non-directed Select counts as forward entry.
                bool fowardsFocus = directed ? forward : true;
                ActiveTableControl(fowardsFocus, true, EnterTableCause.SelectMethod);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            // PreEnter fires with no focused text box, so GetStandardMessage falls back to any
            // registered cell message or a space.
            if (this.PreEnter != null) {
                this.PreEnter(this, EventArgs.Empty);
            }
            m_FocusedTextBox = null;

            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            bool focusReceive = false;
            m_IsOnLeave = true;
            // Leaving the table validates with the TableLeave cause; a failure pulls focus back to
            // the table and keeps the input, and success clears it.
            if (!LeaveInputRowProcess(-1, null, Keys.None, ValidatingCause.TableLeave, true))
            {
                focusReceive = true;
            }
            if (focusReceive)
            {
                Focus();
            }
            else if (IsInputEnabled)
            {
                ClearInputState();
                UpdateControls();
            }
            m_IsOnLeave = false;
            base.OnLeave(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        protected override void OnParentFormDeactivate(object sender, EventArgs e)
        {
            // While a mouse press is being handled, a form deactivation is recorded instead of
            // being passed to the base.
            if (m_FocusInterceptState == FocusInterceptState.Watching)
            {
                m_FocusInterceptState = FocusInterceptState.Detected;
                return;
            }
            base.OnParentFormDeactivate(sender, e);
        }

        #endregion

        /// <summary>
        /// Relays out the editor when the view offset changes, unless updates are suspended.
        /// </summary>
        private void OnChangeViewOffset()
        {
            this.SuspendLayout();
            if (!this.m_SuspendUpdateControls)
            {
                this.UpdateControls(true);
            }
            this.ResumeLayout(false);
        }

        #region マウスダウンのフォーカス取得旨のキャンセル

        /// <summary>
        /// States for spotting focus loss caused by a mouse press; see m_FocusInterceptState.
        /// </summary>
        private enum FocusInterceptState
        {
            None,
            Watching,
            Detected
        }

        #endregion

        /// <summary>
        /// Standard Windows virtual-key codes for the keys checked in EnableInputControl, and
        /// GetKeyboardState from user32 to read them.
        /// </summary>
        private static class Win32Message
        {
            public const int VK_LEFT = 0x25;
            public const int VK_UP = 0x26;
            public const int VK_RIGHT = 0x27;
            public const int VK_DOWN = 0x28;
            public const int VK_TAB = 0x09;
            public const int VK_RETURN = 0x0D;
            [DllImport("user32.dll")]
            public static extern bool GetKeyboardState(byte[] lpKeyState);
        }

    }
}
