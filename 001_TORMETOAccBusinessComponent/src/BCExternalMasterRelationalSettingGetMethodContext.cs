/*
 * Fetches one external master relational setting by id. Its only constraint is an existence check.
 * Execute reads nothing from the database itself: it copies Source, ExclusiveRecord and
 * IsRepeatedLock into the result.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外部マスター関連設定を取得するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingGetMethodContext : BCExternalMasterRelationalSettingMethodContextBase<BusinessEntityWithLockResult<BEExternalMasterRelationalSetting>>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingGetMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、取得元を指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="id">取得するidを指定します。</param>
        public BCExternalMasterRelationalSettingGetMethodContext(string methodCode, int id)
            : base(methodCode)
        {
            // Only TargetId is set; Target and Source are left as they were.
            this.TargetId = id;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessEntityWithLockResult<BEExternalMasterRelationalSetting> ValidateConstraints()
        {
            // 存在チェック
            return CheckConstraint(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1("外部マスター関連設定")));
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessEntityWithLockResult<BEExternalMasterRelationalSetting> Execute()
        {
            // Nothing in this class assigns Source, so the result carries whatever Source holds
            // when Execute runs.
            BusinessResult.Target = (BEExternalMasterRelationalSetting)Source;
            // The ExclusiveRecord and IsRepeatedLock values are taken from the context as they
            // stand; this class does not set them.
            BusinessResult.ExclusiveRecord = this.ExclusiveRecord;
            BusinessResult.IsRepeatedLock = IsRepeatedLock;

            // The returned result bundles the entity together with its lock details.
            return BusinessResult;
        }
    }
}
