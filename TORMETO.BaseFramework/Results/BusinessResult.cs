/*
 * Carries the outcome of a business call: a status that starts as Completed, an optional error
 * code and message, and an inner result. Assigning a non-empty ErrorCode or calling SetErrorInfo
 * switches the status to Error, and BusinessComponentSink reads that status to decide between
 * commit and rollback.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessResult
    {
        #region フィールド

        private BusinessStatus m_Status = BusinessStatus.Completed;
        private string m_ErrorCode;
        private string m_ErrorMessage;

        #endregion

        #region プロパティ

        /// <summary>
        /// 処理結果の状態を取得または設定します。
        /// </summary>
        public BusinessStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        /// <summary>
        /// エラーコードを取得または設定します。エラーコードを設定すると、状態はエラーになります。
        /// </summary>
        public string ErrorCode
        {
            get { return m_ErrorCode; }
            set
            {
                m_ErrorCode = value;
                // Clearing the code with null or empty leaves the status unchanged, so an Error
                // status stays until Status is set back explicitly.
                if (!string.IsNullOrEmpty(value))
                {
                    m_Status = BusinessStatus.Error;
                }
            }
        }

        /// <summary>
        /// エラーメッセージを取得または設定します。
        /// </summary>
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; }
        }

        /// <summary>
        /// エラーの原因となった内部の処理結果を取得または設定します。
        /// </summary>
        public BusinessResult InnerResult { get; set; }

        /// <summary>
        /// エラーコードの内訳を取得します。
        /// </summary>
        public ErrorCodeInfo ErrorCodeInfo
        {
            // Built anew on each read from the current code, so it follows later changes; a null
            // code is treated as an empty string.
            get { return new ErrorCodeInfo(m_ErrorCode); }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// エラー情報を設定し、状態をエラーにします。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        public void SetErrorInfo(string errorCode, string errorMessage)
        {
            // Unlike the ErrorCode setter, this sets Error even when errorCode is null or empty.
            m_Status = BusinessStatus.Error;
            m_ErrorCode = errorCode;
            m_ErrorMessage = errorMessage;
        }

        #endregion
    }
}
