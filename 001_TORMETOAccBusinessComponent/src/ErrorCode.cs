/*
 * Builds composite error codes by concatenating a caller-supplied class code, a three-digit method
 * number chosen from the function type, and a three-digit constraint code chosen from the error
 * type. GetErrorCodeString calls GetErrorCodeNumberString for the last part. Some constraint codes
 * are taken from ConstraintBeginLock and ConstraintReferenceBy, so they match what those
 * constraints report.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// ほかのコンポーネントが返すエラーコード (クラスコード 5 桁 + メソッド番号 3 桁 + 制約コード 3 桁) を組み立てます。
    /// </summary>
    internal static class ErrorCode
    {
        #region メソッド

        /// <summary>
        /// 機能とエラーの種類からエラーコードを組み立てます。
        /// </summary>
        /// <param name="functionType">機能 (メソッド番号)</param>
        /// <param name="errorType">エラーの種類 (制約コード)</param>
        /// <param name="classCode">クラスコード</param>
        /// <returns>エラーコード</returns>
        public static string GetErrorCodeString(FunctionType functionType, ErrorType errorType, string classCode)
        {
            string methodNumber;
            // Any function type other than Application, Bu and Kmk, including ones added later,
            // falls to method number 658.
            switch (functionType)
            {
                case FunctionType.Application: methodNumber = "010"; break;     // BCCommonAreaUser.Create
                case FunctionType.Bu: methodNumber = "610"; break;              // BCBu.ChangeCodeLength_Internal
                case FunctionType.Kmk: methodNumber = "901"; break;             // BCKmk.UpdateUseMode_Internal
                default: methodNumber = "658"; break;                           // BCMaintenance.UpdateDrCrMatchNumber
            }
            // For example, class code 12345 with Bu and Unique yields 12345610001; the class code
            // itself is appended as given, without a length check.
            return classCode + methodNumber + GetErrorCodeNumberString(errorType);
        }

        /// <summary>
        /// エラーの種類の制約コードを取得します。
        /// </summary>
        /// <param name="errorType">エラーの種類</param>
        /// <returns>制約コード (3 桁)</returns>
        public static string GetErrorCodeNumberString(ErrorType errorType)
        {
            switch (errorType)
            {
                case ErrorType.Unique: return "001";
                case ErrorType.LockErrorExists: return ConstraintBeginLock.LockErrorCode;
                case ErrorType.ExistError: return "514";
                case ErrorType.ExistUse: return ConstraintReferenceBy.Codes.RefBy;
                default: return "900";
            }
        }

        #endregion
    }
}
