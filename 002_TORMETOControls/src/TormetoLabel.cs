/*
 * A Windows Forms label that sizes itself from a character count and a line count rather than from
 * its text. It can also paint a gradient or info-style background, a text-box-like border, gray
 * text when disabled, and an ellipsis tooltip. Sizing runs through UpdateLayout and SetBoundsCore,
 * which both need the ControlSizeUnit created in OnHandleCreated, so until a handle exists the
 * size properties only store values. Painting is left to the base Label while UseDisabledColor is
 * on and no ellipsis, info background, text-box border or gradient is set. Non-client painting is
 * intercepted in WndProc so a text-box-style frame can be drawn over a standard border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.PInvoke;

namespace TORMETO.Controls
{
	/// <summary>
	/// PCA販売/会計/給与システムで使用するラベルです。
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.Label))]
	[Designer(typeof(System.Windows.Forms.Design.ControlDesigner))]
	public class TormetoLabel : System.Windows.Forms.Label
	{
		/// <summary>
		/// リソース管理用のオブジェクトが格納されます。
		/// </summary>
		private System.ComponentModel.Container components;

		//-------------------------------------------------------------------
		#region フィールド

		private bool m_AutoTextSize = true;
		/// <summary>
		/// Half-width character count that UpdateLayout passes to ControlSizeUnit.GetLabelWidth to
		/// get the width; the setter keeps it within 0 to 512.
		/// </summary>
		private int m_TextLength = 20;
		/// <summary>
		/// Number of text lines: the height is one ControlHeight plus (MaxLine - 1) line steps.
		/// </summary>
		private int m_MaxLine = 1;
		/// <summary>
		/// Chooses the line step for extra lines: BaseHeight when true, ControlHeight when false.
		/// </summary>
		private bool m_BasedCharacter = true;
		private bool m_UseDisabledColor = true;
		private LabelGradientMode m_GradientMode = LabelGradientMode.None;
		/// <summary>
		/// Offsets of -10 to 10 added after the computed width and height; they count only while
		/// AutoTextSize is on.
		/// </summary>
		private int m_CorrectWidth = 0;
		private int m_CorrectHeight = 0;
		private bool m_InfoBackground = false;
		private bool m_TextBoxBorder = false;

		/// <summary>
		/// Stays null until OnHandleCreated, and while null, UpdateLayout and SetBoundsCore leave
		/// the size alone.
		/// </summary>
		private ControlSizeUnit m_SizeUnit = null;

		/// <summary>
		/// Shows the full text from OnPaint when AutoEllipsis has cut it short.
		/// </summary>
		private System.Windows.Forms.ToolTip m_ToolTip;
		/// <summary>
		/// Null draws all four sides of the gradient border; true draws the top edge and omits the
		/// bottom, false does the reverse.
		/// </summary>
		private bool? m_TopAlign;

		#endregion
		//-------------------------------------------------------------------
		#region 初期化、解放

		/// <summary>
		/// TormetoLabelの新しいインスタンスを初期化します。
		/// </summary>
		public TormetoLabel()
		{
			InitializeComponent();

			//サイズは自動調整します
			base.AutoSize = false;
			//ラベルのテキスト配置を初期化
			this.TextAlign = ContentAlignment.MiddleLeft; //(最初から指定しないとコンストラクタで加工をしてしまう為)
			// A zero margin matches the DefaultValue declared on the Margin property below, so the
			// designer treats it as the default.
			this.Margin = new System.Windows.Forms.Padding();
			this.m_ToolTip = new System.Windows.Forms.ToolTip();
		}

		/// <summary>
		/// 使用されているリソースに、後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// Only a managed dispose releases the components container; the base class then frees
			// the window.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
		//-------------------------------------------------------------------
		#region プロパティ

		/// <summary>
		/// AutoTextSize。
		/// </summary>
		[Category("PCA配置")]
		[Description("このコントロールのサイズを自動的に調整するかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool AutoTextSize
		{
			get
			{
				return this.m_AutoTextSize;
			}
			set
			{
				// Turning AutoTextSize on lays the control out again at once; turning it off keeps
				// the current bounds as they are.
				if (this.m_AutoTextSize != value)
				{
					this.m_AutoTextSize = value;
					this.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// MaxTextLength。
		/// </summary>
		[Category("PCA動作")]
		[Description("表示可能なテキスト文字数（半角ベース）")]
		[DefaultValue(typeof(int), "20")]
		public int MaxTextLength
		{
			set
			{
				// For example, 512 is accepted and 513 throws; 0 is allowed.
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
			get
			{
				return m_TextLength;
			}
		}

		/// <summary>
		/// MaxLine。
		/// </summary>
		[Category("PCA動作")]
		[Description("表示可能な行数")]
		[DefaultValue(typeof(int), "1")]
		public int MaxLine
		{
			set
			{
				if (value < 0)
				{
					throw new TormetoArgumentException();
				}
				if (m_MaxLine != value)
				{
					m_MaxLine = value;
					this.UpdateLayout();
				}
			}
			get
			{
				return m_MaxLine;
			}
		}

		/// <summary>
		/// BasedCharacter。
		/// </summary>
		[Category("PCA配置")]
		[Description("コントロールの高さの基準を切り替えます。\ntrue:現在のフォント false:コントロールの既定の高さ")]
		[DefaultValue(typeof(bool), "true")]
		public bool BasedCharacter
		{
			set
			{
				// Unlike the other setters, this one has no equality check, so it lays out again
				// even when the value is unchanged.
				m_BasedCharacter = value;
				this.UpdateLayout();
			}
			get
			{
				return m_BasedCharacter;
			}
		}

		/// <summary>
		/// UseDisabledColor。
		/// </summary>
		[Category("PCA動作")]
		[Description("Disableになったときのカラーを使用するかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool UseDisabledColor
		{
			set
			{
				if (this.m_UseDisabledColor != value)
				{
					m_UseDisabledColor = value;
					this.Invalidate();
				}
			}
			get
			{
				return this.m_UseDisabledColor;
			}
		}

		/// <summary>
		/// ラベル背景のグラデーションの方向
		/// </summary>
		[Category("PCA動作")]
		[Description("ラベル背景のグラデーションの方向")]
		[DefaultValue(LabelGradientMode.None)]
		public LabelGradientMode GradientMode
		{
			set
			{
				if (this.m_GradientMode != value)
				{
					this.m_GradientMode = value;
					this.Invalidate();
				}
			}
			get
			{
				return this.m_GradientMode;
			}
		}

		/// <summary>
		/// ラベルのテキストの配置を取得または設定します。基本クラスと異なり、デフォルトは「MiddleLeft」です。
		/// </summary>
		[Category("PCA配置")]
		[Description("ラベルのテキストの配置を取得または設定します。基本クラスと異なり、デフォルトは「MiddleLeft」です。")]
		[DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
		public override ContentAlignment TextAlign
		{
			get
			{
				return base.TextAlign;
			}
			set
			{
				// Overridden only to declare MiddleLeft as the designer default; the behavior is
				// the base class's.
				base.TextAlign = value;
			}
		}

		/// <summary>
		/// Margin。
		/// </summary>
		[DefaultValue(typeof(System.Windows.Forms.Padding), "0,0,0,0")]
		public new System.Windows.Forms.Padding Margin
		{
			set
			{
				base.Margin = value;
			}
			get
			{
				return base.Margin;
			}
		}

		/// <summary>
		/// コントロールの高さと幅を取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。
		/// </summary>
		[Category("PCA配置")]
		[Description("コントロールの高さと幅を取得または設定します。AutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。")]
		public new Size Size
		{
			set
			{
				// With AutoTextSize on, only the width is applied; SetBoundsCore then sets the
				// height from the line formula anyway.
				if (this.AutoTextSize)
				{
					this.Width = value.Width;
				}
				else
				{
					base.Size = value;
				}
			}
			get
			{
				return base.Size;
			}
		}

        /// <summary>
        /// 高さを取得または設定します。
        /// </summary>
        public new int Height
        {
            set
            {
                if (this.AutoTextSize)
                {
                    // Silently ignored under AutoTextSize, even before a handle exists.
                    return;
                }
                base.Height = value;
            }
            get
            {
                return base.Height;
            }
        }

		/// <summary>
		/// CorrectWidth。
		/// </summary>
		[Category("PCA配置")]
		[Description("AutoSizeがTrueの時、TormetoLabelの幅を調整します。有効範囲(-10～10)")]
		[DefaultValue(typeof(int), "0")]
		public int CorrectWidth
		{
			set
			{
				// With AutoTextSize off, the value is dropped without a range check and the getter
				// reports 0; the stored offset comes back once AutoTextSize is on again.
				if (this.AutoTextSize)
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
			get
			{
				return this.AutoTextSize ? m_CorrectWidth : 0;
			}
		}

		/// <summary>
		/// CorrectHeight。
		/// </summary>
		[Category("PCA配置")]
		[Description("AutoSizeがTrueの時、TormetoLabelの高さを調整します。有効範囲(-10～10)")]
		[DefaultValue(typeof(int), "0")]
		public int CorrectHeight
		{
			set
			{
				// The range check runs only when the value differs from the stored one, so setting
				// the current value again never throws.
				if (this.AutoTextSize && m_CorrectHeight != value)
				{
					if (value < -10 || 10 < value)
					{
						throw new TormetoArgumentException();
					}
					m_CorrectHeight = value;
					this.UpdateLayout();
				}
			}
			get
			{
				return this.AutoTextSize ? m_CorrectHeight : 0;
			}
		}

		/// <summary>
		/// 情報表示用のグラデーション背景モード。
		/// </summary>
		[Category("PCA動作")]
		[Description("情報表示用のグラデーション背景モードです。ヘッダーパネルなどの特殊な用途に使用します。")]
		[DefaultValue(typeof(bool), "false")]
		public bool InfoBackground
		{
			set
			{
				if (m_InfoBackground != value)
				{
					m_InfoBackground = value;
					this.Invalidate();
				}
			}
			get
			{
				return m_InfoBackground;
			}
		}

		/// <summary>
		/// 境界線をTextBoxの風に描画するかどうか
		/// </summary>
		[Category("PCA動作")]
		[Description("境界線をTextBox風に描画するかどうか")]
		[DefaultValue(typeof(bool), "false")]
		public bool TextBoxBorder
		{
			set
			{
				if (m_TextBoxBorder != value)
				{
					m_TextBoxBorder = value;
					//非クライアント領域を再描画しないといけありません。
					Win32Native.RedrawWindow(
						this.Handle,
						IntPtr.Zero,
						IntPtr.Zero,
						/*RDW_FRAME*/0x400 | /*RDW_INVALIDATE*/ +0x0001 | /*RDW_ERASE*/ +0x0004);
				}
			}
			get
			{
				return m_TextBoxBorder;
			}
		}

		#endregion
		//-------------------------------------------------------------------
		#region UpdateLayout

		/// <summary>
		/// ラベルの更新。
		/// </summary>
		void UpdateLayout()
		{
			// Does nothing until OnHandleCreated has built m_SizeUnit, or when both of its base
			// measures are zero.
			if (null == this.m_SizeUnit || (this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0))
			{
				return;
			}

			if (!this.AutoTextSize)
			{
				return;
			}

			Rectangle bounds = this.Bounds;
			if (BasedCharacter)
			{
				// Example: ControlHeight 20, BaseHeight 12, MaxLine 3 gives 20 + 2 * 12 = 44, and
				// CorrectHeight 2 then makes 46.
				bounds.Height = this.m_SizeUnit.ControlHeight + (this.MaxLine - 1) * this.m_SizeUnit.BaseHeight;
			}
			else
			{
				bounds.Height = this.m_SizeUnit.ControlHeight + (this.MaxLine - 1) * this.m_SizeUnit.ControlHeight;
			}
			// The width comes from the character count, not from the current Text.
			bounds.Width = this.m_SizeUnit.GetLabelWidth(this.MaxTextLength) + this.CorrectWidth;

			bounds.Height += this.CorrectHeight;
			// Setting Bounds goes through SetBoundsCore, which applies the same height formula
			// again.
			this.Bounds = bounds;
		}

		private TextFormatFlags CreateTextFormatFlags()
		{
			// Maps TextAlign onto TextRenderer flags; left and top are the defaults, so MiddleLeft
			// needs only VerticalCenter.
			TextFormatFlags flags = TextFormatFlags.Default;
			//左右の文字位置。
			switch (this.TextAlign)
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

			if (this.AutoEllipsis)
			{
				//文字を切り詰めるときには末尾を省略する
				flags |= TextFormatFlags.EndEllipsis;
			}

			if (this.RightToLeft == RightToLeft.Yes)
			{
				//アラビア語・ヘブライ語などの右から左へ書き込む文化圏
				flags |= TextFormatFlags.RightToLeft;
			}

			//ニーモニック
			if (!this.UseMnemonic)
			{
				//入力キーの解釈を分析しない場合符号を設定する
				return flags | TextFormatFlags.NoPrefix;
			}
			else
			{
				if (!this.ShowKeyboardCues)
				{
					//入力キーの解釈を分析している場合でショートカットアンダーラインを表示しない場合、
					//"&"文字を隠すように符号を設定する
					flags |= TextFormatFlags.HidePrefix;
				}
			}
			// Measures the whole text on a single line in the control's font.
			int textWidth = TextRenderer.MeasureText(this.Text, this.Font).Width;
			// Example: with a client width of 100 and a text width of 130, and AutoEllipsis off,
			// the text wraps by word inside the label.
			if (!this.AutoEllipsis && this.ClientRectangle.Width < textWidth)
			{
				//Ellipsisで折り返さないと動作が異なる(全角文字一つでLabelより長い場合はEllipsisが表示される。)
				//その他なら折り返す。
				flags |= TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
			}

			return flags;
		}

		#endregion
		//-------------------------------------------------------------------
		#region イベント

		/// <summary>
		/// 作成ハンドルイベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			// Calls the base first so the handle exists before ControlSizeUnit is built from this
			// control.
			base.OnHandleCreated(e);

			// AutoSize is forced off again because the handle is now live.
			base.AutoSize = false;

			this.m_SizeUnit = new ControlSizeUnit(this);

			this.UpdateLayout();
		}

		/// <summary>
		/// フォントが変更された場合のイベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFontChanged(System.EventArgs e)
		{
			base.OnFontChanged(e);

			// Font changes can alter the text metrics, so the size is recomputed with the existing
			// m_SizeUnit.
			this.UpdateLayout();
		}

		/// <summary>
		/// サイズ変更のイベント。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);

			this.UpdateLayout();
			// The text-box frame lives in the non-client area, so a resize must repaint that area
			// too.
			Win32Native.RedrawWindow(this.Handle, IntPtr.Zero, IntPtr.Zero, /*RDW_FRAME*/0x400 | /*RDW_INVALIDATE*/ +0x0001 | /*RDW_ERASE*/ +0x0004);
		}

		/// <summary>
		/// TopAlignを取得または設定します。
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public bool? TopAlign
		{
			get
			{
				return m_TopAlign;
			}
			set
			{
				if (m_TopAlign != value)
				{
					m_TopAlign = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// 描画イベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Fast path: none of the extra painting is needed, so the base Label draws everything.
			if (this.UseDisabledColor
				&& !this.AutoEllipsis
				&& !this.InfoBackground
				&& !this.TextBoxBorder
				&& this.GradientMode == LabelGradientMode.None)
			{
				//TormetoLabelの拡張部分以外は基底クラスの描画処理を使用する
				//(余計な描画を防ぎ色々コスト削減する為.)
				base.OnPaint(e);
			}
			else
			{
				Graphics g = e.Graphics;
				Rectangle rc = this.ClientRectangle;

				//背景のグラデーション描画
				this.DrawGradient(g);

				if (this.TextBoxBorder || this.GradientMode != LabelGradientMode.None)
				{
					// The inner border is drawn only without a BorderStyle; a FixedSingle or
					// Fixed3D frame is handled in WmNcPaint instead.
					if (this.BorderStyle == BorderStyle.None)
					{
						//境界線の修飾。
						if (this.TextBoxBorder)
						{
							//TextBoxの色は一つしかない。
							Color border = VisualStyleInformation.TextControlBorder;
							// Draws a one-pixel line around the client rectangle in the visual
							// style's text-box border color.
							ControlPaint.DrawBorder(g, rc, border, ButtonBorderStyle.Solid);
						}
						else
						{
							//ラベルの下線は黒よりのパーセントで設定する。
							Color color = ColorTool.CreateColorHLS(this.BackColor, 0, -50, 0);

							//4辺指定だが、上だけ隣接する物との差を見せない様に可能な場合は変更する
							if (this.TopAlign == null)
							{
								// The border color comes from BackColor through ColorTool, so it
								// follows the background.
								ControlPaint.DrawBorder(g, rc, color, ButtonBorderStyle.Solid);
							}
							else
							{
								ControlPaint.DrawBorder(
									g, rc,
									color, 1, ButtonBorderStyle.Solid,
									color, 1, ButtonBorderStyle.Solid,
									color, (this.TopAlign.Value) ? 1 : 0, ButtonBorderStyle.Solid,
									color, (this.TopAlign.Value) ? 0 : 1, ButtonBorderStyle.Solid);
							}
						}

						//外枠分を縮める
						rc.Inflate(-1, -1);
					}
				}

				//テキスト描画。
				TextFormatFlags flags;
				flags = this.CreateTextFormatFlags();
				// Gray text is used only when the control is disabled and UseDisabledColor is on.
				if (this.Enabled || !this.UseDisabledColor)
				{
					TextRenderer.DrawText(g, this.Text, this.Font, rc, this.ForeColor, flags);
				}
				else
				{
					TextRenderer.DrawText(g, this.Text, this.Font, rc, SystemColors.GrayText, flags);
				}

				//AutoEllipsisでサイズが足りなかった場合はツールチップでフォローする。
				if (AutoEllipsis)
				{
					Rectangle clientRect = rc;

					// Asks the label how much room its text needs within the current text
					// rectangle.
					Size minSize = this.GetPreferredSize(
						new Size(
							clientRect.Width,
							clientRect.Height));

					// If the text needs more width or height than the rectangle gives, the tooltip
					// shows the full text; otherwise it is cleared.
					if ((clientRect.Width < minSize.Width) || (clientRect.Height < minSize.Height))
					{
						//Autosizeが前提なので入力されているテキストを表示
						m_ToolTip.SetToolTip(this, this.Text);
					}
					else
					{
						//広さが足りている場合はToolTipを消す。
						m_ToolTip.SetToolTip(this, string.Empty);
					}
				}
				else
				{
					//自動トリミングを使用していない場合ToolTipを消す
					m_ToolTip.SetToolTip(this, string.Empty);
				}
			}
		}

		private static class InfoBackColor
		{
			/// <summary>
			/// A near-white base color; the two gradient colors and the border color are derived
			/// from it once, when the class is first used.
			/// </summary>
			public static readonly Color Base = Color.FromArgb(252, 252, 252);
			public static readonly Color Gradient1 = ColorTool.CreateColorHLS(InfoBackColor.Base, 0, 10, 0);
			public static readonly Color Gradient2 = ColorTool.CreateColorHLS(InfoBackColor.Base, 0, -10, 0);
			public static readonly Color Border = ColorTool.CreateColorHLS(InfoBackColor.Base, 0, -50, 0);
		}

		private void DrawGradient(Graphics g)
		{
			Rectangle rc = this.ClientRectangle;

			if (this.InfoBackground)
			{
				// Fills a vertical gradient from Gradient1 at the top to Gradient2 at the bottom,
				// then draws lines on the top and bottom edges.
				using (Brush brush = new LinearGradientBrush(rc, InfoBackColor.Gradient1, InfoBackColor.Gradient2, LinearGradientMode.Vertical))
				{
					g.FillRectangle(brush, rc);
				}

				using (Pen pen = new Pen(InfoBackColor.Border))
				{
					g.DrawLine(pen, rc.Left, rc.Top, rc.Right, rc.Top);
					// Bottom - 1 because Rectangle.Bottom lies one pixel outside the rectangle.
					g.DrawLine(pen, rc.Left, rc.Bottom - 1, rc.Right, rc.Bottom - 1);
				}
			}
			else
			{
				// Skips an empty rectangle, which a linear gradient brush cannot be built from.
				if (this.GradientMode != LabelGradientMode.None && 0 < rc.Height && 0 < rc.Width)
				{
					using (Brush brush = DefaultLabelStyle.CreateGradientBrush(this.GradientMode, rc, this.BackColor))
					{
						g.FillRectangle(brush, rc);
					}
				}
			}
		}

		/// <summary>
		/// サイズ設定の物をさせないようにするイベント。
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="specified"></param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Enforces the computed height on every bounds change, including designer drags, while
			// the width and position pass through unchanged.
			if (this.AutoTextSize && null != this.m_SizeUnit)
			{
				if (this.BasedCharacter)
				{
					height = this.m_SizeUnit.ControlHeight + (this.MaxLine - 1) * this.m_SizeUnit.BaseHeight;
				}
				else
				{
					height = this.m_SizeUnit.ControlHeight + (this.MaxLine - 1) * this.m_SizeUnit.ControlHeight;
				}
				height += this.CorrectHeight;
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}
		#endregion

		#region WndProc

		/// <summary>
		/// ウインドウプロシージャ
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// WM_NCPAINT goes to WmNcPaint; every other message gets the default handling.
				case /*WM_NCPAINT*/0x0085:
					this.WmNcPaint(ref m);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// 非クライアント領域の描画(ほぼOnPaintの前に呼ばれる)
		/// </summary>
		/// <param name="m"></param>
		private void WmNcPaint(ref Message m)
		{
			// Works out the screen rectangle inside the system border when TextBoxBorder is on,
			// and the full control size otherwise.
			Point pt = this.Parent.PointToScreen(this.Location);
			int borderW = (TextBoxBorder) ? SystemInformation.BorderSize.Width : 0;
			int borderH = (TextBoxBorder) ? SystemInformation.BorderSize.Height : 0;

			//WM_NCPAINT(非クライアント領域の描画)の小境界線
			Rectangle rc = new Rectangle(pt.X + borderW, pt.Y + borderH, this.Width - borderW * 2, this.Height - borderH * 2);
			// The standard frame is painted first so the text-box border can be drawn over it.
			base.WndProc(ref m);

			//TextBox形境界線
			if (this.TextBoxBorder)
			{
				// Only an existing frame is redrawn; with BorderStyle None, OnPaint draws the
				// border inside the client area.
				if (this.BorderStyle == BorderStyle.FixedSingle || this.BorderStyle == BorderStyle.Fixed3D)
				{
					IntPtr hdc = Win32Native.GetWindowDC(this.Handle);
					using (Graphics graphics = Graphics.FromHdc(hdc))
					{
						//非クライアント領域の指定
						Rectangle rcFrame = new Rectangle(
							0,
							0,
							this.Width,
							this.Height);

						Region region = new Region(rcFrame);

						// The XOR leaves only the frame ring. Example: width 100, height 24 and a
						// 1-pixel border clip out the inner 98 by 22 area at (1,1).
						region.Xor(
							new Rectangle(
							borderW,
							borderH,
							rc.Width,
							rc.Height));

						graphics.Clip = region;

						//境界線描画設定。
						Color border = Color.Empty;
						// Uses the visual style's text-box border color when themes are available,
						// and ControlDark otherwise.
						if (VisualStyleRenderer.IsSupported)
						{
							border = VisualStyleInformation.TextControlBorder;
						}
						else
						{
							border = SystemColors.ControlDark;
						}

						ControlPaint.DrawBorder(
							graphics,
							rcFrame,
							border,
							ButtonBorderStyle.Solid);
					}
					// Releases the window DC taken by GetWindowDC once the Graphics object over it
					// is disposed.
					Win32Native.ReleaseDC(Handle, hdc);
				}
			}
		}
		#endregion
		/// <summary>
		/// ニーモニックに割り当てられたキーが押されたのコントロール動作を処理します。
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			// Inside a UserControl or GroupBox the label handles its own mnemonic; anywhere else
			// the base class decides.
			if (this.CanParentControlFocus(this))
			{
				if (this.UseMnemonic && System.Windows.Forms.Control.IsMnemonic(charCode, Text) && this.CanProcessMnemonic(this))
				{
					if (this.Parent != null)
					{
						//次のコントロールへ移動する
						//SelectNextControlを呼ぶ。
						this.Parent.SelectNextControl(this, true, false, true, false);
					}
					// The key counts as handled even when there is no parent to move focus within.
					return true;
				}
				return false;
			}
			else
			{
				return base.ProcessMnemonic(charCode);
			}
		}

		/// <summary>
		/// コントロールがフォーカスを受け取れるを確認します。
		/// </summary>
		private bool CanProcessMnemonic(System.Windows.Forms.Control control)
		{
			// Walks up the parent chain and returns false as soon as a control is disabled or this
			// label is hidden.
			if (!(control.Enabled && this.Visible))
			{
				return false;
			}
			if (control.Parent != null)
			{
				return this.CanProcessMnemonic(control.Parent);
			}
			return true;
		}

		/// <summary>
		/// 親コントロールがフォーカスを受け取れるを確認します。
		/// </summary>
		private bool CanParentControlFocus(System.Windows.Forms.Control control)
		{
			// Reaching the top of the chain without meeting a UserControl or GroupBox gives false.
			if (control.Parent == null)
			{
				return false;
			}
			if (control.Parent is System.Windows.Forms.UserControl || control.Parent is System.Windows.Forms.GroupBox)
			{
				return true;
			}
			return this.CanParentControlFocus(control.Parent);
		}
	}
}
