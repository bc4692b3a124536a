/*
 * Holds the definition of one cell in a column layout: its kind (CellType), its position and
 * height as multiples of a fixed-pitch character size, its display styles, and the input rules for
 * text, number, money, item-select, date, time, term, check box and button cells. In edit mode,
 * CreateControl asks a ControlFactory for the matching input control, and SetProperty then copies
 * this cell's settings onto it through the per-type Set...Property helpers. Setters that affect
 * the drawn text call the Update...FormatStyle helpers, which rewrite CellStyle.FormatStyle and
 * FormatProvider. Pixel positions come from the owning view's SizeUnit, reached through Parent,
 * ParentColumn and ParentView. Layout and style changes are reported through CellStateChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    #region セル

    /// <summary>
    /// PCA用のセルクラスです。
    /// </summary>
    public class TormetoCell : ResizableUnit
    {
        /// <summary>
        /// Raised through RaiseStateChangedEvent when a setter changes something that affects
        /// layout or drawing (type, edit mode, location, height, styles, gradient, password char
        /// and others). It is also raised when the base unit or a subscribed style reports a
        /// change. Setters of pure input rules, such as LimitLength or AllowChars, do not raise it.
        /// </summary>
        internal event EventHandler CellStateChanged;

        /// <summary>
        /// Places the cell at character position 0,0.
        /// </summary>
        public TormetoCell(string name, CellType type) :
            this(name, type, 0, 0)
        {
        }

        public TormetoCell(string name, CellType type, PointF textPoint) :
            this(name, type, textPoint.X, textPoint.Y)
        {
        }

        /// <summary>
        /// All constructors end here. m_Type must be assigned before InitializeProperty, because
        /// every default it applies depends on the type. TextLocation goes through its setter, so
        /// negative coordinates throw here as well. TextWidth belongs to the base unit.
        /// </summary>
        public TormetoCell(string name, CellType type, float x, float y)
            : base(name)
        {
            m_Type = type;
            TextLocation = new PointF(x, y);
            TextWidth = 0;

            // Money cells get the calculator on and Number cells get it off. Every other type
            // keeps the field's initial value of true, which is read only by the number and money
            // setup methods.
            if (m_Type == CellType.Money)
            {
                m_CalculatorEnabled = true;
            }
            else if (m_Type == CellType.Number)
            {
                m_CalculatorEnabled = false;
            }

            //セルプロパティ値を設定しておく。
            InitializeProperty();
        }

        /// <summary>
        /// Applies type-specific defaults on top of the current field values. It runs from the
        /// constructor and again from ResetProperty after a type change. Each type check is
        /// independent, and Label and Button share the same default: the cell name becomes FixText.
        /// </summary>
        private void InitializeProperty()
        {
            // Every type starts with the IME disabled; only Text cells switch it to Off
            // afterwards.
            ImeMode = ImeMode.Disable;
            if (m_Type == CellType.Label)
            {
                CellStyle.FixText = Name;
            }
            if (m_Type == CellType.Text)
            {
                ImeMode = ImeMode.Off;
            }
            if (m_Type == CellType.Money)
            {
                // FormatComma's setter rewrites the format only for Number cells. Here it just
                // records the flag that SetMoneyBoxProperty later copies to the money box.
                FormatComma = true;

                // A currency format with no symbol, no decimals and groups of three makes "{0:C}"
                // turn 1234567 into "1,234,567". Negative pattern 2 puts the sign after the empty
                // symbol and before the number, so -500 shows as "-500".
                NumberFormatInfo nif = new NumberFormatInfo();
                nif.CurrencySymbol = "";                                //通貨記号は使用しない
                nif.CurrencyNegativePattern = 2;
                nif.CurrencyDecimalDigits = 0;                          //金額は常に３桁カンマ付き整数
                nif.CurrencyGroupSizes = new int[] { 3 };

                CellStyle.FormatProvider = nif;
                CellStyle.FormatStyle = "{0:C}";                        //「金額」のデフォルトは右寄せ
                CellStyle.Alignment = StringAlignment.Far;
            }
            if (m_Type == CellType.ItemSelect)
            {
                // ItemSelect cells use int as TableType instead of the string default.
                TableType = typeof(int);
            }
            if (m_Type == CellType.Date)
            {
                UpdateDateFormatStyle();
            }
            if (m_Type == CellType.Time)
            {
                UpdateTimeFormatStyle();
                CellStyle.Alignment = StringAlignment.Far;              //「時間」のデフォルトは右寄せ
            }
            if (m_Type == CellType.Boolean)
            {
                CellStyle.Alignment = StringAlignment.Center;
            }
            if (m_Type == CellType.Term)
            {
                UpdateTermFormatStyle();
            }
            if (m_Type == CellType.Button)
            {
                CellStyle.FixText = Name;
            }
            // Subscribes to the current m_CellStyle so that edits to it raise CellStateChanged.
            // ResetProperty replaces m_CellStyle before calling this method, so the subscription
            // always lands on the style object the cell is using.
            this.m_CellStyle.StyleChanged += new EventHandler(OnStyleChanged);
        }

        /// <summary>
        /// Returns every per-type input setting to its field default, creates a new CellStyle, then
        /// reapplies the defaults for the current type through InitializeProperty. The Type setter
        /// calls it after a type change. TextLocation, TextHeight, EditMode, Style, AltStyle,
        /// Enabled, TabStop, TabIndex, Partner, CaretToEnd, FontRate, gradient settings and Locked
        /// are not touched, so they survive the change.
        /// </summary>
        private void ResetProperty()
        {
            m_DefaultValue = null;
            // A new cell style drops any format, provider, alignment or FixText left over from the
            // previous type.
            m_CellStyle = new TormetoCellStyle();
            m_KanaPartner = null;
            m_HasRefButton = false;
            m_InsideRefButton = false;
            m_LimitLength = 0;
            m_MinusLimitLength = 0;
            m_DecimalDigit = 0;
            m_AllowTextFlags = AllowTextFlags.All;
            m_FilterTextFlags = AllowTextFlags.None;
            m_AllowChars = null;
            m_DenyChars = null;
            m_FillZeroFlag = false;
            m_TrimEndMode = false;
            m_TrimStartMode = false;
            m_AllowMinus = false;
            m_FormatDecimal = true;
            m_FormatComma = false;
            m_MaxLimit = 0;
            m_MinLimit = 0;
            m_TableType = typeof(string);
            m_ImeMode = ImeMode.NoControl;
            m_SelectItems = null;
            m_DefaultItemIndex = 0;
            m_ItemSelectMode = ItemSelectMode.ComboBox;
            m_DropDownWidth = 0;
            m_DateDisplayStyle = DateDisplayStyle.YearMonthDay;
            m_DateCalendarStyle = CalendarStyle.Seireki;
            m_DateGengoVisible = true;
            m_DateGengoEnabled = true;
            m_DateYearEnabled = true;
            m_DateMonthEnabled = true;
            m_DateDayEnabled = true;
            m_DateFirstFocus = DateItemType.None;
            m_DateAllowEmpty = false;
            m_DateDisplaySlash = false;
            m_DateAllowCentury = false;
            m_DateCalendarEnabled = true;
            m_DateLabels = null;
            m_TermDisplayStyle = TermDisplayStyle.YearMonth;
            m_TermLabels = null;
            m_TimeHourEnabled = true;
            m_TimeMinuteEnabled = true;
            m_ToolTipVisible = false;
            m_TextWrap = false;
            m_TextWrapLength = 0;
            m_AutoCompleteMode = AutoCompleteMode.None;
            m_AutoCompleteSource = AutoCompleteSource.None;
            // Same rule as in the constructor: only Money and Number set the calculator flag. A
            // cell changed to any other type keeps whatever value the flag already had.
            if (m_Type == CellType.Money)
            {
                m_CalculatorEnabled = true;
            }
            else if (m_Type == CellType.Number)
            {
                m_CalculatorEnabled = false;
            }
            m_MultilineText = false;
            m_FillZeroLength = 0;
            m_SuppressF8Key = false;
            m_UserIdLimited = null;
            m_HideSelection = true;
            m_ReadOnly = false;
            m_UseUnicodeLength = false;
            m_PasswordChar = '\0';
            m_ButtonColorEnabled = false;
            InitializeProperty();
        }

        //親子関係用

        internal TormetoCellCollection Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// Walks up from the owning collection to its column; returns null while the cell is in no
        /// collection.
        /// </summary>
        internal TormetoColumn ParentColumn
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }
                return Parent.Parent;
            }
        }

        /// <summary>
        /// Returns null when any link of the cell, collection, column, view chain is missing.
        /// </summary>
        internal TormetoView ParentView
        {
            get
            {
                if (ParentColumn == null)
                {
                    return null;
                }
                return ParentColumn.ParentView;
            }
        }

        /// <summary>
        /// Gives the base unit the owning view's size unit, which turns character multiples into
        /// pixels. While the cell is detached this is null, and Location and Height then report
        /// zero.
        /// </summary>
        protected override ControlSizeUnit SizeUnit
        {
            get
            {
                if (ParentView == null)
                {
                    return null;
                }
                return ParentView.SizeUnit;
            }
        }

        //コントロール用

        #region コントロール操作

        internal Control CreateControl(ControlFactory controlFactory)
        {
            // Builds the input control for the current type through the factory, but only in edit
            // mode. Outside edit mode, and for Label, Image or any type without a case, the result
            // is null. The old reference is cleared first so that m_Control never keeps a control
            // from an earlier call. SetProperty, SetCustomProperty and RefreshSelectItems all
            // check m_Control.
            m_Control = null;

            if (m_EditMode)
            {
                switch (m_Type)
                {
                    case CellType.Text:
                        m_Control = controlFactory.GetTextBox();
                        break;
                    case CellType.Number:
                        m_Control = controlFactory.GetNumberBox();
                        break;
                    case CellType.Money:
                        m_Control = controlFactory.GetMoneyBox();
                        break;
                    case CellType.ItemSelect:
                        // ItemSelect is the only type whose control depends on another setting:
                        // ComboBox mode gives a drop-down, and any other mode gives a radio-button
                        // group. Changing ItemSelectMode later raises CellStateChanged but does
                        // not replace a control that already exists.
                        if (ItemSelectMode == ItemSelectMode.ComboBox)
                        {
                            m_Control = controlFactory.GetComboBox();
                        }
                        else
                        {
                            m_Control = controlFactory.GetMultiRadioButton();
                        }
                        break;
                    case CellType.ItemSelectOrInput:
                        m_Control = controlFactory.GetInputComboBox();
                        break;
                    case CellType.Date:
                        m_Control = controlFactory.GetDateBox();
                        break;
                    case CellType.Time:
                        m_Control = controlFactory.GetTimeBox();
                        break;
                    case CellType.Boolean:
                        m_Control = controlFactory.GetCheckBox();
                        break;
                    case CellType.Term:
                        m_Control = controlFactory.GetTermBox();
                        break;
                    case CellType.Button:
                        m_Control = controlFactory.GetButton();
                        break;
                    default:
                        break;
                }
            }
            if (m_Control != null)
            {
                // The control is named after its own ToString text.
                m_Control.Name = m_Control.ToString();
            }
            return m_Control;
        }

        /// <summary>
        /// Full update, the same as SetProperty(style, false).
        /// </summary>
        internal void SetProperty(TormetoColumnStyle style)
        {
            SetProperty(style, false);
        }

        /// <summary>
        /// Copies this cell's settings onto the control made by CreateControl, then applies the
        /// selection colors of the given style. With styleOnly true, the per-type step is skipped
        /// and only the colors are refreshed. Nothing happens when no control exists, so this must
        /// run after CreateControl.
        /// </summary>
        internal void SetProperty(TormetoColumnStyle style, bool styleOnly)
        {
            //コントロール値更新
            if (m_Control == null)
            {
                return;
            }

            // Colors are reset to system defaults first so that the selection colors below always
            // start from a known base. Button controls keep their own colors.
            if (m_Type != CellType.Button)
            {
                m_Control.ForeColor = SystemColors.ControlText;         //セルはシステムカラーを使う（スタイル不可）
                m_Control.BackColor = SystemColors.Window;
            }

            // On a full update, each case casts the control to the class its type expects and does
            // nothing if the cast fails.
            if (styleOnly == false)
            {
                switch (m_Type)
                {
                    case CellType.Text:
                        TormetoTextBox controlText = m_Control as TormetoTextBox;
                        if (controlText != null)
                        {
                            SetTextBoxProperty(controlText);
                        }
                        break;
                    case CellType.Number:
                        TormetoNumberBox controlNumber = m_Control as TormetoNumberBox;
                        if (controlNumber != null)
                        {
                            SetNumberBoxProperty(controlNumber);
                        }
                        break;
                    case CellType.Money:
                        TormetoMoneyBox controlMoney = m_Control as TormetoMoneyBox;
                        if (controlMoney != null)
                        {
                            SetMoneyBoxProperty(controlMoney);
                        }
                        break;
                    case CellType.ItemSelect:
                        TormetoComboBox comboBox = m_Control as TormetoComboBox;
                        if (comboBox != null)
                        {
                            SetComboBoxProperty(comboBox);
                        }
                        TormetoMultiRadioButton radioButton = m_Control as TormetoMultiRadioButton;
                        if (radioButton != null)
                        {
                            SetMultiRadioButtonProperty(radioButton);
                        }
                        break;
                    case CellType.ItemSelectOrInput:
                        TormetoComboBox inputComboBox = m_Control as TormetoComboBox;
                        if (inputComboBox != null)
                        {
                            SetComboBoxProperty(inputComboBox);
                            SetDropDownOnlyProperty(inputComboBox);
                        }
                        break;
                    case CellType.Date:
                        TormetoDate controlDate = m_Control as TormetoDate;
                        if (controlDate != null)
                        {
                            SetDateBoxProperty(controlDate);
                        }
                        break;
                    case CellType.Time:
                        TormetoTime controlTime = m_Control as TormetoTime;
                        if (controlTime != null)
                        {
                            SetTimeBoxProperty(controlTime);
                        }
                        break;
                    case CellType.Boolean:
                        TormetoCheckBox controlCheck = m_Control as TormetoCheckBox;
                        if (controlCheck != null)
                        {
                            SetCheckBoxProperty(controlCheck);
                        }
                        break;
                    case CellType.Term:
                        TormetoTerm controlTerm = m_Control as TormetoTerm;
                        if (controlTerm != null)
                        {
                            this.SetTermBoxProperty(controlTerm);
                        }
                        break;
                    case CellType.Button:
                        TormetoButton controlButton = m_Control as TormetoButton;
                        if (controlButton != null)
                        {
                            controlButton.Text = CellStyle.FixText;
                        }
                        // A Button without ButtonColorEnabled leaves here and never takes the
                        // selection colors. This check runs only on a full update. With styleOnly
                        // true, a Button still reaches the color step and takes the selection fore
                        // color, though never the back color.
                        if (!this.ButtonColorEnabled)
                        {
                            return;
                        }
                        break;
                    default:

                        break;
                }
            }
            // Color.Empty means the style defines no selection color, so the control keeps the
            // color set above.
            if (style.SelectionForeColor != Color.Empty)
            {
                if (m_Control.ForeColor != style.SelectionForeColor)
                {
                    m_Control.ForeColor = style.SelectionForeColor;
                }
            }
            // Buttons never take the selection back color, and a control already showing the
            // target color is left as is. Because the back color is the last step, the early
            // return in the check box branch skips nothing else.
            if (m_Type != CellType.Button && style.SelectionBackColor != Color.Empty && m_Control.BackColor != style.SelectionBackColor)
            {
                //チェックボックスの場合、非選択時の背景色がシステムの「window」の場合は特別に「InactiveCaption」として表示する。
                if ((m_Type == CellType.Boolean && style.SelectionBackColor == SystemColors.Window) == true)
                {
                    m_Control.BackColor = SystemColors.InactiveCaption;
                    return;
                }
                m_Control.BackColor = style.SelectionBackColor;
            }
        }

        /// <summary>
        /// Clears any previous text and copies every text-input rule onto the box. Only one of the
        /// two length limits is active. With UseUnicodeLength, LimitLength becomes the control's
        /// MaxLength and the box's own LimitLength is 0; otherwise it is the reverse. CaretToEnd
        /// and ClickSelectAll are always set to opposite values.
        /// </summary>
        private void SetTextBoxProperty(TormetoTextBox textBox)
        {
            textBox.Text = string.Empty;

            // Unicode文字数か、バイト文字数で長さをチェックする場合で処理を分ける。
            if (UseUnicodeLength == true)
            {
                textBox.MaxLength = LimitLength;
                textBox.LimitLength = 0;
            }
            else
            {
                textBox.MaxLength = 0;
                textBox.LimitLength = LimitLength;
            }
            textBox.AllowTextFlags = AllowTextFlags;
            textBox.FilterTextFlags = FilterTextFlags;
            textBox.AllowChars = AllowChars;
            textBox.DenyChars = DenyChars;
            textBox.FillZeroFlag = FillZeroFlag;
            textBox.FillZeroLength = FillZeroLength;
            textBox.TrimEndMode = TrimEndMode;
            textBox.TrimStartMode = TrimStartMode;
            textBox.ImeDefault = ImeMode;
            textBox.Multiline = MultilineText;
            textBox.CaretToEnd = CaretToEnd;
            textBox.ClickSelectAll = !CaretToEnd;
            textBox.UserIdLimited = UserIdLimited;
            textBox.HideSelection = HideSelection;
            textBox.ReadOnly = ReadOnly;
            textBox.PasswordChar = PasswordChar;

            // The completion list is cleared on every call. It is rebuilt only when SelectItems
            // exists, completion is switched on and the source is CustomSource. Null items are
            // dropped before ToString, so {"A", null, 3} becomes {"A", "3"}.
            textBox.AutoCompleteCustomSource.Clear();
            if (SelectItems != null && AutoCompleteMode != AutoCompleteMode.None
                && AutoCompleteSource == AutoCompleteSource.CustomSource)
            {
                textBox.AutoCompleteCustomSource.AddRange(
                    Array.ConvertAll(Array.FindAll(SelectItems, item => item != null), item => { return item.ToString(); }));
            }

            // Maps StringAlignment to HorizontalAlignment: Near to Left, Far to Right, Center to
            // Center.
            switch (CellStyle.Alignment)
            {
                case StringAlignment.Near:
                    textBox.TextAlign = HorizontalAlignment.Left;
                    break;
                case StringAlignment.Far:
                    textBox.TextAlign = HorizontalAlignment.Right;
                    break;
                case StringAlignment.Center:
                    textBox.TextAlign = HorizontalAlignment.Center;
                    break;
            }
            textBox.AutoCompleteSource = AutoCompleteSource;
            textBox.AutoCompleteMode = AutoCompleteMode;
        }

        /// <summary>
        /// LimitLength is the integer digit count and MinusLimitLength the digit count for negative
        /// values. FillZeroFlag drives FormatInteger. UpdateNumberFormatStyle uses the same values
        /// for the drawn format, so typed and drawn numbers follow the same digits and zero fill.
        /// </summary>
        private void SetNumberBoxProperty(TormetoNumberBox numberBox)
        {
            numberBox.Text = string.Empty;

            numberBox.IntegerDigit = LimitLength;
            numberBox.MinusIntegerDigit = MinusLimitLength;
            numberBox.DecimalDigit = DecimalDigit;
            numberBox.AllowMinus = AllowMinus;
            numberBox.FormatInteger = FillZeroFlag;
            numberBox.FormatDecimal = FormatDecimal;
            numberBox.FormatComma = FormatComma;
            numberBox.MaxLimit = MaxLimit;
            numberBox.MinLimit = MinLimit;
            numberBox.TableType = TableType;
            numberBox.ImeMode = ImeMode;
            switch (CellStyle.Alignment)
            {
                case StringAlignment.Near:
                    numberBox.TextAlign = HorizontalAlignment.Left;
                    break;
                case StringAlignment.Far:
                    numberBox.TextAlign = HorizontalAlignment.Right;
                    break;
                case StringAlignment.Center:
                    numberBox.TextAlign = HorizontalAlignment.Center;
                    break;
            }
            numberBox.ShowCalculator = CalculatorEnabled;
            numberBox.SuppressF8Key = SuppressF8Key;
            numberBox.ReadOnly = ReadOnly;
        }

        /// <summary>
        /// Money boxes treat LimitLength and MinusLimitLength as plain digit counts and get no
        /// decimal or alignment settings here. The right alignment of money cells is kept only in
        /// CellStyle, which is used for drawing.
        /// </summary>
        private void SetMoneyBoxProperty(TormetoMoneyBox moneyBox)
        {
            moneyBox.Text = string.Empty;

            moneyBox.Digit = LimitLength;
            moneyBox.MinusDigit = MinusLimitLength;
            moneyBox.AllowMinus = AllowMinus;
            moneyBox.FormatComma = FormatComma;
            moneyBox.MaxLimit = MaxLimit;
            moneyBox.MinLimit = MinLimit;
            moneyBox.ImeMode = ImeMode;
            moneyBox.ShowCalculator = CalculatorEnabled;
            moneyBox.SuppressF8Key = SuppressF8Key;
            moneyBox.ReadOnly = ReadOnly;
        }

        /// <summary>
        /// A DropDownWidth of 0 or less leaves the control's own drop-down width. Items are loaded
        /// last, after the text has been cleared.
        /// </summary>
        private void SetComboBoxProperty(TormetoComboBox comboBox)
        {
            comboBox.Text = string.Empty;

            comboBox.ImeMode = ImeMode;
            comboBox.LimitLength = LimitLength;

            if (0 < DropDownWidth)
            {
                comboBox.DropDownWidth = DropDownWidth;
            }

            UpdateComboBoxItems(comboBox);
        }

        /// <summary>
        /// Reloads the list between BeginUpdate and EndUpdate. Null entries are removed first, and
        /// DefaultItemIndex counts positions in the filtered list: SelectItems {"A", null, "B"}
        /// with DefaultItemIndex 1 selects "B". An index outside the list clears the selection to
        /// -1. When SelectItems is null, the list is emptied and the selection is not set.
        /// </summary>
        private void UpdateComboBoxItems(TormetoComboBox comboBox)
        {
            comboBox.BeginUpdate();

            comboBox.Items.Clear();
            if (SelectItems != null)
            {
                // 6103407. NullReferenceExceptionが発生しないように、修正。
                object[] selectItems = Array.FindAll(SelectItems, item => item != null);
                comboBox.Items.AddRange(selectItems);
                if (0 <= DefaultItemIndex && DefaultItemIndex < comboBox.Items.Count)
                {
                    comboBox.SelectedIndex = DefaultItemIndex;
                }
                else
                {
                    comboBox.SelectedIndex = -1;
                }
            }

            comboBox.EndUpdate();
        }

        /// <summary>
        /// Used only for ItemSelectOrInput, whose combo box also accepts typed text. LimitLength
        /// becomes MaxLength, AllowTextFlags limits typed characters, and the completion list
        /// follows the same rule as for text boxes.
        /// </summary>
        private void SetDropDownOnlyProperty(TormetoComboBox comboBox)
        {
            comboBox.MaxLength = LimitLength;
            comboBox.AllowTextFlags = AllowTextFlags;

            comboBox.AutoCompleteCustomSource.Clear();
            if (SelectItems != null && AutoCompleteMode != AutoCompleteMode.None 
                && AutoCompleteSource == AutoCompleteSource.CustomSource)
            {
                comboBox.AutoCompleteCustomSource.AddRange(
                    Array.ConvertAll(Array.FindAll(SelectItems, item => item != null), item => { return item.ToString(); }));
            }
            comboBox.AutoCompleteSource = AutoCompleteSource;
            comboBox.AutoCompleteMode = AutoCompleteMode;

        }

        /// <summary>
        /// Only the IME mode and the item list are copied to a radio-button group.
        /// </summary>
        private void SetMultiRadioButtonProperty(TormetoMultiRadioButton multiRadioButton)
        {
            multiRadioButton.ImeMode = ImeMode;
            UpdateMaltiRadioButtonItemList(multiRadioButton);
        }

        /// <summary>
        /// Adds one radio item for each SelectItems entry whose text is not empty. Null entries and
        /// entries whose ToString is empty are skipped, so DefaultItemIndex counts only the kept
        /// items. Unlike the combo box, an out-of-range index falls back to the first item. As a
        /// result, a group built from a non-null SelectItems with at least one item always has a
        /// selection.
        /// </summary>
        private void UpdateMaltiRadioButtonItemList(TormetoMultiRadioButton multiRadioButton)
        {
            multiRadioButton.ItemList.Clear();
            if (SelectItems != null)
            {
                foreach (object selectItem in SelectItems)
                {
                    string text = (selectItem != null) ? selectItem.ToString() : string.Empty;
                    if (0 < text.Length)
                    {
                        TormetoMultiRadioButton.Item radioItem = new TormetoMultiRadioButton.Item();
                        radioItem.Text = text;
                        multiRadioButton.ItemList.Add(radioItem);
                    }
                }
                if (0 <= DefaultItemIndex
                    && DefaultItemIndex < multiRadioButton.ItemList.Count)
                {
                    multiRadioButton.SelectedIndex = DefaultItemIndex;
                }
                else
                {
                    if (0 < multiRadioButton.ItemList.Count)
                    {
                        multiRadioButton.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sets up a date box in a fixed order. First the widest supported range is set and empty
        /// input is allowed while the value is reset to today. Then positive MinLimit and MaxLimit
        /// narrow the range, and only after that does AllowEmpty take the cell's real value.
        /// Resetting to the supported range first means bounds left from earlier use of the control
        /// do not carry over.
        /// </summary>
        private void SetDateBoxProperty(TormetoDate dateBox)
        {
            dateBox.AutoScaleMode = AutoScaleMode.None;

            dateBox.InputMinDate = TormetoDate.SupportMinDate;
            dateBox.InputMaxDate = TormetoDate.SupportMaxDate;
            //表示する元号にかかわらず、最小日付を設定する。
            dateBox.AllowEmpty = true;
            dateBox.IntDate = IntDate.Today;

            IntDate minDate = dateBox.InputMinDate;
            IntDate maxDate = dateBox.InputMaxDate;

            // MinLimit and MaxLimit are decimals shared with number cells. For dates they are
            // truncated to int and converted to IntDate, and 0 or less means no bound on that
            // side.
            int inputMinDate = (int)this.MinLimit;
            if (0 < inputMinDate)
            {
                minDate = inputMinDate;
                dateBox.InputMinDate = minDate;
            }
            int inputMaxDate = (int)this.MaxLimit;
            if (0 < inputMaxDate)
            {
                maxDate = inputMaxDate;
                dateBox.InputMaxDate = maxDate;
            }

            // When empty input is not allowed, the start value is today clamped into the range: a
            // date before minDate becomes minDate and one after maxDate becomes maxDate. When
            // empty input is allowed, the value stays today, unclamped.
            if (!this.DateAllowEmpty)
            {
                IntDate value = IntDate.Today;
                if (value < minDate)
                {
                    value = minDate;
                }
                if (maxDate < value)
                {
                    value = maxDate;
                }
                dateBox.IntDate = value;
            }
            dateBox.DisplayStyle = DateDisplayStyle;
            dateBox.CalendarStyle = DateCalendarStyle;
            dateBox.GengoVisible = DateGengoVisible;
            dateBox.GengoEnabled = DateGengoEnabled;
            dateBox.YearEnabled = DateYearEnabled;
            dateBox.MonthEnabled = DateMonthEnabled;
            dateBox.DayEnabled = DateDayEnabled;
            dateBox.FirstFocusItem = DateFirstFocusItem;
            dateBox.AllowEmpty = DateAllowEmpty;
            dateBox.DisplaySlash = DateDisplaySlash;
            dateBox.AllowCentury = DateAllowCentury;
            dateBox.ImeMode = ImeMode;
            dateBox.ShowCalendar = DateCalendarEnabled;
            dateBox.SuppressF8Key = SuppressF8Key;

            //次項目への移動はPCAで対応
            dateBox.FocusNextControl = false;

            // Custom labels apply only when there are exactly three entries (year, month, day),
            // and null entries become empty. Any other length falls back to 年, 月 and 日.
            // UpdateDateFormatStyle uses the same rule, so the box and the drawn text use the same
            // labels.
            if (DateLabels != null && DateLabels.Length == 3)
            {
                dateBox.YearLabel = DateLabels[0] ?? string.Empty;
                dateBox.MonthLabel = DateLabels[1] ?? string.Empty;
                dateBox.DayLabel = DateLabels[2] ?? string.Empty;
            }
            else
            {
                dateBox.YearLabel = "年";
                dateBox.MonthLabel = "月";
                dateBox.DayLabel = "日";
            }
            // A read-only date box turns off direct typing through SetPropertyValueWithoutColor,
            // so its colors stay as they were. SetCustomProperty makes the same switch when
            // ReadOnly changes later.
            if (this.ReadOnly)
            {
                SetPropertyValueWithoutColor(dateBox, delegate() { dateBox.DirectInput = false; });
            }
            else
            {
                dateBox.DirectInput = true;
            }
        }

        /// <summary>
        /// Resets the value to zero time, then maps the shared numeric settings onto time limits.
        /// LimitLength is the hour ceiling (0 means 999), DecimalDigit is the minute ceiling (0
        /// means 9999), and MaxLimit, truncated to int, becomes LimitTime. Read-only handling is
        /// the same as for date boxes.
        /// </summary>
        private void SetTimeBoxProperty(TormetoTime timeBox)
        {
            timeBox.IntTime = (IntTime)0;
            timeBox.HourEnabled = this.TimeHourEnabled;
            timeBox.MinuteEnabled = this.TimeMinuteEnabled;
            timeBox.HourMaxLimit = this.LimitLength == 0 ? (short)999 : this.LimitLength;
            timeBox.MinuteMaxLimit = this.DecimalDigit == 0 ? (short)9999 : this.DecimalDigit;
            int time = (int)this.MaxLimit;
            timeBox.LimitTime = time;
            timeBox.ImeMode = ImeMode;
            timeBox.FillZeroFlag = FillZeroFlag;
            if (this.ReadOnly)
            {
                SetPropertyValueWithoutColor(timeBox, delegate() { timeBox.DirectInput = false; });
            }
            else
            {
                timeBox.DirectInput = true;
            }
        }

        /// <summary>
        /// Gives the check box an InactiveCaption background, matching the special case in
        /// SetProperty, and places the box from the two CellStyle alignments. LineAlignment picks
        /// Top (Near), Middle (Center) or Bottom (Far), and Alignment picks Left (Near), Center or
        /// Right (Far). For example, LineAlignment Center with Alignment Near gives MiddleLeft.
        /// </summary>
        private void SetCheckBoxProperty(TormetoCheckBox checkBox)
        {
            checkBox.BackColor = SystemColors.InactiveCaption;
            if (CellStyle.LineAlignment == StringAlignment.Center)
            {
                if (CellStyle.Alignment == StringAlignment.Center)
                {
                    checkBox.CheckAlign = ContentAlignment.MiddleCenter;
                }
                else if (CellStyle.Alignment == StringAlignment.Near)
                {
                    checkBox.CheckAlign = ContentAlignment.MiddleLeft;
                }
                else if (CellStyle.Alignment == StringAlignment.Far)
                {
                    checkBox.CheckAlign = ContentAlignment.MiddleRight;
                }
            }
            else if (CellStyle.LineAlignment == StringAlignment.Near)
            {
                if (CellStyle.Alignment == StringAlignment.Center)
                {
                    checkBox.CheckAlign = ContentAlignment.TopCenter;
                }
                else if (CellStyle.Alignment == StringAlignment.Near)
                {
                    checkBox.CheckAlign = ContentAlignment.TopLeft;
                }
                else if (CellStyle.Alignment == StringAlignment.Far)
                {
                    checkBox.CheckAlign = ContentAlignment.TopRight;
                }
            }
            else if (CellStyle.LineAlignment == StringAlignment.Far)
            {
                if (CellStyle.Alignment == StringAlignment.Center)
                {
                    checkBox.CheckAlign = ContentAlignment.BottomCenter;
                }
                else if (CellStyle.Alignment == StringAlignment.Near)
                {
                    checkBox.CheckAlign = ContentAlignment.BottomLeft;
                }
                else if (CellStyle.Alignment == StringAlignment.Far)
                {
                    checkBox.CheckAlign = ContentAlignment.BottomRight;
                }
            }
            checkBox.ImeMode = ImeMode;
        }

        /// <summary>
        /// Resets the term to 0 and copies its display rules. Here LimitLength is the width of the
        /// year field. Alignment is Right only for a Far cell alignment; Near and Center both give
        /// Left. Labels need exactly two entries, otherwise 年 and ヶ月 are used, and the term box
        /// takes its empty setting from DateAllowEmpty.
        /// </summary>
        private void SetTermBoxProperty(TormetoTerm termBox)
        {
            termBox.AutoScaleMode = AutoScaleMode.None;
            termBox.Term = 0;
            termBox.ImeMode = ImeMode;
            termBox.DisplayStyle = TermDisplayStyle;
            termBox.YearLimitLength = LimitLength;
            if (CellStyle.Alignment == StringAlignment.Far)
            {
                termBox.Alignment = TermAlignment.Right;
            }
            else
            {
                termBox.Alignment = TermAlignment.Left;
            }
            if (TermLabels != null && TermLabels.Length == 2)
            {
                termBox.YearLabel = TermLabels[0] ?? string.Empty;
                termBox.MonthLabel = TermLabels[1] ?? string.Empty;
            }
            else
            {
                termBox.YearLabel = "年";
                termBox.MonthLabel = "ヶ月";
            }
            termBox.AllowEmpty = DateAllowEmpty;

            if (this.ReadOnly)
            {
                SetPropertyValueWithoutColor(termBox, delegate() { termBox.DirectInput = false; });
            }
            else
            {
                termBox.DirectInput = true;
            }
        }

        /// <summary>
        /// シートビューや表の列の編集モードの変更に伴って、
        /// 特定のセルの種類に合致する入力コントロールのプロパティを
        /// 変更します。
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        internal void SetCustomProperty(string propertyName, object value)
        {
            // Acts only when a control exists and the name matches the cell type: "AjustVertical"
            // for radio-button ItemSelect cells, and "ReadOnly" for text, number, money, date,
            // time and term cells. value is unboxed to bool, so it must be a boxed bool. Names
            // that match no case are ignored without error.
            if (m_Control == null)
            {
                return;
            }
            switch (m_Type)
            {
                case CellType.ItemSelect:
                    TormetoMultiRadioButton radioButton = m_Control as TormetoMultiRadioButton;
                    if (radioButton != null && propertyName == "AjustVertical")
                    {
                        radioButton.YMargin = ((bool)value) ? -2 : -2;
                        return;
                    }
                    break;
                case CellType.Text:
                case CellType.Number:
                case CellType.Money:
                    // Text, Number and Money controls share TormetoTextBoxBase, whose ReadOnly is
                    // set directly. The date, time and term controls switch DirectInput instead.
                    TormetoTextBoxBase textBoxBase = m_Control as TormetoTextBoxBase;
                    if (textBoxBase != null && propertyName == "ReadOnly")
                    {
                        textBoxBase.ReadOnly = (bool)value;
                        return;
                    }
                    break;
                case CellType.Date:
                    TormetoDate dateBox = m_Control as TormetoDate;
                    if (dateBox != null && propertyName == "ReadOnly")
                    {
                        if ((bool)value)
                        {
                            SetPropertyValueWithoutColor(dateBox, delegate() { dateBox.DirectInput = false; });
                        }
                        else
                        {
                            dateBox.DirectInput = true;
                        }
                        return;
                    }
                    break;
                case CellType.Time:
                    TormetoTime timeBox = m_Control as TormetoTime;
                    if (timeBox != null && propertyName == "ReadOnly")
                    {
                        if ((bool)value)
                        {
                            SetPropertyValueWithoutColor(timeBox, delegate() { timeBox.DirectInput = false; });
                        }
                        else
                        {
                            timeBox.DirectInput = true;
                        }
                        return;
                    }
                    break;
                case CellType.Term:
                    TormetoTerm termBox = m_Control as TormetoTerm;
                    if (termBox != null && propertyName == "ReadOnly")
                    {
                        if ((bool)value)
                        {
                            SetPropertyValueWithoutColor(termBox, delegate() { termBox.DirectInput = false; });
                        }
                        else
                        {
                            termBox.DirectInput = true;
                        }
                        return;
                    }
                    break;
            }
        }
        /// <summary>
        /// 入力コントロールの色を変更せずに、処理を実行する。
        /// </summary>
        /// <param name="inputControl">入力コントロール</param>
        /// <param name="setProperty">入力コントロールのプロパティを設定する </param>
        private void SetPropertyValueWithoutColor(Control inputControl, Action setProperty)
        {
            // Captures the fore and back colors, runs the setter, then writes the captured colors
            // back. Any color change the setter makes on the control is undone, and the colors
            // applied by SetProperty stay visible.
            Color foreColor = inputControl.ForeColor;
            Color backColor = inputControl.BackColor;
            setProperty();
            inputControl.ForeColor = foreColor;
            inputControl.BackColor = backColor;
        }
        #endregion

        /// <summary>
        /// Label, Button and any type not listed return false. The Type setter refuses to change
        /// such cells and refuses to turn a cell into one of them.
        /// </summary>
        internal bool IsInputType
        {
            get
            {
                switch (Type)
                {
                    case CellType.Text:
                    case CellType.Number:
                    case CellType.Money:
                    case CellType.ItemSelect:
                    case CellType.ItemSelectOrInput:
                    case CellType.Date:
                    case CellType.Time:
                    case CellType.Boolean:
                    case CellType.Image:
                    case CellType.Term:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal Control Control
        {
            get { return m_Control; }
        }

        #region publicプロパティ

        /// <summary>
        /// Every type except Label and Image can take focus, Button included.
        /// </summary>
        public bool CanFocus
        {
            get
            {
                return (m_Type != CellType.Label && m_Type != CellType.Image);
            }
        }

        /// <summary>
        /// Also requires Enabled, which is itself false outside edit mode.
        /// </summary>
        public bool CanInput
        {
            get { return CanFocus && Enabled; }
        }

        /// <summary>
        /// Lists the types for which a ReadOnly switch has effect. They match the ReadOnly cases in
        /// SetCustomProperty.
        /// </summary>
        public bool CanReadOnly
        {
            get
            {
                switch (this.Type)
                {
                    case CellType.Text:
                    case CellType.Number:
                    case CellType.Money:
                    case CellType.Date:
                    case CellType.Time:
                    case CellType.Term:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// セルの種類
        /// </summary>
        public CellType Type
        {
            get { return m_Type; }
            set
            {
                //編集可能で入力可能なセル以外はセルの種類を切り替えることはできない。
                if (EditMode == false || IsInputType == false)
                {
                    throw new TormetoException("入力用のセル以外はセルの種類を変更することができません。");
                }

                // On a real change, ResetProperty wipes the old per-type settings and listeners
                // are told to rebuild. The new type must also be an input type, otherwise
                // TormetoException is thrown.
                if (m_Type != value)
                {
                    m_Type = value;
                    if (IsInputType == false)
                    {
                        throw new TormetoException("入力用ではないセルの種類に変更することはできません。");
                    }
                    ResetProperty();
                    RaiseStateChangedEvent();
                }
            }
        }

        [Category("PCA動作")]
        [Description("編集可能モード")]
        [DefaultValue(typeof(bool), "false")]
        public bool EditMode
        {
            get
            {
                return m_EditMode;
            }
            // Raises CellStateChanged even when the value does not change. Edit mode decides
            // whether CreateControl builds a control, whether Enabled can be true, whether Type
            // can change and whether FontRate may be set.
            set
            {
                m_EditMode = value;
                RaiseStateChangedEvent();
            }
        }

        internal Point ResizingLocation
        {
            // Pixel position used during a column resize. While the base unit does not allow
            // resizing, it always reads as Location.
            get
            {
                if (CanResize == false)
                {
                    // 変更不可時には常に初期値を返す
                    return Location;
                }
                return m_ResizingPoint;
            }
            // Accepts only a point on the same row that is not to the left of Location. Any other
            // value, or any value while resizing is off, resets the point to Location. For
            // Location (40, 20), (60, 20) is kept, but (30, 20) or (60, 25) becomes (40, 20).
            set
            {
                if (CanResize)
                {
                    //リサイズ操作では初期Ｘ座標を移動することができない
                    if (Location.X <= value.X && value.Y == Location.Y)
                    {
                        m_ResizingPoint = value;
                        return;
                    }
                }
                m_ResizingPoint = Location;
            }
        }

        /// <summary>
        /// セルの初期座標を返します。
        /// </summary>
        public Point Location
        {
            // Converts the character-multiple TextLocation to pixels with the view's BaseWidth and
            // ControlHeight, rounded through TableTool.RoundOff. With BaseWidth 8 and
            // TextLocation.X 2.5, x is 20. A detached cell reports (0, 0).
            get
            {
                if (SizeUnit == null)
                {
                    return new Point(0, 0);
                }
                int x = (int)TableTool.RoundOff(SizeUnit.BaseWidth * TextLocation.X);
                int y = (int)TableTool.RoundOff(SizeUnit.ControlHeight * TextLocation.Y);
                return new Point(x, y);
            }
        }
        [Category("PCA配置")]
        [Description("ベースとなる左上の座標の固定ピッチ文字倍率")]
        [DefaultValue(typeof(PointF), "0, 0")]
        public PointF TextLocation
        {
            get { return m_TextPoint; }
            set
            {
                // Negative coordinates throw TormetoArgumentException before anything changes.
                if (value.X < 0 || value.Y < 0)
                {
                    throw new TormetoArgumentException("0より小さい値を設定することはできません。");
                }

                // On a change, the resize point is recomputed with the same formula as Location
                // and stored directly in the field, so the ResizingLocation setter's checks are
                // bypassed. While detached, the point is left as it was.
                if (m_TextPoint != value)
                {
                    m_TextPoint = value;
                    if (SizeUnit != null)
                    {
                        int x = (int)TableTool.RoundOff(SizeUnit.BaseWidth * m_TextPoint.X);
                        int y = (int)TableTool.RoundOff(SizeUnit.ControlHeight * m_TextPoint.Y);
                        m_ResizingPoint = new Point(x, y);
                    }
                    RaiseStateChangedEvent();
                }
            }
        }

        /// <summary>
        /// セルのピクセル単位での高さを返します。
        /// </summary>
        public int Height
        {
            // TextHeight times the view's ControlHeight, so a TextHeight of 2 with ControlHeight
            // 20 gives 40 pixels; 0 while detached.
            get
            {
                if (SizeUnit == null)
                {
                    return 0;
                }
                return (int)TableTool.RoundOff(SizeUnit.ControlHeight * TextHeight);
            }
        }

        [Category("PCA配置")]
        [Description("セルの固定ピッチ文字の高さに対する倍率")]
        [DefaultValue(typeof(float), "0")]
        public float TextHeight
        {
            get
            {
                return m_TextHeight;
            }
            set
            {
                // Negative multiples throw; only a real change raises CellStateChanged.
                if (value < 0)
                {
                    throw new TormetoArgumentException("0より小さい値を設定することはできません。");
                }

                if (m_TextHeight != value)
                {
                    m_TextHeight = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        [Category("PCA動作")]
        [Description("セルの入力時領域（固定ピッチテキストに対する倍率）")]
        [DefaultValue(typeof(RectangleF), "0,0,0,0")]
        public RectangleF InputTextBounds
        {
            get
            {
                return m_InputTextBounds;
            }
            // Stored without validation and without a change event.
            set
            {
                if (m_InputTextBounds != value)
                {
                    m_InputTextBounds = value;
                }
            }
        }

        internal TormetoColumnStyle InternalStyle
        {
            // The style used for drawing. Without a cell-specific style, a clone of the owning
            // collection's style is returned with its back color cleared, unless Gradient is On
            // and GradientMode is not Off. The clone is new on every read, so changes to it are
            // lost. Reading it with no own style requires Parent to be set.
            get
            {
                if (m_Style == null)
                {
                    TormetoColumnStyle style = Parent.InternalStyle.Clone();
                    if (Gradient != GradientEnabled.On || GradientMode == LabelGradientMode.Off)
                    {
                        style.BackColor = Color.Empty;
                    }
                    style.SelectionBackColor = Color.Empty;             //入力中背景色は常に空
                    return style;
                }
                return m_Style;
            }
        }

        [Category("PCA表示")]
        [Description("セル固有の表示スタイル")]
        [DefaultValue(typeof(TormetoColumnStyle), "null")]
        public TormetoColumnStyle Style
        {
            internal get
            {
                return m_Style;
            }
            // Raises CellStateChanged and subscribes to the new style's StyleChanged. A null value
            // makes InternalStyle fall back to the parent's style. The getter is internal, so
            // outside code can set the style but not read it.
            set
            {
                m_Style = value;
                RaiseStateChangedEvent();
                //イベントも登録する
                if (m_Style != null)
                {
                    m_Style.StyleChanged += new EventHandler(OnStyleChanged);
                }
            }
        }

        internal TormetoColumnStyle InternalAltStyle
        {
            // Same fallback as InternalStyle, but based on the parent's alternate style.
            get
            {
                if (m_AltStyle == null)
                {
                    TormetoColumnStyle style = Parent.InternalAltStyle.Clone();
                    if (Gradient != GradientEnabled.On || GradientMode == LabelGradientMode.Off)
                    {
                        style.BackColor = Color.Empty;
                    }
                    style.SelectionBackColor = Color.Empty;             //入力中背景色は常に空
                    return style;
                }
                return m_AltStyle;
            }
        }

        [Category("PCA表示")]
        [Description("セル固有の表示スタイル(偶数行)")]
        [DefaultValue(typeof(TormetoColumnStyle), "null")]
        public TormetoColumnStyle AltStyle
        {
            // AltStyle has no getter; the value is read back only through InternalAltStyle.
            set
            {
                m_AltStyle = value;
                RaiseStateChangedEvent();
                //イベントも登録する
                if (m_AltStyle != null)
                {
                    m_AltStyle.StyleChanged += new EventHandler(OnStyleChanged);
                }
            }
        }

        [Category("PCA表示")]
        [Description("セル固有の表示スタイル")]
        public TormetoCellStyle CellStyle
        {
            // Get-only; only ResetProperty replaces the object. Its FormatStyle and FormatProvider
            // are rewritten by the Update...FormatStyle helpers, so a format set here by hand is
            // overwritten the next time a format-related setter runs.
            get { return m_CellStyle; }
        }

        public GradientEnabled Gradient
        {
            get { return m_GradientEnabled; }
            // Together with GradientMode, decides whether the fallback styles keep the parent's
            // back color.
            set
            {
                if (m_GradientEnabled != value)
                {
                    m_GradientEnabled = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        public LabelGradientMode GradientMode
        {
            get { return m_GradientMode; }
            set
            {
                if (m_GradientMode != value)
                {
                    m_GradientMode = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        [Category("PCAその他")]
        [Description("セルパートナー")]
        [DefaultValue(typeof(string), "null")]
        public string Partner
        {
            get
            {
                return m_Partner;
            }
            set
            {
                m_Partner = value;
            }
        }

        [Category("PCAその他")]
        [Description("フリガナパートナー")]
        [DefaultValue(typeof(string), "null")]
        public string KanaPartner
        {
            get { return m_KanaPartner; }
            set { m_KanaPartner = value; }
        }

        [Category("PCA表示")]
        [Description("このセルに対する初期値")]
        [DefaultValue(null)]
        public object DefaultValue
        {
            get { return m_DefaultValue; }
            set
            {
                if (m_DefaultValue != value)
                {
                    m_DefaultValue = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        [Category("PCA動作")]
        [Description("入力コントロールが有効かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool Enabled
        {
            // The stored flag counts only in edit mode; outside edit mode the cell always reads as
            // disabled.
            get { return m_Enabled && EditMode; }
            set
            {
                m_Enabled = value;
            }
        }

        [Category("PCA動作")]
        [Description("参照ボタンを持つかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool HasRefButton
        {
            get { return m_HasRefButton; }
            set { m_HasRefButton = value; }
        }

        [Description("参照ボタンをセルの領域の内側に表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool InsideRefButton
        {
            get { return m_InsideRefButton; }
            set { m_InsideRefButton = value; }
        }

        [Category("PCA動作")]
        [Description("タブ移動によりフォーカスを得るかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool TabStop
        {
            get { return m_TabStop; }
            set { m_TabStop = value; }
        }

        [Category("PCA動作")]
        [Description("タブインデックス")]
        [DefaultValue(typeof(int), "0")]
        public int TabIndex
        {
            get { return m_TabIndex; }
            set { m_TabIndex = value; }
        }

        [Category("PCA動作")]
        [Description("入力制限文字数(テキストボックス系)または、数値や金額、期間（年部）の桁数、最大時間(時間)")]
        [DefaultValue(typeof(short), "0")]
        public short LimitLength
        {
            get
            {
                return m_LimitLength;
            }
            set
            {
                // One field with several meanings depending on type: text length, number or money
                // digits, term year width, or hour ceiling for time. A change refreshes the drawn
                // format only for Number, Time and Term cells.
                if (m_LimitLength != value)
                {
                    m_LimitLength = value;
                    if (Type == CellType.Number)
                    {
                        UpdateNumberFormatStyle();
                    }
                    else if (Type == CellType.Time)
                    {
                        UpdateTimeFormatStyle();
                    }
                    else if (Type == CellType.Term)
                    {
                        UpdateTermFormatStyle();
                    }
                }
            }
        }

        [Category("PCAデータ")]
        [Description("数値や金額に対するマイナス値の入力制限桁数")]
        [DefaultValue(typeof(short), "0")]
        public short MinusLimitLength
        {
            get
            {
                return m_MinusLimitLength;
            }
            set
            {
                if (m_MinusLimitLength != value)
                {
                    // Read only by the number and money setup; no format refresh and no event.
                    m_MinusLimitLength = value;
                }
            }
        }

        [Category("PCAデータ")]
        [Description("小数制限文字数(数値)または最大分(時間)")]
        [DefaultValue(typeof(short), "0")]
        public short DecimalDigit
        {
            get
            {
                return m_DecimalDigit;
            }
            set
            {
                // Decimal places for Number cells and minute ceiling for Time cells; a change
                // refreshes the matching format.
                if (m_DecimalDigit != value)
                {
                    m_DecimalDigit = value;
                    if (Type == CellType.Number)
                    {
                        UpdateNumberFormatStyle();
                    }
                    else if (Type == CellType.Time)
                    {
                        UpdateTimeFormatStyle();
                    }
                }
            }
        }

        [Category("PCA動作")]
        [Description("入力可能文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "All")]
        public AllowTextFlags AllowTextFlags
        {
            get { return m_AllowTextFlags; }
            set { m_AllowTextFlags = value; }
        }

        [Category("PCA動作")]
        [Description("フィルター文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "None")]
        public AllowTextFlags FilterTextFlags
        {
            get { return m_FilterTextFlags; }
            set { m_FilterTextFlags = value; }
        }

        [Category("PCA動作")]
        [Description("入力可能文字の組み合わせ（配列）")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] AllowChars
        {
            get { return m_AllowChars; }
            set { m_AllowChars = value; }
        }

        [Category("PCA動作")]
        [Description("入力不可能文字の組み合わせ（配列）")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] DenyChars
        {
            get
            {
                return m_DenyChars;
            }
            set
            {
                m_DenyChars = value;
            }
        }

        [Category("PCA動作")]
        [Description("０詰めするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool FillZeroFlag
        {
            get { return m_FillZeroFlag; }
            set
            {
                // For Number cells the flag switches the drawn integer part to fixed zeros, and
                // for Time cells it switches minutes to two digits. A Text cell also runs the
                // number format refresh, which with the default string TableType sets "{0}".
                if (m_FillZeroFlag != value)
                {
                    m_FillZeroFlag = value;
                    switch (Type)
                    {
                        case CellType.Text:
                        case CellType.Number:
                            UpdateNumberFormatStyle();
                            break;
                        case CellType.Time:
                            UpdateTimeFormatStyle();
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        [Category("PCA動作")]
        [Description("０詰めする桁数です。")]
        [DefaultValue(typeof(int), "0")]
        public int FillZeroLength
        {
            get { return this.m_FillZeroLength; }
            set
            {
                if (this.m_FillZeroLength != value)
                {
                    // Passed only to text boxes; it does not affect any drawn format.
                    this.m_FillZeroLength = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("末尾の空白文字削除フラグ")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimEndMode
        {
            get { return m_TrimEndMode; }
            set { m_TrimEndMode = value; }
        }

        [Category("PCA動作")]
        [Description("先頭の空白文字削除フラグ")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimStartMode
        {
            get { return m_TrimStartMode; }
            set { m_TrimStartMode = value; }
        }

        [Category("PCA動作")]
        [Description("マイナス入力の可否")]
        [DefaultValue(typeof(bool), "false")]
        public bool AllowMinus
        {
            get { return m_AllowMinus; }
            set { m_AllowMinus = value; }
        }

        [Category("PCAデータ")]
        [Description("小数部に対する整形をするかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool FormatDecimal
        {
            get
            {
                return m_FormatDecimal;
            }
            set
            {
                // Decides whether UpdateNumberFormatStyle fills decimal places with 0 (always
                // shown) or # (shown only when not zero).
                if (m_FormatDecimal != value)
                {
                    m_FormatDecimal = value;
                    if (Type == CellType.Number)
                    {
                        UpdateNumberFormatStyle();
                    }
                }
            }
        }

        [Category("PCAデータ")]
        [Description("３桁カンマに対する整形の可否")]
        [DefaultValue(typeof(bool), "false")]
        public bool FormatComma
        {
            get { return m_FormatComma; }
            set
            {
                // Only Number cells rebuild their format here; Money cells keep the comma grouping
                // set up in InitializeProperty.
                if (m_FormatComma != value)
                {
                    m_FormatComma = value;
                    if (Type == CellType.Number)
                    {
                        UpdateNumberFormatStyle();
                    }
                }
            }
        }

        [Category("PCAデータ")]
        [Description("入力可能な最大値")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MaxLimit
        {
            // Shared upper bound: numeric maximum for number and money boxes, latest date for date
            // boxes, and LimitTime for time boxes. No change event and no format refresh.
            get { return m_MaxLimit; }
            set { m_MaxLimit = value; }
        }

        [Category("PCAデータ")]
        [Description("入力可能な最小値")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal MinLimit
        {
            // Shared lower bound: numeric minimum for number and money boxes and earliest date for
            // date boxes, where 0 or less means none.
            get { return m_MinLimit; }
            set { m_MinLimit = value; }
        }

        [Category("PCAデータ")]
        [Description("テーブルコントロールでの数値のタイプ")]
        public Type TableType
        {
            get { return m_TableType; }
            set
            {
                // For Number cells, a string TableType makes the drawn value raw text; any other
                // type builds a numeric format.
                if (m_TableType != value)
                {
                    m_TableType = value;
                    if (Type == CellType.Number)
                    {
                        UpdateNumberFormatStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the composite format used to draw Number cells. A string TableType shows the raw
        /// value. Otherwise, with FillZeroFlag and a positive LimitLength, the integer part is
        /// LimitLength zeros with a comma every three digits when FormatComma is set, so 5 gives
        /// "00,000". Without zero fill it is "#,##0" or "0". DecimalDigit then adds a point and
        /// that many 0 or # characters: 5 digits, 2 decimals and FormatDecimal give
        /// "{0:00,000.00}".
        /// </summary>
        private void UpdateNumberFormatStyle()
        {
            if (TableType == typeof(string))
            {
                CellStyle.FormatStyle = "{0}";
                return;
            }

            string f = string.Empty;
            string format = string.Empty;
            if (FillZeroFlag && 0 < LimitLength)
            {
                // Digits are added on the left, so i counts positions from the ones place. At i =
                // 3 a comma goes in front of the existing three zeros before the fourth zero is
                // added.
                for (int i = 0; i < LimitLength; ++i)
                {
                    if (FormatComma)
                    {
                        if (0 < i && i % 3 == 0)
                        {
                            f = "," + f;
                        }
                    }
                    f = "0" + f;
                }
            }
            else
            {
                f = FormatComma ? "#,##0" : "0";
            }
            if (0 < DecimalDigit)
            {
                f += ".";
                for (int i = 0; i < DecimalDigit; ++i)
                {
                    f += FormatDecimal ? "0" : "#";
                }
            }
            format = "{0:";
            format += f;
            format += "}";
            CellStyle.FormatStyle = format;
        }

        [Category("PCA動作")]
        [Description("ＩＭＥの状態")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        public ImeMode ImeMode
        {
            get { return m_ImeMode; }
            set { m_ImeMode = value; }
        }

        [Category("PCAデータ")]
        [Description("選択入力用の項目一覧")]
        [DefaultValue(typeof(object[]), "null")]
        public object[] SelectItems
        {
            // Setting the array does not touch an existing control; RefreshSelectItems or a new
            // SetProperty loads it. The array is kept by reference, so later edits to its elements
            // show up on the next reload.
            get { return m_SelectItems; }
            set { m_SelectItems = value; }
        }

        [Category("PCA動作")]
        [Description("初期選択状態にする選択項目のインデックス")]
        [DefaultValue(typeof(int), "0")]
        public int DefaultItemIndex
        {
            get { return m_DefaultItemIndex; }
            // Counted after removed entries: nulls for combo boxes, nulls and empty texts for
            // radio groups.
            set { m_DefaultItemIndex = value; }
        }

        [Category("PCA動作")]
        [Description("項目選択セルの入力コントロールモード")]
        [DefaultValue(typeof(ItemSelectMode), "ComboBox")]
        public ItemSelectMode ItemSelectMode
        {
            get { return m_ItemSelectMode; }
            // A change raises CellStateChanged because it decides which control CreateControl
            // builds and whether HasDropDownButton is true.
            set
            {
                if (m_ItemSelectMode != value)
                {
                    m_ItemSelectMode = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        [Category("PCA動作")]
        [Description("コンボボックスタイプの項目選択系セルのドロップダウン幅")]
        [DefaultValue(typeof(int), "0")]
        public int DropDownWidth
        {
            get
            {
                return m_DropDownWidth;
            }
            set
            {
                if (m_DropDownWidth != value)
                {
                    m_DropDownWidth = value;
                }
            }
        }

        [Category("PCA表示")]
        [Description("日付の表示形式")]
        [DefaultValue(typeof(DateDisplayStyle), "YearMonthDay")]
        public DateDisplayStyle DateDisplayStyle
        {
            get { return m_DateDisplayStyle; }
            set
            {
                if (m_DateDisplayStyle != value)
                {
                    m_DateDisplayStyle = value;
                    //年月日表示=>年月表示などへの変更時、、スタイルの変更を行う
                    UpdateDateFormatStyle();
                }
            }
        }

        [Category("PCA表示")]
        [Description("日付の暦（西暦、和暦）の表示形式")]
        [DefaultValue(typeof(CalendarStyle), "Seireki")]
        public CalendarStyle DateCalendarStyle
        {
            get { return m_DateCalendarStyle; }
            set
            {
                if (m_DateCalendarStyle != value)
                {
                    m_DateCalendarStyle = value;
                    //暦の表示形式に応じてスタイルの変更を行う
                    UpdateDateFormatStyle();
                }
            }
        }

        [Category("PCA表示")]
        [Description("日付の暦の表示形式が「和暦」の際、元号の表示をおこなうかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool DateGengoVisible
        {
            get { return m_DateGengoVisible; }
            set
            {
                if (m_DateGengoVisible != value)
                {
                    m_DateGengoVisible = value;
                    //年月日表示のフォーマット設定の変更を行う
                    UpdateDateFormatStyle();
                }
            }
        }

        [Category("PCA動作")]
        [Description("日付の暦の表示形式が「和暦」の際、元号の選択をおこなうかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool DateGengoEnabled
        {
            get { return m_DateGengoEnabled; }
            set
            {
                if (m_DateGengoEnabled != value)
                {
                    m_DateGengoEnabled = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("日付の「年」の入力が有効かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool DateYearEnabled
        {
            get { return m_DateYearEnabled; }
            set
            {
                if (m_DateYearEnabled != value)
                {
                    m_DateYearEnabled = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("日付の「月」の入力が有効かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool DateMonthEnabled
        {
            get { return m_DateMonthEnabled; }
            set
            {
                if (m_DateMonthEnabled != value)
                {
                    m_DateMonthEnabled = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("日付の「日」の入力が有効かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool DateDayEnabled
        {
            get { return m_DateDayEnabled; }
            set
            {
                if (m_DateDayEnabled != value)
                {
                    m_DateDayEnabled = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("日付がフォーカスを取得したときに最初に入力可能となる項目")]
        [DefaultValue(typeof(DateItemType), "None")]
        public DateItemType DateFirstFocusItem
        {
            get { return m_DateFirstFocus; }
            set { m_DateFirstFocus = value; }
        }

        [Category("PCA動作")]
        [Description("日付の未入力状態を許可するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool DateAllowEmpty
        {
            get { return m_DateAllowEmpty; }
            set
            {
                if (m_DateAllowEmpty != value)
                {
                    m_DateAllowEmpty = value;
                }
            }
        }

        [Category("PCA表示")]
        [Description("日付の年・月・日の表示がスラッシュ表示かどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool DateDisplaySlash
        {
            get { return m_DateDisplaySlash; }
            set
            {
                if (m_DateDisplaySlash != value)
                {
                    m_DateDisplaySlash = value;
                    //フォーマットスタイルを更新する
                    UpdateDateFormatStyle();
                }
            }
        }

        [Category("PCA動作")]
        [Description("日付の西暦下二桁入力を許可するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool DateAllowCentury
        {
            get { return m_DateAllowCentury; }
            set
            {
                if (m_DateAllowCentury != value)
                {
                    m_DateAllowCentury = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("日付のカレンダー機能を有効にするかどうか")]
        [DefaultValue(true)]
        public bool DateCalendarEnabled
        {
            get { return m_DateCalendarEnabled; }
            set
            {
                // Besides refreshing the format, this decides whether a date cell reports a
                // drop-down button in HasDropDownButton.
                if (m_DateCalendarEnabled != value)
                {
                    m_DateCalendarEnabled = value;
                    //表示を変更する。
                    UpdateDateFormatStyle();
                }
            }
        }

        [Category("PCA表示")]
        [Description("日付の年月日ラベル")]
        [DefaultValue(null)]
        public string[] DateLabels
        {
            get { return m_DateLabels; }
            // Always refreshes the format, even when the same array is set again. Labels take
            // effect only with exactly three entries.
            set
            {
                m_DateLabels = value;
                UpdateDateFormatStyle();
            }
        }

        /// <summary>
        /// Rebuilds the date display format in two steps. The calendar style sets the provider and
        /// an optional era prefix, then the display style appends or replaces the date parts.
        /// Seireki YearMonthDay with default labels gives "{0:yyyy}年 {0,2:%M}月 {0,2:%d}日". Wareki
        /// with the era shown uses IntDate.JapaneseFormatProvider and gives "{0:%g} {0,2:%y}年
        /// {0,2:%M}月 {0,2:%d}日".
        /// </summary>
        private void UpdateDateFormatStyle()
        {
            string yearFormat = "{0:yyyy}";
            switch (this.DateCalendarStyle)
            {
                case CalendarStyle.Seireki:
                    CellStyle.FormatProvider = null;
                    CellStyle.FormatStyle = string.Empty;
                    break;
                case CalendarStyle.Wareki:
                    CellStyle.FormatProvider = IntDate.JapaneseFormatProvider;
                    if (!this.DateDisplaySlash)
                    {
                        CellStyle.FormatStyle = this.DateGengoVisible ? "{0:%g} " : string.Empty;
                    }
                    else
                    {
                        // In slash mode the format becomes a plain pattern instead of a composite
                        // one. The era prefix is "g ", and the year part added below is "yyyy", so
                        // the two-digit yearFormat is not used.
                        CellStyle.FormatStyle = this.DateGengoVisible ? "g " : string.Empty;
                    }
                    yearFormat = "{0,2:%y}";
                    break;
            }
            string yearLabel = "年";
            string monthLabel = "月";
            string dayLabel = "日";

            if (DateLabels != null && DateLabels.Length == 3)
            {
                yearLabel = DateLabels[0] ?? string.Empty;
                monthLabel = DateLabels[1] ?? string.Empty;
                dayLabel = DateLabels[2] ?? string.Empty;
            }
            // YearMonthDay, YearMonth and Year append to the prefix, while MonthDay and Month
            // replace it, so those two never show an era. A display style without a case leaves
            // only the prefix.
            switch (DateDisplayStyle)
            {
                case DateDisplayStyle.YearMonthDay:
                    if (!this.DateDisplaySlash)
                    {
                        CellStyle.FormatStyle += yearFormat + yearLabel + " {0,2:%M}" + monthLabel + " {0,2:%d}" + dayLabel;
                    }
                    else
                    {
                        CellStyle.FormatStyle += "yyyy/MM/dd";
                    }
                    break;
                case DateDisplayStyle.YearMonth:
                    if (!this.DateDisplaySlash)
                    {
                        CellStyle.FormatStyle += yearFormat + yearLabel + " {0,2:%M}" + monthLabel;
                    }
                    else
                    {
                        CellStyle.FormatStyle += "yyyy/MM";
                    }
                    break;
                case DateDisplayStyle.MonthDay:
                    if (!this.DateDisplaySlash)
                    {
                        CellStyle.FormatStyle = "{0,2:%M}" + monthLabel + " {0,2:%d}" + dayLabel;
                    }
                    else
                    {
                        CellStyle.FormatStyle = "MM/dd";
                    }
                    break;
                case DateDisplayStyle.Month:
                    if (!this.DateDisplaySlash)
                    {
                        CellStyle.FormatStyle = "{0,2:%M}" + monthLabel;
                    }
                    else
                    {
                        CellStyle.FormatStyle = "MM";
                    }
                    break;
                case DateDisplayStyle.Year:
                    if (!this.DateDisplaySlash)
                    {
                        CellStyle.FormatStyle += yearFormat + yearLabel;
                    }
                    else
                    {
                        CellStyle.FormatStyle += "yyyy";
                    }
                    break;
            }
        }

        [Category("PCA表示")]
        [Description("期間の表示形式")]
        [DefaultValue(typeof(TermDisplayStyle), "YearMonth")]
        public TermDisplayStyle TermDisplayStyle
        {
            get { return m_TermDisplayStyle; }
            set
            {
                if (m_TermDisplayStyle != value)
                {
                    m_TermDisplayStyle = value;
                    //フォーマットスタイルを更新する
                    UpdateTermFormatStyle();
                }
            }
        }

        [Category("PCA表示")]
        [Description("期間の年月ラベル")]
        [DefaultValue(null)]
        public string[] TermLabels
        {
            get { return m_TermLabels; }
            // Always refreshes the format. Labels take effect only with exactly two entries.
            set
            {
                m_TermLabels = value;
                UpdateTermFormatStyle();
            }
        }

        /// <summary>
        /// Sets the term provider and builds the format. The year width is LimitLength capped at 4,
        /// with 0 or less meaning 3, so LimitLength 6 gives width 4 and LimitLength 2 gives width
        /// 2. The month width is always 3. TermDisplayStyle Year shows only the year part, for
        /// example "{0,4:y}年".
        /// </summary>
        private void UpdateTermFormatStyle()
        {
            CellStyle.FormatProvider = new TormetoTermFormatProvider();

            string yearLabel = "年";
            string monthLabel = "ヶ月";
            if (TermLabels != null && TermLabels.Length == 2)
            {
                yearLabel = TermLabels[0] ?? string.Empty;
                monthLabel = TermLabels[1] ?? string.Empty;
            }

            int limitLength = LimitLength;
            if (4 < limitLength)
            {
                limitLength = 4;
            }
            else if (limitLength <= 0)
            {
                limitLength = 3;
            }
            switch (TermDisplayStyle)
            {
                case TermDisplayStyle.YearMonth:
                    // With the defaults (width 3, labels 年/ヶ月) this gives "{0,3:y}年{0,3:M}ヶ月". The
                    // "y" and "M" specifiers are interpreted by TormetoTermFormatProvider, not by
                    // DateTime.
                    CellStyle.FormatStyle = "{0," + limitLength + ":y}" + yearLabel + "{0,3:M}" + monthLabel;
                    break;
                case TermDisplayStyle.Year:
                    CellStyle.FormatStyle = "{0," + limitLength + ":y}" + yearLabel;
                    break;
            }
        }

        [Category("PCA動作")]
        [Description("時間の「時」の入力が有効かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool TimeHourEnabled
        {
            get { return m_TimeHourEnabled; }
            set
            {
                if (m_TimeHourEnabled != value)
                {
                    m_TimeHourEnabled = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("時間の「分」の入力が有効かどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool TimeMinuteEnabled
        {
            get { return m_TimeMinuteEnabled; }
            set
            {
                if (m_TimeMinuteEnabled != value)
                {
                    m_TimeMinuteEnabled = value;
                }
            }
        }

        /// <summary>
        /// Builds "{0}:{1,w:Dn}". w is the digit count of the minute ceiling, Truncate(Log10(x)) +
        /// 1, and n is 2 with FillZeroFlag, otherwise 1. With DecimalDigit 0 the ceiling is 9999,
        /// Log10 gives 3.99…, so w is 4 and the result is "{0}:{1,4:D1}". DecimalDigit 59 with zero
        /// fill gives "{0}:{1,2:D2}". The hour ceiling in LimitLength is not used here.
        /// </summary>
        private void UpdateTimeFormatStyle()
        {
            string format;

            int minuteMaxLimit = DecimalDigit;
            if (minuteMaxLimit == 0)
            {
                minuteMaxLimit = 9999;
            }
            format = "{0}:{1,";
            format += string.Format("{0}", (Math.Truncate(Math.Log10(minuteMaxLimit)) + 1));
            if (FillZeroFlag)
            {
                format += ":D2}";
            }
            else
            {
                format += ":D1}";
            }
            CellStyle.FormatStyle = format;
        }

        [Category("PCA動作")]
        [Description("チップヘルプとしてツールチップを表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool ToolTipVisible
        {
            get { return m_ToolTipVisible; }
            set
            {
                if (m_ToolTipVisible != value)
                {
                    m_ToolTipVisible = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("表示文字列を折り返すかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool TextWrap
        {
            get { return m_TextWrap; }
            set
            {
                if (m_TextWrap != value)
                {
                    m_TextWrap = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("表示文字列を折り返す基準となるバイト数")]
        [DefaultValue(typeof(int), "0")]
        public int TextWrapLength
        {
            get { return m_TextWrapLength; }
            set
            {
                if (m_TextWrapLength != value)
                {
                    m_TextWrapLength = value;
                }
            }
        }

        [Category("PCA動作")]
        [Description("オート コンプリートの動作を制御するオプション")]
        [DefaultValue(AutoCompleteMode.None)]
        public AutoCompleteMode AutoCompleteMode
        {
            get { return m_AutoCompleteMode; }
            set
            {
                // Copied to text boxes and input combo boxes. Together with CustomSource, it
                // decides whether SelectItems feeds the completion list.
                m_AutoCompleteMode = value;
            }
        }

        [Category("PCAデータ")]
        [Description("オート コンプリートに使用する補完文字列の参照先を指定する値")]
        [DefaultValue(AutoCompleteSource.None)]
        public AutoCompleteSource AutoCompleteSource
        {
            get { return m_AutoCompleteSource; }
            set
            {
                m_AutoCompleteSource = value;
            }
        }

        [Category("PCA動作")]
        [Description("電卓機能を有効にするかどうか")]
        public bool CalculatorEnabled
        {
            // Has no DefaultValue attribute because the default depends on type: true for Money,
            // false for Number, and the field's true for other types.
            get { return m_CalculatorEnabled; }
            set { m_CalculatorEnabled = value; }
        }

        [Category("PCA動作")]
        [Description("F8キー押下による電卓機能を抑制するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool SuppressF8Key
        {
            get { return m_SuppressF8Key; }
            set { m_SuppressF8Key = value; }
        }

        [Category("PCA動作")]
        [Description("ユーザーID入力時の特殊入力制限を設定します。")]
        [DefaultValue(typeof(ApplicationCertifyType?), "null")]
        public ApplicationCertifyType? UserIdLimited
        {
            get { return m_UserIdLimited; }
            set { m_UserIdLimited = value; }
        }

        [Category("PCA動作")]
        [Description("複数行のテキスト入力を許可するかどうか")]
        [DefaultValue(false)]
        public bool MultilineText
        {
            get { return m_MultilineText; }
            set { m_MultilineText = value; }
        }

        [Category("PCA動作")]
        [Description("フォーカス時に末尾にキャレットを移動するかどうか")]
        [DefaultValue(false)]
        public bool CaretToEnd
        {
            // In text boxes, true also turns off select-all on click, because SetTextBoxProperty
            // sets ClickSelectAll to the opposite value. ResetProperty does not clear it.
            get
            {
                return m_CaretToEnd;
            }
            set
            {
                if (m_CaretToEnd != value)
                {
                    m_CaretToEnd = value;
                }
            }
        }

        public bool HideSelection
        {
            get
            {
                return this.m_HideSelection;
            }
            set
            {
                if (m_HideSelection != value)
                {
                    m_HideSelection = value;
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                return this.m_ReadOnly;
            }
            set
            {
                // Read when the control is set up. A later change reaches an existing control only
                // through SetCustomProperty("ReadOnly", ...), which this setter does not call.
                if (m_ReadOnly != value)
                {
                    m_ReadOnly = value;
                }
            }
        }

        public char PasswordChar
        {
            get
            {
                return m_PasswordChar;
            }
            set
            {
                // Unlike the other text settings, it raises CellStateChanged on a change.
                // ResetProperty clears it to '\0'.
                if (m_PasswordChar != value)
                {
                    m_PasswordChar = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        public bool UseUnicodeLength
        {
            get
            {
                return m_UseUnicodeLength;
            }
            set
            {
                // Decides which of the two text box length limits receives LimitLength in
                // SetTextBoxProperty.
                m_UseUnicodeLength = value;
            }
        }

        public bool AllowUserResize
        {
            get
            {
                return m_AllowUserResize;
            }
            set
            {
                m_AllowUserResize = value;
            }
        }


        /// <summary>
        /// ツールチップ表示
        /// </summary>
        public ToolTipBehaviour ToolTipBehaviour
        {
            get
            {
                return this.m_ToolTipBehaviour;
            }
            set
            {
                this.m_ToolTipBehaviour = value;
            }
        }

        public float FontRate
        {
            get { return m_FontRate; }
            set
            {
                // Allowed only for cells outside edit mode. The accepted range is 0 to 1
                // inclusive, values outside it throw, and only a real change raises
                // CellStateChanged.
                if (EditMode)
                {
                    throw new TormetoArgumentException("FontRateは入力可能なセルに設定できません。");
                }
                if (value < 0 || 1 < value)
                {
                    throw new TormetoArgumentException("0より大きく1より小さい値を入力してください。");
                }
                if (m_FontRate != value)
                {
                    m_FontRate = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        public bool Locked
        {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        public override string ToString()
        {
            // Produces text such as "Name=code Type=Text".
            return String.Format("Name={0} Type={1}", Name, Type);
        }
        #endregion

        internal bool IsFitColumn
        {
            // True only for a cell with no position, height or width of its own, that is, all of
            // them at zero.
            get
            {
                if (TextLocation != PointF.Empty)
                {
                    return false;
                }
                if (TextHeight != 0)
                {
                    return false;
                }
                if (TextWidth != 0)
                {
                    return false;
                }
                return true;
            }
        }

        internal bool HasDropDownButton
        {
            // Outside edit mode no cell has a drop-down button. In edit mode these do: an
            // ItemSelect cell in ComboBox mode, every ItemSelectOrInput cell, and a Date cell with
            // the calendar on whose display style includes the day (YearMonthDay or MonthDay).
            get
            {
                if (EditMode == false)
                {
                    return false;
                }
                if (Type == CellType.ItemSelect && ItemSelectMode == ItemSelectMode.ComboBox)
                {
                    return true;
                }
                else if (Type == CellType.ItemSelectOrInput)
                {
                    return true;
                }
                else if (Type == CellType.Date && DateCalendarEnabled == true)
                {
                    switch (DateDisplayStyle)
                    {
                        case DateDisplayStyle.YearMonthDay:
                        case DateDisplayStyle.MonthDay:
                            return true;
                    }

                }
                return false;
            }
        }

        internal void ResizeWidth(TormetoColumn parentColumn, float resizeRate)
        {
            // Computes ResizingLocation and ResizingWidth while the column widens, starting from
            // the current location and width. Nothing is adjusted unless the column's
            // ResizingWidth exceeds its Width. With both Left and Right anchors the cell stretches
            // by the column's growth, and with Right alone it shifts by that growth. With no
            // horizontal anchor, position and width scale by resizeRate. With Left alone, both
            // stay as they are.
            if (CanResize == false)
            {
                return;
            }
            ResizingLocation = Location;
            ResizingWidth = Width;
            if (parentColumn.Width < parentColumn.ResizingWidth)
            {
                if ((CellStyle.Anchor & CellAnchorStyles.Left) != 0 && (CellStyle.Anchor & CellAnchorStyles.Right) != 0)
                {
                    // Example: a column growing from 300 to 400 with a cell width of 100 gives 400
                    // - (300 - 100) = 200. A cell with zero width stays at zero.
                    ResizingWidth = (0 < Width) ? parentColumn.ResizingWidth - (parentColumn.Width - Width) : 0;
                }
                else if ((CellStyle.Anchor & CellAnchorStyles.Left) == 0)
                {
                    if ((CellStyle.Anchor & CellAnchorStyles.Right) != 0)
                    {
                        // Right anchor only: x 50 in a column growing from 300 to 400 moves to
                        // 150, and the width is unchanged.
                        ResizingLocation = new Point(Location.X + parentColumn.ResizingWidth - parentColumn.Width, Location.Y);
                    }
                    else
                    {
                        // No horizontal anchor: with resizeRate 1.5, x 40 becomes 60 and width 100
                        // becomes 150. The new x still goes through the ResizingLocation setter,
                        // which keeps Location if x would move left.
                        ResizingLocation = new Point((int)TableTool.RoundOff(Location.X * resizeRate), Location.Y);
                        ResizingWidth = (int)TableTool.RoundOff(Width * resizeRate);
                    }
                }
            }
        }

        internal override void UpdateSizeUnit()
        {
            // After the base refresh, the resize point is reset to the recomputed Location so that
            // no old pixel position remains.
            base.UpdateSizeUnit();
            ResizingLocation = Location;
        }

        private void RaiseStateChangedEvent()
        {
            if (CellStateChanged != null)
            {
                CellStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Changes reported by the base unit are passed on as CellStateChanged.
        /// </summary>
        protected override void OnUnitChanged()
        {
            RaiseStateChangedEvent();
        }

        /// <summary>
        /// Shared handler for the StyleChanged subscriptions on CellStyle, Style and AltStyle.
        /// </summary>
        private void OnStyleChanged(object sender, EventArgs e)
        {
            RaiseStateChangedEvent();
        }

        internal void RefreshSelectItems()
        {
            // Reloads the current SelectItems into an existing combo box or radio group without
            // redoing the rest of the property copying. It does nothing for other controls or when
            // there is none. The completion list built by SetDropDownOnlyProperty is not touched.
            TormetoComboBox comboBox = m_Control as TormetoComboBox;
            TormetoMultiRadioButton radioButton = m_Control as TormetoMultiRadioButton;
            if (comboBox != null)
            {
                UpdateComboBoxItems(comboBox);
            }
            else if (radioButton != null)
            {
                UpdateMaltiRadioButtonItemList(radioButton);
            }
        }

        public Boolean ButtonColorEnabled
        {
            get { return m_ButtonColorEnabled; }
            // When false, a Button cell's control gets no selection colors in a full SetProperty.
            // A change raises CellStateChanged so that views can redraw.
            set
            {
                if (m_ButtonColorEnabled != value)
                {
                    m_ButtonColorEnabled = value;
                    RaiseStateChangedEvent();
                }
            }
        }

        /// <summary>
        /// Input control from the last CreateControl call; null outside edit mode or for types
        /// without a control.
        /// </summary>
        private Control m_Control;
        private CellType m_Type;
        /// <summary>
        /// Pixel position during resizing. The TextLocation and ResizingLocation setters and
        /// UpdateSizeUnit keep it current.
        /// </summary>
        private Point m_ResizingPoint = new Point(0, 0);
        private PointF m_TextPoint = new PointF(0f, 0f);
        private bool m_EditMode;
        private float m_TextHeight;
        private RectangleF m_InputTextBounds;
        private TormetoColumnStyle m_Style;
        private TormetoColumnStyle m_AltStyle;
        /// <summary>
        /// The constructor's InitializeProperty subscribes to this instance; ResetProperty replaces
        /// it with a new one.
        /// </summary>
        private TormetoCellStyle m_CellStyle = new TormetoCellStyle();
        private LabelGradientMode m_GradientMode;
        private GradientEnabled m_GradientEnabled = GradientEnabled.Off;
        private string m_Partner;
        private string m_KanaPartner;
        private object m_DefaultValue;
        private bool m_Enabled = true;
        private TormetoCellCollection m_Parent;
        private bool m_HasRefButton;
        private bool m_InsideRefButton;
        private bool m_TabStop = true;
        private int m_TabIndex;
        private float m_FontRate;
        private short m_LimitLength;
        private short m_MinusLimitLength;
        private short m_DecimalDigit;
        private AllowTextFlags m_AllowTextFlags = AllowTextFlags.All;
        private AllowTextFlags m_FilterTextFlags;
        private char[] m_AllowChars;
        private char[] m_DenyChars;
        private bool m_FillZeroFlag;
        private int m_FillZeroLength;
        private bool m_TrimEndMode;
        private bool m_TrimStartMode;
        private bool m_AllowMinus;
        private bool m_FormatComma;
        private bool m_FormatDecimal = true;
        private decimal m_MaxLimit;
        private decimal m_MinLimit;
        /// <summary>
        /// Defaults to string, which makes Number cells draw raw values until another type is set;
        /// ItemSelect cells switch it to int.
        /// </summary>
        private Type m_TableType = typeof(string);
        private ImeMode m_ImeMode;
        private object[] m_SelectItems;
        private int m_DefaultItemIndex;
        private ItemSelectMode m_ItemSelectMode;
        private int m_DropDownWidth;
        private DateDisplayStyle m_DateDisplayStyle;
        private CalendarStyle m_DateCalendarStyle;
        private bool m_DateGengoVisible = true;
        private bool m_DateGengoEnabled = true;
        private bool m_DateYearEnabled = true;
        private bool m_DateMonthEnabled = true;
        private bool m_DateDayEnabled = true;
        private DateItemType m_DateFirstFocus = DateItemType.None;
        private bool m_DateAllowEmpty;
        private bool m_DateDisplaySlash;
        private bool m_DateAllowCentury;
        private bool m_DateCalendarEnabled = true;
        private string[] m_DateLabels;
        private TermDisplayStyle m_TermDisplayStyle;
        private string[] m_TermLabels;
        private bool m_TimeHourEnabled = true;
        private bool m_TimeMinuteEnabled = true;
        private bool m_ToolTipVisible;
        private bool m_TextWrap;
        private int m_TextWrapLength;
        private AutoCompleteMode m_AutoCompleteMode = AutoCompleteMode.None;
        private AutoCompleteSource m_AutoCompleteSource = AutoCompleteSource.None;
        /// <summary>
        /// Starts true; the constructor and ResetProperty override it only for Money and Number
        /// cells.
        /// </summary>
        private bool m_CalculatorEnabled = true;
        private bool m_MultilineText;
        private bool m_CaretToEnd;
        private bool m_SuppressF8Key;
        private ApplicationCertifyType? m_UserIdLimited;
        private bool m_HideSelection = true;
        private bool m_ReadOnly;
        private char m_PasswordChar;
        private bool m_UseUnicodeLength;
        private bool m_Locked;
        private bool m_AllowUserResize;
        private ToolTipBehaviour m_ToolTipBehaviour;
        private bool m_ButtonColorEnabled;
    }
    #endregion
}
