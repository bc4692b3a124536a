/*
 * Carries the state for the search and output steps of the tax class batch change. It validates
 * the search condition against master data, refreshes the master caches, finds the logged-on user,
 * and reads journal book details for the given IDs. The Retrieve methods cache their result in a
 * property and skip the query on later calls. On a query error they record a constraint error and
 * return false, so callers check the bool before reading the property.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 税区分の一括変更に関する実行コンテキスト
    /// </summary>
    internal class BCTaxClassModifyMethodContext
        : BCReportMethodContext, ICollectionMethodContext<BEJournalBookId>
    {
        //============================================================
        #region フィールド

        private string m_EntityNmae = "税区分の一括変更";

        #endregion

        //============================================================
        #region プロパティ

        public override string EntityName
        {
            // Holds the batch change label unless the constructor that takes an entity name
            // replaces it.
            get { return m_EntityNmae; }
        }

        public BEAreaUser LogOnAreaUser { get; private set; }

        /// <summary>
        /// Details with their headers attached, filled by RetrieveJournalBookDetail. The list is
        /// empty, not null, when ReadOutput returns no headers.
        /// </summary>
        public List<BEJournalBookDetail> JournalBookDetail { get; private set; }

        public List<BEJournalBookId> Targets { get; set; }

        #endregion

        //============================================================
        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public BCTaxClassModifyMethodContext()
            : base()
        {
        }

        /// <summary>
        /// 既存の処理結果を指定してインスタンスを初期化します。
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCTaxClassModifyMethodContext(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// 既存の処理結果、エンティティ名を指定してインスタンスを初期化します。
        /// </summary>
        /// <param name="result"></param>
        /// <param name="entityName"></param>
        public BCTaxClassModifyMethodContext(BusinessResult result, string entityName)
            : this(result)
        {
            m_EntityNmae = entityName;
        }

        #endregion

        //============================================================
        #region メソッド

        public bool SyncCacheMaster_FindIdList()
        {
            // Beyond the account and sub-account caches, this also adds BuSyncCacher, in line with
            // the Bu list checks in ValidateConstraints_FindIdList.
            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                SetConstraintError(syncCacher.Result.ErrorCode, syncCacher.Result.ErrorMessage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 制約エラーをチェックし、対象となる帳票明細情報の一覧を返します
        /// </summary>
        /// <returns>対象となる帳票明細情報一覧</returns>
        public BusinessEntityResult<List<BEJournalBookId>> ValidateConstraints_FindIdList()
        {
            // Clears constraints from an earlier call before adding the condition checks.
            Constraints.Clear();
            Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The lambda runs when the constraint is checked, not here, so it casts whatever
            // Condition holds at that moment. A Condition that is not a BEAccCondition makes the
            // cast throw.
            Constraints.Add(new ExceptionConstraintCondition(() => ((BEAccCondition)Condition).Validate_TaxClassModify(false)));
            // Each reference check reads the Condition, as chosen by ConditionType.Condition. They
            // differ only in CheckType.
            Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.TaxClass,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));
            Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.KmkHojoList,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));
            Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.BuList,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));
            Constraints.Add(new ConstraintBuManageBuListConsistency(
                ConstraintBuManageBuListConsistency.CheckBuManageType.NotManage,
                ConstraintBuManageBuListConsistency.EntityType.Condition));
            //【JIRA:PBZ-8755】PLの場合にチェックする
            Constraints.Add(new ConstraintBuListKmkListConsistencyPL(ConstraintBuListKmkListConsistencyPL.EntityType.Condition));
            

            return CheckConstraints();
        }

        public BusinessEntityResult<List<BETaxClassModifyDetail>> ValidateConstraints_ReadOutput()
        {
            // Output needs only the target ID collection checks; the condition is not checked
            // again here.
            Constraints.Clear();
            Constraints.Add(new ExceptionConstraintCollectionNotNull<BEJournalBookId>());
            Constraints.Add(new ExceptionConstraintCollectionSpec<BEJournalBookId>());

            return CheckConstraints();
        }

        public bool RetrieveLogOnUser()
        {
            // If an earlier query found no user, LogOnAreaUser is still null and the query
            // repeats.
            if (LogOnAreaUser != null) return true;

            // The user ID comes from the current call context, so each call looks up whoever made
            // it.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            var userCondition = new BEAreaUserCondition()
            {
                UserId = bpContext.LogOnUserId,
                ByCache = true
            };
            var result = BCFactory.Instance.CreateBCAreaUser().Find(userCondition);
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // Finding no matching user is not an error: the method returns true with LogOnAreaUser
            // still null.
            if (result.Target.Count != 0)
            {
                LogOnAreaUser = result.Target[0];
            }
            return true;
        }

        public bool RetrieveJournalBookDetail(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderType)
        {
            // Cached: later calls ignore both journalBookIdList and sortOrderType.
            if (JournalBookDetail != null) return true;

            var result = BCFactory.Instance.CreateBCJournalBook().ReadOutput(journalBookIdList, sortOrderType, false);
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            if (result.HeaderList.Count == 0)
            {
                JournalBookDetail = new List<BEJournalBookDetail>();
                return true;
            }
            // ToDictionary throws if two headers share a JournalHeaderId. Each detail is then
            // matched to its header by JournalHeaderId, and a detail without a match keeps the
            // Header it already had.
            var headerDict = result.HeaderList.ToDictionary(header => header.JournalHeaderId);
            result.DetailList.ForEach(data =>
            {
                BEJournalBookHeader header;
                if(headerDict.TryGetValue(data.Data.JournalHeaderId, out header))
                {
                    data.Header = header;
                }
            });
            // The stored list is ReadOutput's own DetailList, with headers attached in place.
            JournalBookDetail = result.DetailList;
            return true;
        }
        
        #endregion
    }
}
