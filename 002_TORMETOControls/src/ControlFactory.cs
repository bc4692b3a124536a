/*
 * Creates, caches and disposes one editing control of each kind for a grid view. Each Get method
 * builds its control on first call, attaches the event handlers given to the constructor, and sets
 * fixed properties; later calls return the same instance. CreateAllControls builds all the
 * controls up front except the list-free combo box, and forces their window handles into
 * existence. Dispose releases every cached control, while DisposeEditingControl releases only the
 * one matching the given reference and clears its field, so the next Get call builds a fresh,
 * newly wired instance.
 */
using System;
using System.Windows.Forms;

namespace TORMETO.Controls
{
	/// <summary>
	/// TormetoGridView用編集コントロールを生成するクラス。
	/// </summary>
	internal class ControlFactory : IDisposable
	{
		#region public Members

		/// <summary>
		/// マルチラジオボタンコントロールの表示開始X
		/// </summary>
		public const int MultiRadioButtonStartX = 5;

		/// <summary>
		/// ドロップダウンリストの表示アイテム数
		/// </summary>
		public const int DropDownItemCount = 10;

		#endregion

		#region Private Members

		//テキストボックスコントロール
		private TormetoTextBox m_TextBox = null;
		//数値入力ボックスコントロール
		private TormetoNumberBox m_NumberBox = null;
		//金額入力ボックスコントロール
		private TormetoMoneyBox m_MoneyBox = null;
		//リスト使用時のコンボボックスコントロール
		private TormetoComboBox m_ComboBox = null;
		//マルチラジオボタンコントロール
		private TormetoMultiRadioButton m_MultiRadioButton = null;
		//リスト未使用時のコンボボックスコントロール
		private TormetoComboBox m_InputComboBox = null;
		//日付コントロール
		private TormetoDate m_DateBox = null;
		//時刻コントロール
		private TormetoTime m_TimeBox = null;
		//チェックボックスコントロール
		private TormetoCheckBox m_CheckBox = null;
		//期間コントロール
		private TormetoTerm m_TermBox = null;
		//ボタンコントロール
		private TormetoButton m_Button = null;

		//値の変化イベントハンドラ
		private EventHandler m_ValueChangedEventHandler = null;
		//F8キー入力イベントハンドラ
		private EventHandler m_F8PressEventHandler = null;
		//ボタンコントロールの押下時のイベントハンドラ
		private EventHandler m_ButtonClickEventHandler = null;
		//マウスホイール操作時のイベントハンドラ
		private MouseEventHandler m_MouseWheelEventHandler = null;
		//日付入力検証イベントハンドラ
		private EventHandler<FixDateEventArgs> m_FixInputDateEventHandler = null;

		//このクラスの廃棄状態を表します。
		private bool m_Disposed = false;

		#endregion

		#region Constructor

		/// <summary>
		/// Only stores the handlers; no control exists until a Get method or CreateAllControls
		/// runs, and each handler is attached once, at the moment its control is created.
		/// </summary>
		internal ControlFactory(EventHandler changeValued, EventHandler f8press, EventHandler buttonClick,
			MouseEventHandler mouseWheel, EventHandler<FixDateEventArgs> fixInputDate)
		{
			m_ValueChangedEventHandler = changeValued;
			m_F8PressEventHandler = f8press;
			m_ButtonClickEventHandler = buttonClick;
			m_MouseWheelEventHandler = mouseWheel;
			m_FixInputDateEventHandler = fixInputDate;
		}

		#endregion

		#region Control Factory Methods

		/// <summary>
		/// 全コントロールを生成
		/// </summary>
		internal void CreateAllControls()
		{
			//コントロールを順番に生成

			Control comp = this.GetTextBox();
			// Each Get call creates its control only when the field is null, so calling this
			// method a second time reuses the cached instances and only re-reads their handles.
			WakeupControlHandle(comp);

			comp = GetNumberBox();
			WakeupControlHandle(comp);

			comp = GetMoneyBox();
			WakeupControlHandle(comp);

			comp = GetComboBox();
			WakeupControlHandle(comp);

			comp = GetMultiRadioButton();
			WakeupControlHandle(comp);

			comp = GetDateBox();
			WakeupControlHandle(comp);

			comp = GetTimeBox();
			WakeupControlHandle(comp);

			comp = GetCheckBox();
			WakeupControlHandle(comp);

			comp = GetTermBox();
			WakeupControlHandle(comp);

			comp = GetButton();
			WakeupControlHandle(comp);
		}

