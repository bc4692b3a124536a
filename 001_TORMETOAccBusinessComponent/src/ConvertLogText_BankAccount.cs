/*
 * Holds an account name and its old and new codes from a conversion, and formats them into a
 * Japanese log message for the IConvertLogText consumer.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// コンバートで銀行口座コードを3桁にしたことを伝えるログ文字列です。
    /// </summary>
    internal class ConvertLogText_BankAccount : IConvertLogText
    {
        /// <summary>
        /// Values are captured at construction and are read-only, so the text always reflects the
        /// codes passed in.
        /// </summary>
        private readonly string m_Name;
        private readonly string m_OldCode;
        private readonly string m_NewCode;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">口座名</param>
        /// <param name="oldCode">変更前のコード</param>
        /// <param name="newCode">変更後のコード</param>
        public ConvertLogText_BankAccount(string name, string oldCode, string newCode)
        {
            m_Name = name;
            m_OldCode = oldCode;
            m_NewCode = newCode;
        }

        /// <summary>ログ文字列を取得します。</summary>
        public string GetLogText()
        {
            return string.Format("銀行口座 '{0}' のコードを '{1}' から '{2}' に変更しました。", m_Name, m_OldCode, m_NewCode);
        }
    }
}
