/*
 * Builds the output candidate list for the prior-year comparison monthly report by sub-account.
 * Each candidate pairs a department condition with an account ID that has a balance in the current
 * year or the prior year. GetMasterContainer loads the company, the prior-year term and the
 * department group dictionary into a private container. GetOutputCandidateList then casts that
 * container back and expands the department selection. For each department it asks the balance
 * calculation which of the requested accounts have monthly balances in either year. When
 * RequiresAlwaysOutput is true, both steps skip the lookups and every requested account becomes a
 * candidate for each department.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// 前年比月次推移補助科目別出力候補一覧取得処理で使用するインスタンスメソッドを
    /// 保持するコンテキストクラスです。
    /// </summary>
    internal class BCPrevComparisonMonthlyHojoFindOutputCandidateMethodContext
        : BCPrevComparisonMonthlyFindOutputCandidateMethodContextBase {

        /// <summary>
        /// Both conditions are fixed at construction and are checked for null and spec by
        /// GetConstraints. GetOutputCandidateList works on the result of cloning the department
        /// condition, while the account condition's KmkIdList is read directly.
        /// </summary>
        private readonly BuOutputCondition m_BuOutputCondition;
        private readonly KmkOutputCondition m_KmkOutputCondition;

        /// <summary>
        /// エンティティ名プロパティ
        /// </summary>
        public override string EntityName {
            get { return "前年比月次推移表"; }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">出力候補一覧の格納に使用される
        /// 業務集約型エンティティ結果</param>
        /// <param name="buOutputCondition">部門出力指示エンティティ。</param>
        /// <param name="kmkOutputCondition">科目出力指示エンティティ。</param>
        public BCPrevComparisonMonthlyHojoFindOutputCandidateMethodContext(
            BusinessEntityResult<List<BEOutputCandidate>> result,
            BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
            : base(result) {

            this.m_BuOutputCondition = buOutputCondition;
            this.m_KmkOutputCondition = kmkOutputCondition;
        }

        /// <summary>
        /// 事前準備で必要なマスタシンクキャッシャのクラスオブジェクトのリストを取得します。
        /// </summary>
        /// <returns>
        /// 事前準備で必要なマスタシンクキャッシャのクラスオブジェクトのリスト。
        /// </returns>
        protected override List<LocalMasterSyncCacher> GetMasterSyncCacherList() {
            return new List<LocalMasterSyncCacher> {
                new BuGroupSyncCacher()
            };
        }

        /// <summary>
        /// 業務整合性を保証するためのコンストレイント指示のリストを取得します。
        /// </summary>
        /// <param name="condition">出力候補一覧の取得条件が格納されたエンティティ。</param>
        /// <returns>
        /// 業務整合性を保証するための コンストレイント指示 のリスト。
        /// </returns>
        protected override List<IBusinessConstraint> GetConstraints(BEAccCondition condition) {
            // The null checks on the two output conditions come before the spec checks on them.
            // The condition validation is passed as a delegate, so it runs whenever the constraint
            // invokes it and reads the condition captured here.
            return new List<IBusinessConstraint> {
                new ExceptionConstraintConditionNotNull(),
                new ExceptionConstraintEntityNotNull(
                    ExceptionConstraintEntityNotNull.CheckEntityType.Condition, this.m_BuOutputCondition),
                new ExceptionConstraintEntityNotNull(
                    ExceptionConstraintEntityNotNull.CheckEntityType.Condition, this.m_KmkOutputCondition),
                new ExceptionConstraintCondition(
                    () => condition.Validate_PrevComparisonMonthlyHojo(false, false)),
                new ExceptionConstraintEntitySpec(this.m_BuOutputCondition, "条件指示"),
                new ExceptionConstraintEntitySpec(this.m_KmkOutputCondition, "条件指示"),
            };
        }

        /// <summary>
        /// Creates the container that the candidate search reads. When RequiresAlwaysOutput is true
        /// the container is returned empty, and GetExistsMonthlyZanKmkIdList returns before reading
        /// it in that case, so its missing company, term and group dictionary are never touched.
        /// </summary>
        public override MonthlyReportRelationMasterContainerBase GetMasterContainer() {
            var masterContainer = new MonthlyHojoReportRelationMasterContainer();

            if (this.RequiresAlwaysOutput()) {
                return masterContainer;
            }

            // The || short-circuits, so the prior-term lookup runs only after the company lookup
            // has succeeded.
            if (!this.RetrieveXComp() || !this.RetrievePastCompTerm()) {
                // XCompかPastCompTermがない
                if (string.IsNullOrEmpty(this.BusinessResult.ErrorMessage)) {
                    // A failed lookup is expected to have recorded an error message. Without one,
                    // the state is treated as invalid and an exception is thrown instead of
                    // returning the container.
                    throw AccExceptionFactory.CreateInvalidOperationException("業務要求結果");
                }

                // On failure the container carries this context's BusinessResult and no master
                // data.
                masterContainer.BusinessResult = this.BusinessResult;
                return masterContainer;
            }

            // ExistsPrevMonthlyZan later reads the prior term and the company back from this
            // container, not from the context, so these setters must run before the candidate
            // search.
            masterContainer.SetXComp(this.XComp);
            masterContainer.SetPastCompTerm(this.PrevPastCompTerm);
            masterContainer.SetPastCompTermList(this.PastCompTermList);

            // 部門グループ辞書をコンテナにセットします。
            masterContainer.SetBuGroupDictionary(
                BCReportTool.LoadBuGroup(900, this.m_BuOutputCondition));

            return masterContainer;
        }

        /// <summary>
        /// 出力候補一覧を取得します。
        /// </summary>
        /// <param name="masterContainer">
        /// マスタコンテナ。
        /// <see cref="GetMasterContainer"/>メソッド戻り値を指定します。
        /// </param>
        /// <returns>
        /// 出力候補一覧。
        /// </returns>
        public override List<BEOutputCandidate> GetOutputCandidateList(MonthlyReportRelationMasterContainerBase masterContainer) {
            // Throws unless the container came from this class's GetMasterContainer, because only
            // that method creates the private container type.
            var masterContainerEx = this.CastToMonthlyHojoReportRelationMasterContainer(masterContainer);

            // "部門指定なし" が選択されていたら強制的に全社の出力としての
            // ケアをしておきます。
            BuOutputCondition buOutputCondition = this.AdjustBuOutputCondition(this.m_BuOutputCondition.Clone());

            var outputCandidateList = new List<BEOutputCandidate>();

            // The adjustment runs on the result of Clone, not on m_BuOutputCondition itself. The
            // loop keeps BuIdList order, so candidates are grouped by department in selection
            // order.
            buOutputCondition.BuIdList.ForEach((buCondition) => {
                // Each department gets its own filtered account list. For example, departments D1
                // and D2 with matching accounts [3, 8] and [] yield only the candidates (D1, 3)
                // and (D1, 8).
                var existsMonthlyZanKmkIdList = this.GetExistsMonthlyZanKmkIdList(masterContainerEx, buCondition);
                if (existsMonthlyZanKmkIdList.Count == 0) {
                    // 出力候補が絞り込まれた科目が一件も無い場合はスキップします。
                    return;
                }

                // ConvertAll builds a new list, so the returned candidates never share the account
                // condition's KmkIdList, even when that list was returned directly.
                outputCandidateList.AddRange(
                    existsMonthlyZanKmkIdList.ConvertAll((kmkId) => new BEOutputCandidate {
                        Bu = buCondition,
                        Kmk = kmkId
                    }));
            });

            return outputCandidateList;
        }

        /// <summary>
        /// 引数の品質チェック、キャストと値の取り出しを行います。
        /// </summary>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <returns>事前に取得したマスタ情報を含んだコンテナ。</returns>
        /// <exception cref="InvalidOperationException">
        /// masterContainer が前年比月次推移補助科目別用の MonthlyHojoReportRelationMasterContainer ではない。
        /// </exception>
        private MonthlyHojoReportRelationMasterContainer CastToMonthlyHojoReportRelationMasterContainer(
            MonthlyReportRelationMasterContainerBase masterContainer) {

            // MonthlyHojoReportRelationMasterContainer にキャストします。
            var masterContainerEx = masterContainer as MonthlyHojoReportRelationMasterContainer;

            // キャストが失敗したらスローします。
            if (!(masterContainer is MonthlyHojoReportRelationMasterContainer)) {
                // The is check is also false for null, so a null container throws here as well.
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            return masterContainerEx;
        }

        /// <summary>
        /// 部門出力指示エンティティのデータを調整します。
        /// </summary>
        /// <param name="buOutputCondition">部門出力指示エンティティ。</param>
        /// <returns>調整された部門出力指示エンティティ。</returns>
        private BuOutputCondition AdjustBuOutputCondition(BuOutputCondition buOutputCondition) {
            // With no department selected, the list is replaced by one non-group condition with
            // BuId 0, so the loop in GetOutputCandidateList runs exactly once; other selection
            // types pass through unchanged.
            if (buOutputCondition.SelectType == SelectType.BuNoSelect) {
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(new BuCondition {
                    BuId = 0,
                    BuGroup = null,
                    IsGroup = false
                });
            }

            return buOutputCondition;
        }

        /// <summary>
        /// 前年度と当年度のいずれかで存在する残高科目IDのリストを取得します。
        /// </summary>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <param name="buCondition">部門条件の条件エンティティ。</param>
        /// <returns>
        /// 前年度と当年度のいずれかで存在する残高科目ID情報が含まれたリスト。
        /// </returns>
        /// <remarks>
        /// 本メソッドで絞り込みに使用される科目IDのリストは
        /// 科目出力指示エンティティがケアされて返されます。
        /// </remarks>
        private List<int> GetExistsMonthlyZanKmkIdList(
            MonthlyHojoReportRelationMasterContainer masterContainer, BuCondition buCondition) {

            if (this.RequiresAlwaysOutput()) {
                // Returns the account condition's own list without any balance lookup.
                return this.m_KmkOutputCondition.KmkIdList;
            }

            // BuCondition is set on the result of Clone, once per department, rather than on the
            // condition returned by CastToAccCondition.
            var condition = this.CastToAccCondition().Clone();
            condition.BuCondition = buCondition;

            if (buCondition.IsGroup == true) {
                // Reaching this line requires the group dictionary set by GetMasterContainer. A
                // missing ID, or a group whose ExpandIdList is empty, produces no candidates.
                var buGroup = masterContainer.GetBuGroup(buCondition.BuId);
                if (buGroup == null || buGroup.ExpandIdList.Count == 0) {
                    // 指定範囲が無いので出力対象も無いです。
                    return new List<int>();
                }

                condition.BuCondition.BuGroup = buGroup;
            }

            var kmkHashSet = new HashSet<int>();
            var prevResult = this.ExistsPrevMonthlyZan(masterContainer, condition);
            // A prior-year result with any status other than Completed, a null Target or no IDs
            // adds nothing, and its error is not passed on.
            if (prevResult.Status == BusinessStatus.Completed && prevResult.Target != null && prevResult.Target.Count > 0) {
                prevResult.Target.ForEach((kmkId) => {
                    kmkHashSet.Add(kmkId);
                });
            }

            // The current year uses the condition's own intervals and adds to the same set, so an
            // account present in both years counts once.
            var currentResult = this.ExistsCurrentMonthlyZan(masterContainer, condition);
            if (currentResult.Status == BusinessStatus.Completed && currentResult.Target != null && currentResult.Target.Count > 0) {
                currentResult.Target.ForEach((kmkId) => {
                    kmkHashSet.Add(kmkId);
                });
            }

            // Filtering by the requested list keeps its order. For example, requested [5, 3, 8]
            // with prior {3} and current {8, 9} gives the set {3, 8, 9} and returns [3, 8]; 9 is
            // dropped because it was not requested.
            return this.m_KmkOutputCondition.KmkIdList.FindAll((kmkId) => kmkHashSet.Contains(kmkId));
        }

        /// <summary>
        /// 前年度に存在する科目ごと補助科目ごとの月次の残高の科目IDのリストを取得します。
        /// </summary>
        /// <param name="masterContainer">関連マスタコンテナクラス。</param>
        /// <param name="condition">会計共通の条件情報。</param>
        /// <returns>
        /// 前年度に存在する科目ごと補助科目ごとの月次の残高の科目IDのリストを取得します。
        /// </returns>
        private BusinessEntityResult<List<int>> ExistsPrevMonthlyZan(
            MonthlyReportRelationMasterContainerBase masterContainer, BEAccCondition condition) {

            // Without a prior-year term no lookup runs; the caller adds IDs only from a completed
            // result with a non-empty Target.
            if (masterContainer.PrevPastCompTerm == null) {
                return new BusinessEntityResult<List<int>>();
            }

            // Prior-year intervals are derived from the container's prior term and the company's
            // month ranges; an empty interval list also skips the lookup.
            var intervalList = this.GetPrevIntervalList(masterContainer.PrevPastCompTerm, masterContainer.XComp.MonthRanges);
            if (intervalList.Count == 0) {
                return new BusinessEntityResult<List<int>>();
            }

            return this.ExistsKmkHojoZanMonthly(intervalList, masterContainer, condition);
        }

        /// <summary>
        /// 当年度に存在する科目ごと補助科目ごとの月次の残高の科目IDのリストを取得します。
        /// </summary>
        /// <param name="masterContainer">関連マスタコンテナクラス。</param>
        /// <param name="condition">会計共通の条件情報。</param>
        /// <returns>
        /// 当年度に存在する科目ごと補助科目ごとの月次の残高の科目IDのリストを取得します。
        /// </returns>
        private BusinessEntityResult<List<int>> ExistsCurrentMonthlyZan(
            MonthlyReportRelationMasterContainerBase masterContainer, BEAccCondition condition) {

            var intervalList = this.GetIntervalList();
            return this.ExistsKmkHojoZanMonthly(intervalList, masterContainer, condition);
        }

        /// <summary>
        /// 指定された期間リストに存在する科目ごと補助科目ごとの月次の残高の科目IDのリストを取得します。
        /// </summary>
        /// <param name="intervalList">期間リスト。</param>
        /// <param name="masterContainer">関連マスタコンテナクラス。</param>
        /// <param name="condition">会計共通の条件情報。</param>
        /// <returns>
        /// 指定された期間リストに存在する科目ごと補助科目ごとの月次の残高の科目IDのリストを取得します。
        /// </returns>
        private BusinessEntityResult<List<int>> ExistsKmkHojoZanMonthly(
            List<PeriodDate> intervalList, MonthlyReportRelationMasterContainerBase masterContainer, BEAccCondition condition) {

            // Each lookup uses the sub-account calculation way with KmkAttributeType.Non,
            // whichever year's intervals are passed in.
            var zanCalcCondition = this.CreateZanCalcCondition(
                CalcWayForZanCalc.ByKmkHojo, KmkAttributeType.Non, intervalList, condition);

            // 指示科目を優先して絞り込みを行います。
            zanCalcCondition.KmkIdList = this.m_KmkOutputCondition.KmkIdList;

            // Returns the calculation's result as it is, including a non-Completed status, which
            // the caller then skips.
            return BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZanMonthly_Internal(
                zanCalcCondition, masterContainer.XComp, masterContainer.PastCompTermCollection.ToList());
        }

        /// <summary>
        /// 関連マスタコンテナクラス - 月次推移報告書（補助科目別）。
        /// </summary>
        private class MonthlyHojoReportRelationMasterContainer : MonthlyReportRelationMasterContainerBase {

            /// <summary>
            /// Stays null until SetBuGroupDictionary runs, and GetBuGroup reads it without a null
            /// check.
            /// </summary>
            private Dictionary<int, BEBuGroup> m_BuGroupDictionary;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public MonthlyHojoReportRelationMasterContainer() {
            }

            /// <summary>
            /// 部門グループのディクショナリを設定します。
            /// </summary>
            /// <param name="buGroupDict">部門グループのディクショナリ</param>
            public void SetBuGroupDictionary(Dictionary<int, BEBuGroup> buGroupDict) {
                this.m_BuGroupDictionary = buGroupDict;
            }

            /// <summary>
            /// 指定されたIDに対応する部門グループを取得します。
            /// </summary>
            /// <param name="buGroupId">部門グループID。</param>
            /// <returns>
            /// 条件に一致する部門グループエンティティのインスタンス。
            /// 条件が一致しない場合は null を返します。
            /// </returns>
            public BEBuGroup GetBuGroup(int buGroupId) {
                BEBuGroup buGroup;
                // On a missing key, TryGetValue leaves buGroup null, which the caller treats as
                // having no departments to output.
                this.m_BuGroupDictionary.TryGetValue(buGroupId, out buGroup);

                return buGroup;
            }
        }
    }
}
