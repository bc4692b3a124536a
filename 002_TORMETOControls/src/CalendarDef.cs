/*
 * Holds the state for drawing one calendar day cell: its text, the cell rectangle computed from
 * row height and column width, a string-keyed color map, holiday flag and names, weekday and date.
 * Every property is a plain get/set over its backing field with no validation or derivation, so
 * the caller fills in each value and reads it back when drawing. New instances start with empty
 * text and holiday name, display enabled, not a holiday, and an empty name list and color
 * dictionary.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;

namespace TORMETO.Controls
{
    internal class CalendarDef
    {
        #region フィールド
        private string m_Text = string.Empty;
        private bool m_CanDisplay = true;
        private bool m_IsHoliday = false;
        private string m_HolidayName = string.Empty;
        /// <summary>
        /// Starts empty rather than null, so callers can add names at once; the setter accepts any
        /// list, including null.
        /// </summary>
        private List<string> m_HolidayNameList = new List<string>();
        /// <summary>
        /// Keys are free-form strings chosen by the caller; a missing key throws on indexer lookup,
        /// so readers must agree with writers on key names.
        /// </summary>
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        /// <summary>
        /// Defaults to an all-zero rectangle until the caller assigns the computed cell area.
        /// </summary>
        private RectangleF m_RectF;
        /// <summary>
        /// Not derived from m_DateTime; the caller sets both, and until set this holds
        /// DayOfWeek.Sunday, the enum's zero value.
        /// </summary>
        private DayOfWeek m_DayType;
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned.
        /// </summary>
        private DateTime m_DateTime;
        #endregion

        #region プロパティ
        /// <summary>
        /// テキスト
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
        /// <summary>
        /// 行の高さと列の幅を算出した矩形
        /// </summary>
        public RectangleF CellRectF
        {
            get { return m_RectF; }
            set { m_RectF = value; }
        }

        /// <summary>
        /// カレンダーの各日付の描画に使用する色
        /// </summary>
        public Dictionary<string,Color> DrawColor
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        /// <summary>
        /// 休日プロパティ
        /// </summary>
        public bool IsHoliday
        {
            get { return m_IsHoliday; }
            set { m_IsHoliday = value; }
        }

        /// <summary>
        /// 曜日プロパティ
        /// </summary>
        public DayOfWeek CellDayType
        {
            get { return m_DayType; }
            set { m_DayType = value; }
        }

        /// <summary>
        /// 日付プロパティ
        /// </summary>
        public DateTime CellDateTime
        {
            get { return m_DateTime; }
            set { m_DateTime = value; }
        }
        /// <summary>
        /// 祝日名称プロパティ
        /// </summary>
        public string HolidayName
        {
            get { return m_HolidayName; }
            set { m_HolidayName = value; }
        }
        /// <summary>
        /// 祝日名称リストプロパティ
        /// </summary>
        public List<string> HolidayNames
        {
            get { return m_HolidayNameList; }
            set { m_HolidayNameList = value; }
        }

        /// <summary>
        /// テキスト描画可否
        /// </summary>
        public bool CanDisplay
        {
            get { return m_CanDisplay; }
            set { m_CanDisplay = value; }
        }
        #endregion

    }
}
