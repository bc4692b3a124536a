/*
 * Paints a Sunday-first month grid of seven header cells over 42 body cells, tracks a selected
 * date and the displayed year and month, and marks holidays from a supplied collection. Each paint
 * lays out cells from the control size, splits the body into previous-, current- and next-month
 * slices, stamps their dates and checks each cell for holidays in drawing order. Move methods,
 * mouse handlers and keys change the selection and displayed month, clamp both to optional limit
 * dates, raise the events and request a repaint. Hit tests and day or week moves use the slices
 * left by the latest paint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// Cell objects are recreated on every paint, so per-cell state such as dates, holiday flags,
    /// names and colors lasts only until the next OnPaint. The state that persists is the selected
    /// date, the displayed year and month, the two limits and the holiday collection. m_SelectYear
    /// and m_SelectMonth stay 0 until OnVisibleChanged sets them from the selection when the
    /// control is shown.
    /// </summary>
    internal class CalendarView : UserControl
    {
        /// <summary>
        /// 表示が年、月が変更されたことを通知するデリゲートです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ChangeDisplayEventHandler(object sender, ChangeDisplayEventArgs e);
        /// <summary>
        /// 表示が年、月が変更されたことを通知するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("表示されている年、月が変更されたことを通知するイベントです。")]
        public event ChangeDisplayEventHandler ChangeDisplay;
        /// <summary>
        /// 日付がクリックされたことを通知するデリゲートです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void CalendarDateClickEventHadler(object sender, CalendarDateClickEventArgs e);
        /// <summary>
        /// 日付がクリックされたことを通知するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("日付がクリックされたことを通知するイベントです。")]
        public event CalendarDateClickEventHadler CalendarDateClick;
        /// <summary>
        /// 日付がダブルクリックされたことを通知するデリゲートです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void CalendarDateDoubleClickEventHadler(object sender, CalendarDateDoubleClickEventArgs e);
        /// <summary>
        /// 日付がダブルクリックされたことを通知するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("日付がダブルクリックされたことを通知するイベントです。")]
        public event CalendarDateDoubleClickEventHadler CalendarDateDoubleClick;
        /// <summary>
        /// 日付がEnterキーにより決定されたことを通知するデリゲートです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void CalendarDateSelectedByEnterKeyEventHadler(object sender, CalendarDateSelectedByEnterKeyEventArgs e);
        /// <summary>
        /// 日付がEnterキーで決定されたことを通知するイベントです。
        /// </summary>
        [Category("TORMETO")]
        [Description("日付がEnterキーで決定されたことを通知するイベントです。")]
        public event CalendarDateSelectedByEnterKeyEventHadler CalendarDateSelectedByEnterKey;

        #region メンバ変数
        /// <summary>
        /// Has two roles. DefCellCollection uses it as the builder for each new cell, so after a
        /// paint it points at the last body cell created. OnMouseMove stores in it the holiday cell
        /// whose tooltip is showing, so that moving within that cell does not reopen the tooltip.
        /// </summary>
        private CalendarDef m_TableStruct;

        /// <summary>
        /// Holds seven header cells, Sunday first, recreated by DefCellCollection on each paint.
        /// They share the body column width and are two font heights tall.
        /// </summary>
        private List<CalendarDef> m_HeaderCellCollection;

        /// <summary>
        /// Holds all 42 grid cells in row-major order, so index = row * 7 + column and column 0 is
        /// Sunday. The three month slices below are filled from these same entries.
        /// </summary>
        private List<CalendarDef> m_BodyCellCollection;

        /// <summary>
        /// Current-month slice in which entry i is day i + 1 and the count equals the month's
        /// length. MoveNextDay, MovePreDay, the week moves and GetDayByOrdinalNumber all depend on
        /// this layout. DefMonthCollection refills it during DrawTable.
        /// </summary>
        private List<CalendarDef> m_ThisMonthCollection;

        /// <summary>
        /// Leading cells before day 1. Their count equals the grid index of day 1, from 1 to 7,
        /// because a month that starts on Sunday is pushed down to the second row.
        /// </summary>
        private List<CalendarDef> m_PreMonthCollection;

        /// <summary>
        /// Trailing cells from the day after the month's last day up to index 41. For example, a
        /// 31-day month starting on Sunday occupies indexes 7 to 37, which leaves four cells here.
        /// </summary>
        private List<CalendarDef> m_NextMonthCollection;

        // 祝日情報格納用
        private BEHolidayCollection m_HolidayCollection = null;

        // 選択されている日付を格納
        private DateTime? m_SelectedCell = null;

        // 振替休日格納用
        private CalendarDef m_Substitute;

        /// <summary>
        /// Shows a holiday's name when OnMouseMove finds the pointer over a holiday cell whose text
        /// CheckCanDisplay reported as not fitting.
        /// </summary>
        ToolTip m_ToolTip;

        // 選択されている月を格納
        private int m_SelectMonth = 0;

        // 選択されている年を格納
        private int m_SelectYear = 0;

        // 選択可能な日付データ
        private DateTime? m_MaxLimitDate = null;
        /// <summary>
        /// Inclusive bounds that IsIncludeLimitRange compares as full DateTime values; null leaves
        /// that side open. The Move methods snap both the selection and the displayed month to
        /// these dates when a move would pass them.
        /// </summary>
        private DateTime? m_MinimumLimitDate = null;
        #endregion

        #region パブリック
        /// <summary>
        /// 祝日情報を取得・設定するプロパティです。
        /// </summary>
        public BEHolidayCollection Holidays
        {
            // CheckHoliday reads this collection during every paint. Assigning a new collection
            // does not invalidate the control, so the change appears at the next repaint.
            get { return this.m_HolidayCollection; }
            set { this.m_HolidayCollection = value; }
        }

        /// <summary>
        /// 選択されている日付を取得・設定するプロパティです。
        /// </summary>
        public DateTime? SelectDateTime
        {
            // Reads and writes the same field as m_SelectedCell. Setting it does not change
            // m_SelectYear or m_SelectMonth and does not repaint. OnVisibleChanged is where the
            // displayed month is realigned to the selection.
            get { return this.m_SelectedCell; }
            set { this.m_SelectedCell = value; }
        }

        /// <summary>
        /// 選択可能な最大日付を設定します。
        /// </summary>
        public DateTime? MaxLimitDate
        {
            get
            {
                return this.m_MaxLimitDate;
            }
            set
            {
                // The value is stored without adjusting the current selection or the displayed
                // month, and without repainting.
                this.m_MaxLimitDate = value;
            }
        }

        /// <summary>
        /// 選択可能な最少日付を設定します。
        /// </summary>
        public DateTime? MinimumLimitDate
        {
            get
            {
                return m_MinimumLimitDate;
            }
            set
            {
                this.m_MinimumLimitDate = value;
            }
        }

        #endregion

        #region 月移動処理

        /// <summary>
        /// Shows the previous month and carries the selected day into it, clamped to that month's
        /// length and then to MinimumLimitDate. The guard refuses the move only within the limit's
        /// own year, when the month before the displayed one precedes the limit's month. For
        /// example, limit 2020-03-10 with March 2020 shown gives 2 &lt; 3, so it returns without
        /// raising ChangeDisplay. A January shown in the year after the limit's year passes the
        /// guard and relies on the range check below. The method reads m_SelectedCell.Value, so a
        /// selected date must exist.
        /// </summary>
        public void MovePreMonth()
        {
            if ( m_MinimumLimitDate != null )
            {
                if ( m_SelectYear == m_MinimumLimitDate.Value.Year )
                {
                    if ( m_SelectMonth - 1 < m_MinimumLimitDate.Value.Month )
                    {
                        return;
                    }
                }
            }
            // 現在表示されている月を-1し、先月に移動する
            m_SelectMonth--;

            // 今の月が１月なら、12月に変更する
            if ( m_SelectMonth <= 0 )
            {
                m_SelectYear--;
                m_SelectMonth = 12;
            }
            
            DateTime tmpTime;

            // Clamps the day for shorter months. With 2021-03-31 selected, moving back gives
            // February 2021 with 28 days; 28 < 31, so the new selection is 2021-02-28.
            int tmpMonth = DateTime.DaysInMonth( m_SelectYear, m_SelectMonth );

            if ( tmpMonth < m_SelectedCell.Value.Day )
            {
                // 翌月の日にちが選択されている日にちより少ない場合、最終日を現在の選択日にちにする
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, tmpMonth );
            }
            else
            {
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, m_SelectedCell.Value.Day );
            }

            // If the carried date still falls before the minimum, both the displayed month and the
            // selection snap to the limit itself. For example, limit 2020-03-10 with 2020-04-05
            // selected lands on 2020-03-05, fails the check, and becomes 2020-03-10.
            if ( m_MinimumLimitDate == null || IsIncludeLimitRange( tmpTime ) )
            {
                m_SelectedCell = tmpTime;
            }
            else
            {
                m_SelectYear = m_MinimumLimitDate.Value.Year;
                m_SelectMonth = m_MinimumLimitDate.Value.Month;
                m_SelectedCell = m_MinimumLimitDate;
            }
            // 現在表示している年、月の変更を通知
            ChangeDisplayEventArgs e = new ChangeDisplayEventArgs();
            e.Year = m_SelectYear;
            e.Month = m_SelectMonth;
            // ChangeDisplay fires after every move that passes the guard. Invalidate makes the
            // next paint rebuild the month slices; until that paint, the slices still describe the
            // month shown before the move.
            if ( ChangeDisplay != null )
            {
                // イベントを起動する。
                ChangeDisplay( this, e );
            }
            this.Invalidate();
        }

        /// <summary>
        /// Mirrors MovePreMonth in the forward direction. The guard refuses the move within
        /// MaxLimitDate's year when the next month would pass the limit's month; for example, limit
        /// 2020-10-15 with October 2020 shown gives 10 &lt; 11 and returns. The day is clamped to
        /// the new month's length and then to the limit. With 2020-09-30 selected, October 30
        /// exceeds 2020-10-15, so the display and selection snap to the limit.
        /// </summary>
        public void MoveNextMonth()
        {
            if(m_MaxLimitDate != null)
            {
                if(m_SelectYear == m_MaxLimitDate.Value.Year)
                {
                    if(m_MaxLimitDate.Value.Month < m_SelectMonth+1)
                    {
                        return;
                    }
                }
            }

          
            // 現在表示されている月を+1し、次月に移動する
            m_SelectMonth++;

            // 今の月が12月を超えたら、翌年の１月に変更する
            if ( m_SelectMonth > 12 )
            {
                m_SelectYear++;
                m_SelectMonth = 1;
            }

            // 次月へ行く
            DateTime tmpTime;

            int tmpMonth = DateTime.DaysInMonth( m_SelectYear, m_SelectMonth );

            if ( tmpMonth < m_SelectedCell.Value.Day )
            {
                // 翌月の日にちが選択されている日にちより少ない場合、最終日を現在の選択日にちにする
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, tmpMonth );
            }
            else
            {
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, m_SelectedCell.Value.Day );
            }

            if ( m_MaxLimitDate == null || IsIncludeLimitRange( tmpTime ) )
            {
                m_SelectedCell = tmpTime;
            }
            else
            {
                m_SelectYear = m_MaxLimitDate.Value.Year;
                m_SelectMonth = m_MaxLimitDate.Value.Month;
                m_SelectedCell = m_MaxLimitDate;
            }

            // 現在表示している年、月の変更を通知
            ChangeDisplayEventArgs e = new ChangeDisplayEventArgs();
            e.Year = m_SelectYear;
            e.Month = m_SelectMonth;
            if ( ChangeDisplay != null )
            {
                // イベントを起動する。
                ChangeDisplay( this, e );
            }
            this.Invalidate();
        }

        /// <summary>
        /// Moves back one year and keeps the displayed month. The guard compares years only, so any
        /// month of the limit's year is reachable and the range check below clamps dates before the
        /// limit. For example, limit 2019-06-20 with 2020-03-15 selected gives 2019-03-15, which
        /// fails the check and snaps to 2019-06-20.
        /// </summary>
        public void MovePreYear()
        {
            if( m_MinimumLimitDate!=null )
            {
                if( m_SelectYear-1 < m_MinimumLimitDate.Value.Year )
                {
                    return;
                }
            }

            // 現在表示されている年を-1し、先年に移動する
            m_SelectYear--;

            // 先年へ行く
            DateTime tmpTime;

            // Between years, only February changes length. Moving back from 2024-02-29 gives
            // DaysInMonth(2023, 2) = 28, which is less than 29, so the selection becomes
            // 2023-02-28.
            int tmpMonth = DateTime.DaysInMonth( m_SelectYear, m_SelectMonth );

            if ( tmpMonth < m_SelectedCell.Value.Day )
            {
                // 翌月の日にちが選択されている日にちより少ない場合、最終日を現在の選択日にちにする
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, tmpMonth );
            }
            else
            {
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, m_SelectedCell.Value.Day );
            }

            if ( m_MinimumLimitDate == null || IsIncludeLimitRange( tmpTime ) )
            {
                m_SelectedCell = tmpTime;
            }
            else
            {
                m_SelectYear = m_MinimumLimitDate.Value.Year;
                m_SelectMonth = m_MinimumLimitDate.Value.Month;
                m_SelectedCell = m_MinimumLimitDate;
            }

            // 現在表示している年、月の変更を通知
            ChangeDisplayEventArgs e = new ChangeDisplayEventArgs();
            e.Year = m_SelectYear;
            e.Month = m_SelectMonth;
            if ( ChangeDisplay != null )
            {
                // イベントを起動する。
                ChangeDisplay( this, e );
            }
            this.Invalidate();
        }

        /// <summary>
        /// Forward counterpart of MovePreYear. It is refused when the next year is past
        /// MaxLimitDate's year. Otherwise the same month of the next year is shown, with the day
        /// clamped to that month's length and then to the maximum. For example, limit 2021-05-01
        /// with 2020-08-10 selected gives 2021-08-10, which snaps to 2021-05-01.
        /// </summary>
        public void MoveNextYear()
        {
            if (m_MaxLimitDate != null)
            {
                if (m_MaxLimitDate.Value.Year < m_SelectYear + 1)
                {
                    return;
                }
            }

            // 現在表示されている年を+1し、次年に移動する
            m_SelectYear++;

            // 翌年へ行く
            DateTime tmpTime;

            int tmpMonth = DateTime.DaysInMonth( m_SelectYear, m_SelectMonth );

            if ( tmpMonth < m_SelectedCell.Value.Day )
            {
                // 翌月の日にちが選択されている日にちより少ない場合、最終日を現在の選択日にちにする
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, tmpMonth );
            }
            else
            {
                tmpTime = new DateTime( m_SelectYear, m_SelectMonth, m_SelectedCell.Value.Day );
            }

            if ( m_MaxLimitDate == null || IsIncludeLimitRange( tmpTime ) )
            {
                m_SelectedCell = tmpTime;
            }
            else
            {
                m_SelectYear = m_MaxLimitDate.Value.Year;
                m_SelectMonth = m_MaxLimitDate.Value.Month;
                m_SelectedCell = m_MaxLimitDate;
            }

            // 現在表示している年、月の変更を通知
            ChangeDisplayEventArgs e = new ChangeDisplayEventArgs();
            e.Year = m_SelectYear;
            e.Month = m_SelectMonth;
            if ( ChangeDisplay != null)
            {
                // イベントを起動する。
                ChangeDisplay( this, e );
            }
            this.Invalidate();
        }


        /// <summary>
        /// Selects today and shows its month without consulting MaxLimitDate or MinimumLimitDate.
        /// The date equals DateTime.Today with no time part, so it compares equal to the cell dates
        /// that DrawTable stamps.
        /// </summary>
        public void MoveToday()
        {
            // 本日に移動する
            m_SelectYear = DateTime.Today.Year;
            m_SelectMonth = DateTime.Today.Month;

            DateTime tmpTime = new DateTime( m_SelectYear, m_SelectMonth, DateTime.Today.Day );
            m_SelectedCell = tmpTime;

            // 現在表示している年、月の変更を通知
            ChangeDisplayEventArgs e = new ChangeDisplayEventArgs();
            e.Year = m_SelectYear;
            e.Month = m_SelectMonth;
            if ( ChangeDisplay != null )
            {
                // イベントを起動する。
                ChangeDisplay( this, e );
            }
            this.Invalidate();
        }

        /// <summary>
        /// 選択した日にちを翌日にします。表示領域が変わる場合は、月を変更します。
        /// </summary>
        public void MoveNextDay()
        {
            // Refuses to step past MaxLimitDate while the limit's month is displayed; for example,
            // limit 2020-10-15 with that date selected gives 15 < 16 and returns. The search below
            // matches the selection against the dates the last paint stamped on the current-month
            // slice. If nothing matches, the selection is unchanged and no repaint is requested.
            if ( m_MaxLimitDate != null
                    && m_SelectYear == m_MaxLimitDate.Value.Year
                    && m_SelectMonth == m_MaxLimitDate.Value.Month
                    && m_MaxLimitDate.Value.Day < m_SelectedCell.Value.Day + 1 )
                {
                    return;
                }
           
            for (int i = 0; i < m_ThisMonthCollection.Count; i++)
            {
                // Index i is day i + 1, so the last index is the month's last day. In that case
                // MoveNextMonth changes the displayed month and raises ChangeDisplay, and then the
                // selection is overwritten with day 1 of whichever month is now displayed.
                if (m_SelectedCell == m_ThisMonthCollection[i].CellDateTime)
                {
                    // 選択している日にちが月末のとき
                    if (i + 1 == m_ThisMonthCollection.Count)
                    {
                        // 選択している月を１つずらしてから選択している日にちを月の１日に更新
                        MoveNextMonth();
                        m_SelectedCell = new DateTime(m_SelectYear,m_SelectMonth,1);
                    }
                    else
                    {
                        // 日にちをずらす
                        m_SelectedCell = m_ThisMonthCollection[i + 1].CellDateTime;
                    }
                    this.Invalidate();
                    return;
                }
            }
        }

        /// <summary>
        /// 選択した日にちを前日にします。表示領域が変わる場合は、月を変更します。
        /// </summary>
        public void MovePreDay()
        {
            // Mirrors MoveNextDay. The guard stops at MinimumLimitDate while its month is
            // displayed; for example, limit 2020-03-10 with that date selected gives 9 < 10 and
            // returns. On day 1 (index 0), MovePreMonth switches months and the selection becomes
            // the new month's last day, so 2021-03-01 becomes 2021-02-28.
            if ( m_MinimumLimitDate != null
                    && m_SelectYear == m_MinimumLimitDate.Value.Year
                    && m_SelectMonth == m_MinimumLimitDate.Value.Month
                    && m_SelectedCell.Value.Day - 1 < m_MinimumLimitDate.Value.Day )
            {
                return;
            }

            for (int i = 0; i < m_ThisMonthCollection.Count; i++)
            {
                if (m_SelectedCell == m_ThisMonthCollection[i].CellDateTime)
                {
                    // 選択している日にちが一日
                    if (i - 1 < 0)
                    {
                        // 選択している月を１つずらしてから月の最終日を選択に更新
                        MovePreMonth();
                        m_SelectedCell = new DateTime(m_SelectYear, m_SelectMonth, DateTime.DaysInMonth(m_SelectYear,m_SelectMonth));
                        
                    }
                    else
                    {
                        // 選択している日にちをずらす
                        m_SelectedCell = m_ThisMonthCollection[i - 1].CellDateTime;
                    }
                    this.Invalidate();
                    return;
                }
            }
        }

        /// <summary>
        /// 選択している月の最初の日付まで移動します。
        /// </summary>
        public void MoveTop()
        {
            // Index 0 of the current-month slice holds day 1 as stamped by the last paint. If day
            // 1 lies outside the limits, the minimum limit is taken instead. For example, with
            // MinimumLimitDate 2020-03-10 and March 2020 shown, Home selects 2020-03-10.
            m_SelectedCell = m_ThisMonthCollection[0].CellDateTime;
            if ( !IsIncludeLimitRange( m_SelectedCell.Value ) )
            {
                m_SelectedCell = m_MinimumLimitDate;
            }

            this.Invalidate();
        }

        /// <summary>
        /// 選択している月の最後の日付まで移動します。
        /// </summary>
        public void MoveBottom()
        {
            // The last index holds the month's last day, and outside the limits it falls back to
            // MaxLimitDate. For example, with a maximum of 2020-10-15 and October 2020 shown, End
            // selects 2020-10-15.
            m_SelectedCell = m_ThisMonthCollection[m_ThisMonthCollection.Count - 1].CellDateTime;
            if ( !IsIncludeLimitRange( m_SelectedCell.Value ) )
            {
                m_SelectedCell = m_MaxLimitDate;
            }
            this.Invalidate();
        }

        /// <summary>
        /// 選択している日付を前の週まで移動します。表示領域が変わる場合は、月を変更します。
        /// </summary>
        public void MovePreWeek()
        {
            // Finds the selected day's index i in the current-month slice. One week back is index
            // i - 7 when that stays in the month; when i < 7 the target is a computed day in the
            // previous month. If the selection is not found, the method only repaints.
            for (int i = 0; i < m_ThisMonthCollection.Count; i++)
            {
                if (m_SelectedCell == m_ThisMonthCollection[i].CellDateTime)
                {
                    // 前の週が当月にないとき
                    if (i - 7 < 0)
                    {
                        if ( m_MinimumLimitDate != null )
                        {
                            // In the minimum limit's year, leaving January, the limit's own month
                            // or a month already before it would go below the limit (MovePreMonth
                            // refuses the move), so the limit date is selected instead.
                            if ( m_SelectYear == m_MinimumLimitDate.Value.Year && (m_SelectMonth == 1 || m_SelectMonth<=m_MinimumLimitDate.Value.Month) )
                            {
                                m_SelectedCell = m_MinimumLimitDate;
                                break;
                            }
                        }

                        // The order matters here. MovePreMonth runs first, so m_SelectYear and
                        // m_SelectMonth name the previous month, and that month's length plus (i -
                        // 6) gives the day seven days earlier. For example, 2021-03-03 has i = 2
                        // and February 2021 has 28 days, so tempDay = 28 + (2 - 7 + 1) = 24 and
                        // the result is 2021-02-24. Any selection that MovePreMonth made is
                        // overwritten.
                        MovePreMonth();
                        int tempDay = DateTime.DaysInMonth(m_SelectYear, m_SelectMonth) + (i - 7 + 1);
                        if ( m_MinimumLimitDate != null )
                        {
                            if ( m_SelectYear == m_MinimumLimitDate.Value.Year && m_SelectMonth == m_MinimumLimitDate.Value.Month && tempDay < m_MinimumLimitDate.Value.Day )
                            {
                                m_SelectedCell = m_MinimumLimitDate;
                                break;
                            }
                        }

                        m_SelectedCell = new DateTime(m_SelectYear, m_SelectMonth,tempDay);
                        break;
                    }
                    else
                    {
                        // A target day outside the range is replaced by MinimumLimitDate. For
                        // example, limit 2020-03-10 with 2020-03-14 selected gives 2020-03-07,
                        // which fails the check, so 2020-03-10 is selected.
                        if ( IsIncludeLimitRange( m_ThisMonthCollection[i - 7].CellDateTime ) )
                        {
                            m_SelectedCell = m_ThisMonthCollection[i - 7].CellDateTime;
                            break;
                        }
                        else
                        {
                            m_SelectedCell = m_MinimumLimitDate;
                            break;
                        }
                    }
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// 選択している日付を次の週まで移動します。表示領域が変わる場合は、月を変更します。
        /// </summary>
        public void MoveNextWeek()
        {
            // Finds the selected index i. One week ahead stays in this month while i + 7 is a
            // valid index; otherwise the target day is computed in the next month.
            for (int i = 0; i < m_ThisMonthCollection.Count; i++)
            {
                if (m_SelectedCell == m_ThisMonthCollection[i].CellDateTime)
                {
                    // 次の週が当月にないとき
                    if (i + 7 > m_ThisMonthCollection.Count - 1)
                    {
                        if ( m_MaxLimitDate != null )
                        {
                            // In the maximum limit's year, leaving December, the limit's own month
                            // or a month already past it would exceed the limit (MoveNextMonth
                            // refuses the move), so the limit date is selected instead.
                            if ( m_SelectYear == m_MaxLimitDate.Value.Year && (m_SelectMonth == 12 || m_MaxLimitDate.Value.Month <= m_SelectMonth) )
                            {
                                m_SelectedCell = m_MaxLimitDate;
                                break;
                            }
                        }

                        // m_ThisMonthCollection is rebuilt only by painting, so after
                        // MoveNextMonth its Count is still the length of the month being left,
                        // which the formula needs. For example, 2021-01-28 has i = 27 and Count =
                        // 31, giving tempDay = 27 + 7 - 31 + 1 = 4, which is 2021-02-04.
                        MoveNextMonth();
                        int tempDay = i + 7 - m_ThisMonthCollection.Count + 1;

                        if ( m_MaxLimitDate != null )
                        {
                            if ( m_SelectYear == m_MaxLimitDate.Value.Year && m_SelectMonth == m_MaxLimitDate.Value.Month && m_MaxLimitDate.Value.Day < tempDay )
                            {
                                m_SelectedCell = m_MaxLimitDate;
                                break;
                            }
                        }

                        m_SelectedCell = new DateTime(m_SelectYear, m_SelectMonth, tempDay);
                        break;
                    }
                    else
                    {
                        // A target past the range selects MaxLimitDate. For example, limit
                        // 2020-10-15 with 2020-10-12 selected gives 2020-10-19, which fails the
                        // check, so 2020-10-15 is selected.
                        if ( IsIncludeLimitRange( m_ThisMonthCollection[i + 7].CellDateTime ) )
                        {
                            m_SelectedCell = m_ThisMonthCollection[i + 7].CellDateTime;
                            break;
                        }
                        else
                        {
                            m_SelectedCell = m_MaxLimitDate;
                            break;
                        }
                        
                    }
                }
            }
            this.Invalidate();
        }
        #endregion

        #region イベント
        /// <summary>
        /// UserPaint together with AllPaintingInWmPaint and DoubleBuffer lets OnPaint draw
        /// everything off-screen in one pass. ResizeRedraw repaints on resize, so the cell layout
        /// that DefCellCollection derives from Width and Height follows the new size. The empty
        /// collections let the mouse and key handlers run before the first paint without null
        /// references; every paint replaces the cells.
        /// </summary>
        public CalendarView()
        {
            InitializeComponent();

            this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
            this.SetStyle( ControlStyles.ResizeRedraw, true );
            this.SetStyle( ControlStyles.DoubleBuffer, true );
            this.SetStyle( ControlStyles.UserPaint, true );

            this.m_ToolTip = new ToolTip();

            this.m_TableStruct = new CalendarDef();
            this.m_HeaderCellCollection = new List<CalendarDef>();
            this.m_BodyCellCollection = new List<CalendarDef>();
            this.m_ThisMonthCollection = new List<CalendarDef>();
            this.m_PreMonthCollection = new List<CalendarDef>();
            this.m_NextMonthCollection = new List<CalendarDef>();

            this.m_Substitute = new CalendarDef();
        }

        /// <summary>
        /// Runs on every visibility change but acts only when the control is shown. SelectDateTime
        /// returns m_SelectedCell itself, so an existing selection is kept and today is used only
        /// when none is set. The displayed year and month are then realigned to the selection,
        /// which lets a caller set SelectDateTime before showing the control. ChangeDisplay then
        /// reports the month shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (this.Visible == true)
            {
                if (SelectDateTime == null)
                {
                    // 現在表示されている日付を選択から初期化
                    m_SelectedCell = DateTime.Today;
                }
                else
                {
                    // 前回選択されいてた日付を現在の選択日付にする
                    m_SelectedCell = SelectDateTime.Value;
                }

                m_SelectMonth = m_SelectedCell.Value.Month;
                m_SelectYear = m_SelectedCell.Value.Year;

                // 表示されている年、月の通知を行う
                ChangeDisplayEventArgs ce = new ChangeDisplayEventArgs();
                ce.Year = m_SelectYear;
                ce.Month = m_SelectMonth;

                if (ChangeDisplay != null)
                {
                    ChangeDisplay(this, ce);
                }
            }
        }

        /// <summary>
        /// Layout must come before drawing, because DrawTable calls DefMonthCollection, which
        /// indexes the 42 body cells that DefCellCollection has just recreated. Since every cell is
        /// new on each paint, holiday flags, names and colors from the previous paint never carry
        /// over.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DefCellCollection();

            DrawTable(e.Graphics);

            base.OnPaint(e);
        }

        /// <summary>
        /// Looks for the current-month cell under the pointer that is a holiday whose text did not
        /// fit (CanDisplay false). The counter i reaches the list's count only when the loop
        /// finishes without a hit; that case clears the remembered cell and hides the tooltip. The
        /// early return covers the state before the first paint, when the slice is empty.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_TableStruct == null || m_ThisMonthCollection == null || m_ThisMonthCollection.Count == 0)
            {
                return;
            }

            CalendarDef tableStruct = new CalendarDef();
            int i = 0;

            foreach (CalendarDef curTableStruct in m_ThisMonthCollection)
            {
                i++;

                if(curTableStruct.CellRectF.Contains(e.Location) == true)
                {
                    if(curTableStruct.IsHoliday == true && curTableStruct.CanDisplay == false)
                    {
                        tableStruct = curTableStruct;
                        break;
                    }
                }
                if (i == m_ThisMonthCollection.Count)
                {
                    m_TableStruct = new CalendarDef();
                    m_ToolTip.Hide(this);
                }
            }

            // The tooltip is shown only when the hovered holiday cell differs from the one
            // remembered in m_TableStruct, so moving within one cell does not reopen it. It
            // appears at the pointer location in client coordinates.
            if (tableStruct.IsHoliday == true && tableStruct.CanDisplay == false && m_TableStruct != tableStruct)
            {
                m_TableStruct = tableStruct;
                m_ToolTip.Show(m_TableStruct.HolidayName, this, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Handles left clicks only. A current-month cell is selected, and CalendarDateClick
        /// raised, only when it differs from the selection and lies within the limits. Clicking the
        /// already selected cell does nothing, and an out-of-range cell ends the handler. Clicking
        /// a greyed cell selects its date and switches months, which raises ChangeDisplay but not
        /// CalendarDateClick.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if(e.Button == MouseButtons.Left)
            {
                foreach(CalendarDef tableStruct in m_ThisMonthCollection)
                {
                    if (tableStruct.CellRectF.Contains(e.X, e.Y) &&
                        m_SelectedCell != null &&
                        m_SelectedCell != tableStruct.CellDateTime)
                    {
                        if ( IsIncludeLimitRange( tableStruct.CellDateTime ) )
                        {
                            m_SelectedCell = tableStruct.CellDateTime;
                        }
                        else
                        {
                            return;
                        }

                        this.Invalidate();

                        if ( m_SelectedCell == null )
                        {
                            break;
                        }
                        
                        CalendarDateClickEventArgs ce = new CalendarDateClickEventArgs();
                        ce.Date = m_SelectedCell.Value;
                        if ( CalendarDateClick != null )
                        {
                            CalendarDateClick( this, ce );
                        }
                        
                        break;

                    }
                }

                foreach ( CalendarDef calendarDef in m_PreMonthCollection )
                {
                    if ( calendarDef.CellRectF.Contains( e.X, e.Y ) )
                    {
                        if ( IsIncludeLimitRange( calendarDef.CellDateTime ) )
                        {
                            m_SelectedCell = calendarDef.CellDateTime;
                        }
                        else
                        {
                            break;
                        }

                        // MovePreMonth carries the selected day number into the new month, so the
                        // clicked date is kept. For example, with March 2021 shown, clicking the
                        // cell for 2021-02-27 shows February 2021 with the 27th selected. An
                        // out-of-range greyed cell breaks out of its loop, leaving the selection
                        // and the month unchanged.
                        MovePreMonth();
                        return;
                    }
                }
                
                foreach ( CalendarDef calendarDef in m_NextMonthCollection )
                {
                    if ( calendarDef.CellRectF.Contains( e.X, e.Y ) )
                    {
                        if ( IsIncludeLimitRange( calendarDef.CellDateTime ) )
                        {
                            m_SelectedCell = calendarDef.CellDateTime;
                        }
                        else
                        {
                            break;
                        }

                        MoveNextMonth();
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Raises CalendarDateDoubleClick for an in-range current-month cell even when it is
        /// already selected, unlike OnMouseDown. WinForms delivers MouseDown for the clicks first,
        /// so the cell is usually selected by the time this runs. Out-of-range cells raise nothing,
        /// and greyed cells are handled as in OnMouseDown.
        /// </summary>
        protected override void OnMouseDoubleClick( MouseEventArgs e )
        {
            base.OnMouseDoubleClick( e );

            if ( e.Button == MouseButtons.Left )
            {
                foreach ( CalendarDef tableStruct in m_ThisMonthCollection )
                {
                    if ( tableStruct.CellRectF.Contains( e.X, e.Y ) &&
                        m_SelectedCell != null )
                    {
                        if ( IsIncludeLimitRange( tableStruct.CellDateTime ) )
                        {
                            if ( m_SelectedCell != tableStruct.CellDateTime )
                            {
                                m_SelectedCell = tableStruct.CellDateTime;
                                this.Invalidate();
                            }

                        }
                        else
                        {
                            break;
                        }

                        if ( m_SelectedCell == null )
                        {
                            break;
                        }

                        CalendarDateDoubleClickEventArgs ce = new CalendarDateDoubleClickEventArgs();
                        ce.Date = m_SelectedCell.Value;
                        if ( CalendarDateDoubleClick != null )
                        {
                            CalendarDateDoubleClick( this, ce );
                        }

                        break;

                    }
                }

                foreach ( CalendarDef calendarDef in m_PreMonthCollection )
                {
                    if ( calendarDef.CellRectF.Contains( e.X, e.Y ) )
                    {
                        if ( IsIncludeLimitRange( calendarDef.CellDateTime ) )
                        {
                            m_SelectedCell = calendarDef.CellDateTime;
                        }
                        else
                        {
                            break;
                        }

                        MovePreMonth();
                        return;
                    }
                }

                foreach ( CalendarDef calendarDef in m_NextMonthCollection )
                {
                    if ( calendarDef.CellRectF.Contains( e.X, e.Y ) )
                    {
                        if ( IsIncludeLimitRange( calendarDef.CellDateTime ) )
                        {
                            m_SelectedCell = calendarDef.CellDateTime;
                        }
                        else
                        {
                            break;
                        }

                        MoveNextMonth();
                        return;
                    }
                }
            }

        }

        protected override void OnFontChanged( EventArgs e )
        {
            base.OnFontChanged( e );
        }

        /// <summary>
        /// base.ProcessDialogKey is called for every key, handled or not, so the container's own
        /// dialog-key processing still runs after the calendar moves. Enter reads
        /// m_SelectedCell.Value, so reporting the selection requires that a date is selected.
        /// </summary>
        protected override bool ProcessDialogKey( Keys keyData )
        {
            switch ( keyData )
            {
                case Keys.Up:
                    MovePreWeek();
                    break;
                case Keys.Down:
                    MoveNextWeek();
                    break;
                case Keys.Left:
                    MovePreDay();
                    break;
                case Keys.Right:
                    MoveNextDay();
                    break;
                case Keys.Home:
                    MoveTop();
                    break;
                case Keys.End:
                    MoveBottom();
                    break;
                case Keys.PageUp:
                    MovePreMonth();
                    break;
                case Keys.PageDown:
                    MoveNextMonth();
                    break;
                case Keys.Enter:

                        CalendarDateSelectedByEnterKeyEventArgs ce = new CalendarDateSelectedByEnterKeyEventArgs();
                        ce.Date = m_SelectedCell.Value;
                        if (CalendarDateSelectedByEnterKey != null)
                        {
                            CalendarDateSelectedByEnterKey(this, ce);
                        }
                        break;
            }

            return base.ProcessDialogKey( keyData );
        }
        #endregion

        #region プライベート
        /// <summary>
        /// Column widths come from integer division because Width - 1 and 7 are both int. Width 300
        /// gives 299 / 7 = 42, so columns start at 0, 42, ..., 252 and the right-most pixels stay
        /// empty. Row height uses float division because topMargin is float: Height 250 with a
        /// 12-pixel font gives topMargin 24 and (250 - 24 - 1) / 6 = 37.5. Subtracting one pixel
        /// keeps the right and bottom borders drawn by DrawRectangle inside the client area.
        /// </summary>
        private void DefCellCollection()
        {
            this.m_HeaderCellCollection = new List<CalendarDef>();

            float topMargin = this.Font.Height * 2;
            float length = ( this.Width - 1 ) / 7;

            RectangleF rectF = new RectangleF();

            for (int i = 0; i < 7; i++)
            {
                this.m_TableStruct = new CalendarDef();

                // 表示サイズと表示位置を決める
                rectF.Size = new SizeF(length, topMargin);
                rectF.Location = new PointF(length * i, 0);
                this.m_TableStruct.CellRectF = rectF;

                // The header texts are the Sunday-first weekday letters, in the same order that
                // the body columns get their CellDayType below.
                switch (i)
                {
                    case 0:
                        this.m_TableStruct.Text = "日";
                        break;
                    case 1:
                        this.m_TableStruct.Text = "月";
                        break;
                    case 2:
                        this.m_TableStruct.Text = "火";
                        break;
                    case 3:
                        this.m_TableStruct.Text = "水";
                        break;
                    case 4:
                        this.m_TableStruct.Text = "木";
                        break;
                    case 5:
                        this.m_TableStruct.Text = "金";
                        break;
                    case 6:
                        this.m_TableStruct.Text = "土";
                        break;
                }
                this.m_HeaderCellCollection.Add(this.m_TableStruct);
            }

            this.m_BodyCellCollection = new List<CalendarDef>();
            float rowLength = (this.Height - topMargin - 1) / 6;
            float leftLength = ( this.Width - 1 ) / 7;

            RectangleF rectFTemp = new RectangleF();

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    this.m_TableStruct = new CalendarDef();

                    rectFTemp.Size = new SizeF(leftLength, rowLength);
                    // Body cell (row i, column j) is appended at index i * 7 + j, below the header
                    // band. Its CellDayType follows its column, and CheckHoliday's weekday rules
                    // and GetDayByOrdinalNumber compare this value rather than the cell's actual
                    // date.
                    rectFTemp.Location = new PointF(leftLength *  j, topMargin + rowLength * i);
                    this.m_TableStruct.CellRectF = rectFTemp;

                    switch (j)
                    {
                        case 0:
                            this.m_TableStruct.CellDayType = DayOfWeek.Sunday;
                            break;
                        case 1:
                            this.m_TableStruct.CellDayType = DayOfWeek.Monday;
                            break;
                        case 2:
                            this.m_TableStruct.CellDayType = DayOfWeek.Tuesday;
                            break;
                        case 3:
                            this.m_TableStruct.CellDayType = DayOfWeek.Wednesday;
                            break;
                        case 4:
                            this.m_TableStruct.CellDayType = DayOfWeek.Thursday;
                            break;
                        case 5:
                            this.m_TableStruct.CellDayType = DayOfWeek.Friday;
                            break;
                        case 6:
                            this.m_TableStruct.CellDayType = DayOfWeek.Saturday;
                            break;
                    }

                    this.m_BodyCellCollection.Add(this.m_TableStruct);
                }
            }
        }

        /// <summary>
        /// Splits the body cells into the three slices for the displayed month. Day 1 goes to index
        /// 1 for Monday through 6 for Saturday and 7 for Sunday, so at least one leading cell
        /// always belongs to the previous month. The largest case, a 31-day month starting on
        /// Sunday, ends at index 37, so 42 cells always suffice. It must run after
        /// DefCellCollection in the same paint because it indexes m_BodyCellCollection directly.
        /// </summary>
        private void DefMonthCollection()
        {
            int orginalDayOfWeek = 0;
            int daysInMonth = DateTime.DaysInMonth( m_SelectYear, m_SelectMonth );
            // 該当月の１日を取得
            DateTime monthOrginDate = new DateTime( m_SelectYear, m_SelectMonth, 1 );

            // 当月に配置できるコレクションを初期化
            m_ThisMonthCollection = new List<CalendarDef>();
            // 先月に配置できるコレクションを初期化
            m_PreMonthCollection = new List<CalendarDef>();
            // 来月に配置できるコレクションを初期化
            m_NextMonthCollection = new List<CalendarDef>();

            // 該当月の１日がある位置要素を取得
            switch ( monthOrginDate.DayOfWeek )
            {
                case DayOfWeek.Monday:
                    orginalDayOfWeek = 1;
                    break;
                case DayOfWeek.Tuesday:
                    orginalDayOfWeek = 2;
                    break;
                case DayOfWeek.Wednesday:
                    orginalDayOfWeek = 3;
                    break;
                case DayOfWeek.Thursday:
                    orginalDayOfWeek = 4;
                    break;
                case DayOfWeek.Friday:
                    orginalDayOfWeek = 5;
                    break;
                case DayOfWeek.Saturday:
                    orginalDayOfWeek = 6;
                    break;
                case DayOfWeek.Sunday:
                    orginalDayOfWeek = 7;
                    break;
                default:
                    orginalDayOfWeek = -1;
                    break;
            }

            if (orginalDayOfWeek == -1)
            {
                return;
            }

            // ここから当月の処理
            for ( int i = orginalDayOfWeek; i < daysInMonth + orginalDayOfWeek; i++ )
            {
                // Day d of the month lands at index orginalDayOfWeek + d - 1. For example,
                // February 2021 starts on Monday, so it uses indexes 1 to 28 and leaves 13 cells
                // for the next month.
                m_ThisMonthCollection.Add(m_BodyCellCollection[i]);
            }
            // ここから先月の処理
            for ( int i = 0; i < orginalDayOfWeek; i++ )
            {
                m_PreMonthCollection.Add(m_BodyCellCollection[i]);
            }
            // ここから来月の処理
            for ( int i = orginalDayOfWeek + daysInMonth; i < 42; i++ )
            {
                m_NextMonthCollection.Add(m_BodyCellCollection[i]);
            }
        }

        /// <summary>
        /// Draws the header, builds the month slices, then stamps dates and texts on each slice's
        /// cells and runs CheckHoliday before drawing them. The pending substitute in m_Substitute
        /// is cleared once per paint and then carries from cell to cell in this order:
        /// current-month days from 1, then leading cells, then trailing cells. As a result, a
        /// Sunday legal holiday on the month's last day places its substitute on the first trailing
        /// cell.
        /// </summary>
        private void DrawTable( Graphics graphics )
        {
            m_Substitute = new CalendarDef();

            // ここからヘッダー用セルの描画
            foreach ( CalendarDef tableStruct in m_HeaderCellCollection )
            {
                graphics.FillRectangle(new SolidBrush(SystemColors.ActiveCaption),tableStruct.CellRectF.X + 1, tableStruct.CellRectF.Y + 1, tableStruct.CellRectF.Width - 2, tableStruct.CellRectF.Height - 2);
                // Header cells are filled inset by one pixel with the caption color and labelled
                // in bold, so the header has no drawn border.
                TextRenderer.DrawText(graphics,tableStruct.Text,new Font(this.Font,FontStyle.Bold), new Rectangle((int)tableStruct.CellRectF.X, (int)tableStruct.CellRectF.Y, (int)tableStruct.CellRectF.Width, (int)tableStruct.CellRectF.Height),SystemColors.ActiveCaptionText);
            }
            DefMonthCollection();

            // ここから当月部分の描画
            for ( int i = 0; i < m_ThisMonthCollection.Count; i++ )
            {
                // The date and text are stamped before CheckHoliday because it matches holidays
                // against CellDateTime. Later days of this month still hold the default DateTime
                // until their turn, and GetDayByOrdinalNumber relies on that.
                CalendarDef tps = m_ThisMonthCollection[i];
                tps.Text = ( i + 1 ).ToString();
                m_ThisMonthCollection[i].CellDateTime = new DateTime( m_SelectYear, m_SelectMonth, i + 1 );

                // 祝日判定
                Boolean isHoliday = CheckHoliday(m_ThisMonthCollection[i]);

                // 本日ならセルの色を変える
                Color foreColor;

                // Today's cell gets the Info background inset by half a pixel; other current-month
                // cells get the Window background before the border is drawn.
                if (m_ThisMonthCollection[i].CellDateTime == DateTime.Today)
                {
                    // 本日
                    graphics.FillRectangle(new SolidBrush(SystemColors.Info), m_ThisMonthCollection[i].CellRectF.X + 0.5F, m_ThisMonthCollection[i].CellRectF.Y + 0.5F, m_ThisMonthCollection[i].CellRectF.Width - 0.5F, m_ThisMonthCollection[i].CellRectF.Height - 0.5F);
                }
                else
                {
                    graphics.FillRectangle(new SolidBrush(SystemColors.Window), m_ThisMonthCollection[i].CellRectF.X, m_ThisMonthCollection[i].CellRectF.Y, m_ThisMonthCollection[i].CellRectF.Width, m_ThisMonthCollection[i].CellRectF.Height);
                }

                // セルの縁を描画
                graphics.DrawRectangle(new Pen(SystemColors.ControlDarkDark), m_ThisMonthCollection[i].CellRectF.X, m_ThisMonthCollection[i].CellRectF.Y, m_ThisMonthCollection[i].CellRectF.Width, m_ThisMonthCollection[i].CellRectF.Height);

                // The cell text is the day number followed by one line per holiday name. Splitting
                // drops empty lines, so an ordinary day yields just its number. Element 0 is
                // always the day number, which is also the key CheckHoliday uses for the day's
                // color.
                string drawString = ( i + 1 ).ToString() + "\r\n" + m_ThisMonthCollection[i].HolidayName;
                string[] drawStrings = DefDrawString( graphics, drawString );
                SizeF fontSize = graphics.MeasureString( drawStrings[0], this.Font );
                float drawInitialY = fontSize.Height;

                // CanDisplay records whether all lines fit inside the cell. OnMouseMove shows the
                // tooltip only for holiday cells where this is false.
                m_ThisMonthCollection[i].CanDisplay = CheckCanDisplay( m_ThisMonthCollection[i].CellRectF, drawStrings, graphics );

                for ( int j = 0; j < drawStrings.Length; j++ )
                {
                    if ( drawInitialY * ( j + 1 ) + 3F > m_ThisMonthCollection[i].CellRectF.Height ) break;

                    // Each line's color is chosen here. A holiday color registered under that
                    // line's text (the day number or a holiday name) wins unless the cell is
                    // selected. Otherwise today uses InfoText on its Info background, a selected
                    // holiday uses the Window color so it stands out on its colored fill, and
                    // everything else uses ControlText.
                    if ( isHoliday &&
                        m_ThisMonthCollection[i].CellDateTime != m_SelectedCell &&
                        m_ThisMonthCollection[i].DrawColor.ContainsKey( drawStrings[j] ) )
                    {
                        foreColor = m_ThisMonthCollection[i].DrawColor[drawStrings[j]];
                    }
                    else
                    {
                        // 選択セルかどうか
                        if ( m_ThisMonthCollection[i].CellDateTime == DateTime.Today && !isHoliday )
                        {
                            foreColor = SystemColors.InfoText;
                        }
                        else if (  isHoliday && m_ThisMonthCollection[i].CellDateTime == m_SelectedCell )
                        {
                            foreColor = SystemColors.Window;
                        }
                        else
                        {
                            foreColor = SystemColors.ControlText;
                        }
                    }

                    FontStyle fontStyle;
                    // Holiday cells draw every line in bold, whether or not a color was found for
                    // that line.
                    if ( isHoliday )
                    {
                        fontStyle = FontStyle.Bold;
                    }
                    else
                    {
                        fontStyle = FontStyle.Regular;
                    }

                    // 日付を描画
                    TextRenderer.DrawText(
                        graphics
                        , drawStrings[j]
                        , new Font( this.Font, fontStyle )
                        , new Rectangle(
                            (int)( m_ThisMonthCollection[i].CellRectF.X + 3 )
                            , (int)( m_ThisMonthCollection[i].CellRectF.Y + 3 + ( (int)drawInitialY * j ) )
                            , (int)m_ThisMonthCollection[i].CellRectF.Width
                            , (int)drawInitialY )
                        , foreColor
                        , TextFormatFlags.EndEllipsis );
                }

                // 選択したセルだけは背景色を反転させて見やすくする
                if (m_SelectedCell != null && m_SelectedCell == m_ThisMonthCollection[i].CellDateTime)
                {
                    // The selected cell's fill covers the text drawn above, so the lines are drawn
                    // again on top of it. A selected holiday is filled with the color CheckHoliday
                    // stored under its day number, and other selected days use ControlDark.
                    if (m_ThisMonthCollection[i].IsHoliday == true)
                    {
                        // 祝日
                        graphics.FillRectangle(new SolidBrush(m_ThisMonthCollection[i].DrawColor[drawStrings[0]]), m_ThisMonthCollection[i].CellRectF.X + 0.5F, m_ThisMonthCollection[i].CellRectF.Y + 0.5F, m_ThisMonthCollection[i].CellRectF.Width - 0.5F, m_ThisMonthCollection[i].CellRectF.Height - 0.5F);
                    }
                    else
                    {
                        graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), m_ThisMonthCollection[i].CellRectF.X + 0.5F, m_ThisMonthCollection[i].CellRectF.Y + 0.5F, m_ThisMonthCollection[i].CellRectF.Width - 0.5F, m_ThisMonthCollection[i].CellRectF.Height - 0.5F);
                    }

                    for ( int j = 0; j < drawStrings.Length; j++ )
                    {
                        if ( isHoliday &&
                            m_ThisMonthCollection[i].CellDateTime != m_SelectedCell &&
                            m_ThisMonthCollection[i].DrawColor.ContainsKey( drawStrings[j] ) )
                        {
                            foreColor = m_ThisMonthCollection[i].DrawColor[drawStrings[j]];
                        }
                        else
                        {
                            // 選択セルかどうか
                            if ( m_ThisMonthCollection[i].CellDateTime == DateTime.Today && !isHoliday )
                            {
                                foreColor = SystemColors.InfoText;
                            }
                            else if ( isHoliday && m_ThisMonthCollection[i].CellDateTime == m_SelectedCell )
                            {
                                foreColor = SystemColors.Window;
                            }
                            else
                            {
                                foreColor = SystemColors.ControlText;
                            }
                        }

                        // Applies the same fit test as the first pass; fontSize.Height is the same
                        // value as drawInitialY.
                        if ( fontSize.Height * ( j + 1 ) + 3F > m_ThisMonthCollection[i].CellRectF.Height ) break;

                        FontStyle fontStyle;
                        if ( isHoliday )
                        {
                            fontStyle = FontStyle.Bold;
                        }
                        else
                        {
                            fontStyle = FontStyle.Regular;
                        }

                        // 日付を描画
                        TextRenderer.DrawText(
                            graphics
                            , drawStrings[j]
                            , new Font( this.Font, fontStyle )
                            , new Rectangle(
                                (int)( m_ThisMonthCollection[i].CellRectF.X + 3 )
                                , (int)( m_ThisMonthCollection[i].CellRectF.Y + 3 + ( (int)drawInitialY * j ) )
                                , (int)m_ThisMonthCollection[i].CellRectF.Width
                                , (int)drawInitialY )
                            , foreColor
                            , TextFormatFlags.EndEllipsis );
                    }
                }
            }

            // Reused here to hold the previous month's length. For January the previous month is
            // December, which has 31 days, matching the 31 used directly in the January branch
            // below.
            int orginalDayOfWeek = 0;
            // ここから先月部分の描画
            if ( m_SelectMonth - 1 < 1 )
            {
                orginalDayOfWeek = DateTime.DaysInMonth( m_SelectYear, 12 );
            }
            else
            {
                orginalDayOfWeek = DateTime.DaysInMonth( m_SelectYear, m_SelectMonth - 1 );
            }

            // ここから先月部分の描画
            for ( int i = 0; i < m_PreMonthCollection.Count; i++ )
            {
                // まずグレーで隠す
                graphics.FillRectangle(new SolidBrush(SystemColors.ControlLight), m_PreMonthCollection[i].CellRectF.X + 1, m_PreMonthCollection[i].CellRectF.Y + 1, m_PreMonthCollection[i].CellRectF.Width - 2, m_PreMonthCollection[i].CellRectF.Height - 2);
                // セルの縁を描画
                graphics.DrawRectangle(new Pen(SystemColors.ControlDarkDark), m_PreMonthCollection[i].CellRectF.X, m_PreMonthCollection[i].CellRectF.Y, m_PreMonthCollection[i].CellRectF.Width, m_PreMonthCollection[i].CellRectF.Height);

                // Leading cell i gets day (previous length - leading count + 1 + i). For January
                // the value is rebuilt as 31 + i on each pass; for other months it starts at the
                // previous length and is incremented after each cell. For example, September 2021
                // starts on Wednesday, giving 3 leading cells from August's 31 days, which read
                // 29, 30 and 31. January 2022 starts on Saturday, so its 6 leading cells are
                // 2021-12-26 to 2021-12-31.
                if ( m_SelectMonth - 1 <= 0 )
                {
                    // １月から12月に変更する場合
                    orginalDayOfWeek = 31 + i;
                    m_PreMonthCollection[i].Text = ( orginalDayOfWeek - m_PreMonthCollection.Count + 1 ).ToString();
                    m_PreMonthCollection[i].CellDateTime = new DateTime( m_SelectYear - 1, 12, orginalDayOfWeek - m_PreMonthCollection.Count + 1 );
                }
                else
                {
                    // ２月から１２月の間の場合
                    m_PreMonthCollection[i].Text = ( orginalDayOfWeek - m_PreMonthCollection.Count + 1 ).ToString();
                    m_PreMonthCollection[i].CellDateTime = new DateTime( m_SelectYear, m_SelectMonth - 1, orginalDayOfWeek - m_PreMonthCollection.Count + 1 );
                }

                // Adjacent-month text is always drawn in GrayText; a holiday there only switches
                // the font to bold.
                Color foreColor = SystemColors.GrayText;

                // 祝日判定
                Boolean isHoliday = CheckHoliday(m_PreMonthCollection[i]);

                string drawString = ( orginalDayOfWeek - m_PreMonthCollection.Count + 1 ).ToString() + "\r\n" + m_PreMonthCollection[i].HolidayName;
                string[] drawStrings = DefDrawString( graphics, drawString );
                SizeF fontSize = graphics.MeasureString( drawStrings[0], this.Font );
                float drawInitialY = fontSize.Height;

                if ( m_SelectMonth - 1 <= 0 )
                {
                    for ( int j = 0; j < drawStrings.Length; j++ )
                    {
                        if ( drawInitialY * ( j + 1 ) + 3F > m_PreMonthCollection[i].CellRectF.Height ) break;

                        FontStyle fontStyle;
                        if ( isHoliday )
                        {
                            fontStyle = FontStyle.Bold;
                        }
                        else
                        {
                            fontStyle = FontStyle.Regular;
                        }

                        // 日付を描画
                        TextRenderer.DrawText(
                            graphics
                            , drawStrings[j]
                            , new Font( this.Font, fontStyle )
                            , new Rectangle(
                                (int)( m_PreMonthCollection[i].CellRectF.X + 3 )
                                , (int)( m_PreMonthCollection[i].CellRectF.Y + 3 + ( (int)drawInitialY * j ) )
                                , (int)m_PreMonthCollection[i].CellRectF.Width
                                , (int)drawInitialY )
                            , foreColor
                            , TextFormatFlags.EndEllipsis );
                    }
                }
                else
                {
                    for ( int j = 0; j < drawStrings.Length; j++ )
                    {
                        if ( drawInitialY * ( j + 1 ) + 3F > m_PreMonthCollection[i].CellRectF.Height ) break;

                        FontStyle fontStyle;
                        if ( isHoliday )
                        {
                            fontStyle = FontStyle.Bold;
                        }
                        else
                        {
                            fontStyle = FontStyle.Regular;
                        }

                        // 日付を描画
                        TextRenderer.DrawText(
                            graphics
                            , drawStrings[j]
                            , new Font( this.Font, fontStyle )
                            , new Rectangle(
                                (int)( m_PreMonthCollection[i].CellRectF.X + 3 )
                                , (int)( m_PreMonthCollection[i].CellRectF.Y + 3 + ( (int)drawInitialY * j ) )
                                , (int)m_PreMonthCollection[i].CellRectF.Width
                                , (int)drawInitialY )
                            , foreColor
                            , TextFormatFlags.EndEllipsis );
                    }
                    orginalDayOfWeek++;
                }
            }

            // ここから来月部分の描画
            for ( int i = 0; i < m_NextMonthCollection.Count; i++ )
            {
                // まずグレーで隠す
                graphics.FillRectangle(new SolidBrush(SystemColors.ControlLight), m_NextMonthCollection[i].CellRectF.X + 1, m_NextMonthCollection[i].CellRectF.Y + 1, m_NextMonthCollection[i].CellRectF.Width - 2, m_NextMonthCollection[i].CellRectF.Height - 2);
                // セルの縁を描画
                graphics.DrawRectangle(new Pen(SystemColors.ControlDarkDark), m_NextMonthCollection[i].CellRectF.X, m_NextMonthCollection[i].CellRectF.Y, m_NextMonthCollection[i].CellRectF.Width, m_NextMonthCollection[i].CellRectF.Height);

                // Trailing cell i is day i + 1 of the following month, and December wraps into
                // January of the next year.
                m_NextMonthCollection[i].Text = ( i + 1 ).ToString();

                if ( m_SelectMonth + 1 > 12 )
                {
                    // 12月から１月に変更する場合
                    m_NextMonthCollection[i].CellDateTime = new DateTime( m_SelectYear + 1, 1, i + 1 );
                }
                else
                {
                    // １月から１１月の間の場合
                    m_NextMonthCollection[i].CellDateTime = new DateTime( m_SelectYear, m_SelectMonth + 1, i + 1 );
                }

                Color foreColor = SystemColors.GrayText;

                // 祝日判定
                Boolean isHoliday = CheckHoliday(m_NextMonthCollection[i]);

                string drawString = ( i + 1 ).ToString() + "\r\n" + m_NextMonthCollection[i].HolidayName;
                string[] drawStrings = DefDrawString( graphics, drawString );
                SizeF fontSize = graphics.MeasureString( drawStrings[0], this.Font );
                float drawInitialY = fontSize.Height;

                for ( int j = 0; j < drawStrings.Length; j++ )
                {
                    if ( drawInitialY * ( j + 1 ) + 3F > m_NextMonthCollection[i].CellRectF.Height ) break;

                    FontStyle fontStyle;
                    if ( isHoliday )
                    {
                        fontStyle = FontStyle.Bold;
                    }
                    else
                    {
                        fontStyle = FontStyle.Regular;
                    }

                    // 日付を描画
                    TextRenderer.DrawText(
                        graphics
                        , drawStrings[j]
                        , new Font( this.Font, fontStyle )
                        , new Rectangle(
                            (int)( m_NextMonthCollection[i].CellRectF.X + 3 )
                            , (int)( m_NextMonthCollection[i].CellRectF.Y + 3 + ( (int)drawInitialY * j ) )
                            , (int)m_NextMonthCollection[i].CellRectF.Width
                            , (int)drawInitialY )
                        , foreColor
                        , TextFormatFlags.EndEllipsis );
                }
            }
        }

        // ある日付が祝日かどうかを判定し、背景の色を変更する
        private Boolean CheckHoliday(CalendarDef tableStruct)
        {
            // Marks one cell and returns whether it is a holiday. A holiday is considered when its
            // month is the displayed month or next to it; weekday rules pass regardless of month.
            // The date-based modes set IsHoliday, add the name to HolidayNames and to the
            // line-separated HolidayName, and record colors in DrawColor under the day-number text
            // and the holiday name. A legal holiday on Sunday also schedules the next day in
            // m_Substitute, which later calls for other cells consume. The method returns false at
            // once when no holidays are set.
            Boolean returnbool = false;
            // Ends up reflecting the last holiday matched for this cell. The substitute step at
            // the end uses it to decide whether the pending substitute lands on this cell or moves
            // on by a day.
            Boolean isLegalClass = false;

            StringBuilder sb = new StringBuilder();

            if ( m_HolidayCollection == null || m_HolidayCollection.Count == 0 )
            {
                return returnbool;
            }

            foreach (BEHoliday holiday in m_HolidayCollection)
            {
                // Pre-filter: date-based holidays are considered only for the displayed month
                // number and the numbers one below and one above it, which covers the leading and
                // trailing cells. Weekday holidays skip this test.
                if ( holiday.InputMode == DateInputMode.DayOfWeek || holiday.Month == m_SelectMonth || holiday.Month == m_SelectMonth - 1 || holiday.Month == m_SelectMonth + 1 )
                {
                    switch ( holiday.InputMode )
                    {
                        case DateInputMode.Day:
                        {
                            // Day mode matches month and day in any year, so the same date repeats
                            // every year.
                            if ( tableStruct.CellDateTime.Month != holiday.Month ) continue;
                            if ( tableStruct.CellDateTime.Day != holiday.Day ) continue;
                            // A legal holiday that falls on Sunday (DayOfWeek value 0) schedules
                            // the next day as its substitute. The holiday color is stored under
                            // the substitute-holiday key and under the next day's number, so the
                            // substitute cell is painted the same way.
                            isLegalClass = holiday.LegalClass;
                            // 法律祝日ならば振替休日チェックを行う
                            if ( holiday.LegalClass )
                            {
                                // 日曜日かどうか
                                if(tableStruct.CellDateTime.DayOfWeek == 0)
                                {
                                    // 日曜日なら翌日に振替休日
                                    m_Substitute.CellDateTime = tableStruct.CellDateTime.AddDays(1);
                                    m_Substitute.DrawColor["振替休日"] = holiday.ForeColor;
                                    // The substitute copies the holiday's color while this cell's
                                    // day color is still unset, and that day color once an earlier
                                    // holiday set it. A Name of "0", as for Color.Empty, also counts
                                    // as unset.
                                    if ( tableStruct.DrawColor.ContainsKey( tableStruct.CellDateTime.Day.ToString() ) == false ||
                                        tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0" )
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = holiday.ForeColor;
                                    }
                                    else
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()];
                                    }
                                }
                            }

                            tableStruct.IsHoliday = true;
                            // returnbool also shows whether a name has already been added, so each
                            // later name is joined after a line break. Two holidays on one date
                            // produce two name lines, in collection order.
                            if (returnbool == true)
                            {
                                sb.Append("\r\n" + holiday.Name);
                            }
                            else
                            {
                                sb.Append(holiday.Name);
                            }
                            tableStruct.HolidayNames.Add( holiday.Name );
                            tableStruct.HolidayName = sb.ToString();

                            // The day-number color keeps the first holiday's color, because it is
                            // written only while absent or still empty. Each holiday's own name
                            // key always gets its color, so each name line can be colored
                            // separately.
                            if ( tableStruct.DrawColor.ContainsKey( tableStruct.CellDateTime.Day.ToString() ) == false ||
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0" )
                            {
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()] = holiday.ForeColor;
                            }
                            tableStruct.DrawColor[holiday.Name] = holiday.ForeColor;

                            returnbool = true;
                            continue;
                        }
                        case DateInputMode.WeekIndex:
                        {
                            // The nth-weekday day is computed before the month test.
                            // GetDayByOrdinalNumber returns -1 or 0 when it finds no day, and no
                            // cell day equals either value.
                            int targetDay = GetDayByOrdinalNumber( holiday, tableStruct );
                            if ( tableStruct.CellDateTime.Month != holiday.Month ) continue;
                            if ( tableStruct.CellDateTime.Day != targetDay ) continue;
                            isLegalClass = holiday.LegalClass;

                            // 法律祝日ならば振替休日チェックを行う
                            if ( holiday.LegalClass )
                            {
                                // 日曜日かどうか
                                if ( tableStruct.CellDateTime.DayOfWeek == 0 )
                                {
                                    // 日曜日なら翌日に振替休日
                                    m_Substitute.CellDateTime = tableStruct.CellDateTime.AddDays( 1 );
                                    m_Substitute.DrawColor["振替休日"] = holiday.ForeColor;
                                    if ( tableStruct.DrawColor.ContainsKey( tableStruct.CellDateTime.Day.ToString() ) == false ||
                                        tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0" )
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = holiday.ForeColor;
                                    }
                                    else
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()];
                                    }
                                }
                            }

                            tableStruct.IsHoliday = true;
                            if ( returnbool == true )
                            {
                                sb.Append( "\r\n" + holiday.Name );
                            }
                            else
                            {
                                sb.Append( holiday.Name );
                            }
                            tableStruct.HolidayNames.Add( holiday.Name );
                            tableStruct.HolidayName = sb.ToString();

                            if ( tableStruct.DrawColor.ContainsKey( tableStruct.CellDateTime.Day.ToString() ) == false ||
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0" )
                            {
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()] = holiday.ForeColor;
                            }
                            tableStruct.DrawColor[holiday.Name] = holiday.ForeColor;

                            returnbool = true;
                            continue;
                        }
                        case DateInputMode.DayOfWeek:
                        {
                            // Weekday mode matches by the cell's column, so every cell in that
                            // column is marked, greyed cells included. It adds no name, so the
                            // cell text stays the bare number, and it sets only the day-number
                            // color.
                            if ( tableStruct.CellDayType != holiday.DayOfWeek )
                            {
                                continue;
                            }

                            isLegalClass = holiday.LegalClass;
                            // 法律祝日ならば振替休日チェックを行う
                            if ( holiday.LegalClass )
                            {
                                // 日曜日かどうか
                                if ( tableStruct.CellDateTime.DayOfWeek == 0 )
                                {
                                    // 日曜日なら翌日に振替休日
                                    m_Substitute.CellDateTime = tableStruct.CellDateTime.AddDays( 1 );
                                    if ( tableStruct.DrawColor.ContainsKey( tableStruct.CellDateTime.Day.ToString() ) == false ||
                                        tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0" )
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = holiday.ForeColor;
                                    }
                                    else
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()];
                                    }
                                }
                            }

                            tableStruct.IsHoliday = true;
                            if ( tableStruct.DrawColor.ContainsKey( tableStruct.CellDateTime.Day.ToString() ) == false ||
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0" )
                            {
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()] = holiday.ForeColor;
                            }
                            returnbool = true;
                            continue;
                        }
                        case DateInputMode.Yearly:
                        {
                            // Yearly mode matches one exact date, including the year.
                            if (tableStruct.CellDateTime.Year != holiday.Year) continue;
                            if (tableStruct.CellDateTime.Month != holiday.Month) continue;
                            if (tableStruct.CellDateTime.Day != holiday.Day) continue;
                            isLegalClass = holiday.LegalClass;

                            // 法律祝日ならば振替休日チェックを行う
                            if (holiday.LegalClass)
                            {
                                // 日曜日かどうか
                                if (tableStruct.CellDateTime.DayOfWeek == 0)
                                {
                                    // 日曜日なら翌日に振替休日
                                    m_Substitute.CellDateTime = tableStruct.CellDateTime.AddDays(1);
                                    m_Substitute.DrawColor["振替休日"] = holiday.ForeColor;
                                    if (tableStruct.DrawColor.ContainsKey(tableStruct.CellDateTime.Day.ToString()) == false ||
                                        tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0")
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = holiday.ForeColor;
                                    }
                                    else
                                    {
                                        m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()] = tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()];
                                    }
                                }
                            }

                            tableStruct.IsHoliday = true;
                            if (returnbool == true)
                            {
                                sb.Append("\r\n" + holiday.Name);
                            }
                            else
                            {
                                sb.Append(holiday.Name);
                            }
                            tableStruct.HolidayNames.Add(holiday.Name);
                            tableStruct.HolidayName = sb.ToString();

                            if (tableStruct.DrawColor.ContainsKey(tableStruct.CellDateTime.Day.ToString()) == false ||
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()].Name == "0")
                            {
                                tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()] = holiday.ForeColor;
                            }
                            tableStruct.DrawColor[holiday.Name] = holiday.ForeColor;

                            returnbool = true;
                            continue;
                        }
                    }
                }
            }

            // 振替休日がセットされていたら、セットしているセルを休日にして色とypeを変更します。
            // すでに祝日になっていても、文字を追加して赤文字に変更する
            if ( m_Substitute.CellDateTime != new DateTime() )
            {
                // Runs only while a substitute is pending, that is, while its date differs from
                // the default DateTime. If this cell is the pending date and the last holiday
                // matched here was not legal (or none matched), the cell becomes the substitute:
                // its name goes on the first name line, the stored colors are copied, and the
                // pending state is cleared. If the cell is itself a legal holiday, the pending
                // date and its day-number color move on by one day. For example, legal holidays on
                // Sunday the 3rd and Monday the 4th push the substitute to the 5th.
                if ( tableStruct.CellDateTime == m_Substitute.CellDateTime && !isLegalClass )
                {
                    if (tableStruct.HolidayName != null && tableStruct.HolidayName == string.Empty)
                    {
                        tableStruct.HolidayName = "振替休日";
                    }
                    else if (tableStruct.HolidayName != null && tableStruct.HolidayName != string.Empty)
                    { 
                        tableStruct.HolidayName = tableStruct.HolidayName.Insert(0, "振替休日\r\n");
                    }
                    tableStruct.IsHoliday = true;
                    // 振替休日になった日にち用に振替休日でセットした色をセットする
                    if ( m_Substitute.DrawColor.ContainsKey( m_Substitute.CellDateTime.Day.ToString() ) )
                    {
                        tableStruct.DrawColor[tableStruct.CellDateTime.Day.ToString()] = m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()];
                    }

                    if ( m_Substitute.DrawColor.ContainsKey( "振替休日" ) )
                    {
                        tableStruct.DrawColor["振替休日"] = m_Substitute.DrawColor["振替休日"];
                    }
                     // 振替休日をリセット
                    m_Substitute = new CalendarDef();
                    returnbool = true;
                }
                else if ( tableStruct.CellDateTime == m_Substitute.CellDateTime & isLegalClass )
                {
                    m_Substitute.DrawColor[m_Substitute.CellDateTime.AddDays( 1 ).Day.ToString()] = m_Substitute.DrawColor[m_Substitute.CellDateTime.Day.ToString()];
                    m_Substitute.DrawColor.Remove( m_Substitute.CellDateTime.Day.ToString() );
                    m_Substitute.CellDateTime = m_Substitute.CellDateTime.AddDays( 1 );
                }
            }

            // 祝日の可で描画する
            return returnbool;
        }

        /// <summary>
        /// 自セルに表示できるかどうかチェックする
        /// </summary>
        /// <param name="rectF"></param>
        /// <param name="graphics"></param>
        /// <returns></returns>
        private bool CheckCanDisplay( RectangleF rectF, string[] displayString ,Graphics graphics )
        {
            // Fit test for a cell. The total height is the first line's height times the line
            // count plus the 3-pixel top inset, and every line's width must also fit. For example,
            // three 15-pixel lines need 48 pixels, more than a 37.5-pixel cell, so the holiday
            // names are shown through the tooltip. Empty input or a missing Graphics counts as not
            // fitting.
            if ( displayString == null || displayString.Length == 0 || graphics == null )
            {
                return false;
            }

            if ( graphics.MeasureString( displayString[0], this.Font ).Height * displayString.Length + 3F > rectF.Height )
            {
                return false;
            }

            for ( int i = 0; i < displayString.Length; i++ )
            {
                if ( graphics.MeasureString( displayString[i], this.Font ).Width > rectF.Width )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits the cell text on CRLF and drops empty entries, so a day number followed by an
        /// empty holiday name yields a one-element array.
        /// </summary>
        private string[] DefDrawString( Graphics graphics, string initialString )
        {
            return initialString.Split( new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries );
        }

        /// <summary>
        /// Finds the day of the month that is the holiday's nth weekday, using each cell's column
        /// weekday. Returns -1 when WeekIndex is outside First..Last and 0 when nothing is found.
        /// Cells still holding the default DateTime (year 1) have not been stamped in this paint
        /// and are skipped. So while DrawTable works through the current month, only days up to the
        /// one being checked are counted, which is enough to match it.
        /// </summary>
        private int GetDayByOrdinalNumber( BEHoliday holiday, CalendarDef tableStruct )
        {
            if ( holiday.WeekIndex < WeekIndex.First || holiday.WeekIndex > WeekIndex.Last )
            {
                return -1;
            }

            int retDay = 0;

            if ( holiday.Month == m_SelectMonth )
            {
                // 当月用
                int orginalDayOfWeek = 0;
                for ( int i = 0; i < m_ThisMonthCollection.Count; i++ )
                {
                    if ( m_ThisMonthCollection[i].CellDateTime.Year != 1 )
                    {
                        if ( m_ThisMonthCollection[i].CellDayType == holiday.DayOfWeek )
                        {
                            orginalDayOfWeek++;
                        }

                        // A match occurs when the running count equals (int)WeekIndex + 1, giving
                        // day i + 1. For example, when that value is 2 and the Mondays fall on the
                        // 3rd and 10th, the count reaches 2 at index 9 and the result is 10. For
                        // Last, a count of 4 on that weekday with index i + 7 past the month's end
                        // returns that fourth occurrence; in a 28-day February with Mondays on the
                        // 7th, 14th, 21st and 28th this gives 28.
                        if ( orginalDayOfWeek == (int)holiday.WeekIndex + 1 )
                        {
                            retDay = i + 1;
                            break;
                        }
                        else if ( orginalDayOfWeek == 4 && holiday.WeekIndex == WeekIndex.Last 
                            && m_ThisMonthCollection.Count <= i + 7 && m_ThisMonthCollection[i].CellDayType == holiday.DayOfWeek )
                        {
                            // 第4週を指定している場合、５曜日であっても第４週しか無い場合は第4週を返す
                            retDay = i + 1;
                            if ( retDay <= DateTime.DaysInMonth( m_ThisMonthCollection[i].CellDateTime.Year, m_ThisMonthCollection[i].CellDateTime.Month ) )
                            {
                                // 該当月に存在する場合のみ有効。
                                break;
                            }
                            else
                            {
                                // 該当月に存在しない場合は、４曜日にする。
                                retDay -= 7;
                                break;
                            }
                        }
                    }
                }
            }
            else if ( holiday.Month < m_SelectMonth )
            {
                // 前月用
                for ( int i = m_PreMonthCollection.Count - 1; i > -1; i-- )
                {
                    // Previous-month holidays are resolved from the leading cells, scanned from
                    // the last one. For each cell on the right weekday, the ordinal is found by
                    // stepping back 7 days until the day is 7 or less; day 26 steps through 26,
                    // 19, 12 and 5, making it the fourth occurrence. An occurrence not shown among
                    // the leading cells yields 0.
                    if ( m_PreMonthCollection[i].CellDateTime.Year != 1 && m_PreMonthCollection[i].CellDayType == holiday.DayOfWeek )
                    {
                        int weekOfDay = 0;

                        for ( int j = m_PreMonthCollection[i].CellDateTime.Day; j > 0; j -= 7 )
                        {
                            weekOfDay++;

                            if ( weekOfDay == (int)holiday.WeekIndex + 1 && j <= 7 )
                            {
                                retDay = m_PreMonthCollection[i].CellDateTime.Day;
                                break;
                            }
                            else if ( weekOfDay == 4 && holiday.WeekIndex == WeekIndex.Last && j <= 7 )
                            {
                                // 第4週を指定している場合、５曜日であっても第４週しか無い場合は第4週を返す
                                retDay = m_PreMonthCollection[i].CellDateTime.Day;
                                break;
                            }

                            if ( weekOfDay > (int)holiday.WeekIndex + 1 )
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else if ( holiday.Month > m_SelectMonth )
            {
                // 翌月用
                int orginalDayOfWeek = 0;
                // Next-month holidays count occurrences of the weekday across the trailing cells,
                // starting from the first one.
                for ( int i = 0; i < m_NextMonthCollection.Count; i++ )
                {
                    if ( m_NextMonthCollection[i].CellDateTime.Year != 1 )
                    {
                        if ( m_NextMonthCollection[i].CellDayType == holiday.DayOfWeek )
                        {
                            orginalDayOfWeek++;
                        }

                        if ( orginalDayOfWeek == (int)holiday.WeekIndex + 1 )
                        {
                            retDay = m_NextMonthCollection[0].CellDateTime.Day + i + 1;
                            break;
                        }
                    }
                }
            }

            return retDay;
        }

        /// <summary>
        /// Inclusive range test on full DateTime values: a date equal to either limit passes, and a
        /// null limit leaves that side open. With a maximum of 2020-10-15, that date passes and
        /// 2020-10-16 does not. The click handlers and Move methods use it to decide between taking
        /// a date and snapping to a limit.
        /// </summary>
        private bool IsIncludeLimitRange( DateTime dateTime )
        {
            if ( m_MaxLimitDate != null && 0 < dateTime.CompareTo( m_MaxLimitDate.Value ) )
            {
                return false;
            }

            if ( m_MinimumLimitDate != null && dateTime.CompareTo( m_MinimumLimitDate.Value ) < 0 )
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose rather than from a
            // finalizer, then lets the base class release the control's own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
