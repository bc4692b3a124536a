/*
 * Counts external master relational settings that match a condition. The condition is checked
 * against its spec. Execute then stores the count returned by SelectCount in BusinessValue.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外部マスター関連設定件数を取得するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingGetCountMethodContext : BCExternalMasterRelationalSettingMethodContextBase<BusinessIntResult>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingGetCountMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、条件を指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beExternalMasterRelationalSettingCondition">抽出条件</param>
        public BCExternalMasterRelationalSettingGetCountMethodContext(string methodCode, BEExternalMasterRelationalSettingCondition beExternalMasterRelationalSettingCondition)
            : base(methodCode)
        {
            // Execute casts Condition back to BEExternalMasterRelationalSettingCondition, so only
            // a condition of that type reaches SelectCount.
            this.Condition = beExternalMasterRelationalSettingCondition;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessIntResult ValidateConstraints()
        {
            // This runs the same single condition spec check that the find context uses.
            return this.CheckConstraint(new ExceptionConstraintConditionSpec());
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessIntResult Execute()
        {
            // DBから件数を検索します
            BusinessResult.BusinessValue = DAFactory.Instance.CreateDAExternalMasterRelationalSetting().SelectCount((BEExternalMasterRelationalSettingCondition)Condition);
            // The count is stored only in BusinessValue; no entities are loaded.
            return BusinessResult;
        }
    }
}
