/*
 * Turns received journal entries into accounting slips and records the outcome. The constraints
 * first check that every account, sub-account and fee class id on the journals to be created
 * exists in the masters. Those master lookups are loaded lazily and cached in fields, so the
 * constraints and the later slip creation share one load. ExecuteBusinessMethod then runs a fixed
 * chain, stopping at the first failing step: adjust department ids, register the slips, assign
 * transaction detail keys, write logs, and update statuses. The targets are returned with their
 * detail and status replaced from the status update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessTransactionDetail
{

    /// <summary>
    /// [BusinessMehtod] 仕訳作成メソッドのビジネスメソッド定義クラスです
    /// </summary>
    internal class CreateSlipMethodContext : MethodContextBase<ReceivedJournalCreateSlipResult>
                                           , ICollectionMethodContext<BEReceivedJournal>
                                           , IKmkHojoCombinationMethodContext
    {
        public override string EntityName
        {
            get { return "受入仕訳"; }
        }

        #region データ

        /// <summary>
        /// 対象リスト
        /// </summary>
        public List<BEReceivedJournal> Targets { get; set; }

        #endregion

        #region コンストラクタ

        public CreateSlipMethodContext(string methodCode, IEnumerable<BEReceivedJournal> targets)
            : base(methodCode)
        {
            // A null sequence is kept as null instead of becoming an empty list. Any other
            // sequence is copied into a new list, which still holds the same journal objects.
            Targets = targets != null ? targets.ToList() : null;
        }

        #endregion

        #region ビジネス制約定義

        /// <summary>
        /// The existence checks below call Kmks, HojoSimples and FeeClasses, which store their
        /// results in the m_ fields. CreateMasterContainer later reuses those cached masters
        /// instead of querying again.
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                yield return new ExceptionConstraintCollectionNotNull<BEReceivedJournal>();
                yield return new ExceptionConstraintCollectionSpec<BEReceivedJournal>();
                yield return new ConstraintCollection参照先1_勘定科目();
                yield return new ConstraintCollection参照先1_補助科目();
                // This class implements IKmkHojoCombinationMethodContext and exposes
                // ValidateKmkHojoCombination. That method supplies the account elements and the
                // loaded sub-accounts for the combination check.
                yield return new Constraint参照先1_勘定科目と補助科目の組み合わせ<CreateSlipMethodContext>("受入仕訳");
                yield return new ConstraintCollection参照先1_手数料区分();
            }
        }

        #region 参照先1 勘定科目

        /// <summary>
        /// The three nested constraints share code "007". They differ only in the master named in
        /// the message and in the existence method they call.
        /// </summary>
        private class ConstraintCollection参照先1_勘定科目 : BusinessConstraintBase<CreateSlipMethodContext>
        {
            protected override string ConstraintCode { get { return "007"; } }
            protected override string ErrorMessage { get { return ErrorMessageConstraint.GetNotExistRefMasterMessage1("受入仕訳", "勘定科目"); } }

            /// <summary>
            /// Passes when every non-zero account id on the journals being created is among the
            /// loaded accounts.
            /// </summary>
            protected override bool SafeConstraint(CreateSlipMethodContext methodContext)
            {
                return methodContext.ExistsAllTargetKmk();
            }
        }

        #endregion

        #region 参照先1 補助科目

        private class ConstraintCollection参照先1_補助科目 : BusinessConstraintBase<CreateSlipMethodContext>
        {
            protected override string ConstraintCode { get { return "007"; } }
            protected override string ErrorMessage { get { return ErrorMessageConstraint.GetNotExistRefMasterMessage1("受入仕訳", "補助科目"); } }

            protected override bool SafeConstraint(CreateSlipMethodContext methodContext)
            {
                return methodContext.ExistsAllTargetHojo();
            }
        }

        #endregion

        #region 参照先1 手数料区分

        private class ConstraintCollection参照先1_手数料区分 : BusinessConstraintBase<CreateSlipMethodContext>
        {
            protected override string ConstraintCode { get { return "007"; } }
            protected override string ErrorMessage { get { return ErrorMessageConstraint.GetNotExistRefMasterMessage1("受入仕訳", "手数料区分"); } }

            protected override bool SafeConstraint(CreateSlipMethodContext methodContext)
            {
                return methodContext.ExistsAllTargetFeeClass();
            }
        }

        #endregion

        #endregion

        #region ビジネスメソッド化 メソッド本体

        /// <summary>
        /// Only journals flagged IsJournalCreate get slips, keys and logs, but the status update
        /// covers all Targets. On any error the step's result is copied into BusinessResult and
        /// returned without Target or Logs set.
        /// </summary>
        protected override ReceivedJournalCreateSlipResult ExecuteBusinessMethod()
        {
            // FindAll builds a new list, but it holds the same journal objects. The department
            // changes made next are therefore visible through Targets too.
            var receivedJournals = Targets.FindAll(target => target.IsJournalCreate);
            var masterContainer = CreateMasterContainer();

            // Must run before CreateJournal so the slips are built from the adjusted department
            // ids.
            AdjustReceivedJournalsBuManaged(receivedJournals, masterContainer);

            // CreateJournal has already recorded the error on this context when it returns false.
            if (!CreateJournal(receivedJournals, masterContainer))
            {
                return BusinessResult;
            }

            // Keys are assigned only after the slips are registered. The returned keys are then
            // matched back to each journal by ConvertToReceivedJournalLog.
            var assignKeyIdResult = BCFactory.Instance.CreateBCTransactionDetailKeyInternal()
                                             .AssignKeyId_Internal(receivedJournals.Select(target => target.Key));

            if (assignKeyIdResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(assignKeyIdResult);
                return BusinessResult;
            }

            // ConvertToReceivedJournalLog throws if a journal has no matching assigned key, so the
            // log batch is never written partially matched.
            var logResult = BCFactory.Instance.CreateBCReceivedJournalLog()
                                     .Entry_Internal(receivedJournals.ConvertAll(target => ConvertToReceivedJournalLog(target, assignKeyIdResult.Target)));

            if (logResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(logResult);
                return BusinessResult;
            }

            // Every target is converted here, including skipped ones, so those can be marked
            // NotEntryData.
            var updateStatusResult = BCFactory.Instance.CreateBCTransactionDetailInternal()
                                              .BatchModifyStatus_Internal(Targets.ConvertAll(ConvertToReceivedJournalStatus));

            if (updateStatusResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(updateStatusResult);
                return BusinessResult;
            }

            // Replaces each target's Detail and Status with the updated status. The same mutated
            // objects are returned as the result.
            BusinessResult.Target = CreateResultList(Targets, updateStatusResult.Target);
            BusinessResult.Logs = logResult.Target;
            return BusinessResult;
        }

        /// <summary>
        /// Each journal contributes three elements: main, match and fee. The elements are changed
        /// in place.
        /// </summary>
        private void AdjustReceivedJournalsBuManaged(IEnumerable<BEReceivedJournal> receivedJournals
                                                   , IInputSlipRefMasterContainerReceivedJournal masterContainer)
        {
            foreach (var element in receivedJournals.SelectMany(receivedJournal => new []{ receivedJournal.MainElements
                                                                                          , receivedJournal.MatchElements
                                                                                          , receivedJournal.FeeElements }))
            {
                // Under All mode, department ids stay as imported. In any other mode they
                // are replaced with the common department.
                if (masterContainer.Comp.BuManageMode != BuManageMode.All)
                {
                    // In PL mode, lines whose account is unknown or
                    // belongs to the SubKmk_Ukinin_Kinyu group keep their own department. All
                    // other lines get the common department.
                    if (masterContainer.Comp.BuManageMode == BuManageMode.PL)
                    {
                        var kmk = masterContainer.GetKmk(element.KmkId);
                        // Example: in PL mode, an element with KmkId 0 has no account loaded, so
                        // it keeps the BuId it came with.
                        if (kmk == null || kmk.IsGroupType(KmkAttributeGroupType.SubKmk_Ukinin_Kinyu))
                        {
                            continue;
                        }
                    }
                    element.BuId = masterContainer.CommonBu.Id;
                }
            }
        }

        /// <summary>
        /// Groups the journals into slip units and builds the slips, sorted by date. All slips are
        /// registered in one batch call, each wrapped with an operation log. Returns false after
        /// recording the error.
        /// </summary>
        private bool CreateJournal(IEnumerable<BEReceivedJournal> targets, IInputSlipRefMasterContainerReceivedJournal masterContainer)
        {
            // OrderBy is a stable sort, so slips with the same date keep the order of their groups
            // and chunks.
            var inputSlipList = SplitSameInputSlipUnit(targets)
                                       .SelectMany(journalGroup => CreateInputSlipList(journalGroup, masterContainer))
                                       .OrderBy(inputSlip => inputSlip.InputSlipHeader.Date)
                                       .ToList();
            var result = BCFactory.Instance.CreateBPJournalProcess().BatchCreateWithLogDetail(
                            inputSlipList.ConvertAll(inputSlip => new BIInputSlipWithOpLog() { InputSlip = inputSlip }));
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return false;
            }
            return true;
        }

        #region InputSlip作成に必要なマスター関連

        /// <summary>
        /// Reading Kmks, HojoSimples, TaxClasses, FeeClasses and CommonBu loads any master not
        /// already cached by the constraints. A load failure throws TormetoBCException out of
        /// ExecuteBusinessMethod.
        /// </summary>
        private IInputSlipRefMasterContainerReceivedJournal CreateMasterContainer()
        {
            var masterContainer = new ReceivedJournalMasterContainer()
            {
                Comp = this.Comp.Comp,
            };
            masterContainer.AddKmk(Kmks);
            masterContainer.AddHojo(HojoSimples);
            masterContainer.AddTaxClass(TaxClasses);
            masterContainer.AddFeeClass(FeeClasses);
            masterContainer.CommonBu = CommonBu;
            return masterContainer;
        }

        /// <summary>
        /// Null means not loaded yet. An empty result is cached as an empty sequence, so it is not
        /// queried again.
        /// </summary>
        private IEnumerable<BEKmk> m_Kmks;

        private IEnumerable<BEKmk> Kmks
        {
            get { return m_Kmks ?? (m_Kmks = LoadKmk()); }
        }

        /// <summary>
        /// Collects the distinct account ids from the three elements of each journal to be created.
        /// Id 0 counts as no account. When no id remains, the query is skipped and an empty
        /// sequence is returned.
        /// </summary>
        private IEnumerable<BEKmk> LoadKmk()
        {
            var ids = Targets.Where(target => target.IsJournalCreate)
                             .SelectMany(target => new []{ target.MainElements, target.MatchElements, target.FeeElements })
                             .Select(target => target.KmkId)
                             .Where(id => id != default(int))
                             .Distinct();
            if (ids.Count() == 0)
            {
                return Enumerable.Empty<BEKmk>();
            }
            var condition = new BEKmkCondition()
            {
                Pattern = Comp.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                IdCollection = ids.ToList(),
                IdOperator = WhereQueryOperator.Or,
            };
            var result = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("勘定科目の取得に失敗しました。");
            }
            return result.Target;
        }

        /// <summary>
        /// Uses the same id selection as LoadKmk. Example: ids {10, 20} against loaded accounts
        /// {10} returns false. No ids at all returns true.
        /// </summary>
        private bool ExistsAllTargetKmk()
        {
            var ids = Targets.Where(target => target.IsJournalCreate)
                             .SelectMany(target => new []{ target.MainElements, target.MatchElements, target.FeeElements })
                             .Select(target => target.KmkId)
                             .Where(id => id != default(int))
                             .Distinct();
            var idSet = new HashSet<int>(Kmks.Select(kmk => kmk.Id));
            return ids.All(id => idSet.Contains(id));
        }

        private IEnumerable<BEHojoSimple> m_HojoSimples;

        private IEnumerable<BEHojoSimple> HojoSimples
        {
            get { return m_HojoSimples ?? (m_HojoSimples = LoadHojo()); }
        }

        /// <summary>
        /// Same id selection as LoadKmk, but on HojoId. Zero ids are dropped, and an empty set
        /// skips the query.
        /// </summary>
        private IEnumerable<BEHojoSimple> LoadHojo()
        {
            var ids = Targets.Where(target => target.IsJournalCreate)
                             .SelectMany(target => new []{ target.MainElements, target.MatchElements, target.FeeElements })
                             .Select(target => target.HojoId)
                             .Where(id => id != default(int))
                             .Distinct();
            if (ids.Count() == 0)
            {
                return Enumerable.Empty<BEHojoSimple>();
            }

            // 補助科目は使途管理、納税管理をみない
            var condition = new BEHojoCondition()
            {
                IdCollection = ids.ToList(),
                IdOperator = WhereQueryOperator.Or,
            };
            var result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);
            if (result.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("補助科目の取得に失敗しました。");
            }
            return result.Target;
        }

        /// <summary>
        /// True when every non-zero sub-account id is in the loaded set, and vacuously true when
        /// there are none.
        /// </summary>
        private bool ExistsAllTargetHojo()
        {
            var ids = Targets.Where(target => target.IsJournalCreate)
                             .SelectMany(target => new []{ target.MainElements, target.MatchElements, target.FeeElements })
                             .Select(target => target.HojoId)
                             .Where(id => id != default(int))
                             .Distinct();
            var idSet = new HashSet<int>(HojoSimples.Select(hojo => hojo.Id));
            return ids.All(id => idSet.Contains(id));
        }

        /// <summary>
        /// Unlike the existence checks, this passes every element of the created journals,
        /// including those with id 0, together with the loaded sub-accounts.
        /// </summary>
        public bool ValidateKmkHojoCombination()
        {
            return new KmkHojoConbinationContext(Targets.Where(target => target.IsJournalCreate)
                                                        .SelectMany(target => new []{ target.MainElements, target.MatchElements, target.FeeElements }),
                                                 HojoSimples).Validate();
        }

        private IEnumerable<BETaxClass> m_TaxClasses;

        private IEnumerable<BETaxClass> TaxClasses
        {
            get { return m_TaxClasses ?? (m_TaxClasses = LoadTaxClass()); }
        }

        /// <summary>
        /// Passes a null condition, so the whole tax class list is loaded rather than only the ids
        /// on the journals.
        /// </summary>
        private IEnumerable<BETaxClass> LoadTaxClass()
        {
            var result = BCFactory.Instance.CreateBCTaxClass().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("税区分の取得に失敗しました。");
            }
            return result.Target;
        }

        private IEnumerable<BEFeeClass> m_FeeClasses;

        private IEnumerable<BEFeeClass> FeeClasses
        {
            get { return m_FeeClasses ?? (m_FeeClasses = LoadFeeClass()); }
        }

        /// <summary>
        /// Fee ids come only from FeeElements.FeeId, so each journal contributes at most one. Id 0
        /// means no fee class.
        /// </summary>
        private IEnumerable<BEFeeClass> LoadFeeClass()
        {
            var ids = Targets.Where(target => target.IsJournalCreate)
                             .Select(target => target.FeeElements.FeeId)
                             .Where(id => id != default(int))
                             .Distinct();
            if (ids.Count() == 0)
            {
                return Enumerable.Empty<BEFeeClass>();
            }
            var condition = new BEFeeClassCondition()
            {
                IdCollection = ids.ToList(),
                IdOperator = WhereQueryOperator.Or,
            };
            var result = BCFactory.Instance.CreateBCFeeClass().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("手数料区分の取得に失敗しました。");
            }
            return result.Target;
        }

        /// <summary>
        /// Example: fee ids {3} with no fee classes loaded returns false, and the 手数料区分 constraint
        /// then fails.
        /// </summary>
        private bool ExistsAllTargetFeeClass()
        {
            var ids = Targets.Where(target => target.IsJournalCreate)
                             .Select(target => target.FeeElements.FeeId)
                             .Where(id => id != default(int))
                             .Distinct();
            var idSet = new HashSet<int>(FeeClasses.Select(feeClass => feeClass.Id));
            return ids.All(id => idSet.Contains(id));
        }

        /// <summary>
        /// Cached common department that AdjustReceivedJournalsBuManaged assigns to elements whose
        /// department is replaced.
        /// </summary>
        private BEBu m_CommonBu;

        private BEBu CommonBu
        {
            get { return m_CommonBu ?? (m_CommonBu = LoadCommonBu()); }
        }

        /// <summary>
        /// Throws TormetoBCException if the common department cannot be fetched.
        /// </summary>
        private BEBu LoadCommonBu()
        {
            var result = BCFactory.Instance.CreateBCBu().GetCommonBu();
            if (result.Status == BusinessStatus.Error)
            {
                throw new TormetoBCException("共通部門の取得に失敗しました。");
            }
            return result.Target;
        }

        /// <summary>
        /// 起票単位ごとに仕訳集を分割します
        /// <para>（Journalは1勘定科目ごとに仕訳を作成する都合、分割する必要のあるセットがある）</para>
        /// </summary>
        private IEnumerable<IGrouping<IntDate, BEReceivedJournal>> SplitSameInputSlipUnit(IEnumerable<BEReceivedJournal> receivedJournals)
        {
            // The key is only the trading date, taken after grouping by account. Example: account
            // 1 on dates A and B plus account 2 on date A give three groups, two of them keyed A.
            return receivedJournals.GroupBy(journal => journal.Id.AccountId)
                                   .SelectMany(sameAccountJournalGroup => sameAccountJournalGroup.GroupBy(journal => journal.TradingDate));
        }

        /// <summary>
        /// 渡された仕訳集から仕訳（伝票）を作成します
        /// </summary>
        private IEnumerable<BEInputSlip> CreateInputSlipList(IGrouping<IntDate, BEReceivedJournal> sameInputSlipGroup
                                                           , IInputSlipRefMasterContainerReceivedJournal masterContainer)
        {
            // Every chunk from one group becomes its own slip with the same header, dated by the
            // group key.
            return CreateInputSlipDataListCollection(sameInputSlipGroup, masterContainer).Select(inputSliptDataCollection =>
            {
                var inputSlip = new BEInputSlip()
                {
                    InputSlipHeader = CreateInputSlipHeader(sameInputSlipGroup.Key),
                };
                inputSlip.InputSlipDataList.AddRange(inputSliptDataCollection);
                inputSlip.AdjustLineNumbers(); // 明細数999以上の場合に登録されない対策
                return inputSlip;
            });
        }

        /// <summary>
        /// Fills a chunk journal by journal and starts a new chunk when the next journal's lines
        /// would push it past 999. A journal's lines are never split. Example: 600, 500 and 300
        /// lines give chunks of 600 and 800.
        /// </summary>
        private IEnumerable<IEnumerable<BEInputSlipData>> CreateInputSlipDataListCollection(IEnumerable<BEReceivedJournal> receivedJournals
                                                                                          , IInputSlipRefMasterContainerReceivedJournal masterContainer)
        {
            var inputSlipDataListCollection = receivedJournals.Select(target => target.CreateJournal(masterContainer));

            // 展開後の仕訳本数の総数が999を超える場合、他本数Maxエラーになるため複数の伝票に分割する
            var splitedInputSlipDataListCollection = new List<IEnumerable<BEInputSlipData>>();
            var inputSlipDataList = new List<BEInputSlipData>();
            foreach (var inputSlipDataCollection in inputSlipDataListCollection)
            {
                // 伝票に明細がある かつ これから追加する仕訳集の総数を加えた場合、999を超える場合別伝票に分割する
                if (inputSlipDataList.Count > 0 && inputSlipDataList.Count + inputSlipDataCollection.Count() > 999)
                {
                    splitedInputSlipDataListCollection.Add(inputSlipDataList);
                    inputSlipDataList = new List<BEInputSlipData>();
                }

                inputSlipDataList.AddRange(inputSlipDataCollection);
            }

            // Adds the final partial chunk. An empty group yields no chunk and therefore no slip.
            if (inputSlipDataList.Count > 0)
            {
                splitedInputSlipDataListCollection.Add(inputSlipDataList);
            }

            return splitedInputSlipDataListCollection;
        }

        /// <summary>
        /// Every field except the date is fixed, so all slips from this method share class, manage
        /// class, program class and input mode.
        /// </summary>
        private BEInputSlipHeader CreateInputSlipHeader(IntDate date)
        {
            return new BEInputSlipHeader()
            {
                Date = date,
                JournalClass = JournalClass.SlipIncomeExpenses,
                ManageClass = ManageClass.NotManage,
                InputProgramClass = InputProgramClass.Tenrenjikou,
                InputMode = JournalInputMode.Input,
            };
        }

        #endregion

        #region ビジネスエンティティの作成

        /// <summary>
        /// Finds the assigned key whose TransactionDetailKey equals the journal's. The log is built
        /// from the journal's id and that key's id, and copies the journal's elements and
        /// summaries.
        /// </summary>
        private BEReceivedJournalLog ConvertToReceivedJournalLog(BEReceivedJournal receivedJournal, IEnumerable<BETransactionDetailKey> keys)
        {
            var key = keys.FirstOrDefault(target => receivedJournal.TransactionDetailKey.Equals(target.TransactionDetailKey));
            if (key == null)
            {
                // A missing key raises an exception rather than writing a log without a key.
                throw AccExceptionFactory.CreateInvalidOperationException("keys");
            }
            return new BEReceivedJournalLog(receivedJournal.Id, key.Id)
            {
                Key = key,
                MainElements = receivedJournal.MainElements,
                MatchElements = receivedJournal.MatchElements,
                JournalSummary = receivedJournal.JournalSummary,
                FeeElements = receivedJournal.FeeElements,
                FeeJournalSummary = receivedJournal.FeeJournalSummary,
            };
        }

        private BEReceivedJournalStatus ConvertToReceivedJournalStatus(BEReceivedJournal receivedJournal)
        {
            // Works on a clone of the journal's status and returns it for the batch update.
            var status = receivedJournal.Status.Clone();
            // Data stays Data, and anything else becomes Data if a slip was created. Example: a
            // non-Data status with IsJournalCreate false becomes NotEntryData.
            status.Status = status.Status == BEReceivedJournalStatus.ReceivedJournalStatusType.Data ? BEReceivedJournalStatus.ReceivedJournalStatusType.Data :
                            receivedJournal.IsJournalCreate                                         ? BEReceivedJournalStatus.ReceivedJournalStatusType.Data :
                                                                                                      BEReceivedJournalStatus.ReceivedJournalStatusType.NotEntryData;
            return status;
        }

        #endregion

        /// <summary>
        /// ビジネス戻り値を作成します
        /// </summary>
        private List<BEReceivedJournal> CreateResultList(IEnumerable<BEReceivedJournal> targets, IEnumerable<BEReceivedJournalStatus> statusList)
        {
            // ToDictionary throws if the update returns two statuses with the same
            // TransactionDetailId.
            var statusDictionary = statusList.ToDictionary(status => status.TransactionDetailId);
            foreach (var target in targets)
            {
                // Targets whose detail id has no returned status keep their existing Detail and
                // Status.
                if (statusDictionary.ContainsKey(target.Detail.Id))
                {
                    var status = statusDictionary[target.Detail.Id];
                    // The detail is rebuilt around the returned status, taking trading date,
                    // deposits and withdrawals from the journal itself.
                    var detail = new BETransactionDetail(target.Detail.Id, target.Detail.Key, status)
                    {
                        TradingDate = target.TradingDate,
                        Deposits = target.Deposits,
                        Withdrawals = target.Withdrawals,
                    };
                    target.Detail = detail;
                    target.Status = detail.Status;
                }
            }
            // Returns a new list that holds the same updated journal objects.
            return targets.ToList();
        }

        #endregion

    }

}
