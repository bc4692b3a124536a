/*
 * A WinForms check box that also acts as a table cell through ITableControl and, while
 * AutoTextSize is on, sizes itself from a ControlSizeUnit measuring helper. The helper is created
 * only in OnHandleCreated. Until then, the Size, Height and SetBoundsCore overrides pass sizes
 * through unchanged, and UpdateLayout does nothing. Font, size, AutoTextSize and MaxTextLength
 * changes all lead to UpdateLayout, which sets the height from the helper and the width from
 * MaxTextLength. Keyboard handling works in two stages: IsInputKey records each key and can route
 * navigation keys to dialog processing, then ProcessDialogKey can turn Return and arrow keys into
 * Tab or Shift+Tab.
 */
using System;
using TORMETO.BaseFramework;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace TORMETO.Controls
{
    /// <summary>
    /// 真偽値入力のためのWindowsチェックボックス コントロールを表します。チェックボックスはトグルボタンとして機能
    /// </summary>
    [ToolboxBitmapAttribute(typeof(CheckBox))]
    public class TormetoCheckBox : CheckBox, ITableControl
    {
        /// <summary>
        /// Created by InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private Boolean m_AutoTextSize = true;
        private Int32 m_TextLength = 20;
        private Boolean m_AutoMoveFocus = true;
        /// <summary>
        /// Stays null until the handle exists, so every sizing path checks it before use.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// When true, IsInputKey stops treating Return, paging and arrow keys as input keys so
        /// ProcessDialogKey receives them.
        /// </summary>
        private Boolean m_InputKeyDelegate = false;
        /// <summary>
        /// The full key data, modifiers included, last seen by IsInputKey.
        /// </summary>
        private Keys m_LastProcessKey;

        public TormetoCheckBox()
        {
            InitializeComponent();

            // Matches the zero Padding declared as the Margin default, so the designer does not
            // serialize it.
            this.Margin = new Padding();
        }

        /// <summary>
        /// Reading gives the Checked state as a Boolean; writing converts the value to Checked.
        /// </summary>
        Object ITableControl.CellValue
        {
            get
            {
                return this.Checked;
            }
            set
            {
                if ( value == null )
                {
                    this.Checked = false;
                    return;
                }
                if ( value is Boolean )
                {
                    this.Checked = ( Boolean )value;
                    return;
                }
                // Any other type is converted through its string. "True" or "false" parse, but "1"
                // or "yes" fail and fall through to false.
                Boolean valBool;
                if ( Boolean.TryParse( value.ToString(), out valBool ) )
                {
                    this.Checked = valBool;
                    return;
                }
                this.Checked = false;
            }
        }
        /// <summary>
        /// A check box has no partly typed state, so the in-progress value is the committed
        /// CellValue.
        /// </summary>
        Object ITableControl.UncompletedCellValue
        {
            get { return ( ( ITableControl )this ).CellValue; }
        }

        protected override void Dispose( Boolean disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region Public Interfaces
        /// <summary>
        /// エディタの幅をMaxTextLengthの文字数に縮めるかどうかを示す値を取得または設定します。
        /// </summary>
        /// <value>
        /// true : 文字数に合わせて縮める;
        /// false: 文字数に合わせて縮めない
        /// </value>
        /// <remarks>
        /// プロパティ初期値：true（文字数に合わせてエディタの幅を縮める）
        /// </remarks>
        [Category( "PCA配置" )]
        [Description( "このコントロールのサイズを自動的に調整するかどうか" )]
        [DefaultValue( true )]
        public Boolean AutoTextSize
        {
            get { return this.m_AutoTextSize; }
            set
            {
                // Relayout happens only on a real change, which avoids repeated Bounds updates.
                if ( this.m_AutoTextSize != value )
                {
                    this.m_AutoTextSize = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 表示可能なテキスト文字数（半角ベース）を取得または設定します。エディタの幅を制限します。
        /// </summary>
        /// <value>1 ... 128
        /// <br/>
        /// <br/>デフォルト値は20です
        /// </value>
        /// <remarks>
        /// AutoTextSizeプロパティがtrueのとき、エディタの幅に影響を与えます。
        /// <br/>
        /// このプロパティは初期化時もしくは<see cref="TormetoAcceptErrorProvider"/>の指示に従って設定されます。
        /// </remarks>
        [Category( "PCA動作" )]
        [Description( "表示可能なテキスト文字数（半角ベース）" )]
        [DefaultValue( 20 )]
        public Int32 MaxTextLength
        {
            get { return this.m_TextLength; }
            set
            {
                // Values outside 1 to 128 throw, and the stored width stays unchanged.
                if ( value < 1 || 128 < value )
                {
                    throw new TormetoArgumentException();
                }

                if ( this.m_TextLength != value )
                {
                    this.m_TextLength = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// エディタでの処理後に前後のコントロールにフォーカスを移動するかどうかを示す値を取得または設定します。
        /// </summary>
        /// <value>
        /// true : 前後のコントロールにフォーカスを自動的に移動する;
        /// false: 前後のコントロールにフォーカスを移動しない
        /// </value>
        /// <remarks>
        /// プロパティ初期値：true（エディタ内での方向キー、リターンキーの入力により随時前後のコントロールにフォーカスを移動する。）
        /// </remarks>
		[Category( "PCA動作" )]
		[Description( "方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか" )]
		[DefaultValue( true )]
		public Boolean AutoMoveFocus
		{
			get { return this.m_AutoMoveFocus; }
			set { this.m_AutoMoveFocus = value; }
		}

        [DefaultValue( typeof( Padding ), "0,0,0,0" )]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        /// <summary>
        /// エディタのサイズを取得または設定します。
        /// </summary>
        /// <value>エディタのサイズ</value>
        /// <remarks>
        /// シングルラインの場合は、<see cref="Size.Height">Heightプロパティ</see>設定が無視されます。
        /// </remarks>
        [Category( "PCA配置" )]
        [Description( "コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。" )]
        [DefaultValue( typeof( Size ), "120,20" )]
        [Browsable( true )]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                Size resSize = value;
                // Once the size helper exists, AutoTextSize forces the helper's height. For
                // example, setting 120,50 keeps 120 as the width, and the height becomes the
                // helper's ControlHeight.
                if ( this.AutoTextSize && this.m_SizeUnit != null )
                {
                    resSize.Height = this.m_SizeUnit.ControlHeight;
                }
                base.Size = resSize;
            }
        }
        [DefaultValue( 20 )]
        public new Int32 Height
        {
            get { return base.Height; }
            set
            {
                Int32 height = value;
                if ( this.AutoTextSize && this.m_SizeUnit != null )
                {
                    height = this.m_SizeUnit.ControlHeight;
                }
                base.Height = height;
            }
        }

        /// <summary>
        /// Always draws the focus rectangle, even when Windows would hide keyboard cues.
        /// </summary>
        protected override Boolean ShowFocusCues
        {
            get { return true; }
        }

        /// <summary>
        /// ESCAPEキーやTABキーなどをプロセスするかどうかを示すフィールドを取得または設定します。
        /// </summary>
        /// <value>
        /// true: ESCAPEキーやTABキーなどをプロセスする;
        /// false: （初期設定）
        /// </value>
        [Category( "TORMETO" )]
        [Description( "特殊なキーに対してプリプロセスを必要とするかどうか" )]
        [DefaultValue( false )]
        internal Boolean InputKeyDelegate
        {
            get { return this.m_InputKeyDelegate; }
            set { this.m_InputKeyDelegate = value; }
        }

        internal Keys LastProcessKey
        {
            get { return this.m_LastProcessKey; }
        }

        #endregion

        #region Internal Routrines
        /// <summary>
        /// The click position is ignored. The state always toggles and the method always reports
        /// that it handled the click.
        /// </summary>
        internal Boolean PerformActionOnClick( Point clickPos )
        {
            this.Checked = !this.Checked;
            return true;
        }

        #endregion

        #region Event Handling Routines

		protected override void OnHandleCreated( EventArgs e )
		{
            base.OnHandleCreated( e );

            // Turns off the framework's own auto-sizing so that it does not fight the bounds
            // UpdateLayout sets.
            if ( this.AutoTextSize )
            {
                base.AutoSize = false;
            }

            // The helper needs a live handle, so it is built here, followed by the first real
            // layout pass.
            this.m_SizeUnit = new ControlSizeUnit( this );
            this.UpdateLayout();
        }
		protected override void OnFontChanged( EventArgs e )
		{
            base.OnFontChanged( e );

			this.UpdateLayout();
		}
        protected override void OnSizeChanged( EventArgs e )
        {
            base.OnSizeChanged( e );

            this.UpdateLayout();
        }

		protected override Boolean IsInputKey( Keys keyData )
		{
			Keys keyCode = ( keyData & Keys.KeyCode );
			// Recorded before any filtering, so LastProcessKey also reflects keys that are
			// rejected below.
			this.m_LastProcessKey = keyData;

            if ( this.InputKeyDelegate )
            {
                // 使用可能かどうか
                if (!( this.Enabled && this.Visible ))
                {
                    // A disabled or hidden control claims no input keys at all.
                    return false;
                }

                switch ( keyCode )
                {
                case Keys.Return:
                case Keys.Prior:
                case Keys.Next:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    // Reporting these as non-input keys makes the framework pass them to
                    // ProcessDialogKey, where AutoMoveFocus can rewrite them.
                    return false;
                }
            }

			return base.IsInputKey( keyData );
		}

		protected override Boolean ProcessDialogKey( Keys keyData )
		{
			Keys keyCode = ( keyData & Keys.KeyCode );
			Keys keyMods = ( keyData & Keys.Modifiers );

            // Rewrites the key before base processing, so the base moves focus as if Tab had been
            // pressed. Right and Down become Tab, and Left and Up become Shift+Tab. Modifiers
            // other than Shift stay, so Ctrl+Right arrives as Ctrl+Tab.
            if ( this.AutoMoveFocus )
            {
    			switch ( keyCode )
    			{
    			case Keys.Return:
    				// Shift is kept, so Return moves forward and Shift+Return moves back. Return
    				// with Ctrl or Alt is passed on unchanged.
    				if ( keyMods == Keys.None || keyMods == Keys.Shift )
    				{
    					// Keys.Tab, Keys.Shift + Keys.Tab
    					keyData &= ~Keys.Return;
    					keyData |=   Keys.Tab;
    				}
    				break;
    
    			case Keys.Right:
    				// Keys.Tab
    				keyData &= ~Keys.Right;
                    keyData &= ~Keys.Shift;
    				keyData |=   Keys.Tab;
    				break;
    			case Keys.Left:
    				// Keys.Shift + Keys.Tab
    				keyData &= ~( Keys.Down | Keys.Up );
    				keyData |=   ( Keys.Tab | Keys.Shift );
    				break;
    
    			case Keys.Up:
    				// Keys.Shift + Keys.Tab
    				keyData &= ~( Keys.Right | Keys.Down );
    				keyData |=   ( Keys.Tab | Keys.Shift );
    				break;
    			case Keys.Down:
    				// Keys.Tab
    				keyData &= ~Keys.Down;
                    keyData &= ~Keys.Shift;
    				keyData |=   Keys.Tab;
    				break;
    			}
            }

			return base.ProcessDialogKey( keyData );
		}
       
        protected override void SetBoundsCore( Int32 x, Int32 y,
                    Int32 width, Int32 height, BoundsSpecified specified )
        {
            // Every bounds change, including those from the designer, anchoring or docking, is
            // clamped to the helper's height once the helper exists.
            if ( this.AutoTextSize && this.m_SizeUnit != null )
            {
                height = this.m_SizeUnit.ControlHeight;
            }

            base.SetBoundsCore( x, y, width, height, specified );
        }

        #endregion

        #region Private Routines

        /// <summary>
        /// コントロールの再配置を行います。
        /// </summary>
        private void UpdateLayout()
        {
			if ( this.m_SizeUnit == null )
			{
				return;
			}
			// A helper that measured nothing would collapse the control to zero size, so layout is
			// skipped in that case.
			if ( this.m_SizeUnit.BaseHeight == 0 && this.m_SizeUnit.BaseWidth == 0 )
			{
				return;
			}

			if ( ! this.AutoTextSize )
			{
				return;
			}

            // Setting Bounds raises OnSizeChanged, which calls this method again. The second call
            // computes the same rectangle, so the size does not change again and the recursion
            // stops.
            Rectangle rect = this.Bounds;
            rect.Height = this.m_SizeUnit.ControlHeight;
            // The width comes from the helper for the MaxTextLength character count. For example,
            // the default 20 gives the width of 20 half-width characters.
            rect.Width  = this.m_SizeUnit.GetControlWidth( this.MaxTextLength );
            this.Bounds = rect;
		}

        #endregion
    }

}
