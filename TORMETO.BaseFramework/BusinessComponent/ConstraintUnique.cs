/*
 * Carries a unique-constraint code and optional message as an IBusinessConstraintError, with both
 * values fixed at construction.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 一意制約のエラーです。 BCMethodContext.SetConstraintError に渡します。
    /// </summary>
    public class ConstraintUnique : IBusinessConstraintError
    {
        #region 定数

        /// <summary>
        /// 制約コードです。
        /// </summary>
        public static class Codes
        {
            /// <summary>コードが重複しています。</summary>
            public const string UniqueCode = "001";

            /// <summary>IDが重複しています。</summary>
            public const string UniqueId = "002";
        }

        #endregion

        #region フィールド

        /// <summary>
        /// Codes.UniqueCode and Codes.UniqueId hold the same strings as
        /// ErrorMessageConstraint.ErrorNumber1 and ErrorNumber2, but any string is accepted.
        /// </summary>
        private readonly string m_Code;
        /// <summary>
        /// Null when built from the code alone; Message passes it through without a fallback, so
        /// callers build the text themselves, for example with
        /// ErrorMessageConstraint.GetUniqueCodeMessage1.
        /// </summary>
        private readonly string m_Message;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 制約コードを指定して作成します。
        /// </summary>
        /// <param name="code">制約コード</param>
        public ConstraintUnique(string code)
            : this(code, null)
        {
        }

        /// <summary>
        /// 制約コードとメッセージを指定して作成します。
        /// </summary>
        /// <param name="code">制約コード</param>
        /// <param name="message">メッセージ</param>
        public ConstraintUnique(string code, string message)
        {
            m_Code = code;
            m_Message = message;
        }

        #endregion

        #region プロパティ

        /// <summary>制約コードを取得します。</summary>
        public string Code
        {
            get { return m_Code; }
        }

        /// <summary>メッセージを取得します。</summary>
        public string Message
        {
            get { return m_Message; }
        }

        #endregion
    }
}
