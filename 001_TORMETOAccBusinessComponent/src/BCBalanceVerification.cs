/*
 * Compares each account combination's opening balance for the current period with its closing
 * balance carried from the previous period, and returns one BEBalanceDifference for each
 * combination whose two amounts differ. CalculateOutput checks the constraints on both data areas.
 * It then switches the session to the previous area to load that side's comp, closing balances and
 * Kmk, Hojo and Bu lists, closes the session, and loads the current side's lists and opening
 * balances. CreateBase pairs current and previous masters by code into CorrespondentMaster
 * entries, and SortMasterList orders them through a chain of comparisons. CompareMaster then sums
 * each side's amounts through RetrievalKey lookups and keeps the pairs that differ.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessComponent.Constraints;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The error code on CalculateOutput is built from these pieces: Code "BCBVE" plus the method
    /// suffix "080" gives the method code BCBVE080, and appending ExpErrCode "900" gives
    /// BCBVE080900.
    /// </summary>
    [ExceptionContext("繰越残高検証処理", "BCBVE", ServerLayerType.BusinessComponent), LoggingContext, SessionContext(SessionMode.UserId)]
    public class BCBalanceVerification : ContextBoundObject, IBCBalanceVerification
    {
        /// <summary>
        /// Must stay equal to the second argument of ExceptionContext above, which carries the same
        /// literal.
        /// </summary>
        internal const string Code = "BCBVE";
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Same literal that CalculateOutput assigns to context.MethodCode; changing one without
        /// the other makes the two disagree.
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCBVE080";
        internal const string Name = "繰越残高検証処理";

        /// <summary>
        /// Builds the complete pairing list in two passes: first entries driven by the current
        /// opening-balance rows, then entries driven by previous closing rows that the first pass
        /// did not already cover. The result holds the first pass's entries followed by the second
        /// pass's entries.
        /// </summary>
        private List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> CreateBase(List<BEKmk> currentKmkList, List<BEKmk> previousKmkList, List<BEBu> currentBuList, List<BEBu> previousBuList, List<BEHojoSimple> currentHojoList, List<BEHojoSimple> previousHojoList, List<BEDateZan> beginningBalanceList, List<BEDateZan> balanceBroughtForwardList)
        {
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> list = new List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>();
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> beginningBalanceMasters = this.CreateBeginningBalanceBase(currentKmkList, previousKmkList, currentBuList, previousBuList, currentHojoList, previousHojoList, beginningBalanceList);
            // AddRange with an empty list adds nothing, so this check only skips a no-op call.
            if (beginningBalanceMasters.Any<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>())
            {
                list.AddRange(beginningBalanceMasters);
            }
            // RetrievalKey has no equality of its own, so without MasterIdComparer the dictionary
            // would compare references and never find a match.
            Dictionary<TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> masterDic = new Dictionary<TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>(new TORMETO.Acc.BusinessComponent.BCBalanceVerification.MasterIdComparer());
            beginningBalanceMasters.ForEach(item => {
                // Entries with no previous counterpart all produce the key (0,0,0). Skipping them
                // keeps Add from throwing on that repeated key and keeps them from hiding
                // unrelated brought-forward rows.
                if ((item.PreviousKmk == null) && ((item.PreviousBu == null) && (item.PreviousHojo == null)))
                {
                    return;
                }
                // Add throws if two matched entries share the same previous ids.
                masterDic.Add(item.PreviousKey, item);
            });
            // Any brought-forward row whose previous ids already appear in masterDic is left out
            // of this second pass, so that previous combination gets only one entry.
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> broughtForwardMasters = this.CreateBalanceBroughtForwardBase(masterDic, currentKmkList, previousKmkList, currentBuList, previousBuList, currentHojoList, previousHojoList, balanceBroughtForwardList);
            if (broughtForwardMasters.Any<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>())
            {
                list.AddRange(broughtForwardMasters);
            }
            return list;
        }

        /// <summary>
        /// Runs without a transaction; every read in the method is a lookup.
        /// </summary>
        [MethodException(ExceptionVerbType.Execute, ErrCode="BCBVE080900"), TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEBalanceDifference>> CalculateOutput()
        {
            // This result object is handed to the method context and then replaced by the return
            // value of CheckConstraints. On success, Target is finally set from CompareMaster.
            BusinessEntityResult<List<BEBalanceDifference>> result = new BusinessEntityResult<List<BEBalanceDifference>> {
                Target = new List<BEBalanceDifference>()
            };
            // The placeholder list is replaced by CreateBase once every master list has loaded.
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> correspondentMasterList = new List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>();
            BCBalanceVerificationMethodContext context = new BCBalanceVerificationMethodContext(result) {
                MethodCode = "BCBVE080"
            };
            // Eight constraints on the current and previous data areas are registered. If
            // CheckConstraints reports Error, the method returns before any session is opened.
            context.Constraints.Add(new ConstraintTopLevelUserCurrentDataArea());
            context.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
            context.Constraints.Add(new ConstraintPastDataAreaStatus());
            context.Constraints.Add(new ConstraintPastDataAreaVersion());
            context.Constraints.Add(new ConstraintDifferenceChainId());
            context.Constraints.Add(new ConstraintChainPreviousCompTerm());
            context.Constraints.Add(new ConstraintPreviousAreaUser());
            context.Constraints.Add(new ConstraintTopLevelUserPreviousDataArea());
            result = context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // The collation is read once and reused for every code comparison during sorting, so
            // the order follows the database's string rules.
            DatabaseCollationType databaseCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;
            BPContext bPContext = CallContextAccessor.GetBPContext();
            // From here to the CloseSession after the Bu lookup, every read targets the previous
            // data area. For that reason each early return in this stretch closes the session
            // first.
            bPContext.OpenSession();
            bPContext.ChangeDatabase(context.Comp.PreviousAreaName);
            // The previous area's masters are synced into the local caches before the ByCache
            // lookups below read them. This sync includes the Kmk attribute cacher.
            BCReportLocalMastersSyncCacher cacher = new BCReportLocalMastersSyncCacher();
            cacher.SyncCachers.Add(new KmkSyncCacher());
            cacher.SyncCachers.Add(new KmkAttributeCacher());
            cacher.SyncCachers.Add(new HojoSyncCacher());
            cacher.SyncCachers.Add(new BuSyncCacher());
            if (!cacher.SyncCacheLocalMasters())
            {
                // The outer error code passed on is the inner code from its ninth character
                // onward. The inner result is kept as InnerResult so its full details stay
                // available.
                result.SetErrorInfo(cacher.Result.ErrorCode.Substring(8), cacher.Result.ErrorMessage);
                result.InnerResult = cacher.Result;
                bPContext.CloseSession();
                return result;
            }
            // Unlike the other failures, an unknown carry-over mode closes the session and throws
            // instead of returning an error result.
            if (context.Comp.CarryingOverMode == CarryingOverMode.None)
            {
                bPContext.CloseSession();
                throw new TormetoBCException("前期からの消費税の更新方法が不明です。", EventLogEntryType.Error);
            }
            // Called while the previous area is active, so it returns the previous period's comp.
            // Its attribute pattern is used for the previous Kmk lookup.
            BusinessEntityWithLockResult<BEComp> prevComp = BCFactory.Instance.CreateBCComp().Get(false);
            if (prevComp.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(prevComp.ErrorCode.Substring(8), prevComp.ErrorMessage);
                result.InnerResult = prevComp;
                bPContext.CloseSession();
                return result;
            }
            // Previous-period closing balances. The second argument is true only in
            // TaxInclude mode.
            BusinessEntityResult<List<BEDateZan>> balanceBroughtForward = BCFactory.Instance.CreateBCDateZanInternal().GetBalanceBroughtForward_Internal(prevComp.Target, context.Comp.CarryingOverMode == CarryingOverMode.TaxInclude);
            // On error, the method forwards the inner code and message the same way as the cacher
            // failure above.
            if (balanceBroughtForward.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(balanceBroughtForward.ErrorCode.Substring(8), balanceBroughtForward.ErrorMessage);
                result.InnerResult = balanceBroughtForward;
                bPContext.CloseSession();
                return result;
            }
            // The previous Kmk list is filtered by the previous comp's DefaultKmkAttributePattern.
            // The current list further down uses the current comp's pattern.
            BusinessEntityResult<List<BEKmk>> prevKmkFindResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition {
                Pattern = prevComp.Target.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true
            });
            if (prevKmkFindResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(prevKmkFindResult.ErrorCode.Substring(8), prevKmkFindResult.ErrorMessage);
                result.InnerResult = prevKmkFindResult;
                bPContext.CloseSession();
                return result;
            }
            // Previous Hojo masters in their simple form. The same Hojo code can occur under
            // several Kmk, so later code matches them by code and KmkId together.
            BusinessEntityResult<List<BEHojoSimple>> prevHojoFindResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition {
                ByCache = true
            });
            if (prevHojoFindResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(prevHojoFindResult.ErrorCode.Substring(8), prevHojoFindResult.ErrorMessage);
                result.InnerResult = prevHojoFindResult;
                bPContext.CloseSession();
                return result;
            }
            // Previous Bu masters; the pairing code looks them up both by Id and by Code.
            BusinessEntityResult<List<BEBu>> prevBuFindResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition {
                ByCache = true
            });
            if (prevBuFindResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(prevBuFindResult.ErrorCode.Substring(8), prevBuFindResult.ErrorMessage);
                result.InnerResult = prevBuFindResult;
                bPContext.CloseSession();
                return result;
            }
            // Everything after this line runs once the previous-area session is closed, and those
            // error branches no longer call CloseSession.
            bPContext.CloseSession();
            // A second sync for the current side's lookups, this time without KmkAttributeCacher.
            cacher = new BCReportLocalMastersSyncCacher();
            cacher.SyncCachers.Add(new KmkSyncCacher());
            cacher.SyncCachers.Add(new HojoSyncCacher());
            cacher.SyncCachers.Add(new BuSyncCacher());
            if (!cacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(cacher.Result.ErrorCode.Substring(8), cacher.Result.ErrorMessage);
                result.InnerResult = cacher.Result;
                return result;
            }
            // Current-side balance rows are fetched with an empty date, and this result serves as
            // the opening balance in all later steps.
            BusinessEntityResult<List<BEDateZan>> currentBeginningBalance = BCFactory.Instance.CreateBCDateZan().Find(new BEDateZanCondition {
                Date = IntDate.Empty
            });
            if (currentBeginningBalance.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(currentBeginningBalance.ErrorCode.Substring(8), currentBeginningBalance.ErrorMessage);
                result.InnerResult = currentBeginningBalance;
                return result;
            }
            // Current Kmk list filtered by the current comp's pattern. Kmk excluded by that
            // pattern have no current entry, so their balance rows go unpaired.
            BusinessEntityResult<List<BEKmk>> currentKmkFindResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition {
                Pattern = context.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true
            });
            if (currentKmkFindResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(currentKmkFindResult.ErrorCode.Substring(8), currentKmkFindResult.ErrorMessage);
                result.InnerResult = currentKmkFindResult;
                return result;
            }
            BusinessEntityResult<List<BEHojoSimple>> currentHojoFindResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition {
                ByCache = true
            });
            if (currentHojoFindResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(currentHojoFindResult.ErrorCode.Substring(8), currentHojoFindResult.ErrorMessage);
                result.InnerResult = currentHojoFindResult;
                return result;
            }
            BusinessEntityResult<List<BEBu>> currentBuFindResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition {
                ByCache = true
            });
            if (currentBuFindResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(currentBuFindResult.ErrorCode.Substring(8), currentBuFindResult.ErrorMessage);
                result.InnerResult = currentBuFindResult;
                return result;
            }
            // Arguments are given as current and previous pairs in the order CreateBase declares
            // them.
            correspondentMasterList = this.CreateBase(currentKmkFindResult.Target, prevKmkFindResult.Target, currentBuFindResult.Target, prevBuFindResult.Target, currentHojoFindResult.Target, prevHojoFindResult.Target, currentBeginningBalance.Target, balanceBroughtForward.Target);
            // ToDictionary throws if two current Kmk share a code. Hojo uses ToLookup because
            // codes repeat across Kmk.
            Dictionary<string, BEKmk> currentKmkDictionary = currentKmkFindResult.Target.ToDictionary<BEKmk, string>((BEKmk kmk) => kmk.Code);
            ILookup<string, BEHojoSimple> currentHojoLookup = currentHojoFindResult.Target.ToLookup<BEHojoSimple, string>(hojo => hojo.Code);
            Dictionary<string, BEBu> currentBuDictionary = currentBuFindResult.Target.ToDictionary<BEBu, string>((BEBu bu) => bu.Code);
            // Sorts the list in place before comparison, so the difference rows come out in this
            // order.
            this.SortMasterList(correspondentMasterList, currentKmkDictionary, currentHojoLookup, currentBuDictionary, databaseCollation);
            // The flag is true when Bu are not managed; in that case CompareMaster skips every
            // entry that carries a Bu on either side.
            List<BEBalanceDifference> target = this.CompareMaster(correspondentMasterList, currentBeginningBalance.Target, balanceBroughtForward.Target, context.Comp.BuManageMode == BuManageMode.NotManage);
            result.Target = target;
            return result;
        }

        /// <summary>
        /// Walks the current opening-balance rows and makes one entry for each row whose KmkId is
        /// in the current Kmk list. Rows with unknown Kmk are dropped. Each entry's previous side
        /// is found by code, and it is all-or-nothing: if any part present on the current side has
        /// no previous counterpart, all three previous fields are set to null.
        /// </summary>
        private List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> CreateBeginningBalanceBase(List<BEKmk> currentKmkList, List<BEKmk> previousKmkList, List<BEBu> currentBuList, List<BEBu> previousBuList, List<BEHojoSimple> currentHojoList, List<BEHojoSimple> previousHojoList, List<BEDateZan> beginningBalanceList)
        {
            // Current masters are indexed by Id because the balance rows carry ids. Previous
            // masters are indexed by code because codes are what link the two periods.
            Dictionary<int, BEKmk> currentKmkIdDictionary = currentKmkList.ToDictionary<BEKmk, int>(kmk => kmk.Id);
            Dictionary<string, BEKmk> previousKmkCodeDictionary = previousKmkList.ToDictionary<BEKmk, string>(kmk => kmk.Code);
            Dictionary<int, BEBu> currentBuIdDictionary = currentBuList.ToDictionary<BEBu, int>(bu => bu.Id);
            Dictionary<string, BEBu> previousBuCodeDictionary = previousBuList.ToDictionary<BEBu, string>(bu => bu.Code);
            Dictionary<int, BEHojoSimple> currentHojoIdDictionary = currentHojoList.ToDictionary<BEHojoSimple, int>(hojo => hojo.Id);
            ILookup<string, BEHojoSimple> previousHojoCodeLookup = previousHojoList.ToLookup<BEHojoSimple, string>(hojo => hojo.Code);
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> correspondentMasterList = new List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>();
            // A single variable captured by the delegate, reassigned for each row. Each iteration
            // adds its own new object, so entries are not shared.
            TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster correspondentMaster = null;
            beginningBalanceList.ForEach(delegate (BEDateZan currentDateZan) {
                bool previousFound = true;
                if (currentKmkIdDictionary.ContainsKey(currentDateZan.KmkId))
                {
                    // Example: current Kmk "100" with Hojo "01". If the previous area has Kmk
                    // "100" but no Hojo "01" under it, the entry ends with all three previous
                    // fields null.
                    correspondentMaster = new TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster();
                    BEKmk previousKmk = null;
                    BEBu previousBu = null;
                    BEHojoSimple previousHojo = null;
                    correspondentMaster.CurrentKmk = currentKmkIdDictionary[currentDateZan.KmkId];
                    previousKmk = this.GetKmk(correspondentMaster.CurrentKmk.Code, previousKmkCodeDictionary);
                    if (previousKmk == null)
                    {
                        previousFound = false;
                    }
                    // A BuId of 0, or one missing from the current list, counts as having no Bu,
                    // and then no previous Bu is needed.
                    if (this.BuCheck(currentDateZan.BuId, currentBuIdDictionary))
                    {
                        correspondentMaster.CurrentBu = currentBuIdDictionary[currentDateZan.BuId];
                        previousBu = this.GetBu(correspondentMaster.CurrentBu.Code, previousBuCodeDictionary);
                        if (previousBu == null)
                        {
                            previousFound = false;
                        }
                    }
                    if (this.HojoCheck(currentDateZan.HojoId, currentHojoIdDictionary))
                    {
                        correspondentMaster.CurrentHojo = currentHojoIdDictionary[currentDateZan.HojoId];
                        // The Hojo is looked up under the previous Kmk just found. When that Kmk
                        // is null, GetHojo returns null and the match fails.
                        previousHojo = this.GetHojo(correspondentMaster.CurrentHojo.Code, previousKmk, previousHojoCodeLookup);
                        if (previousHojo == null)
                        {
                            previousFound = false;
                        }
                    }
                    if (previousFound)
                    {
                        correspondentMaster.PreviousKmk = previousKmk;
                        correspondentMaster.PreviousBu = previousBu;
                        correspondentMaster.PreviousHojo = previousHojo;
                    }
                    else
                    {
                        // Clearing all three keeps the entry consistently unmatched; CreateBase
                        // then leaves it out of masterDic.
                        correspondentMaster.PreviousKmk = null;
                        correspondentMaster.PreviousBu = null;
                        correspondentMaster.PreviousHojo = null;
                    }
                    correspondentMasterList.Add(correspondentMaster);
                }
            });
            return correspondentMasterList;
        }

        /// <summary>
        /// Mirrors CreateBeginningBalanceBase from the previous side. It makes an entry for each
        /// previous closing row with a known previous Kmk, unless masterDic already holds those
        /// previous ids. It then looks for current masters by code, and when any part is missing it
        /// sets all three current fields to null.
        /// </summary>
        private List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> CreateBalanceBroughtForwardBase(Dictionary<TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> masterDic, List<BEKmk> currentKmkList, List<BEKmk> previousKmkList, List<BEBu> currentBuList, List<BEBu> previousBuList, List<BEHojoSimple> currentHojoList, List<BEHojoSimple> previousHojoList, List<BEDateZan> balanceBroughtForwardList)
        {
            Dictionary<int, BEKmk> previousKmkIdDictionary = previousKmkList.ToDictionary<BEKmk, int>(kmk => kmk.Id);
            Dictionary<string, BEKmk> currentKmkCodeDictionary = currentKmkList.ToDictionary<BEKmk, string>(kmk => kmk.Code);
            Dictionary<int, BEBu> previousBuIdDictionary = previousBuList.ToDictionary<BEBu, int>(bu => bu.Id);
            Dictionary<string, BEBu> currentBuCodeDictionary = currentBuList.ToDictionary<BEBu, string>(bu => bu.Code);
            Dictionary<int, BEHojoSimple> previousHojoIdDictionary = previousHojoList.ToDictionary<BEHojoSimple, int>(hojo => hojo.Id);
            ILookup<string, BEHojoSimple> currentHojoCodeLookup = currentHojoList.ToLookup<BEHojoSimple, string>(hojo => hojo.Code);
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> correspondentMasterList = new List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>();
            TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster correspondentMaster = null;
            // The previous side's fields are always taken from the row's own ids; only the current
            // side can end up null.
            balanceBroughtForwardList.ForEach(delegate (BEDateZan previousDateZan) {
                if (previousKmkIdDictionary.ContainsKey(previousDateZan.KmkId))
                {
                    correspondentMaster = new TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster();
                    correspondentMaster.PreviousKmk = previousKmkIdDictionary[previousDateZan.KmkId];
                    if (this.BuCheck(previousDateZan.BuId, previousBuIdDictionary))
                    {
                        correspondentMaster.PreviousBu = previousBuIdDictionary[previousDateZan.BuId];
                    }
                    if (this.HojoCheck(previousDateZan.HojoId, previousHojoIdDictionary))
                    {
                        correspondentMaster.PreviousHojo = previousHojoIdDictionary[previousDateZan.HojoId];
                    }
                    // Example: if a current opening row already paired previous ids (Kmk 7, Bu 0,
                    // Hojo 3), a closing row with the same ids is skipped, so that combination is
                    // compared only once.
                    if (!masterDic.ContainsKey(correspondentMaster.PreviousKey))
                    {
                        bool currentFound = true;
                        BEKmk currentKmk = null;
                        BEBu currentBu = null;
                        BEHojoSimple currentHojo = null;
                        // Every entry built here has a non-null PreviousKmk, so reading its Code
                        // is safe from null.
                        currentKmk = this.GetKmk(correspondentMaster.PreviousKmk.Code, currentKmkCodeDictionary);
                        if (currentKmk == null)
                        {
                            currentFound = false;
                        }
                        if (correspondentMaster.PreviousBu != null)
                        {
                            currentBu = this.GetBu(correspondentMaster.PreviousBu.Code, currentBuCodeDictionary);
                            if (currentBu == null)
                            {
                                currentFound = false;
                            }
                        }
                        if (correspondentMaster.PreviousHojo != null)
                        {
                            // The Hojo is looked up under the matched current Kmk. If no current
                            // Kmk was found, the result is null and currentFound becomes false.
                            currentHojo = this.GetHojo(correspondentMaster.PreviousHojo.Code, currentKmk, currentHojoCodeLookup);
                            if (currentHojo == null)
                            {
                                currentFound = false;
                            }
                        }
                        if (currentFound)
                        {
                            correspondentMaster.CurrentKmk = currentKmk;
                            correspondentMaster.CurrentBu = currentBu;
                            correspondentMaster.CurrentHojo = currentHojo;
                        }
                        else
                        {
                            correspondentMaster.CurrentKmk = null;
                            correspondentMaster.CurrentBu = null;
                            correspondentMaster.CurrentHojo = null;
                        }
                        correspondentMasterList.Add(correspondentMaster);
                    }
                }
            });
            return correspondentMasterList;
        }

        /// <summary>
        /// Bu tiebreaker for sorting. A row's sort code is its current Bu code, or else its
        /// previous Bu code when that code also exists among the current Bu, or else empty. Empty
        /// codes sort after non-empty ones, and two rows with empty codes fall back to their
        /// previous Bu codes.
        /// </summary>
        private int CompareBu(TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row1, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row2, Dictionary<string, BEBu> buDictionary, DatabaseCollationType collationType)
        {
            string row1Code = string.Empty;
            string row2Code = string.Empty;
            // Returning 0 when neither row has a Bu passes the decision to the next comparison.
            if (((row1.CurrentBu == null) && (row1.PreviousBu == null)) && ((row2.CurrentBu == null) && (row2.PreviousBu == null)))
            {
                return 0;
            }
            if (row1.CurrentBu != null)
            {
                row1Code = row1.CurrentBu.Code;
            }
            else if (row1.PreviousBu != null)
            {
                row1Code = this.IsExistBu(row1.PreviousBu.Code, buDictionary) ? row1.PreviousBu.Code : string.Empty;
            }
            if (row2.CurrentBu != null)
            {
                row2Code = row2.CurrentBu.Code;
            }
            else if (row2.PreviousBu != null)
            {
                row2Code = this.IsExistBu(row2.PreviousBu.Code, buDictionary) ? row2.PreviousBu.Code : string.Empty;
            }
            if (string.IsNullOrEmpty(row1Code) && string.IsNullOrEmpty(row2Code))
            {
                // A row with an empty code but a Bu must hold a previous Bu. A null here therefore
                // means that row's Bu field is empty on both sides, and that row goes after the
                // other.
                if (row1.PreviousBu == null)
                {
                    return 1;
                }
                if (row2.PreviousBu == null)
                {
                    return -1;
                }
                return StringTool.Compare(row1.PreviousBu.Code, row2.PreviousBu.Code, collationType);
            }
            return this.CompareCode(row1Code, row2Code, collationType);
        }

        /// <summary>
        /// An empty code1 returns 1 before code2 is checked. Otherwise an empty code2 returns -1,
        /// and two non-empty codes are compared under the given collation.
        /// </summary>
        private int CompareCode(string code1, string code2, DatabaseCollationType collationType)
        {
            if (string.IsNullOrEmpty(code1))
            {
                return 1;
            }
            if (string.IsNullOrEmpty(code2))
            {
                return -1;
            }
            return StringTool.Compare(code1, code2, collationType);
        }

        /// <summary>
        /// Wraps the balance rows so each can be grouped by its (KmkId, BuId, HojoId) key, and sums
        /// each entry's amounts on both sides. An entry whose two totals differ produces a
        /// difference row. Example: a Dr-mode Kmk with current opening rows totalling 1000 and
        /// previous closing rows totalling 800 yields one row reporting 1000 and 800.
        /// </summary>
        private List<BEBalanceDifference> CompareMaster(List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> correspondentMasterList, List<BEDateZan> beginningBalance, List<BEDateZan> balanceBroughtForward, bool notBuManage)
        {
            List<BEBalanceDifference> balanceDifferenceList = new List<BEBalanceDifference>();
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey> beginningBalanceList = new List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey>();
            List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey> balanceBroughtForwardList = new List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey>();
            beginningBalanceList.AddRange(beginningBalance.ConvertAll<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey>(item => new TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey { DateZan = item }));
            balanceBroughtForwardList.AddRange(balanceBroughtForward.ConvertAll<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey>(item => new TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey { DateZan = item }));
            // The lookups use MasterIdComparer so that keys with the same ids group together even
            // though they are separate objects.
            ILookup<TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey> beginningBalanceDic = beginningBalanceList.ToLookup<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey>(item => item.DateZanKey, new TORMETO.Acc.BusinessComponent.BCBalanceVerification.MasterIdComparer());
            ILookup<TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey> balanceBroughtForwardDic = balanceBroughtForwardList.ToLookup<TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey>(item => item.DateZanKey, new TORMETO.Acc.BusinessComponent.BCBalanceVerification.MasterIdComparer());
            correspondentMasterList.ForEach(delegate (TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster correspondentMaster) {
                // When Bu are not managed, only entries with no Bu on either side are compared;
                // otherwise every entry is.
                if (!notBuManage || ((correspondentMaster.CurrentBu == null) && (correspondentMaster.PreviousBu == null)))
                {
                    // The current opening and previous closing balances are each computed with their own
                    // side's ids against their own side's lookup.
                    decimal currentBeginningBalance = this.CalcBalanceMoney(correspondentMaster.CurrentKmk, correspondentMaster.CurrentHojo, correspondentMaster.CurrentBu, correspondentMaster.PreviousHojo, correspondentMaster.PreviousBu, beginningBalanceDic);
                    decimal previousFinalBalance = this.CalcBalanceMoney(correspondentMaster.PreviousKmk, correspondentMaster.PreviousHojo, correspondentMaster.PreviousBu, correspondentMaster.CurrentHojo, correspondentMaster.CurrentBu, balanceBroughtForwardDic);
                    // Decimal equality compares value and ignores scale, so 100.0 and 100.00 count
                    // as equal and produce no row.
                    if (!currentBeginningBalance.Equals(previousFinalBalance))
                    {
                        // Every entry has a current Kmk (first pass) or a previous Kmk (second
                        // pass), so the fallback to the previous name always has a Kmk to read.
                        BEBalanceDifference item = new BEBalanceDifference {
                            KmkName = (correspondentMaster.CurrentKmk == null) ? correspondentMaster.PreviousKmk.Name : correspondentMaster.CurrentKmk.Name
                        };
                        if ((correspondentMaster.CurrentHojo == null) && (correspondentMaster.PreviousHojo == null))
                        {
                            item.HojoName = string.Empty;
                        }
                        else
                        {
                            // Hojo and Bu names likewise prefer the current side and fall back to
                            // the previous one, or to an empty string when neither side has one.
                            item.HojoName = (correspondentMaster.CurrentHojo == null) ? correspondentMaster.PreviousHojo.Name : correspondentMaster.CurrentHojo.Name;
                        }
                        if ((correspondentMaster.CurrentBu == null) && (correspondentMaster.PreviousBu == null))
                        {
                            item.BuName = string.Empty;
                        }
                        else
                        {
                            item.BuName = (correspondentMaster.CurrentBu == null) ? correspondentMaster.PreviousBu.Name : correspondentMaster.CurrentBu.Name;
                        }
                        item.BeginningBalance = currentBeginningBalance;
                        item.PreviousFinalBalance = previousFinalBalance;
                        balanceDifferenceList.Add(item);
                    }
                }
            });
            return balanceDifferenceList;
        }

        /// <summary>
        /// Returns 0 when kmk is null, which is the unmatched side of an entry. For Hojo and Bu
        /// alike: if neither side has one, id 0 is used; if this side has one, its id is used; if
        /// only the other side has one, no lookup is made and the result is 0.
        /// </summary>
        private decimal CalcBalanceMoney(BEKmk kmk, BEHojoSimple selfHojo, BEBu selfBu, BEHojoSimple otherHojo, BEBu otherBu, ILookup<TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey, TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey> dateZanDic)
        {
            decimal balance = 0M;
            if (kmk != null)
            {
                bool sidesMatch = true;
                int buId = 0;
                int hojoId = 0;
                if ((selfHojo == null) && (otherHojo == null))
                {
                    hojoId = 0;
                }
                else if (selfHojo != null)
                {
                    hojoId = selfHojo.Id;
                }
                else
                {
                    // Example: a Hojo that exists only in the previous period gives 0 here on the
                    // current side, so the whole previous amount shows up as the difference.
                    balance = 0M;
                    sidesMatch = false;
                }
                if ((selfBu == null) && (otherBu == null))
                {
                    buId = 0;
                }
                else if (selfBu != null)
                {
                    buId = selfBu.Id;
                }
                else
                {
                    balance = 0M;
                    sidesMatch = false;
                }
                if (sidesMatch)
                {
                    TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey key = new TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey {
                        KmkId = kmk.Id,
                        BuId = buId,
                        HojoId = hojoId
                    };
                    // The ILookup indexer returns an empty sequence for a key it does not hold, so
                    // a combination with no balance rows adds up to 0 without an exception.
                    foreach (TORMETO.Acc.BusinessComponent.BCBalanceVerification.DateZanWithKey keyedDateZan in dateZanDic[key])
                    {
                        // The column follows the Kmk's own DrCrMode. Example: for a Dr-mode Kmk,
                        // rows with DrMoney 300 and 200 sum to 500, and their CrMoney is ignored.
                        balance += (kmk.DrCrMode == DrCrMode.Dr) ? keyedDateZan.DateZan.DrMoney : keyedDateZan.DateZan.CrMoney;
                    }
                }
            }
            return balance;
        }

        /// <summary>
        /// Id 0 means the balance row has no Bu; unknown ids are treated the same way.
        /// </summary>
        private bool BuCheck(int buId, Dictionary<int, BEBu> buIdDictionary)
        {
            return ((buId != 0) && buIdDictionary.ContainsKey(buId));
        }

        private BEBu GetBu(string buCode, Dictionary<string, BEBu> buDictionary)
        {
            return (this.IsExistBu(buCode, buDictionary) ? buDictionary[buCode] : null);
        }

        /// <summary>
        /// Returns the first Hojo with this code whose KmkId equals the given Kmk's Id. It returns
        /// null when kmk is null, when the code is absent, or when the code exists only under other
        /// Kmk.
        /// </summary>
        private BEHojoSimple GetHojo(string hojoCode, BEKmk kmk, ILookup<string, BEHojoSimple> hojoLookup)
        {
            if (this.IsExistHojo(hojoCode, kmk, hojoLookup))
            {
                foreach (BEHojoSimple simple in hojoLookup[hojoCode])
                {
                    if (simple.KmkId == kmk.Id)
                    {
                        return simple;
                    }
                }
            }
            return null;
        }

        private BEKmk GetKmk(string kmkCode, Dictionary<string, BEKmk> kmkDictionary)
        {
            return (this.IsExistKmk(kmkCode, kmkDictionary) ? kmkDictionary[kmkCode] : null);
        }

        /// <summary>
        /// Id 0 means the balance row has no Hojo; unknown ids are treated the same way.
        /// </summary>
        private bool HojoCheck(int hojoId, Dictionary<int, BEHojoSimple> hojoIdDictionary)
        {
            return ((hojoId != 0) && hojoIdDictionary.ContainsKey(hojoId));
        }

        private bool IsExistBu(string buCode, Dictionary<string, BEBu> buDictionary)
        {
            return buDictionary.ContainsKey(buCode);
        }

        /// <summary>
        /// Checks only that kmk is non-null and the code exists under some Kmk. The Kmk match is
        /// left to GetHojo, so SortMasterList, which calls this directly, treats a code under any
        /// Kmk as present.
        /// </summary>
        private bool IsExistHojo(string hojoCode, BEKmk kmk, ILookup<string, BEHojoSimple> hojoLookup)
        {
            return ((kmk != null) && hojoLookup.Contains(hojoCode));
        }

        private bool IsExistKmk(string kmkCode, Dictionary<string, BEKmk> kmkDictionary)
        {
            return kmkDictionary.ContainsKey(kmkCode);
        }

        /// <summary>
        /// Sorts with six comparisons applied in order, where the first non-zero result decides:
        /// Kmk code, then entries without Hojo or Bu first, then Hojo code, then entries without Bu
        /// first, then Bu code when beHojo is set, then Bu code. The delegates share the captured
        /// row1Code, row2Code, beKmk and beHojo across all comparisons. These variables keep
        /// whatever the previous comparison left in them.
        /// </summary>
        private void SortMasterList(List<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster> correspondentMasterList, Dictionary<string, BEKmk> kmkDictionary, ILookup<string, BEHojoSimple> hojoLookup, Dictionary<string, BEBu> buDictionary, DatabaseCollationType collationType)
        {
            List<Comparison<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>> comparisonList = new List<Comparison<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>>();
            string row1Code = string.Empty;
            string row2Code = string.Empty;
            BEKmk beKmk = null;
            BEHojoSimple beHojo = null;
            // Every entry has a Kmk on at least one side, so both codes are assigned on each call.
            // beKmk records row1's Kmk for the third comparison to use.
            comparisonList.Add(delegate (TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row1, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row2) {
                bool existsInCurrent = false;
                if (row1 == row2)
                {
                    return 0;
                }
                if (row1.CurrentKmk != null)
                {
                    row1Code = row1.CurrentKmk.Code;
                    beKmk = row1.CurrentKmk;
                }
                else if (row1.PreviousKmk != null)
                {
                    existsInCurrent = this.IsExistKmk(row1.PreviousKmk.Code, kmkDictionary);
                    // A previous-only Kmk whose code exists in the current list sorts under that
                    // code. Otherwise it gets an empty code and sorts after coded rows. Example:
                    // "100" sorts before a previous-only "150" that is missing from the current
                    // list.
                    row1Code = existsInCurrent ? row1.PreviousKmk.Code : string.Empty;
                    beKmk = row1.PreviousKmk;
                }
                if (row2.CurrentKmk != null)
                {
                    row2Code = row2.CurrentKmk.Code;
                }
                else if (row2.PreviousKmk != null)
                {
                    existsInCurrent = this.IsExistKmk(row2.PreviousKmk.Code, kmkDictionary);
                    row2Code = existsInCurrent ? row2.PreviousKmk.Code : string.Empty;
                }
                if (string.IsNullOrEmpty(row1Code) && string.IsNullOrEmpty(row2Code))
                {
                    if (row1.PreviousKmk == null)
                    {
                        return 1;
                    }
                    if (row2.PreviousKmk == null)
                    {
                        return -1;
                    }
                    return StringTool.Compare(row1.PreviousKmk.Code, row2.PreviousKmk.Code, collationType);
                }
                return this.CompareCode(row1Code, row2Code, collationType);
            });
            // Plain Kmk-level entries, with no Hojo or Bu on either side, come before that Kmk's
            // sub-entries.
            comparisonList.Add(delegate (TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row1, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row2) {
                if (row1 == row2)
                {
                    return 0;
                }
                if ((row1.CurrentHojo == null) && (row1.CurrentBu == null) && (row1.PreviousHojo == null) && (row1.PreviousBu == null))
                {
                    return -1;
                }
                if ((row2.CurrentHojo == null) && (row2.CurrentBu == null) && (row2.PreviousHojo == null) && (row2.PreviousBu == null))
                {
                    return 1;
                }
                return 0;
            });
            // Hojo code order, built like the Kmk comparison. The existence check for a
            // previous-only Hojo uses beKmk, which is the row1 Kmk most recently seen by the first
            // comparison.
            comparisonList.Add(delegate (TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row1, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row2) {
                bool existsInCurrent = false;
                if (row1 == row2)
                {
                    return 0;
                }
                // When neither row has a Hojo, this returns early and leaves beHojo unchanged.
                if (((row1.CurrentHojo == null) && (row1.PreviousHojo == null)) && ((row2.CurrentHojo == null) && (row2.PreviousHojo == null)))
                {
                    return 0;
                }
                row1Code = string.Empty;
                row2Code = string.Empty;
                if (row1.CurrentHojo != null)
                {
                    row1Code = row1.CurrentHojo.Code;
                    beHojo = row1.CurrentHojo;
                }
                else if (row1.PreviousHojo != null)
                {
                    existsInCurrent = this.IsExistHojo(row1.PreviousHojo.Code, beKmk, hojoLookup);
                    row1Code = existsInCurrent ? row1.PreviousHojo.Code : string.Empty;
                    beHojo = row1.PreviousHojo;
                }
                if (row2.CurrentHojo != null)
                {
                    row2Code = row2.CurrentHojo.Code;
                }
                else if (row2.PreviousHojo != null)
                {
                    existsInCurrent = this.IsExistHojo(row2.PreviousHojo.Code, beKmk, hojoLookup);
                    row2Code = existsInCurrent ? row2.PreviousHojo.Code : string.Empty;
                }
                if (string.IsNullOrEmpty(row1Code) && string.IsNullOrEmpty(row2Code))
                {
                    if (row1.PreviousHojo == null)
                    {
                        return 1;
                    }
                    if (row2.PreviousHojo == null)
                    {
                        return -1;
                    }
                    return StringTool.Compare(row1.PreviousHojo.Code, row2.PreviousHojo.Code, collationType);
                }
                return this.CompareCode(row1Code, row2Code, collationType);
            });
            // Within the same Hojo ordering, entries without a Bu come before entries with one.
            comparisonList.Add(delegate (TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row1, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row2) {
                if (row1 == row2)
                {
                    return 0;
                }
                if ((row1.CurrentBu == null) && (row1.PreviousBu == null))
                {
                    return -1;
                }
                if ((row2.CurrentBu == null) && (row2.PreviousBu == null))
                {
                    return 1;
                }
                return 0;
            });
            // beHojo holds the Hojo this chain last recorded for a row1 and is never cleared.
            // Until one has been recorded, this step returns 0 and the next comparison decides.
            comparisonList.Add(delegate (TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row1, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row2) {
                if (row1 == row2)
                {
                    return 0;
                }
                if (beHojo == null)
                {
                    return 0;
                }
                return this.CompareBu(row1, row2, buDictionary, collationType);
            });
            comparisonList.Add(delegate (TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row1, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster row2) {
                if (row1 == row2)
                {
                    return 0;
                }
                return this.CompareBu(row1, row2, buDictionary, collationType);
            });
            // List.Sort is not stable, so entries the whole chain rates equal can end up in any
            // relative order.
            correspondentMasterList.Sort(new TORMETO.Acc.BusinessComponent.BCBalanceVerification.MasterCodeComparer(comparisonList));
        }

        /// <summary>
        /// A paired view of one combination: current-period masters on one side and previous-period
        /// masters on the other. A side with no counterpart has all its fields null.
        /// </summary>
        private class CorrespondentMaster
        {
            /// <summary>
            /// PreviousKey returns this single instance, refreshed from the Previous* properties on
            /// each read. A key already stored in masterDic therefore changes if those properties
            /// are changed later.
            /// </summary>
            private TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey m_PreviousKey = new TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey();

            public BEBu CurrentBu { get; set; }

            public BEHojoSimple CurrentHojo { get; set; }

            public BEKmk CurrentKmk { get; set; }

            public TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey PreviousKey
            {
                get
                {
                    this.m_PreviousKey.KmkId = (this.PreviousKmk == null) ? 0 : this.PreviousKmk.Id;
                    this.m_PreviousKey.BuId = (this.PreviousBu == null) ? 0 : this.PreviousBu.Id;
                    this.m_PreviousKey.HojoId = (this.PreviousHojo == null) ? 0 : this.PreviousHojo.Id;
                    return this.m_PreviousKey;
                }
                private set
                {
                    this.m_PreviousKey = value;
                }
            }

            public BEBu PreviousBu { get; set; }

            public BEHojoSimple PreviousHojo { get; set; }

            public BEKmk PreviousKmk { get; set; }
        }

        /// <summary>
        /// Wraps a balance row so it can be grouped by ids. DateZanKey is refreshed on each read,
        /// and a null DateZan yields (0,0,0).
        /// </summary>
        private class DateZanWithKey
        {
            private TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey m_DateZanKey = new TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey();

            public BEDateZan DateZan { get; set; }

            public TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey DateZanKey
            {
                get
                {
                    this.m_DateZanKey.KmkId = (this.DateZan == null) ? 0 : this.DateZan.KmkId;
                    this.m_DateZanKey.BuId = (this.DateZan == null) ? 0 : this.DateZan.BuId;
                    this.m_DateZanKey.HojoId = (this.DateZan == null) ? 0 : this.DateZan.HojoId;
                    return this.m_DateZanKey;
                }
                private set
                {
                    this.m_DateZanKey = value;
                }
            }
        }

        /// <summary>
        /// Chains comparisons: the first non-zero result wins, and an empty list makes every pair
        /// equal.
        /// </summary>
        private class MasterCodeComparer : IComparer<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>
        {
            private List<Comparison<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>> m_ComparisonList = new List<Comparison<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>>();

            public MasterCodeComparer(List<Comparison<TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster>> comparisonList)
            {
                this.m_ComparisonList = comparisonList;
            }

            public int Compare(TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster x, TORMETO.Acc.BusinessComponent.BCBalanceVerification.CorrespondentMaster y)
            {
                int result = 0;
                for (int i = 0; i < this.m_ComparisonList.Count; i++)
                {
                    result = this.m_ComparisonList[i](x, y);
                    if (result != 0)
                    {
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Treats two keys as equal when all three ids match.
        /// </summary>
        private class MasterIdComparer : IEqualityComparer<TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey>
        {
            public bool Equals(TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey x, TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey y)
            {
                return (((x.KmkId == y.KmkId) && (x.BuId == y.BuId)) && (x.HojoId == y.HojoId));
            }

            public int GetHashCode(TORMETO.Acc.BusinessComponent.BCBalanceVerification.RetrievalKey obj)
            {
                // The int hash codes are combined with XOR. Example: ids (1,2,3) hash to 1^2^3 =
                // 0.
                return ((obj.KmkId.GetHashCode() ^ obj.BuId.GetHashCode()) ^ obj.HojoId.GetHashCode());
            }
        }

        /// <summary>
        /// Mutable id triple without its own equality; hashed collections in this class pair it
        /// with MasterIdComparer. A BuId or HojoId of 0 means no Bu or Hojo.
        /// </summary>
        private class RetrievalKey
        {
            public int BuId { get; set; }

            public int HojoId { get; set; }

            public int KmkId { get; set; }
        }
    }
}