		/// <summary>
		/// コントロールのハンドル生成
		/// </summary>
		/// <param name="control">対象コントロール</param>
		private void WakeupControlHandle(Control control)
		{
			// A null control is ignored, so the method can be handed any result without a prior
			// check.
			if (control == null)
			{
				return;
			}

			// Reading Handle makes WinForms create the native window if it does not exist yet; the
			// value itself is not used.
			IntPtr handle = control.Handle;
			// Composite controls hold child controls whose handles are separate, so the recursion
			// visits the whole child tree.
			if (control.Controls.Count > 0)
			{
				foreach (Control child in control.Controls)
				{
					WakeupControlHandle(child);
				}
			}
		}

		/// <summary>
		/// 編集用テキストボックスを生成
		/// </summary>
		/// <returns>編集用テキストボックス</returns>
		public TormetoTextBox GetTextBox()
		{
			if (m_TextBox == null)
			{
				// Only the plain text box gets the mouse wheel handler; the number and money boxes
				// are wired for F8 and text changes only.
				m_TextBox = new TormetoTextBox();
				m_TextBox.F8Press += m_F8PressEventHandler;
				m_TextBox.TextChanged += m_ValueChangedEventHandler;
				m_TextBox.MouseWheel += m_MouseWheelEventHandler;

				// Called after the handlers are attached; the fixed values also disable automatic
				// sizing and focus movement for this box.
				this.SetFixedTextBoxProperties(m_TextBox);
			}

			return m_TextBox;
		}

		/// <summary>
		/// 編集用数値入力テキストボックスを生成
		/// </summary>
		/// <returns>編集用数値入力テキストボックス</returns>
		public TormetoNumberBox GetNumberBox()
		{
			if (m_NumberBox == null)
			{
				m_NumberBox = new TormetoNumberBox();
				m_NumberBox.F8Press += m_F8PressEventHandler;
				m_NumberBox.TextChanged += m_ValueChangedEventHandler;

				this.SetFixedTextBoxProperties(m_NumberBox);
			}

			return m_NumberBox;
		}

		/// <summary>
		/// 編集用金額入力テキストボックスを生成
		/// </summary>
		/// <returns>編集用金額入力テキストボックス</returns>
		public TormetoMoneyBox GetMoneyBox()
		{
			if (m_MoneyBox == null)
			{
				m_MoneyBox = new TormetoMoneyBox();
				m_MoneyBox.F8Press += m_F8PressEventHandler;
				// Money amounts are shown right-aligned; the other text boxes keep the default
				// alignment.
				m_MoneyBox.TextAlign = HorizontalAlignment.Right;
				m_MoneyBox.TextChanged += m_ValueChangedEventHandler;

				this.SetFixedTextBoxProperties(m_MoneyBox);
			}

			return m_MoneyBox;
		}

		/// <summary>
		/// テキスト入力コントロールの共通プロパティを固定値に設定する。
		/// </summary>
		/// <param name="textBox">設定先コントロール</param>
		private void SetFixedTextBoxProperties(TormetoTextBoxBase textBox)
		{
			// Shared by the text, number and money boxes so all three have the same sizing, focus
			// and key settings.
			textBox.AutoSize = false;
			textBox.AutoTextSize = false;
			textBox.AutoMoveFocus = false;
			textBox.InputKeyDelegate = true;
		}

		/// <summary>
		/// 編集用有選択式コンボボックスを生成
		/// </summary>
		/// <returns>編集用有選択式コンボボックス</returns>
		public TormetoComboBox GetComboBox()
		{
			if (m_ComboBox == null)
			{
				m_ComboBox = new TormetoComboBox();

				// A list combo box reports a change through SelectedIndexChanged, so typing alone
				// does not raise the value-changed handler.
				m_ComboBox.SelectedIndexChanged += m_ValueChangedEventHandler;

				m_ComboBox.AutoTextSize = false;
				m_ComboBox.AutoMoveFocus = false;
				m_ComboBox.InputKeyDelegate = true;
				// Limits the visible rows of the drop-down to DropDownItemCount (10); longer lists
				// scroll.
				m_ComboBox.MaxDropDownItems = ControlFactory.DropDownItemCount;
			}

			return m_ComboBox;
		}

		/// <summary>
		/// 編集用有選択式マルチラジオボタンを生成
		/// </summary>
		/// <returns>編集用有選択式マルチラジオボタン</returns>
		public TormetoMultiRadioButton GetMultiRadioButton()
		{
			if (m_MultiRadioButton == null)
			{
				m_MultiRadioButton = new TormetoMultiRadioButton();
				// The radio group signals a change through SelectedValueChanged rather than a text
				// event.
				m_MultiRadioButton.SelectedValueChanged += m_ValueChangedEventHandler;
				m_MultiRadioButton.AutoTextSize = false;
				m_MultiRadioButton.AutoLayout = false;
				m_MultiRadioButton.Vertical = false;
				m_MultiRadioButton.MaxLabelLength = 0;
				// Layout is fixed and horizontal: AutoLayout and Vertical are off and the margins
				// and offset are set directly instead.
				m_MultiRadioButton.XMargin = 3;
				m_MultiRadioButton.YMargin = 0;
				m_MultiRadioButton.XOffset = 8;
				m_MultiRadioButton.BorderStyle = BorderStyle.None;
				m_MultiRadioButton.BackColor = System.Drawing.SystemColors.Window;
			}

			return m_MultiRadioButton;

		}

