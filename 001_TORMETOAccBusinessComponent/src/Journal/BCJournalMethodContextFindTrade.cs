using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Key;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳の取引(摘要)検索の 処理をまとめたコンテキスト。
    /// </summary>
    internal class BCJournalMethodContextFindTrade : BCJournalMethodContextSearchResult
    {
        #region "コンストラクタ"

        #region 基底クラスのコンストラクタと同じものを定義しています

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextFindTrade() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextFindTrade(BusinessResult result) : base(result) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextFindTrade(BusinessResult result, JournalMasterContainer masterContainer) : base(result, masterContainer) { }

        #endregion

        #endregion

        #region "オーバーライドメンバ関数"

        /// <summary>
        /// 制約条件充足
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionSpec());
            constraints.Add(new ExceptionConstraintInputProgram(InputProgramClass.取引摘要検索));
            return CheckConstraints<TResult>(constraints);
        }

        #endregion

        #region "メンバー関数"

        /// <summary>
        /// 取引検索結果(又は摘要検索結果)の不要な結果を除外
        /// </summary>
        /// <param name="searchResults"></param>
        /// <returns></returns>
        public List<BEJournalSearchResult> RemoveNeedlessResult(IEnumerable<BEJournalSearchResult> searchResults)
        {
            // The copy is what gets trimmed, and the input is left unchanged. The input is
            // enumerated twice (here and in ToLookup), so it must be re-enumerable. A null input
            // throws. In PL mode, XComp and CommonBu must already be loaded.
            List<BEJournalSearchResult> result = new List<BEJournalSearchResult>(searchResults);

            //All部門なら不要です　排他制御の恩恵受けてください
            if (XComp.Comp.BuManageMode == BuManageMode.PL)

                //Structureで回して綺麗に排除
                foreach (var items in searchResults.ToLookup(target => target.Id))

                    //同じIDのが２個以上あったら
                    if (items.Count() > 1)
                    {
                        //自部門と同じの消しても大丈夫
                        var sameIdFromMine = items.FirstOrDefault(target => target.BuId == CommonBu.Id);
                        // For each Id with two or more hits, only the first hit owned by the
                        // common department is dropped. Example: Id 5 appears under the common
                        // department and under department A, so only A's row stays. With three
                        // hits, two of them common, one common row remains.
                        if (sameIdFromMine != null)
                        {
                            // List.Remove deletes the first element equal to this hit.
                            result.Remove(sameIdFromMine);
                        }
                    }

            return result;
        }

        /// <summary>
        /// The passed condition is normalised in place and returned.
        /// </summary>
        public BEInputSlipCondition AdjustCondition(BEInputSlipCondition beInputSlipCondition)
        {
            // A null condition is replaced by a new one tagged 取引摘要検索, so it passes the
            // input-program constraint.
            BEInputSlipCondition condition = beInputSlipCondition ?? new BEInputSlipCondition { InputProgramClass = InputProgramClass.取引摘要検索 };

            //Fromを下限値ノーマライズ Toを上限値ノーマライズ
            condition.AdjastFromTo();

            return condition;
        }

        #endregion
    }
}
