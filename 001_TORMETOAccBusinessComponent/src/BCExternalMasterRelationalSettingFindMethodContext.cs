/*
 * Searches external master relational settings by a condition. The constructor stores the
 * condition. ValidateConstraints runs only the condition spec check. Execute passes the condition
 * to the data-access Select and stores the resulting list in BusinessResult.Target.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外部マスター関連設定を検索するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingFindMethodContext : BCExternalMasterRelationalSettingMethodContextBase<BusinessEntityResult<List<BEExternalMasterRelationalSetting>>>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingFindMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、検索条件を指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beExternalMasterRelationalSettingCondition">抽出条件</param>
        public BCExternalMasterRelationalSettingFindMethodContext(string methodCode, BEExternalMasterRelationalSettingCondition beExternalMasterRelationalSettingCondition)
            : base(methodCode)
        {
            // Condition is read by the spec check and cast back to
            // BEExternalMasterRelationalSettingCondition in Execute.
            this.Condition = beExternalMasterRelationalSettingCondition;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessEntityResult<List<BEExternalMasterRelationalSetting>> ValidateConstraints()
        {
            // Only the condition's spec is checked here; there are no existence or lock checks.
            return CheckConstraint(new ExceptionConstraintConditionSpec());
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessEntityResult<List<BEExternalMasterRelationalSetting>> Execute()
        {
            // DBからデータを検索します
            BusinessResult.Target = DAFactory.Instance.CreateDAExternalMasterRelationalSetting().Select((BEExternalMasterRelationalSettingCondition)Condition);
            // Returns the list exactly as Select gave it, with no further filtering or ordering
            // here.
            return BusinessResult;
        }
    }
}
