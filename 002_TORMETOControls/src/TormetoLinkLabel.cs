/*
 * Provides a link label whose size, while AutoTextSize is on, is computed rather than taken from
 * the caller. The width comes from a character count through ControlSizeUnit.GetLabelWidth plus
 * CorrectWidth, and the height is ControlHeight plus one extra row for each line beyond the first.
 * The size unit exists only after handle creation, so bounds are accepted unchanged until then.
 * After that, UpdateLayout and SetBoundsCore apply the same height formula, with SetBoundsCore
 * catching bounds changes that bypass UpdateLayout. Painting can redraw disabled text in
 * ForeColor, and GridRenderer separately sends a UI-state message to a control's window.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;

using TORMETO.BaseFramework;


namespace TORMETO.Controls
{
    /// <summary>
    /// TormetoLinkLabel
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.LinkLabel))]
    [Designer(typeof(System.Windows.Forms.Design.ControlDesigner))]
	public class TormetoLinkLabel : LinkLabel
    {
        #region フィールド
        /// <summary>
        /// Holds components owned by this control; it is created in InitializeComponent and
        /// released in Dispose.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// AutoSizeがTrueの時、コントロール幅を調整します。
        /// </summary>
        private int m_CorrectWidth = 0;

        /// <summary>
        /// PCAサイズ設定ユーティリティです。
        /// </summary>
        private TORMETO.BaseFramework.ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// このコントロールのサイズを自動で行うかを取得または設定します。
        /// デフォルトは、Onです。
        /// </summary>
        bool m_AutoTextSize = true;

        /// <summary>
        /// 表示可能な文字数
        /// </summary>
        int m_TextLength = 20;

        /// <summary>
        /// 表示可能な行数
        /// </summary>
        int m_MaxLine = 1;

        /// <summary>
        /// コントロール高さの基準が文字かコントロールか
        /// </summary>
        bool m_BasedCharacter = true;

        /// <summary>
        /// Disableになったときのカラーを使うかどうか
        /// </summary>
        bool m_UseDisabledColor = true;
        #endregion
        
        #region コンストラクタ・デストラクタ

        /// <summary>
        /// TormetoLinkLabelの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoLinkLabel()
        {
            InitializeComponent();

            // AutoSize is kept off so the base label does not size itself to its text.
            // OnHandleCreated turns it off again once the handle exists.
            this.AutoSize = false;
            // Assigned through base.TextAlign so the starting value matches the MiddleLeft
            // DefaultValue of the overriding property.
            base.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // Matches the DefaultValue of the hidden Margin property, so a zero margin counts as
            // the default.
            this.Margin = new System.Windows.Forms.Padding(0);
        }


        /// <summary>
        /// リソースの消去
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal is the container released; the base call runs in both
            // cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        
        #region プロパティ
        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうか
        /// </summary>
        /// <remarks>
        /// 設定を無効にするとMaxTextLine等も無視される。
        /// デザイナ時にサイズ変更不可
        /// </remarks>
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [Category("PCA配置")]
        [DefaultValue(true)]
        public bool AutoTextSize
        {
            get
            {
                return m_AutoTextSize;
            }
            set
            {
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;

                    // Turning AutoTextSize off leaves the current bounds alone, because
                    // UpdateLayout returns early. Turning it on recomputes them.
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 表示可能なテキスト文字数（半角ベース）です。
        /// </summary>
        [Description("表示可能なテキスト文字数（半角ベース）")]
        [Category("PCA動作")]
        [DefaultValue(20)]
        public int MaxTextLength
        {
            get
            {
                return m_TextLength;
            }
            set
            {
                // Accepts 0 through 512 inclusive; any other value throws before the stored value
                // changes.
                if (value < 0 || 512 < value)
                {
                    throw new TormetoArgumentException();
                }

                if (m_TextLength != value)
                {
                    m_TextLength = value;

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 表示可能な行数です。
        /// </summary>
        [Description("表示可能な行数")]
        [Category("PCA動作")]
        [DefaultValue(1)]
        public int MaxLine
        {
            get
            {
                return m_MaxLine;
            }
            set
            {
                // Zero is accepted. With MaxLine 0 the formula subtracts one row, giving
                // ControlHeight minus BaseHeight, or zero when BasedCharacter is false.
                if (0 > value)
                {
                    throw new TormetoArgumentException();
                }

                if (m_MaxLine != value)
                {
                    m_MaxLine = value;

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コントロールの高さの基準
        /// 文字基準かコントロール基準かの設定
        /// </summary>
        [Description("コントロールの高さの基準")]
        [Category("PCA配置")]
        [DefaultValue(true)]
        public bool BasedCharacter
        {
            get
            {
                return m_BasedCharacter;
            }
            set
            {
                // There is no change check here, so every assignment re-runs UpdateLayout.
                m_BasedCharacter = value;

                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Disableになったときのカラーを使用するかどうか
        /// PCAシステム標準カラーを使用する際はTrueを採用する。
        /// </summary>
        [Description("Disableになったときのカラーを使用するかどうか")]
        [Category("PCA動作")]
        [DefaultValue(true)]
        public bool UseDisabledColor
        {
            get
            {
                return m_UseDisabledColor;
            }
            set
            {
                // No repaint is requested; OnPaint reads the new value the next time it runs.
                m_UseDisabledColor = value;
            }
        }
        /// <summary>
        /// ラベルのテキストの配置を取得または設定します。
        /// </summary>
        /// <value></value>
        /// <returns>さまざまなアクセラレータ キーに対応するマージンを表す <see cref="T:System.Drawing.ContentAlignment"></see> 値のビットごとの組み合わせ。既定値はMiddleLeftです。</returns>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">The value assigned is not one of the <see cref="T:System.Drawing.ContentAlignment"></see> values. </exception>
        [Description("ラベルのテキストの配置を取得または設定します。基本クラスと異なり、デフォルトは「MiddleLeft」です。")]
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public override ContentAlignment TextAlign
        {
            get
            {
                return base.TextAlign;
            }
            set
            {
                base.TextAlign = value;
            }
        }

        /// <summary>
        /// コントロールの外側の余白を取得または設定します。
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
                base.Margin = value;
            }
        }

        #region サイズ
        /// <summary>
        /// コントロールの高さと幅を取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。
        /// </summary>
        /// <value></value>
        /// <returns>コントロールの高さと幅を指定する、<see cref="T:System.Drawing.Size"></see>です。</returns>
        /// <exception cref="T:System.ArgumentException">The specified size, either height or width is less than zero.-or- The delta width or height does not join the corresponding size.</exception>
        [Description("コントロールの高さと幅を取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
        [Category("PCA配置")]
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // With AutoTextSize on, only the width is passed on, because SetBoundsCore
                // recomputes the height anyway. As a new member, this hides Control.Size only for
                // callers holding a TormetoLinkLabel reference.
                if (AutoTextSize)
                {
                    this.Width = value.Width;
                }
                else
                {
                    base.Size = value;
                }
            }
        }

        /// <summary>
        /// コントロールの高さを取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は無視されます。
        /// </summary>
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Under AutoTextSize the value is dropped silently. Setting the height through a
                // base reference still reaches SetBoundsCore, which replaces it.
                if (AutoTextSize)
                {
                    // 無視を行う
                }
                else
                {
                    base.Height = value;
                }
            }
        }

        /// <summary>
        /// AutoSizeがTrueの時、コントロール幅を調整します。有効範囲(-10～10)
        /// </summary>
        [Description("AutoSizeがTrueの時、コントロール幅を調整します。有効範囲(-10～10)")]
        [Category("PCA配置")]
        [DefaultValue(0)]
        public int CorrectWidth
        {
            get
            {
                // When AutoTextSize is off, the stored correction reads as 0 and is not used by
                // UpdateLayout, but it is kept.
                if (AutoTextSize == true)
                {
                    return m_CorrectWidth;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // With AutoTextSize off, the value is ignored without validation or error. With it
                // on, values outside -10 to 10 throw.
                if (AutoTextSize == true)
                {
                    if (value < -10 || 10 < value)
                    {
                        throw new TormetoArgumentException();
                    }

                    if (m_CorrectWidth != value)
                    {
                        m_CorrectWidth = value;

                        this.UpdateLayout();
                    }
                }
            }
        }
        #endregion

        #endregion

        #region イベント処理

        /// <summary>
        /// OnHandleCreated
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Set again here as well as in the constructor, so AutoSize is off when the size unit
            // first lays out the control.
            this.AutoSize = false;

            // From here on, UpdateLayout and SetBoundsCore can size the control; before this point
            // they leave the bounds untouched.
            this.m_SizeUnit = new TORMETO.BaseFramework.ControlSizeUnit(this);
            this.UpdateLayout();
        }

        /// <summary>
        /// フォントが変更されたときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            this.UpdateLayout();
        }

        /// <summary>
        /// OnSizeChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.UpdateLayout();
        }


        /// <summary>
        /// レイアウトを更新します。
        /// </summary>
        private void UpdateLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }

            // 下記のパターンは、Page構築前に呼ばれることがあるため
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                // BaseHeightとBaseWidthの値が設定されていない場合は、デザイン/コンパイル前なので
                return;
            }
            // Manual sizing: bounds set by the designer or caller stay exactly as given.
            if (!this.AutoTextSize)
            {
                return;
            }

            // Starting from the current Bounds keeps the location; only the width and height are
            // replaced.
            Rectangle rect = this.Bounds;
            if (BasedCharacter == true)
            {
                // Character based: each line after the first adds BaseHeight. Example:
                // ControlHeight 20, BaseHeight 12 and MaxLine 3 give 20 + 2 × 12 = 44.
                rect.Height = m_SizeUnit.ControlHeight + ((MaxLine - 1) * m_SizeUnit.BaseHeight);
            }
            else
            {
                // Control based: each extra line adds a whole ControlHeight, so the same example
                // gives 20 + 2 × 20 = 60.
                rect.Height = m_SizeUnit.ControlHeight + ((MaxLine - 1) * m_SizeUnit.ControlHeight);
            }
            // The width is the label width for MaxTextLength characters plus the -10 to 10
            // correction, for example GetLabelWidth(20) + 3.
            rect.Width = m_SizeUnit.GetLabelWidth(this.MaxTextLength) + this.CorrectWidth;

            // Assigning Bounds passes through SetBoundsCore, which applies the same height, and
            // may raise OnSizeChanged. The nested UpdateLayout computes the same rectangle, so the
            // size stops changing.
            this.Bounds = rect;
        }

        /// <summary>
        /// TextFormatFlagsを作成する
        /// </summary>
        /// <returns></returns>
        private TextFormatFlags CreateTextFormatFlags()
        {
            // Starts from Default, so an alignment not listed below draws like TopLeft.
            TextFormatFlags flags = TextFormatFlags.Default;
            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                    flags = TextFormatFlags.Default;
                    break;
                case ContentAlignment.TopCenter:
                    flags = TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopRight:
                    flags = TextFormatFlags.Right;
                    break;
                case ContentAlignment.MiddleLeft:
                    // MiddleLeft, the default, needs only vertical centering; left is the
                    // horizontal default.
                    flags = TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleCenter:
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    flags = TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                    flags = TextFormatFlags.Bottom;
                    break;
                case ContentAlignment.BottomCenter:
                    flags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.BottomRight:
                    flags = TextFormatFlags.Bottom | TextFormatFlags.Right;
                    break;
            }

            // AutoEllipsisのオプションを付加
            if (this.AutoEllipsis)
            {
                // Ellipsis, right-to-left and mnemonic options are OR-ed onto whichever alignment
                // flags were chosen.
                flags = flags | TextFormatFlags.EndEllipsis;
            }

            // 言語の方向を設定するオプションを付加
            if (this.RightToLeft == RightToLeft.Yes)
            {
                flags = flags | TextFormatFlags.RightToLeft;
            }
            
            // ショートカットキー処理を解析するかどうか
            if (!this.UseMnemonic)
            {
                // With mnemonics off, NoPrefix is returned at once, so it is never combined with
                // HidePrefix. Otherwise HidePrefix hides the underline only when keyboard cues are
                // not shown.
                return flags | TextFormatFlags.NoPrefix;
            }
            else if (!this.ShowKeyboardCues)
            {
                flags = flags | TextFormatFlags.HidePrefix;
            }

            return flags;
        }

        /// <summary>
        /// コントロールを描画するか、再描画する必要があることをオペレーティングシステムに通知しなおすときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole client area serves as the layout box when disabled text is redrawn below.
            Rectangle contentsRect = this.ClientRectangle;

            // The base always paints first; the extra drawing below only adds on top of its
            // output.
            base.OnPaint(e);

            // LinkLabelにはUseDisabledColorのフラグがないのでPCA対応で自前の処理を行うかどうか
            if (!this.UseDisabledColor && !this.Enabled)
            {
                // 描画は、ForeColorで行う
                TextFormatFlags flags = this.CreateTextFormatFlags();
                // Disabled text is drawn over the base output in ForeColor, with flags that follow
                // TextAlign, AutoEllipsis, RightToLeft and the mnemonic settings.
                TextRenderer.DrawText(e.Graphics, this.Text, this.Font, contentsRect, this.ForeColor, flags);

            }
        }
        #endregion

        #region プライベートメソッド
        #endregion

        /// <summary>
        /// Every bounds change ends here. Under AutoTextSize the requested height is replaced by
        /// the MaxLine formula, whatever bounds are specified, while x, y and width pass through.
        /// Before the size unit exists, the requested height is kept.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // シングルラインモードの際、高さを強制的に変更する
            if (AutoTextSize && m_SizeUnit != null)
            {
                if (BasedCharacter)
                {
                    height = m_SizeUnit.ControlHeight + ((MaxLine - 1) * m_SizeUnit.BaseHeight);
                }
                else
                {
                    height = m_SizeUnit.ControlHeight + ((MaxLine - 1) * m_SizeUnit.ControlHeight);
                }
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }

    }

    /// <summary>
    /// フォーカス枠の表示を制御するレンダリングクラス(共通クラスとなります)
    /// </summary>
    class GridRenderer
    {

        /// <summary>
        /// コントロールにフォーカスが来ているけれども、選択（編集）等が無いときは枠線を描画しない。
        /// </summary>
        /// <remarks>
        /// コントロール選択中からGotFocus状態に遷移してしまう。
        /// "フォーカスがあるのに枠を表示しない"
        /// </remarks>
        /// <example>
        /// // フォーカス範囲の描画を行わないようにする
        /// GridRenderer.Draw(this);
        /// </example>
        /// <param name="control">コントロール</param>
        public static void Draw(Control control)
        {
            // A null control is ignored without error.
            if (control == null)
            {
                return;
            }

            // キーボード インターフェイスの状態、およびフォーカスの長方形を表示するかどうかを変更します。
            IntPtr wParam = new IntPtr(MakeParam(UIS_CLEAR, UISF_HIDEFOCUS));
            IntPtr lParam = new IntPtr(0);
            // Sends WM_UPDATEUISTATE with UIS_CLEAR for the UISF_HIDEFOCUS bit. Reading
            // control.Handle first creates the window if it does not yet exist.
            TORMETO.BaseFramework.PInvoke.Win32Native.SendMessage(control.Handle, WM_UPDATEUISTATE, wParam, lParam);
        }
        /// <summary>
        /// MAKEPARAM マクロ
        /// </summary>
        /// <param name="loWord"></param>
        /// <param name="hiWord"></param>
        /// <returns></returns>
        private static int MakeParam(int loWord, int hiWord)
        {
            // Packs hiWord into the upper 16 bits and loWord into the lower 16. Example: loWord
            // UIS_CLEAR (2) and hiWord UISF_HIDEFOCUS (1) give (1 << 16) | 2 = 65538.
            return (hiWord << 16) | (loWord & 0xffff);
        }

        // Windowsメッセージ変換定数
        private const int WM_UPDATEUISTATE = 0x0128;
        private const int UIS_SET = 1;
        private const int UIS_CLEAR = 2;
        private const int UISF_HIDEFOCUS = 0x1;
        private const int UISF_ACTIVE = 0x4;
    }
}
