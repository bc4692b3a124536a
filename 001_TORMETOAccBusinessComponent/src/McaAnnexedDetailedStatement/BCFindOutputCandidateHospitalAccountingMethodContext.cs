/*
 * Execution context for MAS450, which lists hospital-accounting output candidates: one per
 * selected department or department group that has 増減残 data in the company's period.
 * GetOutputCandidateList reads both Comp and m_BuGroupDict, which LoadMasters fills, so
 * LoadMasters has to run first. It builds BuCondition entries from the selection and resolves
 * groups through the dictionary. It keeps an entry only when an existence query succeeds and
 * reports data.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent.McaAnnexedDetailedStatement
{
    /// <summary>
    /// 病院会計の 出力対象候補一覧の実行コンテキスト
    /// </summary>
    internal class BCFindOutputCandidateHospitalAccountingMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// The department selection given at construction; its SelectType and BuIdList decide the
        /// candidates.
        /// </summary>
        private BuOutputCondition m_BuOutputCondition;
        /// <summary>
        /// Maps group id to group; it is null until RetrieveBuGroup fills it, and is then reused.
        /// </summary>
        private Dictionary<int, BEBuGroup> m_BuGroupDict;

        #region プロパティ
        /// <summary>
        /// 条件指示情報を取得、設定します。
        /// </summary>
        /// <value>条件指示情報。</value>
        private BEAccCondition Condition
        {
            get { return (BEAccCondition)base.Condition; }
            set { base.Condition = value; }
        }

        public override string EntityName { get { return "附属明細表"; } }

        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCFindOutputCandidateHospitalAccountingMethodContext(
            BusinessResult result,
            BEAccCondition condition,
            BuOutputCondition buOutputCondition
            )
            : base(result)
        {
            this.Condition = condition;
            this.MethodCode = "BCMAS450";
            this.m_BuOutputCondition = buOutputCondition;
        }
        #endregion

        #region Validation
        /// <summary>
        /// 制約違反を検証
        /// </summary>
        /// <returns></returns>
        public bool ValidateConstraints()
        {
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();
            constraintList.Add(new ExceptionConstraintConditionNotNull());
            // Besides the base condition, the BuOutputCondition is checked both for null and
            // against its own spec.
            constraintList.Add(new ExceptionConstraintEntityNotNull(
                ExceptionConstraintEntityNotNull.CheckEntityType.Condition, this.m_BuOutputCondition
                ));
            constraintList.Add(new ExceptionConstraintEntitySpec(
                this.m_BuOutputCondition, "条件指示"
                ));

            // Only an Error status stops the caller; warnings raised by the constraints still let
            // processing continue.
            return this.CheckConstraints(constraintList).Status != BusinessStatus.Error;
        }
        #endregion

        #region Sync Cache
        /// <summary>
        /// キャッシュ同期
        /// </summary>
        /// <returns></returns>
        public bool SyncCacheMasters()
        {
            BCReportLocalMastersSyncCacher cacher = new BCReportLocalMastersSyncCacher();
            // Only the department-group cache is synced, since groups are resolved later from
            // m_BuGroupDict.
            cacher.SyncCachers.Add(new BuGroupSyncCacher());

            if (!cacher.SyncCacheLocalMasters())
            {
                this.SetAccConstraintError(cacher.Result);
                return false;
            }

            return true;
        }
        #endregion

        #region Load
        /// <summary>
        /// マスタ読み込み
        /// </summary>
        /// <returns></returns>
        public bool LoadMasters()
        {
            // Without the company there is no period for the existence queries, so loading stops
            // here.
            if (!this.RetrieveComp()) { return false; }
            // A second LoadMasters call keeps the dictionary already loaded.
            this.RetrieveBuGroup();

            return true;
        }
        /// <summary>
        /// 部門グループ情報を取得します。
        /// </summary>
        private void RetrieveBuGroup()
        {
            // 既に取得済みの場合は何もしない
            if (m_BuGroupDict != null) { return; }

            m_BuGroupDict = BCReportTool.LoadBuGroup(900, this.m_BuOutputCondition);
        }
        #endregion

        #region GetResult
        /// <summary>
        /// 出力対象候補一覧の取得
        /// </summary>
        /// <returns></returns>
        public List<BEOutputCandidate> GetOutputCandidateList()
        {
            List<BEOutputCandidate> result = new List<BEOutputCandidate>();

            // 条件指示の部門情報をもとに BuCondition のリストを作ります
            // ここでは部門グループのときは展開しません
            this.CreateBuConditionList().ForEach(buCondition =>
            {
                // 部門グループの場合は 開く をおこなっておきます
                if (buCondition.IsGroup)
                {
                    BEBuGroup group;
                    // A return inside the ForEach lambda skips only this entry: a group id missing
                    // from the dictionary, or a group with an empty ExpandIdList, yields no
                    // candidate.
                    if (!this.m_BuGroupDict.TryGetValue(buCondition.BuId, out group) || group.ExpandIdList.Count == 0) { return; }
                    // The resolved group is attached so that the existence query in ExistZan sees
                    // it.
                    buCondition.BuGroup = group;
                }

                // 存在するときだけ結果に加えます
                if (this.ExistZan(buCondition))
                {
                    // Candidates keep the order of the selection.
                    result.Add(new BEOutputCandidate()
                    {
                        Bu = buCondition,
                    });
                }
            });

            return result;
        }
        /// <summary>
        /// 部門指定情報 BEBuCondition から BuCondition のリストを作成
        /// </summary>
        private List<BuCondition> CreateBuConditionList()
        {
            List<BuCondition> result = new List<BuCondition>();

            // NonSelection yields exactly one entry with BuId 0, so the company is queried once.
            // Otherwise every selected entry is kept here, and filtering happens later.
            if (m_BuOutputCondition.SelectType == SelectType.NonSelection)
            {
                // 未選択の場合は部門指定なしの情報を登録
                result.Add(new BuCondition() { BuId = 0, BuGroup = null, IsGroup = false });
            }
            else
            {
                // 部門情報をそのまま出力
                result.AddRange(m_BuOutputCondition.BuIdList);
            }

            return result;
        }
        /// <summary>
        /// 増減残の件数を調査
        /// </summary>
        private bool ExistZan(BuCondition buCondition)
        {
            // 増減残出力用条件を作成
            BEZanCalcCondition condition = this.CreateZanCalcCondition();
            condition.BuCondition = buCondition;

            // 件数を取得
            BusinessBoolResult result = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(condition, this.Comp);
            // A failed query counts as no data: that entry is left out and the loop continues.
            return result.Status == BusinessStatus.Completed && result.BusinessValue;
        }
        /// <summary>
        /// 増減残出力用条件の作成
        /// </summary>
        private BEZanCalcCondition CreateZanCalcCondition()
        {
            // Uses the company period and the condition's tax setting; ExistZan sets BuCondition
            // after this returns.
            BEZanCalcCondition result = new BEZanCalcCondition()
            {
                CalcWay = CalcWayForZanCalc.Kmk,
                CalcTypes = CalcTypeForZanCalcFlags.DataOnly | CalcTypeForZanCalcFlags.KeiPseudo,
                IsOccurInOrder = false,
                CalcDateFrom = this.Comp.StartDate,
                CalcDateTo = this.Comp.EndDate,
                IsInTax = this.Condition.OtherCondition.IsInTax,
            };

            return result;
        }
        #endregion
    }
}
