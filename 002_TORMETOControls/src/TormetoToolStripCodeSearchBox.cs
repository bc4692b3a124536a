/*
 * Hosts a TormetoCodeSearchBox on a ToolStrip and re-raises its input as three events: text
 * changes as SearchCodeChanged, Enter or the box's start-search event as SearchRequested, and F8
 * or the advanced button as ClickAdvancedSearch. Handlers are attached when the base class
 * subscribes to the hosted control. They are kept in queues so that unsubscribing detaches the
 * same delegates in the same order. A balloon ToolTip shows messages under the box. A timer
 * started by the tooltip's Popup event hides it after AutoPopDelay, or when the box moves on
 * screen. Raising any of the three events also hides it first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;



namespace TORMETO.Controls
{
	/// <summary>
	/// コード検索を行うためのToolStripItemを表します。
	/// </summary>
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip),
		ToolboxBitmap(typeof(TextBox))]
	public class TormetoToolStripCodeSearchBox : ToolStripControlHost
	{
		#region コンストラクタ

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public TormetoToolStripCodeSearchBox()
			: base(new TormetoCodeSearchBox())
		{
			// InitializeComponent has to run before InitializePopup, because the tooltip and timer
			// are created inside the components container it builds.
			InitializeComponent();
			InitializePopup();
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="container"><see cref="IContainer"/>インターフェイスを提供する新しいコンポーネントコレクション。</param>
		public TormetoToolStripCodeSearchBox(IContainer container)
			: base(new TormetoCodeSearchBox())
		{
			// Adding the item to the supplied container ties its disposal to that container.
			container.Add(this);
			InitializeComponent();
			InitializePopup();
		}

		#endregion

		#region イベント

		/// <summary>
		/// 検索するコードの内容が変更されたときに発生します。
		/// </summary>
		[Category("TORMETO"), Description("検索するコードの内容が変更されたときに発生するイベントです。")]
		public event EventHandler SearchCodeChanged;
		/// <summary>
		/// コード検索が要求されたときに発生します。
		/// </summary>
		[Category("TORMETO"), Description("コード検索が要求されたときに発生するイベントです。")]
		public event EventHandler SearchRequested;
		/// <summary>
		/// 詳細検索ボタンがクリックされたときに発生します。
		/// </summary>
		[Category("TORMETO"), Description("詳細検索ボタンがクリックされたときに発生するイベントです。")]
		public event EventHandler<CancelEventArgs> ClickAdvancedSearch;

		#endregion

		#region プロパティ

		/// <summary>
		/// コード入力ボックスを表す<see cref="TormetoSearchBox">TormetoSearchBox</see>クラスの値を取得します。
		/// </summary>
		[Browsable(false)]
		public TormetoSearchBox SearchBox
		{
			get
			{
				// The as-cast yields null instead of throwing when the hosted control is of
				// another type; SearchCode and the popup methods treat that null as nothing to do.
				TormetoCodeSearchBox codeSearchBox = Control as TormetoCodeSearchBox;
				if (codeSearchBox == null)
				{
					//デザイナーの動作防止 動作確認済み
					return null;
				}
				return codeSearchBox.SearchBox;
			}
		}

		/// <summary>
		/// 検索するコードの内容取得または設定する値を取得または設定します
		/// </summary>
		[Browsable(false)]
		public string SearchCode
		{
			get
			{
				TormetoSearchBox searchBox = SearchBox;
				if (searchBox == null)
				{
					return null;
				}
				return searchBox.Text;
			}
			set
			{
				TormetoSearchBox searchBox = SearchBox;
				if (searchBox == null)
				{
					return;
				}
				if (searchBox.Text != value)
				{
					searchBox.Text = value;
				}
			}
		}

		/// <summary>
		/// コード入力ボックスのテキスト入力幅を取得または設定します。
		/// </summary>
		[Category("PCA表示"), DefaultValue(26)]
		public int SearchBoxTextWidth
		{
			get
			{
				// This direct cast throws InvalidCastException for another hosted control type,
				// unlike SearchBox, which returns null.
				return ((TormetoCodeSearchBox)Control).SearchBoxTextWidth;
			}
			set
			{
				((TormetoCodeSearchBox)Control).SearchBoxTextWidth = value;
			}
		}

		/// <summary>
		/// 詳細検索ボタンの表示・非表示を取得または設定します。
		/// </summary>
		[Category("PCA表示"), DefaultValue(true)]
		public bool AdvancedButtonVisible
		{
			get
			{
				return ((TormetoCodeSearchBox)Control).AdvancedButtonVisible;
			}
			set
			{
				((TormetoCodeSearchBox)Control).AdvancedButtonVisible = value;
			}
		}

		/// <summary>
		/// フォーカスの有無。
		/// </summary>
		public override bool Selected
		{
			get
			{
				if (Control == null)
				{
					return false;
				}
				// ContainsFocus is also true when a child, such as the inner search box, has
				// focus, so the item counts as selected while the user types.
				return Control.ContainsFocus;
			}
		}

		#endregion

		#region メソッド

		/// <summary>
		/// コードを使用して検索を実行します。
		/// </summary>
		public void PerformSearch()
		{
			var searchBox = SearchBox;
			if (searchBox != null)
			{
				// Focus and SelectAll run before the box's own search, so the whole code is
				// selected once the search finishes.
				searchBox.Focus();
				searchBox.SelectAll();
				searchBox.PerformSearch();
			}
		}

		/// <summary>
		/// テキストをポップアップ表示します。
		/// </summary>
		/// <param name="text"></param>
		public void ShowPopupMessage(string text)
		{
			ShowPopup(text);
		}

		/// <summary>
		/// キーボードフォーカスを指定のコントロールに移動。
		/// </summary>
		/// <param name="focusTarget"></param>
		public void Focus(Control focusTarget)
		{
			// A target is recorded only when none is pending and the item is not in the overflow
			// menu.
			if (m_FocusTarget == null && !IsOnOverflow)
			{
				this.Focus();
				// Focusing the box raises its GotFocus handler, which clears m_FocusTarget. The
				// target is therefore assigned after the focus call, and only if focus really
				// reached the box.
				if (SearchBox.ContainsFocus)
				{
					m_FocusTarget = focusTarget;
				}
			}
		}

		#endregion

		#region プライベートメソッド

		// 通知用ポップアップを初期化する。
		private void InitializePopup()
		{
			// Both objects are owned by components, so Dispose releases them together with the
			// item.
			m_NotifyPopup = new ToolTip(components);
			m_PopupTimer = new Timer(components);
			m_NotifyPopup.ToolTipTitle = "コード検索";
			m_NotifyPopup.IsBalloon = true;
			m_NotifyPopup.ToolTipIcon = ToolTipIcon.Info;
			if (SearchBox != null)
			{
				m_NotifyPopup.SetToolTip(SearchBox, "バグ回避");
			}
			// The tooltip stays inactive until ShowPopup, so hovering over the box shows nothing.
			m_NotifyPopup.Active = false;

			m_NotifyPopup.Popup += NotifyTooltip_Popup;
			m_PopupTimer.Tick += PopupTimer_TimerTick;
		}

		// ポップアップ表示
		private void ShowPopup(string text)
		{
			// While a popup is up, further messages are dropped rather than replacing it.
			if (m_PopupShown)
			{
				//表示済みの場合何もしない
				return;
			}

			TormetoSearchBox searchbox = SearchBox;
			if (searchbox == null)
			{
				//デザイナー対策
				return;
			}

			m_NotifyPopup.Active = true;
			// The balloon appears 20 pixels right of the box's left edge and just below its bottom
			// edge (y equals Height), and lasts AutoPopDelay milliseconds.
			m_NotifyPopup.Show(text, searchbox, 20, searchbox.Height,m_NotifyPopup.AutoPopDelay);
		}

		// ポップアップ非表示
		private void HidePopup()
		{
			// After disposal, the tooltip and timer are left alone, but the state fields below are
			// still reset.
			if (!IsDisposed)
			{
				TormetoSearchBox searchBox = SearchBox;
				if (searchBox != null)
				{
					m_NotifyPopup.Hide(searchBox);
				}
				m_NotifyPopup.Active = false;
				m_PopupTimer.Stop();
			}
			// Clearing the elapsed time, the shown flag and the cached position lets the next
			// popup start from zero.
			m_PopupErapsedTime = 0;
			m_PopupShown = false;
			m_LocationCache = Point.Empty;
		}

		#region コード入力ボックスのEventHandler

		private void SearchBox_TextChagned(object sender, EventArgs e)
		{
			OnSearchCodeChanged(e);
		}

		private void SearchBox_ReturnPress(object sender, EventArgs e)
		{
			OnSearchRequested(e);
		}
		private void SearchBox_F8Press(object sender, EventArgs e)
		{
			// Subscribers may set Cancel; when they do, the box text is selected again.
			CancelEventArgs arg = new CancelEventArgs();
			OnClickAdvancedSearch(arg);
			if (arg.Cancel)
			{
				if (SearchBox != null)
				{
					SearchBox.SelectAll();
				}
			}
		}

		private void SearchBox_StartSearch(object sender, EventArgs e)
		{
			OnSearchRequested(e);
		}

		private void SearchBox_StopSearch(object sender, EventArgs e)
		{
		}

		#endregion
		#region コードサーチボックスのEventHandler

		private void CodeSearchBox_ClickAdvancedSearch(object sender, CancelEventArgs e)
		{
			OnClickAdvancedSearch(e);
		}

		#endregion
		/// <summary>
		/// Any focus change of the inner box drops the pending Escape/Down target.
		/// </summary>
		private void SearchBox_GotFocus(object sender, EventArgs e)
		{
			m_FocusTarget = null;
		}
		private void SearchBox_LostFocus(object sender, EventArgs e)
		{
			m_FocusTarget = null;
		}

		private void PopupTimer_TimerTick(object sender, EventArgs e)
		{
			// Elapsed time grows by one Interval per tick. For example, with a 100 ms Interval and
			// a 5000 ms AutoPopDelay, the 50th tick reaches 5000 and hides the popup.
			m_PopupErapsedTime += m_PopupTimer.Interval;
			if (!IsDisposed)
			{
				bool locationChaged = false;

				Point currentLocation = Point.Empty;
				var searchBox = SearchBox;
				if (searchBox != null)
				{
					// This value is only compared with the previous tick's value, so moving the
					// form or toolbar also counts as a location change.
					currentLocation = searchBox.PointToScreen(searchBox.Location);
				}
				// The first tick after Popup only records a position, because Popup resets the
				// cache to Empty.
				if (m_LocationCache != Point.Empty && m_LocationCache != currentLocation)
				{
					locationChaged = true;
				}
				m_LocationCache = currentLocation;
				if (m_NotifyPopup.AutoPopDelay <= m_PopupErapsedTime || locationChaged)
				{
					HidePopup();
				}
			}
		}

		private void NotifyTooltip_Popup(object sender, PopupEventArgs e)
		{
			// The timer starts when the balloon actually pops up, not when Show is called, so the
			// elapsed time counts from the visible popup.
			m_PopupTimer.Start();
			m_PopupShown = true;
			m_LocationCache = Point.Empty;
		}

		#endregion

		#region イベントハンドラ処理

		/// <summary>
		/// PCAコード検索ボックスのサイズを計算します。
		/// </summary>
		/// <param name="constrainingSize">親コンテナのサイズ。</param>
		/// <returns>ボックスの計算サイズ。</returns>
		public override Size GetPreferredSize(Size constrainingSize)
		{
			return base.GetPreferredSize(constrainingSize);
		}

		protected override void SetBounds(Rectangle bounds)
		{
			base.SetBounds(bounds);
		}

		/// <summary>
		/// イベント <see cref="E:System.Windows.Forms.Control.Enter">
		/// Enter
		/// </see> を発生させます。
		/// </summary>
		/// <param name="e">
		/// イベントのデータを格納している
		/// <see cref="T:System.EventArgs">EventArgs</see>。
		/// </param>
		protected override void OnEnter(EventArgs e)
		{
			// Entering or leaving the item cancels any pending focus target, just as the inner
			// box's focus handlers do.
			base.OnEnter(e);
			m_FocusTarget = null;
		}
		/// <summary>
		/// 	イベント <see cref="E:System.Windows.Forms.Control.Leave">
		/// Leave
		/// </see> を発生させます。
		/// </summary>
		/// <param name="e">
		/// イベントのデータを格納している <see cref="T:System.EventArgs">EventArgs</see>。
		/// </param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			m_FocusTarget = null;
		}

		/// <summary>
		/// コマンドキーを処理します。
		/// </summary>
		/// <param name="m">プロセスされるメッセージ</param>
		/// <param name="keyData">プロセスされるキー</param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			//Escキーの処理
			if (keyData == Keys.Escape)
			{
				//フォーカス移動先が設定ずみの場合移動
				if (m_FocusTarget != null)
				{
					// Escape with a recorded target returns focus there and consumes the key.
					// Without a target, Escape falls through to base processing.
					m_FocusTarget.Focus();
					m_FocusTarget = null;
					return true;
				}
			}
			//下キーの処理
			else if (keyData == Keys.Down)
			{
				//フォーカス移動先が設定ずみの場合移動
				if (m_FocusTarget != null)
				{
					// Down with a target moves focus back the same way as Escape.
					m_FocusTarget.Focus();
					m_FocusTarget = null;
				}
				else
				{
					// Without a target, an Escape keystroke is queued instead. Any exception from
					// SendKeys.Send is ignored.
					try
					{
						SendKeys.Send("{ESC}");
					}
					catch
					{
					}
				}
				// Down is consumed in both branches, so it never reaches the base handler or the
				// box.
				return true;
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		/// <summary>
		/// <see cref="P:System.Windows.Forms.ToolStripItem.Control">Control</see>
		/// プロパティ以外のコントロールを操作する場合、<see cref="T:System.Windows.Forms.ToolStripItem">ToolStripItem</see>
		/// のインスタンスを作成するのに使用するコントロール作成プロセス中に呼び出されます
		/// </summary>
		/// <param name="control">
		/// <see cref="T:System.Windows.Forms.ToolStripItem">ToolStripItem</see>を配置するコントロール。
		/// </param>
		protected override void OnSubscribeControlEvents(Control control)
		{
			base.OnSubscribeControlEvents(control);

			// The cast throws if the hosted control is not a TormetoCodeSearchBox, so the later
			// as-check never sees a different type.
			TormetoSearchBox search = ((TormetoCodeSearchBox)control).SearchBox;
			//サブスクライブ
			if (search != null)
			{
				//テキスト変更
				EventHandler evt = new EventHandler(SearchBox_TextChagned);
				// The seven handlers are queued in this exact order, and
				// OnUnsubscribeControlEvents dequeues them in the same order. Any change here must
				// be made there too.
				search.TextChanged += evt;
				m_SubscribedEvents.Enqueue(evt);
				//Enter押下
				evt = new EventHandler(SearchBox_ReturnPress);
				search.ReturnPress += evt;
				m_SubscribedEvents.Enqueue(evt);
				//F8キー押下
				evt = new EventHandler(SearchBox_F8Press);
				search.F8Press += evt;
				m_SubscribedEvents.Enqueue(evt);
				//検索開始
				evt = new EventHandler(SearchBox_StartSearch);
				search.StartSearch += evt;
				m_SubscribedEvents.Enqueue(evt);
				//検索終了
				evt = new EventHandler(SearchBox_StopSearch);
				search.StopSearch += evt;
				m_SubscribedEvents.Enqueue(evt);
				//フォーカスゲット
				evt = new EventHandler(SearchBox_GotFocus);
				search.GotFocus += evt;
				m_SubscribedEvents.Enqueue(evt);
				//フォーカスロスト
				evt = new EventHandler(SearchBox_LostFocus);
				search.LostFocus += evt;
				m_SubscribedEvents.Enqueue(evt);
			}

			// The advanced-search handler has a different delegate type, so it has its own queue.
			TormetoCodeSearchBox c = control as TormetoCodeSearchBox;
			if (c != null)
			{
				EventHandler<CancelEventArgs> evt = new EventHandler<CancelEventArgs>(CodeSearchBox_ClickAdvancedSearch);
				c.ClickAdvancedSearch += evt;
				m_SubscribedCancelEvents.Enqueue(evt);
			}
		}
		/// <summary>
		/// <see cref="P:System.Windows.Forms.ToolStripItem.Control">Control</see>
		/// プロパティ以外のコントロールを操作する場合、<see cref="T:System.Windows.Forms.ToolStripItem">ToolStripItem</see>
		/// のインスタンスを破棄するのに使用するコントロール作成プロセス中に呼び出されます。
		/// </summary>
		/// <param name="control">
		/// <see cref="T:System.Windows.Forms.ToolStripItem">ToolStripItem</see>
		/// を配置するコントロール。
		/// </param>
		protected override void OnUnsubscribeControlEvents(Control control)
		{
			base.OnUnsubscribeControlEvents(control);
			TormetoSearchBox search = ((TormetoCodeSearchBox)control).SearchBox;
			//サブスクライブ解除
			if (search != null)
			{
				// Each Dequeue must match the enqueue order above. Queue.Dequeue throws
				// InvalidOperationException when the queue is empty, so this relies on a prior
				// subscription for the control.
				EventHandler evt = m_SubscribedEvents.Dequeue();
				search.TextChanged -= evt;
				evt = m_SubscribedEvents.Dequeue();
				search.ReturnPress -= evt;
				evt = m_SubscribedEvents.Dequeue();
				search.F8Press -= evt;
				evt = m_SubscribedEvents.Dequeue();
				search.StartSearch -= evt;
				evt = m_SubscribedEvents.Dequeue();
				search.StopSearch -= evt;
				evt = m_SubscribedEvents.Dequeue();
				search.GotFocus -= evt;
				evt = m_SubscribedEvents.Dequeue();
				search.LostFocus -= evt;
			}
			TormetoCodeSearchBox c = control as TormetoCodeSearchBox;
			if (c != null)
			{
				EventHandler<CancelEventArgs> evt = m_SubscribedCancelEvents.Dequeue();
				c.ClickAdvancedSearch -= evt;
			}
		}

		#endregion

		#region イベント発生メソッド

		/// <summary>
		/// 検索するコードの内容が変更されたときに発生します。
		/// </summary>
		/// <param name="e">イベントが発生したときのイベントデータを格納しているオブジェクト。</param>
		protected void OnSearchCodeChanged(EventArgs e)
		{
			// Each of the three raise methods first hides an open popup, so a message disappears
			// as soon as the user edits, searches or opens the advanced search.
			if (m_PopupShown)
			{
				HidePopup();
			}
			if (SearchCodeChanged != null)
			{
				SearchCodeChanged(this, e);
			}
		}

		/// <summary>
		/// コード検索が要求されたときに発生します。
		/// </summary>
		/// <param name="e">イベントが発生したときのイベントデータを格納しているオブジェクト。</param>
		protected void OnSearchRequested(EventArgs e)
		{
			if (m_PopupShown)
			{
				HidePopup();
			}
			// SearchBox is used without a null check here, so this path needs the hosted control
			// to be a TormetoCodeSearchBox.
			SearchBox.Complete();
			// Complete runs on the box before its text is selected and subscribers are notified.
			SearchBox.SelectAll();
			if (SearchRequested != null)
			{
				SearchRequested(this, e);
			}
		}

		/// <summary>
		/// 詳細検索ボタンがクリックされたときに発生します。
		/// </summary>
		/// <param name="e">イベントが発生したときのイベントデータを格納しているオブジェクト。</param>
		protected void OnClickAdvancedSearch(CancelEventArgs e)
		{
			if (m_PopupShown)
			{
				HidePopup();
			}
			if (ClickAdvancedSearch != null)
			{
				ClickAdvancedSearch(this, e);
			}
		}

		#endregion

		#region 終了処理

		/// <summary>
		/// <see cref="System.Windows.Forms.ToolStripControlHost">ToolStripControlHost</see>
		/// が使用しているすべてのリソースを解放します。
		/// </summary>
		/// <param name="disposing">
		/// <see langword="true"></see> アンマネージリソースとマネージリソースを解放する場合。
		/// <see langword="false"></see> アンマネージリソースのみを解放する場合。
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// components holds the tooltip and timer, so disposing it also stops the timer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region デザイナーメソッド

		/// <summary>
		/// デザイナー必須のメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		#region メンバ変数

		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private IContainer components;
		/// <summary>
		/// コード入力ボックスに登録したイベントハンドラのキュー。
		/// </summary>
		private Queue<EventHandler> m_SubscribedEvents =
			new System.Collections.Generic.Queue<EventHandler>();
		/// <summary>
		/// コードサーチボックスに登録したイベントハンドラのキュー。
		/// </summary>
		private Queue<EventHandler<CancelEventArgs>> m_SubscribedCancelEvents =
			new Queue<EventHandler<CancelEventArgs>>();
		/// <summary>
		/// 通知用ポップアップウィンドウ。
		/// </summary>
		private ToolTip m_NotifyPopup;
		/// <summary>
		/// 通知用ポップアップの自動削除のためのタイマー。
		/// </summary>
		private Timer m_PopupTimer;
		/// <summary>
		/// ポップアップが表示されているかどうか。
		/// </summary>
		private bool m_PopupShown = false;
		/// <summary>
		/// ポップアップ表示開始からの経過時間。
		/// </summary>
		private int m_PopupErapsedTime = 0;
		/// <summary>
		/// ポップアップ検知用にTimerでチェックしている座標。
		/// </summary>
		private Point m_LocationCache;
		/// <summary>
		/// [Escape]が押下された際にフォーカスを移す対象のコントロール。
		/// </summary>
		private Control m_FocusTarget;
		#endregion

	}
}