		/// <summary>
		/// 編集用リスト機能未使用コンボボックスを生成
		/// </summary>
		/// <returns>編集用リスト機能未使用コンボボックス</returns>
		public TormetoComboBox GetInputComboBox()
		{
			if (m_InputComboBox == null)
			{
				m_InputComboBox = new TormetoComboBox();
				// This combo box accepts free text (DropDown style), so it reports changes on
				// TextChanged, unlike the list combo box.
				m_InputComboBox.TextChanged += m_ValueChangedEventHandler;
				m_InputComboBox.AutoTextSize = false;
				m_InputComboBox.AutoMoveFocus = false;
				m_InputComboBox.InputKeyDelegate = true;
				m_InputComboBox.DropDownStyle = ComboBoxStyle.DropDown;
				m_InputComboBox.MaxDropDownItems = ControlFactory.DropDownItemCount;
			}

			return m_InputComboBox;
		}

		/// <summary>
		/// 日付入力コントロールを生成
		/// </summary>
		/// <returns>日付入力コントロール</returns>
		public TormetoDate GetDateBox()
		{
			if (m_DateBox == null)
			{
				m_DateBox = new TormetoDate();
				m_DateBox.DateChanged += m_ValueChangedEventHandler;
				// Besides DateChanged, the date control raises FixInputDate with FixDateEventArgs,
				// which is routed to the handler given to the constructor.
				m_DateBox.FixInputDate += m_FixInputDateEventHandler;
				m_DateBox.AutoTextSize = false;
				m_DateBox.ReadOnlyButtonVisble = true;
			}

			return m_DateBox;
		}

		/// <summary>
		/// 時刻入力コントロールを生成
		/// </summary>
		/// <returns>時刻入力コントロール</returns>
		public TormetoTime GetTimeBox()
		{
			if (m_TimeBox == null)
			{
				m_TimeBox = new TormetoTime();
				m_TimeBox.TimeChanged += m_ValueChangedEventHandler;
				m_TimeBox.AutoTextSize = false;
			}

			return m_TimeBox;
		}

		/// <summary>
		/// ﾁｪｯｸﾎﾞｯｸｽを生成
		/// </summary>
		/// <returns>ﾁｪｯｸﾎﾞｯｸｽ</returns>
		public TormetoCheckBox GetCheckBox()
		{
			if (m_CheckBox == null)
			{
				m_CheckBox = new TormetoCheckBox();
				// The check box reports changes through CheckedChanged; its background is set to
				// the InactiveCaption system color.
				m_CheckBox.CheckedChanged += m_ValueChangedEventHandler;
				m_CheckBox.AutoSize = false;
				m_CheckBox.AutoTextSize = false;
				m_CheckBox.AutoMoveFocus = false;
				m_CheckBox.InputKeyDelegate = true;
				m_CheckBox.BackColor = System.Drawing.SystemColors.InactiveCaption;
			}

			return m_CheckBox;
		}

		/// <summary>
		/// 期間入力コントロールを生成
		/// </summary>
		/// <returns>期間入力コントロール</returns>
		public TormetoTerm GetTermBox()
		{
			if (m_TermBox == null)
			{
				m_TermBox = new TormetoTerm();
				// The term control reports changes through its own TermChanged event.
				m_TermBox.TermChanged += m_ValueChangedEventHandler;
				m_TermBox.AutoTextSize = false;
			}

			return m_TermBox;
		}

		/// <summary>
		/// ボタンコントロールを生成
		/// </summary>
		/// <returns>ボタンコントロール</returns>
		public TormetoButton GetButton()
		{
			if (m_Button == null)
			{
				m_Button = new TormetoButton();
				// The button is wired to the click handler instead of the value-changed handler.
				m_Button.Click += m_ButtonClickEventHandler;
				m_Button.AutoTextSize = false;
			}

			return m_Button;
		}

		#endregion

		#region Dispose
		/// <summary>
		/// デストラクタ
		/// </summary>
		~ControlFactory()
		{
			// Finalizer path: passes false, so no control is touched and only the disposed flag is
			// set.
			this.Dispose(false);
		}

