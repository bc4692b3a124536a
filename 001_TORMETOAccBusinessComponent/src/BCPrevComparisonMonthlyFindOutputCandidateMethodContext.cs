/*
 * Builds the candidate list for a monthly comparison report, with one candidate per selected unit.
 * GetMasterContainer runs RetrieveXComp and RetrievePastCompTerm and packs the results, together
 * with a group dictionary, into the private MasterContainer. GetOutputCandidateList then walks the
 * units of an adjusted copy of the selection and keeps each unit for which ExistsMonthlyZan finds
 * balances in the previous or the current period. The container passed to GetOutputCandidateList
 * must be a MasterContainer, or CastToMasterContainer throws. When RequiresAlwaysOutput is true,
 * every listed unit is kept and no balance check runs.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
namespace TORMETO.Acc.BusinessComponent
{
    internal class BCPrevComparisonMonthlyFindOutputCandidateMethodContext : BCPrevComparisonMonthlyFindOutputCandidateMethodContextBase
    {
        /// <summary>
        /// Unit selection given at construction; the constraints and the group load read it, and
        /// GetOutputCandidateList changes only a clone of it.
        /// </summary>
        private readonly BuOutputCondition m_BuCondition;

        public override string EntityName
        {
            get
            {
                return "前年比月次推移表";
            }
        }


        /// <summary>
        /// コンテキストを生成する
        /// </summary>
        /// <param name="result"></param>
        /// <param name="buCondition"></param>
        public BCPrevComparisonMonthlyFindOutputCandidateMethodContext(BusinessEntityResult<List<BEOutputCandidate>> result, BuOutputCondition buCondition)
            : base(result)
        {
            m_BuCondition = buCondition;
        }

        /// <summary>
        /// ローカルマスタの取得クラスのリストを返す
        /// </summary>
        /// <returns></returns>
        protected override List<LocalMasterSyncCacher> GetMasterSyncCacherList()
        {
            return new List<LocalMasterSyncCacher>
                    {
                        new BuGroupSyncCacher()
                    };
        }

        /// <summary>
        /// 条件クラスのチェック
        /// </summary>
        /// <param name="condition"></param>
        protected override List<IBusinessConstraint> GetConstraints(BEAccCondition condition)
        {
            // 条件クラスのチェック
            return new List<IBusinessConstraint>
                    {
                          new ExceptionConstraintConditionNotNull(),							//条件
                          new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition,m_BuCondition),
                          new ExceptionConstraintCondition( ()=> condition.Validate_PrevComparisonMonthly(false,false)),
                          new ExceptionConstraintEntitySpec(m_BuCondition,"条件指示")
                    };
        }

        /// <summary>
        /// マスタコンテナを生成する
        /// </summary>
        /// <returns></returns>
        public override MonthlyReportRelationMasterContainerBase GetMasterContainer()
        {
            // When output is always required, the container is returned without comparison data or
            // a group dictionary. This is harmless because the && in GetOutputCandidateList then
            // skips ExistsMonthlyZan.
            var ret = new MasterContainer();
            if (RequiresAlwaysOutput())
            {
                return ret;
            }

            // The || stops after the first failed retrieval, so RetrievePastCompTerm runs only
            // after RetrieveXComp succeeds. A failure must leave an error message in
            // BusinessResult; without one, the state is treated as invalid and an exception is
            // thrown.
            if (!RetrieveXComp() || !RetrievePastCompTerm())
            {
                if (string.IsNullOrEmpty(BusinessResult.ErrorMessage))
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("業務要求結果");
                }

                // On failure, the caller receives the error result in an otherwise empty
                // container.
                ret.BusinessResult = BusinessResult;

                return ret;
            }

            // マスタコンテナの設定
            ret.SetXComp(XComp);
            ret.SetPastCompTerm(PrevPastCompTerm);
            ret.SetBuGroupDictionary(BCReportTool.LoadBuGroup(900, m_BuCondition));
            // The term list is set only when a previous term exists, so it never holds a null
            // entry.
            if (PrevPastCompTerm != null)
            {
                ret.SetPastCompTermList(new List<BEPastCompTerm>()
                {
                    PrevPastCompTerm,
                });
            }

            return ret;
        }

        /// <summary>
        /// 前年比推移表の候補リストを生成する
        /// </summary>
        /// <param name="masterContainer"></param>
        /// <returns></returns>
        public override List<BEOutputCandidate> GetOutputCandidateList(MonthlyReportRelationMasterContainerBase masterContainer)
        {
            // Rejects any container not built by GetMasterContainer before any unit is examined.
            var convertedContainer = CastToMasterContainer(masterContainer);

            // Works on a clone because AdjustBuOutputCondition clears and refills BuIdList, which
            // would otherwise overwrite the stored selection.
            var buOutputCondition = AdjustBuOutputCondition(m_BuCondition.Clone());

            var ret = new List<BEOutputCandidate>();
            // Units are checked in list order, so candidates keep that order and a duplicated unit
            // yields duplicate candidates. For example, with units [A, B] where only B has
            // balances, the result is [B].
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                // This return leaves only the lambda, so it skips the current unit and the loop
                // continues with the next one.
                if (!RequiresAlwaysOutput() && !ExistsMonthlyZan(convertedContainer, buCondition))
                {
                    return;
                }

                ret.Add(new BEOutputCandidate
                {
                    Bu = buCondition,
                });

            });

            return ret;
        }

        /// <summary>
        /// 変換可能なマスタ格納クラスに変換する
        /// </summary>
        /// <param name="masterContainer"></param>
        /// <returns></returns>
        private MasterContainer CastToMasterContainer(MonthlyReportRelationMasterContainerBase masterContainer)
        {
            var m = masterContainer as MasterContainer;
            // Any other type, including a null argument, makes the as-cast yield null; the
            // exception here stops that null from being returned.
            if (!(masterContainer is MasterContainer))
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            return m;
        }

        /// <summary>
        /// 条件指示を調整した条件指示クラスの取得
        ///   全社選択の場合はBuIdListを[0]に設定する
        ///   ※ 全社が月次残高テーブル上BuId=0となっているための調整
        /// </summary>
        /// <param name="buOutputCondition"></param>
        /// <returns></returns>
        private BuOutputCondition AdjustBuOutputCondition(BuOutputCondition buOutputCondition)
        {
            // Example: a company-wide selection listing units 5 and 7 is reduced to a single entry
            // with BuId 0. Other selection types are returned unchanged.
            if (buOutputCondition.SelectType == SelectType.SelectCompany)
            {
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(new BuCondition
                {
                    BuId = 0,
                });
            }

            return buOutputCondition;
        }


        /// <summary>
        /// 比較対象となる月次残高が存在しているかを判定する
        /// </summary>
        /// <param name="masterContainer"></param>
        /// <param name="buCondition"></param>
        /// <returns></returns>
        private bool ExistsMonthlyZan(MasterContainer masterContainer, BuCondition buCondition)
        {
            // Each unit gets its own clone of the accumulated condition, so the unit set here does
            // not carry over between loop iterations.
            var refCondition = CastToAccCondition().Clone();
            refCondition.BuCondition = buCondition;

            // A group id missing from the dictionary yields null, and CanOutputBuGroup rejects it.
            // A group whose expanded id list is empty is also rejected, so neither becomes a
            // candidate.
            if (buCondition.IsGroup)
            {
                refCondition.BuCondition.BuGroup = masterContainer.GetBuGroup(buCondition.BuId);
                if (!CanOutputBuGroup(refCondition.BuCondition.BuGroup))
                {
                    return false;
                }
            }

            //前期、当期のいずれかの月次残高リストが存在しているか
            if (!ExistsPrevMonthlyZan(masterContainer, refCondition) && !ExistsCurrentMonthlyZan(masterContainer, refCondition))
            {
                // A unit is dropped only when both the previous and the current period lack
                // balances; either period alone is enough to keep it.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 部門グループを出力可能かどうか
        /// </summary>
        /// <param name="buGroup"></param>
        /// <returns></returns>
        private bool CanOutputBuGroup(BEBuGroup buGroup)
        {
            // The null test comes first, so ExpandIdList is never read on a missing group.
            if (buGroup != null && buGroup.ExpandIdList.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 前期の月次残高が存在しているかを判定する
        /// </summary>
        /// <param name="masterContainer"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private bool ExistsPrevMonthlyZan(MonthlyReportRelationMasterContainerBase masterContainer, BEAccCondition condition)
        {
            // With no previous term there is nothing to compare against, so the previous period
            // counts as having no balances.
            if (masterContainer.PrevPastCompTerm == null)
            {
                return false;
            }
            // The months are derived from the previous term combined with the current month
            // ranges; an empty result means no previous months overlap, so the balance lookup is
            // skipped.
            var monthIntervalList = GetPrevIntervalList(masterContainer.PrevPastCompTerm, masterContainer.XComp.MonthRanges);
            if (monthIntervalList.Count == 0)
            {
                return false;
            }
            if (ExistsMonthlyZan(CalcWayForZanCalc.Summary, monthIntervalList, masterContainer, condition))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 当期の月次残高が存在しているかを判定する
        /// </summary>
        /// <param name="masterContainer"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private bool ExistsCurrentMonthlyZan(MonthlyReportRelationMasterContainerBase masterContainer, BEAccCondition condition)
        {
            // Unlike the previous period, the current period needs no term check and uses the
            // intervals from GetIntervalList directly.
            if (ExistsMonthlyZan(CalcWayForZanCalc.Summary, GetIntervalList(), masterContainer, condition))
            {
                return true;
            }
            return false;
        }

        #region MasterContainer

        /// <summary>
        /// Extends the base container with a group dictionary so that group units can be resolved
        /// by id during the balance check.
        /// </summary>
        private class MasterContainer : MonthlyReportRelationMasterContainerBase
        {
            /// <summary>
            /// 計算用
            /// </summary>
            Dictionary<int, BEBuGroup> m_BuGroupDictionary;

            public MasterContainer()
                : base()
            {
            }

            /// <summary>
            /// 計算用の部門グループを格納
            /// </summary>
            /// <param name="buGroupDict"></param>
            public void SetBuGroupDictionary(Dictionary<int, BEBuGroup> buGroupDict)
            {
                m_BuGroupDictionary = buGroupDict;
            }

            /// <summary>
            /// 部門グループを取得します。
            /// </summary>
            /// <param name="buGroupId"></param>
            /// <returns></returns>
            public BEBuGroup GetBuGroup(int buGroupId)
            {
                BEBuGroup ret;
                // TryGetValue leaves ret null for an unknown id instead of throwing. The
                // dictionary must already be set through SetBuGroupDictionary, which
                // GetMasterContainer does only when both retrievals succeed.
                m_BuGroupDictionary.TryGetValue(buGroupId, out ret);
                return ret;
            }
        }
        #endregion
    }
}
