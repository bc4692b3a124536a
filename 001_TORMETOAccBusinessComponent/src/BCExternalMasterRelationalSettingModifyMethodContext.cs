/*
 * Updates one external master relational setting. ValidateConstraints requires a non-null,
 * spec-valid entity with at least one element, and checks that the stored row exists and has not
 * changed. Execute calls Update on Target and stores the entity it returns. A duplicate on the
 * element unique key is returned as constraint error "010".
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外部マスター関連設定を変更するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingModifyMethodContext : BCExternalMasterRelationalSettingMethodContextBase<BusinessEntityResult<BEExternalMasterRelationalSetting>>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingModifyMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、更新対象エンティティを指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beExternalMasterRelationalSetting">更新対象</param>
        public BCExternalMasterRelationalSettingModifyMethodContext(string methodCode, BEExternalMasterRelationalSetting beExternalMasterRelationalSetting)
            : base(methodCode)
        {
            // Target is the entity read by the constraints and passed to Update.
            this.Target = beExternalMasterRelationalSetting;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessEntityResult<BEExternalMasterRelationalSetting> ValidateConstraints()
        {
            // The element check runs before the existence check "003" and the unchanged check
            // "004".
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintNotNull());
            constraints.Add(new ExceptionConstraintSpec());
            constraints.Add(new ExceptionConstraint要素が存在しない());

            // 存在チェック
            constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1("外部マスター関連設定")));
            // 未変更(4)
            constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1("外部マスター関連設定")));

            // Returns the result of running all five constraints in the order listed.
            return this.CheckConstraints(constraints);
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessEntityResult<BEExternalMasterRelationalSetting> Execute()
        {
            // The filter below catches only the named element unique key; all other exceptions
            // from Update propagate.
            try {

                // updateCount is filled by Update's out parameter but is not read or checked
                // afterwards.
                int updateCount = 0;

                // 制約チェックを行い、DBのデータを更新を行います
                BusinessResult.Target = DAFactory.Instance.CreateDAExternalMasterRelationalSetting().Update((BEExternalMasterRelationalSetting)Target, out updateCount);

            // 要素(ユニークID(4))
            } catch (DuplicateKeyConstraintException uex) when (uex.Constraint == "UK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId_InformationType_DetailType") {
                // BusinessResult.Target stays unset here, because Update threw before its result
                // was assigned.
                IBusinessConstraintError result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("外部マスター関連設定要素"));
                return SetConstraintError(result);
            }

            // On success the result carries the entity returned by Update.
            return BusinessResult;
        }
    }
}
