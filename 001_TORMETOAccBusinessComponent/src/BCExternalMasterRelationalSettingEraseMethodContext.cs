/*
 * Deletes one external master relational setting. ValidateConstraints checks that the entity is
 * non-null, meets its spec, still exists as a stored row and has not changed since it was read.
 * Execute then calls the data-access Delete on Target and returns BusinessResult without setting
 * anything on it.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外部マスター関連設定を削除するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingEraseMethodContext : BCExternalMasterRelationalSettingMethodContextBase<BusinessResult>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingEraseMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、削除対象エンティティを指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beExternalMasterRelationalSetting">削除対象</param>
        public BCExternalMasterRelationalSettingEraseMethodContext(string methodCode, BEExternalMasterRelationalSetting beExternalMasterRelationalSetting)
            : base(methodCode)
        {
            // Target is the entity that every constraint and Delete read.
            this.Target = beExternalMasterRelationalSetting;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessResult ValidateConstraints()
        {
            // No element check is included, so an entity with empty Elements can still be deleted.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintNotNull());
            // The existence check with code "003" and the unchanged check with code "004" follow
            // the not-null and spec checks.
            constraints.Add(new ExceptionConstraintSpec());

            // 存在チェック
            constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1("外部マスター関連設定")));
            // 未変更(4)
            constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1("外部マスター関連設定")));

            // Returns the result of running all four constraints in the order listed.
            return this.CheckConstraints(constraints);
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessResult Execute()
        {
            // 制約チェックを行い、DBのデータを削除を行います。
            DAFactory.Instance.CreateDAExternalMasterRelationalSetting().Delete((BEExternalMasterRelationalSetting)Target);

            // Delete's return value is ignored, and any exception it throws propagates, since no
            // duplicate-key handling is done here.
            return BusinessResult;
        }
    }
}
