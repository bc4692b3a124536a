/*
 * A square help icon that, when clicked with a non-empty ContentsId, shows one reusable help
 * window beside the button. The window is created on the first such click, sized from the user's
 * roaming profile and placed by AdjustLocation then AdjustBounds against one screen's or all
 * screens' working area. Closing it by the user only hides it. Each time it loses focus its size
 * is saved and a 1 ms timer starts; the tick activates the owner form and hides the window. The
 * button stays square, sized from ControlSizeUnit whenever its handle, font or size changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    public class TormetoHelpButton : PictureBox
    {

        #region フィールド
        /// <summary>
        /// Created in OnHandleCreated; while null, UpdateLayout does nothing.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// Built once on the first qualifying click and reused afterwards; the timer is started
        /// only from this window's Deactivate handler, so it is set whenever the tick runs.
        /// </summary>
        private TormetoHelpWindow m_HelpWindow;
        /// <summary>
        /// Section and entry names under which the help window size is stored in the roaming
        /// profile.
        /// </summary>
        private const string Section = "HelpWindow";
        private const string Entry = "WindowSize";
        #endregion

        #region 公開プロパティ
        /// <summary>
        /// ヘルプのIndexを返します。
        /// </summary>
        [Category("TORMETO")]
        [Description("ヘルプコンテンツのIdを設定します。")]
        [DefaultValue(typeof(string), "")]
        public string ContentsId
        {
            // An empty value makes clicks do nothing beyond the base Click handling.
            get { return m_ContentsId; }
            set { m_ContentsId = value; }
        }
        /// <summary>
        /// Matches the zero margin set in the constructor, so the designer does not serialize it.
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        /// <summary>
        /// When null, window size is neither loaded nor saved.
        /// </summary>
        [Browsable(false)]
        public IClientProcess ClientProcess { get; set; }
        #endregion

        #region 非公開プロパティ
        /// <summary>
        /// ContentsIdの実体
        /// </summary>
        private string m_ContentsId = string.Empty;
        /// <summary>
        /// Started in m_HelpWindow_Deactivate and stopped on its first tick, so each deactivation
        /// produces a single tick.
        /// </summary>
        private System.Windows.Forms.Timer m_WindowsManageTimer = new System.Windows.Forms.Timer();
        #endregion

        #region コンストラクタ
		public TormetoHelpButton()
		{
            // Sets the help image and transparent background before the layout defaults below.
            InitializeComponent();
			Margin = new Padding(0);
			this.AutoSize = false;
            SizeMode = PictureBoxSizeMode.CenterImage;
            this.BackColor = Color.Transparent;
            
            // 説明)
            // 最小化・最大化ボタンがあるフォームから、非モーダルで自フォームを呼出し
            // 自フォームと最小化・最大化ボタンがあるフォームを行き来すると表示順のズレが発生するため、
            // (※ Deactivateイベント内で SetActiveWindow を呼出しても解決しない点を確認済み)
            // 最小化・最大化ボタンがあるフォームで Activate 復帰とみなし表示順を補正する
            m_WindowsManageTimer.Tick += new System.EventHandler(WindowsManageTimer_Tick);
            m_WindowsManageTimer.Interval = 1; // 最小化・最大化ボタンがあるフォームへ戻った事を検知したいだけなので、最短間隔にしておく

        }
        #endregion

        #region イベントハンドラ

        /// <summary>
        /// クリックされた時、ヘルプを表示する。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e)
        {
            // Runs first, so Click subscribers are notified even when no contents are set.
            base.OnClick(e);
            if (string.IsNullOrEmpty(ContentsId))
            {
                return;
            }
            if (m_HelpWindow == null)
            {
                m_HelpWindow = new TormetoHelpWindow();
                m_HelpWindow.FormClosing += new FormClosingEventHandler(m_HelpWindow_FormClosing);
                m_HelpWindow.Deactivate += new EventHandler(m_HelpWindow_Deactivate);
            }
            m_HelpWindow.SetHelpContents(ContentsId);
            // Manual start position keeps the Bounds computed below when the window is first
            // shown; the size is loaded before placement because positioning uses the window's
            // Width and Height.
            m_HelpWindow.StartPosition = FormStartPosition.Manual;
            LoadSettings();
            SetDisplayLocation();

            // A hidden window is shown again with this button as owner; a visible one is only
            // brought forward.
            if (!m_HelpWindow.Visible)
            {
                Cursor = Cursors.WaitCursor;
                m_HelpWindow.Show(this); // Shiftキーで最小化・最大化ボタンが欠ける対策でownedにする
                Cursor = Cursors.Default;
            }
            else
            {
                m_HelpWindow.Activate();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The size unit needs the created handle; UpdateLayout then squares the button right
            // away.
            m_SizeUnit = new ControlSizeUnit(this);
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
            // Changing Width or Height inside UpdateLayout can raise this event again.
            UpdateLayout();
        }
        #endregion

        #region プライベート メソッド

        void m_HelpWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            //閉じずに隠す。
            var helpWindow = sender as TormetoHelpWindow;
            // Only user-initiated closes are turned into a hide, so the same window can be reused;
            // other close reasons close it normally.
            if (helpWindow != null && e.CloseReason == CloseReason.UserClosing)
            {
                helpWindow.Hide();
                e.Cancel = true; // 閉じる処理をキャンセルする
            }
        }
        void m_HelpWindow_Deactivate(object sender, EventArgs e)
        {
            // Stores the size on every loss of focus, so the last user resize is kept even if the
            // window is never closed.
            SaveSettings();

            // 説明)
            // 最小化・最大化ボタンがあるフォームから、非モーダルで自画面(ヘルプ)を呼び出し
            // ヘルプウィンドウがヘルプ呼出し元親ウィンドウの直上には表示されないので直上とするため、自画面を非表示にしてあえて非モーダルにしています。
            // ・最小化・最大化ボタンがあるフォームの呼び出しは、フォームロード時では親子関係を持たせられないので、モーダルの場合、Shiftキーを押下しながらヘルプアイコンをクリックすると、
            //   最小化・最大化ボタンのあるフォームがあった場合、最小化・最大化ボタンが表示されなくなる
            // ・モーダルにする事でヘルプ呼出し元の操作を制約するのが目的だが、「最小化・最大化ボタンがあるフォームは操作可能とする」とのお達しがあったので非モーダルとする
            // ・最小化・最大化ボタンがあるフォームを画面の呼び出し元に指定可能

            // 非モーダルの場合、最小化・最大化ボタンがあるフォームをクリックするとZオーダーが狂う為、補正する
            var timer = m_WindowsManageTimer;
            timer.Start();

        }
        /// <summary>
        /// 最小化・最大化ボタンがあるフォームを基準にするウィンドウの再フォーカス時に
        /// zオーダーなどを整えます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowsManageTimer_Tick(object sender, EventArgs e)
        {
            // Stop first so the correction runs once per deactivation.
            m_WindowsManageTimer.Stop();

            if (m_HelpWindow.Owner != null)
            {
                /**
                 * （説明）
                 * 親ウィンドウをフォーカスした時、親ウィンドウがフォーカスを受ける前に、
                 * ヘルプウィンドウをフォーカスすると自動的に親ウィンドウがフォーカスを受け取ってしまう。
                 * このため、ヘルプウィンドウを非表示にしてフォーカスを受ける事が可能な状態をつくり、
                 * 結果として親ウィンドウがフォーカスを受け取るようにする。
                 */
                m_HelpWindow.Owner.Activate();
            }
            // Hidden whether or not it has an owner; the next click shows it again via Show.
            m_HelpWindow.Hide();
        }

        /// <summary>
        /// レイアウト情報を更新する。
        /// </summary>
        private void UpdateLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }
            // Otherwise the button becomes square with side ControlHeight − 2, e.g. ControlHeight
            // 24 gives a 22×22 button.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                return;//XtraFormでボタンを作ってもここ通る。
            }

            //高さに合わせて正方形に。
            Width = Height = m_SizeUnit.ControlHeight - 2;
        }

        /// <summary>
        /// 画面単体、複数画面各々の表示位置設定を行う
        /// </summary>
        private void SetDisplayLocation()
        {
            // 画面単体もしくは複数画面の動作を分ける
            if (Screen.AllScreens.Length <= 1)
            {
                // With one screen, the primary screen's working area is the only bound.
                SetSingleDisplayLocation();
            }
            else
            {
                SetMultiDisplayLocation();
            }
        }

        /// <summary>
        /// 画面単体の場合の表示位置設定を行う
        /// </summary>
        private void SetSingleDisplayLocation()
        {
            // DisplayのWorkingArea
            var workingArea = Screen.PrimaryScreen.WorkingArea;
            // ヘルプ画面のBounds
            var formBounds = m_HelpWindow.Bounds;

            // フォーム位置の調整
            AdjustLocation(workingArea, ref formBounds);

            // フォームサイズの調整
            AdjustBounds(workingArea, ref formBounds);

            // ヘルプ画面のBoundsを変更する
            if (m_HelpWindow.Bounds != formBounds)
            {
                // Bounds is assigned only when something changed.
                m_HelpWindow.Bounds = formBounds;
            }
  
        }

        /// <summary>
        /// 画面複数の表示位置設定を行う
        /// 共通で使用するWorkingAreaは、表示マニアの時に取得できるWorkingAreaを  
        /// Top = MIN( 各々のWorkingArea.Top )
        /// Left = MIN( 各々のWorkingArea.Left )
        /// Bottom = MAX( 各々のWorkingArea.Bottom )
        /// Right = MAX( 各々のWorkingArea.Right )
        /// の順序で計算して使用する
        /// </summary>
        private void SetMultiDisplayLocation()
        {
            // 全体のWorkingArea
            var workingArea = GetWorkingAreaInMultiScreens();
            // ヘルプ画面のBounds
            var formBounds = m_HelpWindow.Bounds;

            // フォーム位置の調整
            AdjustLocation(workingArea, ref formBounds);

            // フォームサイズの調整
            AdjustBounds(workingArea, ref formBounds);

            // 保存されているBoundsを含むスクリーンが存在して、かつ、そのスクリーンが1画面のみ所属しているなら、スクリーン単独の調整を行う
            var helpFormBounds = formBounds;
            // After fitting into the union of all screens, this finds which screens the result
            // overlaps.
            var screens = Array.FindAll(Screen.AllScreens, screen => screen.WorkingArea.IntersectsWith(helpFormBounds));
            // Exactly one overlapped screen means the window is refitted to that screen alone;
            // with zero or several, the union-based bounds stay.
            if (screens.Length == 1)
            {
                workingArea = screens[0].WorkingArea;

                // スクリーン単体として、フォーム位置の調整
                AdjustLocation(workingArea, ref formBounds);

                // スクリーン単体として、 フォームサイズの調整
                AdjustBounds(workingArea, ref formBounds);
            }

            // ヘルプ画面のBoundsを変更する
            if (m_HelpWindow.Bounds != formBounds)
            {
                m_HelpWindow.Bounds = formBounds;
            }
        }

        /// <summary>
        /// 適用先のWorkingAreaを取得する。
        /// </summary>
        /// <returns></returns>
        private Rectangle GetWorkingAreaInMultiScreens()
        {
            // 開始位置が最大値になる事があり得ないと考える
            var topLeft = new Point(10000, 10000);
            // topLeft starts at 10000 so any screen's smaller coordinate replaces it; bottomRight
            // starts at 0 and takes the largest right and bottom edges.
            var bottomRight = new Point(0, 0);
            foreach (Screen screen in Screen.AllScreens)
            {
                // Left
                if (screen.WorkingArea.X < topLeft.X)
                {
                    topLeft.X = screen.WorkingArea.X;
                }
                // Top
                if (screen.WorkingArea.Y < topLeft.Y)
                {
                    topLeft.Y = screen.WorkingArea.Y;
                }
                // Right
                if (bottomRight.X < screen.WorkingArea.Right)
                {
                    bottomRight.X = screen.WorkingArea.Right;
                }
                // Bottom
                if (bottomRight.Y < screen.WorkingArea.Bottom)
                {
                    bottomRight.Y = screen.WorkingArea.Bottom;
                }
            }
            // E.g. screens (0,0,1920×1040) and (1920,0,1280×984) give (0,0) to (3200,1040), a
            // 3200×1040 area.
            return new Rectangle(topLeft, new Size((bottomRight.X - topLeft.X), (bottomRight.Y - topLeft.Y)));
        }

        /// <summary>
        /// 表示位置を調整する
        /// </summary>
        /// <returns></returns>
        private void AdjustLocation(Rectangle workingArea, ref Rectangle formBounds)
        {
            // このボタンが表示されている位置
            var buttonBounds = RectangleToScreen(ClientRectangle);

            // ヘルプ画面のTopを起点とした表示ができなければ、ヘルプ画面のBottomを起点とした表示にする
            if (buttonBounds.Bottom + formBounds.Height < workingArea.Bottom)
            {
                // E.g. working-area bottom 1040, button at 880–900, window height 480: 900+480
                // does not fit below, but 480 < 880 fits above, so top becomes 400.
                formBounds.Location = new Point(buttonBounds.Left, buttonBounds.Bottom);
            }
            // ヘルプ画面のBottomを起点とした表示ができなければ、ヘルプ画面のTopを起点とした表示にする
            else if (formBounds.Height < buttonBounds.Top - workingArea.Top)
            {
                formBounds.Location = new Point(buttonBounds.Left, buttonBounds.Top - formBounds.Height);
            }
            // それ以外の場合
            else
            {
                // ボタンのTopとBottomの位置を元に、ボタンを表示する画面の上半分か下半分かを判定する
                int workingAreaTopToButtonTop = buttonBounds.Top;
                // Neither side fits: the window goes below the button when there is more room
                // under it, otherwise it is pinned to the working-area top; the right and left
                // clamps then keep it horizontally inside.
                int buttonBottomToWorkingAraBottom = workingArea.Bottom - buttonBounds.Bottom;

                // E.g. button top 300 and 600 below its bottom: 300 < 600, so the window opens
                // below.
                if (workingAreaTopToButtonTop < buttonBottomToWorkingAraBottom)
                {
                    // 画面の下半分の場合、ボタン下方に表示する
                    formBounds.Location = new Point(buttonBounds.Left, buttonBounds.Bottom);
                }
                else
                {
                    // 画面の上半分の場合、ボタンよりも上方に表示する
                    formBounds.Location = new Point(buttonBounds.Left, workingArea.Top);
                }
            }

            // ヘルプ画面のRightが画面からはみ出す場合
            if (workingArea.Right < formBounds.Right)
            {
                // ヘルプ画面のRightを基準に左に寄せる
                formBounds.Location = new Point(workingArea.Right - formBounds.Width, formBounds.Top);
            }
            // ヘルプ画面のLeftが画面からはみ出す場合
            if (formBounds.Left < workingArea.Left)
            {
                // ヘルプ画面のLeftを基準に右に寄せる
                formBounds.Location = new Point(workingArea.Left, formBounds.Top);
            }
        }

        /// <summary>
        /// 表示サイズを調整する
        /// ※ ヘルプ画面が表示されているWorkingAreaのサイズは全体のWorkingAreaよりも小さい事が前提のサイズ調整
        /// </summary>
        /// <returns></returns>
        private void AdjustBounds(Rectangle workingArea, ref Rectangle formBounds)
        {
            // 幅を調整する
            if (workingArea.Width < formBounds.Width)
            {
                // 画面がWorkingWindowにおきるならWindowを小さくして対応(目に入った時だけ反映)
                formBounds.Width = workingArea.Width;
            }

            // このボタンが表示されている位置
            var buttonBounds = RectangleToScreen(ClientRectangle);

            // 高さを調整する
            if (workingArea.Bottom < formBounds.Bottom)
            {
                // Too tall for the area: the height is cut to the space under the button, e.g.
                // bottom 1040 with button bottom 700 gives 340.
                formBounds.Height = workingArea.Bottom - buttonBounds.Bottom;
            }
            else if (formBounds.Top < buttonBounds.Top && buttonBounds.Top < formBounds.Bottom)
            {
                // A window whose vertical span covers the button's top is shortened to end at the
                // button's top, so it does not cover the button.
                formBounds.Height = buttonBounds.Top - formBounds.Top;
            }
        }

        private void LoadSettings()
        {
            if (ClientProcess == null)
            {
                return;
            }
            if (m_HelpWindow == null)
            {
                return;
            }

            // Each load opens and disposes its own profile instance.
            using (var settings = ProfileSettings.CreateRoamingUserProfile(ClientProcess))
            {
                Size size = settings.Sections[Section].Entries[Entry].GetSize();
                // No stored size falls back to 350×480.
                if (size == Size.Empty)
                {
                    size = new Size(350, 480);
                }
                // Setting Size here happens before SetDisplayLocation reads Bounds.
                m_HelpWindow.Size = size;
            }
        }

        private void SaveSettings()
        {
            if (ClientProcess == null)
            {
                return;
            }
            // Also opened per call; called on every Deactivate of the help window.
            using (var settings = ProfileSettings.CreateRoamingUserProfile(ClientProcess))
            {
                settings.Sections[Section].Entries[Entry].SetSize(m_HelpWindow.Size);
            }
        }

        #endregion


        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			// Only on explicit disposal are the contained components released.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// this
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Image = global::TORMETO.Controls.Properties.Resources.HelpMark;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
