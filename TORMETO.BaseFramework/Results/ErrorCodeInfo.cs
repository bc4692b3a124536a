using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// エラーコードの内訳 (クラスコード 5 桁 + メソッド番号 3 桁 + 制約コード 3 桁) を表します。
    /// </summary>
    [Serializable]
    public class ErrorCodeInfo
    {
        #region フィールド

        private readonly string m_ErrorCode;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// エラーコードから内訳を作成します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        public ErrorCodeInfo(string errorCode)
        {
            m_ErrorCode = errorCode ?? string.Empty;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 制約コード (エラーコードの末尾 3 桁) を取得します。
        /// </summary>
        public string ConstraintCode
        {
            get
            {
                int length = BusinessConstants.C_ERRORCODE_LENGTH;
                return m_ErrorCode.Length <= length ? m_ErrorCode : m_ErrorCode.Substring(m_ErrorCode.Length - length);
            }
        }

        /// <summary>
        /// メソッドコード (制約コードを除いた部分) を取得します。
        /// </summary>
        public string MethodCode
        {
            get
            {
                int length = BusinessConstants.C_ERRORCODE_LENGTH;
                return m_ErrorCode.Length <= length ? string.Empty : m_ErrorCode.Substring(0, m_ErrorCode.Length - length);
            }
        }

        #endregion
    }
}
