/*
 * Extends a WinForms combo box so that it starts as an owner-drawn drop-down list and exposes its
 * selection as a table-cell value whose shape depends on a configurable value type. Height and
 * width come from a size unit built from the control's font once the handle exists, and they are
 * recomputed on font, size and property changes. In the editable style, typed and pasted text
 * passes through a character filter, a byte-length limit and tab removal in OnKeyPress,
 * OnTextChanged, OnTextUpdate and the paste paths. A hook on the inner edit box routes WM_PASTE
 * through the same limit. The WndProc override tracks a hot, pressed or disabled state used to
 * repaint the frame and button. It also raises a second commit event when the list closes on a
 * different index.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;
using Win32Api = TORMETO.BaseFramework.PInvoke.Win32Native;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
	/// <summary>
	/// コンボボックスの機能を拡張したコンボボックスです。
	/// </summary>
	[ToolboxBitmap(typeof(ComboBox))]
	public class TormetoComboBox : ComboBox, ITableControl, ITableValueType
	{
	#region Member 
		/// <summary>
		/// Owns the tooltips and the popup timer, so Dispose releases all of them together.
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// Selects what CellValue returns and accepts; with the default int and the DropDownList
		/// style, the cell value is the selected index.
		/// </summary>
		private System.Type m_ValueType = typeof(int);

		/// <summary>
		/// Byte limit for typed and pasted text, measured with the framework's string-length
		/// helpers; 0 means no limit.
		/// </summary>
		private int m_LimitLength = 0;
		/// <summary>
		/// Character count for the drop-down width; 0 makes the list as wide as the control.
		/// </summary>
		private int m_DropDownTextLength = 0;

		private bool m_InputKeyDelegate;
		private bool m_AutoTextSize = true;
		private bool m_ToolTipVisible;
		/// <summary>
		/// Character count, on a half-width basis, from which the size unit computes the control
		/// width.
		/// </summary>
		private int m_TextLength = 20;
		private bool m_AutoMoveFocus = true;

		/// <summary>
		/// Stays null until OnHandleCreated creates it, so UpdateLayout, SetBoundsCore and
		/// GetScaledBounds skip their size work until then.
		/// </summary>
		private TORMETO.BaseFramework.ControlSizeUnit m_SizeUnit;

		private StringFilter m_StringFilter = new StringFilter();
		/// <summary>
		/// Last accepted text: OnTextChanged compares filtered text with it, and OnTextUpdate falls
		/// back to it when the byte limit is exceeded.
		/// </summary>
		private string m_TextCache = string.Empty;

		/// <summary>
		/// Visual state written by SetComboBoxState and WndProc and read by WmPaint when drawing
		/// the frame and button.
		/// </summary>
		private System.Windows.Forms.VisualStyles.ComboBoxState m_State = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;

		private ToolTip m_ToolTip;
		/// <summary>
		/// Keeps OnMouseMove from calling Show on every move; ClearToolTip resets it.
		/// </summary>
		private bool m_ToolTipShown;

		/// <summary>
		/// InitializePopup replaces this instance and the timer below with ones owned by
		/// components.
		/// </summary>
		private ToolTip m_PopupToolTip = new ToolTip();
		private Timer m_PopupTimer = new Timer();
		private bool m_PopupShown = false;
		/// <summary>
		/// Milliseconds counted by timer ticks since the balloon appeared; compared with
		/// AutoPopDelay to hide it.
		/// </summary>
		private int m_PopupErapsedTime = 0;

		/// <summary>
		/// Filled by GetComboBoxInfo; only EditBoxHandle is read afterwards, to attach the paste
		/// hook.
		/// </summary>
		private ComboBoxInfo m_ComboInfo;

		private List<WmPasteHookWindow> m_WindowList = new List<WmPasteHookWindow>();

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool GetComboBoxInfo(
			IntPtr comboBoxHandle,
			ref ComboBoxInfo pComboBoxInfo);

		/// <summary>
		/// Sequential layout passed by reference to user32; Size must hold the structure's byte
		/// size before the call, which InitializeHookWindow sets.
		/// </summary>
		private struct ComboBoxInfo
		{
			public int Size;
			public Rectangle RectItem;
			public Rectangle RectButton;
			public int ButtonState;
			public IntPtr ComboBoxHandle;
			public IntPtr EditBoxHandle;
			public IntPtr ListBoxHandle;
		}

	#endregion

		#region Constructor

		/// <summary>
		/// pcaコンボボックスのインスタンスを作成します。
		/// </summary>
		public TormetoComboBox() : base()
		{
			// Must run first, because InitializePopup and the tooltip below both need the
			// container.
			InitializeComponent();
			// 
			// default value
			// 

			DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// Assigned on the base, because this class's DrawMode setter ignores every value;
			// OnDrawItem does the item painting.
			base.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			AutoSize = false;
			Margin = new Padding();

			// 
			// popup
			// 

			InitializePopup();

			// 
			// tootip
			// 

			m_ToolTip = new ToolTip(this.components);
		}

		/// <summary>
		/// Builds the popup balloon and its timer under components so they are disposed with the
		/// control. The balloon stays inactive until ShowPopup. Its Popup event starts the timer,
		/// and each tick moves toward HidePopup.
		/// </summary>
		private void InitializePopup()
		{
			m_PopupToolTip = new ToolTip(this.components);
			m_PopupTimer = new System.Windows.Forms.Timer(this.components);

			m_PopupToolTip.IsBalloon = true;
			m_PopupToolTip.Active = false;

			m_PopupToolTip.Popup += PopupToolTip_Popup;
			m_PopupTimer.Tick += PopupTimer_TimerTick;
		}

		/// <summary>
		/// 使用しているリソースを解放します。
		/// </summary>
		/// <param name="disposing">マネージド・リソースとアンマネージド・リソースの両方を解放する場合はtrue、
		/// アンマネージド・リソースのみを解放する場合はfalse。</param>
		protected override void Dispose( bool disposing ) {
			// Disposing the container releases the two tooltips and the timer created in the
			// constructor.
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// コンボボックスの値に適応する正確な型を指定または返します。
		/// </summary>
		[Browsable(false)]
		System.Type ITableValueType.ValueType
		{
			get { return m_ValueType; }
			set { m_ValueType = value; }
		}

		/// <summary>
		/// コンボボックスの値を取得または設定します。
		/// </summary>
		[Browsable( false )]
		object ITableControl.CellValue {
			// Example: in DropDownList with ValueType int and the third item selected, the result
			// is 2; with string it is that item cast as string, or null for a non-string item. In
			// the DropDown style, free text not matching an item comes back only for the string
			// type.
			get {
				if ( DropDownStyle == ComboBoxStyle.DropDown ) {
					if ( 0 <= SelectedIndex ) {
						if ( m_ValueType == typeof( string ) ) {
							return Text;
						}
						else if ( m_ValueType == typeof( object ) ) {
							// Cloneable items are copied, so a caller that changes the result does
							// not change the list's own item.
							object ret = SelectedItem;
							ICloneable c = SelectedItem as ICloneable;
							if ( c != null ) {
								ret = c.Clone();
							}
							return ret;
						}
					}
					else {
						if ( m_ValueType == typeof( string ) ) {
							return Text;
						}
					}
					// In the DropDown style, the int type and any type other than string or object
					// give null.
					return null;
				}
				else {
					if ( SelectedIndex < 0 ) {
						return null;
					}
					else {
						if ( m_ValueType == typeof( string ) ) {
							return Items[SelectedIndex] as string;
						}
						else if ( m_ValueType == typeof( object ) ) {
							object ret = Items[SelectedIndex];
							ICloneable c = ret as ICloneable;
							if ( c != null ) {
								ret = c.Clone();
							}
							return ret;
						}
						else if ( m_ValueType == typeof( int ) ) {
							return SelectedIndex;
						}
					}
					return null;
				}
			}
			// A null value is ignored, which leaves the current selection and text unchanged.
			set {
				if ( value == null ) {
					return;
				}

				if ( DropDownStyle == ComboBoxStyle.DropDown ) {
					if ( value is string ) {
						string v = (string)value;
						// Text that matches no item first clears the selection, so the free text
						// that follows is not tied to the previous item.
						if ( FindStringExact( v ) < 0 ) {
							SelectedIndex = -1;
						}
						Text = v;
					}
					else {
						object o = value;
						ICloneable c = value as ICloneable;
						if ( c != null ) {
							o = c.Clone();
						}
						// The selection changes only when the list holds an item that the list's
						// equality check matches to the clone.
						SelectedItem = o;
					}
				}
				else {
					if ( value is string ) {
						string v = (string)value;
						if ( 0 <= FindStringExact( v ) ) {
							SelectedItem = v;
						}
						else {
							SelectedItem = null;
						}
					}
					else if ( value is int ) {
						// Example: with 3 items, 5 leaves the selection as it was and -4 clears
						// it.
						int index = (int)value;
						if ( 0 <= index && index < Items.Count ) {
							SelectedIndex = index;
						}
						else if ( index < 0 ) {
							SelectedIndex = -1;
						}
						else {
							//一致する項目なし
						}
					}
					else {
						object o = value;
						ICloneable c = value as ICloneable;
						if ( c != null ) {
							o = c.Clone();
						}
						// IndexOf compares with Equals, so a clone selects an item only when its
						// type defines value equality.
						if ( Items.IndexOf( o ) < 0 ) {
							SelectedIndex = -1;
						}
						else {
							SelectedItem = o;
						}
					}
				}
			}
		}

		[Browsable( false )]
		object ITableControl.UncompletedCellValue {
			// There is no separate in-progress value; this returns the same result as CellValue.
			get { return ((ITableControl)this).CellValue; }
		}

		// 
		// Apprication項目
		// 

#region tormeto category

		[Category( "PCA配置" )]
		[Description( "このコントロールのサイズを自動的に調整するかどうか" )]
		[DefaultValue( typeof( bool ), "true" )]
		public bool AutoTextSize {
			get { return m_AutoTextSize; }
			// Only a real change triggers a relayout, and turning the option on resizes at once.
			set {
				if ( m_AutoTextSize != value ) {
					m_AutoTextSize = value;
					UpdateLayout();
				}
			}
		}

		[Category( "PCA動作" )]
		[Description( "入力制限バイト数" )]
		[DefaultValue( typeof( int ), "0" )]
		public int LimitLength {
			get { return m_LimitLength; }
			set {
				// Accepts 0 to 4096; anything outside throws before the field changes.
				if ( value < 0 || 4096 < value ) {
					throw new TORMETO.BaseFramework.TormetoArgumentException();
				}

				if ( m_LimitLength != value ) {
					m_LimitLength = value;
				}
			}
		}

		[Category( "PCA動作" )]
		[Description( "表示可能なテキスト文字数（半角ベース）\nテキスト文字数の幅はこの文字数と現在のフォントから計算されます。" )]
		[DefaultValue( typeof( int ), "20" )]
		public int MaxTextLength {
			get { return m_TextLength; }
			set {
				// Accepts 1 to 128; a changed value resizes the control when AutoTextSize is on.
				if ( value < 1 || 128 < value ) {
					throw new TORMETO.BaseFramework.TormetoArgumentException();
				}

				if ( m_TextLength != value ) {
					m_TextLength = value;
					UpdateLayout();
				}
			}
		}

		[Category( "PCA動作" )]
		[Description( "ドロップダウン領域の表示可能なテキスト文字数（半角ベース）\nテキスト文字数の幅はこの文字数と現在のフォントから計算されます。" )]
		[DefaultValue( typeof( int ), "0" )]
		public int MaxDropDownTextLength {
			get { return m_DropDownTextLength; }
			set {
				// Accepts 0 to 128, where 0 means the list follows the control width.
				if ( value < 0 || 128 < value ) {
					throw new TORMETO.BaseFramework.TormetoArgumentException();
				}

				if ( m_DropDownTextLength != value ) {
					m_DropDownTextLength = value;
					UpdateLayout();
				}
			}
		}

		[Category( "PCA動作" )]
		[Description( "方向キーやリターンキーの入力により自動的にフォーカスを移動するかどうか" )]
		[DefaultValue( typeof( bool ), "true" )]
		public bool AutoMoveFocus {
			get { return m_AutoMoveFocus; }
			set { m_AutoMoveFocus = value; }
		}

		[Category( "TORMETO" )]
		[Description( "特殊なキーに対してプリプロセスを必要とするかどうか" )]
		[DefaultValue( typeof( bool ), "false" )]
		internal bool InputKeyDelegate {
			// When set, IsInputKey applies extra rules for Enter, Alt+Up and Alt+Down, and for the
			// disabled or hidden state.
			get { return m_InputKeyDelegate; }
			set { m_InputKeyDelegate = value; }
		}

		#endregion

		#region ComboBox

		[DefaultValue( ComboBoxStyle.DropDownList )]
		public new ComboBoxStyle DropDownStyle {
			get { return base.DropDownStyle; }
			set { base.DropDownStyle = value; }
		}

		[DefaultValue( typeof( int ), "132" )]
		public new int DropDownWidth {
			get { return base.DropDownWidth; }
			// While AutoTextSize is true, assignments are dropped, and UpdateLayout writes
			// base.DropDownWidth itself.
			set {
				if ( AutoTextSize ) {
					//何もしない（コンストラクタを通る）
				}
				else {
					base.DropDownWidth = value;
				}
			}
		}

		[Category( "PCA動作" )]
		[Description( "入力可能文字フラグの組み合わせ" )]
		[DefaultValue( typeof( AllowTextFlags ), "All" )]
		public AllowTextFlags AllowTextFlags {
			// Both flag properties are stored in the shared string filter, which OnKeyPress,
			// OnTextChanged and the paste path consult.
			get { return m_StringFilter.AllowTextFlags; }
			set { m_StringFilter.AllowTextFlags = value; }
		}

		[Category( "PCA動作" )]
		[Description( "フィルター文字フラグの組み合わせ" )]
		[DefaultValue( typeof( AllowTextFlags ), "None" )]
		public AllowTextFlags FilterTextFlags {
			get { return m_StringFilter.FilterTextFlags; }
			set { m_StringFilter.FilterTextFlags = value; }
		}

		[DefaultValue( typeof( Padding ), "0,0,0,0" )]
		public new Padding Margin {
			get { return base.Margin; }
			set { base.Margin = value; }
		}

		[Browsable( false )]
		[DefaultValue( typeof( DrawMode ), "OwnerDrawFixed" )]
		public new DrawMode DrawMode {
			// Always reports OwnerDrawFixed, and the setter discards assignments, so the mode set
			// in the constructor cannot change.
			get { return DrawMode.OwnerDrawFixed; }
			set {
				//何もしない 
			}
		}

		[Category( "PCA配置" )]
		[Description( "コントロールのサイズです。\nAutoTextSizeをtrueに設定しているシングルラインの場合は、SizeのHeight変更が無視されます。" )]
		[DefaultValue( typeof( Size ), "120,20" )]
		[Browsable( true )]
		public new Size Size {
			get { return base.Size; }
			// Only the width is applied; the height is kept by ControlSizeUnit through
			// UpdateLayout and SetBoundsCore.
			set {
				this.Width = value.Width;
			}
		}

		[DefaultValue( typeof( int ), "20" )]
		public new int Height {
			get { return base.Height; }
		}

		public override string Text {
			get { return base.Text; }
			set {
				// The base assignment raises OnTextChanged, which can reassign a filtered text;
				// reading base.Text afterwards caches that final value.
				base.Text = value;
				m_TextCache = base.Text;
			}
		}

#endregion

#region improved original

		[Category( "PCA動作" )]
		[Description( "ユーザーID入力時の特殊入力制限を設定します。" )]
		[DefaultValue( typeof( ApplicationCertifyType? ), "null" )]
		public ApplicationCertifyType? UserIdLimited {
			// Stored in the string filter; when set, OnKeyPress shows the warning balloon for the
			// characters the filter denies.
			get { return m_StringFilter.UserIdLimited; }
			set { m_StringFilter.UserIdLimited = value; }
		}

#endregion

		[Category( "PCA動作" )]
		[Description( "ツールチップを表示するかどうかを設定します。" )]
		[DefaultValue( typeof( bool ), "false" )]
		public bool ToolTipVisible {
			get { return m_ToolTipVisible; }
			set { m_ToolTipVisible = value; }
		}

#region Public Event

		/// <summary>
		/// 選択した項目が変更され、その変更が ComboBox に表示されると発生します。
		/// </summary>
		[Category( "TORMETO" )]
		[Description( "選択した項目が変更され、その変更が ComboBox に表示されると発生します。SelectionChangeCommittedのバグを修正してあります。" )]
		public event EventHandler SelectionChangeCommitted2;

#endregion

		/// <summary>
		/// True from OnDropDown until a commit or the list closes; WndProc also uses it to keep
		/// mouse capture while the list is open.
		/// </summary>
		private bool IsSelectionChanging {
			get;
			set;
		}

		/// <summary>
		/// Index recorded when the list opens, and compared in OnDropDownClosed.
		/// </summary>
		private int SelectedIndexCacheOnDropDown {
			get;
			set;
		}

		/// <summary>
		/// Sends CB_SHOWDROPDOWN with a non-zero wParam, which opens the list.
		/// </summary>
		public void PerformDropDown() {
			//Show the dropdown
			Win32Api.SendMessage( this.Handle, (uint)Win32Api.WM.CB_SHOWDROPDOWN, this.Handle, this.Handle );
		}

		/// <summary>
		/// In the DropDown style only a click on the button strip opens the list. Example: with
		/// Width 120 and a button width of 16, the strip spans x 103 to 118, inset by one pixel at
		/// the top and bottom. DropDownList opens on any click. The Simple style returns false.
		/// </summary>
		internal bool PerformActionOnClick( Point clickPos ) {
			bool ret = false;
			switch ( DropDownStyle ) {
			case ComboBoxStyle.DropDown:
				Rectangle dropDownArea = new Rectangle(
					this.Width - (ControlSizeUnit.DropDownButtonWidth + 1 ),
					1,
					ControlSizeUnit.DropDownButtonWidth,
					Height - 2 );

				if ( dropDownArea.Contains( clickPos ) ) {
					PerformDropDown();
					ret = true;
				}
				break;
			case ComboBoxStyle.DropDownList:
				PerformDropDown();
				ret = true;
				break;
			}
			return ret;
		}

#region Private Method

		/// <summary>
		/// Does nothing before the size unit exists, when it has no base size, or with AutoTextSize
		/// off. Otherwise it sets height and width from the unit, then the drop-down width.
		/// </summary>
		private void UpdateLayout() {
			if ( m_SizeUnit == null ) {
				return;
			}
			if ( m_SizeUnit.BaseHeight == 0 &&
					 m_SizeUnit.BaseWidth == 0 ) {
				return;
			}
			if ( AutoTextSize == false ) {
				return;
			}

			// Height and width are changed on a copy and assigned once, so a single SetBoundsCore
			// call carries both; that call also updates ItemHeight.
			Rectangle bounds = this.Bounds;

			bounds.Height = m_SizeUnit.ControlHeight;
			bounds.Width = m_SizeUnit.GetControlWidth( MaxTextLength );
			this.Bounds = bounds;

			if ( 0 < MaxDropDownTextLength ) {
				// Written on the base, because the new DropDownWidth setter drops values while
				// AutoTextSize is true.
				base.DropDownWidth = m_SizeUnit.GetControlWidth( MaxDropDownTextLength );
			}
			else {
				DropDownWidth = bounds.Width;
			}
		}

		/// <summary>
		/// Removes every tab and keeps backslashes. Example: "a&lt;TAB&gt;\b" splits into
		/// "a&lt;TAB&gt;" and "b", these become "a" and "b", and they rejoin as "a\b".
		/// </summary>
		private string RemoveTabText( string text ) {
			string[] ary = text.Split( new string[] { "\\" }, StringSplitOptions.None );
			ary = (from e in ary select e.Replace( "\t", "" )).ToArray();
			return string.Join( "\\", ary );
		}
		
#endregion



		#region Event Handler
		/// <summary>
		/// Handleが初期化することを通知します。
		/// </summary>
		/// <param name="e">イベントによって送信されるオブジェクト。</param>
		protected override void OnHandleCreated( EventArgs e ) {
			// The hook must exist before the base raises HandleCreated, because its handler
			// attaches the hook to the edit box.
			InitializeHookWindow();
			base.OnHandleCreated( e );
			// The size unit is built after the base handler, with the handle in place, and the
			// first layout follows at once.
			m_SizeUnit = new ControlSizeUnit( this );
			UpdateLayout();
			
		}

		/// <summary>
		/// <see cref="Font"/>を<see cref="Control.Font"/>プロパティで変更されたことを通知します。
		/// </summary>
		/// <remarks>高さをコンスタントにしている訳ではないのでテキスト文字が下に寄ります。必要に応じて高さを修正してください</remarks>
		/// <param name="e">イベント データを格納している<see cref="EventArgs"/>。</param>
		protected override void OnFontChanged( EventArgs e ) {
			base.OnFontChanged( e );
			// A new font changes the per-character width, so the layout is recomputed.
			UpdateLayout();
		}

		protected override void OnSizeChanged( EventArgs e ) {
			base.OnSizeChanged ( e );

			UpdateLayout();
			// Erases and invalidates the frame as well as the client area, so the custom border
			// and button are redrawn at the new size.
			Win32Api.RedrawWindow( this.Handle,
				IntPtr.Zero,
				IntPtr.Zero,
				Win32Api.RedrawWindowFlags.Erase | Win32Api.RedrawWindowFlags.Frame
				| Win32Api.RedrawWindowFlags.Invalidate
				);
		}

		/// <summary>
		/// Returning false makes a key a dialog key, which ProcessDialogKey can turn into a focus
		/// move. With InputKeyDelegate set, Enter counts as input only while the list is open, and
		/// Alt+Up or Alt+Down always counts.
		/// </summary>
		protected override bool IsInputKey( Keys keyData ) {
			Keys keyCode = keyData & Keys.KeyCode;
			Keys keyModifiers = keyData & Keys.Modifiers;
			if ( InputKeyDelegate ) {
				if ( !Enabled ) return false;
				if ( !Visible ) return false;
				switch ( keyCode ){
					case Keys.Return:
						if ( !DroppedDown ) {
							return false;
						}
						break;
					case Keys.Up:
					case Keys.Down:
						if ( ( keyModifiers & Keys.Alt ) > 0 ) {
							//alt+uo, alt+down
							return true;
						}
						break;
				}

				if ( IsMoveFocusCursor( keyCode ) ) {
					return false;
				}
			}

			// At a text edge, Left and Right become dialog keys, which ProcessDialogKey converts
			// to Tab or Shift+Tab.
			if ( AutoMoveFocus && IsMoveFocusCursor( keyCode ) ) {
				return false;
			}
			return base.IsInputKey( keyData );
		}

		/// <summary>
		/// In DropDownList, Left and Right always leave the control; in editable styles only when
		/// nothing is selected and the caret is at the edge. Example: with Text "abc" and the caret
		/// at 3, Right moves focus; with the caret at 2 it moves within the text.
		/// </summary>
		private bool IsMoveFocusCursor( Keys keyData ) {
			switch ( keyData ) {
				case Keys.Left:
					if ( DropDownStyle == ComboBoxStyle.DropDownList ) {
						return true;
					}
					if ( SelectedText.Length == 0 && SelectionStart == 0 ) {
						return true;
					}
					break;
				case Keys.Right:
					if ( DropDownStyle == ComboBoxStyle.DropDownList ) {
						return true;
					}
					if ( SelectedText.Length == 0 && SelectionStart == Text.Length ) {
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// With AutoMoveFocus on, Enter or Shift+Enter becomes Tab or Shift+Tab, Right becomes
		/// plain Tab and Left becomes Shift+Tab before the base moves focus.
		/// </summary>
		protected override bool ProcessDialogKey( Keys keyData ) {
			Keys keyCode = ( keyData & Keys.KeyCode );
			Keys keyModifiers = ( keyData & Keys.Modifiers );

			if ( AutoMoveFocus ) {
				switch ( keyCode ) {
					case Keys.Enter:
						if ( keyModifiers == Keys.None ||
								keyModifiers == Keys.Shift ) {
							//shift + enter, enter
							keyData &= ~Keys.Enter;
							// The key code here is exactly Enter, so clearing its bits leaves only
							// modifiers, and Shift+Enter becomes Shift+Tab.
							keyData |= Keys.Tab;
						}
						break;
					case Keys.Right:
						keyData &= ~Keys.Right;
						// Shift is removed so that Shift+Right still moves forward.
						keyData &= ~Keys.Shift;
						keyData |= Keys.Tab;
						break;
					case Keys.Left:
						keyData &= ~Keys.Left;
						keyData |= Keys.Tab | Keys.Shift;
						break;
				}
			}
			return base.ProcessDialogKey( keyData );
		}

		/// <summary>
		/// Backspace, control characters and surrogate halves are always accepted. Other characters
		/// must pass the filter and, in editable styles, the byte limit. Example: with LimitLength
		/// 10 and 10 bytes of text, a key is rejected unless some text is selected. The check
		/// leaves out the new character's own bytes, so OnTextUpdate handles an overshoot.
		/// </summary>
		protected override void OnKeyPress( KeyPressEventArgs e ) {
			bool allowKey = false;
			if ( e.KeyChar == 8 ) {
				allowKey = true;
			}
			else if ( char.IsControl( e.KeyChar ) ) {
				allowKey = true;
			}
			else if ( char.IsSurrogate( e.KeyChar ) ) {
				allowKey = true;
			}
			else {
				allowKey = m_StringFilter.IsAllowChar( e.KeyChar );

				if ( DropDownStyle != ComboBoxStyle.DropDownList &&
						 m_StringFilter.ContainsUserIdDenyChar( e.KeyChar ) ) {
					//UserId制限文字入力対応
					ShowPopup();
				}

				if ( allowKey && DropDownStyle != ComboBoxStyle.DropDownList ) {
					//allow only DropDown
					if ( 0 < LimitLength ) {
						int dtl = TORMETO.BaseFramework.Tool.GetStringLength( Text );
						int stl = TORMETO.BaseFramework.Tool.GetStringLength( Text.Substring(SelectionStart, SelectionLength) );
						if ( LimitLength <= dtl - stl ) {
							allowKey = false;
						}
					}
				}
			}

			if ( allowKey == false ) {
				// Marking the event handled keeps the character from reaching the edit box.
				e.Handled = true;
			}
			else {
				if ( m_PopupShown ) {
					// Any accepted character closes the user-id warning balloon.
					HidePopup();
				}
			}
			base.OnKeyPress( e );
		}

		protected override void OnKeyDown( KeyEventArgs e ) {
			base.OnKeyDown ( e );
			if ( e.Handled == true ) {
				return;
			}

			if ( e.Modifiers == Keys.None ) {
				switch ( e.KeyCode ) {
					case Keys.Left:
						// When the whole text is selected, Left collapses the selection to a caret
						// at the start.
						if ( SelectionLength == Text.Length ) {
							SelectionLength = 0;
							SelectionStart = 0;
						}
						break;
				}
			}
		}

		/// <summary>
		/// DropDownList text comes only from items, so it skips filtering.
		/// </summary>
		protected override void OnTextChanged( EventArgs e ) {
			if ( DropDownStyle == ComboBoxStyle.DropDownList ) {
				base.OnTextChanged(e);
				return;
			}

			string text = m_StringFilter.GetAllowText( Text );
			text = RemoveTabText( text );

			// The caret is read before Text is reassigned, because the assignment moves it.
			int ss = SelectionStart;
			// Rewrites when the filtered text differs from the cache, or when the raw text carries
			// characters the filter removes. Setting Text raises this handler again, and that pass
			// finds all three values equal and stops.
			if ( m_TextCache != text || ( Text != m_TextCache && m_TextCache == text ) ) {
				string org = Text;
				m_TextCache = text;
				Text = text;

				if ( DropDownStyle != ComboBoxStyle.DropDownList ) {
					// allow only DropDown
					if ( 0 <= ss ) {
						// Moves the caret left by the number of removed characters, stepping by
						// text elements so it never lands inside a surrogate pair. Example: "ab1c"
						// with the caret at 3 and "1" filtered becomes "abc" with the caret at 2.
						int del = ss - ( org.Length - text.Length );
						if ( 0 < del ) {
							int offset = 0;
							TextElementEnumerator e2 = StringInfo.GetTextElementEnumerator( Text );
							while ( e2.MoveNext() ) {
								offset += e2.GetTextElement().Length;
								if ( del <= offset ) {
									break;
								}
							}
							SelectionStart = offset;
						}
					}
				}
			}

			base.OnTextChanged( e );
		}

		protected override void OnTextUpdate( EventArgs e ) {
			// Runs on user edits; it removes tabs and enforces the byte limit before the text is
			// accepted.
			string text = Text;
			int ss = SelectionStart;
			text = RemoveTabText( text );

			if ( 0 < LimitLength &&
					LimitLength < TORMETO.BaseFramework.StringTool.GetStringLength( text ) ) {
				//最大バイト長を超えている場合はキャッシュしている値を戻す
				text = GetDisplayCacheText();
			}

			if ( text != Text ) {
				string org = Text;
				m_TextCache = text;
				Text = text;

				if ( DropDownStyle != ComboBoxStyle.DropDownList ) {
					// allow only DropDown
					if ( 0 <= ss ) {
						int del = ss - ( org.Length - text.Length );
						if ( 0 <= del ) {
							int offset = 0;
							TextElementEnumerator e2 = StringInfo.GetTextElementEnumerator( Text );
							while ( e2.MoveNext() ) {
								offset += e2.GetTextElement().Length;
								if ( del <= offset ) {
									break;
								}
							}
							SelectionStart = offset;
						}
					}
				}
			}

			base.OnTextUpdate( e );
		}

		/// <summary>
		/// キャッシュしているテキストから、対になっていないサロゲート文字を除いた文字列を返します。
		/// </summary>
		/// <returns>表示用の文字列</returns>
		private string GetDisplayCacheText() {
			// Walks text elements and drops only those with a surrogate and a length of 1, which
			// are unpaired halves; a full pair has length 2 and is kept.
			TextElementEnumerator enmr = StringInfo.GetTextElementEnumerator( m_TextCache );
			StringBuilder builder = new StringBuilder();
			while ( enmr.MoveNext() ) {
				string current = enmr.Current.ToString();
				if ( TORMETO.BaseFramework.StringTool.ExistsSurrogateChar( current ) == false
					 || 1 < current.Length ) {
					builder.Append( current );
				}
			}
			return builder.ToString();
		}

		protected override void OnDropDown( EventArgs e ) {
			base.OnDropDown( e );
			IsSelectionChanging = true;
			// Starts the tracking that OnDropDownClosed uses to decide on raising
			// SelectionChangeCommitted2.
			SelectedIndexCacheOnDropDown = SelectedIndex;
		}

		protected override void OnSelectionChangeCommitted( EventArgs e ) {
			base.OnSelectionChangeCommitted( e );
			//SelectionChangeCommittedは貰っても、選択データの変更が無い場合もあり(リターンキーで選択確定した場合)
			//既存プログラムの動作を変えないためにフラグのみ変更。
			//IsSelectionChanging で送信判断出来る
			IsSelectionChanging = false;
			OnSelectionChangeCommitted2( EventArgs.Empty );
		}

		private void OnSelectionChangeCommitted2( EventArgs e ) {
			if ( SelectionChangeCommitted2 != null ) {
				SelectionChangeCommitted2( this, e );
			}
		}

		protected override void OnDropDownClosed( EventArgs e ) {
			base.OnDropDownClosed( e );
			// Raises the event when the list closes on a different index without a commit in
			// between.
			if ( IsSelectionChanging && SelectedIndex != SelectedIndexCacheOnDropDown ) {
				OnSelectionChangeCommitted2( EventArgs.Empty );
			}
			IsSelectionChanging = false;
			// Recomputes the state once the pressed look ends and repaints the button.
			SetComboBoxState();
			Invalidate();
		}

		/// <summary>
		/// Disabled items use gray text, and the cell is filled with the control color when the
		/// background is the window color or the style is editable. Index -1, the edit portion with
		/// nothing selected, draws empty text.
		/// </summary>
		protected override void OnDrawItem( DrawItemEventArgs e ) {
			e.DrawBackground();

			Color color = e.ForeColor;

			if ( Enabled == false ) {
				color = SystemColors.GrayText;

				if ( BackColor == SystemColors.Window ||
						 DropDownStyle != ComboBoxStyle.DropDownList ) {
					e.Graphics.FillRectangle( SystemBrushes.Control, e.Bounds );
				}
			}

			using ( SolidBrush backBrush = new SolidBrush( color ) ) {
				string itemText = string.Empty;
				if ( 0 <= e.Index ) {
					object item = Items[e.Index];
					itemText = item.ToString();
					if ( string.IsNullOrEmpty( this.DisplayMember ) == false ) {
						// Looks up a property named exactly DisplayMember on the item's type; a
						// missing property or a null value leaves the ToString text.
						PropertyInfo info = item.GetType().GetProperty( this.DisplayMember );
						if ( info != null ) {
							object obj = info.GetValue( item, null );
							if ( obj != null ) {
								itemText = obj.ToString();
							}
						}
					}
				}

				//HACK:プロポーショナルフォント使用のため TextFormatFlags.NoPaddingは使わない
				//プロポーショナルフォントだと文字の種類によって文字の間隔が変わるため
				System.Windows.Forms.TextFormatFlags flags = TextFormatFlags.NoPrefix
						| TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
				TextRenderer.DrawText( e.Graphics, itemText, e.Font, e.Bounds, color, flags );
			}
			e.DrawFocusRectangle();
			base.OnDrawItem( e );
		}

		protected override void SetBoundsCore( int x, int y, int width, int height, BoundsSpecified specified ) {
			if ( 0 != (specified & BoundsSpecified.Height)
					 && m_SizeUnit != null ) {
				// Keeps the non-item part of the height and gives the rest to ItemHeight. Example:
				// with Height 20 and ItemHeight 14 the chrome is 6, so a request for 24 sets
				// ItemHeight 18.
				int val = height - ( Height - ItemHeight );
				if ( val != ItemHeight ) {
					ItemHeight = val;
				}
			}
			base.SetBoundsCore( x, y, width, height, specified );
		}

		protected override Rectangle GetScaledBounds( Rectangle bounds, SizeF factor, BoundsSpecified specified ) {
			Rectangle ret = base.GetScaledBounds( bounds, factor, specified );
			if ( m_SizeUnit != null ) {
				// During form scaling, the height is pinned to the size unit, so only position and
				// width scale.
				ret.Height = m_SizeUnit.ControlHeight;
			}
			return ret;
		}

		protected override void OnMouseWheel( MouseEventArgs e ) {
			//マウスホイールで値が変わってしまうため
			this.Focus();
			base.OnMouseWheel( e );
		}

		protected override void OnEnabledChanged( EventArgs e ) {
			base.OnEnabledChanged( e );
			SetComboBoxState();
			// The filter is told whether the control is enabled, alongside the repaint state.
			m_StringFilter.ControlEnabled = Enabled;
		}

		protected override void WndProc( ref Message m ) {
			switch ( m.Msg ) {
				case WM.KEYDOWN:
					if ( Focused == false ) {
						// Key-down messages are discarded while the control does not have focus.
						return;
					}
					base.WndProc( ref m );
					break;
				case WM.PAINT:
					WmPaint( ref m );
					return;
				case WM.NCPAINT:
					WmNcPaint( ref m );
					return;
				case WM.MOUSEMOVE:
					{
						SetComboBoxState();

						// Capture taken on mouse leave is released once the pointer leaves the
						// client area, but not while the list is open.
						if ( Capture && IsHitRectangle( ClientRectangle ) == false ) {
							if ( IsSelectionChanging == false ) {
								Capture = false;
							}
						}

						base.WndProc( ref m );
						return;
					}
				case WM.MOUSELEAVE:
					{
						SetComboBoxState();

						// Retakes capture while the pointer is still over the control, its form is
						// active and no combo box under the form's active control is dropped down,
						// so mouse moves keep updating the hot state.
						if ( Visible && IsSelectionChanging == false && IsParentFormActivated()
								&& IsHitRectangle( ClientRectangle ) && ExistsDroppedDownComboBox() == false ) {
							Capture = true;
						}

						base.WndProc( ref m );
						return;
					}
				case WM.CAPTURECHANGED:
					{
						if ( IsHitRectangle( ClientRectangle ) == false ) {
							if ( IsSelectionChanging == false ) {
								Capture = false;
								m_State = ComboBoxState.Normal;
								base.WndProc(ref m);
								return;
							}
						}
					}
					// When the pointer is inside or the list is open, the message ends here
					// without reaching the base procedure.
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		private void WmPaint( ref Message m ) {
			// The base paints first, then the frame and button are drawn over it, for the Standard
			// and System flat styles only.
			base.WndProc( ref m );

			if ( FlatStyle == FlatStyle.Standard
					 || FlatStyle == FlatStyle.System ) {
				using ( Graphics g = this.CreateGraphics() ) {
					ComboBoxState state = m_State;
					Rectangle buttonRectangle = GetButtonRectangle();

					if ( ComboBoxRenderer.IsSupported ) {
						if ( OperationSystemExtension.IsWindowsXP( Environment.OSVersion ) ) {
							//WindowsXP は FlatStyle.Standard で WinXP 用の見た目になり、修正不要
							return;
						}

						// Clipping to the frame ring keeps the overdraw from covering the edit
						// text.
						g.Clip = GetDrawRegion();
						if ( OperationSystemExtension.IsWindowsVistaOrLater( Environment.OSVersion ) ) {
							ComboBoxRenderer.DrawTextBox( g, ClientRectangle, ComboBoxState.Normal );
						}
						else {
							ComboBoxRenderer.DrawTextBox( g, ClientRectangle, state );
						}

						// The button is drawn in its own clip with the current state, so hot and
						// pressed show only there.
						g.Clip = new Region( buttonRectangle );
						ComboBoxRenderer.DrawDropDownButton( g, buttonRectangle, state );
					}
					else {
						// Without visual styles, a plain background, a solid dark border and a
						// classic combo button are drawn instead.
						g.Clip = GetDrawRegion();
						if ( Enabled ) {
							using ( SolidBrush brush = new SolidBrush( BackColor ) ) {
								g.FillRectangle( brush, ClientRectangle );
							}
						}
						else {
							g.FillRectangle( SystemBrushes.Control, ClientRectangle );
						}
						ControlPaint.DrawBorder( g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid );

						g.Clip = new Region( buttonRectangle );
						ControlPaint.DrawComboButton( g, buttonRectangle, ConvertToButtonState( state ) );
					}
				}
			}
		}

		private void WmNcPaint( ref Message m ) {
			// On Vista and later the non-client paint is skipped entirely.
			if ( OperationSystemExtension.IsWindowsVistaOrLater( Environment.OSVersion ) ) {
				//Vistaは不要
				return;
			}

			base.WndProc( ref m );
		}

		private Region GetDrawRegion() {
			int buttonWidth = ControlSizeUnit.DropDownButtonWidth;
			int bgCorrectWidth = SystemInformation.Border3DSize.Width;
			int bgCorrectHeight = SystemInformation.Border3DSize.Height;

			Region ret = new Region( this.ClientRectangle );
			// XOR with the inner rectangle leaves the border ring plus the button strip. Example:
			// a 120x20 client area, 2x2 3D borders and a 16-pixel button give an inner rectangle
			// of (2, 2, 100, 16).
			ret.Xor( new Rectangle(
				bgCorrectWidth,
				bgCorrectHeight,
				this.ClientRectangle.Width - ( bgCorrectWidth * 2 + buttonWidth ),
				this.ClientRectangle.Height - bgCorrectHeight * 2
				)
			);
			return ret;
		}


		protected Rectangle GetButtonRectangle() {
			int buttonWidth = ControlSizeUnit.DropDownButtonWidth;
			int offsetWidth = SystemInformation.BorderSize.Width;
			int offsetHeight = SystemInformation.BorderSize.Height;
			// Example: a 120x20 client area, 1-pixel borders and a 16-pixel button give (103, 1,
			// 16, 18).
			Rectangle ret = new Rectangle(
				ClientRectangle.Width - ( buttonWidth + offsetWidth ),
				offsetHeight,
				buttonWidth,
				ClientRectangle.Height - offsetHeight * 2
			);

			return ret;
		}

		private void SetComboBoxState() {
			// Priority: Disabled, then Normal when hidden or the form is inactive, then Pressed
			// while the list is open, then Hot by hit test.
			if ( !Enabled ) {
				m_State = ComboBoxState.Disabled;
				return;
			}
			if ( !Visible || !IsParentFormActivated() ) {
				m_State = ComboBoxState.Normal;
				return;
			}
			if ( DroppedDown ) {
				m_State = ComboBoxState.Pressed;
				return;
			}

			Rectangle rect;
			switch ( DropDownStyle ) {
				case ComboBoxStyle.DropDownList:
					// DropDownList turns hot anywhere over the control; editable styles only over
					// the button.
					rect = ClientRectangle;
					break;
				default:
					rect = GetButtonRectangle();
					break;
			}

			if ( IsHitRectangle( rect ) ) {
				m_State = ComboBoxState.Hot;
			}
			else {
				m_State = ComboBoxState.Normal;
			}
		}

		private bool IsHitRectangle( Rectangle rectangle ) {
			// Converts the screen mouse position to client coordinates before the test.
			return rectangle.Contains( PointToClient( Control.MousePosition ) );
		}

		private ButtonState ConvertToButtonState( ComboBoxState state ) {
			switch ( state ) {
				case ComboBoxState.Normal:
				// ButtonState has no hot value, so Hot draws as Normal.
				case ComboBoxState.Hot:
					return ButtonState.Normal;
				case ComboBoxState.Pressed:
					return ButtonState.Pushed;
				case ComboBoxState.Disabled:
					return ButtonState.Inactive;
				default:
					return ButtonState.Normal;
			}
		}

		/// <summary>
		/// Starts from the form's active control: a combo box reports its own state, a container is
		/// searched recursively, and anything else counts as none open.
		/// </summary>
		private bool ExistsDroppedDownComboBox() {
			Control activeControl = FindActiveControl();
			if ( activeControl == null ) {
				return false;
			}

			if ( activeControl is ComboBox ) {
				return ( activeControl as ComboBox ).DroppedDown;
			}

			if ( IsParentControl( activeControl ) == false ) {
				return false;
			}
			return ExistsDroppedDownComboBox( activeControl );
		}

		/// <summary>
		/// Descends only into the container types that IsParentControl accepts, and returns at the
		/// first combo box whose list is open.
		/// </summary>
		private bool ExistsDroppedDownComboBox( Control control ) {
			foreach ( Control child in control.Controls ) {
				if ( child is ComboBox ) {
					if ( ( child as ComboBox ).DroppedDown == false ) {
						continue;
					}
					return true;
				}
				if ( IsParentControl( child ) == false ) {
					continue;
				}
				if ( ExistsDroppedDownComboBox( child ) ) {
					return true;
				}
			}
			return false;
		}

		private Control FindActiveControl() {
			Form form = FindParentForm();
			if ( form == null ) {
				return null;
			}
			return form.ActiveControl;
		}

		private Form FindParentForm() {
			if ( Parent == null ) {
				return null;
			}

			// Returns the nearest Form in the parent chain, or null when no ancestor is a Form.
			for ( Control parent = Parent; parent != null; parent = parent.Parent ) {
				Form form = parent as Form;
				if ( form != null ) {
					return form;
				}
			}

			return null;
		}

		private bool IsParentFormActivated() {
			Form form = FindParentForm();
			// True only when that form is the application's active form.
			return form != null && Form.ActiveForm == form;
		}

		/// <summary>
		/// Panel also covers TabPage and the layout panels, and ContainerControl covers forms and
		/// user controls.
		/// </summary>
		private bool IsParentControl( Control control ) {
			if ( control is ContainerControl ) {
				return true;
			}
			if ( control is Panel ) {
				return true;
			}
			if ( control is TabControl ) {
				return true;
			}
			if ( control is GroupBox ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// このコントロール内の DropDownWidth を横スクロールバーが表示されないような長さに更新します。
		/// </summary>
		public void AdjustDropDownWidth() {
			int width = 0;
			foreach ( object item in Items ) {
				// Measures each item's ToString with the current font; an empty list gives a width
				// of 10.
				width = Math.Max( width, TextRenderer.MeasureText( item.ToString(), Font ).Width );
			}
			// Written on the base, so it applies even while AutoTextSize is on.
			base.DropDownWidth = width + 10;
		}

		protected override void OnMouseMove( MouseEventArgs e ) {
			base.OnMouseMove( e );
			if ( ToolTipVisible && !m_ToolTipShown ) {
				// Shows the current text once per hover; leaving the control or changing the
				// selection clears it.
				m_ToolTip.Show( Text, this );
				m_ToolTipShown = true;
			}
		}

		protected override void OnMouseLeave( EventArgs e ) {
			ClearToolTip();
			base.OnMouseLeave( e );
		}

		protected override void OnSelectedIndexChanged( EventArgs e ) {
			ClearToolTip();
			base.OnSelectedIndexChanged( e );
		}

		private void ClearToolTip() {
			if ( ToolTipVisible && m_ToolTip != null ) {
				m_ToolTip.RemoveAll();
				m_ToolTip.Hide( this );
				m_ToolTipShown = false;
			}
		}

		private void ShowPopup() {
			if ( m_PopupShown ) {
				return;
			}
			// Nothing to show when the filter has no list of denied user-id characters.
			if ( m_StringFilter.UserIdLimitedChars == null ) {
				return;
			}

			// The balloon appears below the control, starting at half its width.
			int width = this.Width / 2;
			m_PopupToolTip.SetToolTip( this, "ユーザーIDに以下の文字は使用できません。" );
			m_PopupToolTip.ToolTipTitle = "ユーザーIDに以下の文字は使用できません。";
			// Lists the denied characters separated by spaces as the balloon body.
			string buf = string.Join( " ", ( from ch in m_StringFilter.UserIdLimitedChars select ch.ToString() ).ToArray() );

			m_PopupToolTip.Active = true;
			// m_PopupShown becomes true only when the Popup event fires, so a failed show can be
			// retried on the next denied key.
			m_PopupToolTip.Show( buf, this, width, Height, m_PopupToolTip.AutoPopDelay );
		}

		private void HidePopup() {
			// Tooltip and timer calls are skipped once the control is disposed, but the flags are
			// still reset.
			if ( !IsDisposed ) {
				m_PopupToolTip.Hide( this );
				m_PopupToolTip.Active = false;
				m_PopupTimer.Stop();
			}
			m_PopupErapsedTime = 0;
			m_PopupShown = false;
		}

		private void PopupToolTip_Popup( object sender, PopupEventArgs e ) {
			m_PopupTimer.Start();
			m_PopupShown = true;
		}

		private void PopupTimer_TimerTick( object sender, EventArgs e ) {
			// Example: with the timer's default 100 ms interval and the default AutoPopDelay of
			// 5000, the balloon is hidden on the 50th tick.
			m_PopupErapsedTime += m_PopupTimer.Interval;
			if ( !IsDisposed && m_PopupToolTip.AutoPopDelay <= m_PopupErapsedTime ) {
				HidePopup();
			}
		}

		private void InitializeHookWindow() {
			// COMBOBOXINFO needs its own size filled in before the call.
			m_ComboInfo.Size = Marshal.SizeOf( m_ComboInfo );
			try {
				GetComboBoxInfo( this.Handle, ref m_ComboInfo );
			}
			catch ( EntryPointNotFoundException ) {
				// user32 のない環境（Mono）では貼り付けのフックを付けない
				return;
			}

			// The hook attaches to the inner edit box when the base raises HandleCreated.
			WmPasteHookWindow wnd = new WmPasteHookWindow( this, m_ComboInfo.EditBoxHandle );
			m_WindowList.Add( wnd );   // 保持する
		}

		private string GetLine( string pasteText ) {
			string ret = pasteText;
			// Only text containing Environment.NewLine is cut. Example: "ab\r\ncd" yields "ab".
			if ( ret.Contains( Environment.NewLine ) == false ) {
				return pasteText;
			}

			using ( StringReader r = new StringReader( pasteText ) ) {
				ret = r.ReadLine();
			}

			return ret;
		}

		/// <summary>
		/// Reads Unicode text from the clipboard, removes the current selection and counts the rest
		/// in bytes or characters. It then keeps the first line and filters it, growing the pasted
		/// prefix one text element at a time while it fits.
		/// </summary>
		private void PasteByLimitMaxLength( bool isLimitLength ) {
			IDataObject dataObject = ClipboardHelper.GetDataObject();
			if ( dataObject == null || dataObject.GetDataPresent( DataFormats.UnicodeText ) == false ) {
				return;
			}
			string pasteText = (string)dataObject.GetData( DataFormats.UnicodeText );
			if ( string.IsNullOrEmpty( pasteText ) ) {
				return;
			}
			string oldText = Text.Remove( SelectionStart, SelectionLength );
			int len = 0;
			if ( isLimitLength ) {
				len = StringTool.GetStringLength( oldText );
			}
			else {
				len = oldText.Length;
			}

			//Edit禁則文字あり時(複数行改行コードあり)の対応
			pasteText = GetLine( pasteText );
			pasteText = m_StringFilter.GetAllowText( pasteText );

			StringInfo info = new StringInfo( pasteText );
			string newText = string.Empty;
			// Example: MaxLength 8, remaining text "hello" and pasted "world": "wor" reaches 8 and
			// fits, "worl" would be 9, so "wor" is inserted.
			for ( int i = 0; i < info.LengthInTextElements; i++ ) {
				var buf = info.SubstringByTextElements( 0, i + 1 );
				if ( ( isLimitLength && LimitLength < len + StringTool.GetStringLength( buf ) ) ||
						 ( isLimitLength == false && MaxLength < len + buf.Length ) ) {
					break;
				}
				newText = buf;
			}

			int index = SelectionStart;
			// The selection was removed, so SelectionStart is also the insertion point in oldText.
			string resultText = oldText.Insert( index, newText );
			Text = resultText;

			int removeLength = newText.Length;
			// Setting Text can filter the result further; the shortfall pulls the caret back by
			// the same amount.
			int adjustLength = resultText.Length - Text.Length;
			if ( adjustLength < 0 ) {
				adjustLength = 0;
			}
			// Example: index 5 and 3 pasted characters with nothing removed put the caret at 8.
			int newIndex = index + removeLength - adjustLength;

			if ( newIndex < 0 ) {
				newIndex = 0;
			}
			SelectionLength = 0;
			SelectionStart = newIndex;
		}

		public void Copy() {
			if ( this.DropDownStyle == ComboBoxStyle.DropDownList ) {
				throw new InvalidOperationException( "Copyメソッドは ComboBoxStyle.DropDownList では利用できません。" );
			}
			// An empty selection copies nothing and leaves the clipboard as it was.
			if ( string.IsNullOrEmpty( SelectedText ) ) {
				return;
			}
			SetTextToClipboard( SelectedText );
		}

		public void Cut() {
			if ( DropDownStyle == ComboBoxStyle.DropDownList ) {
				throw new InvalidOperationException( "Cutメソッドは ComboBoxStyle.DropDownList では利用できません。" );
			}
			if ( string.IsNullOrEmpty( SelectedText ) ) {
				return;
			}
			string text = SelectedText;
			int index = SelectionStart;
			// Replacing the selected text inside itself yields an empty string, which deletes the
			// selection; the caret then returns to where it started.
			SelectedText = SelectedText.Replace( text, string.Empty );
			SelectionStart = index;

			SetTextToClipboard( text );
		}

		/// <summary>
		/// Clipboard failures are shown in a message box instead of reaching the caller: a non-STA
		/// thread, a busy clipboard, or empty or null text.
		/// </summary>
		private void SetTextToClipboard(string text) {
			try {
				Clipboard.SetText( text, TextDataFormat.UnicodeText );
			} catch ( System.Threading.ThreadStateException ex ) {
				MessageBox.Show( this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			} catch ( ExternalException ex ) {
				MessageBox.Show( this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			} catch ( ArgumentException ex ) {
				MessageBox.Show( this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			}
		}

		public void Paste() {
			if ( DropDownStyle == ComboBoxStyle.DropDownList ) {
				throw new InvalidOperationException( "Pasteメソッドは ComboBoxStyle.DropDownList では利用できません。" );
			}

			// A byte limit takes precedence over MaxLength, and MaxLength 0 means no limit, so the
			// final branch pastes unfiltered text in full.
			if ( 0 < LimitLength ) {
				PasteByLimitMaxLength( true );
			}
			else if ( MaxLength > 0 ) {
				PasteByLimitMaxLength( false );
			}
			else {
				IDataObject dataObject = ClipboardHelper.GetDataObject();
				if ( dataObject == null ) {
					return;
				}

				if ( dataObject.GetDataPresent( DataFormats.UnicodeText ) == false ) {
					return;
				}

				string text = (string)dataObject.GetData( DataFormats.UnicodeText );
				if ( string.IsNullOrEmpty( text ) ) {
					return;
				}

				int index = SelectionStart;
				if ( string.IsNullOrEmpty( SelectedText ) == false ) {
					//選択している場合 一旦クリアされてから入力場所に入力される
					SelectedText = SelectedText.Replace( SelectedText, text );
				}
				else {
					// With no selection, the text is inserted at the caret and the caret moves to
					// its end.
					Text = Text.Insert( SelectionStart, text );
					SelectionStart = index + text.Length;
				}
			}
		}

#endregion

		/// <summary>
		/// Subclasses the inner edit box: it attaches on the owner's HandleCreated and detaches on
		/// HandleDestroyed, so it follows handle re-creation.
		/// </summary>
		private class WmPasteHookWindow : NativeWindow {
			private TormetoComboBox m_Parent;
			private IntPtr m_Target;

			public WmPasteHookWindow( TormetoComboBox parent, IntPtr target ) {
				m_Parent = parent;
				m_Target = target;

				m_Parent.HandleCreated += new EventHandler( m_Parent_HandleCreated );
				m_Parent.HandleDestroyed += new EventHandler( m_Parent_HandleDestroyed );
			}

			void m_Parent_HandleDestroyed( object sender, EventArgs e ) {
				this.ReleaseHandle();
			}

			void m_Parent_HandleCreated( object sender, EventArgs e ) {
				AssignHandle( m_Target );
			}

			protected override void WndProc( ref Message m ) {
				if ( m.Msg == WM.PASTE ) {
					// A paste is taken over only when a byte limit is set; otherwise the edit box
					// pastes natively and the control's text-update handling runs afterwards.
					if ( 0 < m_Parent.LimitLength ) {
						m_Parent.PasteByLimitMaxLength( true );
						return;
					}
				}
				base.WndProc( ref m );
			}
		}

	}
}