		/// <summary>
		/// 開放処理の実行本体。
		/// </summary>
		/// <param name="disposing">
		/// true:公開メソッドの呼び出しによる開放処理を行います。
		/// false:デストラクタの呼び出しによる開放処理を行います。
		/// </param>
		private void Dispose(bool disposing)
		{
			// The flag makes repeated calls do nothing; it is set after this block whether or not
			// disposing is true.
			if (!this.m_Disposed)
			{
				//デストラクタからの廃棄では
				//マネージ系は廃棄を行わない
				if (disposing)
				{
					//コントロールの廃棄

					if (m_TextBox != null)
					{
						m_TextBox.Dispose();
						m_TextBox = null;
					}
					if (m_NumberBox != null)
					{
						m_NumberBox.Dispose();
						m_NumberBox = null;
					}
					if (m_MoneyBox != null)
					{
						m_MoneyBox.Dispose();
						m_MoneyBox = null;
					}
					if (m_ComboBox != null)
					{
						m_ComboBox.Dispose();
						m_ComboBox = null;
					}
					if (m_MultiRadioButton != null)
					{
						m_MultiRadioButton.Dispose();
						m_MultiRadioButton = null;
					}
					if (m_InputComboBox != null)
					{
						m_InputComboBox.Dispose();
						m_InputComboBox = null;
					}
					if (m_DateBox != null)
					{
						// The FixInputDate handler is detached before disposal, which happens only
						// on this path and not in DisposeEditingControl.
						m_DateBox.FixInputDate -= m_FixInputDateEventHandler;
						m_DateBox.Dispose();
						m_DateBox = null;
					}
					if (m_TimeBox != null)
					{
						m_TimeBox.Dispose();
						m_TimeBox = null;
					}
					if (m_CheckBox != null)
					{
						m_CheckBox.Dispose();
						m_CheckBox = null;
					}
					if (m_TermBox != null)
					{
						m_TermBox.Dispose();
						m_TermBox = null;
					}
					if (m_Button != null)
					{
						m_Button.Dispose();
						m_Button = null;
					}
				}
			}
			//呼び出し済みであることを記憶
			m_Disposed = true;

		}

		#region IDisposableメンバ

		/// <summary>
		/// オブジェクトが使用しているリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			// Disposes the controls and then suppresses the finalizer, since the managed cleanup
			// has already run.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#endregion

		/// <summary>
		/// GridViewから個別に呼ばれる。<br />
		/// EditingControlの廃棄処理
		/// </summary>
		/// <param name="editingControl">廃棄対象の編集コントロール</param>
		internal void DisposeEditingControl(Control editingControl)
		{
			//コントロールの廃棄

			if ((m_TextBox != null) && (Object.ReferenceEquals(editingControl, m_TextBox)))
			{
				// Matching is by reference, so only a control this factory created is disposed;
				// any other control, or null, passes through every check with no effect.
				m_TextBox.Dispose();
				m_TextBox = null;
			}
			if ((m_NumberBox != null) && (Object.ReferenceEquals(editingControl, m_NumberBox)))
			{
				// Setting the field to null makes the next Get call build and wire a new control.
				m_NumberBox.Dispose();
				m_NumberBox = null;
			}
			if ((m_MoneyBox != null) && (Object.ReferenceEquals(editingControl, m_MoneyBox)))
			{
				m_MoneyBox.Dispose();
				m_MoneyBox = null;
			}
			if ((m_ComboBox != null) && (Object.ReferenceEquals(editingControl, m_ComboBox)))
			{
				m_ComboBox.Dispose();
				m_ComboBox = null;
			}
			if ((m_MultiRadioButton != null) && (Object.ReferenceEquals(editingControl, m_MultiRadioButton)))
			{
				m_MultiRadioButton.Dispose();
				m_MultiRadioButton = null;
			}
			if ((m_InputComboBox != null) && (Object.ReferenceEquals(editingControl, m_InputComboBox)))
			{
				m_InputComboBox.Dispose();
				m_InputComboBox = null;
			}
			if ((m_DateBox != null) && (Object.ReferenceEquals(editingControl, m_DateBox)))
			{
				// Unlike Dispose(true), this branch disposes the date control without first
				// detaching FixInputDate.
				m_DateBox.Dispose();
				m_DateBox = null;
			}
			if ((m_TimeBox != null) && (Object.ReferenceEquals(editingControl, m_TimeBox)))
			{
				m_TimeBox.Dispose();
				m_TimeBox = null;
			}
			if ((m_CheckBox != null) && (Object.ReferenceEquals(editingControl, m_CheckBox)))
			{
				m_CheckBox.Dispose();
				m_CheckBox = null;
			}
			if ((m_TermBox != null) && (Object.ReferenceEquals(editingControl, m_TermBox)))
			{
				m_TermBox.Dispose();
				m_TermBox = null;
			}
			if ((m_Button != null) && (Object.ReferenceEquals(editingControl, m_Button)))
			{
				// Each branch is checked independently, but a single reference can match at most
				// one cached field, because every field holds a separately created instance.
				m_Button.Dispose();
				m_Button = null;
			}
		}
	}
}
