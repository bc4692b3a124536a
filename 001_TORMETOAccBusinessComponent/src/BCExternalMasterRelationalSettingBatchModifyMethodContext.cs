/*
 * Updates a list of external master relational settings in one batch. ValidateConstraints runs the
 * same collection checks as batch create, then an existence check and an unchanged-since-read
 * check. The unchanged check loads the stored rows for update into Sources when no earlier step
 * has filled them, then compares each target with its stored row. Execute passes Targets to
 * BatchUpdate and stores its return. A duplicate on the element unique key is turned into
 * constraint error "010".
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外部マスター関連設定を複数変更するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingBatchModifyMethodContext : BCExternalMasterRelationalSettingCollectionMethodContextBase<BusinessEntityResult<List<BEExternalMasterRelationalSetting>>>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingBatchModifyMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、処理対象コレクションを指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beExternalMasterRelationalSettingList">変更対象コレクション</param>
        public BCExternalMasterRelationalSettingBatchModifyMethodContext(string methodCode, List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList)
            : base(methodCode)
        {
            // Sources is left null here; it is filled later by the unchanged check, or by whatever
            // fills it before that check runs.
            this.Targets = beExternalMasterRelationalSettingList;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessEntityResult<List<BEExternalMasterRelationalSetting>> ValidateConstraints()
        {
            // The null, spec and element checks come first, so the later checks can assume a
            // non-null list whose entities all have elements.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintCollectionNotNull<BEExternalMasterRelationalSetting>());
            constraints.Add(new ExceptionConstraintCollectionSpec<BEExternalMasterRelationalSetting>());
            // Each target must have a non-empty Elements list; the first entity with null or empty
            // Elements makes this check throw.
            constraints.Add(new ExceptionConstraintCollection要素が存在しない());

            // 存在チェック
            constraints.Add(new ConstraintCollection存在チェック1<BEExternalMasterRelationalSetting>(true));
            // 未変更(1)
            constraints.Add(new ConstraintCollection未変更1外部マスター関連設定());

            // The unchanged check returns quietly when the row count read back differs from the
            // number of target ids, so a missing row is never reported as an update conflict.
            return this.CheckConstraints(constraints);
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessEntityResult<List<BEExternalMasterRelationalSetting>> Execute()
        {
            // Only this one unique key is translated into a constraint error; every other database
            // exception from BatchUpdate propagates to the caller.
            try {
                // 制約チェックを行い、DBのデータを更新を行います
                BusinessResult.Target = DAFactory.Instance.CreateDAExternalMasterRelationalSetting().BatchUpdate(Targets);

            // <<一意キー>> 要素(ユニークID(4))
            } catch (DuplicateKeyConstraintException uex) when (uex.Constraint == "UK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId_InformationType_DetailType") {
                // Returning early leaves BusinessResult.Target unset, since BatchUpdate threw
                // before its return value could be assigned.
                IBusinessConstraintError result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("外部マスター関連設定要素"));
                return SetConstraintError(result);
            }

            // On success the result carries the list returned by BatchUpdate.
            return BusinessResult;
        }
    }
}
