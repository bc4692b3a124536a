/*
 * Checks the bank code, branch name and branch code held by a BCBankAccountMethodContext, in that
 * order, and throws a warning-level TormetoBCException at the first field that fails. Fields after
 * the failing one are not checked. With the default message, the field's label is put into the
 * template; a message given to the constructor is thrown as given.
 */
using System;
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 金融機関コード・支店名・店番号が正しいかどうかを判定する仕様
    /// </summary>
    sealed class ExceptionConstraintBankCodeAndBranchNameAndBranchCodeSpec : IBusinessConstraint
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExceptionConstraintBankCodeAndBranchNameAndBranchCodeSpec()
            : this(null)
        {
        }
        #endregion

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string m_ErrorMessage = "{0}が不正です。";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ</param>
        public ExceptionConstraintBankCodeAndBranchNameAndBranchCodeSpec(string errorMessage)
        {
            // A null or empty message keeps the default template.
            if (String.IsNullOrEmpty(errorMessage) == false)
            {
                m_ErrorMessage = errorMessage;
            }
        }
        #region IBusinessConstraint メンバ

        /// <summary>
        ///  金融機関コード、支店名、店番号の妥当性を判定
        /// </summary>
        /// <param name="methodContext">業務オブジェクト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // The type test that follows also catches a null context, because `is` is false for
            // null, so a null or wrong-typed context throws ArgumentException before any field is
            // read.
            BCBankAccountMethodContext methodContextBA = methodContext as BCBankAccountMethodContext;
            if ( !(methodContext is BCBankAccountMethodContext) )
            {
                // 業務契約クラスにより、asにてBCBankAccountMethodContext型に変換して取得する。
                throw new ArgumentException("BCBankAccountMethodContext型のオブジェクト参照が渡されませんでした。");
            }

            // 金融機関コード
            String bankBankCode = methodContextBA.BankCode;
            // Each validator gets the same value as both its first and its third argument, with
            // false in between. The result is negated, so any false result throws.
            if (!BEBank.ValidateCode(bankBankCode, false, bankBankCode))
            {
                String errorMsg = m_ErrorMessage;
                // Only the unchanged default template is formatted. A custom message is thrown
                // exactly as given, even if it contains {0}.
                if (errorMsg.Equals("{0}が不正です。"))
                {
                    errorMsg = String.Format(errorMsg, "金融機関コード");
                }
                throw new TormetoBCException(errorMsg, EventLogEntryType.Warning);
            }
            // 支店名
            String branchbranchName = methodContextBA.BranchName;
            // The branch name is checked only after the bank code has passed.
            if (!BEBankBranch.ValidateName(branchbranchName, false, branchbranchName))
            {
                String errorMsg = m_ErrorMessage;
                if (errorMsg.Equals("{0}が不正です。"))
                {
                    errorMsg = String.Format(errorMsg, "支店名");
                }
                throw new TormetoBCException(errorMsg, EventLogEntryType.Warning);
            }
            // 支店コード
            String branchbranchCode = methodContextBA.BranchCode;
            // The branch code is checked last. Its label in the message is "店番号".
            if (!BEBankBranch.ValidateCode(branchbranchCode, false, branchbranchCode))
            {
                String errorMsg = m_ErrorMessage;
                if (errorMsg.Equals("{0}が不正です。"))
                {
                    errorMsg = String.Format(errorMsg, "店番号");
                }
                throw new TormetoBCException(errorMsg, EventLogEntryType.Warning);
            }
        }
        #endregion
    }
}
