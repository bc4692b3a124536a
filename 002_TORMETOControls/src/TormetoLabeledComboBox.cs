/*
 * Combines a label and a combo box into one control, and can add a checkbox before the label and a
 * help button inside the label. Most public properties and methods pass straight through to the
 * inner combo box or label, so the control behaves like a combo box that has a caption.
 * UpdateLayout positions every child control. It runs whenever a property that affects geometry
 * changes, and from handle creation, load, font change and size change. It does nothing until
 * OnHandleCreated has created m_SizeUnit. The combo box's events are raised again from this
 * control, mostly with this control as sender, and the edit and commit events first tick the
 * checkbox when one is shown. The checked value is kept in m_Checked, so it can be set before the
 * checkbox exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using System.Drawing.Design;

namespace TORMETO.Controls
{
    /// <summary>
    /// ラベル付きコンボボックス
    /// </summary>
    [ToolboxBitmap(typeof(ComboBox))]
    [DefaultEvent("SelectedIndexChanged")]
    public partial class TormetoLabeledComboBox : System.Windows.Forms.UserControl, ITormetoListControl
    {
        #region #メンバ変数
        /// <summary>サイズ調整クラス</summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// ラベル上寄せ設定値
        /// </summary>
        private bool m_LabelTopAlign;
        /// <summary>
        /// チェックボックスの表示有無
        /// </summary>
        private bool m_CheckVisible;
        /// <summary>
        /// チェックボックス
        /// </summary>
        private TormetoCheckBox m_CheckBox;
        /// <summary>
        /// BindingSource分離前のチェックボックス値
        /// </summary>
        private bool m_Checked;
        /// <summary>
        /// ヘルプボタンの表示有無
        /// </summary>
        private bool m_HelpEnabled;
        /// <summary>
        /// ヘルプボタン
        /// </summary>
        private TormetoHelpButton m_HelpButton = null;

        /// <summary>
        /// クライアントプロセス
        /// </summary>
        private IClientProcess m_ClientProcess;

        /// <summary>
        /// エラープロバイダ
        /// </summary>
        ErrorProvider m_ErrorProvider = new ErrorProvider();

        /// <summary>
        /// ヘルプコンテンツID
        /// </summary>
        private string m_HelpContentsId = string.Empty;

        /// <summary>
        /// エラー有効フラグ
        /// </summary>
        private bool m_ErrorEnabled;

        /// <summary>
        /// エラーテキスト
        /// </summary>
        private string m_ErrorText = string.Empty;

        #endregion

        #region #Constructors
        /// <summary>
        /// 既定の値を使用し、新規インスタンスを初期化します。
        /// </summary>
        public TormetoLabeledComboBox()
        {
            // InitializeComponent creates m_TormetoComboBox and m_TormetoLabel and hooks their
            // events to the handlers below. It has to run first, because every following statement
            // dereferences m_TormetoLabel.
            InitializeComponent();

            this.m_LabelTopAlign = false;

            // The label's colours, border and gradient come from DefaultLabelStyle, so every
            // instance starts with the same look and only LabelForeColor is exposed for change.
            this.m_TormetoLabel.BackColor = DefaultLabelStyle.BackColor;
            this.m_TormetoLabel.ForeColor = DefaultLabelStyle.ForeColor;
            this.m_TormetoLabel.BorderStyle = DefaultLabelStyle.BorderStyle;
			this.m_TormetoLabel.GradientMode = DefaultLabelStyle.GradientMode;
            this.m_TormetoLabel.TopAlign = this.LabelTopAlign;

            // 親の Margine を使用する。
            base.Margin = new Padding(0);
        }
        #endregion

        #region #レイアウト管理
        /// <summary>
        /// Positions the checkbox, label, combo box and help button. There are four branches:
        /// AutoTextSize on or off, each with the label on top or on the left. With AutoTextSize on,
        /// the control is sized to fit its children. With it off, the children are stretched to fit
        /// the control. The help button is placed last in every case.
        /// </summary>
        private void UpdateLayout()
        {
            // m_SizeUnit stays null until OnHandleCreated. Calls that come from property setters
            // during construction or designer loading return here, and the layout is done later
            // when the handle is created.
            if (m_SizeUnit == null)
            {
                return;
            }
            // A size unit with both base dimensions at zero gives nothing to measure from, so the
            // children keep their current positions.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // In this branch the code only reads the widths and heights of the label and combo box
            // and never assigns them. Their sizes are taken as they are, and the control's own
            // bounds are derived from them.
            if (this.AutoTextSize)
            {
                int check_width = 0;
                
                //------------------
                // Check のレイアウト
                //------------------
                if (this.CheckVisible && this.m_CheckBox != null)
                {
                    // The checkbox sits at the origin. Its width becomes the left offset of the
                    // label, so for the designed width of 21 the label starts at x = 21.
                    this.m_CheckBox.Top = 0;
                    this.m_CheckBox.Left = 0;
                    check_width = this.m_CheckBox.Width;
                }

                // Top-aligned: the label is on the first row and the combo box on the second, both
                // starting at the same left edge after the checkbox.
                if (this.m_LabelTopAlign)
                {
                    //------------------
                    // TormetoLabel のレイアウト
                    //------------------
                    int height = m_TormetoComboBox.Height;

                    m_TormetoLabel.Left = check_width;
                    m_TormetoLabel.Top = 0;

                    //------------------
                    // TormetoComboBox のレイアウト
                    //------------------
                    m_TormetoComboBox.Top = m_TormetoLabel.Top + m_TormetoLabel.Height;
                    // The combo box lines up with the label's left edge. The height was read into
                    // a local beforehand because the control's total height is computed as combo
                    // Top plus combo height.
                    m_TormetoComboBox.Left = m_TormetoLabel.Left;

                    //------------------
                    // Controlのサイズ調整
                    //------------------
                    base.Height = m_TormetoComboBox.Top + height;
                    // The height just above is written through base.Height, because the shadowing
                    // Height setter drops every value while AutoTextSize is true. Width is not
                    // shadowed. For example, check 21 and combo width 120 give a control width of
                    // 141.
                    this.Width = m_TormetoComboBox.Left + m_TormetoComboBox.Width;

                    // The drop-down list is kept exactly as wide as the combo box. This is why the
                    // DropDownWidth setter ignores values while AutoTextSize is true: this line
                    // would overwrite them anyway.
                    this.m_TormetoComboBox.DropDownWidth = m_TormetoComboBox.Width;
                }
                else
                {
                    //------------------
                    // TormetoLabel のレイアウト
                    //------------------
                    int height = m_TormetoComboBox.Height;

                    // Side by side: the label starts after the checkbox, and the combo box starts
                    // at the label's right edge on the same row.
                    m_TormetoLabel.Left = check_width;
                    m_TormetoLabel.Top = 0;

                    //------------------
                    // TormetoComboBox のレイアウト
                    //------------------
                    m_TormetoComboBox.Top = 0;
                    // Example without a checkbox: label Left 0 and Width 120 give a combo Left of
                    // 120.
                    m_TormetoComboBox.Left = m_TormetoLabel.Left + m_TormetoLabel.Width;

                    //------------------
                    // Controlのサイズ調整
                    //------------------
                    base.Height = height;
                    // Continuing the example, a combo box 120 wide makes the control 240 wide. The
                    // control's height equals the combo box height, because both children start at
                    // Top 0.
                    this.Width = m_TormetoComboBox.Left + m_TormetoComboBox.Width;

                    this.m_TormetoComboBox.DropDownWidth = m_TormetoComboBox.Width;
                }
            }
            else
            {
                // With AutoTextSize off, the control's own Width is the fixed constraint. The
                // children are given widths to fill it, and the control's bounds are never
                // assigned here.
                if (m_LabelTopAlign)
                {
                    //----------------------
                    // Checkのレイアウト
                    //-----------------------
                    int check_width = 0;
                    // Unlike the AutoTextSize branch, only the checkbox's Left is set here. Its
                    // Top keeps whatever value it already had, which is 0 from creation.
                    if (this.CheckVisible && this.m_CheckBox != null)
                    {
                        this.m_CheckBox.Left = 0;
                        check_width = this.m_CheckBox.Width;
                    }

                    //------------------
                    // TormetoLabel のレイアウト
                    //------------------
                    m_TormetoLabel.Top = 0;
                    m_TormetoLabel.Left = check_width;
                    // The label fills the width left after the checkbox. A control 200 wide with a
                    // 21-wide checkbox gives a label 179 wide.
                    m_TormetoLabel.Width = this.Width - check_width;
                    // The label's height comes from the size unit's row height, and the combo box
                    // is placed directly below it at Top = that height.
                    m_TormetoLabel.Height = this.m_SizeUnit.ControlHeight;

                    //------------------
                    // TormetoComboBox のレイアウト
                    //------------------
                    m_TormetoComboBox.Top = m_TormetoLabel.Height;
                    m_TormetoComboBox.Left = check_width;
                    // The combo box spans the same width as the label, so in top-aligned mode both
                    // rows end at the control's right edge.
                    m_TormetoComboBox.Width = this.Width - check_width;
                }
                else
                {
                    // AutoTextSize == falseでもラベルのみのAutoSizeを行いたい
                    // コンボボックスは手動でリサイズ

                    //----------------------
                    // Checkのレイアウト
                    //-----------------------
                    int check_width = 0;
                    if (this.CheckVisible && this.m_CheckBox != null)
                    {
                        this.m_CheckBox.Left = 0;
                        // The checkbox is stretched to the control's full height so it stays
                        // vertically level with the single row.
                        this.m_CheckBox.Height = Height;
                        check_width = this.m_CheckBox.Width;
                    }

                    //------------------
                    // TormetoLabel のレイアウト
                    //------------------
                    m_TormetoLabel.Top = 0;
                    m_TormetoLabel.Left = check_width;
                    // The label width is computed from MaxLabelLength through the size unit. The
                    // caption therefore still follows a character count when AutoTextSize is off,
                    // and only the combo box width depends on the control's width.
                    m_TormetoLabel.Width = this.m_SizeUnit.GetLabelWidth(MaxLabelLength);
                    m_TormetoLabel.Height = this.m_SizeUnit.ControlHeight;

                    //------------------
                    // TormetoComboBox のレイアウト
                    //------------------
                    m_TormetoComboBox.Top = 0;
                    m_TormetoComboBox.Left = m_TormetoLabel.Right;
                    // The combo box takes whatever is left to the right of the label. Width 300
                    // with a label Right of 141 gives a combo box 159 wide.
                    m_TormetoComboBox.Width = this.Width - m_TormetoLabel.Right;
                }
            }

            // This runs after every branch, because the button's position depends on the label's
            // final size. The button is square, two pixels smaller than the row height.
            if (m_HelpButton != null && this.HelpEnabled)
            {
                m_HelpButton.Height = m_HelpButton.Width = m_SizeUnit.ControlHeight - 2;
                // The button is a child of the label, so these coordinates are relative to the
                // label. With a label height of 20 and a button of 18, Top is 1.
                m_HelpButton.Top = (m_TormetoLabel.Height - m_HelpButton.Height) / 2;
                // The button is right-aligned inside the label with a one-pixel inset. A label 120
                // wide with an 18-pixel button gives Left 101.
                m_HelpButton.Left = m_TormetoLabel.Width - m_HelpButton.Width - 1;
            }
        }
        #endregion

        #region TormetoLabeledComboBox プロパティ

        /// <summary>
        /// ラベルに関連付けられたテキストを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルに関連付けられたテキストです。")]
        [DefaultValue(typeof(string),"")]
        public string LabelText
        {
        	get
        	{
                // The caption is stored only in the label. No separate field is kept.
                return m_TormetoLabel.Text;
        	}
        	set
        	{
                // Null is rejected with TormetoArgumentException. An empty string is accepted and
                // clears the caption.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }
	            // The label is written only when the text differs, so setting the same caption
	            // again does nothing to the label.
	            if (this.m_TormetoLabel.Text != value)
                {
                    this.m_TormetoLabel.Text = value;
                }
        	}
        }

        /// <summary>
        /// ラベルに表示できる最大文字数
        /// </summary>
        [Category("PCA動作")]
        [Description("ラベルに表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int),"20")]
        public int MaxLabelLength
        {
            get
            {
                // Reads the label's limit. In top-aligned mode this value is copied from the combo
                // box's MaxTextLength, not from this setter.
                return this.m_TormetoLabel.MaxTextLength;
            }
            set
            {
                // While the label is on top, assignments are silently ignored. In that mode
                // MaxTextLength and LabelTopAlign keep the label's length equal to the combo
                // box's.
                if (!this.m_LabelTopAlign)
                {
                    // The accepted range is 0 to 128 inclusive. Values outside it throw
                    // TormetoArgumentException before anything changes.
                    if (value < 0 || 128 < value)
                    {
                        throw new TormetoArgumentException();
                    }

                    if (this.m_TormetoLabel.MaxTextLength != value)
                    {
                        this.m_TormetoLabel.MaxTextLength = value;
                        // Layout is redone only when the label sizes itself from text. When it
                        // doesn't, the new limit takes effect at the next size, font or property
                        // change that runs UpdateLayout.
                        if (this.m_TormetoLabel.AutoTextSize)
                        {
                            this.UpdateLayout();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置を取得または設定します。")]
        [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
        public ContentAlignment TextAlign
        {
            get
            {
				// Only the caption's alignment is affected. The combo box text alignment is not
				// reachable through this property.
				return this.m_TormetoLabel.TextAlign;
            }
            set
            {
				this.m_TormetoLabel.TextAlign  = value;
            }
        }

        /// <summary>
        /// 見出しラベルのテキスト色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("見出しラベルのテキスト色を取得または設定します。")]
        [DefaultValue(typeof(Color),"ControlText")]
        public Color LabelForeColor
        {
            get
            {
                return this.m_TormetoLabel.ForeColor;
            }
            set
            {
                this.m_TormetoLabel.ForeColor = value;
            }
        }

        /// <summary>
        /// 入力制限バイト数
        /// </summary>
        /// <value>0のときは、無制限と判断します。</value>
        [Category("PCA動作")]
        [Description("入力制限バイト数")]
        [DefaultValue(typeof(int),"0")]
        public int LimitLength
        {
            get
            {
                // Passes straight through to the combo box, which holds the byte limit.
                return this.m_TormetoComboBox.LimitLength;
            }
            set
            {
                this.m_TormetoComboBox.LimitLength = value;
            }
        }

        /// <summary>
        /// ComboBoxに表示できる最大文字数
        /// </summary>
        [Category("PCA動作")]
        [Description("ComboBoxに表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int), "20")]
        public int MaxTextLength
        {
            get
            {
                return this.m_TormetoComboBox.MaxTextLength;
            }
            set
            {
                // Equal values are skipped, so an unchanged value does not cause a relayout.
                if (this.m_TormetoComboBox.MaxTextLength != value)
                {
                    this.m_TormetoComboBox.MaxTextLength = value;
                    // In top-aligned mode the label mirrors the combo box's length, so both rows
                    // are derived from the same character count.
                    if (this.m_LabelTopAlign )
                    {
                        this.m_TormetoLabel.MaxTextLength = value;
                    }
                    // The combo box's AutoTextSize is kept equal to the label's by the
                    // AutoTextSize setter, so this is the same condition UpdateLayout checks.
                    if (this.m_TormetoComboBox.AutoTextSize)
                    {
                        this.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// ComboBoxのドロップダウン領域に表示できる最大文字数
        /// </summary>
        [Category("PCA動作")]
        [Description("ComboBoxのドロップダウン領域に表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int), "0")]
        public int MaxDropDownTextLength
        {
            get
            {
                return this.m_TormetoComboBox.MaxDropDownTextLength;
            }
            set
            {
                // Only a real change passes the new value on and may trigger a relayout.
                if (this.m_TormetoComboBox.MaxDropDownTextLength != value)
                {
                    this.m_TormetoComboBox.MaxDropDownTextLength = value;
                    if (this.m_TormetoComboBox.AutoTextSize)
                    {
                        this.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// ソートするかを取得または設定します。
        /// コンボボックスの一覧の項目を並べ替えるかどうかを指定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("コンボボックスの一覧の項目を並べ替えるかどうかを指定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Sorted
        {
            get
            {
                return this.m_TormetoComboBox.Sorted;
            }
            set
            {
                // Forwarded as is. The sorting behaviour belongs to the inner combo box.
                this.m_TormetoComboBox.Sorted = value;
            }
        }

        /// <summary>
        /// ドロップダウンリストの外観と機能を設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("コンボボックの外観と機能を設定します。")]
        [DefaultValue(typeof(System.Windows.Forms.ComboBoxStyle), "DropDownList")]
        public ComboBoxStyle DropDownStyle
        {
            get 
            {
                return this.m_TormetoComboBox.DropDownStyle;
            }
            set
            {
                // The style is forwarded. The designer default declared above is DropDownList.
                this.m_TormetoComboBox.DropDownStyle = value;
            }
        }

        /// <summary>
        /// 方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか
        /// </summary>
        [Category("PCA動作")]
        [Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoMoveFocus
        {
            get
            {
                return this.m_TormetoComboBox.AutoMoveFocus;
            }
            set
            {
                // The combo box is written only when the flag actually changes.
                if (this.m_TormetoComboBox.AutoMoveFocus != value)
                {
                    this.m_TormetoComboBox.AutoMoveFocus = value;
                }
            }
        }
        /// <summary>
        /// 項目のコレクションを取得します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("ComboBox に含まれている項目のコレクションを表すオブジェクトです。")]
        [DefaultValue(typeof(ComboBox.ObjectCollection), "(コレクション)")]
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        public ComboBox.ObjectCollection Items
        {
            get
            {
                // Returns the inner combo box's own collection object, so adding or removing items
                // through it changes the combo box's list directly.
                return this.m_TormetoComboBox.Items;
            }
        }

        /// <summary>
        /// 項目を取得するためにこのコントロールが使用するリストを示します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("項目を取得するためにこのコントロールが使用するリストを示します。")]
        [DefaultValue(typeof(object), "(なし)")]
        public object DataSource
        {
            get
            {
                return this.m_TormetoComboBox.DataSource;
            }
            set
            {
                // Binding happens on the inner combo box. DisplayMember and ValueMember below must
                // refer to members of this source.
                this.m_TormetoComboBox.DataSource = value;
            }
        }

        /// <summary>
        /// ピクセルの数で表す、コンボボックスのドロップダウンの幅
        /// </summary>
        [Category("PCA動作")]
        [Description("ピクセルの数で表す、コンボボックスのドロップダウンの幅です。")]
        [DefaultValue(typeof(int), "132")]
        public int DropDownWidth
        {
            get
            {
                return this.m_TormetoComboBox.DropDownWidth;
            }
            set
            {
                // Ignored while AutoTextSize is true, because UpdateLayout resets the drop-down
                // width to the combo box's width on each pass.
                if (!this.AutoTextSize)
                {
                    this.m_TormetoComboBox.DropDownWidth = value;
                }
            }
        }

        /// <summary>
        /// 項目が部分的に表示されないようにコンボボックスのサイズを変更するべきかどうかを示します。
        /// </summary>
        [Category("PCA動作")]
        [Description("項目を部分的に表示するのを避けるために、コンボボックスのサイズを変更するべきかどうかを示します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool IntegralHeight
        {
            get
            {
                return this.m_TormetoComboBox.IntegralHeight;
            }
            set
            {
                // Forwarded to the inner combo box.
                this.m_TormetoComboBox.IntegralHeight = value;
            }
        }

        /// <summary>
        /// ドロップダウンリストに表示する項目の数を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ドロップダウンリストに表示する項目の最大数です。")]
        [DefaultValue(typeof(int), "8")]
        public int MaxDropDownItems
        {
            get
            {
                return this.m_TormetoComboBox.MaxDropDownItems;
            }
            set
            {
                // Forwarded. The designer default declared above is 8 items.
                this.m_TormetoComboBox.MaxDropDownItems = value;
            }
        }

        /// <summary>
        /// コンボボックスに入力可能な最大文字数を取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("コンボボックスに入力できる最大文字数を指定します。")]
        [DefaultValue(typeof(int), "0")]
        public int MaxLength
        {
            get
            {
                return this.m_TormetoComboBox.MaxLength;
            }
            set
            {
                // The combo box is written only when the limit changes. The designer default is 0.
                if (this.m_TormetoComboBox.MaxLength != value)
                {
                    this.m_TormetoComboBox.MaxLength = value;
                }
            }
        }

        /// <summary>
        /// 入力可能文字フラグの組み合わせまたは数値
        /// </summary>
        [Category("PCA動作")]
        [Description("入力可能文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "All")]
        public AllowTextFlags AllowTextFlags
        {
            get
            {
                return this.m_TormetoComboBox.AllowTextFlags;
            }
            set
            {
                // Forwarded. This filter is applied by the inner combo box when text is entered.
                this.m_TormetoComboBox.AllowTextFlags = value;
            }
        }

        /// <summary>
        /// AutoCompleteSource プロパティが CustomSource に設定されているときに使用する、カスタムの System.Collections.Specialized.StringCollection を設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("AutoCompleteSource プロパティが CustomSource に設定されているときに使用する、カスタムの System.Collections.Specialized.StringCollection を設定します。")]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return this.m_TormetoComboBox.AutoCompleteCustomSource;
            }
            set
            {
                // Used only when AutoCompleteSource is CustomSource. Both properties forward to
                // the same inner combo box.
                this.m_TormetoComboBox.AutoCompleteCustomSource = value;
            }
        }

        /// <summary>
        ///  ComboBox におけるオート コンプリートの動作を制御するオプションを設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ComboBox におけるオート コンプリートの動作を制御するオプションを設定します。")]
        [DefaultValue(AutoCompleteMode.None)]
        public AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return this.m_TormetoComboBox.AutoCompleteMode;
            }
            set
            {
                this.m_TormetoComboBox.AutoCompleteMode = value;
            }
        }

        /// <summary>
        ///  オート コンプリートに使用する補完文字列の参照先を指定する値を設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("オート コンプリートに使用する補完文字列の参照先を指定する値を設定します。")]
        [DefaultValue(AutoCompleteSource.None)]
        public AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return this.m_TormetoComboBox.AutoCompleteSource;
            }
            set
            {
                this.m_TormetoComboBox.AutoCompleteSource = value;
            }
        }

        /// <summary>
        ///  この ComboBox に表示するプロパティを設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("この ComboBox に表示するプロパティを設定します。")]
        [DefaultValue("")]
        public string DisplayMember
        {
            get
            {
                return this.m_TormetoComboBox.DisplayMember;
            }
            set
            {
                // Must name a member of the items in DataSource. The inner combo box resolves it.
                this.m_TormetoComboBox.DisplayMember = value;
            }
        }

        /// <summary>
        ///    ComboBox 内の項目の実際の値として使用するプロパティを設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("ComboBox 内の項目の実際の値として使用するプロパティ")]
        [DefaultValue("")]
        public string ValueMember
        {
            get
            {
                return this.m_TormetoComboBox.ValueMember;
            }
            set
            {
                // SelectedValue below returns this member's value for the selected item.
                this.m_TormetoComboBox.ValueMember = value;
            }
        }

        /// <summary>
        /// フィルター文字フラグの組み合わせ
        /// </summary>
        [Category("PCA動作")]
        [Description("フィルター文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "None")]
        public AllowTextFlags FilterTextFlags
        {
            get
            {
                return this.m_TormetoComboBox.FilterTextFlags;
            }
            set
            {
                // Forwarded in the same way as AllowTextFlags, but with a default of None.
                this.m_TormetoComboBox.FilterTextFlags = value;
            }
        }

        /// <summary>
        /// コンボボックスの背景色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Browsable(true)]
        [Description("コンボボックスの背景色を設定します。。")]
        [DefaultValue(typeof(Color), "Window")]
        public Color ComboBackColor
        {
            get
            {
                return this.m_TormetoComboBox.BackColor;
            }
            set
            {
                // Only the combo box's background changes. The label keeps the colour it was given
                // in the constructor.
                this.m_TormetoComboBox.BackColor = value;
            }
        }

        /// <summary>
        /// ユーザーID入力時の特殊入力制限を設定します
        /// </summary>
        [Category("PCA動作")]
        [Description("ユーザーID入力時の特殊入力制限を設定します。")]
        [DefaultValue(typeof(ApplicationCertifyType?), "null")]
        public ApplicationCertifyType? UserIdLimited
        {
            get
            {
                return this.m_TormetoComboBox.UserIdLimited;
            }
            set
            {
                // A nullable value, where null is the designer default. It is passed on unchanged.
                this.m_TormetoComboBox.UserIdLimited = value;
            }
        }

        /// <summary>
        /// <para>ツールチップを表示するかどうか</para>
        /// </summary>
        [Category("PCA動作")]
        [Description("ツールチップを表示するかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ToolTipVisible
        {
            get
            {
                return this.m_TormetoComboBox.ToolTipVisible;
            }
            set
            {
                // Forwarded to the inner combo box.
                this.m_TormetoComboBox.ToolTipVisible = value;
            }
        }
        #region シャドー ComboBox プロパティ

        #region SelectedItemのシャドーイング

        /// <summary>
        /// ユーザーが選択している現在の項目を取得または設定します。
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return this.m_TormetoComboBox.SelectedItem;
            }
            set
            {
                // Forwarded. A resulting selection change comes back through
                // ComboBox_SelectedIndexChanged and is raised again from this control.
                this.m_TormetoComboBox.SelectedItem = value;
            }
        }

        #endregion

        #region SelectedIndexのシャドーイング

        /// <summary>
        /// 選択されている項目のインデックスを取得または設定します。
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.m_TormetoComboBox.SelectedIndex;
            }
            set
            {
                // Forwarded. The combo box's own range rules apply, and the change is reported
                // through SelectedIndexChanged.
                this.m_TormetoComboBox.SelectedIndex = value;
            }
        }

        #endregion
        #region SelectedTextのシャドーイング
        /// <summary>
        /// コンボ ボックス内の現在選択しているテキストを取得または設定します。
        /// </summary>
        public string SelectedText
        {
            get
            {
                return this.m_TormetoComboBox.SelectedText;
            }
            set
            {
                // Null is rejected with the same exception as LabelText and Text, before the combo
                // box is touched.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }

                this.m_TormetoComboBox.SelectedText = value;
            }
        }
        #endregion
        #region PreferredHeightのシャドーイング
        /// <summary>
        /// この ComboBox の 1 行分のサイズの高さを取得します。
        /// </summary>
        public int PreferredHeight
        {
            get
            {
                // Read-only. It reports the combo box's one-row height, not the height of this
                // composite control.
                return this.m_TormetoComboBox.PreferredHeight;
            }
        }

        #endregion

        #region SelectedValueのシャドーイング

        /// <summary>
        /// 選択されている項目のプロパティで指定する値を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public object SelectedValue
        {
            get
            {
                return this.m_TormetoComboBox.SelectedValue;
            }
            set
            {
                // Hidden from the property grid because it only makes sense at run time, against a
                // bound DataSource.
                this.m_TormetoComboBox.SelectedValue = value;
            }
        }


        #endregion

        #endregion


        #region Ｙ配置関連プロパティ
        /// <summary>
        /// 文字数に合わせて自動サイズ調整
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool),"true")]
        public bool AutoTextSize
        {
            get
            {
                // The label's flag is the one stored value. The setter keeps the combo box's copy
                // in step with it.
                return this.m_TormetoLabel.AutoTextSize;
            }
            set
            {
                if (this.m_TormetoLabel.AutoTextSize != value)
                {
                    // Both children are updated, because the label's flag controls MaxLabelLength
                    // relayouts and the combo box's flag controls the MaxTextLength and drop-down
                    // relayouts.
                    this.m_TormetoLabel.AutoTextSize = value;
                    this.m_TormetoComboBox.AutoTextSize = value;

                    // Layout runs only when the flag is switched on. Switching it off keeps the
                    // current positions until the next size, font or load event runs UpdateLayout
                    // in its manual branch.
                    if (value)
                    {
                        this.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// ラベルをコントロールの上部に配置するかどうか
        /// </summary>
        /// <value>
        /// false     :ラベルを左側に表示
        /// true    :ラベルを上部に表示
        /// </value>
        [Category("PCA表示")]
        [Description("ラベルをコントロール上部に配置するかどうか")]
        [DefaultValue(typeof(bool),"false")]
        public bool LabelTopAlign
        {
            get
            {
                return this.m_LabelTopAlign;
            }
            set
            {
                if (this.m_LabelTopAlign != value)
                {
                    if (value)
                    {
                        // On entering top-aligned mode, the label adopts the combo box's text
                        // length so both rows are the same width. Switching back does not restore
                        // the label's previous length.
                        this.m_TormetoLabel.MaxTextLength = this.m_TormetoComboBox.MaxTextLength;
                    }
                    this.m_LabelTopAlign = value;
                    // The field is updated before TopAlign is pushed and UpdateLayout runs,
                    // because UpdateLayout branches on m_LabelTopAlign.
                    this.m_TormetoLabel.TopAlign = this.m_LabelTopAlign;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// CheckBoxを表示するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("このコントロールにチェックボックスを表示するかどうか")]
        [DefaultValue(typeof(bool),"false")]
        public bool CheckVisible
        {
            get
            {
                return this.m_CheckVisible;
            }
            set
            {
                // A repeated assignment does nothing, so the checkbox is never created twice.
                if (this.m_CheckVisible != value)
                {
                    this.m_CheckVisible = value;

                    if (this.m_CheckVisible)
                    {
                        // Layout is suspended while the new checkbox is configured and added.
                        // ResumeLayout(false) avoids an immediate layout pass, because
                        // UpdateLayout runs explicitly at the end.
                        SuspendLayout();

                        this.m_CheckBox = new TormetoCheckBox();
                        this.m_CheckBox.Location = new System.Drawing.Point(0, 0);
                        this.m_CheckBox.MaxTextLength = 3;
                        this.m_CheckBox.Name = "m_CheckBox";
                        // The size 21 by 20 is what gives the label its left offset of 21 in
                        // UpdateLayout. TabStop false keeps keyboard focus moving straight to the
                        // combo box.
                        this.m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        this.m_CheckBox.TabIndex = 0;
                        this.m_CheckBox.TabStop = false;
                        this.m_CheckBox.Text = "";
                        this.m_CheckBox.UseVisualStyleBackColor = true;
                        this.m_CheckBox.CheckedChanged += new System.EventHandler(this.CheckInput_CheckedChanged);

                        // A stored Checked value is applied only while the handle does not exist
                        // yet, as during designer initialisation. When the checkbox is created
                        // after the handle exists, it starts unchecked.
                        if (!IsHandleCreated)
                        {
                            this.m_CheckBox.Checked = m_Checked;
                        }

                        this.Controls.Add(this.m_CheckBox);
                        ResumeLayout(false);
                    }
                    else
                    {
                        if (this.m_CheckBox != null)
                        {
                            SuspendLayout();

                            // The checkbox is removed, disposed and set to null, so Checked reads
                            // false and the event handlers skip their tick until it is shown
                            // again.
                            this.Controls.Remove(m_CheckBox);
                            this.m_CheckBox.Dispose();
                            this.m_CheckBox = null;

                            ResumeLayout(false);
                        }
                    }

                    // This runs in both directions, so the label moves right by the checkbox
                    // width, or back to x = 0.
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コントロールがチェックされた状態かどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // Without a checkbox the getter returns false, even if m_Checked was set to true.
                if (m_CheckBox == null)
                {
                    return false;
                }
                return this.m_CheckBox.Checked;
            }
            set
            {
                // The value is always remembered in m_Checked, so CheckVisible can use it if the
                // checkbox is created later before the handle exists.
                m_Checked = value;
                if (m_CheckBox != null)
                {
                    // Setting the live checkbox raises its CheckedChanged, which is raised again
                    // as this control's CheckedChanged.
                    this.m_CheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// コントロールがフォーカスされているかどうかを取得
        /// </summary>
        public bool Focused
        {
            get
            {
                // Only direct children are checked: the checkbox, label and combo box. The help
                // button is a child of the label, so its own focus is not seen here.
                foreach (Control c in this.Controls)
                {
                    if (c.Focused)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 親コントローラのマージン値を取得または設定します
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get
            {
                return base.Margin;
            }
            set
            {
                // The constructor sets this to zero and the declared default matches that value.
                // The new modifier only exists to attach the DefaultValue attribute.
                base.Margin = value;
            }
        }
        /// <summary>
        /// この TormetoLabeledComboBox のサイズを取得または設定
        /// </summary>
        [Category("PCA配置")]
        [Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        [DefaultValue(typeof(System.Drawing.Size), "120,20")]
        [Browsable(true)]
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // With AutoTextSize on, only the width is applied. The resulting SizeChanged runs
                // UpdateLayout, which recomputes the width from the children, so after the handle
                // exists the requested width does not stay either.
                if (this.AutoTextSize)
                {
                    // 単一行の場合は、高さ変更を無視する
                    // 高さを変更する場合は、TopAlignをtrueに設定して使用する
                    this.Width = value.Width;
                    return;
                }

                base.Size = value;
            }
        }

        /// <summary>
        /// この TormetoLabeledComboBox の高さを取得または設定
        /// </summary>
        [DefaultValue(typeof(int), "20")]
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Heights are dropped entirely while AutoTextSize is on. UpdateLayout writes
                // through base.Height so that it is not affected by this.
                if (this.AutoTextSize)
                {
                    // 単一行の場合は、高さ変更を無視する
                    // 高さを変更する場合は、TopAlignをtrueに設定して使用する
                    return;
                }

                base.Height = value;
            }
        }
        #endregion

        #region エラー/ヘルププロパティ
        /// <summary>
        /// エラー状態が有効かどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ErrorEnabled
        {
            get
            {
                return this.m_ErrorEnabled;
            }
            set
            {
                this.m_ErrorEnabled = value;
                if (this.m_ErrorEnabled)
                {
                    // The negative padding draws the error icon over the label's right end instead
                    // of outside the control.
                    this.m_ErrorProvider.SetIconPadding(m_TormetoLabel, -18);
                    // ErrorText is read only at this moment. Changing ErrorText later does not
                    // update the icon's tooltip until ErrorEnabled is assigned true again.
                    this.m_ErrorProvider.SetError(m_TormetoLabel, this.ErrorText);
                }
                else
                {
                    // An empty error string makes the ErrorProvider hide the icon for the label.
                    m_ErrorProvider.SetError(m_TormetoLabel, "");
                }
            }
        }

        /// <summary>
        /// エラー状態に関連付けられたテキストを取得または設定
        /// </summary>
        /// <remarks>ErrorEnabled が True の場合のみ有効</remarks>
        [Category("PCA表示")]
        [Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue(typeof(string),"")]
        public string ErrorText
        {
            get
            {
                return this.m_ErrorText;
            }
            set
            {
                // The text is only stored here. It is passed to the ErrorProvider when
                // ErrorEnabled is set to true.
                this.m_ErrorText = value;
            }
        }

        /// <summary>
        /// ヘルプボタンを表示するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool HelpEnabled
        {
            get
            {
                return this.m_HelpEnabled;
            }
            set
            {
                if (this.m_HelpEnabled != value)
                {
                    this.m_HelpEnabled = value;
                    if (this.m_HelpEnabled)
                    {
                        // An existing button is reused. Disabling disposes it and sets it to null,
                        // so each enable after a disable creates a new one.
                        if (this.m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        // ContentsId and ClientProcess are copied at creation, because their
                        // setters only push values to a button that already exists.
                        this.m_HelpButton.ContentsId = this.HelpContentsId;
                        this.m_HelpButton.ClientProcess = this.ClientProcess;
                        // The button is placed inside the label, not on this control. This is why
                        // UpdateLayout positions it in label coordinates.
                        this.m_TormetoLabel.Controls.Add(this.m_HelpButton);
                        UpdateLayout();
                    }
                    else
                    {
                        // This branch is reached only after an enable, so m_HelpButton is set at
                        // this point.
                        this.m_TormetoLabel.Controls.Remove(this.m_HelpButton);
                        m_HelpButton.Dispose();
                        m_HelpButton = null;
                    }
                }
            }
        }

        /// <summary>
        /// ヘルプコンテンツIdを取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプコンテンツIdを設定します。")]
        [DefaultValue(typeof(string),"")]
        public string HelpContentsId
        {
            get
            {
                return this.m_HelpContentsId;
            }
            set
            {
                this.m_HelpContentsId = value;
                // The value is stored even while no button exists. HelpEnabled copies it into the
                // button when it creates one.
                if (this.m_HelpButton != null)
                {
                    this.m_HelpButton.ContentsId = this.m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// クライアントプロセス設定
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get
            {
                return m_ClientProcess;
            }
            set
            {
                this.m_ClientProcess = value;
                // Works the same way as HelpContentsId: the value is kept for a button created
                // later and is pushed to a button that already exists.
                if (this.m_HelpButton != null)
                {
                    this.m_HelpButton.ClientProcess = this.m_ClientProcess;
                }
            }
        }
        #endregion

        #region ITormetoListControl
        /// <summary>
        /// コントロールの表示状態を取得または設定します。
        /// </summary>
        bool ITormetoListControl.Visible
        {
            get
            {
                // The explicit interface member maps the list-control contract onto the control's
                // own Visible.
                return this.Visible;
            }
            set
            {
                this.Visible = value;
            }
        }
        #endregion

        #endregion

        #region シャドー ComboBox メソッド
        
        #region BeginUpdateのシャドーイング

        /// <summary>
        /// コントロールの描画を一時的に停止します。
        /// </summary>
        public void BeginUpdate()
        {
            // Pairs with EndUpdate. Only the inner combo box stops redrawing while items are
            // changed in bulk.
            this.m_TormetoComboBox.BeginUpdate();
        }

        #endregion

        #region EndUpdateのシャドーイング

        /// <summary>
        /// 描画を再開します。
        /// </summary>
        public void EndUpdate()
        {
            this.m_TormetoComboBox.EndUpdate();
        }
        #endregion

        #region FindStringのシャドーイング

        /// <summary>
        /// コレクション内で、一致する文字列の最初のインスタンスのインデックスを検索します。
        /// </summary>
        /// <param name="sFindItem">検索を行う文字列</param>
        /// <returns>一致する項目の 0 から始まるインデックスおよび一致する項目が見つからなかった場合は -1</returns>
        public int FindString(string sFindItem)
        {
            // The search runs over the inner combo box's items and returns its index, or -1 when
            // nothing matches.
            return this.m_TormetoComboBox.FindString(sFindItem);
        }

        /// <summary>
        /// 指定したインデックスから始まるコレクション内で、指定したテキストを含む最初の項目を検索します。
        /// </summary>
        /// <remarks>大文字小文字は区別されません。大文字と小文字を区別して文字列を検索するには、FindStringExact メソッドを使用します。</remarks>
        /// <param name="sFindItem">検索を行う文字列</param>
        /// <param name="iStartIndex">検索の開始位置のインデックス</param>
        /// <returns>一致する項目の 0 から始まるインデックスおよび一致する項目が見つからなかった場合は -1</returns>
        public int FindString(string sFindItem, int iStartIndex)
        {
            return this.m_TormetoComboBox.FindString(sFindItem, iStartIndex);
        }

        #endregion

        #region FindStringExactのシャドーイング

        /// <summary>
        /// コレクション内で、指定した文字列に一致する最初の項目のインデックスを検索します。
        /// </summary>
        /// <remarks>FindString メソッドのように、指定した文字列のいずれかを含む項目を検索するのではなく、このメソッドによって、完全に一致する文字列を検索できます。</remarks>
        /// <param name="sFindItem">検索を行う文字列</param>
        /// <returns>一致する項目の 0 から始まるインデックスおよび一致する項目が見つからなかった場合は -1</returns>
        public int FindStringExact(string sFindItem)
        {
            // Exact-match search on the inner combo box's items.
            return this.m_TormetoComboBox.FindStringExact(sFindItem);
        }

        /// <summary>
        /// 特定のコレクション内で、指定した文字列と一致する項目を検索します。
        /// </summary>
        /// <remarks>大文字小文字は区別されません。大文字小文字を区別して一致する項目を検索するには、FindStringExact メソッドを使用します。</remarks>
        /// <param name="sFindItem">検索を行う文字列</param>
        /// <param name="iStartIndex">検索の開始位置のインデックス</param>
        /// <returns>一致する項目の 0 から始まるインデックスおよび一致する項目が見つからなかった場合は -1</returns>
        public int FindStringExact(string sFindItem, int iStartIndex)
        {
            return this.m_TormetoComboBox.FindStringExact(sFindItem, iStartIndex);
        }
        #endregion

        #region AdjustDropDownWidthのシャドーイング

        /// <summary>
        /// ドロップダウンのサイズを、リスト項目の幅に合わせて拡張します。
        /// </summary>
        /// <remarks>リスト項目の幅がドロップダウンの幅よりも大きい場合は、自動的にドロップダウンの幅が拡張されます。</remarks>
        public void AdjustDropDownWidth()
        {
            // Widens only the drop-down list of the inner combo box, not the combo box itself.
            this.m_TormetoComboBox.AdjustDropDownWidth();
        }
        #endregion


        #endregion

        #region #Events
        /// <summary>
        /// ハンドルの作成時のイベント(ControlSizeUnitの作成)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The size unit needs this control's handle, so it is created here. This is the first
            // call to UpdateLayout that positions anything.
            this.m_SizeUnit = new ControlSizeUnit(this);
            this.UpdateLayout();
        }

        /// <summary>
        /// Control読込時のイベント()
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs the layout again once the control is loaded, after properties set during
            // initialisation have been applied.
            this.UpdateLayout();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The size unit's row height and label widths depend on the font, so every font change
            // is followed by a relayout.
            this.UpdateLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // UpdateLayout can itself set Width and Height and so raise SizeChanged again. The
            // second pass computes the same bounds, so no further change follows.
            this.UpdateLayout();
        }

        #region テキスト

        #region TextBoxのシャドーイング
        /// <summary>
        /// ComboBox内で現在選択しているTextを取得します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ComboBox内で現在選択しているTextを取得します。")]
        [DefaultValue(typeof(string), "")]
        public override string Text
        {
            get
            {
                // Text comes from the combo box, not the UserControl, so binding or reading Text
                // gives the edited or selected value.
                return this.m_TormetoComboBox.Text;
            }
            set
            {
                if (value == null)
                {
                    // Null is rejected before the combo box is written.
                    throw new TormetoArgumentException();
                }
                this.m_TormetoComboBox.Text = value;
            }
        }

        /// <summary>
        /// LabelのMouseDownイベント(親にフォーカスを渡す)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TormetoLabel_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing on the caption gives focus to the combo box, but only when the combo box is
            // enabled.
            if (this.m_TormetoComboBox.Enabled)
            {
                this.m_TormetoComboBox.Focus();
            }
        }

        private void m_TormetoLabel_Click(object sender, EventArgs e)
        {
            // The Click also focuses the combo box, after MouseDown has already done so.
            if (this.m_TormetoComboBox.Enabled)
            {
                this.m_TormetoComboBox.Focus();
            }
            if (this.m_CheckVisible)
            {
                // When a checkbox is shown, clicking the caption toggles it, which raises
                // CheckedChanged through CheckInput_CheckedChanged.
                this.m_CheckBox.Checked = !this.m_CheckBox.Checked;
            }
        }

        #endregion

        #region コンボボックスのシャドー プロパティ

        #region SelectedIndexChangedのシャドーイング

        /// <summary>
        /// SelectedIndex プロパティが変更された場合に発生します。
        /// </summary>
        [Category("TORMETO"), Description("ComboBoxのSelectedIndex プロパティが変更された場合に発生します。 ")]
        public event EventHandler SelectedIndexChanged;

        #endregion

        #region SelectionChangeCommittedのシャドーイング

        /// <summary>
        /// 選択した項目が変更され、その変更が ComboBox に表示されると発生します。
        /// </summary>
        /// <remarks>サンプルコードがちゃんとステキに動かないのでSelectionChangeCommittedのバグを修正した新規イベントを追加しました(20070320)</remarks>
        [Category("TORMETO"), Description("選択した項目が変更され、その変更が ComboBox に表示されると発生します。")]
        public event EventHandler SelectionChangeCommitted;

        /// <summary>
        /// 選択した項目が変更され、その変更が ComboBox に表示されると発生します。SelectionChangeCommittedのバグを修正してあります。
        /// </summary>
        /// <remarks>サンプルコードがちゃんとステキに動かないのでSelectionChangeCommittedのバグを修正した新規イベントを追加しました(20070320)</remarks>
        [Category("TORMETO"), Description("選択した項目が変更され、その変更が ComboBox に表示されると発生します。SelectionChangeCommittedのバグを修正してあります。")]
        public event EventHandler SelectionChangeCommitted2;




        #endregion

        #region TextChangedのシャドーイング

        /// <summary>
        /// Text プロパティの値が変更された場合に発生します。
        /// </summary>
        [Browsable(true)]
        [Category("TORMETO"), Description("Text プロパティの値が変更された場合に発生します。")]
        new public event EventHandler TextChanged;

        #endregion

        #region TextUpdateのシャドーイング

        /// <summary>
        /// コントロールがテキストを書式設定した後、テキストが表示される前に発生します。
        /// </summary>
        [Category("TORMETO"), Description("コントロールがテキストを書式設定した後、テキストが表示される前に発生します。")]
        public event EventHandler TextUpdate;

        #endregion

        #region DropDownのシャドーイング

        /// <summary>
        /// DropDown プロパティを指定したコンボボックスが表示された場合に発生します。
        /// </summary>
        [Category("TORMETO"), Description("ComboBoxのドロップダウン部分が表示された際に発生します。")]
        public event EventHandler DropDown;

        #endregion


        #region DropDownClosedのシャドーイング

        /// <summary>
        /// DropDown プロパティを指定したコンボボックスが閉じられた場合に発生します。
        /// </summary>
        [Category("TORMETO"), Description("ComboBoxのドロップダウン部分が閉じられた際に発生します。")]
        public event EventHandler DropDownClosed;

        #endregion
        #region DrawItemのシャドーイング
        /// <summary>
        /// DrawMode プロパティを OwnerDrawFixed 列挙型または OwnerDrawVariable 列挙型に設定したコンボボックスのビジュアルな部分を変更すると発生します。
        /// </summary>
        [Category("TORMETO"), Description("ComboBoxのビジュアルな部分を変更すると発生します。")]
        new public event DrawItemEventHandler DrawItem;

        #endregion

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo box's SelectedIndexChanged is raised again with this control as sender, so
            // handlers never see the inner combo box.
            if (SelectedIndexChanged != null)
            {
                this.SelectedIndexChanged(this, e);
            }
        }

        private void ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Committing a selection ticks the checkbox if it is unticked. Its CheckedChanged
            // therefore fires before SelectionChangeCommitted, and handlers of the latter already
            // see Checked as true.
            if (this.m_CheckVisible)
            {
                if (this.m_CheckBox != null)
                {
                    if (!this.m_CheckBox.Checked)
                    {
                        this.m_CheckBox.Checked = true;
                    }
                }
            }
            if (SelectionChangeCommitted != null)
            {
                // Raised with this control as sender, after the checkbox update above.
                this.SelectionChangeCommitted(this, e);
            }
        }

        private void ComboBox_SelectionChangeCommitted2(object sender, EventArgs e)
        {
            // Works the same way for the second commit event: the checkbox is ticked first, then
            // the event is raised from this control.
            if (this.m_CheckVisible)
            {
                if (this.m_CheckBox != null)
                {
                    if (!this.m_CheckBox.Checked)
                    {
                        this.m_CheckBox.Checked = true;
                    }
                }
            }
            if (SelectionChangeCommitted2 != null)
            {
                this.SelectionChangeCommitted2(this, e);
            }
        }

        private void ComboBox_TextChanged(object sender, EventArgs e)
        {
            // Every TextChanged from the inner combo box ticks the checkbox first. Setting Text
            // through this control's Text property therefore also ticks it.
            if (this.m_CheckVisible)
            {
                if (this.m_CheckBox != null)
                {
                    if (!this.m_CheckBox.Checked)
                    {
                        this.m_CheckBox.Checked = true;
                    }
                }
            }
            if (TextChanged != null)
            {
                // This new event hides the UserControl's TextChanged and is raised only from the
                // combo box's text changes.
                this.TextChanged(this, e);
            }
        }

        private void ComboBox_TextUpdate(object sender, EventArgs e)
        {
            // A text edit by the user ticks the checkbox in the same way before TextUpdate is
            // raised again.
            if (this.m_CheckVisible)
            {
                if (this.m_CheckBox != null)
                {
                    if (!this.m_CheckBox.Checked)
                    {
                        this.m_CheckBox.Checked = true;
                    }
                }
            }
            if (TextUpdate != null)
            {
                this.TextUpdate(this, e);
            }
        }


        private void ComboBox_DropDown(object sender, EventArgs e)
        {
            if (this.DropDown != null)
            {
                // Unlike the other events raised again, DropDown passes the inner combo box as
                // sender, not this control.
                this.DropDown(sender, e);
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (this.DropDownClosed != null)
            {
                // As with DropDown, the sender is the inner combo box.
                this.DropDownClosed(sender, e);
            }
        }

        private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (this.DrawItem != null)
            {
                // The combo box's owner-draw arguments are passed through unchanged with this
                // control as sender, so the handler draws into the combo box's item bounds.
                this.DrawItem(this, e);
            }
        }

        #endregion

        #region チェックボックスのシャドーイング
        /// <summary>
        /// Checkedプロパティが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Checkedプロパティが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;

        private void CheckInput_CheckedChanged(object sender, EventArgs e)
        {
            // Checked again because the checkbox can be disposed and set to null when CheckVisible
            // goes false.
            if (this.m_CheckBox != null)
            {
                if (this.CheckedChanged != null)
                {
                    // Raised with this control as sender for every change of the checkbox: a user
                    // click, a caption click, the Checked setter, or the automatic tick from the
                    // combo box events above.
                    this.CheckedChanged(this, e);
                }
            }
        }
        #endregion

        #endregion

        #endregion

    }
}
