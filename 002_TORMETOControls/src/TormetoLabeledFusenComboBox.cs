/*
 * Combines a label, a fusen combo box and an optional check box into one control, with most
 * properties and methods reading or writing the inner label or combo box directly. Properties that
 * affect size or placement (AutoTextSize, MaxTextLength, MaxLabelLength, LabelTopAlign,
 * CheckVisible) end by calling UpdateLayout, which places the children side by side or with the
 * label above. In auto-size mode the children keep their own sizes and the control is resized to
 * fit them; otherwise the control keeps its size and the children are stretched to fill it. Layout
 * is also rerun when the handle is created, when the font changes, and on resizes once a handle
 * exists. The check box is created only while CheckVisible is true, and m_Checked holds a
 * requested Checked value until it can be applied. Events from the inner controls are raised again
 * with this control as the sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// フセン付きコンボボックスコントロール（ラベル付き）
    /// </summary>
    [ToolboxBitmap(typeof(ComboBox))]
    public partial class TormetoLabeledFusenComboBox : UserControlBase
    {
        #region フィールド
        /// <summary>
        /// 項目の座標およびサイズを決定するための使用単位
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// ラベルをコンボボックスの上部に配置するかどうか
        /// </summary>
        private bool m_LabelTopAlign;
        #endregion

        #region ユーザコントロール定義
        /// <summary>
        /// チェックボックス
        /// </summary>
        private TormetoCheckBox m_CheckBox;
        /// <summary>
        /// チェックボックスの表示有無
        /// </summary>
        private bool m_CheckVisible;
        /// <summary>
        /// チェックボックスのチェック状態（ハンドル作成前設定用）
        /// </summary>
        private bool m_Checked;
        #endregion

        #region イベント
        /// <summary>
        /// Checkedプロパティが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Checkedプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler<EventArgs> CheckedChanged;

        /// <summary>
        /// 選択した項目が確定したときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("選択した項目が確定したときに発生します。")]
        [Browsable(true)]
        public event EventHandler<EventArgs> SelectionChangeCommited;

        /// <summary>
        /// ドロップダウンが閉じたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("ドロップダウンが閉じたときに発生します。")]
        [Browsable(true)]
        public event EventHandler<EventArgs> DropDownClosed;


        #endregion

        #region コンストラクタ
        /// <summary>
        /// フセン付きコンボボックスコントロールを生成します。
        /// </summary>
        public TormetoLabeledFusenComboBox()
        {
            // InitializeComponent creates FusenComboBox and TormetoLabel and wires Label_Click, so
            // it must run before the lines below use either control.
            InitializeComponent();

            // Applies the DefaultLabelStyle colours, border and gradient to the inner label,
            // replacing whatever the designer left on it.
            TormetoLabel.BackColor = DefaultLabelStyle.BackColor;
            TormetoLabel.ForeColor = DefaultLabelStyle.ForeColor;
            TormetoLabel.BorderStyle = DefaultLabelStyle.BorderStyle;
            TormetoLabel.GradientMode = DefaultLabelStyle.GradientMode;
            // This reads m_LabelTopAlign before the assignment further down, so it gets the
            // field's default of false and the label starts beside the combo box.
            TormetoLabel.TopAlign = this.LabelTopAlign;
            // These subscriptions route the combo's commit and close events through the handlers
            // at the end of the class, which raise this control's own events.
            this.FusenComboBox.SelectionChangeCommitted += this.FusenComboBox_SelectionChangeCommitted;
            this.FusenComboBox.DropDownClosed += this.FusenComboBox_DropDownClosed;
            // UpdateLayout does nothing until m_SizeUnit is set, so layout calls made before this
            // line leave the children where the designer put them.
            m_SizeUnit = new ControlSizeUnit(this);

            m_Checked = false;
            m_LabelTopAlign = false;
            m_CheckVisible = false;

            // Only takes effect if m_SizeUnit already reports a non-zero base width or height;
            // otherwise the call in OnHandleCreated performs the first real layout.
            UpdateLayout();
        }
        #endregion


        #region ユーザープロパティ
        #region PCA動作カテゴリ
        /// <summary>
        /// 上下左右のキーが押された場合や上下のキー同時押しをした場合にフォーカスを移動するかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうかを指定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocus
        {
            get { return FusenComboBox.AutoMoveFocus; }
            set
            {
                // An unchanged value returns early, so the inner combo is not assigned again.
                if (this.FusenComboBox.AutoMoveFocus == value)
                {
                    return;
                }

                this.FusenComboBox.AutoMoveFocus = value;
            }
        }

        /// <summary>
        /// ピクセルの数で表す、コンボボックスのドロップダウンの幅を設定します。。
        /// </summary>
        [Category("PCA動作")]
        [Description("ピクセルの数で表す、コンボボックスのドロップダウンの幅を設定します。。")]
        [DefaultValue(typeof(int), "132")]
        public int DropDownWidth
        {
            get { return FusenComboBox.DropDownWidth; }
            set
            {
                // In auto-size mode the assignment is dropped, because UpdateLayout sets the
                // drop-down width to the combo's width; with a 120-pixel combo the width stays 120
                // even if 200 is requested.
                if (this.AutoTextSize == true) { return; }
                FusenComboBox.DropDownWidth = value;
            }
        }

        ///<summary>
        /// ドロップダウンリストに表示する項目の最大数を設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ドロップダウンリストに表示する項目の最大数を設定します。")]
        [DefaultValue(typeof(int), "8")]
        public int MaxDropDownItems
        {
            get { return FusenComboBox.MaxDropDownItems; }
            set
            {
                FusenComboBox.MaxDropDownItems = value;
            }
        }

        ///<summary>
        /// ラベルに表示可能なテキスト文字数（半角ベース）を設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ラベルに表示可能なテキスト文字数（半角ベース）を設定します。")]
        [DefaultValue(typeof(int), "20")]
        public int MaxLabelLength
        {
            get { return TormetoLabel.MaxTextLength; }
            set
            {
                // The early return applies only in top-aligned layout; in side layout an unchanged
                // value is still assigned and may still trigger a relayout.
                if (m_LabelTopAlign == true && this.TormetoLabel.MaxTextLength == value)
                {
                    return;
                }

                TormetoLabel.MaxTextLength = value;
                // Layout reruns only in auto-size mode; in manual side layout the label width from
                // GetControlWidth(MaxLabelLength) is recomputed only on the next UpdateLayout
                // call, such as after a resize.
                if (this.TormetoLabel.AutoTextSize == false) { return; }

                UpdateLayout();
            }
        }

        ///<summary>
        /// フセン付きコンボボックスに 「※指定なし」を有効にするかどうかを指定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("「※指定なし」を有効にするかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoSpecifiedEnabled
        {
            // This property and the three after it hold no state here; they pass straight through
            // to the inner combo's flags.
            get { return FusenComboBox.NoSpecifiedEnabled; }
            set { FusenComboBox.NoSpecifiedEnabled = value; }
        }

        ///<summary>
        /// フセン付きコンボボックスに 「※フセンなし」を有効にするかどうかを指定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("「※フセンなし」を有効にするかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoFusenEnabled
        {
            get { return FusenComboBox.NoFusenEnabled; }
            set { FusenComboBox.NoFusenEnabled = value; }
        }

        ///<summary>
        /// 「※指定なし」がチェックされているかどうかを指定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("[※指定なし]がチェックされているかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoSpecifiedItemChecked
        {
            get { return FusenComboBox.NoSpecifiedItemChecked; }
            set { FusenComboBox.NoSpecifiedItemChecked = value; }
        }

        ///<summary>
        /// 「※フセンなし」がチェックされているかどうかを指定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("[※フセンなし]がチェックされているかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoFusenItemChecked
        {
            get { return FusenComboBox.NoFusenItemChecked; }
            set { FusenComboBox.NoFusenItemChecked = value; }
        }
        #endregion

        #region PCA配置カテゴリ
        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうか
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            // The label's flag is the one that is reported, and the setter keeps the label and the
            // combo box flags in step.
            get { return this.TormetoLabel.AutoTextSize; }
            set
            {
                if (this.TormetoLabel.AutoTextSize == value)
                {
                    return;
                }

                this.TormetoLabel.AutoTextSize = value;
                this.FusenComboBox.AutoTextSize = value;

                // Switching auto-size off leaves every child where it is; manual layout takes
                // effect on the next resize, font change or other property that calls
                // UpdateLayout.
                if (value == false) { return; }

                UpdateLayout();
            }
        }
        #endregion

        #region PCA表示カテゴリ
        /// <summary>
        /// コンポーネントがチェックされた状態かどうかを示します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // With no check box present this returns false, even if true was stored in
                // m_Checked.
                if (m_CheckBox == null) { return false; }
                return m_CheckBox.Checked;
            }
            set
            {
                // The value is always kept in m_Checked so that a check box created later, before
                // the handle exists, can start in this state.
                m_Checked = value;
                if (m_CheckBox != null)
                {
                    m_CheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// このコントロールにチェックボックスを表示するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("このコントロールにチェックボックスを表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool CheckVisible
        {
            get { return m_CheckVisible; }
            set
            {
                if (m_CheckVisible == value)
                {
                    return;
                }

                m_CheckVisible = value;
                if (m_CheckVisible == true)
                {
                    //チェックボックスを作成
                    SuspendLayout();
                    // The check box is placed at the origin at 21 by 20; UpdateLayout then moves
                    // the label right by this width.
                    m_CheckBox = new TormetoCheckBox();
                    m_CheckBox.Location = new System.Drawing.Point(0, 0);
                    m_CheckBox.MaxTextLength = 3;
                    m_CheckBox.Name = "m_CheckBox";
                    m_CheckBox.Size = new System.Drawing.Size(21, 20);
                    m_CheckBox.TabIndex = 0;
                    // The check box is kept out of the tab order; it can still be toggled by
                    // clicking it or the label.
                    m_CheckBox.TabStop = false;
                    m_CheckBox.Text = "";
                    m_CheckBox.UseVisualStyleBackColor = true;
                    // Connects the box to CheckBox_CheckedChanged, which raises this control's
                    // CheckedChanged.
                    m_CheckBox.CheckedChanged += this.CheckBox_CheckedChanged;
                    // The stored m_Checked value is applied only while no handle exists; a box
                    // created after that does not receive it here.
                    if (IsHandleCreated == false)
                    {
                        m_CheckBox.Checked = m_Checked;
                    }

                    Controls.Add(m_CheckBox);
                    // ResumeLayout(false) skips an immediate layout pass; the call to UpdateLayout
                    // at the end positions all children.
                    ResumeLayout(false);
                }
                else
                {
                    //チェックボックスを破棄
                    if (m_CheckBox != null)
                    {
                        SuspendLayout();
                        // The box is removed, disposed and set to null, so Checked then returns
                        // false and UpdateLayout no longer reserves space for it; m_Checked keeps
                        // its last value.
                        Controls.Remove(m_CheckBox);
                        m_CheckBox.Dispose();
                        m_CheckBox = null;
                        ResumeLayout(false);
                    }
                }
                UpdateLayout();
            }
        }

        /// <summary>
        /// ラベルに関連付けられたテキストを設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルに関連付けられたテキストを設定します。")]
        [DefaultValue(typeof(string), "")]
        public string LabelText
        {
            get { return TormetoLabel.Text; }
            set
            {
                // null is rejected with a TormetoArgumentException, while an empty string is
                // accepted.
                if (value == null)
                {
                    throw new TormetoArgumentException("LabelText に null は指定できません。");
                }

                // Assigns only when the text actually differs.
                if (TormetoLabel.Text != value)
                {
                    TormetoLabel.Text = value;
                }
            }
        }
        /// <summary>
        /// ラベルをコントロール上部に配置するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルをコントロール上部に配置するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabelTopAlign
        {
            get { return m_LabelTopAlign; }
            set
            {
                if (m_LabelTopAlign == value)
                {
                    return;
                }

                // Switching to top alignment gives the label the combo's MaxTextLength so both
                // have the same text capacity; switching back does not restore the label's
                // previous length.
                if (value == true)
                    TormetoLabel.MaxTextLength = FusenComboBox.MaxTextLength;

                m_LabelTopAlign = value;
                // The label is told its placement before UpdateLayout measures it.
                TormetoLabel.TopAlign = m_LabelTopAlign;
                UpdateLayout();
            }
        }

        /// <summary>
        /// ラベルのテキストの配置を設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置を設定します。")]
        [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
        public ContentAlignment TextAlign
        {
            // Changes only how text sits inside the label, not where the label is placed.
            get { return this.TormetoLabel.TextAlign; }
            set { this.TormetoLabel.TextAlign = value; }
        }

        ///<summary>
        /// フセン付きコンボボックスに表示するテキスト文字数（半角ベース）を指定します。
        /// フセンがコンボボックスからはみ出て表示されてしまうため
        /// 表示するテキスト数を制限する必要がないときは、AutoTextSizeの値にfalseを設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ComboBoxに表示可能なテキスト文字数（半角ベース）を設定します。")]
        [DefaultValue(typeof(int), "20")]
        public int MaxTextLength
        {
            get { return FusenComboBox.MaxTextLength; }
            set
            {
                if (FusenComboBox.MaxTextLength == value)
                {
                    return;
                }

                FusenComboBox.MaxTextLength = value;
                // While top-aligned, the label's length tracks the combo's, keeping the rule set
                // up by LabelTopAlign.
                if (m_LabelTopAlign == true)
                    TormetoLabel.MaxTextLength = value;

                // Layout reruns only when the combo's own AutoTextSize flag is true.
                if (FusenComboBox.AutoTextSize == false) { return; }

                UpdateLayout();
            }
        }
        #endregion
        #endregion

        #region サイズ変更
        /// <summary>
        /// コントロールのサイズです。
        /// AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。
        /// </summary>
        [Category("PCA配置")]
        [Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        [DefaultValue(typeof(Size), "120,20")]
        [Browsable(true)]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                //AutoTextSizeがtrueの場合、Height変更を無視する。
                if (AutoTextSize == true)
                {
                    this.Width = value.Width;
                    return;
                }
                // In manual mode the full size is applied, and the resulting OnSizeChanged
                // stretches the children to fit.
                base.Size = value;
            }
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// フセンコンボボックス項目の一覧が格納されているリストを取得します。
        /// </summary>
        /// <returns>各項目が格納されているリスト</returns>
        [Browsable(false)]
        public List<FusenComboBoxItem> Items
        {
            get
            {
                // Exposes whatever list the inner combo returns; this control keeps no item list
                // of its own.
                return FusenComboBox.Items;
            }
        }

        /// <summary>
        /// チェックされているアイテムのリストを取得する
        /// </summary>
        [Browsable(false)]
        public List<FusenComboBoxItem> CheckedItems
        {
            get
            {
                // Maps to the combo's CheckedFusenItems, so the property name here differs from
                // the inner one.
                return FusenComboBox.CheckedFusenItems;
            }
        }

        /// <summary>
        /// [※指定なし]が選択されているかどうか取得する
        /// </summary>
        [Browsable(false)]
        public bool IsSelectedNoSpecified
        {
            // Returns the same value as the NoSpecifiedItemChecked getter, but cannot be set.
            get { return FusenComboBox.NoSpecifiedItemChecked; }
        }

        /// <summary>
        /// [※フセンなし]が選択されているかどうかを取得する
        /// </summary>
        [Browsable(false)]
        public bool IsSelectedNoFusen
        {
            get { return FusenComboBox.NoFusenItemChecked; }
        }

        /// <summary>
        /// フセン付きコンボボックスから項目のインデックスを取得または設定します。
        /// </summary>
        [Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                return FusenComboBox.SelectedIndex;
            }
            set
            {
                FusenComboBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// フセンコンボボックス項目のチェック状態を取得します。
        /// </summary>
        /// <param name="index">チェック状態を取得する項目のインデックス値</param>
        /// <returns>Checked状態:true、Checked状態ではない:false</returns>
        public bool GetItemChecked(int index)
        {
            // Forwards to GetFusenItemChecked, so index handling follows the inner combo.
            return FusenComboBox.GetFusenItemChecked(index);
        }

        /// <summary>
        /// フセンコンボボックス項目のItem Text列のチェック状態を設定します。
        /// </summary>
        /// <param name="fusenItemIndex">チェックを設定するフセン項目のインデックス値</param>
        /// <param name="isChecked">true：チェックを付ける false：チェックを外す</param>
        public void SetFusenItemChecked(int fusenItemIndex, bool isChecked)
        {
            FusenComboBox.SetFusenItemChecked(fusenItemIndex, isChecked);
        }

        /// <summary>
        /// フセンコンボボックスアイテムの配置を更新する
        /// </summary>
        public void UpdateItemsLayout()
        {
            // Forwards to the combo box only; the label and check box positions are left
            // unchanged.
            FusenComboBox.UpdateItemsLayout();
        }
        #endregion

        #region 内部メソッド
        /// <summary>
        /// 配置を更新
        /// </summary>
        private void UpdateLayout()
        {
            // Layout is skipped until m_SizeUnit has been assigned.
            if (m_SizeUnit == null)
            {
                return;
            }

            // Layout is also skipped while both base dimensions are zero; later calls from
            // OnHandleCreated, OnFontChanged and OnSizeChanged check again.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // Auto-size mode sizes the control to fit its children; manual mode keeps the
            // control's size and fits the children to it.
            if (AutoTextSize == true)
            {
                int nLabelMargin = 0; //ラベル間隔

                //チェックボックスの幅 
                if (CheckVisible == true && m_CheckBox != null)
                {
                    m_CheckBox.Top = 0;
                    m_CheckBox.Left = 0;
                    nLabelMargin = m_CheckBox.Width;
                }

                if (m_LabelTopAlign)
                {
                    this.TormetoLabel.Left = nLabelMargin;
                    this.TormetoLabel.Top = 0;

                    // The combo box sits directly below the label and shares its left edge.
                    FusenComboBox.Top = this.TormetoLabel.Top + this.TormetoLabel.Height;
                    FusenComboBox.Left = this.TormetoLabel.Left;
                    // This makes the height the combo top plus the combo height, so a 20-pixel
                    // label and a 20-pixel combo give a combo at Top 20 and a control 40 high.
                    Height = FusenComboBox.Top + FusenComboBox.Height;
                    Width = FusenComboBox.Left + FusenComboBox.Width;

                    // In both auto-size branches the drop-down is as wide as the combo box, which
                    // is why the DropDownWidth setter ignores values in this mode.
                    FusenComboBox.DropDownWidth = FusenComboBox.Width;
                }
                else
                {
                    // In side layout the control is exactly as tall as the combo box, and the
                    // label's height is not taken into account.
                    int comboBoxHeight = FusenComboBox.Height;

                    this.TormetoLabel.Left = nLabelMargin;
                    this.TormetoLabel.Top = 0;

                    FusenComboBox.Top = 0;
                    // The combo starts at the label's right edge; with no check box, a 120-pixel
                    // label and a 120-pixel combo give combo Left 120 and control Width 240.
                    FusenComboBox.Left = this.TormetoLabel.Left + this.TormetoLabel.Width;
                    Height = comboBoxHeight;
                    Width = FusenComboBox.Left + FusenComboBox.Width;

                    FusenComboBox.DropDownWidth = FusenComboBox.Width;
                }
            }
            else
            {
                // Manual mode never changes the control's own size; it only moves and stretches
                // the children inside it.
                if (LabelTopAlign)
                {
                    int margin = 0;

                    //チェックボックスの左マージンと幅 
                    if (CheckVisible == true && m_CheckBox != null)
                    {
                        m_CheckBox.Left = 0;
                        margin = m_CheckBox.Width;
                    }
                    TormetoLabel.Top = 0;
                    TormetoLabel.Left = margin;
                    // The label takes the full width minus the check box margin, and its height
                    // comes from m_SizeUnit.ControlHeight.
                    TormetoLabel.Width = Width - margin;
                    TormetoLabel.Height = m_SizeUnit.ControlHeight;

                    // The combo goes under the label and fills the same width; the control's
                    // Height is left as the caller set it.
                    FusenComboBox.Top = TormetoLabel.Height;
                    FusenComboBox.Left = margin;
                    FusenComboBox.Width = Width - margin;
                }
                else
                {
                    int controlHeight = FusenComboBox.Height;

                    int leftMargin = 0;
                    //チェックボックスの左マージンと高さ、幅 
                    if (CheckVisible == true && m_CheckBox != null)
                    {
                        m_CheckBox.Left = 0;
                        // In side layout the check box is stretched to the full height of the
                        // control.
                        m_CheckBox.Height = Height;
                        leftMargin = m_CheckBox.Width;
                    }

                    TormetoLabel.Top = 0;
                    TormetoLabel.Left = leftMargin;
                    // The label width comes from m_SizeUnit for the MaxLabelLength character
                    // count, not from the label's current text.
                    TormetoLabel.Width = m_SizeUnit.GetControlWidth(MaxLabelLength);
                    TormetoLabel.Height = m_SizeUnit.ControlHeight;

                    FusenComboBox.Top = 0;
                    FusenComboBox.Left = TormetoLabel.Right;
                    // The combo fills whatever width remains; with Width 300 and a label ending at
                    // 141, the combo is 159 pixels wide.
                    FusenComboBox.Width = Width - TormetoLabel.Right;
                }
            }
        }
        #endregion

        #region オーバーライド
        /// <summary>
        /// ハンドル生成中
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // A fresh ControlSizeUnit is created only if the constructor left none.
            if (m_SizeUnit == null)
            {
                m_SizeUnit = new ControlSizeUnit(this);
            }

            // Runs layout again now that the handle exists, since constructor-time layout may have
            // been skipped.
            UpdateLayout();
        }

        /// <summary>
        /// フォント変更後
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Any font change reruns layout, so label and combo sizes taken from m_SizeUnit are
            // applied again.
            UpdateLayout();
        }

        /// <summary>
        /// サイズ変更中
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Resizes before the handle exists, such as the Size set in InitializeComponent, and
            // resizes after disposal do not run layout.
            if ((IsHandleCreated == true) && (IsDisposed == false))
            {
                UpdateLayout();
            }
        }
        #endregion

        #region イベント処理
        /// <summary>
        /// ラベルクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_Click(object sender, EventArgs e)
        {
            // Focus moves only to an enabled combo; clicking the label of a disabled control
            // leaves focus where it is.
            if (FusenComboBox.Enabled == true)
            {
                FusenComboBox.Focus();
            }
            // A visible check box is toggled on every label click; CheckVisible creates the box
            // whenever it sets m_CheckVisible to true.
            if (m_CheckVisible == true)
            {
                m_CheckBox.Checked = !m_CheckBox.Checked;
            }
        }

        /// <summary>
        /// ラベルマウスボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, MouseEventArgs e)
        {
            // Gives focus to the combo on mouse down, if it is enabled.
            if (FusenComboBox.Enabled == true)
            {
                FusenComboBox.Focus();
            }
        }

        /// <summary>
        /// チェックボックスのCheckedが変更されたとき発生するイベント
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">EventArgsイベントデータ</param>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The check box's event is raised again with this control as the sender and the
            // original arguments.
            if (CheckedChanged != null)
                CheckedChanged(this, e);

        }
        /// <summary>
        /// コンボボックスアイテムクリックイベント(同じ項目の押下でもイベントが発生する)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FusenComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Committing a selection ticks a visible, unticked check box before
            // SelectionChangeCommited is raised, so handlers see Checked as true; a box that is
            // already ticked is left as it is.
            if (this.m_CheckVisible == true && this.m_CheckBox != null && this.m_CheckBox.Checked == false)
                this.m_CheckBox.Checked = true;

            if (SelectionChangeCommited != null)
                SelectionChangeCommited(this, e);
        }

        /// <summary>
        /// ドロップダウンが閉じたイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FusenComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // The combo's close event is passed on with this control as the sender.
            if (DropDownClosed != null)
                DropDownClosed(this, e);

        }


        #endregion

    }
}
