/*
 * A constraint that lets a fee group update go ahead only when the caller holds the lock recorded
 * for BankFeeGroup. It throws otherwise.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    #region 制約チェック(インターナルクラス)
    /// <summary>
    /// 手数料グループ情報のロックチェックを保証する制約です。
    /// </summary>
    internal sealed class ExceptionConstraintBankFeeGroupLocked : IBusinessConstraint
    {
        #region コンストラクタ

        /// <summary>
        /// 新たに初期化を行います。
        /// </summary>
        public ExceptionConstraintBankFeeGroupLocked()
            : this(null)
        {
        }

        #endregion

        #region アトリビュートフィールド

        /// <summary>エラーメッセージ</summary>
        private string m_ErrorMessage = BCBank.BankErrorMessage.ExceptionConstraintLocked;

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// カテゴリ付エラーメッセージを指定して、新たに初期化
        /// します。
        /// </summary>
        /// <param name="errorMessage">カテゴリ付エラーメッセージ</param>
        public ExceptionConstraintBankFeeGroupLocked(string errorMessage)
        {
            // A null or empty message keeps the default taken from BCBank.BankErrorMessage, and
            // the parameterless constructor relies on this by passing null.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.m_ErrorMessage = errorMessage;
            }
        }

        #endregion

        #region IBusinessConstraintメンバ

        /// <summary>
        /// チェックを行います。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // The whole fee group table is guarded by a single lock record. Its name is
            // BankFeeGroup, the same as the context's LockName, and its id is 0 rather than a row
            // id.
            BEExclusiveRecord recordData = new BEExclusiveRecord("BankFeeGroup", 0);
            BusinessBoolResult ret = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(recordData, true);
            // A failed lock query and a lock not held by the caller are treated alike, and both
            // throw.
            if (ret.Status == BusinessStatus.Error || !ret.BusinessValue)
            {
                throw new TormetoBCException(this.m_ErrorMessage);
            }
        }

        #endregion
    }

    #endregion

}
