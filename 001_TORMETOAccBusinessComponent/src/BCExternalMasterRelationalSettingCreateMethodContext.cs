/*
 * Adds one external master relational setting. The constructor stores the entity in Target.
 * ValidateConstraints requires a non-null entity that meets its spec and has at least one element.
 * Execute inserts Target through the data-access layer and stores the returned entity. A duplicate
 * on the element unique key is returned as constraint error "010" instead of being thrown.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外部マスター関連設定を追加するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingCreateMethodContext : BCExternalMasterRelationalSettingMethodContextBase<BusinessEntityResult<BEExternalMasterRelationalSetting>>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingCreateMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、登録対象エンティティを指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beExternalMasterRelationalSetting">登録対象</param>
        public BCExternalMasterRelationalSettingCreateMethodContext(string methodCode, BEExternalMasterRelationalSetting beExternalMasterRelationalSetting)
            : base(methodCode)
        {
            // Target is the single-entity property that the NotNull, Spec and element constraints
            // read.
            this.Target = beExternalMasterRelationalSetting;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessEntityResult<BEExternalMasterRelationalSetting> ValidateConstraints()
        {
            // The not-null check comes first, so the spec and element checks can rely on a
            // non-null Target.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintNotNull());
            constraints.Add(new ExceptionConstraintSpec());
            constraints.Add(new ExceptionConstraint要素が存在しない());

            // CheckConstraints runs the list in the order it was built and returns the combined
            // result.
            return this.CheckConstraints(constraints);
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessEntityResult<BEExternalMasterRelationalSetting> Execute()
        {
            // The exception filter catches only a DuplicateKeyConstraintException whose Constraint
            // equals the named element key; every other failure from Insert propagates.
            try {
                // 制約チェックを行い、DBにデータを登録します。
                BusinessResult.Target = DAFactory.Instance.CreateDAExternalMasterRelationalSetting().Insert((BEExternalMasterRelationalSetting)Target);

            // 要素(ユニークID(4))
            } catch (DuplicateKeyConstraintException uex) when (uex.Constraint == "UK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId_InformationType_DetailType") {
                // BusinessResult.Target is left unset on this path, because Insert threw before
                // its result could be assigned.
                IBusinessConstraintError result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("外部マスター関連設定要素"));
                return SetConstraintError(result);
            }

            // On success the result carries the entity returned by Insert.
            return BusinessResult;
        }
    }
}
