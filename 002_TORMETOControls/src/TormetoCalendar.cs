/*
 * A borderless drop-down form that hosts a CalendarView, a caption, and four buttons that move the
 * view by a year or a month. The view's events drive the form. ChangeDisplay rewrites the caption.
 * A single click only stores the date. A double click or Enter stores the date and closes with OK,
 * and Esc closes with Cancel. SelectedDateTime and the two limit properties pass straight through
 * to the view. Each time the form is shown, DialogResult is reset and the view is refreshed and
 * focused. UpdateLayout derives every size from ControlSizeUnit and runs on construction, on load
 * and on font change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// TormetoDate のドロップダウンで表示するカレンダーです（CalendarView を載せたフォーム）。
    /// 日付をダブルクリックするか Enter キーで選ぶと DialogResult.OK で閉じ、Esc キーで DialogResult.Cancel で閉じます。
    /// </summary>
    [ToolboxItem(false)]
    public class TormetoCalendar : Form
    {
        #region フィールド

        private CalendarView m_View;
        private Label m_Caption;
        private Button m_PreYear;
        private Button m_PreMonth;
        private Button m_NextMonth;
        private Button m_NextYear;
        /// <summary>
        /// Read only in UpdateCaption, so a change takes effect the next time the view raises
        /// ChangeDisplay.
        /// </summary>
        private CalendarStyle m_PanelCalendarStyle = CalendarStyle.Seireki;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TormetoCalendar クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoCalendar()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.KeyPreview = true;
            this.Text = string.Empty;
            // The dark back colour shows only in the 1-pixel gap that UpdateLayout leaves around
            // the children, so it serves as the frame of this borderless form.
            this.BackColor = SystemColors.ControlDark;

            m_View = new CalendarView();
            m_Caption = new Label { TextAlign = ContentAlignment.MiddleCenter, BackColor = SystemColors.Control };
            // Each navigation button moves the view by one year or one month. CreateButton also
            // sends focus back to the view afterwards.
            m_PreYear = CreateButton("《", (s, e) => m_View.MovePreYear());
            m_PreMonth = CreateButton("＜", (s, e) => m_View.MovePreMonth());
            m_NextMonth = CreateButton("＞", (s, e) => m_View.MoveNextMonth());
            m_NextYear = CreateButton("》", (s, e) => m_View.MoveNextYear());

            // The caption is rebuilt from the year and month the view reports, so it always
            // matches the page the view shows.
            m_View.ChangeDisplay += (s, e) => this.UpdateCaption(e.Year, e.Month);
            // A single click only changes the selection and keeps the form open.
            m_View.CalendarDateClick += (s, e) => this.SelectedDateTime = e.Date;
            // A double click and Enter close the form the same way: CloseWith stores the date
            // before setting OK.
            m_View.CalendarDateDoubleClick += (s, e) => this.CloseWith(e.Date, DialogResult.OK);
            m_View.CalendarDateSelectedByEnterKey += (s, e) => this.CloseWith(e.Date, DialogResult.OK);

            this.Controls.AddRange(new Control[] { m_View, m_Caption, m_PreYear, m_PreMonth, m_NextMonth, m_NextYear });
            // Sizes the form with the font it has at construction. OnLoad and OnFontChanged repeat
            // this once the final font is known.
            this.UpdateLayout();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 見出しの年の表示方法（西暦・和暦）。
        /// </summary>
        public CalendarStyle PanelCalendarStyle
        {
            get { return m_PanelCalendarStyle; }
            set { m_PanelCalendarStyle = value; }
        }

        /// <summary>
        /// 選べる最小の日付。
        /// </summary>
        public DateTime MinimumLimitDate
        {
            // The view's limits are nullable. An unset limit is reported here as DateTime.MinValue
            // or DateTime.MaxValue.
            get { return m_View.MinimumLimitDate ?? DateTime.MinValue; }
            set { m_View.MinimumLimitDate = value; }
        }

        /// <summary>
        /// 選べる最大の日付。
        /// </summary>
        public DateTime MaxLimitDate
        {
            get { return m_View.MaxLimitDate ?? DateTime.MaxValue; }
            set { m_View.MaxLimitDate = value; }
        }

        /// <summary>
        /// 選択している日付。
        /// </summary>
        public DateTime SelectedDateTime
        {
            // With no date selected in the view, Today is returned, so callers cannot tell "no
            // selection" from today.
            get { return m_View.SelectDateTime ?? DateTime.Today; }
            set { m_View.SelectDateTime = value; }
        }

        /// <summary>
        /// カレンダーに表示する休日。
        /// </summary>
        public BEHolidayCollection HolidayCollection
        {
            get { return m_View.Holidays; }
            set { m_View.Holidays = value; }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// 表示のたびに選択状態を初期化します。
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                // A DialogResult left over from an earlier showing would otherwise still be
                // visible to the caller on this showing.
                this.DialogResult = DialogResult.None;
                // CalendarView は表示されるときに選択日の月を表示する
                m_View.Visible = false;
                m_View.Visible = true;
                // Focus goes to the view so that arrow keys and Enter work right away.
                m_View.Focus();
            }
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// 表示の前に大きさを確定します。
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.UpdateLayout();
        }

        /// <summary>
        /// Esc キーで選ばずに閉じます。
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // A date picked earlier by a single click is still held in SelectedDateTime after
                // Esc.
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// フォントに合わせて配置します。
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.UpdateLayout();
        }

        #endregion

        #region 内部処理

        private Button CreateButton(string text, EventHandler click)
        {
            // TabStop is off, so Tab never stops on the navigation buttons. The second handler
            // returns focus to the view after the move.
            Button button = new Button { Text = text, TabStop = false, FlatStyle = FlatStyle.System };
            button.Click += click;
            button.Click += (s, e) => m_View.Focus();
            return button;
        }

        private void CloseWith(DateTime date, DialogResult result)
        {
            // The date is stored before DialogResult and Close, so a caller that reads
            // SelectedDateTime after the dialog returns sees the chosen date.
            this.SelectedDateTime = date;
            this.DialogResult = result;
            this.Close();
        }

        private void UpdateCaption(int year, int month)
        {
            // Western style gives "<year>年 <month>月". Japanese-era style replaces the year with
            // the era name and era year of the first day of that month, as given by
            // WarekiDateInfo.
            string yearText = year + "年";
            if (m_PanelCalendarStyle == CalendarStyle.Wareki)
            {
                DateTime first = new DateTime(year, month, 1);
                yearText = WarekiDateInfo.Instance.GetName(first) + WarekiDateInfo.Instance.GetYear(first) + "年";
            }
            m_Caption.Text = string.Format("{0} {1}月", yearText, month);
        }

        private void UpdateLayout()
        {
            // UpdateLayout can be reached through OnFontChanged before the constructor has created
            // the children, so it does nothing until they exist.
            if (m_View == null)
            {
                return;
            }
            ControlSizeUnit unit = new ControlSizeUnit(this);
            // The cell width is four base widths plus 4, across 7 columns, and the view is 7 rows
            // tall under one caption row. For example, BaseWidth 8 and ControlHeight 20 give cell
            // 36, width 252 and buttons 24 wide. The caption then spans from 48 to 204.
            int cell = unit.BaseWidth * 4 + 4;
            int row = unit.ControlHeight;
            int width = cell * 7;
            int button = row + 4;
            m_PreYear.Bounds = new Rectangle(0, 0, button, row);
            m_PreMonth.Bounds = new Rectangle(button, 0, button, row);
            m_NextYear.Bounds = new Rectangle(width - button, 0, button, row);
            m_NextMonth.Bounds = new Rectangle(width - button * 2, 0, button, row);
            m_Caption.Bounds = new Rectangle(button * 2, 0, width - button * 4, row);
            m_View.Bounds = new Rectangle(0, row, width, row * 7);
            // 枠線（フォームの背景色）の分だけ内側に置く
            foreach (Control control in this.Controls)
            {
                // Every child moves 1 pixel right and down. Together with the +2 in ClientSize,
                // this leaves the 1-pixel frame on all four sides.
                control.Location = new Point(control.Left + 1, control.Top + 1);
            }
            this.ClientSize = new Size(width + 2, row * 8 + 2);
        }

        #endregion
    }
}
