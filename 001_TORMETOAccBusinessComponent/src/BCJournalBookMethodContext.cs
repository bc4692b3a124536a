/*
 * Finds which tax class, Bu and, optionally, Kmk combinations actually occur in journal data, and
 * returns them sorted by the order in which they were selected.
 * ExecuteExceptionFindOutputCandidateTaxAccount registers not-null, validity and spec constraints
 * for the base condition and the three selection conditions, runs them, and clears them again.
 * FindOutputCandidateList builds a journal Id search condition and queries the used Kmk and tax
 * class pairs once for each Bu entry that yields a condition. It keeps only the pairs inside the
 * selections and sorts the result. The nested ConditionSet holds the four conditions and lazily
 * caches the selected Id lists and their position lookups. SyncCacheBuGroup separately refreshes a
 * Bu group cache and writes any failure into the shared BusinessResult.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 仕訳帳の処理のコンテキストです
    /// </summary>
    internal class BCJournalBookMethodContext : BCReportMethodContext, ICollectionMethodContext<BEJournalBookId>
    {
        #region 出力対象管理
        /// <summary>
        /// Default returned by EntityName until SetEntityName replaces it.
        /// </summary>
        private string m_EntityName = "仕訳帳";

        public BCJournalBookMethodContext() { }

        public BCJournalBookMethodContext(BusinessResult result) : base(result) { }

        public override string EntityName
        {
            get
            {
                return this.m_EntityName;
            }
        }

        public void SetEntityName(string entityName)
        {
            this.m_EntityName = entityName;
        }
        #endregion
        public List<BEJournalBookId> Targets { get; set; }

        /// <summary>
        /// 部門グループキャッシュの同期化
        /// </summary>
        public BusinessEntityResult<List<BEOutputCandidate>> SyncCacheBuGroup()
        {
            // The syncer is given exactly one cacher, so only the Bu group cache is refreshed
            // here.
            var sync = new BCReportLocalMastersSyncCacher();
            sync.SyncCachers.Add(new BuGroupSyncCacher());

            if (!sync.SyncCacheLocalMasters())
            {
                // On failure, the code stored in BusinessResult is the syncer's error code without
                // its first eight characters, and the whole sync result is kept as InnerResult so
                // the original code stays available.
                this.BusinessResult.SetErrorInfo(sync.Result.ErrorCode.Substring(8), sync.Result.ErrorMessage);
                this.BusinessResult.InnerResult = sync.Result;
            }

            // The cast goes through object so it compiles whatever the static type of
            // BusinessResult is. At run time it succeeds only if the object really is a
            // BusinessEntityResult<List<BEOutputCandidate>>.
            return (BusinessEntityResult<List<BEOutputCandidate>>)(object)this.BusinessResult;
        }

        #region 出力対象消費税部門科目の登録
        /// <summary>
        /// 出力対象消費税部門科目の登録
        /// </summary>
        /// <param name="beCondition">対象取得条件</param>
        /// <param name="taxClassOutputCondition">消費税条件指示指定情報</param>
        /// <param name="buOutputCondition">部門条件指示指定情報</param>
        /// <param name="kmkOutputCondition">科目条件指示指定情報</param>
        public BusinessEntityResult<List<BEOutputCandidate>> ExecuteExceptionFindOutputCandidateTaxAccount(
                                                    BEAccCondition beCondition,
                                                    TaxClassOutputCondition taxClassOutputCondition,
                                                    BuOutputCondition buOutputCondition,
                                                    KmkOutputCondition kmkOutputCondition
            )
        {
            // Condition and MethodCode are set on the context before any constraint is added, so
            // CheckConstraints below runs with them in place.
            this.Condition = beCondition;
            this.MethodCode = "BCJBK052";

            // The null checks for the base condition and each of the three selection conditions
            // are added ahead of the checks that read their contents.
            this.Constraints.Add(new ExceptionConstraintConditionNotNull());
            this.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, taxClassOutputCondition));
            this.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            this.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));

            // The lambda delays Validate_TaxAccounts until CheckConstraints runs, so beCondition
            // is not dereferenced while the constraints are being registered.
            this.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_TaxAccounts(false, false)));

            // Each selection condition is checked against its own spec under the same label, so
            // all three report errors as the condition instruction.
            this.Constraints.Add(new ExceptionConstraintEntitySpec(taxClassOutputCondition, "条件指示"));
            this.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            this.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            // The returned result is cast the same way as in SyncCacheBuGroup and must have the
            // same run-time type.
            var result = (BusinessEntityResult<List<BEOutputCandidate>>)(object)this.CheckConstraints();
            // Clearing right after the check removes these constraints, so a later
            // CheckConstraints on this context does not run them again.
            this.Constraints.Clear();

            return result;
        }

        /// <summary>
        /// Produces the sorted candidate list in BusinessResult.Target. This method does not itself
        /// check the selection conditions for null; those checks belong to
        /// ExecuteExceptionFindOutputCandidateTaxAccount.
        /// </summary>
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidateList(
                                                    BEAccCondition beCondition,
                                                    TaxClassOutputCondition taxClassOutputCondition,
                                                    BuOutputCondition buOutputCondition,
                                                    KmkOutputCondition kmkOutputCondition
            )
        {
            var entity = this.CreateConditionFindOutputCandidateTaxAccount(beCondition);
            // A null entity means RetrieveComp failed, so BusinessResult is returned with Target
            // left unset.
            if (entity == null)
            {
                return (BusinessEntityResult<List<BEOutputCandidate>>)(object)this.BusinessResult;
            }

            var conditionSet = new ConditionSet(entity, taxClassOutputCondition, buOutputCondition, kmkOutputCondition);
            var entityList = CreateOutputCandidateList(conditionSet);

            var result = (BusinessEntityResult<List<BEOutputCandidate>>)(object)this.BusinessResult;
            // List.Sort reorders entityList in place and the same list is returned, so no second
            // list is allocated.
            result.Target = SortOutputCandidateList(entityList, conditionSet);
            return result;
        }

        /// <summary>
        /// 抽出条件の生成
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        private BEJournalBookIdCondition CreateConditionFindOutputCandidateTaxAccount(BEAccCondition beCondition)
        {
            // AdjastFromTo is called on the caller's object before RetrieveComp, so it runs even
            // when this method goes on to return null.
            beCondition.AdjastFromTo();

            // Comp must be loaded because the conversion below reads Comp.BuManageMode.
            if (!this.RetrieveComp())
            {
                return null;
            }

            return BCJournalBook.ConvertCondition(
                                    JournalBookFindIdType.Report,
                                    beCondition,
                                    this.Comp.BuManageMode
            );
        }

        /// <summary>
        /// データベース検索用の部門Id毎に対象データ存在チェック抽出用Entityを生成
        /// 部門Idは、部門Id > 0に限定
        /// 部門グループは展開Idのみ
        /// 部門期間に限定していない。
        /// 部門Idは、条件指示の順序を考慮しない順に取得する。
        /// 出力対象候補情報の取得は、条件指示順にする。
        /// </summary>
        /// <param name="conditionSet"></param>
        /// <returns></returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(ConditionSet conditionSet)
        {
            var beCandidateList = new List<BEOutputCandidate>();

            // One data access object serves every per-Bu query in the loop.
            var daJournalBook = DAFactory.Instance.CreateDaJournalBook();

            // 展開部門Id格納用ディクショナリを事前に作成
            var beBuGroups = BCReportTool.LoadBuGroup(900, conditionSet.BuOutputCondition);

            // Bu entries are visited in GetBuList order. When Bu selection is SelectedNoUse, there
            // is a single entry with BuId 0.
            foreach (var buCondition in conditionSet.GetBuList())
            {
                // The same base condition object is passed on every pass and refilled each time.
                // Null means a group that is unknown or has no expanded Ids, and that Bu is
                // skipped without a query.
                var condition = this.CreateJournalBookIdCondition(conditionSet.BEJournalBookIdCondition, buCondition, beBuGroups);
                if (condition == null)
                {
                    continue;
                }

                // A Bu with no used pairs adds no candidates.
                var usedList = daJournalBook.SelectUsedKmkIdAndTaxClassId(condition);
                if (usedList.Count == 0)
                {
                    continue;
                }

                // Only tax class groups whose Id is in the tax selection are visited.
                foreach (var taxIdGrouping in this.GetTaxIdGruoping(usedList, conditionSet))
                {
                    // With no Kmk selection, each tax class gives one candidate per Bu and Kmk is
                    // left at its default. For example, with tax selection [10, 8] and pairs (8,
                    // 100), (8, 200), (5, 100) for Bu A, key 5 is filtered out and the result is a
                    // single candidate (8, A).
                    if (conditionSet.GetKmkIdList().Count == 0)
                    {
                        beCandidateList.Add(new BEOutputCandidate
                        {
                            TaxClass = taxIdGrouping.Key,
                            Bu = buCondition
                        });
                    }
                    else
                    {
                        // This branch is needed because GetKmkIndex returns -1 for every Id when
                        // the Kmk list is empty, so the filter would drop every pair.
                        var taxClassKmks = this.GetTaxClassKmkSet(taxIdGrouping, conditionSet);
                        foreach (var usedTaxClassKmk in taxClassKmks)
                        {
                            beCandidateList.Add(new BEOutputCandidate
                            {
                                TaxClass = usedTaxClassKmk.TaxClassId,
                                Bu = buCondition,
                                Kmk = usedTaxClassKmk.KmkId
                            });
                        }
                    }
                }
            }

            return beCandidateList;
        }

        /// <summary>
        /// 消費税Id毎にグループ化したものを抜き出す
        /// </summary>
        /// <param name="usedList"></param>
        /// <param name="conditionSet"></param>
        /// <returns></returns>
        private IEnumerable<IGrouping<int, TaxClassKmkSet>> GetTaxIdGruoping(List<TaxClassKmkSet> usedList, ConditionSet conditionSet)
        {
            // ToLookup groups the pairs by TaxClassId. Where then drops groups whose Id has index
            // -1, meaning it is not selected. The filter runs lazily as the caller's foreach
            // enumerates.
            return usedList
                   // 消費税Id毎にグループ化
                   .ToLookup(target => target.TaxClassId)
                   .Where(taxIdGrouping => conditionSet.GetTaxClassIndex(taxIdGrouping.Key) != -1);
        }

        /// <summary>
        /// Keeps the pairs of one tax class group whose KmkId is in the Kmk selection. Each pair
        /// that survives becomes its own candidate.
        /// </summary>
        private IEnumerable<TaxClassKmkSet> GetTaxClassKmkSet(IGrouping<int, TaxClassKmkSet> taxIdGrouping, ConditionSet conditionSet)
        {
            return taxIdGrouping.Where(taxClassKmkSet => conditionSet.GetKmkIndex(taxClassKmkSet.KmkId) != -1);
        }

        /// <summary>
        /// 仕訳帳Id抽出用条件の部門Idを展開する
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="buCondition"></param>
        /// <param name="beBuGroups"></param>
        /// <returns></returns>
        private BEJournalBookIdCondition CreateJournalBookIdCondition(
                                            BEJournalBookIdCondition condition,
                                            BuCondition buCondition,
                                            Dictionary<int, BEBuGroup> beBuGroups)
        {
            // The condition object is shared by every Bu iteration, so its BuIdList is emptied
            // before being refilled for this Bu.
            condition.BuIdList.Clear();

            if (buCondition.IsGroup) //部門がグループの場合
            {
                //展開用ディクショナリにグループがない場合
                if (!beBuGroups.ContainsKey(buCondition.BuId))
                {
                    return null;
                }

                //展開された部門グループが部門を持っていない場合
                var beBuGroup = beBuGroups[buCondition.BuId];
                // A group that expands to no Ids would give an empty Bu filter, so it is skipped
                // in the same way.
                if (beBuGroup.ExpandIdList.Count == 0)
                {
                    return null;
                }

                condition.BuIdList.AddRange(beBuGroup.ExpandIdList);
            }
            else
            {
                // BuId 0 or below adds nothing, so for the SelectedNoUse placeholder the query
                // runs with an empty BuIdList.
                if (buCondition.BuId > 0)
                {
                    condition.BuIdList.Add(buCondition.BuId);
                }
            }

            // The clone, not the shared object, is returned, so the value handed to the query
            // comes from a separate instance.
            return condition.Clone();
        }

        /// <summary>
        /// 抜き出したデータを条件指示順にソートをかけて返す
        /// </summary>
        /// <param name="entityList"></param>
        /// <param name="conditionSet"></param>
        /// <returns></returns>
        private List<BEOutputCandidate> SortOutputCandidateList(List<BEOutputCandidate> entityList, ConditionSet conditionSet)
        {
            // 条件指示順にソートする
            entityList.Sort((beCandidate1, beCandidate2) =>
            {
                // Candidates are ordered first by tax class selection position. For example, with
                // tax selection [10, 8], a candidate for 8 gets index 1 and one for 10 gets index
                // 0, so the difference of 1 puts 10 first. Indices are small and never below -1,
                // so the subtraction cannot overflow.
                var temp = conditionSet.GetTaxClassIndex(beCandidate1.TaxClass) - conditionSet.GetTaxClassIndex(beCandidate2.TaxClass);
                if (temp != 0)
                {
                    return temp;
                }

                // Each candidate's Bu is the very instance taken from GetBuList in the loop, so
                // the lookup by BuCondition finds it.
                temp = conditionSet.GetBuIndex(beCandidate1.Bu) - conditionSet.GetBuIndex(beCandidate2.Bu);
                if (temp != 0)
                {
                    return temp;
                }

                // Without a Kmk selection every candidate's Kmk is the default and all compare
                // equal, so Kmk is compared only when a selection exists.
                if (conditionSet.GetKmkIdList().Count > 0)
                {
                    temp = conditionSet.GetKmkIndex(beCandidate1.Kmk) - conditionSet.GetKmkIndex(beCandidate2.Kmk);
                    if (temp != 0)
                    {
                        return temp;
                    }
                }

                // Ties return 0. List.Sort is not stable, so candidates that tie keep no
                // guaranteed relative order.
                return 0;
            });

            return entityList;
        }

        /// <summary>
        /// 条件指示設定の保持クラス
        /// </summary>
        private class ConditionSet
        {
            #region プロパティ
            /// <summary>
            /// 汎用検討条件
            /// </summary>
            public BEJournalBookIdCondition BEJournalBookIdCondition { get; private set; }
            /// <summary>
            /// 消費税条件指示
            /// </summary>
            public TaxClassOutputCondition TaxClassOutputCondition { get; private set; }
            /// <summary>
            /// 部門条件指示
            /// </summary>
            public BuOutputCondition BuOutputCondition { get; private set; }
            /// <summary>
            /// 科目条件指示
            /// </summary>
            public KmkOutputCondition KmkOutputCondition { get; private set; }
            #endregion

            #region コンストラクタ
            /// <summary>
            /// 新しいインスタンスを初期化します
            /// </summary>
            /// <param name="beCondition"></param>
            /// <param name="taxClassOutputCondition"></param>
            /// <param name="buOutputCondition"></param>
            /// <param name="kmkOutputCondition"></param>
            public ConditionSet(
                                BEJournalBookIdCondition beCondition,
                                TaxClassOutputCondition taxClassOutputCondition,
                                BuOutputCondition buOutputCondition,
                                KmkOutputCondition kmkOutputCondition
                )
            {
                this.BEJournalBookIdCondition = beCondition;
                this.TaxClassOutputCondition = taxClassOutputCondition;
                this.BuOutputCondition = buOutputCondition;
                this.KmkOutputCondition = kmkOutputCondition;
            }
            #endregion

            #region 各条件指示に含まれる内容を取得
            /// <summary>
            /// A null value means the list has not been built yet; it is built once on first use.
            /// </summary>
            private List<int> m_TaxClassIdList;

            /// <summary>
            /// 消費税一覧
            /// </summary>
            /// <returns></returns>
            public List<int> GetTaxClassIdList()
            {
                if (this.m_TaxClassIdList == null)
                {
                    this.m_TaxClassIdList = new List<int>();
                    // With SelectedNoUse the list holds only the base condition's single
                    // TaxClassId; otherwise it copies the selected Ids in their given order.
                    if (this.TaxClassOutputCondition.SelectType == SelectType.SelectedNoUse)
                    {
                        this.m_TaxClassIdList.Add(this.BEJournalBookIdCondition.TaxClassId);
                    }
                    else
                    {
                        this.m_TaxClassIdList.AddRange(this.TaxClassOutputCondition.TaxClassIdList);
                    }
                }

                return this.m_TaxClassIdList;
            }

            private List<BuCondition> m_BuList;

            /// <summary>
            /// 部門一覧
            /// </summary>
            /// <returns></returns>
            public List<BuCondition> GetBuList()
            {
                if (this.m_BuList == null)
                {
                    this.m_BuList = new List<BuCondition>();
                    if (this.BuOutputCondition.SelectType == SelectType.SelectedNoUse)
                    {
                        // With SelectedNoUse a single non-group placeholder with BuId 0 stands for
                        // the whole selection.
                        this.m_BuList.Add(new BuCondition { IsGroup = false, BuId = 0 });
                    }
                    else
                    {
                        this.m_BuList.AddRange(this.BuOutputCondition.BuIdList);
                    }
                }

                return this.m_BuList;
            }

            private List<int> m_KmkIdList;

            /// <summary>
            /// 科目一覧
            /// </summary>
            /// <returns></returns>
            public List<int> GetKmkIdList()
            {
                if (this.m_KmkIdList == null)
                {
                    this.m_KmkIdList = new List<int>();
                    // The test is inverted compared with the other two lists: SelectedNoUse leaves
                    // the Kmk list empty, and callers read an empty list as no Kmk breakdown.
                    if (this.KmkOutputCondition.SelectType != SelectType.SelectedNoUse)
                    {
                        this.m_KmkIdList.AddRange(this.KmkOutputCondition.KmkIdList);
                    }
                }

                return this.m_KmkIdList;
            }
            #endregion

            #region 該当部門,科目の条件指示順を取得
            /// <summary>
            /// Lazily built maps from each selected item to its position in the selection, used for
            /// filtering and sorting.
            /// </summary>
            private Dictionary<int, int> m_TaxClassIdDictionary;
            private Dictionary<BuCondition, int> m_BuConditionIndexDictionary;
            private Dictionary<int, BuCondition> m_BuConditionDictionary;
            private Dictionary<int, int> m_KmkIdDictionary;

            /// <summary>
            /// 消費税の条件指示順を取得
            /// </summary>
            /// <param name="taxClassId"></param>
            /// <returns></returns>
            public int GetTaxClassIndex(int taxClassId)
            {
                if (this.m_TaxClassIdDictionary == null)
                {
                    var taxClassIdList = this.GetTaxClassIdList();
                    if (taxClassIdList == null)
                    {
                        this.m_TaxClassIdDictionary = null;
                    }
                    else
                    {
                        // The map is built once from the list. ToDictionary throws
                        // ArgumentException if the same tax class Id is selected twice.
                        this.m_TaxClassIdDictionary = taxClassIdList
                                                    .Select((entity, index) => new { index, entity })
                                                    .ToDictionary(item => item.entity, item => item.index);
                    }
                }

                // Any Id not in the selection returns -1, which the filters use to drop it.
                int index;
                if (this.m_TaxClassIdDictionary != null
                    && this.m_TaxClassIdDictionary.TryGetValue(taxClassId, out index))
                {
                    return index;
                }
                else
                {
                    return -1;
                }
            }

            /// <summary>
            /// 部門の条件指示順を取得
            /// </summary>
            /// <param name="condition"></param>
            /// <returns></returns>
            public int GetBuIndex(BuCondition condition)
            {
                if (this.m_BuConditionIndexDictionary == null)
                {
                    var buCondition = this.GetBuList();
                    if (buCondition == null)
                    {
                        this.m_BuConditionIndexDictionary = null;
                    }
                    else
                    {
                        // The keys are BuCondition objects, so lookups depend on BuCondition's
                        // equality; instances taken from GetBuList always match themselves.
                        this.m_BuConditionIndexDictionary = buCondition
                                                            .Select((entity, index) => new { index, entity })
                                                            .ToDictionary(item => item.entity, item => item.index);
                    }
                }

                int index;
                if (this.m_BuConditionIndexDictionary != null
                    && this.m_BuConditionIndexDictionary.TryGetValue(condition, out index))
                {
                    return index;
                }
                else
                {
                    return -1;
                }
            }

            /// <summary>
            /// 部門の条件指示内容を取得
            /// </summary>
            /// <param name="buId"></param>
            /// <returns></returns>
            public BuCondition GetBuCondition(int buId)
            {
                if (this.m_BuConditionDictionary == null)
                {
                    var buCondition = this.GetBuList();
                    if (buCondition == null)
                    {
                        this.m_BuConditionDictionary = null;
                    }
                    else
                    {
                        // The map is keyed by BuId alone. Two selected entries with the same BuId
                        // make ToDictionary throw ArgumentException.
                        this.m_BuConditionDictionary = buCondition
                                                        .ToDictionary(entity => entity.BuId);
                    }
                }

                BuCondition entity;
                if (this.m_BuConditionDictionary != null
                    && this.m_BuConditionDictionary.TryGetValue(buId, out entity))
                {
                    return entity;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// 科目の条件指示順を取得
            /// </summary>
            /// <param name="kmkId"></param>
            /// <returns></returns>
            public int GetKmkIndex(int kmkId)
            {
                if (this.m_KmkIdDictionary == null)
                {
                    var kmkIdList = this.GetKmkIdList();
                    if (kmkIdList == null)
                    {
                        this.m_KmkIdDictionary = null;
                    }
                    else
                    {
                        // Built like the tax class map, and for an empty Kmk list every lookup
                        // returns -1.
                        this.m_KmkIdDictionary = kmkIdList
                                                    .Select((entity, index) => new { index, entity })
                                                    .ToDictionary(item => item.entity, item => item.index);
                    }
                }

                int index;
                if (this.m_KmkIdDictionary != null
                    && this.m_KmkIdDictionary.TryGetValue(kmkId, out index))
                {
                    return index;
                }
                else
                {
                    return -1;
                }
            
            }
            #endregion
        }
        #endregion
    }
}
