/*
 * Combines two TormetoCodeSet inputs into a From–To range control. A "～" label sits between them,
 * and either a title label or an enclosing group box serves as the caption. Most settings are
 * written to both code sets and read back from the From side. Each child event is re-raised with
 * this control as sender, sometimes after extra steps such as copying From into an empty To.
 * Nothing is laid out until OnHandleCreated builds the ControlSizeUnit; from then on UpdateLayout
 * picks the group-box, labeled-line or plain arrangement, and SetGroupVisible moves the code sets
 * and range label between this control and the group box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCAfW用共通コードセット範囲コントロールクラスです。
    /// </summary>
    /// <remarks>
    /// コードセット範囲コントロールです。
    /// </remarks>
    [ToolboxBitmap(typeof(UserControl))]
    public class TormetoRangeCodeSet : UserControl, ILabeledLine, IAutoTopMargin
    {
        #region コンポーネント
        /// <summary>
        /// Caption frame used in the group-box and labeled-line modes; it is docked to fill this
        /// control, and while visible it is the parent of both code sets and the range label.
        /// </summary>
        private TormetoGroupBox groupRange;
        /// <summary>
        /// Start of the range; many shared settings are read back from this side only, so its value
        /// stands for both.
        /// </summary>
        private TormetoCodeSet FromCodeSet;
        /// <summary>
        /// End of the range; it receives a copy of the From code and name after From validates, if
        /// it is still empty at that moment.
        /// </summary>
        private TormetoCodeSet ToCodeSet;
        /// <summary>
        /// Caption shown instead of the group box in plain mode; clicking it sends focus into the
        /// range, and it hosts the help button.
        /// </summary>
        private TormetoLabel labelTitle;
        /// <summary>
        /// The "～" separator between From and To; its width sets the gap between them and is
        /// derived from MaxRangeLength during layout.
        /// </summary>
        private Label labelRange;
        private System.ComponentModel.Container components;

        /// <summary>
        /// コンポーネントを初期化します。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupRange = new TormetoGroupBox();
            this.labelRange = new System.Windows.Forms.Label();
            this.labelTitle = new TormetoLabel();
            this.FromCodeSet = new TormetoCodeSet();
            this.ToCodeSet = new TormetoCodeSet();
            this.groupRange.SuspendLayout();
            this.SuspendLayout();
            //
            // groupRange
            //
            this.groupRange.Controls.Add(this.labelRange);
            this.groupRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupRange.Location = new System.Drawing.Point(0, 0);
            this.groupRange.Name = "groupRange";
            this.groupRange.Size = new System.Drawing.Size(576, 72);
            this.groupRange.TabIndex = 0;
            this.groupRange.TabStop = false;
            this.groupRange.Text = "CodeSet";
            //
            // labelRange
            //
            this.labelRange.Location = new System.Drawing.Point(314, 38);
            this.labelRange.Name = "labelRange";
            this.labelRange.Size = new System.Drawing.Size(27, 20);
            this.labelRange.TabIndex = 3;
            this.labelRange.Text = "～";
            this.labelRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // labelTitle
            //
            this.labelTitle.AutoTextSize = false;
            this.labelTitle.Location = new System.Drawing.Point(3, 39);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(93, 19);
            this.labelTitle.TabIndex = 1;
            this.labelTitle.Text = "CodeSet";
            this.labelTitle.UseDisabledColor = false;
            this.labelTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelTitle_MouseDown);
            //
            // FromCodeSet
            //
            this.FromCodeSet.GroupBoxVisible = false;
            this.FromCodeSet.Location = new System.Drawing.Point(112, 24);
            this.FromCodeSet.MaxLabelLength = 0;
            this.FromCodeSet.Name = "FromCodeSet";
            this.FromCodeSet.Size = new System.Drawing.Size(162, 20);
            this.FromCodeSet.TabIndex = 2;
            this.FromCodeSet.Text = "CodeSetFrom";
            this.FromCodeSet.CodeTextValidating += new System.ComponentModel.CancelEventHandler(this.tormetoCodeSet1_CodeTextValidating);
            this.FromCodeSet.CodeTextValidating2 += new System.EventHandler<ValidatingEventArgs>(this.FromCodeSet_CodeTextValidating2);
            this.FromCodeSet.CodeTextChanged += new System.EventHandler(this.tormetoCodeSet1_CodeTextChanged);
            this.FromCodeSet.Leave += new System.EventHandler(this.tormetoCodeSet1_Leave);
            this.FromCodeSet.ReturnPress += new System.EventHandler(this.tormetoCodeSet1_ReturnPress);
            this.FromCodeSet.CodeTextEnter += new System.EventHandler(this.tormetoCodeSet1_CodeTextEnter);
            this.FromCodeSet.ClickReferButton += new System.EventHandler(this.tormetoCodeSet1_ClickReferButton);
            this.FromCodeSet.CodeTextValidated += new System.EventHandler(this.tormetoCodeSet1_CodeTextValidated);
            this.FromCodeSet.CodeTextLeave += new System.EventHandler(this.tormetoCodeSet1_CodeTextLeave);
            //
            // ToCodeSet
            //
            this.ToCodeSet.GroupBoxVisible = false;
            this.ToCodeSet.Location = new System.Drawing.Point(360, 24);
            this.ToCodeSet.MaxLabelLength = 0;
            this.ToCodeSet.Name = "ToCodeSet";
            this.ToCodeSet.Size = new System.Drawing.Size(162, 20);
            this.ToCodeSet.TabIndex = 4;
            this.ToCodeSet.Text = "CodeSetTo";
            this.ToCodeSet.CodeTextValidating += new System.ComponentModel.CancelEventHandler(this.tormetoCodeSet2_CodeTextValidating);
            this.ToCodeSet.CodeTextValidating2 += new System.EventHandler<ValidatingEventArgs>(this.ToCodeSet_CodeTextValidating2);
            this.ToCodeSet.CodeTextChanged += new System.EventHandler(this.tormetoCodeSet2_CodeTextChanged);
            this.ToCodeSet.ReturnPress += new System.EventHandler(this.tormetoCodeSet2_ReturnPress);
            this.ToCodeSet.CodeTextEnter += new System.EventHandler(this.tormetoCodeSet2_CodeTextEnter);
            this.ToCodeSet.ClickReferButton += new System.EventHandler(this.tormetoCodeSet2_ClickReferButton);
            this.ToCodeSet.CodeTextValidated += new System.EventHandler(this.tormetoCodeSet2_CodeTextValidated);
            this.ToCodeSet.CodeTextLeave += new System.EventHandler(this.tormetoCodeSet2_CodeTextLeave);
            //
            // TormetoRangeCodeSet
            //
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.FromCodeSet);
            this.Controls.Add(this.ToCodeSet);
            this.Controls.Add(this.groupRange);
            this.Name = "TormetoRangeCodeSet";
            this.Size = new System.Drawing.Size(576, 72);
            this.groupRange.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true; the base call then
            // disposes the child controls still in the Controls collections, including a check box
            // or help button created at run time.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region イベント定義（TORMETO）
        /// <summary>
        /// From参照ボタンがクリックされたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("From参照ボタンがクリックされたときに発生します。")]
        public event EventHandler ClickFromReferButton;

        /// <summary>
        /// From参照ボタンがクリックされたときに発生します。（フラグ付き）
        /// </summary>
        [Category("TORMETO")]
        [Description("From参照ボタンがクリックされたときに発生します。（フラグ付き）")]
        public event EventHandler<CancelEventArgs> ClickFromReferButton2;

        /// <summary>
        /// To参照ボタンがクリックされたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("To参照ボタンがクリックされたときに発生します。")]
        public event EventHandler ClickToReferButton;

        /// <summary>
        /// To参照ボタンがクリックされたときに発生します。（フラグ付き）
        /// </summary>
        [Category("TORMETO")]
        [Description("To参照ボタンがクリックされたときに発生します。（フラグ付き）")]
        public event EventHandler<CancelEventArgs> ClickToReferButton2;

        /// <summary>
        /// Fromコード文字列が変更された場合に発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Fromコード文字列が変更された場合に発生します。")]
        public event EventHandler FromCodeTextChanged;

        /// <summary>
        /// Toコード文字列が変更された場合に発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Toコード文字列が変更された場合に発生します。")]
        public event EventHandler ToCodeTextChanged;

        /// <summary>
        /// Fromコード文字列テキストボックスが入力されると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Fromコード文字列テキストボックスが入力されると発生します。")]
        public event EventHandler FromCodeTextEnter;

        /// <summary>
        /// Toコード文字列テキストボックスが入力されると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Toコード文字列テキストボックスが入力されると発生します。")]
        public event EventHandler ToCodeTextEnter;

        /// <summary>
        /// Fromコード文字列テキストボックスがコントロールを離れると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Fromコード文字列テキストボックスがコントロールを離れると発生します。")]
        public event EventHandler FromCodeTextLeave;

        /// <summary>
        /// Toコード文字列テキストボックスがコントロールを離れると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Toコード文字列テキストボックスがコントロールを離れると発生します。")]
        public event EventHandler ToCodeTextLeave;

        /// <summary>
        /// Fromコード文字列テキストボックスが検証を行っているときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Fromコード文字列テキストボックスが検証を行っているときに発生します。")]
        public event CancelEventHandler FromCodeTextValidating;

        /// <summary>
        /// Toコード文字列テキストボックスが検証を行っているときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Toコード文字列テキストボックスが検証を行っているときに発生します。")]
        public event CancelEventHandler ToCodeTextValidating;

        /// <summary>
        /// Fromコード文字列テキストボックスの検証が終了すると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Fromコード文字列テキストボックスの検証が終了すると発生します。")]
        public event EventHandler FromCodeTextValidated;

        /// <summary>
        /// Toコード文字列テキストボックスの検証が終了すると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Toコード文字列テキストボックスの検証が終了すると発生します。")]
        public event EventHandler ToCodeTextValidated;

        /// <summary>
        /// Fromコードセットでリターンキーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Fromコードセットでリターンキーが押されたときに発生します。")]
        public event EventHandler FromCodeSetReturnPress;

        /// <summary>
        /// Toコードセットでリターンキーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Toコードセットでリターンキーが押されたときに発生します。")]
        public event EventHandler ToCodeSetReturnPress;

        /// <summary>
        /// CheckedChangedプロパティが変更されるときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("CheckedChangedプロパティが変更されるときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Fromコード文字列テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。
        /// </summary>
        [Category("TORMETO")]
        [Description("Fromコード文字列テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。")]
        public event EventHandler<ValidatingEventArgs> FromCodeTextValidating2;

        /// <summary>
        /// Toコード文字列テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。
        /// </summary>
        [Category("TORMETO")]
        [Description("Toコード文字列テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。")]
        public event EventHandler<ValidatingEventArgs> ToCodeTextValidating2;
        #endregion

        #region イベント処理（TORMETO）
        /// <summary>
        /// Relays a click on the From refer button. Subscribers choose one of two styles: the plain
        /// event, which only notifies, or the flagged event, which decides where focus goes next.
        /// </summary>
        private void tormetoCodeSet1_ClickReferButton(object sender, EventArgs e)
        {
            // The plain event fires only when no flagged handler exists, so subscribing to both
            // means only ClickFromReferButton2 is raised.
            if (ClickFromReferButton != null && ClickFromReferButton2 == null)
            {
                ClickFromReferButton(this, e);
            }
            if (ClickFromReferButton2 != null)
            {
                // Fresh args start with Cancel false, so a flagged handler that leaves Cancel
                // alone lets focus move on to To.
                CancelEventArgs f = new CancelEventArgs();
                ClickFromReferButton2(this, f);

                if (f.Cancel)
                {
                    // A cancelled click keeps the user in From and selects its code text for
                    // retyping.
                    FromCodeSet.SelectAllCodeText();
                }
                else
                {
                    // An accepted click advances focus to the To code set, the next field of the
                    // range.
                    ToCodeSet.Focus();
                }
            }
        }

        /// <summary>
        /// Same two-style relay for the To refer button; only the accepted branch differs, because
        /// To is the last field of the range.
        /// </summary>
        private void tormetoCodeSet2_ClickReferButton(object sender, EventArgs e)
        {
            if (ClickToReferButton != null && ClickToReferButton2 == null)
            {
                ClickToReferButton(this, e);
            }
            if (ClickToReferButton2 != null)
            {
                CancelEventArgs f = new CancelEventArgs();
                ClickToReferButton2(this, f);

                if (f.Cancel)
                {
                    ToCodeSet.SelectAllCodeText();
                }
                else
                {
                    // With no field after To, an accepted click hands focus onward through
                    // ControlTool.SelectNextControl, passing this range control rather than the To
                    // code set.
                    ControlTool.SelectNextControl(this, true);
                }
            }
        }

        /// <summary>
        /// Re-raises the From text change with this control as sender. When the check box is shown,
        /// it then checks the box, so that typing a code also selects the range.
        /// </summary>
        private void tormetoCodeSet1_CodeTextChanged(object sender, EventArgs e)
        {
            if (FromCodeTextChanged != null)
            {
                FromCodeTextChanged(this, e);
            }
            // m_CheckBox is non-null whenever m_CheckVisible is true, because the CheckVisible
            // setter creates and removes the two together.
            if (m_CheckVisible && m_CheckBox != null)
            {
                if (m_CheckBox.Checked == false)
                {
                    // Example: typing a character into From while the box is unchecked raises
                    // FromCodeTextChanged, then turns the box on, which in turn raises this
                    // control's CheckedChanged. An already checked box is left untouched.
                    m_CheckBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// Mirror of the From text-change handler for the To side, including the automatic check.
        /// </summary>
        private void tormetoCodeSet2_CodeTextChanged(object sender, EventArgs e)
        {
            if (ToCodeTextChanged != null)
            {
                ToCodeTextChanged(this, e);
            }
            if (m_CheckVisible && m_CheckBox != null)
            {
                if (m_CheckBox.Checked == false)
                {
                    m_CheckBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// Forwards the focus-enter notification of the From code text with this control as sender.
        /// </summary>
        private void tormetoCodeSet1_CodeTextEnter(object sender, EventArgs e)
        {
            if (FromCodeTextEnter != null)
            {
                FromCodeTextEnter(this, e);
            }
        }

        /// <summary>
        /// Forwards the To focus-enter notification with this control as sender.
        /// </summary>
        private void tormetoCodeSet2_CodeTextEnter(object sender, EventArgs e)
        {
            if (ToCodeTextEnter != null)
            {
                ToCodeTextEnter(this, e);
            }
        }

        /// <summary>
        /// Forwards the From code text leave notification.
        /// </summary>
        private void tormetoCodeSet1_CodeTextLeave(object sender, EventArgs e)
        {
            if (FromCodeTextLeave != null)
            {
                FromCodeTextLeave(this, e);
            }
        }

        /// <summary>
        /// Forwards the To code text leave notification.
        /// </summary>
        private void tormetoCodeSet2_CodeTextLeave(object sender, EventArgs e)
        {
            if (ToCodeTextLeave != null)
            {
                ToCodeTextLeave(this, e);
            }
        }

        /// <summary>
        /// The same CancelEventArgs instance is passed on, so a subscriber that sets Cancel cancels
        /// the From code set's own validation.
        /// </summary>
        private void tormetoCodeSet1_CodeTextValidating(object sender, CancelEventArgs e)
        {
            if (FromCodeTextValidating != null)
            {
                FromCodeTextValidating(this, e);
            }
        }

        /// <summary>
        /// To-side counterpart: the args object is shared, so Cancel flows straight back to the To
        /// code set.
        /// </summary>
        private void tormetoCodeSet2_CodeTextValidating(object sender, CancelEventArgs e)
        {
            if (ToCodeTextValidating != null)
            {
                ToCodeTextValidating(this, e);
            }
        }

        /// <summary>
        /// After From validates, a valid non-empty From code is copied, together with its name,
        /// into an empty To, so a single entry becomes a one-value range.
        /// </summary>
        private void tormetoCodeSet1_CodeTextValidated(object sender, EventArgs e)
        {
            // All three conditions must hold: From has text, To is empty, and From's code is not
            // flagged invalid. Example: From "0010" with To "" gives To "0010"; if To already
            // holds "0020", nothing is copied.
            if (FromCodeText != string.Empty && ToCodeText == string.Empty
                && FromCodeSet.IsInvalidCode == false)
            {
                // The copy goes through the public ToCodeText and ToNameText setters, which skip
                // the assignment when the value is unchanged.
                this.ToCodeText = FromCodeText;
                this.ToNameText = FromNameText;
            }
            // The event is raised after the copy, so its subscribers already see the filled-in To
            // values.
            if (FromCodeTextValidated != null)
            {
                FromCodeTextValidated(this, e);
            }
        }

        /// <summary>
        /// No copy runs in the other direction; To's validation is only forwarded.
        /// </summary>
        private void tormetoCodeSet2_CodeTextValidated(object sender, EventArgs e)
        {
            if (ToCodeTextValidated != null)
            {
                ToCodeTextValidated(this, e);
            }
        }

        /// <summary>
        /// Forwards the Return key press in From with this control as sender.
        /// </summary>
        private void tormetoCodeSet1_ReturnPress(object sender, EventArgs e)
        {
            if (FromCodeSetReturnPress != null)
            {
                FromCodeSetReturnPress(this, e);
            }
        }

        /// <summary>
        /// Forwards the Return key press in To with this control as sender.
        /// </summary>
        private void tormetoCodeSet2_ReturnPress(object sender, EventArgs e)
        {
            if (ToCodeSetReturnPress != null)
            {
                ToCodeSetReturnPress(this, e);
            }
        }

        /// <summary>
        /// チェックボックスの状態が変化した時に発生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Relays the dynamic check box's change as this control's CheckedChanged; the box
            // exists only while CheckVisible is true.
            if (m_CheckBox != null)
            {
                if (CheckedChanged != null)
                {
                    CheckedChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Clicking the title acts like clicking into the range: focus goes to the first enabled
        /// code set, and a shown check box toggles.
        /// </summary>
        private void labelTitle_MouseDown(object sender, MouseEventArgs e)
        {
            // Focus is first moved to the title label, and the rest runs only if focus ended up
            // inside this control.
            if (this.Enabled)
            {
                this.labelTitle.Focus();
            }
            if (this.ContainsFocus)
            {
                // From is preferred; To gets focus only when From is disabled, as
                // FromToCodeSetEnable.To arranges. With both disabled, no code set is focused, but
                // the check box still toggles.
                if (FromCodeSet.Enabled)
                {
                    FromCodeSet.Focus();
                }
                else if (ToCodeSet.Enabled)
                {
                    ToCodeSet.Focus();
                }

                // Each title click flips the check box, so two clicks leave it as it was.
                if (m_CheckVisible)
                {
                    m_CheckBox.Checked = !m_CheckBox.Checked;
                }
            }
        }

        private void tormetoCodeSet1_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Relays the From validating event that carries the cause of validation. Subscribers of
        /// FromCodeTextValidating2 get the original args; otherwise the plain
        /// FromCodeTextValidating is raised with new CancelEventArgs, and its Cancel is copied
        /// back.
        /// </summary>
        private void FromCodeSet_CodeTextValidating2(object sender, ValidatingEventArgs e)
        {
            if (FromCodeTextValidating2 != null)
            {
                FromCodeTextValidating2(this, e);
            }
            else if (FromCodeTextValidating != null)
            {
                // Example: with only FromCodeTextValidating subscribed and its handler setting
                // Cancel to true, e.Cancel becomes true, and the From code set sees a failed
                // validation.
                CancelEventArgs c = new CancelEventArgs();
                FromCodeTextValidating(this, c);
                e.Cancel = c.Cancel;
            }
        }

        /// <summary>
        /// To-side version of the same fallback from the detailed event to the plain validating
        /// event.
        /// </summary>
        private void ToCodeSet_CodeTextValidating2(object sender, ValidatingEventArgs e)
        {
            if (ToCodeTextValidating2 != null)
            {
                ToCodeTextValidating2(this, e);
            }
            else if (ToCodeTextValidating != null)
            {
                CancelEventArgs c = new CancelEventArgs();
                ToCodeTextValidating(this, c);
                e.Cancel = c.Cancel;
            }
        }
        #endregion

        #region コンストラクタ（TormetoRangeCodeSet）
        /// <summary>
        /// These defaults match the DefaultValue attributes of AutoTextSize and
        /// RangeGroupBoxVisible, so the group-box mode is the starting layout.
        /// </summary>
        private bool m_AutoTextSize = true;
        private bool m_RangeGroupBoxVisible = true;
        /// <summary>
        /// Default code width in characters, matching MaxCodeLength's DefaultValue of 4; it feeds
        /// the design-time range calculation.
        /// </summary>
        private int m_MaxCodeLength = 4;
        /// <summary>
        /// Name width in characters for both code sets; it is also part of the design-time minimum
        /// range length.
        /// </summary>
        private int m_NameLength = 20;
        /// <summary>
        /// Width of the title label in characters; layout converts it to pixels with
        /// ControlSizeUnit.GetLabelWidth.
        /// </summary>
        private int m_LabelLength = 20;

        /// <summary>
        /// 共通コードセット範囲コントロールクラスのコンストラクタです。
        /// </summary>
        /// <remarks>
        /// コードセット入力コントロールです。
        /// </remarks>
        public TormetoRangeCodeSet()
        {
            // InitializeComponent adds both code sets and the range label directly to this
            // control; SetGroupVisible, with the default true, then moves them into the group box.
            InitializeComponent();

            SetGroupVisible(RangeGroupBoxVisible);

            // The inner code sets are put into the states named by this control's DefaultValue
            // attributes: all characters allowed, no filter, no extra allow or deny lists and no
            // zero fill.
            FromCodeSet.AllowCodeTextFlags = AllowTextFlags.All;
            ToCodeSet.AllowCodeTextFlags = AllowTextFlags.All;

            FromCodeSet.FilterCodeTextFlags = AllowTextFlags.None;
            ToCodeSet.FilterCodeTextFlags = AllowTextFlags.None;

            FromCodeSet.AllowCodeChars = null;
            ToCodeSet.AllowCodeChars = null;

            FromCodeSet.DenyCodeChars = null;

            ToCodeSet.DenyCodeChars = null;

            FromCodeSet.FillZeroFlag = false;

            ToCodeSet.FillZeroFlag = false;

            // The title label takes the shared default label colours, border and gradient.
            labelTitle.ForeColor = DefaultLabelStyle.ForeColor;
            labelTitle.BackColor = DefaultLabelStyle.BackColor;
            labelTitle.BorderStyle = DefaultLabelStyle.BorderStyle;
            labelTitle.GradientMode = DefaultLabelStyle.GradientMode;
            
            labelTitle.TopAlign = false;

            // A zero margin matches the DefaultValue declared on the Margin property.
            this.Margin = new Padding(0);

            // MaxRangeLength is still 0 here, so this call leaves the stored range length at 0 in
            // both design and run mode.
            SetOptimumRangeLength(MaxRangeLength);

            // No size unit exists yet, so this call returns at once; the first real layout happens
            // in OnHandleCreated.
            UpdateLayout();
        }

         #endregion

        #region コントロールの自動サイズ調整（TormetoRangeCodeSet）
        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうかです。
        /// </summary>
        /// <value><c>true</c> = 自動調整する; <c>false</c> = 自動調整しない</value>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(true)]
        public bool AutoTextSize
        {
            get
            {
                return m_AutoTextSize;
            }
            set
            {
                // Layout is redone only on a real change; while the flag is true, UpdateLayout
                // derives height and width from the inner controls.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region コントロールのテキスト（TormetoRangeCodeSet）
        /// <summary>
        /// コードレンジのテキストです。
        /// </summary>
        /// <value>入力したいテキスト</value>
        [Category("PCA表示")]
        [Description("コードレンジグループボックス（または、見出しラベル）のテキスト")]
        [DefaultValue("")]
        public string RangeGroupBoxText
        {
            get
            {
                return groupRange.Text;
            }
            set
            {
                // The group box and the title label always share one text, so the caption survives
                // switching between group-box and plain mode. The change check compares against
                // the group box only.
                if (groupRange.Text != value)
                {
                    groupRange.Text = value;
                    labelTitle.Text = value;
                }
            }
        }

        /// <summary>
        /// Fromコードセットのテキストを設定／取得する
        /// </summary>
        /// <value>入力したいテキスト</value>
        [Category("PCA表示")]
        [Description("Fromコードセットグループボックス（または、見出しラベル）のテキスト")]
        [DefaultValue("CodeSetFrom")]
        public string FromGroupBoxText
        {
            get
            {
                return FromCodeSet.Text;
            }
            set
            {
                // Sets the From code set's own Text; the To side has a separate property.
                if (FromCodeSet.Text != value)
                {
                    FromCodeSet.Text = value;
                }
            }
        }

        /// <summary>
        /// Toコードセットのテキストを設定／取得する
        /// </summary>
        /// <value>入力したいテキスト</value>
        [Category("PCA表示")]
        [Description("Toコードセットグループボックス（または、見出しラベル）のテキスト")]
        [DefaultValue("CodeSetTo")]
        public string ToGroupBoxText
        {
            get
            {
                return ToCodeSet.Text;
            }
            set
            {
                if (ToCodeSet.Text != value)
                {
                    ToCodeSet.Text = value;
                }
            }
        }

        /// <summary>
        /// Fromコードの文字列を取得・設定する
        /// </summary>
        /// <value>入力したい文字列</value>
        [Category("PCA表示")]
        [Description("Fromコード文字列")]
        [DefaultValue("")]
        public string FromCodeText
        {
            get
            {
                return FromCodeSet.CodeText;
            }
            set
            {
                // Null is rejected with TormetoArgumentException; pass string.Empty to clear the
                // code.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }

                // An equal value is not reassigned, so this property triggers nothing for it.
                if (FromCodeSet.CodeText != value)
                {
                    FromCodeSet.CodeText = value;
                }
            }
        }

        /// <summary>
        /// Toコードの文字列を取得・設定する
        /// </summary>
        /// <value>入力したい文字列</value>
        [Category("PCA表示")]
        [Description("Toコード文字列")]
        [DefaultValue("")]
        public string ToCodeText
        {
            get
            {
                return ToCodeSet.CodeText;
            }
            set
            {
                // Same null rule as FromCodeText; tormetoCodeSet1_CodeTextValidated goes through
                // this setter when copying From into To.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }
                if (ToCodeSet.CodeText != value)
                {
                    ToCodeSet.CodeText = value;
                }
            }
        }

        /// <summary>
        /// Fromの名称（見出し）の文字列を取得・設定する
        /// </summary>
        /// <value>入力したい文字列</value>
        [Category("PCA表示")]
        [Description("From名称文字列")]
        [DefaultValue("")]
        public string FromNameText
        {
            get
            {
                return FromCodeSet.NameText;
            }
            set
            {
                // Null names are rejected in the same way as null codes.
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }
                if (FromCodeSet.NameText != value)
                {
                    FromCodeSet.NameText = value;
                    // Repaints this control after the name changes.
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Toの名称（見出し）の文字列を取得・設定する
        /// </summary>
        /// <value>入力したい文字列</value>
        [Category("PCA表示")]
        [Description("To名称文字列")]
        [DefaultValue("")]
        public string ToNameText
        {
            get
            {
                return ToCodeSet.NameText;
            }
            set
            {
                if (value == null)
                {
                    throw new TormetoArgumentException();
                }
                if (ToCodeSet.NameText != value)
                {
                    ToCodeSet.NameText = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region コードレンジグループボックス表示／非表示（TormetoRangeCodeSet）
        /// <summary>
        /// コードレンジをグループボックスで囲むかどうかです。
        /// </summary>
        /// <value>>使用する場合はtrue、使用しない場合はfalse</value>
        [Category("PCA表示")]
        [Description("コードレンジをグループボックスで囲むかどうか")]
        [DefaultValue(true)]
        public bool RangeGroupBoxVisible
        {
            get
            {
                return m_RangeGroupBoxVisible;
            }
            set
            {
                if (m_RangeGroupBoxVisible != value)
                {
                    // Turning the group box on or off first reparents the code sets and swaps the
                    // group box with the title label.
                    m_RangeGroupBoxVisible = value;
                    SetGroupVisible(value);
                    if (m_RangeGroupBoxVisible)
                    {
                        // Group-box mode excludes the other decorations: the labeled line, check
                        // box and help button are switched off, which disposes any check box or
                        // help button that exists.
                        LabeledLineVisible = false;
                        CheckVisible = false;
                        HelpEnabled = false;
                    }
                    // Layout runs after the dependent flags are cleared. Name-label borders are
                    // then recomputed, and they stay off whenever the range group box is shown.
                    UpdateLayout();
                    UpdateRangeBorder();
                }
            }
        }
        #endregion

        #region コードセットグループボックス表示／非表示（TormetoRangeCodeSet）
        private bool m_FromToGroupBoxVisible;

        /// <summary>
        /// コードセット単体をグループボックスで囲むかどうかです。
        /// </summary>
        /// <value>>使用する場合はtrue、使用しない場合はfalse</value>
        [Category("PCA表示")]
        [Description("コードセットをグループボックスで囲むかどうか")]
        [DefaultValue(false)]
        public bool FromToGroupBoxVisible
        {
            get
            {
                return m_FromToGroupBoxVisible;
            }
            set
            {
                if (m_FromToGroupBoxVisible != value)
                {
                    // Each code set gets its own frame. The group-box mode height then becomes
                    // FromCodeSet.Height * 8 / 5, and name-label borders are suppressed while the
                    // frames are shown.
                    m_FromToGroupBoxVisible = value;
                    FromCodeSet.GroupBoxVisible = value;
                    ToCodeSet.GroupBoxVisible = value;
                    UpdateLayout();
                    UpdateRangeBorder();
                }
            }
        }
        #endregion

        #region LabeledLine表示／非表示（TormetoRangeCodeSet）
        private bool m_LabeledLineVisible;

        /// <summary>
        /// TormetoLabeledLine風に描画するかどうかです。
        /// </summary>
        /// <value>true = 表示する; false = 表示しない</value>
        [Category("PCA表示")]
        [Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。")]
        [DefaultValue(false)]
        public bool LabeledLineVisible
        {
            get
            {
                return m_LabeledLineVisible;
            }
            set
            {
                // Returning early on an unchanged value avoids re-running SetTopMargin and layout.
                if (m_LabeledLineVisible == value)
                {
                    return;
                }

                m_LabeledLineVisible = value;
                // Labeled-line mode reuses the group box as the container but draws it as a line,
                // so the group box is made visible and the code sets are moved into it.
                if (m_LabeledLineVisible)
                {
                    // 表示/非表示は、GroupBoxVisibleの役割
                    if (RangeGroupBoxVisible == false)
                    {
                        // The group box is made visible here, and m_RangeGroupBoxVisible is then
                        // cleared directly rather than through its setter. This keeps the group
                        // box shown while UpdateLayout treats the control as being in labeled-line
                        // mode.
                        SetGroupVisible(true);
                    }
                    // GroupBoxではなくPcaLabeledLineで囲む
                    m_RangeGroupBoxVisible = false;
                    // As in group-box mode, labeled-line mode allows no check box and no help
                    // button.
                    CheckVisible = false;
                    HelpEnabled = false;
                }
                // The group box itself switches its drawing style. Turning the mode off changes
                // only this style; the group box is hidden later, when UpdateLayout falls to plain
                // mode and calls SetGroupVisible(false).
                groupRange.LabeledLineVisible = value;
                // The top margin is reapplied because AutoTopMargin depends on this mode. Before
                // the handle exists there is no size unit, and this step is skipped.
                if (m_SizeUnit != null)
                {
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight); // for AutoTopMargin
                }
                UpdateLayout();
                UpdateRangeBorder();
            }
        }
        #endregion
        
        #region 自動でTopMarginを設定／非表示（TormetoRangeCodeSet）
        private bool m_AutoTopMargin = true;

        /// <summary>
        /// 自動でTopマージン値を設定するかどうかです。
        /// </summary>
        /// <value>true = 表示する; false = 表示しない</value>
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
        [DefaultValue(true)]
        public bool AutoTopMargin
        {
            get
            {
                // Outside labeled-line mode this always reports false, whatever was stored. The
                // stored value, true by default, takes effect again when the mode is turned on.
                if (LabeledLineVisible == false)
                {
                    return false;
                }
                return m_AutoTopMargin;
            }
            set
            {
                if (m_AutoTopMargin == value)
                {
                    return;
                }

                m_AutoTopMargin = value;
                // Reapplies the top margin with the current base height once the handle, and with
                // it the size unit, exists.
                if (m_SizeUnit != null)
                {
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight); // for AutoTopMargin
                }
            }
        }
        #endregion

        #region 入力可能コード文字フラグの組み合わせ（TormetoRangeCodeSet）
        /// <summary>
        /// 入力可能コード文字フラグの組み合わせを設定／取得する
        /// </summary>
        /// <value>入力可能コード文字フラグの組み合わせ</value>
        [Category("PCA動作")]
        [Description("入力可能コード文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "All")]
        public AllowTextFlags AllowCodeTextFlags
        {
            get
            {
                // Reads From only; the setter writes both sides, so the two stay equal as long as
                // they are changed through this control.
                return FromCodeSet.AllowCodeTextFlags;
            }
            set
            {
                FromCodeSet.AllowCodeTextFlags = value;
                ToCodeSet.AllowCodeTextFlags = value;
            }
        }
        #endregion

        #region フィルターコード文字フラグの組み合わせ（TormetoRangeCodeSet）
        /// <summary>
        /// フィルターしてはいけないコード文字フラグの組み合わせを設定／取得する
        /// </summary>
        /// <value>フィルターコード文字フラグの組み合わせ</value>
        [Category("PCA動作")]
        [Description("フィルターコード文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "None")]
        public AllowTextFlags FilterCodeTextFlags
        {
            get
            {
                // Same pattern: From answers for both sides, and both sides are written.
                return FromCodeSet.FilterCodeTextFlags;
            }
            set
            {
                FromCodeSet.FilterCodeTextFlags = value;
                ToCodeSet.FilterCodeTextFlags = value;
            }
        }
        #endregion

        #region 入力可能コード文字配列（TormetoRangeCodeSet）
        /// <summary>
        /// AllowCodeTextFlagsで指定出来ない入力を許可するコード文字の一覧を設定／取得する
        /// </summary>
        /// <value>入力可能コード文字リスト</value>
        [Category("PCA動作")]
        [Description("入力可能コード文字の組み合わせ（配列）\nこのプロパティ設定はAllowCodeTextFlagsプロパティより優先されます。\nまた、このプロパティ設定よりDenyCodeCharsプロパティが優先されます。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] AllowCodeChars
        {
            get
            {
                // Reads the From side; the setter gives both sides the same value. Null, the
                // constructor's setting, is the declared default.
                return FromCodeSet.AllowCodeChars;
            }
            set
            {
                FromCodeSet.AllowCodeChars = value;
                ToCodeSet.AllowCodeChars = value;
            }
        }
        #endregion

        #region 入力不可能コード文字配列（TormetoRangeCodeSet）
        /// <summary>
        /// 入力を許可しないコード文字の一覧を設定／取得する
        /// </summary>
        /// <value>入力不可能コード文字リスト</value>
        [Category("PCA動作")]
        [Description("入力不可能コード文字の組み合わせ（配列）\nこのプロパティ設定はAllowCodeTextFlagsプロパティより優先されます。\nまた、このプロパティ設定はAllowCodeCharsプロパティより優先されます。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] DenyCodeChars
        {
            get
            {
                return FromCodeSet.DenyCodeChars;
            }
            set
            {
                FromCodeSet.DenyCodeChars = value;
                ToCodeSet.DenyCodeChars = value;
            }
        }
        #endregion

        #region ０詰めフラグ（TormetoRangeCodeSet）
        /// <summary>
        /// ０詰めをするかどうかです。
        /// </summary>
        /// <value>使用する場合はtrue、使用しない場合はfalse</value>
        [Category("PCA動作")]
        [Description("０詰めするかどうかです。")]
        [DefaultValue(false)]
        public bool FillZeroFlag
        {
            get
            {
                return FromCodeSet.FillZeroFlag;
            }
            set
            {
                // Zero fill is switched for both sides together; the constructor starts it off.
                FromCodeSet.FillZeroFlag = value;
                ToCodeSet.FillZeroFlag = value;
            }
        }
        #endregion

        #region 見出しラベルの幅を決定するコード文字数（TormetoRangeCodeSet）
        /// <summary>
        /// コードレンジの見出しラベルで出力することのできる文字数を指定する。
        /// </summary>
        /// <value>最大文字数（単位文字数）</value>
        [Category("PCA動作")]
        [Description("コードレンジの出力可能な見出し文字数（半角ベース）\n見出しラベルの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(int), "20")]
        public int MaxLabelLength
        {
            get
            {
                return m_LabelLength;
            }
            set
            {
                // The accepted range is 0 to 128 inclusive; 129 or -1 throws
                // TormetoArgumentException and keeps the old value.
                if (value < 0 || value > 128)
                {
                    throw new TormetoArgumentException();
                }
                if (m_LabelLength != value)
                {
                    // The title label's own text limit is kept in step; in plain mode,
                    // UpdateInnerControlLayout sizes the label from this count via GetLabelWidth.
                    labelTitle.MaxTextLength = value;
                    m_LabelLength = value;
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region コードテキストの幅を決定するコード文字数（TormetoRangeCodeSet）
        /// <summary>
        /// コードテキストボックスで入力することのできる文字数を指定する。
        /// コードテキストボックスの幅を決定するのに使用される。
        /// </summary>
        /// <value>最大文字数（単位文字数）</value>
        [Category("PCA動作")]
        [Description("コードテキストの幅を決定するコード文字数（半角ベース）\nコード入力テキストボックスの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(int), "4")]
        public int MaxCodeLength
        {
            get
            {
                return m_MaxCodeLength;
            }
            set
            {
                // The accepted range is 1 to 260; zero is rejected here, unlike the other length
                // properties.
                if (value <= 0 || value > 260)
                {
                    throw new TormetoArgumentException();
                }
                if (m_MaxCodeLength != value)
                {
                    m_MaxCodeLength = value;
                    FromCodeSet.MaxCodeLength = value;
                    ToCodeSet.MaxCodeLength = value;
                    // The code width is one input to the design-time minimum range length, so that
                    // length is recomputed before the new layout.
                    SetOptimumRangeLength(MaxRangeLength);
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region 制限文字数（TormetoRangeCodeSet）
        /// <summary>
        /// コードテキストボックスで入力することのできるコード文字数を指定する。
        /// </summary>
        /// <value>最大文字数（単位文字数）</value>
        [Category("PCA動作")]
        [Description("コードセットの入力可能なコード文字数（半角ベース）")]
        [DefaultValue(0)]
        public int LimitLength
        {
            get
            {
                return FromCodeSet.LimitLength;
            }
            set
            {
                // Compared against From only; no range check is made here.
                if (FromCodeSet.LimitLength != value)
                {
                    FromCodeSet.LimitLength = value;
                    ToCodeSet.LimitLength = value;
                }
            }
        }
        #endregion

        #region コードセットの名称の幅を決定する文字数（TormetoRangeCodeSet）
        /// <summary>
        /// コードセットの名称ラベルで出力することのできる文字数を指定する。
        /// </summary>
        /// <value>最大文字数（単位文字数）</value>
        [Category("PCA動作")]
        [Description("コードセットの出力可能な名称文字数（半角ベース）\n名称出力ラベルの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(20)]
        public int MaxNameLength
        {
            get
            {
                return m_NameLength;
            }
            set
            {
                // The accepted range is 0 to 512; a change also feeds the design-time minimum
                // range length.
                if (value < 0 || value > 512)
                {
                    throw new TormetoArgumentException();
                }
                if (m_NameLength != value)
                {
                    m_NameLength = value;
                    FromCodeSet.MaxNameLength = value;
                    ToCodeSet.MaxNameLength = value;
                    SetOptimumRangeLength(MaxRangeLength);
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region 見出しラベルの幅を決定するコード文字数（TormetoRangeCodeSet）
        private int m_TextLength;

        /// <summary>
        /// コードセットの見出しラベルで出力することのできる文字数を指定する。
        /// </summary>
        /// <value>最大文字数（単位文字数）</value>
        [Category("PCA動作")]
        [Description("コードセットの出力可能な見出し文字数（半角ベース）\n見出しラベルの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(0)]
        public int MaxTextLength
        {
            get
            {
                return m_TextLength;
            }
            set
            {
                // The accepted range is 0 to 32. This sets the inner code sets' own
                // MaxLabelLength, not the range title label, which MaxLabelLength controls.
                if (value < 0 || value > 32)
                {
                    throw new TormetoArgumentException();
                }
                if (m_TextLength != value)
                {
                    m_TextLength = value;
                    FromCodeSet.MaxLabelLength = value;
                    ToCodeSet.MaxLabelLength = value;
                    SetOptimumRangeLength(MaxRangeLength);
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region レンジ文字数（TormetoRangeCodeSet)
        /// <summary>
        /// Effective range length used by layout; at design time it may exceed the requested value.
        /// </summary>
        private int m_MaxRangeLength;
        /// <summary>
        /// Length last requested through MaxRangeLength; SetOptimumRangeLength compares the
        /// design-time minimum against it.
        /// </summary>
        private int m_DesignLength;

        /// <summary>
        /// FROMコントロール～TOコントロールまでの文字数を設定または参照する
        /// </summary>
        /// <value>最大文字数</value>
        [Category("PCA動作")]
        [Description("FROMコントロール～TOコントロールまでの幅(半角ベース)になります。")]
        [DefaultValue(0)]
        public int MaxRangeLength
        {
            get
            {
                return m_MaxRangeLength;
            }
            set
            {
                // The old value is kept to decide whether layout must run, because
                // SetOptimumRangeLength may store something other than the requested value.
                int oldValue = m_MaxRangeLength;

                // m_DesignLength remembers what was asked for; later changes to the code, name or
                // text lengths recompute the stored range length from it.
                m_DesignLength = value;
                // Example at design time with default lengths (text 0, code 4, name 20): asking
                // for 10 stores 64, so reading MaxRangeLength returns 64, while asking for 100
                // stores 100. At run time the request is stored unchanged.
                SetOptimumRangeLength(value);

                if (m_MaxRangeLength != oldValue)
                {
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region タイトルヘッダ位置の取得
        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置です。")]
        [DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleLeft")]
        public System.Drawing.ContentAlignment TextAlign
        {
            get
            {
                return labelTitle.TextAlign;
            }
            set
            {
                // Applies to the title label only; the code sets' labels use TextAlignCodeSet.
                labelTitle.TextAlign = value;
            }
        }
        #endregion

        #region コードテキストボックスの隣に配置されたラベルのテキスト配置を取得する
        /// <summary>
        /// コードテキストボックスの隣に配置されたラベルのテキスト配置を取得または設定します。 
        /// </summary>
        [Category("PCA表示")]
        [Description("コードセットに付随するラベルのテキストの配置です。")]
        [DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleLeft")]
        public System.Drawing.ContentAlignment TextAlignCodeSet
        {
            get
            {
                return FromCodeSet.TextAlign;
            }
            set
            {
                FromCodeSet.TextAlign = value;
                ToCodeSet.TextAlign = value;
            }
        }
        #endregion

        #region 名称のテキスト配置を取得する
        private CodeSetTextAlignment m_NameTextAlignment;

        /// <summary>
        /// 名称文字列の配置種類を設定／取得する
        /// </summary>
        /// <value>名称ラベルの配置種類</value>
        [Category("PCA表示")]
        [Description("名称文字列の配置種類")]
        [DefaultValue(typeof(CodeSetTextAlignment), "Left")]
        public CodeSetTextAlignment NameTextAlignment
        {
            get
            {
                return m_NameTextAlignment;
            }
            set
            {
                if (m_NameTextAlignment != value)
                {
                    m_NameTextAlignment = value;
                    FromCodeSet.NameTextAlignment = value;
                    ToCodeSet.NameTextAlignment = value;
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region コード入力テキストボックスのテキスト配置を取得する
        private HorizontalAlignment m_CodeTextAlignment;

        /// <summary>
        /// コード入力テキストボックスのテキスト配置種類を設定／取得する
        /// </summary>
        /// <value>コード入力テキストボックスのテキスト配置種類</value>
        [Category("PCA表示")]
        [Description("コード入力テキストボックスのテキスト配置種類を設定します。")]
        [DefaultValue(typeof(HorizontalAlignment), "Left")]
        public HorizontalAlignment CodeTextAlignment
        {
            get
            {
                return m_CodeTextAlignment;
            }
            set
            {
                if (m_CodeTextAlignment != value)
                {
                    // Unlike NameTextAlignment, this change does not rerun layout.
                    m_CodeTextAlignment = value;
                    FromCodeSet.CodeTextAlignment = m_CodeTextAlignment;
                    ToCodeSet.CodeTextAlignment = m_CodeTextAlignment;
                }
            }
        }
        #endregion

        #region FromToの有効状態（コードセット）
        private FromToCodeSetEnable m_FromToCodeSetEnable;

        /// <summary>
        /// FromToコードセットの有効状態を設定／取得する
        /// </summary>
        /// <value>有効状態</value>
        [Category("PCA動作")]
        [Description("FromToコードセットの有効状態")]
        [DefaultValue(typeof(FromToCodeSetEnable), "Both")]
        public FromToCodeSetEnable FromToCodeSetEnable
        {
            get
            {
                return m_FromToCodeSetEnable;
            }
            set
            {
                if (m_FromToCodeSetEnable != value)
                {
                    m_FromToCodeSetEnable = value;

                    // Both enables both sides, From disables To, and To disables From; a value
                    // matching none of the three leaves both Enabled states as they were.
                    if (m_FromToCodeSetEnable == FromToCodeSetEnable.Both)
                    {
                        FromCodeSet.Enabled = true;
                        ToCodeSet.Enabled = true;
                    }
                    else if (m_FromToCodeSetEnable == FromToCodeSetEnable.From)
                    {
                        FromCodeSet.Enabled = true;
                        ToCodeSet.Enabled = false;
                    }
                    else if (m_FromToCodeSetEnable == FromToCodeSetEnable.To)
                    {
                        FromCodeSet.Enabled = false;
                        ToCodeSet.Enabled = true;
                    }

                    // Besides the relayout, the enabled state decides where a title click sends
                    // focus in labelTitle_MouseDown.
                    this.UpdateLayout();
                }
            }
        }
        #endregion

        #region コードレンジのテキスト色(コードレンジ)
        /// <summary>
        /// コントロールのテキスト色を設定または参照する
        /// </summary>
        /// <value>テキスト色</value>
        [Category("PCA表示")]
        [Description("コードレンジのテキスト色")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color TextForeColor
        {
            get
            {
                return this.groupRange.ForeColor;
            }
            set
            {
                // One colour is pushed to all five visible parts; the getter reports the group
                // box's colour.
                this.groupRange.ForeColor = value;
                this.labelTitle.ForeColor = value;
                this.labelRange.ForeColor = value;
                this.FromCodeSet.ForeColor = value;
                this.ToCodeSet.ForeColor = value;
            }
        }
        #endregion

        #region コードレンジの背景色(コードレンジ)
        /// <summary>
        /// 背景の色を設定または参照する
        /// </summary>
        /// <value>背景色</value>
        [Category("PCA表示")]
        [Description("コードレンジの背景色")]
        [DefaultValue(typeof(Color), "Control")]
        public Color TextBackColor
        {
            get
            {
                return this.groupRange.BackColor;
            }
            set
            {
                // The title label keeps its own background, which the constructor took from
                // DefaultLabelStyle; only the group box, the separator and the code sets change.
                this.groupRange.BackColor = value;
                this.labelRange.BackColor = value;
                this.FromCodeSet.BackColor = value;
                this.ToCodeSet.BackColor = value;

                this.UpdateLayout();
            }
        }
        #endregion

        #region FromTo領域の背景色(コントロール)
        /// <summary>
        /// コントロールの背景色を設定または参照する
        /// </summary>
        /// <value>コントロールの背景色</value>
        [Category("PCA表示")]
        [Description("FromTo名称文字列領域の背景色")]
        [DefaultValue(typeof(Color), "Control")]
        public Color NameTextBackColor
        {
            get
            {
                return this.FromCodeSet.NameTextBackColor;
            }
            set
            {
                // OnBackColorChanged also routes this control's BackColor here, so changing
                // BackColor recolours both name areas.
                this.FromCodeSet.NameTextBackColor = value;
                this.ToCodeSet.NameTextBackColor = value;

                this.UpdateLayout();
            }
        }
        #endregion

        #region 末尾の空白文字削除フラグ(コードセット)
        /// <summary>
        /// 末尾の空白文字削除フラグを設定／取得する
        /// </summary>
        /// <value>末尾の空白文字削除フラグ</value>
        /// <remarks>
        /// フォーカス得失時またはキーチェック時、末尾の空白文字を削除するかどうかを設定／取得する
        /// </remarks>
        [Category("PCA動作")]
        [Description("末尾の空白文字削除フラグ")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimEndMode
        {
            get
            {
                // The trimming flags follow the same read-From, write-both pattern.
                return FromCodeSet.TrimEndMode;
            }
            set
            {
                FromCodeSet.TrimEndMode = value;
                ToCodeSet.TrimEndMode = value;
            }
        }
        #endregion

        #region 先頭の空白文字削除フラグ(コードセット)
        /// <summary>
        /// 先頭の空白文字削除フラグを設定／取得する
        /// </summary>
        /// <value>先頭の空白文字削除フラグ</value>
        /// <remarks>
        /// フォーカス得失時またはキーチェック時、先頭の空白文字を削除するかどうかを設定／取得する
        /// </remarks>
        [Category("PCA動作")]
        [Description("先頭の空白文字削除フラグ")]
        [DefaultValue(typeof(bool), "false")]
        public bool TrimStartMode
        {
            get
            {
                return FromCodeSet.TrimStartMode;
            }
            set
            {
                FromCodeSet.TrimStartMode = value;
                ToCodeSet.TrimStartMode = value;
            }
        }
        #endregion

        #region  IMEモード
        private ImeMode m_ImeMode;
        private bool m_ImeInitFlag;

        /// <summary>
        /// 選択されたときのオブジェクトの IME 状態を決定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("選択されたときのオブジェクトの IME 状態を決定します。")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [Browsable(true)]
        public new ImeMode ImeMode
        {
            get
            {
                return m_ImeMode;
            }
            set
            {
                // The base control's ImeMode is set as well, while the getter returns the stored
                // copy.
                base.ImeMode = value;
                m_ImeMode = value;

                // The value reaches the code sets as their ImeDefault, which OnGotFocus applies as
                // their actual ImeMode; this push happens in the designer or while m_ImeInitFlag
                // is false.
                if (this.DesignMode || m_ImeInitFlag == false)
                {
                    FromCodeSet.ImeDefault = value;
                    ToCodeSet.ImeDefault = value;
                }
            }
        }
        #endregion

        #region デフォルトIMEモード
        /// <summary>
        /// デフォルトとなるIMEモードを設定／取得する
        /// </summary>
        /// <value>IMEモード状態</value>
        [Category("PCA動作")]
        [Description("デフォルトとなるIMEモード")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [ReadOnly(true)]
        public ImeMode ImeDefault
        {
            get
            {
                return FromCodeSet.ImeDefault;
            }
            set
            {
                // Writes both sides directly; OnGotFocus copies these defaults into each side's
                // ImeMode.
                FromCodeSet.ImeDefault = value;
                ToCodeSet.ImeDefault = value;
            }
        }
        #endregion

        #region チェックボックス表示（コントロール）
        private bool m_CheckVisible;
        private TormetoCheckBox m_CheckBox;
        private bool m_Checked;

        /// <summary>
        /// チェックボックスを表示するかどうかを設定または参照する
        /// </summary>
        /// <value>表示状態</value>
        [Category("PCA表示")]
        [Description("チェックボックスを表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool CheckVisible
        {
            get
            {
                return m_CheckVisible;
            }
            set
            {
                if (m_CheckVisible != value)
                {
                    // Showing the check box first switches off the group box and the labeled line.
                    // Each of those setters lays out before the box exists, so the final
                    // UpdateLayout below is what positions it.
                    m_CheckVisible = value;
                    if (m_CheckVisible)
                    {
                        RangeGroupBoxVisible = false;
                        LabeledLineVisible = false;

                        this.SuspendLayout();
                        // チェックボックスを動的に生成して、設定する
                        m_CheckBox = new TormetoCheckBox();
                        // The box starts at the origin with a fixed 21 by 20 size;
                        // UpdateInnerControlLayout later moves it to the row's left edge and
                        // matches its height to the code sets.
                        this.m_CheckBox.Location = new System.Drawing.Point(0, 0);
                        this.m_CheckBox.MaxTextLength = 3;
                        this.m_CheckBox.Name = "m_CheckBox";
                        this.m_CheckBox.Size = new System.Drawing.Size(21, 20);
                        this.m_CheckBox.TabIndex = 0;
                        // The box is not a tab stop, so Tab moves between the code sets without
                        // landing on it.
                        this.m_CheckBox.TabStop = false;
                        this.m_CheckBox.Text = "";
                        this.m_CheckBox.UseVisualStyleBackColor = true;

                        m_CheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
                        // Before the handle exists, a value stored earlier through Checked is
                        // carried over; after handle creation, a newly created box starts
                        // unchecked. Example: setting Checked to true and then CheckVisible to
                        // true during initialization gives a checked box.
                        if (this.IsHandleCreated == false)
                        {
                            m_CheckBox.Checked = m_Checked;
                        }

                        this.Controls.Add(this.m_CheckBox);
                        this.ResumeLayout(false);
                    }
                    else
                    {
                        // Hiding removes and disposes the box; Checked then reports false until
                        // the box is shown again.
                        if (m_CheckBox != null)
                        {
                            this.SuspendLayout();
                            // チェックボックスを削除する
                            this.Controls.Remove(this.m_CheckBox);
                            m_CheckBox.Dispose();
                            m_CheckBox = null;
                            this.ResumeLayout(false);
                        }
                    }
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region チェック状態（コントロール）
        /// <summary>
        /// チェック状態を設定／取得する
        /// </summary>
        /// <value>チェックが入っているかどうか</value>
        [Category("PCA表示")]
        [Description("コンポーネントがチェックされた状態かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool Checked
        {
            get
            {
                // Without a check box the range counts as unchecked, whatever m_Checked holds.
                if (m_CheckBox == null)
                {
                    return false;
                }
                else
                {
                    return m_CheckBox.Checked;
                }
            }
            set
            {
                // m_Checked is kept so that a value set before the box exists can be applied when
                // CheckVisible creates it.
                m_Checked = value;
                if (m_CheckBox != null)
                {
                    m_CheckBox.Checked = value;
                }
            }
        }
        #endregion

        #region レイアウト取得
        /// <summary>
        /// 参照ボタンの可視状態を設定または参照する
        /// </summary>
        /// <value>参照ボタンの可視状態</value>
        [Category("PCA表示")]
        [Description("参照ボタンを表示するかどうかを示します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool ReferButtonVisible
        {
            get
            {
                return FromCodeSet.ReferButtonVisible;
            }
            set
            {
                // Change detection reads From only; both buttons are switched together before the
                // relayout.
                if (FromCodeSet.ReferButtonVisible != value)
                {
                    FromCodeSet.ReferButtonVisible = value;
                    ToCodeSet.ReferButtonVisible = value;
                    UpdateLayout();
                }
            }
        }
        #endregion

        #region レンジ部分を境界線で囲う（コントロール）
        private bool m_RangeBorder;

        /// <summary>
        /// 範囲ラベルに境界線を描画するかどうかを示します。
        /// </summary>
        [Category("PCA表示")]
        [Description("範囲ラベルに境界線を描画するかどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool RangeBorder
        {
            get
            {
                return m_RangeBorder;
            }
            set
            {
                if (m_RangeBorder != value)
                {
                    // The flag affects two things: the name labels' borders, via
                    // UpdateRangeBorder, and the outer border that OnPaint draws, hence the
                    // repaint.
                    m_RangeBorder = value;
                    UpdateRangeBorder();
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region 参照ボタンのサイズを1ピクセル短くするかどうか
        /// <summary>
        /// 参照ボタンのサイズを1ピクセル短くするかどうかです。
        /// </summary>
        [Category("PCA配置")]
        [Description("参照ボタンのサイズを1ピクセル短くするかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool Shrink1Pixel
        {
            get
            {
                return FromCodeSet.Shrink1Pixel;
            }
            set
            {
                FromCodeSet.Shrink1Pixel = value;
                ToCodeSet.Shrink1Pixel = value;
            }
        }
        #endregion

        #region 参照ボタンの取得操作（Control）
        /// <summary>
        /// 参照ボタンを取得する
        /// </summary>
        /// <value>参照ボタン</value>
        [Browsable(false)]
        public Control FromReferButton
        {
            get
            {
                // Returns the From code set's button object itself; it is hidden from the property
                // grid.
                return FromCodeSet.ReferButton;
            }
        }

        /// <summary>
        /// 参照ボタンを取得する
        /// </summary>
        /// <value>参照ボタン</value>
        [Browsable(false)]
        public Control ToReferButton
        {
            get
            {
                return ToCodeSet.ReferButton;
            }
        }
        #endregion

        #region マージン（コントロール）
        /// <summary>
        /// コントロールの外余白すなわちコントロール間の間隔を設定または参照する
        /// </summary>
        /// <value>コントロールの外余白</value>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin { get { return base.Margin; } set { base.Margin = value; } }
        #endregion

        #region サイズ取得（Control）
        /// <summary>
        /// コントロールのサイズを設定または参照する
        /// </summary>
        /// <value>コントロールのサイズ</value>
        /// <remarks>
        /// AutoTextSizeがtrueの場合は、幅(Width)のみが変更できます。
        /// </remarks>
        [Category("PCA配置")]
        [Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        [DefaultValue(typeof(Size), "186,50")]
        [Browsable(true)]
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // With AutoTextSize, only the width is applied, and UpdateLayout sets the height.
                // Once the size unit exists, the SizeChanged from this assignment runs
                // UpdateLayout, which in auto mode also recomputes the width from ToCodeSet.Right.
                if (AutoTextSize == true)
                {
                    Width = value.Width;
                }
                else
                {
                    base.Size = value;
                }
            }
        }

        /// <summary>
        /// Hides Control.Height so that assignments are ignored entirely while AutoTextSize is
        /// true.
        /// </summary>
        [DefaultValue(typeof(int), "50")]
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (AutoTextSize == true) { return; }
                else { base.Height = value; }
            }
        }
        #endregion

        #region コードテキストのデータチェック（コードセット）
        /// <summary>
        /// Fromコードテキストのデータチェックを行なう
        /// </summary>
        /// <value>有効の場合はtrue、無効の場合はfalse</value>
        [Browsable(false)]
        public bool IsCodeTextFromModified
        {
            get
            {
                return FromCodeSet.IsCodeTextModified;
            }
        }

        /// <summary>
        /// Toコードテキストのデータチェックを行なう
        /// </summary>
        /// <value>有効の場合はtrue、無効の場合はfalse</value>
        [Browsable(false)]
        public bool IsCodeTextToModified
        {
            get
            {
                return ToCodeSet.IsCodeTextModified;
            }
        }
        #endregion

        #region エラー状態を有効/無効にする（From）
        /// <summary>
        /// エラー状態が有効かどうかを設定または参照する
        /// </summary>
        /// <value>有効の場合はtrue、無効の場合はfalse</value>
        [Category("PCA動作")]
        [Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ErrorEnabledFromCodeSet
        {
            get
            {
                // Error state is per side and not mirrored; From and To each have their own
                // property.
                return FromCodeSet.ErrorEnabled;
            }
            set
            {
                FromCodeSet.ErrorEnabled = value;
            }
        }
        #endregion

        #region エラー状態テキスト取得（From）
        /// <summary>
        /// エラー状態テキストを取得する
        /// </summary>
        /// <value>テキスト</value>
        [Category("PCA表示")]
        [Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        public string ErrorTextFromCodeSet
        {
            get
            {
                return FromCodeSet.ErrorText;
            }
            set
            {
                FromCodeSet.ErrorText = value;
            }
        }
        #endregion

        #region エラー状態を有効/無効にする（To）
        /// <summary>
        /// エラー状態が有効かどうかを設定または参照する
        /// </summary>
        /// <value>有効の場合はtrue、無効の場合はfalse</value>
        [Category("PCA動作")]
        [Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool ErrorEnabledToCodeSet
        {
            get
            {
                return ToCodeSet.ErrorEnabled;
            }
            set
            {
                ToCodeSet.ErrorEnabled = value;
            }
        }
        #endregion

        #region エラー状態テキスト取得（To）
        /// <summary>
        /// エラー状態テキストを取得する
        /// </summary>
        /// <value>テキスト</value>
        [Category("PCA表示")]
        [Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue(typeof(string), "")]
        public string ErrorTextToCodeSet
        {
            get
            {
                return ToCodeSet.ErrorText;
            }
            set
            {
                ToCodeSet.ErrorText = value;
            }
        }
        #endregion

        #region コードテキストボックスのデータチェック失敗時に元に戻す（コードセット）
        /// <summary>
        /// コードテキストボックスのデータチェック失敗時に、自動的に元に戻すかどうかです。
        /// </summary>
        /// <value><b>true</b>の場合は、元に戻す</value>
        [Category("PCA動作")]
        [Description("検証に失敗したテキストを自動的に元に戻すかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool AutoRestore
        {
            get
            {
                return FromCodeSet.AutoRestore;
            }
            set
            {
                FromCodeSet.AutoRestore = value;
                ToCodeSet.AutoRestore = value;
            }
        }
        #endregion

        #region ヘルプボタン
        private bool m_HelpEnabled;
        private TormetoHelpButton m_HelpButton;
        private IClientProcess m_ClientProcess;

        /// <summary>
        /// ヘルプボタンの表示有効状態を設定、取得する
        /// </summary>
        /// <value>有効状態</value>
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうか設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool HelpEnabled
        {
            get
            {
                return m_HelpEnabled;
            }
            set
            {
                // The request is stored and then overridden. With the group box or the labeled
                // line shown, the help button stays disabled, because it lives inside the title
                // label, which those modes hide.
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;
                    if (RangeGroupBoxVisible || LabeledLineVisible)
                    {
                        m_HelpEnabled = false;
                    }
                    if (m_HelpEnabled)
                    {
                        // The button is created once and reused until it is disabled; the current
                        // contents id and client process are copied to it on each enable.
                        if (m_HelpButton == null)
                        {
                            m_HelpButton = new TormetoHelpButton();
                        }
                        m_HelpButton.ContentsId = HelpContentsId;
                        m_HelpButton.ClientProcess = ClientProcess;

                        // Placing the button inside the title label makes its coordinates relative
                        // to the label, which UpdateHelpButtonLayout relies on.
                        labelTitle.Controls.Add(m_HelpButton);
                        UpdateHelpButtonLayout();
                    }
                    else
                    {
                        // Disabling removes and disposes the button, so a later enable creates a
                        // fresh one.
                        if (m_HelpButton != null)
                        {
                            labelTitle.Controls.Remove(m_HelpButton);
                            m_HelpButton.Dispose();
                            m_HelpButton = null;
                        }
                    }
                }
            }
        }

        private string m_HelpContentsId = string.Empty;
        /// <summary>
        /// ヘルプコンテンツIdを設定、取得する
        /// </summary>
        /// <value>ヘルプコンテンツIdを取得する</value>
        [Category("PCA表示")]
        [Description("ヘルプコンテンツIdを設定します。")]
        [DefaultValue(typeof(string), "")]
        public string HelpContentsId
        {
            get
            {
                return m_HelpContentsId;
            }
            set
            {
                // Stored even without a button, so that the next created button receives it.
                m_HelpContentsId = value;

                // ヘルプボタンが生成されている場合は、生成済みのヘルプボタンにも適用する
                if (m_HelpButton != null)
                {
                    m_HelpButton.ContentsId = m_HelpContentsId;
                }
            }
        }

        /// <summary>
        ///クライアントサイドプロセス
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
                // Same deferred handoff as HelpContentsId: kept here and applied to the button
                // whenever one exists.
                m_ClientProcess = value;
                if (m_HelpButton != null)
                {
                    m_HelpButton.ClientProcess = m_ClientProcess;
                }
            }
        }

        #endregion

        #region コントロールにフォーカスを移動する
        /// <summary>
        /// Fromコードテキストボックスにフォーカスを移動する
        /// </summary>
        public void FocusFrom()
        {
            FromCodeSet.Focus();
        }

        /// <summary>
        /// Toコードテキストボックスにフォーカスを移動する
        /// </summary>
        public void FocusTo()
        {
            ToCodeSet.Focus();
        }
        #endregion

        #region コードテキストボックスのバックアップ（コードセット）
        /// <summary>
        /// Fromコードテキストボックスのバックアップをとる
        /// </summary>
        public void BackupCodeTextFrom()
        {
            // Backup and restore act per side; restoring From does not touch To.
            FromCodeSet.BackupCodeText();
        }

        /// <summary>
        /// Toコードテキストボックスのバックアップをとる
        /// </summary>
        public void BackupCodeTextTo()
        {
            ToCodeSet.BackupCodeText();
        }
        #endregion

        #region コードテキストボックスの復元（コードセット）
        /// <summary>
        /// Fromコードテキストボックスのバックアップから復元する
        /// </summary>
        public void RestoreCodeTextFrom()
        {
            FromCodeSet.RestoreCodeText();
        }

        /// <summary>
        /// Toコードテキストボックスのバックアップから復元する
        /// </summary>
        public void RestoreCodeTextTo()
        {
            ToCodeSet.RestoreCodeText();
        }
        #endregion

        #region コードテキスト確定
        /// <summary>
        /// アクティブコントロールの文字列を確定させます
        /// </summary>
        public void CompleteCurrent()
        {
            // Outside group-box mode, a shown but unchecked check box leaves pending input
            // uncompleted.
            if (RangeGroupBoxVisible == false)
            {
                if (CheckVisible == true && Checked == false)
                {
                    return;
                }
            }

            // Only an active control that is a TormetoCodeSet is completed. Focus anywhere else
            // does nothing.
            TormetoCodeSet codeSet = this.ActiveControl as TormetoCodeSet;
            if (codeSet == null)
            {
                return;
            }

            // Only the active side is completed; the other code set keeps whatever it holds.
            codeSet.CompleteCodeText();
        }
        #endregion

        #region オーバーライド
        /// <summary>
        /// ハンドル作成時にサイズ単位を生成し、レイアウトを更新する
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // m_SizeUnit is created only here, from this control, so layout in character units
            // becomes possible only after the handle exists; a recreated handle builds a new unit.
            m_SizeUnit = new ControlSizeUnit(this);
            // This is the first pass that actually positions the inner controls.
            UpdateLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Layout is rerun at load; each pass recomputes all positions from the current state,
            // so repeating it gives the same result for unchanged settings.
            UpdateLayout();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Setting Bounds inside UpdateLayout raises SizeChanged again when the size differs,
            // so layout runs once more with the new size.
            UpdateLayout();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }

        /// <summary>
        /// 背景色の変更を名称文字列領域にも反映する
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Keeps the name areas matching the control background; NameTextBackColor's setter
            // also reruns layout.
            NameTextBackColor = this.BackColor;
        }

        /// <summary>
        /// フォーカス取得時にIMEモードをデフォルトに戻す
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Each time this control gains focus, the inner IME modes are reset to their defaults,
            // overwriting any mode the user switched to.
            FromCodeSet.ImeMode = FromCodeSet.ImeDefault;
            ToCodeSet.ImeMode = ToCodeSet.ImeDefault;
        }

        /// <summary>
        /// グループボックスを使用しない場合に、レンジ部分の境界線を描画する
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // No outer border is drawn while any group box frames the content, or while
            // RangeBorder is off; labeled-line mode counts as having no group box here.
            if (RangeGroupBoxVisible || FromToGroupBoxVisible)
            {
                return;
            }
            if (RangeBorder == false)
            {
                return;
            }

            // When visual styles are available, the border looks like a text box; otherwise a
            // solid ControlDark line is drawn around the client area.
            if (TextBoxRenderer.IsSupported)
            {
                TextBoxRenderer.DrawTextBox(e.Graphics, this.ClientRectangle, TextBoxState.Normal);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
        #endregion

        #region レイアウト
        /// <summary>
        /// Null until OnHandleCreated; both layout methods do nothing while it is null or reports a
        /// zero base width and height.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// グループボックスの表示／非表示を切り替え、コードセットの親コントロールを入れ替える
        /// </summary>
        /// <param name="groupboxVisible">グループボックスを表示する場合はtrue</param>
        private void SetGroupVisible(bool groupboxVisible)
        {
            // Exactly one caption element is active: the group box in group-box and labeled-line
            // modes, the title label in plain mode.
            groupRange.Enabled = groupboxVisible;
            groupRange.Visible = groupboxVisible;
            labelTitle.Enabled = !groupboxVisible;
            labelTitle.Visible = !groupboxVisible;

            // Layout of both containers is suspended while children move, so no intermediate
            // layout runs with only some controls moved.
            groupRange.SuspendLayout();
            this.SuspendLayout();

            // The check box and the title label never move; only From, the separator and To switch
            // parents.
            Control oldParent = groupboxVisible ? this : groupRange;
            Control newParent = groupboxVisible ? groupRange : this;
            Control[] rangeControls = new Control[] { FromCodeSet, labelRange, ToCodeSet };

            // 元の親コントロールから取り外す
            foreach (Control control in rangeControls)
            {
                // The Contains checks make the call repeatable: asking for the current state
                // leaves the controls where they are.
                if (oldParent.Controls.Contains(control))
                {
                    oldParent.Controls.Remove(control);
                }
            }
            // 新しい親コントロールに追加する
            foreach (Control control in rangeControls)
            {
                if (newParent.Controls.Contains(control) == false)
                {
                    newParent.Controls.Add(control);
                }
            }

            // ResumeLayout(false) skips an immediate layout; the callers position the controls
            // themselves afterwards.
            groupRange.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// デザイン時に、見出し・コード・名称の文字数から必要なレンジ文字数を求めて設定する
        /// </summary>
        /// <param name="rangeLength">指定されたレンジ文字数</param>
        private void SetOptimumRangeLength(int rangeLength)
        {
            // At run time the requested length is stored as is; the minimum is enforced only in
            // the designer.
            if (this.DesignMode == false)
            {
                m_MaxRangeLength = rangeLength;
                return;
            }
            // Zero is kept at design time too; UpdateInnerControlLayout treats it as a fixed
            // separator five base widths wide.
            if (rangeLength == 0)
            {
                m_MaxRangeLength = rangeLength;
                return;
            }

            // The minimum adds a part for each non-zero length, plus 11: text (MaxTextLength + 1)
            // * 2 + 1, code (MaxCodeLength + 1) * 2, name (MaxNameLength + 1) * 2 + 1. Example
            // with text 0, code 4 and name 20: 10 + 43 + 11 = 64.
            int optimumLength = 0;
            if (MaxTextLength != 0)
            {
                optimumLength = (MaxTextLength + 1) * 2 + 1;
            }
            if (MaxCodeLength != 0)
            {
                optimumLength += (MaxCodeLength + 1) * 2;
            }
            if (MaxNameLength != 0)
            {
                optimumLength += (MaxNameLength + 1) * 2 + 1;
            }
            optimumLength += 6;
            optimumLength += 5;

            // The comparison uses m_DesignLength, not rangeLength, so the stored value can fall
            // back. Example: a design length of 70 with the defaults stores 70; raising
            // MaxNameLength to 30 gives 10 + 63 + 11 = 84 and stores 84; returning it to 20 stores
            // 70 again.
            if (m_DesignLength >= optimumLength)
            {
                m_MaxRangeLength = m_DesignLength;
            }
            else
            {
                m_MaxRangeLength = optimumLength;
            }
        }

        /// <summary>
        /// 表示形態に応じてレイアウトを更新する
        /// </summary>
        private void UpdateLayout()
        {
            // Returns quietly before handle creation, or while the size unit reports no base size,
            // so callers can invoke it at any time.
            if (m_SizeUnit == null)
            {
                return;
            }
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            // Mode precedence: the group box wins over the labeled line, which wins over the plain
            // layout; the setters switch the other modes off when one is turned on.
            if (RangeGroupBoxVisible)
            {
                UpdateRangeGroupBoxVisibleLayout();
            }
            else if (LabeledLineVisible)
            {
                UpdateLabeledLineVisibleLayout();
            }
            else
            {
                UpdateGroupBoxInvisibleLayout();
            }
            // The help button is repositioned after every layout, because the title label's size
            // may have changed.
            UpdateHelpButtonLayout();
        }

        /// <summary>
        /// グループボックスを使用しない場合のレイアウト
        /// </summary>
        private void UpdateGroupBoxInvisibleLayout()
        {
            // Ensures that the group box is hidden and the range controls sit directly on this
            // control before they are positioned.
            if (groupRange.Enabled || groupRange.Visible)
            {
                SetGroupVisible(false);
            }

            Rectangle bounds = this.Bounds;
            if (AutoTextSize)
            {
                // With AutoTextSize, the control is exactly one code set high.
                bounds.Height = FromCodeSet.Height;
            }

            // The vertical offset puts 9/15 of the spare height above the row. Example: height 50
            // with a code set height of 20 gives 30 * 9 / 15 = 18; in auto size the spare height
            // is 0, so top is 0.
            int top = (bounds.Height - FromCodeSet.Height) * 9 / 15;
            int left = 0;
            int right = left;
            UpdateInnerControlLayout(top, left);

            if (AutoTextSize)
            {
                // Plain mode has no right margin: the control ends at To's right edge.
                bounds.Width = ToCodeSet.Right + right;
            }
            // Only the height and width were changed; Location is kept because bounds started as
            // this.Bounds.
            this.Bounds = bounds;
        }

        /// <summary>
        /// コードレンジをグループボックスで囲む場合のレイアウト
        /// </summary>
        private void UpdateRangeGroupBoxVisibleLayout()
        {
            // Shows the group box and moves the range into it when a previous mode left it hidden.
            if (groupRange.Enabled == false || groupRange.Visible == false)
            {
                SetGroupVisible(true);
            }

            Rectangle bounds = this.Bounds;
            if (AutoTextSize)
            {
                // With the per-side frames, the height is 8/5 of a code set height; otherwise it
                // is 5/2 of a control height. Example: ControlHeight 20 gives 50.
                if (FromToGroupBoxVisible)
                {
                    bounds.Height = FromCodeSet.Height * 8 / 5;
                }
                else
                {
                    bounds.Height = m_SizeUnit.ControlHeight * 5 / 2;
                }
            }

            // Same 9/15 split as in plain mode: height 50 with code sets 20 high gives a top of
            // 18.
            int top = (bounds.Height - FromCodeSet.Height) * 9 / 15;
            // The side margins are 3/5 of a control height, for example 12 pixels for
            // ControlHeight 20. Positions are inside the group box, which fills this control from
            // its origin.
            int left = m_SizeUnit.ControlHeight * 3 / 5;
            int right = left;
            UpdateInnerControlLayout(top, left);

            if (AutoTextSize)
            {
                bounds.Width = ToCodeSet.Right + right;
            }
            this.Bounds = bounds;
        }

        /// <summary>
        /// TormetoLabeledLine風に描画する場合のレイアウト
        /// </summary>
        private void UpdateLabeledLineVisibleLayout()
        {
            if (groupRange.Enabled == false || groupRange.Visible == false)
            {
                SetGroupVisible(true);
            }

            Rectangle bounds = this.Bounds;
            if (AutoTextSize)
            {
                // The control is one control height taller than the code sets; the band at the top
                // is where the labeled line is drawn, and top is set to its height.
                bounds.Height = FromCodeSet.Height + m_SizeUnit.ControlHeight;
            }

            int top = m_SizeUnit.ControlHeight;
            // The left indent is one base width; the right margin below reuses the group-box
            // mode's 3/5 of a control height.
            int left = m_SizeUnit.BaseWidth;
            UpdateInnerControlLayout(top, left);

            if (AutoTextSize)
            {
                bounds.Width = ToCodeSet.Right + m_SizeUnit.ControlHeight * 3 / 5;
            }
            this.Bounds = bounds;
        }

        /// <summary>
        /// チェックボックス・見出し・From・範囲ラベル・Toを左から順に配置する
        /// </summary>
        /// <param name="top">上端位置</param>
        /// <param name="left">左端位置</param>
        private void UpdateInnerControlLayout(int top, int left)
        {
            // A hidden group box means plain mode, where the check box and title label come first
            // in the row; in the other modes the group box carries the caption and From starts at
            // left.
            if (groupRange.Visible == false)
            {
                if (CheckVisible && m_CheckBox != null)
                {
                    m_CheckBox.Top = top;
                    m_CheckBox.Left = left;
                    m_CheckBox.Height = FromCodeSet.Height;
                    // Each placed element advances left to its right edge, so the next element
                    // starts flush against it.
                    left = m_CheckBox.Right;
                }
                labelTitle.Top = top;
                labelTitle.Height = FromCodeSet.Height;
                labelTitle.Left = left;
                // The title width comes from MaxLabelLength in characters, converted to pixels by
                // the size unit.
                labelTitle.Width = m_SizeUnit.GetLabelWidth(MaxLabelLength);
                left = labelTitle.Right;
            }

            FromCodeSet.Top = top;
            FromCodeSet.Left = left;

            int rangeLabelWidth;
            // MaxRangeLength 0 means a fixed separator five base widths wide, for example 35
            // pixels with a base width of 7.
            if (MaxRangeLength == 0)
            {
                rangeLabelWidth = m_SizeUnit.BaseWidth * 5;
            }
            else
            {
                // Otherwise the whole range spans GetControlWidth(MaxRangeLength) pixels, and the
                // separator takes what the two code sets leave. Example: 400 pixels with both code
                // sets 162 wide leaves 76; a negative remainder is clamped to 0, so To then
                // touches From.
                rangeLabelWidth = m_SizeUnit.GetControlWidth(MaxRangeLength) - (FromCodeSet.Width + ToCodeSet.Width);
                rangeLabelWidth = Math.Max(rangeLabelWidth, 0);
            }

            // The separator is inset one pixel at the top and bottom of the code set row.
            int padding = 1;
            labelRange.Top = FromCodeSet.Top + padding;
            labelRange.Height = FromCodeSet.Height - padding * 2;
            labelRange.Left = FromCodeSet.Right;
            labelRange.Width = rangeLabelWidth;

            // To shares From's top and starts at the separator's right edge, so moving From moves
            // the whole row.
            ToCodeSet.Top = FromCodeSet.Top;
            ToCodeSet.Left = labelRange.Right;
        }

        /// <summary>
        /// 名称ラベルの境界線の有無を更新する
        /// </summary>
        private void UpdateRangeBorder()
        {
            // Name-label borders appear only with RangeBorder on and neither the range group box
            // nor the per-side frames shown; labeled-line mode has RangeGroupBoxVisible false, so
            // it still gets them.
            bool nameLabelBorder = RangeBorder && RangeGroupBoxVisible == false && FromToGroupBoxVisible == false;
            FromCodeSet.NameLabelBorder = nameLabelBorder;
            ToCodeSet.NameLabelBorder = nameLabelBorder;
        }

        /// <summary>
        /// 見出しラベル右端にヘルプボタンを配置する
        /// </summary>
        private void UpdateHelpButtonLayout()
        {
            // Same guards as UpdateLayout, because HelpEnabled may call this before the size unit
            // exists.
            if (m_SizeUnit == null)
            {
                return;
            }
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;
            }

            if (m_HelpButton != null && HelpEnabled)
            {
                // The button is a square two pixels smaller than a control height, centred
                // vertically in the title label and one pixel in from its right edge. Example:
                // ControlHeight 20 and a label height of 20 give an 18-pixel button at top 1 and
                // left labelTitle.Width - 19.
                m_HelpButton.Width = m_HelpButton.Height = m_SizeUnit.ControlHeight - 2;
                m_HelpButton.Top = (labelTitle.Height - m_HelpButton.Height) / 2;
                m_HelpButton.Left = labelTitle.Width - m_HelpButton.Width - 1;
            }
        }
        #endregion
    }
}
