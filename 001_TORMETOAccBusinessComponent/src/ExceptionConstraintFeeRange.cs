/*
 * Checks three pairs of fee ranges on a bank account Target: 1 with 2, 3 with 4, and 5 with 6. In
 * each pair, when the upper value is non-zero, the lower value must not be greater than it. An
 * upper value of 0 leaves its pair unchecked, and equal values pass. The pairs are checked in
 * order and the first failure throws a warning-level TormetoBCException, so later pairs are not
 * reached.
 */
using System;
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 料金内訳の範囲の指定が正しくない場合の仕様
    /// </summary>
    sealed class ExceptionConstraintFeeRange : IBusinessConstraint
    {
        /// <summary>
        /// メッセージ用料金内訳1の名称
        /// </summary>
        private const String FeeRange1Name = "１";
        /// <summary>
        /// メッセージ用料金内訳2の名称
        /// </summary>
        private const String FeeRange2Name = "２";
        /// <summary>
        /// メッセージ用料金内訳3の名称
        /// </summary>
        private const String FeeRange3Name = "３";
        /// <summary>
        /// メッセージ用料金内訳4の名称
        /// </summary>
        private const String FeeRange4Name = "４";
        /// <summary>
        /// メッセージ用料金内訳5の名称
        /// </summary>
        private const String FeeRange5Name = "５";
        /// <summary>
        /// メッセージ用料金内訳6の名称
        /// </summary>
        private const String FeeRange6Name = "６";
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExceptionConstraintFeeRange()
            : this(null)
        {
        }
        #endregion

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string m_ErrorMessage = BCBank.BankErrorMessage.ExceptionConstraintFeeRange;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ</param>
        public ExceptionConstraintFeeRange(string errorMessage)
        {
            // A null or empty message keeps the default taken from BCBank.BankErrorMessage.
            if (String.IsNullOrEmpty(errorMessage) == false)
            {
                m_ErrorMessage = errorMessage;
            }
        }
        #region IBusinessConstraint メンバ

        /// <summary>
        /// 料金内訳指定範囲の判定
        /// </summary>
        /// <param name="methodContext">業務オブジェクト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // A null context or a context of another type fails the type test that follows and
            // throws ArgumentException.
            BCBankAccountMethodContext methodContextBA = methodContext as BCBankAccountMethodContext;
            if ( !(methodContext is BCBankAccountMethodContext) )
            {
                // 業務契約クラスにより、asにてBCBankAccountMethodContext型に変換して取得する。
                throw new ArgumentException("BCBankAccountMethodContext型のオブジェクト参照が渡されませんでした。");
            }
            // 口座データ
            BEBankAccount beBankAccount = methodContextBA.Target;
            // A null Target throws before any fee value is read.
            if (beBankAccount == null)
            {
                throw new ArgumentException("Targetがnullのオブジェクト参照が渡されました。");
            }
            //１と２の判定
            if (beBankAccount.FeeRange2 != 0 && beBankAccount.FeeRange1 > beBankAccount.FeeRange2)
            {
                // エラーメッセージが差し変わっていて、{0}用のフォーマットの場合、エラーメッセージ内の{0}を変更する
                String errorMsg = m_ErrorMessage;
                // Only the unchanged default message is formatted. A custom message is thrown as
                // given.
                if (errorMsg.Equals(BCBank.BankErrorMessage.ExceptionConstraintFeeRange))
                {
                    // The names go in upper first and lower second. For example, FeeRange1 = 500
                    // and FeeRange2 = 300 gives the arguments "２" and "１". With FeeRange2 = 0 the
                    // pair passes whatever FeeRange1 holds.
                    errorMsg = String.Format(errorMsg, FeeRange2Name, FeeRange1Name);
                }
                throw new TormetoBCException(errorMsg, EventLogEntryType.Warning);
            }
            //３と４の判定
            if (beBankAccount.FeeRange4 != 0 && beBankAccount.FeeRange3 > beBankAccount.FeeRange4)
            {
                // エラーメッセージが差し変わっていて、{0}用のフォーマットの場合、エラーメッセージ内の{0}を変更する
                String errorMsg = m_ErrorMessage;
                if (errorMsg.Equals(BCBank.BankErrorMessage.ExceptionConstraintFeeRange))
                {
                    // Same rule for the second pair. For example, FeeRange3 = 100 and FeeRange4 =
                    // 100 passes, because the test is strictly greater.
                    errorMsg = String.Format(errorMsg, FeeRange4Name, FeeRange3Name);
                }
                throw new TormetoBCException(errorMsg, EventLogEntryType.Warning);
            }
            //５と６の判定
            if (beBankAccount.FeeRange6 != 0 && beBankAccount.FeeRange5 > beBankAccount.FeeRange6)
            {
                // エラーメッセージが差し変わっていて、{0}用のフォーマットの場合、エラーメッセージ内の{0}を変更する
                String errorMsg = m_ErrorMessage;
                if (errorMsg.Equals(BCBank.BankErrorMessage.ExceptionConstraintFeeRange))
                {
                    // The last pair is checked only after pairs 1–2 and 3–4 have passed. Its
                    // arguments are "６" and "５".
                    errorMsg = String.Format(errorMsg, FeeRange6Name, FeeRange5Name);
                }
                throw new TormetoBCException(errorMsg, EventLogEntryType.Warning);
            }
        }
        #endregion
    }
}
