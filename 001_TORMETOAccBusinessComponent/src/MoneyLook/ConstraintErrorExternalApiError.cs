/*
 * A constraint error for a failed call to an external service, with the fixed code 011. The
 * message names the service from the enum member given at construction, which is the only part
 * that varies.
 */
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.MoneyLook
{
    /// <summary>
    /// 外部サービスの呼び出しに失敗したエラーです。
    /// </summary>
    internal class ConstraintErrorExternalApiError : IBusinessConstraintError
    {
        #region 列挙体

        /// <summary>
        /// 外部サービスの種類
        /// </summary>
        internal enum ExternalApiType
        {
            /// <summary>MoneyLook</summary>
            MoneyLook,
        }

        #endregion

        #region フィールド

        /// <summary>
        /// Set once in the constructor and read only when Message is built.
        /// </summary>
        private readonly ExternalApiType m_ApiType;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 外部サービスの種類を指定して作成します。
        /// </summary>
        /// <param name="apiType">外部サービスの種類</param>
        public ConstraintErrorExternalApiError(ExternalApiType apiType)
        {
            m_ApiType = apiType;
        }

        #endregion

        #region プロパティ

        /// <summary>制約コード</summary>
        public string Code
        {
            // Every instance returns this same code, whatever ApiType is.
            get { return "011"; }
        }

        /// <summary>メッセージ</summary>
        public string Message
        {
            // The enum is concatenated by name, so ExternalApiType.MoneyLook gives text starting
            // with "MoneyLook". Renaming the member therefore changes the message users see.
            get { return m_ApiType + " との連携でエラーが発生しました。接続情報を確認してください。"; }
        }

        #endregion
    }
}
