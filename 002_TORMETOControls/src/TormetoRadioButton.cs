/*
 * Radio button that, while AutoTextSize is on, sizes itself from the font through a
 * ControlSizeUnit: the height comes from the unit and the width from MaxTextLength half-width
 * characters. The unit is created only once the window handle exists, so before that UpdateLayout
 * and the height override in SetBoundsCore do nothing. Afterwards, font, size and property changes
 * re-run the layout. With AutoMoveFocus on, Return and Shift+Return become Tab and Shift+Tab
 * before dialog-key processing, which moves focus to the next or previous control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	#region Toolbox Bitmap
	[ToolboxBitmap(typeof(RadioButton))]
	#endregion
	/// <summary>
	/// PCA用のラジオボタンコントロール.
	/// </summary>
	public class TormetoRadioButton : RadioButton
	{
		private System.ComponentModel.Container components;
		private ControlSizeUnit m_SizeUnit;
		private bool m_AutoTextSize = true;
		private Int32 m_TextLength = 20;
		private bool m_AutoMoveFocus = true;
		/// <summary>
		/// インスタンスを初期化する.
		/// </summary>
		public TormetoRadioButton()
		{
			// この呼び出しは, Windows.Forms コンポーネント デザイナで必要です.
			InitializeComponent();
			// Turns off the base control's automatic sizing, leaving size to UpdateLayout and
			// SetBoundsCore.
			base.AutoSize = false;
			// このコントロールは，Margin プロパティをデザイナ表示時に Padding カテゴリに表示する
			// 設計段階でDefaultValue属性として{0,0,0,0}を指定する必要がある
			// Margin とは，コントロールが外側に確保する余白を意味する
			// Padding とは，コントロールが内側に確保する余白を意味する
			this.Margin = new Padding();
		}

		/// <summary>
		/// 使用されているリソースを解放する.
		/// </summary>
		/// <param name="disposing">マネージ リソースを解放する場合はtrue.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region  コンポーネント デザイナで生成されたコード 

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を, 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Public Properies
		/// <summary>
		/// このコントロールのサイズを自身が自動的に調整するかどうかを取得または設定する.
		/// </summary>
		/// <value>
		/// コントロールのサイズを自動調整する時はtrue.<br />
		/// 自動調整しない場合はfalse.(初期値 trueでの開発をお薦めします)
		/// </value>
		[Category("PCA配置")]
		[Description("このコントロールのサイズを自動的に調整するかどうか")]
		[DefaultValue(typeof(bool), "true")]
		public bool AutoTextSize
		{
			get { return m_AutoTextSize; }
			set
			{
				if (m_AutoTextSize != value)
				{
					m_AutoTextSize = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// このコントロールの表示可能な文字数を指定する.
		/// </summary>
		/// <value>
		/// 表示する文字数.<br />
		/// ラジオボタンの文字表示は半角文字列で指定する*</value>
		/// <remarks>*全角文字を含む場合は, その文字数の倍の値を指定する</remarks>
		[Category("PCA動作")]
		[Description("表示可能なテキスト文字数（半角ベース）")]
		[DefaultValue(typeof(Int32), "20")]
		public Int32 MaxTextLength
		{
			get { return m_TextLength; }
			set
			{
				// Values outside 1 to 128 throw, and an unchanged value skips the relayout.
				if (value < 1 || 128 < value)
					throw new TormetoArgumentException();

				if (m_TextLength != value)
				{
					m_TextLength = value;
					UpdateLayout();
				}
			}
		}

        /// <summary>
        /// コントロール上で入力要素のフォーカス時にリターンキーや方向キーによって
        /// フォーカスを次の入力要素に移すかどうかを取得又は設定する.
        /// </summary>
        /// <remarks>既定では移動する.</remarks>
        [Category("PCA動作")]
		[Description("方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか")]
        [DefaultValue(typeof(Boolean), "true")]
        public Boolean AutoMoveFocus
		{
            get { return m_AutoMoveFocus; }
            set { m_AutoMoveFocus = value;  }
		}

        /// <summary>
        /// 余白
        /// </summary>
		[DefaultValue(typeof(Padding),"0,0,0,0")]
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

		/// <summary>
		/// サイズを変更する
		/// </summary>
		[Category("PCA配置")]
		public new System.Drawing.Size Size
		{
			get { return  base.Size ; }
			set 
			{ 
				// With AutoTextSize on, only the width is applied; the height is left to the size
				// unit.
				if(AutoTextSize) 
				{
					Width = value.Width;
					return;
				}
				base.Size = value;
			}
		}

		/// <summary>
		/// 高さを変更する
		/// </summary>
		public new Int32 Height
		{
			get { return base.Height;}
			set
			{
				// With AutoTextSize on, height assignments through this property are ignored.
				if (AutoTextSize) return;
				base.Height = value;
			}
		}

		#endregion

		/// <summary>
		/// コントロールにフォーカスが設定されているか示す値を取得する
		/// </summary>
		protected override Boolean ShowFocusCues
		{
			get
			{
				return true;
			}
		}

		#region private methodes

		/// <summary>
		/// レイアウトを更新する.
		/// </summary>
		private void UpdateLayout()
		{
			if (m_SizeUnit == null) return;
			// A unit with zero base width and zero base height gives no usable size, so the layout
			// is skipped.
			if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0) return;

			if (!AutoTextSize) return;
			Rectangle newBounds = this.Bounds;
			newBounds.Height = m_SizeUnit.ControlHeight;
			newBounds.Width = m_SizeUnit.GetControlWidth(MaxTextLength);
			// Assigning Bounds goes through SetBoundsCore, which forces the same height. It can
			// raise OnSizeChanged, which calls this method again, and that second pass computes
			// the same bounds.
			this.Bounds  = newBounds;
		}
		#endregion

		#region event procedures
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
			// コントロールのサイズを決定する際の基本単位を作成
			m_SizeUnit = new ControlSizeUnit(this);
			// Layout is applied here because before the handle exists m_SizeUnit is null, and
			// every earlier UpdateLayout call returned at once.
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
			UpdateLayout();
        }


        #endregion
        #region ITormetoFunction メンバ
		/// <summary>
		/// 入力要素のフォーカス時にリターンキー・方向キーでも
		/// 次入力項目にフォーカスを移動できるようにコードを拡張する 
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
			if(AutoMoveFocus)
			{
				//入力要素のフォーカス中かチェックし
				//Returnキーの時は Tabキーに置き換える
				if ((keyData == (Keys.Return)) || (keyData == (Keys.Shift | Keys.Return)))
				{
					// Return is cleared and Tab is set while the Shift bit is kept, so
					// Shift+Return becomes Shift+Tab and moves focus backwards.
					keyData &= ~Keys.Return;
					keyData |= Keys.Tab;
				}
			} 

			return base.ProcessDialogKey(keyData);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // AutoTextSizeがtrueの場合、コントロールのサイズを調整する
            if (this.AutoTextSize && ( m_SizeUnit != null ) )
            {
                // Every bounds change, whatever its source, gets the unit's height while
                // AutoTextSize is on; the width and position pass through unchanged.
                height = this.m_SizeUnit.ControlHeight;
            }

            base.SetBoundsCore( x, y, width, height, specified );
        }
        #endregion
    }
}
