/*
 * Counts the MoneyLook bank account settings that match a condition by delegating to
 * GetCount_Internal of the external master relational setting component. The flow mirrors the list
 * query: a spec check on the condition, then the condition is built or converted, the internal
 * call is made, and the count is copied to BusinessResult.BusinessValue. If the internal call
 * reports an error, that error is copied into BusinessResult and the count is left unset.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>件数取得のビジネスロジック実行クラス</summary>
    internal class BCMLBankSettingGetCountMethodContext : BCMLBankSettingMethodContextBase<BusinessIntResult>
    {
        #region プロパティ

        /// <summary>検索条件を取得、設定する</summary>
        new protected BEMLBankSettingCondition Condition
        {
            get { return (BEMLBankSettingCondition)base.Condition; }
            set { base.Condition = value; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public BCMLBankSettingGetCountMethodContext()
        {
        }

        /// <summary>コンストラクタ</summary>
        /// <param name="methodCode">処理メソッドのコード</param>
        /// <param name="beCondition">検索条件</param>
        public BCMLBankSettingGetCountMethodContext(string methodCode, BEMLBankSettingCondition beCondition)
            :
            base(methodCode)
        {
            Condition = beCondition;
        }

        #endregion

        #region 制約チェックメソッド

        /// <summary>制約チェックを実行する</summary>
        /// <returns>制約チェック結果の型</returns>
        public override BusinessIntResult ValidateConstraints()
        {
            /***** "ExceptionConstraint_exception_spec" *************/
            return CheckConstraint(new ExceptionConstraintConditionSpec());
        }

        #endregion

        #region 実行メソッド

        /// <summary>件数取得処理を実行する</summary>
        /// <returns>処理結果の型</returns>
        public override BusinessIntResult Execute()
        {
            BEExternalMasterRelationalSettingCondition condition;
            // The list query applies the same defaulting. A null condition therefore counts
            // exactly the MLBank rows that query would list.
            if (Condition == null)
            {
                condition = new BEExternalMasterRelationalSettingCondition();
                condition.ExternalMasterType = ExternalMasterType.MLBank;
            }
            else
            {
                condition = Condition.ConvertToExternalMasterRelationalSettingCondition();
            }

            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().GetCount_Internal(condition);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }

            // Only BusinessValue is taken from the internal result; for example, a count of 4
            // there becomes 4 here.
            BusinessResult.BusinessValue = result.BusinessValue;

            return BusinessResult;
        }

        #endregion
    }
}
