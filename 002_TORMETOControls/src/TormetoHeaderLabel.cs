/*
 * Shows a header strip docked to the top of its parent: a state label on the left, a spacer label
 * of one base width, then a display label that takes the rest of the width. Text goes to the
 * display label, while TextLength and State go to the state label. UpdateLayout places all three
 * and does nothing until OnHandleCreated has created m_SizeUnit. After that it runs again on load,
 * control creation, font, size, visibility and TextLength changes. The control's font is always
 * kept bold and follows the parent's font.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// 業務に応じたタイトルを表示するタイトルラベルのコントロールです。
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.Label))]
    public class TormetoHeaderLabel : System.Windows.Forms.UserControl
    {
		#region データ項目

		/// <summary>
		/// When false, the state label is hidden and counts as zero width, so the spacer and
		/// display label shift to the left edge.
		/// </summary>
		private bool m_StateVisible = true;
		/// <summary>
		/// Stays null until OnHandleCreated. Its BaseWidth sets the spacer's width and the display
		/// label's offset.
		/// </summary>
		private TORMETO.BaseFramework.ControlSizeUnit m_SizeUnit;

		private TormetoStateLabel LabelState;
		private TormetoLabel LabelDisplay;
		/// <summary>
		/// Spacer between the state and display labels, with the same info background as the
		/// display label.
		/// </summary>
		private TormetoLabel LabelDammy;
		private System.ComponentModel.IContainer components;

		#endregion // データ項目

		#region 関数

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public TormetoHeaderLabel()
        {
            // この呼び出しは、Windows.Forms フォーム デザイナで必要です。
            InitializeComponent();

            // Not selectable and no tab stop, so keyboard focus skips the header.
            this.SetStyle( ControlStyles.Selectable, false );
            this.TabStop   = false;
            this.Dock      = DockStyle.Top;
            this.Font      = new Font(this.Font, FontStyle.Bold);

            this.LabelDisplay.InfoBackground = true;
            this.LabelDammy.InfoBackground   = true;
            this.Margin = new Padding( 0 );
        }
		
		#endregion // 関数

		#region プロパティ

		/// <summary>
		/// コントロールのサイズを決定する際に基準となる 0 以上のテキストの幅を設定します。
		/// </summary>
		[Category("PCA動作"), Description("コントロールのサイズを決定する際に基準となる 0 以上のテキストの幅を設定します。"), DefaultValue(typeof(float), "1.2")]
		public float TextLength
		{
			get 
			{
				return LabelState.TextLength; 
			}
			set 
			{ 
				// Zero is accepted; only negative values throw.
				if (value < 0 )
				{
					throw new TormetoArgumentException( "TextLength プロパティにマイナスの値を設定することはできません。" );
				}
				// Layout is redone only on a real change, because UpdateLayout reads the state
				// label's size.
				if (LabelState.TextLength != value)
				{
					LabelState.TextLength = value;

					this.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// 状態ラベルの状態を設定します。
		/// </summary>
        [Category("PCA動作"), Description("状態ラベルの状態を設定します。"), DefaultValue(typeof(LabelStateType), "None")]
        public LabelStateType State
		{
			get 
			{ 
				return LabelState.State;      
			}
			set 
			{
				// No relayout here, unlike TextLength, so a state change keeps the current
				// positions.
				if (LabelState.State != value)
				{
					LabelState.State = value;
				}
			}
		}

		/// <summary>
		/// 状態ラベルの表示・非表示の状態を設定します。
		/// </summary>
		[Category("PCA表示"), Description("状態ラベルの表示・非表示の状態を設定します。"), DefaultValue(typeof(bool), "True")]
		public bool StateVisible
		{
			get
			{
				return m_StateVisible;
			}
			set
			{
				if (m_StateVisible != value)
				{
					m_StateVisible = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// 主に業務エンティティを識別する名前に使用される表示テキストです。
		/// </summary>
		[Category("PCA表示"), Description("表示テキスト（主に業務エンティティを識別する名前に使用）です。"), DefaultValue(typeof(string), "")]
		[Browsable( true )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get
			{
				return LabelDisplay.Text;
			}
			set
			{
				// No relayout; the display label was set to AutoEllipsis, so long text is cut with
				// an ellipsis instead of resizing anything.
				LabelDisplay.Text = value;
			}
		}

		/// <summary>
		/// 表示するアラート情報です。
		/// 現在は使用されていません。常に空文字列を返し、設定した値は無視されます。
		/// </summary>
		[Category("PCAデータ"), Description("表示するアラート情報です。現在は使用されていません。"), DefaultValue(typeof(string), "")]
		public string InformationText
		{
			get
			{
				// Always returns an empty string, and the setter drops any value.
				return "";
			}
			set
			{
			}
		}

		/// <summary>
		/// ラベルで表示するテキストのフォントを取得または設定します。
		/// </summary>
		[Category("PCA表示")]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				// Every font assigned, including the parent's, is replaced by a bold copy.
				base.Font = new Font(value, FontStyle.Bold);
			}
		}
		[DefaultValue(typeof(DockStyle), "Top")]
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				base.Dock = value;
			}
		}
		[DefaultValue(typeof(Color), "Info")]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}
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
		#endregion //プロパティ

		#region イベント

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// The only place m_SizeUnit is created, so this is the first point where UpdateLayout
			// does any work.
			this.m_SizeUnit = new ControlSizeUnit( this );

			this.UpdateLayout();
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.UpdateLayout();
		}
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			this.UpdateLayout();
		}
		protected override void OnParentFontChanged(EventArgs e)
		{
			base.OnParentFontChanged(e);
			// The setter makes the copy bold, so a bold parent font is the only case where this
			// check avoids reassigning.
			if (this.Font != this.Parent.Font)
			{
				this.Font = Parent.Font;
			}
		}
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			this.UpdateLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// Width changes resize the display label, which fills the remaining space.
			this.UpdateLayout();
		}
		#endregion //イベント

		#region メソッド
		/// <summary>
		/// レイアウト更新
		/// </summary>
		private void UpdateLayout()
		{
			if (! this.IsHandleCreated || this.m_SizeUnit == null)
			{
				return;
			}

			// レイアウト計算
			int intControlHeight = this.LabelState.Height;
			int intStateWidth    = ((this.StateVisible) ? this.LabelState.Width : 0);
			int intBase          = this.m_SizeUnit.BaseWidth;

			// 状態コントロールの非表示設定
			this.LabelState.Visible = this.StateVisible;

			// コントロールサイズ設定
			this.Height = intControlHeight;

			// 状態コントロールの配置
			this.LabelState.Location = Point.Empty;

			// 表示コントロールの配置
			this.LabelDisplay.Top     = 0;
			// Example: state width 42, BaseWidth 10 and control width 303 give display Left 52 and
			// Width 251. With the state label hidden they give Left 10 and Width 293.
			this.LabelDisplay.Left    = intStateWidth + intBase;
			this.LabelDisplay.Height  = intControlHeight;
			this.LabelDisplay.Width   = this.Width - (intStateWidth + intBase);

			// ダミーの配置
			this.LabelDammy.Top       = 0;
			// The spacer starts right after the state label (or at 0 when it is hidden) and is
			// exactly BaseWidth wide.
			this.LabelDammy.Left      = intStateWidth;
			this.LabelDammy.Height    = intControlHeight;
			this.LabelDammy.Width     = intBase;
		}
		#region Windows フォーム デザイナで生成されたコード 
        /// <summary> 
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the child labels are in Controls and
            // are disposed by the base Control.Dispose.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
		#region コンポーネント デザイナで生成されたコード 
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
			this.LabelDammy = new TORMETO.Controls.TormetoLabel();
			this.LabelDisplay = new TORMETO.Controls.TormetoLabel();
			this.LabelState = new TORMETO.Controls.TormetoStateLabel();
			this.SuspendLayout();
			// 
			// LabelDammy
			// 
			this.LabelDammy.AutoEllipsis = true;
			this.LabelDammy.AutoTextSize = false;
			this.LabelDammy.BackColor = System.Drawing.Color.Transparent;
			this.LabelDammy.Location = new System.Drawing.Point(91, 15);
			this.LabelDammy.Name = "LabelDammy";
			this.LabelDammy.Size = new System.Drawing.Size(120, 20);
			this.LabelDammy.TabIndex = 2;
			this.LabelDammy.UseMnemonic = false;
			// 
			// LabelDisplay
			// 
			this.LabelDisplay.AutoEllipsis = true;
			this.LabelDisplay.AutoTextSize = false;
			this.LabelDisplay.BackColor = System.Drawing.Color.Transparent;
			this.LabelDisplay.Location = new System.Drawing.Point(131, 21);
			this.LabelDisplay.Name = "LabelDisplay";
			this.LabelDisplay.Size = new System.Drawing.Size(120, 22);
			this.LabelDisplay.TabIndex = 1;
			this.LabelDisplay.UseMnemonic = false;
			// 
			// LabelState
			// 
			this.LabelState.BackColor = System.Drawing.SystemColors.Window;
			this.LabelState.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.LabelState.Location = new System.Drawing.Point(37, 21);
			this.LabelState.Name = "LabelState";
			this.LabelState.Size = new System.Drawing.Size(42, 22);
			this.LabelState.TabIndex = 0;
			this.LabelState.TextLength = 1.2F;
			// 
			// TormetoHeaderLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Info;
			this.Controls.Add(this.LabelDammy);
			this.Controls.Add(this.LabelDisplay);
			this.Controls.Add(this.LabelState);
			this.Name = "TormetoHeaderLabel";
			this.Size = new System.Drawing.Size(303, 52);
			this.ResumeLayout(false);

        }
		#endregion
		#endregion
		#endregion //メソッド
    }
}
