/*
 * Adds a list of external master relational settings in one batch. The constructor stores the list
 * in Targets. ValidateConstraints checks the collection as a whole and each entity's Elements.
 * Execute passes Targets to the data-access BatchInsert and stores what it returns in
 * BusinessResult.Target. A duplicate-key error on the named element unique key becomes constraint
 * error "010" rather than an exception.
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
    /// 外部マスター関連設定を複数追加するための実行コンテキスト
    /// </summary>
    internal class BCExternalMasterRelationalSettingBatchCreateMethodContext : BCExternalMasterRelationalSettingCollectionMethodContextBase<BusinessEntityResult<List<BEExternalMasterRelationalSetting>>>
    {
        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingBatchCreateMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コード、処理対象コレクションを指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beExternalMasterRelationalSettingList">登録対象コレクション</param>
        public BCExternalMasterRelationalSettingBatchCreateMethodContext(string methodCode, List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList)
            : base(methodCode)
        {
            // Only the list reference is stored, so later changes the caller makes to the same
            // list are seen by the constraints and by BatchInsert.
            this.Targets = beExternalMasterRelationalSettingList;
        }

        /// <summary>
        /// 制約をチェックします
        /// </summary>
        /// <returns>制約チェック結果</returns>
        public override BusinessEntityResult<List<BEExternalMasterRelationalSetting>> ValidateConstraints()
        {
            // The checks are added in this order: the collection is not null, each entity meets
            // its spec, and every entity has at least one Elements entry. The last check, defined
            // in the collection base class, throws TormetoBCException on the first entity whose
            // Elements is null or empty.
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintCollectionNotNull<BEExternalMasterRelationalSetting>());
            constraints.Add(new ExceptionConstraintCollectionSpec<BEExternalMasterRelationalSetting>());
            constraints.Add(new ExceptionConstraintCollection要素が存在しない());

            return this.CheckConstraints(constraints);
        }

        /// <summary>
        /// ビジネスロジックを実行します。
        /// </summary>
        public override BusinessEntityResult<List<BEExternalMasterRelationalSetting>> Execute()
        {
            // The exception filter catches only a DuplicateKeyConstraintException whose Constraint
            // is exactly the named key; duplicates on any other key, and all other exceptions,
            // propagate.
            try {
                // 制約チェックを行い、DBにデータを登録します。
                BusinessResult.Target = DAFactory.Instance.CreateDAExternalMasterRelationalSetting().BatchInsert(Targets);

            // <<一意キー>> 要素(ユニークID(4))
            } catch (DuplicateKeyConstraintException uex) when (uex.Constraint == "UK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId_InformationType_DetailType") {
                // BusinessResult.Target is never assigned on this path, because BatchInsert threw
                // before its result could be stored.
                IBusinessConstraintError result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("外部マスター関連設定要素"));
                return SetConstraintError(result);
            }

            // On success the result carries the list returned by BatchInsert, which may be a
            // different object from Targets.
            return BusinessResult;
        }
    }
}
