/*
 * Composite WinForms control that puts a caption label beside or above an input text box, and can
 * add a check box on the left and a help button inside the label. Most properties, methods and
 * events pass straight through: accessors read and write the inner TormetoTextBox or TormetoLabel,
 * and private handlers re-raise the text box's events with this control as the sender.
 * UpdateLayout handles all positioning and sizing, and the setters that change arrangement, size
 * or font call it. It does nothing until OnHandleCreated has built the ControlSizeUnit that
 * supplies font-based metrics. The check box and help button are created or disposed when
 * CheckVisible and HelpEnabled change.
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
    /// The toolbox shows the standard TextBox icon for this control, because the bitmap is taken
    /// from the TextBox type.
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class TormetoLabeledTextBox : UserControl, ISupportStatusMessage
    {
        /// <summary>
        /// Supplies control height, label width and base dimensions for layout. It stays null until
        /// OnHandleCreated, and UpdateLayout returns at once while it is null, so layout calls made
        /// during construction or designer property loading have no effect.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// Exists only while CheckVisible is true. Every member that touches it checks it against
        /// null first.
        /// </summary>
        private TormetoCheckBox m_CheckBox;
        /// <summary>
        /// Read only by the ImeMode setter. While it is false, each ImeMode assignment is also
        /// copied into the text box's ImeDefault.
        /// </summary>
        private bool m_ImeInitFlag;
        /// <summary>
        /// Created when HelpEnabled becomes true and hosted inside the label's Controls collection,
        /// so its coordinates are relative to the label. It is null while help is disabled.
        /// </summary>
        private TormetoHelpButton m_HelpButton;
        /// <summary>
        /// Container for designer-created components. Dispose releases it only when it is not null.
        /// </summary>
        private IContainer components = null;
        private TormetoLabel m_LabelText;
        private TormetoTextBox m_TextBox;

        /// <summary>
        /// InitializeComponent must run first, because every later line dereferences the
        /// m_LabelText and m_TextBox instances it creates.
        /// </summary>
        public TormetoLabeledTextBox()
        {
            this.InitializeComponent();

            // The label's colours, border and gradient start from the shared DefaultLabelStyle
            // values. LabelForeColor can override the colour later.
            m_LabelText.ForeColor = DefaultLabelStyle.ForeColor;
            m_LabelText.BackColor = DefaultLabelStyle.BackColor;
            m_LabelText.BorderStyle = DefaultLabelStyle.BorderStyle;
            m_LabelText.GradientMode = DefaultLabelStyle.GradientMode;

            // m_LabelTopAlign is still false here, so the label starts in side-by-side mode. The
            // LabelTopAlign setter's guard would skip the same assignment.
            m_LabelText.TopAlign = LabelTopAlign;
            // A zero margin matches the DefaultValue declared on the Margin property, so the
            // designer does not serialize it.
            this.Margin = new Padding(0);

            // DragDrop is wired here rather than in InitializeComponent. m_TextBox_DragDrop
            // re-raises it with this control as the sender.
            m_TextBox.DragDrop += new DragEventHandler(m_TextBox_DragDrop);
        }

        #region イベント処理

        /// <summary>
        /// リターンキーや方向キーで次のコントロールへ自動的にフォーカスが移動するときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーや方向キーで次のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoNext;

        /// <summary>
        /// リターンキーや方向キーで前のコントロールへ自動的にフォーカスが移動するときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーや方向キーで前のコントロールへ自動的にフォーカスが移動するときに発生します。")]
        public event EventHandler LeaveAutoPrevious;

        /// <summary>
        /// リターンキーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーが押されたときに発生します。")]
        public event EventHandler ReturnPress;

        /// <summary>
        /// リターンキーが押されたときに発生します。（フラグ付き）
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーが押されたときに発生します。（フラグ付き）")]
        public event EventHandler<CancelEventArgs> ReturnPress2;

        /// <summary>
        /// Ｆ８キーが押されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("Ｆ８キーが押されたときに発生します。")]
        public event EventHandler F8Press;

        /// <summary>
        /// テキストボックスのテキストが変更されたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスのテキストが変更されたときに発生します。")]
        [Browsable(true)]
        public event EventHandler TextChanged;

        /// <summary>
        /// テキストボックスがクリックされたときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスがクリックされたときに発生します。")]
        [Browsable(true)]
        public event EventHandler Click;

        /// <summary>
        /// IMEが確定したときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("IMEが確定したときに発生します。")]
        [Browsable(true)]
        public event ImeComposedEventHandler ImeComposed;

        /// <summary>
        /// CheckedChangedプロパティが変更されるときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("CheckedChangedプロパティが変更されるときに発生します。")]
        [Browsable(true)]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキストボックスが検証を行っているときに発生します。検証を行なうことになった原因も付加されています。")]
        public event EventHandler<ValidatingEventArgs> Validating2;

        /// <summary>
        /// テキスト入力部に対するドラッグ アンド ドロップ操作が完了したときに発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("テキスト入力部に対するドラッグ アンド ドロップ操作が完了したときに発生します。")]
        public event EventHandler<DragEventArgs> DragDrop;

        /// <summary>
        /// マウスポインターがコントロールの表示領域に入った時に発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("マウスポインターがコントロールの表示領域に入った時に発生します。")]
        [Browsable(true)]
        public new event EventHandler MouseEnter;  // マウスカーソルが入ったとき(独自定義する)

        /// <summary>
        /// マウスポインターがコントロールの表示領域から離れた時に発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("マウスポインターがコントロールの表示領域から離れた時に発生します。")]
        [Browsable(true)]
        public new event EventHandler MouseLeave;  // マウスカーソルが離れたとき(独自定義する)

        /// <summary>
        /// フォーカスを得る直前に発生します。
        /// </summary>
        public event EventHandler PreEnter;

        #endregion

        #region プロパティ

        /// <summary>
        /// 入力可能文字の組み合わせ（配列）
        /// このプロパティ設定はAllowTextFlagsプロパティより優先されます。
        /// また、このプロパティ設定よりDenyCharsプロパティが優先されます。
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("入力可能文字の組み合わせ（配列）\nこのプロパティ設定はAllowTextFlagsプロパティより優先されます。\nまた、このプロパティ設定よりDenyCharsプロパティが優先されます。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] AllowChars
        {
            // This control keeps no copy; the inner text box holds the value. Any precedence
            // between AllowChars, AllowTextFlags and DenyChars is whatever TormetoTextBox applies.
            get { return m_TextBox.AllowChars; }
            set { m_TextBox.AllowChars = value; }
        }

        /// <summary>
        /// 入力可能文字フラグの組み合わせ
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("入力可能文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "All")]
        public AllowTextFlags AllowTextFlags
        {
            get { return m_TextBox.AllowTextFlags; }
            set { m_TextBox.AllowTextFlags = value; }
        }

        /// <summary>
        /// 方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(Boolean), "true")]
        public Boolean AutoMoveFocus
        {
            // The inner text box decides when focus moves. This control only re-raises the
            // resulting LeaveAutoNext and LeaveAutoPrevious events.
            get { return m_TextBox.AutoMoveFocus; }
            set { m_TextBox.AutoMoveFocus = value; }
        }

        /// <summary>
        /// 上キー、下キーの入力により自動的にフォーカスを移動するかどうか
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("上キー、下キーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(Boolean), "true")]
        public Boolean AutoMoveFocusUpDown
        {
            get { return m_TextBox.AutoMoveFocusUpDown; }
            set { m_TextBox.AutoMoveFocusUpDown = value; }
        }

        /// <summary>
        /// Backing value for AutoTextSize, which starts as true. UpdateLayout reads it to choose
        /// between sizing the control to its children and sizing the children to the control.
        /// </summary>
        private bool m_AutoTextSize = true;
        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうか
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(Boolean), "true")]
        public Boolean AutoTextSize
        {
            get { return m_AutoTextSize; }
            set
            {
                // Assigning the current value does nothing, so no layout pass runs.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    // The flag reaches both children before UpdateLayout runs, so the layout pass
                    // measures them with their new sizing mode.
                    m_TextBox.AutoTextSize = value;
                    m_LabelText.AutoTextSize = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Backing value for LabelTopAlign. It also decides how MaxLine, MaxTextLength and
        /// MaxLabelLength treat the label.
        /// </summary>
        private bool m_LabelTopAlign;
        /// <summary>
        /// ラベルの配置をテキストボックスの上に表示
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA表示")]
        [Description("ラベルの配置をテキストボックスの上に表示")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean LabelTopAlign
        {
            get { return m_LabelTopAlign; }
            set
            {
                if (m_LabelTopAlign != value)
                {
                    m_LabelTopAlign = value;
                    m_LabelText.TopAlign = m_LabelTopAlign;
                    // When the label sits on top, it is held to one line and given the text box's
                    // character width, so both rows are equally wide. For example, MaxTextLength
                    // 20 gives the label MaxTextLength 20.
                    if (m_LabelTopAlign)
                    {
                        m_LabelText.MaxLine = 1;
                        m_LabelText.MaxTextLength = m_TextBox.MaxTextLength;
                    }
                    else
                    {
                        // Back beside the box, the label follows the text box's line count, so a
                        // three-line box gets a three-line label. Its MaxTextLength keeps the
                        // width it had while on top.
                        m_LabelText.MaxLine = m_TextBox.MaxLine;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Backing value for CheckVisible. Checked returns false while it is false, because no
        /// check box exists then.
        /// </summary>
        private bool m_CheckVisible = false;
        /// <summary>
        /// チェックボックスを表示するかどうか
        /// </summary>
        [Category("PCA表示")]
        [Description("チェックボックスを表示するかどうか")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean CheckVisible
        {
            get { return m_CheckVisible; }
            set
            {
                if (m_CheckVisible != value)
                {
                    m_CheckVisible = value;
                    if (m_CheckVisible)
                    {
                        // Layout is suspended while the new check box is configured and added, so
                        // the container does not lay out a half-built child.
                        this.SuspendLayout();
                        m_CheckBox = new TormetoCheckBox();
                        m_CheckBox.Location = new Point(0, 0);
                        m_CheckBox.MaxTextLength = 3;
                        m_CheckBox.Name = "m_CheckBox";
                        // The check box starts at a fixed 21 by 20 at the origin. UpdateLayout
                        // later moves it and reserves its width as the left column.
                        m_CheckBox.Size = new Size(21, 20);
                        m_CheckBox.TabIndex = 0;
                        // With TabStop off, Tab skips the check box. It is toggled by clicking it,
                        // by clicking the label, or by typing text.
                        m_CheckBox.TabStop = false;
                        m_CheckBox.Text = "";
                        m_CheckBox.UseVisualStyleBackColor = true;
                        // CheckBox_CheckedChanged re-raises the state change as this control's
                        // CheckedChanged event.
                        m_CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
                        // The stored m_Checked value is applied to the new check box only before
                        // the handle exists, as during designer loading. When the box is added at
                        // run time, this line leaves its initial state alone.
                        if (this.IsHandleCreated == false)
                        {
                            m_CheckBox.Checked = m_Checked;
                        }
                        this.Controls.Add(m_CheckBox);
                        this.ResumeLayout(false);
                    }
                    else
                    {
                        // Turning the check box off when none exists only leads on to the layout
                        // pass.
                        if (m_CheckBox != null)
                        {
                            this.SuspendLayout();
                            this.Controls.Remove(m_CheckBox);
                            // After disposal the field is set to null. From then on Checked
                            // returns false and layout reserves no check box column.
                            m_CheckBox.Dispose();
                            m_CheckBox = null;
                            this.ResumeLayout(false);
                        }
                    }
                    // Layout runs in both directions so the label and text box move right or left
                    // by the check box width.
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// フォーカスのない状態からクリックされた時に値を選択常態にするかどうか
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("フォーカスのない状態からクリックされた時に値を選択常態にするかどうか")]
        [DefaultValue(typeof(Boolean), "true")]
        public Boolean ClickSelectAll
        {
            // LabelText_Click also reads this flag to decide whether a label click selects the
            // text.
            get { return m_TextBox.ClickSelectAll; }
            set { m_TextBox.ClickSelectAll = value; }
        }

        /// <summary>
        /// 入力不可能文字の組み合わせ（配列）
        /// このプロパティ設定はAllowTextFlagsプロパティより優先されます。
        /// また、このプロパティ設定はAllowCharsプロパティより優先されます。
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("入力不可能文字の組み合わせ（配列）\nこのプロパティ設定はAllowTextFlagsプロパティより優先されます。\nまた、このプロパティ設定はAllowCharsプロパティより優先されます。")]
        [DefaultValue(typeof(char[]), "null")]
        public char[] DenyChars
        {
            get { return m_TextBox.DenyChars; }
            set { m_TextBox.DenyChars = value; }
        }

        /// <summary>
        /// ０詰めするかどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("０詰めするかどうかです。")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean FillZeroFlag
        {
            get { return m_TextBox.FillZeroFlag; }
            set { m_TextBox.FillZeroFlag = value; }
        }

        /// <summary>
        /// フィルター文字フラグの組み合わせ
        /// </summary>
        [Category("PCA動作")]
        [Description("フィルター文字フラグの組み合わせ")]
        [DefaultValue(typeof(AllowTextFlags), "None")]
        public AllowTextFlags FilterTextFlags
        {
            get { return m_TextBox.FilterTextFlags; }
            set { m_TextBox.FilterTextFlags = value; }
        }

        /// <summary>
        /// キーボードのフォーカスをこのコントロールが持っているかどうかを判断する値
        /// </summary>
        public Boolean Focused
        {
            get
            {
                // Hides Control.Focused. It returns true when any direct child (text box, label or
                // check box) has focus. The help button lives inside the label, so its focus is
                // not counted.
                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl.Focused)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// テキストボックスのテキストを表示するのに使用される前景色です。
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスのテキストを表示するのに使用される前景色です。")]
        [DefaultValue(typeof(Color), "WindowText")]
        public override Color ForeColor
        {
            // Only the text box colour changes. The label has its own colour, set through
            // LabelForeColor.
            get { return m_TextBox.ForeColor; }
            set { m_TextBox.ForeColor = value; }
        }

        /// <summary>
        /// Backing value returned by the ImeMode getter. The base ImeMode is also set on every
        /// assignment.
        /// </summary>
        private ImeMode m_ImeMode = ImeMode.NoControl;
        /// <summary>
        ///  選択されたときのオブジェクトの IME 状態を決定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("選択されたときのオブジェクトの IME 状態を決定します。")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [Browsable(true)]
        public new ImeMode ImeMode
        {
            get { return m_ImeMode; }
            set
            {
                // The value goes to the base control and to the backing field unconditionally, so
                // the getter always returns the last assignment.
                base.ImeMode = value;
                m_ImeMode = value;
                // In the designer, or while m_ImeInitFlag is false, the value also becomes the
                // text box's ImeDefault. OnGotFocus applies that mode each time this control gains
                // focus.
                if (this.DesignMode || m_ImeInitFlag == false)
                {
                    m_TextBox.ImeDefault = value;
                }
            }
        }

        /// <summary>
        /// デフォルトとなるIMEモード
        /// </summary>
        [Category("PCA動作")]
        [Description("デフォルトとなるIMEモード")]
        [DefaultValue(typeof(ImeMode), "NoControl")]
        [ReadOnly(true)]
        public ImeMode ImeDefault
        {
            // The property grid shows this as read-only, but code can still assign it. ImeMode may
            // overwrite the value on its next assignment.
            get { return m_TextBox.ImeDefault; }
            set
            {
                m_TextBox.ImeDefault = value;
            }
        }

        /// <summary>
        /// 連携するカナ入力コントロール
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("連携するカナ入力コントロール")]
        [DefaultValue(typeof(Control), "")]
        //ドロップダウンしていますがColor型にしておくと幸せになれなかったので
        public Control KanaPartner
        {
            // The getter returns whatever the inner text box holds. The setter accepts only null,
            // a TormetoTextBox, or another TormetoLabeledTextBox that is not this instance.
            get { return m_TextBox.KanaPartner; }
            set
            {
                // Null clears the partner. Apart from that, only TormetoTextBox or
                // TormetoLabeledTextBox are accepted, and anything else throws.
                if (value == null)
                {
                    m_TextBox.KanaPartner = null;
                    return;
                }
                else if (this.Equals(value))
                {
                    // 自分自身を連携先にすると、ユーザーコントロール内に無限ループができるので禁止
                    // EnableカスケードによるStackOverflow発生
                    throw new BaseFramework.TormetoException("自分自身を設定することはできません。");
                }
                else if ((value is TormetoTextBox) || (value is TormetoLabeledTextBox))
                {
                    // The partner is stored on the inner text box, which carries out the pairing.
                    m_TextBox.KanaPartner = value;
                }
                else
                {
                    throw new BaseFramework.TormetoException("サポート対象外のコントロールが設定されました。");
                }
            }
        }

        /// <summary>
        /// ラベルに関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルに関連付けられたテキストです。")]
        [DefaultValue(typeof(String), "")]
        public String LabelText
        {
            // The text is the label's own Text. The setter rejects null with
            // TormetoArgumentException but accepts an empty string.
            get { return m_LabelText.Text; }
            set
            {
                if (value == null)
                {
                    throw new BaseFramework.TormetoArgumentException();
                }
                m_LabelText.Text = value;
            }
        }

        /// <summary>
        /// ラベルのテキストの配置
        /// </summary>
        [Category("PCA表示")]
        [Description("ラベルのテキストの配置")]
        [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
        public ContentAlignment LabelTextAlign
        {
            get { return m_LabelText.TextAlign; }
            set { m_LabelText.TextAlign = value; }
        }

        /// <summary>
        /// ラベルに表示可能なテキスト文字数（半角ベース）
        /// ラベルの幅はこの文字数と現在のフォントから計算されます。
        /// </summary>
        [Category("PCA動作")]
        [Description("ラベルに表示可能なテキスト文字数（半角ベース）\nラベルの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(Int32), "20")]
        public Int32 MaxLabelLength
        {
            // Reads the label's MaxTextLength. While the label is on top, that value mirrors
            // MaxTextLength rather than the last value given here.
            get { return m_LabelText.MaxTextLength; }
            set
            {
                // In top-aligned mode the assigned value is ignored entirely, with no range check.
                // Side by side, values from 0 to 128 are accepted: 0 and 128 pass, while -1 or 129
                // throw TormetoArgumentException.
                if (LabelTopAlign == false)
                {
                    if (value < 0 || value > 128)
                    {
                        throw new BaseFramework.TormetoArgumentException();
                    }
                    if (m_LabelText.MaxTextLength != value)
                    {
                        m_LabelText.MaxTextLength = value;
                    }
                }
                // Layout runs even when the value was ignored or unchanged, because the fixed-size
                // side-by-side arrangement derives the label width from MaxLabelLength.
                UpdateLayout();
            }
        }

        /// <summary>
        /// 入力制限バイト数
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("入力制限バイト数")]
        [DefaultValue(typeof(Int32), "0")]
        public Int32 LimitLength
        {
            get { return m_TextBox.LimitLength; }
            set { m_TextBox.LimitLength = value; }
        }

        /// <summary>
        /// テキストボックスに入力(表示)可能な行数
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("テキストボックスに入力(表示)可能な行数")]
        [DefaultValue(typeof(Int32), "1")]
        public Int32 MaxLine
        {
            get { return m_TextBox.MaxLine; }
            set
            {
                // The line count goes to the text box. A side-by-side label follows it, while a
                // top label stays at the single line set by LabelTopAlign.
                if (m_TextBox.MaxLine != value)
                {
                    m_TextBox.MaxLine = value;
                    if (LabelTopAlign == false)
                    {
                        m_LabelText.MaxLine = value;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// テキストボックスに表示可能な文字数(半角ベース)
        /// テキストの幅はこの文字数と現在のフォントから計算されます。
        /// </summary>
        [Category("PCA動作")]
        [Description("テキストボックスに表示可能な文字数(半角ベース)\nテキストの幅はこの文字数と現在のフォントから計算されます。")]
        [DefaultValue(typeof(Int32), "20")]
        public Int32 MaxTextLength
        {
            get { return m_TextBox.MaxTextLength; }
            set
            {
                // The assignment is skipped when the value equals the current one. Otherwise the
                // new width passes to a top-aligned label so both rows stay equally wide, and
                // layout reruns.
                if (m_TextBox.MaxTextLength != value)
                {
                    m_TextBox.MaxTextLength = value;
                    if (LabelTopAlign)
                    {
                        m_LabelText.MaxTextLength = m_TextBox.MaxTextLength;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 複数行テキストボックスコントロールかどうか
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("複数行テキストボックスコントロールかどうか")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean Multiline
        {
            // The Size and Height setters and UpdateLayout read this value to decide whether the
            // height stays fixed to one control line.
            get { return m_TextBox.Multiline; }
            set { m_TextBox.Multiline = value; }
        }
        /// <summary>
        /// パスワードを入力したときに表示される文字を示します。
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA表示")]
        [Description("パスワードを入力したときに表示される文字を示します。")]
        [DefaultValue(typeof(Char), "")]
        public Char PasswordChar
        {
            get { return m_TextBox.PasswordChar; }
            set { m_TextBox.PasswordChar = value; }
        }

        /// <summary>
        /// テキストボックスのテキストが読み取り専用かどうかです。
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("テキストボックスのテキストが読み取り専用かどうかです。")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean ReadOnly
        {
            get { return m_TextBox.ReadOnly; }
            set { m_TextBox.ReadOnly = value; }
        }
        /// <summary>
        /// テキストボックスコントロールに表示するスクロールバーです。
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA表示")]
        [Description("テキストボックスコントロールに表示するスクロールバーです。")]
        [DefaultValue(typeof(ScrollBars), "None")]
        public ScrollBars ScrollBars
        {
            get { return m_TextBox.ScrollBars; }
            set { m_TextBox.ScrollBars = value; }
        }
        /// <summary>
        /// テキストボックスで現在選択されているテキストを示す値
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA表示")]
        [Description("テキストボックスで現在選択されているテキストを示す値")]
        [DefaultValue(typeof(String), "")]
        [Browsable(false)]
        public String SelectedText
        {
            get { return m_TextBox.SelectedText; }
            set { m_TextBox.SelectedText = value; }
        }

        /// <summary>
        /// テキストボックスで現在選択されているテキストの長さ
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA動作")]
        [Description("テキストボックスで現在選択されているテキストの長さ")]
        [DefaultValue(typeof(Int32), "0")]
        [Browsable(false)]
        public Int32 SelectionLength
        {
            get { return m_TextBox.SelectionLength; }
            set { m_TextBox.SelectionLength = value; }
        }
        /// <summary>
        /// テキストボックスで選択されているテキストの開始点
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA表示")]
        [Description("テキストボックスで選択されているテキストの開始点")]
        [DefaultValue(typeof(Int32), "0")]
        [Browsable(false)]
        public Int32 SelectionStart
        {
            get { return m_TextBox.SelectionStart; }
            set { m_TextBox.SelectionStart = value; }
        }

        /// <summary>
        /// テキストボックスに関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスに関連付けられたテキストです。")]
        [DefaultValue(typeof(String), "")]
        // Designerのシリアライズ目的で指定する(TrimModeによって、Setterが処理内容を変えるため自動生成を無効にする)
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public override String Text
        {
            // Text reads and writes the inner text box only, so any trimming or formatting that
            // box applies is reflected here. The label text is separate, in LabelText.
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value; }
        }

        /// <summary>
        /// テキストボックスの配置を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("テキストボックスの配置を取得または設定します。")]
        [DefaultValue(typeof(HorizontalAlignment), "Left")]
        public HorizontalAlignment TextAlign
        {
            get { return m_TextBox.TextAlign; }
            set { m_TextBox.TextAlign = value; }
        }
        /// <summary>
        /// テキストボックスのテキストを表示するのに使用される背景色です。
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        [Category("PCA表示")]
        [Description("テキストボックスのテキストを表示するのに使用される背景色です。")]
        [DefaultValue(typeof(Color), "Window")]
        public Color TextBackColor
        {
            // Only the text box background changes. This control's own BackColor and the label's
            // colours are unaffected.
            get { return m_TextBox.BackColor; }
            set { m_TextBox.BackColor = value; }
        }

        /// <summary>
        /// テキストボックスに入力されているテキストの長さ
        /// </summary>
        [Category("PCA動作")]
        [Description("テキストボックスに入力されているテキストの長さ")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 TextLength
        {
            // Read-only and hidden from the designer, because it is derived from the current text.
            get { return m_TextBox.TextLength; }
        }

        /// <summary>
        /// 末尾の空白文字を削除するかどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("末尾の空白文字を削除するかどうかです。")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean TrimEndMode
        {
            get { return m_TextBox.TrimEndMode; }
            set { m_TextBox.TrimEndMode = value; }
        }

        /// <summary>
        /// 先頭の空白文字を削除するかどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("先頭の空白文字を削除するかどうかです。")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean TrimStartMode
        {
            get { return m_TextBox.TrimStartMode; }
            set { m_TextBox.TrimStartMode = value; }
        }

        /// <summary>
        /// 複数行テキストボックスコントロールで必要に応じて自動的に次の行に折り返すかどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("複数行テキストボックスコントロールで必要に応じて自動的に次の行に折り返すかどうかです。")]
        [DefaultValue(typeof(Boolean), "true")]
        public Boolean WordWrap
        {
            get { return m_TextBox.WordWrap; }
            set { m_TextBox.WordWrap = value; }
        }

        /// <summary>
        /// テキストボックスコントロールに入力できる最大文字数を指定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("テキストボックスコントロールに入力できる最大文字数を指定します。")]
        [DefaultValue(typeof(Int32), "32767")]
        public Int32 MaxLength
        {
            // MaxLength limits how many characters can be entered. MaxTextLength separately
            // controls the displayed width in half-width characters.
            get { return m_TextBox.MaxLength; }
            set { m_TextBox.MaxLength = value; }
        }

        /// <summary>
        /// Remembers the requested check state so that a check box created later during
        /// initialization can adopt it.
        /// </summary>
        private bool m_Checked = false;
        /// <summary>
        /// チェックボックスのチェック状態
        /// </summary>
        [Category("PCA表示")]
        [Description("チェックボックスのチェック状態")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean Checked
        {
            // With no check box present, the getter reports false even if m_Checked was set to
            // true.
            get
            {
                if (m_CheckBox == null)
                {
                    return false;
                }
                return m_CheckBox.Checked;
            }
            set
            {
                    // The value is always stored and, when a check box exists, pushed to it. A
                    // real state change then reaches subscribers through CheckBox_CheckedChanged.
                    m_Checked = value;
                    if (m_CheckBox != null)
                    {
                        m_CheckBox.Checked = value;
                    }
                }
            }

        /// <summary>
        ///  マージンを取得または設定します。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            // Redeclared only to change the designer default to zero, matching the constructor.
            // Reading and writing go straight to the base Margin.
            get
            {
                return base.Margin;
            }
            set
            {
                base.Margin = value;
            }
        }

        /// <summary>
        /// コントロールのサイズです。
        /// AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。
        /// </summary>
        [Category("PCA配置")]
        [Description("コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        [DefaultValue(typeof(Size), "240, 20")]
        [Browsable(true)]
        public new Size Size
        {
            get
            {
                return base.Size;                 // 以前のサイズを返す。
            }
            set
            {
                // A single-line control that sizes itself keeps its computed height. Setting Size
                // to 300 by 60 there changes only the width to 300, and the resize triggers a
                // layout pass that recomputes the height.
                if (Multiline == false && AutoTextSize)
                {
                    // 単一行でサイズが自動調整される場合はHeightを無視する
                    this.Width = value.Width;      // Widthは常に変更可能
                }
                else
                {
                    base.Size = value;     // 基本クラスのSizeプロパティを設定する。
                }
            }
        }
        /// <summary>
        /// Redeclared so that height assignments follow the same rule as Size. Reading always
        /// returns the base height.
        /// </summary>
        [DefaultValue(typeof(Int32), "20")]
        public new Int32 Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // In single-line automatic mode the assignment is dropped. UpdateLayout writes
                // base.Height directly so that it can still change the height.
                if (Multiline == false && AutoTextSize)
                {
                    // サイズ自動調整で単一行の場合はHeightの設定を無視
                }
                else
                {
                    base.Height = value;     // 基本クラスのHeightプロパティを設定する。
                }
            }
        }

        /// <summary>
        /// テキストが変更されたかどうかを示します。
        /// </summary>
        [Browsable(false)]
        public Boolean IsTextModified
        {
            // Reports the inner text box's modification state. The label and check box do not
            // affect it.
            get { return m_TextBox.IsTextModified; }
        }

        /// <summary>
        /// Shows its error icon against the label rather than the text box. ErrorEnabled drives it.
        /// </summary>
        private ErrorProvider m_ErrorProvider = new ErrorProvider();

        /// <summary>
        /// Changing this text while ErrorEnabled is already true does not update the displayed
        /// message. It is published only when ErrorEnabled is assigned true.
        /// </summary>
        private string m_ErrorText = string.Empty;
        /// <summary>
        /// エラー状態に関連付けられたテキストです。
        /// </summary>
        [Category("PCA表示")]
        [Description("エラー状態に関連付けられたテキストです。")]
        [DefaultValue(typeof(String), "")]
        public string ErrorText
        {
            get { return this.m_ErrorText; }
            set { this.m_ErrorText = value; }
        }

        private bool m_ErrorEnabled = false;
        /// <summary>
        /// エラー状態が有効かどうかを示します。
        /// </summary>
        [Category("PCA動作")]
        [Description("エラー状態が有効かどうかを示します。")]
        [DefaultValue(typeof(Boolean), "false")]
        public bool ErrorEnabled
        {
            get { return this.m_ErrorEnabled; }
            set
            {
                // The setter has no change guard, so assigning true again republishes the current
                // ErrorText.
                m_ErrorEnabled = value;
                if (m_ErrorEnabled)
                {
                    // Negative icon padding draws the icon 18 pixels inside the label's bounds
                    // instead of beyond its right edge, so it does not cover the text box.
                    this.m_ErrorProvider.SetIconPadding(this.m_LabelText, -18);
                    this.m_ErrorProvider.SetError(this.m_LabelText, this.ErrorText);
                }
                else
                {
                    // An empty error string makes the ErrorProvider hide the icon. ErrorText
                    // itself is kept for the next time the error is enabled.
                    this.m_ErrorProvider.SetError(this.m_LabelText, "");
                }
            }
        }

        /// <summary>
        /// 検証に失敗したテキストを自動的に元に戻すかどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("検証に失敗したテキストを自動的に元に戻すかどうかです。")]
        [DefaultValue(typeof(bool), "false")]
        public bool AutoRestore
        {
            // Works with BackupText and RestoreText on the inner text box, which performs the
            // restore after a failed validation.
            get { return m_TextBox.AutoRestore; }
            set { this.m_TextBox.AutoRestore = value; }
        }

        /// <summary>
        /// Backing value for HelpEnabled. UpdateLayout sizes and places the help button only while
        /// this is true and the button exists.
        /// </summary>
        private bool m_HelpEnabled = false;
        /// <summary>
        /// ヘルプボタンを表示するかどうかを設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプボタンを表示するかどうかを設定します。")]
        [DefaultValue(typeof(Boolean), "false")]
        public bool HelpEnabled
        {
            get { return m_HelpEnabled; }
            set
            {
                // Assigning the current value does nothing, so the button is neither recreated nor
                // disposed twice.
                if (m_HelpEnabled != value)
                {
                    m_HelpEnabled = value;
                    if (m_HelpEnabled)
                    {
                        // ヘルプボタンを有効にする場合
                        if (m_HelpButton == null)
                        {
                            // An existing button instance is reused rather than replaced.
                            m_HelpButton = new TormetoHelpButton();
                        }
                        // The content ID and client process are copied now because they may have
                        // been set while no button existed. Their setters only forward values to a
                        // live button.
                        m_HelpButton.ContentsId = this.HelpContentsId;
                        m_HelpButton.ClientProcess = this.ClientProcess;
                        // コントロールにヘルプボタンを追加する。
                        this.m_LabelText.Controls.Add(this.m_HelpButton);
                        // Layout sizes the new button to the control height and places it at the
                        // label's right edge.
                        UpdateLayout();
                    }
                    else
                    {
                        // ヘルプボタンを無効にする場合
                        this.m_LabelText.Controls.Remove(m_HelpButton);
                        // After disposal the field is set to null. Later HelpContentsId and
                        // ClientProcess assignments are then only stored until help is enabled
                        // again.
                        this.m_HelpButton.Dispose();
                        this.m_HelpButton = null;
                    }
                }
            }
        }

        /// <summary>
        /// Kept here even when no help button exists, so a button created later receives it.
        /// </summary>
        private string m_HelpContentsId = string.Empty;
        /// <summary>
        /// ヘルプコンテンツのIdを設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("ヘルプコンテンツのIdを設定します。")]
        [DefaultValue(typeof(String), "")]
        public string HelpContentsId
        {
            get { return m_HelpContentsId; }
            set
            {
                // The ID is stored first and then forwarded to a button only if one currently
                // exists.
                m_HelpContentsId = value;
                // ヘルプボタンに伝播させる
                if (this.m_HelpButton != null)
                {
                    this.m_HelpButton.ContentsId = this.m_HelpContentsId;
                }
            }
        }

        /// <summary>
        /// Held on this control like m_HelpContentsId, so it can be handed to a help button when
        /// HelpEnabled creates one.
        /// </summary>
        private IClientProcess m_ClientProcess = null;
        /// <summary>
        /// ヘルプコンテンツのプロセスを設定します。
        /// デザイナへの設定は行なわないので、Browsable属性をFalseに設定
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess
        {
            get { return m_ClientProcess; }
            set
            {
                m_ClientProcess = value;
                if (this.m_HelpButton != null)
                {
                    this.m_HelpButton.ClientProcess = this.m_ClientProcess;
                }
            }
        }

        /// <summary>
        /// ユーザーID入力時の特殊入力制限を設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("ユーザーID入力時の特殊入力制限を設定します。")]
        [DefaultValue(typeof(ApplicationCertifyType?), "null")]
        public ApplicationCertifyType? UserIdLimited
        {
            // Null means no user-ID restriction, which matches the declared default. The inner
            // text box applies any restriction.
            get { return this.m_TextBox.UserIdLimited; }
            set { this.m_TextBox.UserIdLimited = value; }
        }

        /// <summary>
        /// テキスト入力部にドラッグしたファイルを受け入れることができるかどうかです。
        /// </summary>
        [Category("PCA動作")]
        [Description("テキスト入力部にドラッグしたファイルを受け入れることができるかどうかです。")]
        [DefaultValue(false)]
        public override bool AllowDrop
        {
            // Only the inner text box accepts drops. The UserControl's own AllowDrop stays
            // untouched, so drops on the label or check box are not accepted through this
            // property.
            get
            {
                return this.m_TextBox.AllowDrop;
            }
            set
            {
                // The text box is written only when the value actually changes.
                if (this.m_TextBox.AllowDrop != value)
                {
                    this.m_TextBox.AllowDrop = value;
                }
            }
        }

        /// <summary>
        /// 見出しラベルのテキスト色を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("見出しラベルのテキスト色を取得または設定します。")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color LabelForeColor
        {
            // The constructor initializes this colour from DefaultLabelStyle. ForeColor affects
            // only the text box.
            get { return this.m_LabelText.ForeColor; }
            set { this.m_LabelText.ForeColor = value; }
        }

        /// <summary>
        /// TrimStartMode、TrimEndModeによるトリム動作をパス入力用のトリム動作で行います。
        /// </summary>
        [Category("PCA動作")]
        [Description("TrimStartMode、TrimEndModeによるトリム動作をパス入力用のトリム動作で行います。")]
        [DefaultValue(typeof(Boolean), "false")]
        public Boolean PathTrimMode
        {
            // Changes how TrimStartMode and TrimEndMode trim the text. The inner text box holds
            // the setting.
            get { return m_TextBox.PathTrimMode; }
            set { m_TextBox.PathTrimMode = value; }
        }

        /// <summary>
        /// 前にアンパサンドが付いている最初の文字をコントロールのニーモニック キーとして使用するかどうかを示す値を取得または設定します。
        /// </summary>
        [Category("PCA表示")]
        [DefaultValue(true)]
        [Description("前にアンパサンドが付いている最初の文字をコントロールのニーモニック キーとして使用するかどうかを示す値を取得または設定します。")]
        public bool UseMnemonic
        {
            // Mnemonic handling applies to the caption label only.
            get { return this.m_LabelText.UseMnemonic; }
            set { this.m_LabelText.UseMnemonic = value; }
        }

        #endregion

        #region イベント処理

        /// <summary>
        /// Each forwarding handler replaces the inner sender with this control, so subscribers see
        /// the labeled box, not its child.
        /// </summary>
        private void TextBoxF8Press(System.Object sender, System.EventArgs e)
        {
            if (this.F8Press != null)
            {
                this.F8Press(this, e);
            }
        }
        /// <summary>
        /// ReturnPress fires only when nobody listens to ReturnPress2; if both have subscribers,
        /// only ReturnPress2 is raised. ReturnPress2 receives the inner text box's own
        /// CancelEventArgs, so a subscriber's Cancel reaches that box.
        /// </summary>
        private void TextBox_ReturnPress2(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((this.ReturnPress != null) && (this.ReturnPress2 == null))
            {
                ReturnPress(this, EventArgs.Empty);
            }
            if (this.ReturnPress2 != null)
            {
                ReturnPress2(this, e);
            }
        }
        /// <summary>
        /// Raised when the inner text box moves focus forward by the Return or arrow keys. The
        /// sender is rewritten to this control.
        /// </summary>
        private void TextBoxLeaveAutoNext(System.Object sender, System.EventArgs e)
        {
            if (this.LeaveAutoNext != null)
            {
                this.LeaveAutoNext(this, e);
            }
        }
        /// <summary>
        /// Same forwarding as TextBoxLeaveAutoNext, for backward moves.
        /// </summary>
        private void TextBoxLeaveAutoPrevious(System.Object sender, System.EventArgs e)
        {
            if (this.LeaveAutoPrevious != null)
            {
                this.LeaveAutoPrevious(this, e);
            }
        }
        /// <summary>
        /// テキストが変更された時に発生する。
        /// </summary>
        private void TextBox_TextChanged(object sender, System.EventArgs e)
        {
            // Subscribers hear about the change before the check box is updated.
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
            // Non-empty text checks the check box automatically, which raises CheckedChanged.
            // Clearing the text never unchecks it.
            if (m_CheckBox != null)
            {
                if (!string.IsNullOrEmpty(m_TextBox.Text))
                {
                    m_CheckBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// テキストボックスがクリックされた時に発生する
        /// </summary>
        private void TextBox_Click(object sender, System.EventArgs e)
        {
            // Only clicks on the text box raise this event. Label clicks go to LabelText_Click.
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// IMEが確定した時に発生する
        /// </summary>
        private void TextBox_ImeComposed(object sender, ImeComposedEventArgs e)
        {
            // The ImeComposedEventArgs object from the text box is passed through unchanged, with
            // this control as the sender.
            if (ImeComposed != null)
            {
                ImeComposed(this, e);
            }
        }

        /// <summary>
        /// ラベルがクリックされた時に発生する
        /// </summary>
        private void LabelText_Click(object sender, System.EventArgs e)
        {
            // A label click moves focus into an enabled, unfocused text box. The text is selected
            // only when ClickSelectAll is on and the text is non-empty.
            if (m_TextBox.Enabled && m_TextBox.Focused == false)
            {
                m_TextBox.Focus();
                if (m_TextBox.ClickSelectAll && m_TextBox.Text.Length > 0)
                {
                    m_TextBox.SelectAll();
                }
            }
            // If no part of this control holds focus after that step, the click ends here. For
            // example, with the text box disabled and focus elsewhere on the form, clicking the
            // label does nothing.
            if (ContainsFocus == false)
            {
                return;
            }
            // チェックボックスを反転。
            if (m_CheckBox != null)
            {
                // The toggle raises CheckedChanged through CheckBox_CheckedChanged, so label
                // clicks and direct check box clicks notify subscribers the same way.
                m_CheckBox.Checked = !m_CheckBox.Checked;
            }
        }

        /// <summary>
        /// チェックボックスのチェック状態が変更されたときに発生する
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Both branches raise CheckedChanged, so subscribers must read Checked to learn the
            // new state. Nothing is raised when no check box exists.
            if (m_CheckBox != null)
            {
                if (m_CheckBox.Checked == true)
                {
                    if (CheckedChanged != null)
                    {
                        CheckedChanged(this, e);
                    }
                }
                else
                {
                    if (CheckedChanged != null)
                    {
                        CheckedChanged(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// テキストボックスの確定型がコントロールの内容を検証しているときに発生します。
        /// </summary>
        private void TextBox_Validating2(object sender, ValidatingEventArgs e)
        {
            // The same ValidatingEventArgs instance goes to subscribers, so any change they make
            // to it is seen by the inner text box.
            if (this.Validating2 != null)
            {
                this.Validating2(this, e);
            }
        }

        /// <summary>
        /// テキスト入力部のドラッグ アンド ドロップ操作が完了したときに発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_TextBox_DragDrop(object sender, DragEventArgs e)
        {
            // Wired in the constructor. The original DragEventArgs, including its Data and Effect,
            // reaches subscribers with this control as the sender.
            if (this.DragDrop != null)
            {
                this.DragDrop(this, e);
            }
        }

        /// <summary>
        /// テキスト入力部にマウスカーソルが入った時に発生
        /// </summary>
        private void m_TextBox_MouseEnter(object sender, System.EventArgs e)
        {
            // Only entering the text box raises this event. Moving the pointer over the label or
            // check box does not.
            if (MouseEnter != null)
            {
                MouseEnter(this, e);
            }
        }

        /// <summary>
        /// テキスト入力部からマウスカーソルが離れた時に発生
        /// </summary>
        private void m_TextBox_MouseLeave(object sender, System.EventArgs e)
        {
            // Mirrors m_TextBox_MouseEnter: only the text box's MouseLeave is forwarded.
            if (MouseLeave != null)
            {
                MouseLeave(this, e);
            }
        }

        #endregion

        #region メソッドオーバーライド

        /// <summary>
        /// ハンドルが作成されるときに発生する
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The handle must exist before ControlSizeUnit is built, which makes this the first
            // point where UpdateLayout does real work.
            base.OnHandleCreated(e);
            m_SizeUnit = new ControlSizeUnit(this);
            UpdateLayout();
        }

        /// <summary>
        /// ロード時に発生する
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Layout runs again at load so properties applied after handle creation, such as
            // designer-loaded settings, are reflected.
            UpdateLayout();
        }

        /// <summary>
        /// フォントが変更された時に発生する
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        protected override void OnFontChanged(EventArgs e)
        {
            // Label width and control height come from font metrics, so a font change must
            // recompute every position.
            base.OnFontChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// サイズが変更されたときに発生する
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        protected override void OnSizeChanged(EventArgs e)
        {
            // UpdateLayout's own base.Height and Width assignments can re-enter through here. The
            // recursion stops once a pass leaves the size unchanged, because SizeChanged is raised
            // only on real changes.
            base.OnSizeChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// フォーカスを得たとき
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        protected override void OnGotFocus(EventArgs e)
        {
            // Each time the control gains focus, the text box's IME mode is reset to its
            // ImeDefault, undoing any mode the user switched to.
            base.OnGotFocus(e);
            m_TextBox.ImeMode = m_TextBox.ImeDefault;
        }

        /// <summary>
        /// コントロールの入力フォーカスを取得したとき発生する (親に通知させ、フォーカス移動前処理を動かす)
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        protected override void OnEnter(EventArgs e)
        {
            // PreEnter is raised before base.OnEnter, so its handlers run before any Enter
            // subscribers.
            if (this.PreEnter != null)
            {
                this.PreEnter(this, EventArgs.Empty);
            }
            base.OnEnter(e);
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose. The base call then
            // disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// テキストボックスのテキストの内容を検証する。
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public void Complete()
        {
            // Runs the inner text box's validation. Any Validating2 it raises is forwarded by
            // TextBox_Validating2.
            m_TextBox.Complete();
        }

        /// <summary>
        /// テキストボックスの現在のテキストの末尾にテキストを追加します。
        /// </summary>
        /// <param name="text"></param>
        /// <remarks></remarks>
        public void AppendText(string text)
        {
            // Appends to the inner text box. TextChanged, and possibly auto-checking the check
            // box, follow through TextBox_TextChanged.
            m_TextBox.AppendText(text);
        }

        /// <summary>
        /// テキストボックス内の現在のテキストの選択部分をクリップボードにコピーします。
        /// </summary>
        /// <remarks></remarks>
        public void Copy()
        {
            m_TextBox.Copy();
        }

        /// <summary>
        /// テキストボックスから現在の選択対象をクリップボードに移動します。
        /// </summary>
        /// <remarks></remarks>
        public void Cut()
        {
            m_TextBox.Cut();
        }

        /// <summary>
        /// テキストボックスからすべてのテキストをクリアします。
        /// </summary>
        /// <remarks></remarks>
        public void Clear()
        {
            // Clearing empties the text but leaves Checked unchanged, because TextBox_TextChanged
            // only ever checks the box.
            m_TextBox.Clear();
        }

        /// <summary>
        /// テキストボックスコントロール内のすべてのテキストの選択を解除します。
        /// </summary>
        /// <remarks></remarks>
        public void DeselectAll()
        {
            m_TextBox.DeselectAll();
        }

        /// <summary>
        /// クリップボードに現在入っているテキストを、テキストボックスコントロールの現在のキャレット位置に挿入します。
        /// </summary>
        /// <remarks></remarks>
        public void Paste()
        {
            this.m_TextBox.Paste();
        }

        /// <summary>
        /// テキストボックスコントロール内のテキストに選択範囲の開始文字を入力すると、フォーカスがコントロールに移行します。
        /// </summary>
        /// <remarks></remarks>
        public void SelectTextBox()
        {
            // Moves focus into the inner text box, unlike the inherited Select, which targets the
            // whole user control.
            m_TextBox.Select();
        }

        /// <summary>
        /// テキストボックスコントロール内のすべてのテキストを選択します。
        /// </summary>
        /// <remarks></remarks>
        public void SelectAll()
        {
            this.m_TextBox.SelectAll();
        }

        /// <summary>
        /// テキストをバックアップします。（検証に失敗した時の復元用）
        /// </summary>
        /// <remarks></remarks>
        public void BackupText()
        {
            // Saves the current text in the inner text box so RestoreText, or AutoRestore after a
            // failed validation, can bring it back.
            this.m_TextBox.BackupText();
        }

        /// <summary>
        /// テキストをバックアップから復元します。
        /// </summary>
        /// <remarks></remarks>
        public void RestoreText()
        {
            // Puts back the text last saved by BackupText. The inner text box keeps the backup.
            this.m_TextBox.RestoreText();
        }

        #endregion

        #region プライベートメソッド

        //---------------------------------------------------
        /// <summary>
        /// レイアウトを再設定する
        /// </summary>
        /// <remarks></remarks>
        private void UpdateLayout()
        {
            if (m_SizeUnit == null)
            {
                // NOTE:UserControlの生成直後よりAutoTextSizeは設定されているが
                // UpdateLayoutはメソッドの処理途中でFunctionが発生してしまいます。
                // 回避するために初期化中はreturn。
                return;
            }

            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                // NOTE:コントロール初期化終了前にサイズを調整しようとすると
                // ControlSizeUnitのサイズが0になっているため正しいサイズが求められません。
                return;
            }

            // There are four arrangements: automatic or fixed size, each with the label on top or
            // to the side. In automatic mode the control grows to fit its children; in fixed mode
            // the children are stretched to fill the control.
            if (m_AutoTextSize)
            {
                if (m_LabelTopAlign)
                {
                    // フラグが立っていたら、高さを変更せず、大きさをテキストボックスに合わせて横幅だけ変える
                    // チェックボックスは隣に置いておく
                    int chkwidth = 0;
                    // The check box occupies a left column whose width, chkwidth, shifts the label
                    // and text box to the right. Without a check box, chkwidth stays 0.
                    if (this.CheckVisible && this.m_CheckBox != null)
                    {
                        // チェックボックスの配置
                        m_CheckBox.Top = 0;
                        m_CheckBox.Left = 0;
                        chkwidth = m_CheckBox.Width;
                    }
                    // ラベルの配置
                    m_LabelText.Top = 0;
                    m_LabelText.Left = chkwidth;
                    // The text box sits directly under the label. The total height is then written
                    // through base.Height, because this class's Height setter discards values in
                    // single-line automatic mode.
                    m_TextBox.Top = m_LabelText.Height;
                    m_TextBox.Left = chkwidth;
                    // 高さはテキストボックス分が基本で、あいてた隙間を詰める
                    base.Height = m_LabelText.Height + m_TextBox.Height;
                    // Width covers the check box column plus the text box. For example, a 21-pixel
                    // check box and a 120-pixel text box give 141, and a 20-pixel label over a
                    // 20-pixel box gives a height of 40.
                    this.Width = chkwidth + m_TextBox.Width;
                }
                else
                {
                    // 基本は、高さはテキストボックスを基準に、幅はラベル配置を反映する
                    int textHeight = m_TextBox.Height;
                    int chkwidth = 0;
                    // The check box is centred vertically against the text box height. For
                    // example, a 20-pixel check box next to a 40-pixel text box gets Top 10.
                    if (this.CheckVisible && this.m_CheckBox != null)
                    {
                        // チェックボックスの配置
                        m_CheckBox.Top = (textHeight - m_CheckBox.Height) / 2;
                        m_CheckBox.Left = 0;
                        chkwidth = m_CheckBox.Width;
                    }
                    // ラベルの配置
                    m_LabelText.Top = 0;
                    m_LabelText.Left = chkwidth;
                    // テキストボックスの配置
                    m_TextBox.Top = 0;
                    // The text box starts where the label ends, so the label's own auto-sized
                    // width sets the gap.
                    m_TextBox.Left = m_LabelText.Left + m_LabelText.Width;
                    // サイズの変更
                    base.Height = textHeight;
                    // Width ends at the text box's right edge. For example, a 21-pixel check box,
                    // a 100-pixel label and a 120-pixel box give 241.
                    this.Width = m_TextBox.Right;
                }
            }
            else
            {
                // LabelTextAlignにもよるので、、、
                if (m_LabelTopAlign)
                {
                    // フラグが立っていたら、横幅は変更せずに高さをラベル分だけ増やす
                    // テキスト高さは高さから減らす。横幅はテキストと同じ。
                    int chkwidth = 0;
                    // In fixed top-aligned mode, the label and text box both span the control's
                    // width minus the check box column, and the label is one ControlHeight tall.
                    if (this.CheckVisible && this.m_CheckBox != null)
                    {
                        // チェックボックスの配置
                        m_CheckBox.Top = 0;
                        m_CheckBox.Left = 0;
                        chkwidth = m_CheckBox.Width;
                    }
                    // ラベルの配置
                    m_LabelText.Top = 0;
                    m_LabelText.Left = chkwidth;
                    m_LabelText.Width = this.Width - chkwidth;
                    m_LabelText.Height = m_SizeUnit.ControlHeight;

                    m_TextBox.Top = m_LabelText.Height;
                    m_TextBox.Left = chkwidth;
                    m_TextBox.Width = this.Width - chkwidth;
                    // テキストの高さ
                    if (m_TextBox.Multiline)
                    {
                        // A multiline box fills whatever height remains below the label. For
                        // example, a control 80 high with a 20-pixel label gives the text box 60.
                        // A single-line box is always one ControlHeight tall.
                        m_TextBox.Height = this.Height - m_LabelText.Height;
                    }
                    else
                    {
                        m_TextBox.Height = m_SizeUnit.ControlHeight;
                    }
                }
                else
                {
                    // 基本は、高さはテキストボックスを基準に、幅はラベル配置を反映する
                    int chkwidth = 0;
                    if (this.CheckVisible && this.m_CheckBox != null)
                    {
                        // チェックボックスの配置
                        m_CheckBox.Height = Height;
                        // The check box is first stretched to the control height. Its vertical
                        // position then depends on Multiline: against the full height for
                        // multiline, against one ControlHeight row otherwise.
                        if (m_TextBox.Multiline)
                        {
                            m_CheckBox.Top = (this.Height - m_CheckBox.Height) / 2;
                        }
                        else
                        {
                            m_CheckBox.Top = (this.m_SizeUnit.ControlHeight - m_CheckBox.Height) / 2;
                        }
                        m_CheckBox.Left = 0;
                        chkwidth = m_CheckBox.Width;
                    }
                    // ラベルの配置
                    m_LabelText.Top = 0;
                    m_LabelText.Left = chkwidth;
                    // The label width comes from MaxLabelLength and the current font, not from the
                    // label's text. Changing MaxLabelLength therefore shifts the text box.
                    m_LabelText.Width = this.m_SizeUnit.GetLabelWidth(this.MaxLabelLength);
                    if (m_TextBox.Multiline)
                    {
                        m_LabelText.Height = this.Height;
                    }
                    else
                    {
                        this.m_LabelText.Height = this.m_SizeUnit.ControlHeight;
                    }

                    m_TextBox.Top = 0;
                    m_TextBox.Left = m_LabelText.Right;
                    // The text box takes whatever width remains. For example, with Width 241 and
                    // the label ending at 121, the box gets 120 pixels.
                    m_TextBox.Width = this.Width - m_LabelText.Right;
                    if (m_TextBox.Multiline)
                    {
                        m_TextBox.Height = this.Height;
                    }
                    else
                    {
                        this.m_TextBox.Height = this.m_SizeUnit.ControlHeight;
                    }
                }
            }

            if (HelpEnabled && this.m_HelpButton != null)
            {
                // The help button is square, 2 pixels smaller than ControlHeight, centred
                // vertically in the label and 1 pixel from its right edge, in label coordinates.
                // For example, ControlHeight 20 and a label 100 by 20 give an 18-pixel button at
                // Left 81, Top 1.
                m_HelpButton.Height = m_HelpButton.Width = this.m_SizeUnit.ControlHeight - 2;
                m_HelpButton.Top = (this.m_LabelText.Height - m_HelpButton.Height) / 2;
                m_HelpButton.Left = this.m_LabelText.Width - m_HelpButton.Width - 1;
            }
        }
        #endregion

        #region GetSetEeadOnly

        /// <summary>
        /// テキスト文字列をフィルター文字列に設定します。
        /// デザイナで設定しないのでプロパティを作成していません。
        /// </summary>
        /// <param name="text"></param>
        /// <remarks></remarks>
        internal void SetFilterText(string text)
        {
            // Internal only. The filter string is handed straight to the inner text box and is not
            // kept here.
            this.m_TextBox.SetFilterText(text);
        }

        #endregion

        #region ステータスメッセージ

        /// <summary>
        /// ステータス領域に表示する文字列の取得
        /// </summary>
        /// <returns></returns>
        public string GetStandardMessage()
        {
            // サイズ調整したテキストボックスのメインコントロールを取得し
            // 標準のメッセージ取得処理を実施する
            return this.m_TextBox.GetStandardMessage();
        }

        #endregion

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TextBox = new TormetoTextBox();
            this.m_LabelText = new TormetoLabel();
            this.SuspendLayout();
            //
            // m_TextBox
            //
            this.m_TextBox.CellValue = "";
            this.m_TextBox.Location = new System.Drawing.Point(101, 0);
            this.m_TextBox.Name = "m_TextBox";
            this.m_TextBox.Size = new System.Drawing.Size(120, 20);
            this.m_TextBox.TabIndex = 2;
            this.m_TextBox.ImeComposed += new ImeComposedEventHandler(this.TextBox_ImeComposed);
            this.m_TextBox.LeaveAutoNext += new System.EventHandler(this.TextBoxLeaveAutoNext);
            this.m_TextBox.LeaveAutoPrevious += new System.EventHandler(this.TextBoxLeaveAutoPrevious);
            this.m_TextBox.ReturnPress2 += new System.EventHandler<System.ComponentModel.CancelEventArgs>(this.TextBox_ReturnPress2);
            this.m_TextBox.F8Press += new System.EventHandler(this.TextBoxF8Press);
            this.m_TextBox.Validating2 += new System.EventHandler<ValidatingEventArgs>(this.TextBox_Validating2);
            this.m_TextBox.Click += new System.EventHandler(this.TextBox_Click);
            this.m_TextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.m_TextBox.MouseEnter += new System.EventHandler(this.m_TextBox_MouseEnter);
            this.m_TextBox.MouseLeave += new System.EventHandler(this.m_TextBox_MouseLeave);
            //
            // m_LabelText
            //
            this.m_LabelText.Location = new System.Drawing.Point(4, 2);
            this.m_LabelText.Name = "m_LabelText";
            this.m_LabelText.Size = new System.Drawing.Size(120, 20);
            this.m_LabelText.TabIndex = 1;
            this.m_LabelText.Text = "TextBox";
            this.m_LabelText.UseDisabledColor = false;
            this.m_LabelText.Click += new System.EventHandler(this.LabelText_Click);
            //
            // TormetoLabeledTextBox
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TextBox);
            this.Controls.Add(this.m_LabelText);
            this.Name = "TormetoLabeledTextBox";
            this.Size = new System.Drawing.Size(251, 21);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
