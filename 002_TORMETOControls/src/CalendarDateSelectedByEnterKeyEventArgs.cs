using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// カレンダーの日付をEnterキーで選択したときのイベントデータ。
    /// </summary>
    public class CalendarDateSelectedByEnterKeyEventArgs : EventArgs
    {
        /// <summary>日付</summary>
        public DateTime Date { get; set; }
    }
}
