/*
 * Holds the state for changing the tax class of selected journal lines in one batch. It validates
 * the target lines and the before and after tax class IDs, then loads the input slips that own
 * those lines, the account and sub-account masters they reference, and two tax accounts. Each
 * Retrieve method caches its result in a property. On a query error it records a constraint error
 * and returns false, so the caller stops at the first false. Targets must be set before
 * RetrieveRelationData, because the slip lookup selects header IDs from it. A progress record of
 * type TaxClassModify is initialized, polled for cancellation and erased through the progress
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCTaxClassModifyBatchModifyMethodContext
        : BCReportMethodContext, ICollectionMethodContext<BETaxClassModifyTargetLine>
    {
        //============================================================
        #region フィールド

        private ProgressManageInfo m_ProgressManageInfo;
        public override string EntityName
        {
            get { return "一括変更対象行"; }
        }

        /// <summary>
        /// Set by RetrieveTaxClass. It stays null when no tax class has the requested ID, and the
        /// nested constraint turns that into an exception.
        /// </summary>
        public BETaxClass BeforeTaxClass { get; private set; }

        public BETaxClass AfterTaxClass { get; private set; }

        /// <summary>
        /// Input slips keyed by their header Id. It is null until RetrieveInputSlip fills it once.
        /// </summary>
        public Dictionary<int, BEInputSlip> InputSlipDictionary { get; private set; }
        
        /// <summary>
        /// Both tax accounts are set together by RetrieveTaxKmk. Either one may stay null when no
        /// account carries its link number.
        /// </summary>
        public BEKmk SuspenseConsumptionTaxKmk { get; private set; }

        public BEKmk OutputTaxKmk { get; private set; }

        /// <summary>
        /// 進捗状況管理情報
        /// </summary>
        public ProgressManageInfo ProgressManageInfo
        {
            get { return m_ProgressManageInfo; }
        }

        /// <summary>
        /// Journal lines to modify. Their JournalHeaderId values decide which input slips are
        /// loaded.
        /// </summary>
        public List<BETaxClassModifyTargetLine> Targets
        {
            get;
            set;
        }

        #endregion

        //============================================================
        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public BCTaxClassModifyBatchModifyMethodContext()
            : base()
        {
            // 進捗情報管理初期化(管理する：true)
            m_ProgressManageInfo = new ProgressManageInfo()
            {
                RequiresManage = true,
                ProgressType = ProgressType.TaxClassModify
            };
        }

        /// <summary>
        /// Sets up the same progress information as the parameterless constructor, but hands an
        /// existing BusinessResult to the base class.
        /// </summary>
        public BCTaxClassModifyBatchModifyMethodContext(BusinessResult result)
            : base(result)
        {
            // 進捗情報管理初期化(管理する：true)
            m_ProgressManageInfo = new ProgressManageInfo()
            {
                RequiresManage = true,
                ProgressType = ProgressType.TaxClassModify
            };
        }

        /// <summary>
        /// Keyed by the TaxClassModify progress type, which is the same key HasCanceled and
        /// EraseProgress use.
        /// </summary>
        public void InitializeProgress()
        {
            BCFactory.Instance.CreateBCProgressInternal().Initialize_Internal(m_ProgressManageInfo.ProgressType);
        }

        public bool HasCanceled()
        {
            // True only when the stored progress Status is Canceled; any other status returns
            // false.
            return BCFactory.Instance.CreateBCProgress().Get(m_ProgressManageInfo.ProgressType).Target.Status == ProgressStatus.Canceled;
        }

        public void EraseProgress()
        {
            // Only Type is set on the entity passed in, so the record to erase is identified by
            // its progress type alone.
            BCFactory.Instance.CreateBCProgressInternal().Erase_Internal(new BEProgress()
            {
                Type = this.m_ProgressManageInfo.ProgressType
            });
        }

        /// <summary>
        /// Refreshes the local account and sub-account master caches. On failure it copies the
        /// syncer's error code and message into this context and returns false.
        /// </summary>
        public bool SyncCacheMaster()
        {
            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                SetConstraintError(syncCacher.Result.ErrorCode, syncCacher.Result.ErrorMessage);
                return false;
            }
            return true;
        }

        public BEResultList<BEJournalBookDetail> ValidateConstraints(TaxClassModifyInfo modifyInfo)
        {
            // Clearing first stops constraints added by an earlier call from running again. The
            // tax class constraint also fills BeforeTaxClass and AfterTaxClass as a side effect.
            Constraints.Clear();
            Constraints.Add(new ExceptionConstraintCollectionNotNull<BETaxClassModifyTargetLine>());
            Constraints.Add(new ExceptionConstraintCollectionSpec<BETaxClassModifyTargetLine>());
            Constraints.Add(new ExceptionConstraintExsistRefTaxClassId(modifyInfo));
            
            return CheckConstraints();
        }

        public bool RetrieveTaxClass(int beforeTaxId, int afterTaxId)
        {
            // When both classes are already loaded, no query runs, even if different IDs are
            // passed. If either was left null, the query runs again.
            if (BeforeTaxClass != null && AfterTaxClass != null) return true;

            // One cached In query fetches both classes. When the two IDs are equal, for example 3
            // and 3, the single returned row fills both properties.
            var condition = new BETaxClassCondition()
            {
                IdCollection = new List<int>() { beforeTaxId, afterTaxId },
                IdOperator = WhereQueryOperator.In,
                ByCache = true
            };
            var result = BCFactory.Instance.CreateBCTaxClass().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            BeforeTaxClass = result.Target.Find(target => target.Id == beforeTaxId);
            AfterTaxClass = result.Target.Find(target => target.Id == afterTaxId);

            return true;
        }

        public bool RetrieveRelationData()
        {
            // RetrieveComp has to succeed first, because RetrieveTaxKmk below reads Comp's default
            // attribute pattern.
            if (!RetrieveComp() || !RetrieveInputSlip())
                return false;

            // Flattens the data rows of every slip, so that debit and credit references are
            // collected in one pass.
            var inputSlipDataCollection = InputSlipDictionary.Values.SelectMany(inputSlip => inputSlip.InputSlipDataList);
            var refKmkIDList = inputSlipDataCollection.Select(data => data.DrKmkId).Union(inputSlipDataCollection.Select(data => data.CrKmkId)).ToList();
            var refHojoIDList = inputSlipDataCollection.Select(data => data.DrHojoId).Union(inputSlipDataCollection.Select(data => data.CrHojoId)).ToList();
            // Union already drops duplicates, so one Remove(0) clears every 0 ID. For example,
            // debit IDs {5, 0} and credit IDs {7, 5} give {5, 0, 7}, which becomes {5, 7}.
            refKmkIDList.Remove(0);
            refHojoIDList.Remove(0);

            if (!RetrieveKmkList_InCollection(refKmkIDList))
                return false;
            if (!RetrieveHojoList_InCollection(refHojoIDList))
                return false;

            if (!RetrieveTaxKmk(Comp))
                return false;

            return true;
        }

        private bool RetrieveInputSlip()
        {
            // Cached: a second call reuses the dictionary even if Targets has changed since.
            if (InputSlipDictionary != null) return true;

            var inputSlipList = new List<BEInputSlip>();

            // 100件以上のID条件だと遅いため取得数を分割して取得
            var journalIdListCollection = Targets.Select(targetLine => targetLine.JournalHeaderId).Distinct().SplitCollection();
            // Any stops at the first chunk whose query fails. Later chunks are not queried, and
            // that chunk's error is the one recorded.
            var isFailed = journalIdListCollection.Any(headerIds =>
            {
                var condition = new BEInputSlipCondition()
                {
                    JournalHeaderIdCollection = headerIds.ToList(),
                    JournalHeaderIdOperator = WhereQueryOperator.In
                };
                var inputSlipResult = BCFactory.Instance.CreateBCJournal().Find(condition);
                if (inputSlipResult.Status == BusinessStatus.Error)
                {
                    SetConstraintError(inputSlipResult.ErrorCode, inputSlipResult.ErrorMessage);
                    return true;
                }
                inputSlipList.AddRange(inputSlipResult.Target);
                return false;
            });
            
            if (isFailed) return false;

            // 取得できる伝票を取得できないことへの例外発生
            if (journalIdListCollection.SelectMany(id => id).Count() != inputSlipList.Count)
            {
                throw new TormetoBCException("取得出来なかった伝票があります。");
            }

            // ToDictionary throws if two slips share a header Id.
            InputSlipDictionary = inputSlipList.ToDictionary(inputSlip => inputSlip.InputSlipHeader.Id);
            return !isFailed;
        }

        private bool RetrieveTaxKmk(BEComp comp)
        {
            // Cached like the tax classes. If either account is still null, both are queried
            // again.
            if (SuspenseConsumptionTaxKmk != null && OutputTaxKmk != null) return true;

            // Accounts are matched by attribute link number within the company's default pattern,
            // not by account Id.
            var condition = new BEKmkCondition()
            {
                KmkAttributeLinkNumberCollection
                    = new List<int>() { 
                        11150100, 
                        12120420 
                    },
                KmkAttributeLinkNumberOperator = WhereQueryOperator.In,
                Pattern = comp.DefaultKmkAttributePattern
            };
            var result = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            // Find yields null when no account has the number. That property stays null while the
            // method still returns true.
            SuspenseConsumptionTaxKmk = result.Target.Find(kmk => kmk.KmkAttributeLinkNumber == 11150100);
            OutputTaxKmk = result.Target.Find(kmk => kmk.KmkAttributeLinkNumber == 12120420);

            return true;
        }

        #region 内部クラス

        /// <summary>
        /// Constraint that requires both tax class IDs from the modify info to resolve to existing
        /// tax classes.
        /// </summary>
        private class ExceptionConstraintExsistRefTaxClassId : IBusinessConstraint
        {
            private const string ErrorMessageFormat = "{0}税区分に不正な税区分が指定されました。";
            private readonly int m_BeforeTaxId;
            private readonly int m_AfterTaxId;

            /// <summary>
            /// Copies the two IDs when constructed, so later changes to modifyInfo do not affect
            /// the check.
            /// </summary>
            public ExceptionConstraintExsistRefTaxClassId(TaxClassModifyInfo modifyInfo)
            {
                m_BeforeTaxId = modifyInfo.BeforeTaxClassId;
                m_AfterTaxId = modifyInfo.AfterTaxClassId;
            }

            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                BCTaxClassModifyBatchModifyMethodContext context
                    = CastToTaxClassModifyBatchModifyMethodContext(methodContext);

                // A failed lookup has already recorded a constraint error, so Check returns
                // without throwing.
                if(!context.RetrieveTaxClass(m_BeforeTaxId, m_AfterTaxId))
                    return;

                // The before class is checked first, so when both are missing the message names
                // only the before side.
                if (context.BeforeTaxClass == null)
                {
                    throw new TormetoBCException(
                        string.Format(ErrorMessageFormat, "変更前"),
                        System.Diagnostics.EventLogEntryType.Warning);
                }
                if (context.AfterTaxClass == null)
                {
                    throw new TormetoBCException(
                        string.Format(ErrorMessageFormat, "変更後"),
                        System.Diagnostics.EventLogEntryType.Warning);
                }
            }

            /// <summary>
            /// Uses both as and is, and throws an argument exception for any other context type, so
            /// a null is never returned to Check.
            /// </summary>
            private BCTaxClassModifyBatchModifyMethodContext CastToTaxClassModifyBatchModifyMethodContext(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                var result = methodContext as BCTaxClassModifyBatchModifyMethodContext;
                if (!(methodContext is BCTaxClassModifyBatchModifyMethodContext))
                {
                    throw AccExceptionFactory.CreateArgumentException("実行コンテキスト");
                }
                return result;
            }
        }

        #endregion

        #endregion
    }
}
