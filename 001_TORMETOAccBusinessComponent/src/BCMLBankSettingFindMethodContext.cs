/*
 * Lists MoneyLook bank account settings by querying the shared external master relational settings
 * and wrapping each row as a BEMLBankSetting. ValidateConstraints runs only the condition spec
 * check. Execute builds the query condition, calls Find_Internal, converts the rows, runs the base
 * CheckMasterLock over them and stores the list in BusinessResult. An error from the internal call
 * is copied into BusinessResult, which is then returned with no list set.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>一覧取得のビジネスロジック実行クラス</summary>
    internal class BCMLBankSettingFindMethodContext : BCMLBankSettingMethodContextBase<BusinessEntityResult<List<BEMLBankSetting>>>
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
        public BCMLBankSettingFindMethodContext()
        {
        }

        /// <summary>コンストラクタ</summary>
        /// <param name="methodCode">処理メソッドのコード</param>
        /// <param name="beCondition">検索条件</param>
        public BCMLBankSettingFindMethodContext(string methodCode, BEMLBankSettingCondition beCondition)
            :
            base(methodCode)
        {
            Condition = beCondition;
        }

        #endregion

        #region 制約チェックメソッド

        /// <summary>制約チェックを実行する</summary>
        /// <returns>制約チェック結果の型</returns>
        public override BusinessEntityResult<List<BEMLBankSetting>> ValidateConstraints()
        {
            /***** "ExceptionConstraint_exception_spec" *************/
            return CheckConstraint(new ExceptionConstraintConditionSpec());
        }

        #endregion

        #region 実行メソッド

        /// <summary>一覧取得処理を実行する</summary>
        /// <returns>処理結果の型</returns>
        public override BusinessEntityResult<List<BEMLBankSetting>> Execute()
        {
            BEExternalMasterRelationalSettingCondition condition;
            // A null condition still restricts the query to ExternalMasterType.MLBank, so it
            // returns every MoneyLook bank setting and no rows of other external master types.
            if (Condition == null)
            {
                condition = new BEExternalMasterRelationalSettingCondition();
                condition.ExternalMasterType = ExternalMasterType.MLBank;
            }
            else
            {
                condition = Condition.ConvertToExternalMasterRelationalSettingCondition();
            }

            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Find_Internal(condition);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }

            // ConvertAll keeps both order and count. For example, three relational rows give a
            // three-item list, each item built by the BEMLBankSetting converting constructor.
            var list = result.Target.ConvertAll(
                beExternalMasterRelationalSetting => new BEMLBankSetting(beExternalMasterRelationalSetting)
            );
            // The master lock check runs on the converted list before the list is published in
            // BusinessResult.
            CheckMasterLock(list);

            BusinessResult.Target = list;

            return BusinessResult;
        }
        #endregion
    }
}
