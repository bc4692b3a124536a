/*
 * Two Windows Forms controls that size themselves from a ControlSizeUnit built once the window
 * handle exists. TormetoLine draws a rule line: a horizontal line across the control when both
 * points are (0,0), otherwise a line from Point1 to Point2, with a white one-pixel offset
 * highlight in 3D style. TormetoStateLabel shows a fixed bold caption and colour chosen by State,
 * and its height and width are multiples of TextLength. In both classes, property setters and
 * overrides call UpdateLayout, which does nothing until OnHandleCreated has created the size unit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using TORMETO.BaseFramework;
using System.Drawing.Printing;
using System.ComponentModel.Design;

namespace TORMETO.Controls
{
	#region TORMETO_Line

	/// <summary>
	/// PCAアプリケーション用罫線
	/// </summary>
	[ToolboxBitmap(typeof(LinkLabel))]
	public class TormetoLine : Control
	{
		/// <summary>
		/// 割り当てられるコンテナを表します。
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// 最大文字数
		/// </summary>
		private int m_TextLength;
		/// <summary>
		/// フォントサイズ
		/// </summary>
		private ControlSizeUnit m_SizeUnit;
				
		#region プロパティ
		/// <summary>
		/// テキストサイズを自動調整するかどうか
		/// </summary>
		private bool m_AutoTextSize = true;
		/// <summary>
		/// 描画開始位置
		/// </summary>
		private System.Drawing.Point m_pt1 = new Point(0, 0);
		/// <summary>
		/// 描画終了位置
		/// </summary>
		private System.Drawing.Point m_pt2 = new Point(0, 0);
		/// <summary>
		/// デバッグモード
		/// </summary>
		private bool m_DebugMode = false;
		/// <summary>
		/// ３Ｄ表示するかどうか
		/// </summary>
		private bool m_3DStyle = true;

        /// <summary>
        /// デバッグモード
        /// </summary>
        [Browsable(false), DefaultValue(typeof(bool), "false")]
		public bool DebugMode
		{
			set
			{
				// UpdateLayout returns without effect until OnHandleCreated has created
				// m_SizeUnit, so values set before the handle exists take effect on that later
				// call.
				m_DebugMode = value;
				// コントロール描画処理
				this.Invalidate();
				this.UpdateLayout();
			}
			get{ return (m_DebugMode);}
		}
		/// <summary>
		/// ３Ｄ表示するかどうか
		/// </summary>
		[Category("PCA表示")]
        [Description("３Ｄ表示するかどうか")]
        [DefaultValue(typeof(bool), "true")]
		public bool Style
		{
			set
			{
				m_3DStyle = value;
				// コントロール描画処理
				this.Invalidate();
				this.UpdateLayout();
			}
			get{ return (m_3DStyle);}
		}
		/// <summary>
		/// このコントロールの描画開始位置
		/// </summary>
		[Category("PCA配置")]
		[Description("このコントロールの描画開始位置です。")]
        [DefaultValue(typeof(Point), "0, 0")]
		public Point Point1
		{
			set
			{
				// Setting both Point1 and Point2 back to (0,0) returns the control to the default
				// full-width horizontal rule that IsDefault detects.
				this.m_pt1.X = value.X;
				this.m_pt1.Y = value.Y;
				// コントロール描画処理
				this.Invalidate();
				this.UpdateLayout();
			}
			get{ return (m_pt1);}
		}
		/// <summary>
		/// このコントロールの描画終了位置
		/// </summary>
		[Category("PCA配置")]
		[Description("このコントロールの描画終了位置です。")]
        [DefaultValue(typeof(Point), "0, 0")]
		public Point Point2
		{
			set
			{
				this.m_pt2.X = value.X;
				this.m_pt2.Y = value.Y;
				// コントロール描画処理
				this.Invalidate();
				this.UpdateLayout();
			}
			get{ return (m_pt2);}
		}
		/// <summary>
		/// このコントロールのサイズを自動的に調整するかどうか
		/// </summary>
		[Category("PCA配置")]
		[Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool), "true")]
		public bool AutoTextSize 
		{
			set
			{
				// Only a real change triggers a repaint and relayout; with the value false,
				// UpdateLayout leaves the current bounds as set.
				if (m_AutoTextSize != value)
				{
					m_AutoTextSize = value;
				
                    // レイアウト調整
					this.Invalidate();
					this.UpdateLayout();
				}
			}
			get{ return (m_AutoTextSize);}
		}

		/// <summary>
		/// 文字数
		/// </summary>
		[Category("PCA動作")]
		[Description("設定した文字数（半角ベース）分だけ描画する")]
        [DefaultValue(typeof(int), "0")]
		public int MaxTextLength 
		{
			set
			{
                // Accepted range is 0 to 512 inclusive, and an out-of-range value throws before
                // the field changes. A value of 0 means the width is not derived from a character
                // count.
                if (value < 0 || value > 512)
                {
                    throw new TormetoArgumentException();
                }

				if ( m_TextLength != value )
				{
					m_TextLength = value;
				
                    // レイアウト調整
					this.UpdateLayout();
				}
			}
			get{ return (m_TextLength);}
		}
		#endregion // プロパティ

		#region コンストラクタ

		/// <summary>
		///		デフォルトのコンストラクタ
		/// </summary>
		public TormetoLine()
		{
			//デザイナ サポートに必要です。
			InitializeComponent();

			// Allows a Transparent BackColor so that only the drawn lines cover the parent.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		#endregion // コンストラクタ

		#region 公開メソッドおよびオーバーライド

		/// <summary>
		/// ハンドルが作成されたときに発生するイベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs。</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// The size unit is created only here, after the handle exists; this call applies any
			// property values assigned earlier, when UpdateLayout still returned early.
			this.m_SizeUnit = new TORMETO.BaseFramework.ControlSizeUnit(this);
			this.UpdateLayout();
		}

		/// <summary>
		/// FontChanged イベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs。</param>
        override protected void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// Re-runs the size calculation after a font change; before the handle exists it has no
			// effect.
			this.UpdateLayout();
		}

		/// <summary>
		/// Paint イベントを発生させます。
		/// </summary>
		/// <param name="pe">イベント データを格納している PaintEventArgs</param>
        override protected void OnPaint( PaintEventArgs pe )
		{
			base.OnPaint (pe);

            Graphics g = pe.Graphics;
            Rectangle r = ClientRectangle;
		
			// Outlines the control in pale green using the Bounds size; the right and bottom edges
			// are drawn at Width-1 and Height-1 so they stay inside the client area.
			if (m_DebugMode)
			{
				using(Pen myPen = new Pen(Color.PaleGreen))
				{
					Rectangle b = this.Bounds;
					g.DrawLine(myPen, 0, 0, b.Width, 0);
					g.DrawLine(myPen, 0, 0, 0, b.Height);
					g.DrawLine(myPen, 0, b.Height - 1, b.Width, b.Height - 1);
					g.DrawLine(myPen, b.Width - 1, 0, b.Width - 1, b.Height - 1);
				}
			}

			// The shadow line goes at y=1 and the highlight at y=2, so both fit inside the default
			// 4-pixel height set by UpdateLayout.
			int py = 1;
			
			//描画
			using(Pen myPen = new Pen(m_3DStyle ? System.Drawing.SystemColors.ButtonShadow : SystemColors.InactiveBorder))
			{
				// In default mode the line spans the whole client width; otherwise it runs from
				// Point1 to Point2 in client coordinates.
				if( this.IsDefault() )
				{
					g.DrawLine( myPen, 0, py, r.Width, py );
				}
				else
				{
					g.DrawLine( myPen, m_pt1, m_pt2 );
				}
			}
			using(Pen myPen = new Pen(Color.White))
			{
				// The white highlight is drawn only in 3D style, and always after the shadow line
				// so it sits beside it.
				if (m_3DStyle)
				{
					if( this.IsDefault() )
					{
						g.DrawLine( myPen, 0, py + 1, r.Width, py + 1 );
					}
					else
					{
						// The highlight is shifted one pixel right and down; for example
						// (10,0)-(100,0) gives a highlight from (11,1) to (101,1).
						int _px = 1;
						Point _pt1 = new Point(m_pt1.X + _px, m_pt1.Y + _px);
						Point _pt2 = new Point(m_pt2.X + _px, m_pt2.Y + _px);
						
						g.DrawLine( myPen, _pt1, _pt2 );
					}
				}
			}
		}

		#endregion // 公開メソッドおよびオーバーライド

		#region プライベートメソッド

		/// <summary>
		/// コントロールサイズを内容に合わせる
		/// </summary>
		private void UpdateLayout()
		{
			if (m_SizeUnit == null)
			{
				return;
			}

			// Both base sizes being zero is treated as the size unit not being ready yet.
			if ( m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0 )
			{
				//フォントサイズ取得前に呼ばれた場合
				return;
			}
			
			if ( AutoTextSize == false )
			{
				//テキストサイズを自動調整する設定でなければ、変更は加えない
				return;
			}
			
			// Only Width and Height are replaced, so the control keeps its location.
			Rectangle r = this.Bounds;
            if (this.IsDefault())
			{
				//位置指定なし
				if( m_TextLength != 0 )
				{
					r.Height = m_SizeUnit.BaseHeight;
					r.Width = m_SizeUnit.GetControlWidth(m_TextLength);
				}
				else
				{
					r.Height = 4;
				}
			}
			else
			{
				// Sizes the control to reach the larger X and Y of the two points plus one base
				// unit. For example, points (10,5) and (100,5) with BaseWidth 7 and BaseHeight 12
				// give a width of 107 and a height of 17.
				r.Width = ( m_pt1.X > m_pt2.X ) ? m_pt1.X : m_pt2.X ;
				r.Width += m_SizeUnit.BaseWidth;
				r.Height = ( m_pt1.Y > m_pt2.Y ) ? m_pt1.Y : m_pt2.Y ;
				r.Height += m_SizeUnit.BaseHeight;
			}
			
			//サイズ調整
			this.Bounds = r;
		}

		/// <summary>
		/// 初期値判定
		/// </summary>
		/// <returns></returns>
		private bool IsDefault()
		{
			// True only when all four coordinates are zero; a custom line must therefore have at
			// least one non-zero coordinate.
			if (m_pt1.X == 0 && m_pt1.Y == 0 && m_pt2.X == 0 && m_pt2.Y == 0)
			{
				return true;
			}
			
            return false;
		}
		#endregion // プライベートメソッド

		#region リソースを破棄およびコンポーネントの設定

        /// <summary>
		///使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			//Disposeメソッドをオーバーライドして、コンポーネントエディタから作成されたコードでは、残されたリソースをクリーンアップするコードを追加します。
            if (disposing && components != null)
			{
				// The container is disposed only on an explicit Dispose, not from a finalizer.
				components.Dispose();
			}

            base.Dispose(disposing);
		}

        /// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.TabStop = false;
			this.ResumeLayout(false);
		}
		#endregion // リソースを破棄およびコンポーネントの設定
		
	}
	#endregion

    #region TormetoStateLabel
    /// <summary>
    /// このコントロールの状態表示を指定する列挙型フラグです。
    /// </summary>
    public enum LabelStateType
    {
        /// <summary>
        /// 無表示
        /// </summary>
        None,
        /// <summary>
        /// 新規：Red
        /// </summary>
        New,
        /// <summary>
        /// 修正：Blue
        /// </summary>
        Modify,
        /// <summary>
        /// 参照：Green
        /// </summary>
        Refer,
        /// <summary>
        /// 承認：Magenta
        /// </summary>
        Approve,
    }

    /// <summary>
    /// 状態を表すPCAコントロール
    /// </summary>
    [ToolboxBitmap(typeof(Label))]
    public class TormetoStateLabel : Label
    {
        #region フィールド

        /// <summary>
        /// 割り当てられるコンテナを表します。
        /// </summary>
        private IContainer components;
        /// <summary>
        /// 状態
        /// </summary>
        private LabelStateType m_StateType;
        /// <summary>
        /// フォントサイズ
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// テキストサイズ
        /// </summary>
        private float m_TextLength = 1f;

        #endregion // フィールド

        #region プロパティ

        /// <summary>
        /// コントロールのサイズを決定する際に基準となる、テキストの幅を取得、または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("コントロールのサイズを決定する際に基準となる、テキストの幅を取得、または設定します。")]
        [DefaultValue(typeof(float), "1.0")]
        public float TextLength
        {
            get
            {
                return m_TextLength;
            }
            set
            {
                // Negative values throw. Zero is accepted and gives a control of zero height and
                // width once a layout runs.
                if (value < 0)
                {
                    throw new TormetoArgumentException("");
                }

                // Assigning the current value skips the relayout.
                if (m_TextLength != value)
                {
                    m_TextLength = value;

                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 状態
        /// </summary>
        [Category("PCA動作")]
        [Description("状態を取得、または設定します。")]
        [DefaultValue(typeof(LabelStateType), "None")]
        public LabelStateType State
        {
            get
            {
                return m_StateType;
            }
            set
            {
                // The caption and colour are refreshed only when the state actually changes.
                if (m_StateType != value)
                {
                    m_StateType = value;

                    // 状態表示更新

                    UpdateState();
                }
            }
        }

        /// <summary>
        /// コントロールのフォントを取得、または設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("フォントを取得、または設定します。")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // Every assigned font is stored as a bold copy, so the caption set through this
                // property is always bold.
                base.Font = new Font(value, FontStyle.Bold);
            }
        }

        /// <summary>
        /// 文字数を基にコントロールのサイズを文字数分にリサイズするかどうか
        /// </summary>
        [Browsable(false), DefaultValue(typeof(bool), "false")]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            // The setter ignores the value; the constructor sets the base AutoSize to false, so
            // the size comes only from UpdateLayout.
            set
            {
            }
        }

        /// <summary>
        /// 使用する背景色
        /// </summary>
        [Browsable(false), DefaultValue(typeof(SystemColors), "Window")]
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            // Ignored as well; the background stays at the Window colour set in the constructor.
            set
            {
            }
        }

        /// <summary>
        /// 種類を取得、または設定します。
        /// </summary>
        [Browsable(false), DefaultValue(typeof(BorderStyle), "Fixed3D")]
        public override BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            // Ignored; the border stays Fixed3D as set in the constructor.
            set
            {
            }
        }

        /// <summary>
        /// Textプロパティ・使用不可能
        /// </summary>
        [Browsable(false), DefaultValue(typeof(string), "")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            // Ignored; the caption is written only by UpdateState through base.Text.
            set
            {
            }
        }

        /// <summary>
        /// テキストの配置を取得、または設定し
        /// </summary>
        [Browsable(false), DefaultValue(typeof(ContentAlignment), "MiddleCenter")]
        public override ContentAlignment TextAlign
        {
            get
            {
                return base.TextAlign;
            }
            // Ignored; the text stays centred as set in the constructor.
            set
            {
            }
        }

        /// <summary>
        /// 対象の周囲に追加される余白を取得、または設定します。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public Padding Margin
        {
            // This property hides the base Margin rather than overriding it, so only code using a
            // TormetoStateLabel reference reaches it.
            get
            {
                return base.Margin;
            }
            set
            {
                base.Margin = value;
            }
        }
        #endregion // プロパティ

        #region コンストラクタ

        /// <summary>
		///		デフォルトのコンストラクタ
		/// </summary>
		public TormetoStateLabel()
		{
			//デザイナ サポートに必要です。
			InitializeComponent();
		
            // These are written through base because this class's own setters discard assigned
            // values.
            base.AutoSize = false;
            base.BackColor = SystemColors.Window;
            base.BorderStyle = BorderStyle.Fixed3D;

            base.TextAlign = ContentAlignment.MiddleCenter;

            this.State = LabelStateType.None;
            // TextLength already equals 1 here, so no relayout happens; the size is first applied
            // in OnHandleCreated.
            this.TextLength = 1;
        
            this.Font = new Font(this.Font, FontStyle.Bold);

            this.Margin = new Padding();
		}

		#endregion // コンストラクタ

        #region 公開メソッドおよびオーバーライド

        /// <summary>
        /// ハンドルが作成されたときに発生するイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納している EventArgs。</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The size unit exists only from this point on, and the layout that follows gives the
            // control its first computed size.
            m_SizeUnit = new TORMETO.BaseFramework.ControlSizeUnit(this);

            this.UpdateLayout();
        }

        /// <summary>
        /// ParentFontChanged イベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納している EventArgs。</param>
        protected override void OnParentFontChanged(EventArgs e)
        {
            base.OnParentFontChanged(e);

            // Because the Font setter stores a bold copy, a regular parent font never compares
            // equal, so any parent font change is copied in again.
            if (this.Font != this.Parent.Font)
            {
                this.Font = this.Parent.Font;
            }
        }

        /// <summary>
        /// FontChanged イベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納している EventArgs。</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            this.UpdateLayout();
        }

        /// <summary>
        /// SizeChanged イベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データを格納している EventArgs。</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The control recomputes its own size on every resize, so a resize from outside is
            // replaced by the computed size once the size unit is ready.
            this.UpdateLayout();
        }

        #endregion // 公開メソッドおよびオーバーライド

        #region プライベートメソッド

        /// <summary>
        /// ステータスに応じてコントロールを更新する
        /// </summary>
        private void UpdateState()
        {
            string _strText = string.Empty;
            // When State is None, the default case leaves an empty caption and the ControlText
            // colour.
            Color _backColor = SystemColors.ControlText;

            switch (this.State)
            {
                case LabelStateType.New:
                    _strText = "新規";
                    _backColor = Color.Red;
                    break;
                case LabelStateType.Modify:
                    _strText = "修正";
                    _backColor = Color.Blue;
                    break;
                case LabelStateType.Refer:
                    _strText = "参照";
                    _backColor = Color.Green;
                    break;
                case LabelStateType.Approve:
                    _strText = "承認";
                    _backColor = Color.Magenta;
                    break;
                default:
                    break;
            }

            // The chosen colour is applied as ForeColor.
            base.Text = _strText;
            this.ForeColor = _backColor;
        }

		/// <summary>
		/// コントロールサイズを内容に合わせる
		/// </summary>
		private void UpdateLayout()
		{
		    if( this.m_SizeUnit == null ) return;
			if( this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0 )
			{
				//フォントサイズ取得前に呼ばれた場合
				return;
			}
			Rectangle r = this.Bounds;
			// Height is BaseHeight × 1.5 × TextLength, and width is the size unit's width for 5
			// characters × TextLength. For example, BaseHeight 12 and TextLength 2 give a height
			// of 36.
			float fPruralHeight = Convert.ToSingle(this.m_SizeUnit.BaseHeight);
			float fPruralWidth = Convert.ToSingle(this.m_SizeUnit.GetControlWidth(5));

			fPruralHeight *= 1.5f;
			fPruralHeight *= this.TextLength;

            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even number,
            // so a height of 18.5 becomes 18.
            r.Height = Convert.ToInt32(fPruralHeight);
            
            fPruralWidth *= this.TextLength;

            r.Width = Convert.ToInt32(fPruralWidth);

            this.Bounds = r;
		}

		#endregion // プライベートメソッド

        #region リソースを破棄およびコンポーネントの設定

        /// <summary>
        ///使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //Disposeメソッドをオーバーライドして、コンポーネントエディタから作成されたコードでは、残されたリソースをクリーンアップするコードを追加します。
            if (disposing && (components != null))
            {
                // Releases the container created in InitializeComponent when Dispose is called
                // explicitly.
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion // リソースを破棄およびコンポーネントの設定
    }
    #endregion
}
