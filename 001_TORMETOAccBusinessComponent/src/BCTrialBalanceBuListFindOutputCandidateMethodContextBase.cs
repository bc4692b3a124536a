/*
 * Builds the department output candidates for the department list report, keeping only entries
 * that have a balance unless zero-yen output is requested. SyncCacheMasters, ValidateConstraints
 * and LoadMasters each return false on failure. CreateOutputCandidateList reads Condition and the
 * department output condition that ValidateConstraints checks for null. Derived classes supply the
 * calculation method and the account attribute that the balance-existence query uses.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門別一覧表の抽出候補一覧を準備するためのコンテキストの基底クラス （方向：計算画面→BC層）
    /// </summary>
    internal abstract class BCTrialBalanceBuListFindOutputCandidateMethodContextBase : BCReportMethodContext
    {
        #region フィールド
        /// <summary>
        /// Set once in the constructor; CreateOutputCandidateList makes its changes on a copy from
        /// Clone.
        /// </summary>
        private BuOutputCondition m_BuOutputCondition;
        #endregion

        #region プロパティ
        /// <summary>部門一覧出力条件</summary>
        protected BuOutputCondition BuOutputCondition
        {
            get { return m_BuOutputCondition; }
        }

        /// <summary>部門グループ + 配下部門マスタ</summary>
        public Dictionary<int, BEBuGroup> BuGroupIdDict { get; private set; }

        /// <summary>抽出条件</summary>
        public BEAccCondition Condition
        {
            // The cast throws if base.Condition holds a condition of another type.
            get { return (BEAccCondition)base.Condition; }
            set { base.Condition = value; }
        }

        /// <summary>試算表の集計軸を使う一覧か</summary>
        protected abstract bool IsUseAxis { get; }

        /// <summary>残高の計算方法</summary>
        protected abstract CalcWayForZanCalc CalcWayForZanCalc { get; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果情報</param>
        /// <param name="buOutputCondition">部門一覧出力条件</param>
        protected BCTrialBalanceBuListFindOutputCandidateMethodContextBase(BusinessResult result, BuOutputCondition buOutputCondition)
            : base(result)
        {
            m_BuOutputCondition = buOutputCondition;
        }
        #endregion

        #region 派生メンバー
        /// <summary>
        /// 集計名称を返します。
        /// </summary>
        public override string EntityName
        {
            get { return "部門別一覧表"; }
        }

        /// <summary>
        /// 部門管理の方法から、残高の存在を確かめる科目属性を返します。
        /// </summary>
        protected abstract KmkAttributeType GetKmkAttributeType(BuManageMode buManageMode);

        /// <summary>
        /// ローカルマスタを同期化し、テーブル情報を参照できる状態にする。
        /// </summary>
        public bool SyncCacheMasters()
        {
            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                // The cacher's result is copied to this context as a constraint error.
                this.SetAccConstraintError(syncCacher.Result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 制約確認
        /// </summary>
        public bool ValidateConstraints()
        {
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintConditionNotNull());
            constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, m_BuOutputCondition));
            // The validation runs when the constraint is checked, reading Condition at that time.
            constraints.Add(new ExceptionConstraintCondition(() => { return this.Condition.Validate_TrialBalanceBuList(false); }));
            constraints.Add(new ExceptionConstraintEntitySpec(m_BuOutputCondition, "条件指示"));
            return this.CheckConstraints(constraints).Status != BusinessStatus.Error;
        }

        /// <summary>
        /// テーブル情報をロードします
        /// </summary>
        public bool LoadMasters()
        {
            if (this.RetrieveComp() == false)
            {
                return false;
            }
            // Loaded only on the first call; later calls reuse the dictionary.
            if (BuGroupIdDict == null)
            {
                BuGroupIdDict = BCReportTool.LoadBuGroup(900, m_BuOutputCondition);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 残高のある部門の出力候補を作成します。
        /// </summary>
        /// <param name="beComp">会社</param>
        /// <param name="buGroupIdDict">部門グループ + 配下部門マスタ</param>
        /// <returns>出力候補</returns>
        public List<BEOutputCandidate> CreateOutputCandidateList(BEComp beComp, Dictionary<int, BEBuGroup> buGroupIdDict)
        {
            BuOutputCondition bCnd = m_BuOutputCondition.Clone();
            if (bCnd.SelectType == SelectType.AllCompany)
            {
                // An all-company selection is reduced to a single non-group entry with BuId 0.
                bCnd.BuIdList.Clear();
                bCnd.BuIdList.Add(new BuCondition { BuId = 0, IsGroup = false, BuGroup = null });
            }
            if (this.Condition.OtherCondition.Is0Yen)
            {
                // With zero-yen output on, every entry becomes a candidate and no balance is
                // queried.
                return bCnd.BuIdList.ConvertAll(buCondition => new BEOutputCandidate { Bu = buCondition });
            }

            // One condition object is reused, and only BuCondition changes for each entry.
            BEZanCalcCondition calcCnd = new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.Compressed,
                CalcWay = this.CalcWayForZanCalc,
                CalcTypes = CalcTypeForZanCalcFlags.Term | CalcTypeForZanCalcFlags.Cumulative,
                KmkAttributeType = this.GetKmkAttributeType(beComp.BuManageMode),
                IsOccurInOrder = false,
                CalcDateFrom = this.Condition.CalcDateFrom,
                CalcDateTo = this.Condition.CalcDateTo,
                JournalClassFrom = this.Condition.JournalClassFrom,
                JournalClassTo = this.Condition.JournalClassTo,
                ManageClassTypes = this.Condition.ManageClassType,
                IsInTax = this.Condition.OtherCondition.IsInTax
            };

            List<BEOutputCandidate> candidates = new List<BEOutputCandidate>();
            bCnd.BuIdList.ForEach(buCondition =>
            {
                if (buCondition.IsGroup)
                {
                    BEBuGroup buGroup;
                    if (!buGroupIdDict.TryGetValue(buCondition.BuId, out buGroup) || (buGroup.ExpandIdList.Count == 0))
                    {
                        // Inside ForEach, return moves on to the next entry; a group that is
                        // unknown or expands to no departments is skipped.
                        return;
                    }
                    buCondition.BuGroup = buGroup;
                }

                calcCnd.BuCondition = buCondition;
                BusinessBoolResult exist = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(calcCnd, beComp);
                // An error from the existence check is treated like no balance: the entry is left
                // out and no error is set.
                if (exist.Status == BusinessStatus.Error || exist.BusinessValue == false)
                {
                    return;
                }
                candidates.Add(new BEOutputCandidate { Bu = buCondition });
            });
            return candidates;
        }
    }
}
