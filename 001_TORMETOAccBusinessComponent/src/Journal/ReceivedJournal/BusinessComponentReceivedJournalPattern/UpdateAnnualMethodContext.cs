/*
 * Copies a set of received-journal patterns with master references cleaned against supplied master
 * lists, and inserts the copies. The constructor turns the account, sub-account and department
 * collections into id sets. The business method also reads fee classes and turns their ids into a
 * set. Each target is cloned, and every account, sub-account, department or fee id missing from
 * its set is reset to 0 along with dependent fields. The whole cleaned list is then inserted in
 * one call, with the same transaction-detail key violations mapped to codes 010 and 007.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalPattern
{
    /// <summary>
    /// Works on a collection of targets and has no master-lock or combination helper, unlike the
    /// single-entity contexts.
    /// </summary>
    internal class UpdateAnnualMethodContext : WriteCollectionMethodContextBase<BEReceivedJournalPattern>
    {
        /// <summary>
        /// Built once in the constructor. An id missing from its set is reset to 0 on the copy.
        /// </summary>
        private readonly HashSet<Int32> m_KmkIdSet;
        private readonly HashSet<Int32> m_HojoIdSet;
        private readonly HashSet<Int32> m_BuIdSet;

        /// <summary>
        /// エンティティ名プロパティ
        /// </summary>
        public override String EntityName
        {
            get { return "受入仕訳設定"; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="targets">ターゲット</param>
        /// <param name="kmkCollection">勘定科目</param>
        /// <param name="hojoCollection">補助科目</param>
        /// <param name="buCollection">部門</param>
        public UpdateAnnualMethodContext(string methodCode, IEnumerable<BEReceivedJournalPattern> targets,
            IEnumerable<BEKmk> kmkCollection, IEnumerable<BEHojo> hojoCollection,
            IEnumerable<BEBu> buCollection)
            : base(methodCode, targets)
        {
            // Duplicate Ids in a supplied collection are harmless because HashSet keeps one copy.
            m_KmkIdSet = new HashSet<int>(kmkCollection.Select(kmk => kmk.Id));
            m_HojoIdSet = new HashSet<int>(hojoCollection.Select(hojo => hojo.Id));
            m_BuIdSet = new HashSet<int>(buCollection.Select(bu => bu.Id));
        }

        /// <summary>
        /// コンストレイントリストプロパティ
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                // COMMON
                yield return new ExceptionConstraintCollectionNotNull<BEReceivedJournalPattern>();
                // Only null and spec checks on the collection run before the business method.
                yield return new ExceptionConstraintCollectionSpec<BEReceivedJournalPattern>();
            }
        }

        /// <summary>
        /// ビジネスメソッドプロパティ
        /// </summary>
        /// <returns>エンティティリザルト</returns>
        protected override BusinessEntityResult<List<BEReceivedJournalPattern>> ExecuteBusinessMethod()
        {
            // Find is called with a null condition. An error status is copied into this result
            // through SetAccConstraintError, and nothing is inserted.
            var feeResult = BCFactory.Instance.CreateBCFeeClass().Find(null);
            if (feeResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(feeResult);
                return this.BusinessResult;
            }
            HashSet<int> feeIdSet = new HashSet<int>(feeResult.Target.Select(fee => fee.Id));
            // ConvertAll keeps the order and count of Targets, giving one cleaned copy per input
            // pattern.
            List<BEReceivedJournalPattern> updatePatternList = Targets.ConvertAll(target => CreateUpdateJournalPattern(target, feeIdSet));
            try
            {
                // All copies go to a single Insert call, and the list it returns becomes the
                // result target.
                this.BusinessResult.Target = DAFactory.Instance.CreateDAReceivedJournalPattern().Insert(updatePatternList);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                switch (ex.Constraint)
                {
                    // A duplicate transaction-detail key maps to code 010. Any other unique
                    // constraint is rethrown with its stack trace kept.
                    case "UK_ReceivedJournalPattern_TransactionDetailKeyId":
                        // ユニーク制約エラー: 同一の取引詳細キーを指定しています。
                        return this.SetConstraintError(new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(this.EntityName)));
                    default:
                        throw;
                }
            }
            catch (ReferenceConstraintException ex)
            {
                switch (ex.Constraint)
                {
                    // A transaction-detail key with no referenced row maps to code 007. Other
                    // foreign-key names are rethrown.
                    case "FK_ReceivedJournalPattern_TransactionDetailKeyId":
                        return this.SetConstraintError(new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(this.EntityName, "取引明細キー")));
                    default:
                        throw;
                }
            }
            return this.BusinessResult;
        }

        private BEReceivedJournalPattern CreateUpdateJournalPattern(BEReceivedJournalPattern target, HashSet<int> feeIdSet)
        {
            // Every edit below is made on the value returned by Clone, and that value is what gets
            // inserted.
            BEReceivedJournalPattern reuslt = target.Clone();
            if (!m_BuIdSet.Contains(reuslt.MainBuId))
            {
                // 部門IDチェックにかかった場合、対象IDを0にする
                reuslt.MainBuId = 0;
            }
            // Example: MatchElements.KmkId 12 missing from the account set clears the account,
            // sub-account and tax fields. Because of the else-if, the sub-account check is then
            // skipped. If account 12 exists but HojoId 7 is missing, only HojoId becomes 0.
            if (!m_KmkIdSet.Contains(reuslt.MatchElements.KmkId))
            {
                // 勘定科目IDチェックにかかった場合、勘定科目IDを0, 補助IDを0、消費税課税区分IDを0にして、消費税計算区分を未入力にする
                reuslt.MatchElements.KmkId = 0;
                reuslt.MatchElements.HojoId = 0;
                reuslt.MatchElements.TaxClassId = 0;
                reuslt.MatchElements.TaxCalcMode = TaxCalcMode.Unentered;
            }
            else if (!m_HojoIdSet.Contains(reuslt.MatchElements.HojoId))
            {
                // 補助科目チェックに引っかかった場合
                // 補助なしで登録
                reuslt.MatchElements.HojoId = 0;
            }
            if (!m_BuIdSet.Contains(reuslt.MatchElements.BuId))
            {
                // 部門IDチェックにかかった場合、対象IDを0にする
                reuslt.MatchElements.BuId = 0;
            }
            // The fee side follows the same rule as the match side.
            if (!m_KmkIdSet.Contains(reuslt.FeeElements.KmkId))
            {
                // 勘定科目IDチェックにかかった場合、勘定科目IDを0, 補助IDを0、消費税課税区分IDを0にして、消費税計算区分を未入力にする
                reuslt.FeeElements.KmkId = 0;
                reuslt.FeeElements.HojoId = 0;
                reuslt.FeeElements.TaxClassId = 0;
                reuslt.FeeElements.TaxCalcMode = TaxCalcMode.Unentered;
            }
            else if (!m_HojoIdSet.Contains(reuslt.FeeElements.HojoId))
            {
                // 補助科目チェックに引っかかった場合
                // 補助なしで登録
                reuslt.FeeElements.HojoId = 0;
            }
            if (!m_BuIdSet.Contains(reuslt.FeeElements.BuId))
            {
                // 部門IDチェックにかかった場合、対象IDを0にする
                reuslt.FeeElements.BuId = 0;
            }
            // Example: FeeId 4 missing from the fee set becomes 0, and if the fee type was
            // SpecifiedFee it changes to InputForbidden. Any other fee type is left as it was.
            if (!feeIdSet.Contains(reuslt.FeeElements.FeeId))
            {
                // 手数料クラスIDチェックにかかった場合、手数料クラスIDを0にする
                // ※元々0のものはチェックが通るので、ここで強制的に0にすることで
                //   変更された時の処理が楽になる
                // 加えて、金額種別が指定手数料だったら、入力不可にしておく
                reuslt.FeeElements.FeeId = 0;
                if (reuslt.FeeElements.SelectedFeeType == FeeType.SpecifiedFee)
                {
                    reuslt.FeeElements.SelectedFeeType = FeeType.InputForbidden;
                }
            }
            // Returns the cleaned copy for ConvertAll to collect.
            return reuslt;
        }

    }
}
