/*
 * Records which journal, by date and number, had its line approvers reset during conversion, and
 * renders it as a log message.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// コンバートで伝票の明細行承認者を初期化したことを伝えるログ文字列です。
    /// </summary>
    internal class ConvertLogText_JournalHeader : IConvertLogText
    {
        private readonly IntDate m_Date;
        private readonly int m_Number;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="date">伝票日付</param>
        /// <param name="number">伝票番号</param>
        public ConvertLogText_JournalHeader(IntDate date, int number)
        {
            m_Date = date;
            m_Number = number;
        }

        /// <summary>ログ文字列を取得します。</summary>
        public string GetLogText()
        {
            // The date is rendered in the Western calendar with the yyyy/MM/dd pattern, followed
            // by the journal number.
            return string.Format("伝票 '{0} {1}' の明細行承認者を初期化しました。", m_Date.ToSeirekiString("yyyy/MM/dd"), m_Number);
        }
    }
}
