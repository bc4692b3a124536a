/*
 * Holds the master data one report run needs and loads each piece on demand through Retrieve
 * methods that return true on success and false on failure. Most Retrieve methods return true at
 * once when their property is already filled. Otherwise they ask a business component from
 * BCFactory, usually with ByCache set, and record any error on the context through
 * SetConstraintError or SetAccConstraintError. They then store the result in the matching
 * property, so later calls in the same run reuse it. Many lookups take their ids from Condition
 * cast to BEAccCondition, and several list lookups split long id lists into blocks and join the
 * results. RetrieveTrialBalanceAxisList fills the trial balance properties in a fixed order and
 * builds an axis query from them.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ExceptionFactory = TORMETO.Acc.BusinessEntity.AccExceptionFactory;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.TBLogics;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Method context for report business components. It also implements IRefMasterLock, whose
    /// Condition member is routed to the inherited Condition at the end of the class. Callers read
    /// results from the public properties only after the matching Retrieve method has returned
    /// true.
    /// </summary>
    internal class BCReportMethodContext : BCMethodContext
        , IRefMasterLock
    {
        #region メンバ変数
        /// <summary>
        /// Block size cache behind BlockMaxCount; 0 means not decided yet, and any positive value
        /// is kept for the life of the context.
        /// </summary>
        private int m_BlockMaxCount = 0;
        #endregion

        #region コンストラクタ
        public BCReportMethodContext()
        {

        }
        /// <summary>
        /// Hands the shared BusinessResult to the base context; the Retrieve methods below report
        /// their errors into it through SetConstraintError.
        /// </summary>
        public BCReportMethodContext(BusinessResult result)
            : base(result)
        {

        }
        #endregion

        #region BCMethodContext
        /// <summary>
        /// Block size passed to DACommonTool.SplitCollection by
        /// RetrieveKmkList_InCollection(List&lt;int&gt;), RetrieveHojoList_InCollection and
        /// RetrieveBuList_InCollection. The parameterless kmk and foreign currency block loops do
        /// not use it; they use fixed sizes of 900 and 2000.
        /// </summary>
        int BlockMaxCount
        {
            get
            {
                // The value is decided on the first read only. After that the field is positive,
                // so a later change in ServiceHelper.IsSaaS has no effect on this instance.
                if (m_BlockMaxCount <= 0)
                {
                    if (TORMETO.Services.ServiceHelper.IsSaaS)
                        m_BlockMaxCount = 900;
                    else
                        m_BlockMaxCount = 2000;
                }

                return m_BlockMaxCount;
            }
        }
        #endregion

        /// <summary>
        /// 部門情報を設定（抽出条件に従って、部、部グループのいずれか）
        /// </summary>
        public BEBu Bu { get; set; }
        /// <summary>
        /// 部グループ情報を設定
        /// </summary>
        public BEBuGroup BuGroup { get; set; }
        /// <summary>
        /// 会社情報を設定
        /// </summary>
        public BEComp Comp { get; set; }
        /// <summary>
        /// 月帯情報を設定
        /// </summary>
        public List<BEMonthRange> MonthRangeList { get; set; }
        /// <summary>
        /// 勘定科目情報を設定
        /// </summary>
        public BEKmk Kmk { get; set; }
        /// <summary>
        /// AAA補助情報を設定
        /// </summary>
        public BEHojo Hojo { get; set; }
        /// <summary>
        /// 共通マスタ用補助情報
        /// </summary>
        public List<BEHojoSimple> CommonHojoList { get; set; }
        /// <summary>
        /// 税区分情報を設定
        /// </summary>
        public BETaxClass TaxClass { get; set; }
        /// <summary>
        /// ログイン職員情報を設定
        /// </summary>
        public BEAreaUser InputUser { get; set; }
        /// <summary>
        /// 締め情報リスト
        /// </summary>
        public List<BEMasterLock> MasterLockList { get; set; }
        /// <summary>
        /// 部締め情報リスト
        /// </summary>
        public List<BEMasterLock> MasterLockListBu { get; set; }
        /// <summary>
        /// 科目締め情報リスト
        /// </summary>
        public List<BEMasterLock> MasterLockListKmk { get; set; }
        /// <summary>
        /// 試算表ヘッダ情報
        /// </summary>
        public BETrialBalanceHeader TrialBalanceHeader { get; set; }
        /// <summary>
        /// 財務諸表ヘッダ情報
        /// </summary>
        public BEFinancialStatementsHeader FinancialStatementsHeader { get; set; }
        /// <summary>
        /// キャッシュフロー計算書ヘッダ情報
        /// </summary>
        public BECashFlowHeader CashFlowHeader { get; set; }
        /// <summary>
        /// 財務活動計算書ヘッダ情報
        /// </summary>
        public BEFinancingHeader FinancingHeader { get; set; }
        /// <summary>
        /// 決算整理パターン仕様マスタ情報
        /// </summary>
        public BEMcaFinancialDeliverablesPattern FinancialDeliverablesPattern { get; set; }
        /// <summary>
        /// 会社管理情報
        /// </summary>
        public BEXComp XComp { get; set; }
        /// <summary>
        /// 当期、前期リスト
        /// </summary>
        public List<BEPastCompTerm> PastCompTermList { get; set; }
        /// <summary>
        /// 口座情報
        /// </summary>
        public BEBankAccount BankAccount { get; set; }
        /// <summary>
        /// 振込情報
        /// </summary>
        public BEBankTransfer BankTransfer { get; set; }
        /// <summary>
        /// 振込情報リスト
        /// </summary>
        public List<BEBankTransfer> BankTransferList { get; set; }
        /// <summary>
        /// 部門リスト
        /// </summary>
        public List<BEBu> BuList { get; set; }
        /// <summary>
        /// 科目リスト
        /// </summary>
        public List<BEKmk> KmkList { get; set; }
        /// <summary>
        /// 科目補助グループリスト
        /// </summary>
        public List<BEKmkAttributeGroup> KmkAttributeGroupList { get; set; }
        /// <summary>
        /// 部門合算情報
        /// </summary>
        public BEValuationOut ValuationOut { get; set; }
        /// <summary>
        /// 試算表レイアウトリスト情報
        /// </summary>
        public List<BETrialBalanceLayout> TrialBalanceLayoutList { get; set; }
        /// <summary>
        /// 試算表 項目編集リスト情報
        /// </summary>
        public List<BETrialBalanceEdit> TrialBalanceEditList { get; set; }

        /// <summary>
        /// 財務諸表 レイアウトリスト情報
        /// </summary>
        public List<BEFinancialStatementsLayout> FinancialStatementsLayoutList { get; set; }
        /// <summary>
        /// 財務諸表 項目編集リスト情報
        /// </summary>
        public List<BEFinancialStatementsEdit> FinancialStatementsEditList { get; set; }
        /// <summary>
        /// 財務諸表 注記リスト情報
        /// </summary>
        public List<BEFinancialStatementsNotes> FinancialStatementsNotesList { get; set; }
        /// <summary>
        /// Filled only by RetrieveDatabaseCollation; until that runs it holds the enum's default
        /// value.
        /// </summary>
        public DatabaseCollationType CollationType { get; set; }

        /// <summary>
        /// 部グループマスタ情報リスト
        /// </summary>
        public List<BEBuGroup> BuGroupList { get; set; }
        /// <summary>
        /// 外貨通貨情報
        /// </summary>
        public BEForeignCurrency ForeignCurrency { get; set; }
        /// <summary>
        /// 置換パターン情報
        /// </summary>
        public BEExchangePattern ExchangePattern { get; set; }
        /// <summary>
        /// 外貨通貨リスト
        /// </summary>
        public List<BEForeignCurrency> ForeignCurrencyList { get; set; }

        /// <summary>
        /// ｷｬｯｼｭﾌﾛｰ計算書 項目情報
        /// </summary>
        public BECashFlowItem CashFlowItem { get; set; }
        /// <summary>
        /// 財務活動計算書 項目情報
        /// </summary>
        public BEFinancingItem FinancingItem { get; set; }
        /// <summary>
        /// 補助一覧情報
        /// </summary>
        public List<BEHojoSimple> HojoList { get; set; }
        /// <summary>
        /// 財務諸表作成条件
        /// </summary>
        public BEFinancialStatementsCondition FinancialStatementsCondition { get; set; }


        /// <summary>
        /// 会社情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveComp()
        {
            // Looks in three places in turn: this property, then the company cache tool for the
            // current BPContext, then BCComp.GetCache. The first non-null result wins.
            if (this.Comp != null) return true;

            BPContext context = CallContextAccessor.GetBPContext();
            ICacheTool<BEComp> tool = CacheToolFactory.CreateCompCacheTool();
            // The cache tool is keyed by the context taken from CallContextAccessor, so different
            // calls within one BPContext can share one BEComp.
            this.Comp = tool.Get(context);
            if (this.Comp != null) return true;

            // 注）新規設定直後
            BusinessEntityResult<BEComp> result = BCFactory.Instance.CreateBCComp().GetCache();
            // Unlike most methods here, this failure path passes the whole result to
            // SetAccConstraintError rather than its ErrorCode and ErrorMessage.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);

                return false;
            }
            this.Comp = result.Target;
            // Writes the freshly read company back to the cache tool, so the next RetrieveComp on
            // any context with the same BPContext stops at the tool lookup.
            tool.Set(this.Comp, context, false);

            return true;
        }

        /// <summary>
        /// 月帯情報リストを取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMonthRange()
        {
            // Only a null list triggers the query; an empty list returned by the component is
            // stored and counts as success.
            if (this.MonthRangeList != null) return true;

            BusinessEntityResult<List<BEMonthRange>> result = BCFactory.Instance.CreateBCMonthRange().Find(new BEMonthRangeCondition()
            {
                ByCache = true
            });

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            // No count check: zero month ranges is accepted here.
            this.MonthRangeList = result.Target;

            return true;
        }

        /// <summary>
        /// 口座情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveBankAccount()
        {
            // If the lookup finds no row, BankAccount stays null and the method still returns
            // true, so every later call repeats the query.
            if (this.BankAccount != null) return true;

            BEAccCondition condition = this.Condition as BEAccCondition;
            BEBankAccountCondition bankAcCondition = new BEBankAccountCondition();
            // Reads the account id from the BankAccount field of the request condition.
            bankAcCondition.Id = condition.BankAccount;
            bankAcCondition.ByCache = true;

            BusinessEntityResult<List<BEBankAccount>> result
                = BCFactory.Instance.CreateBCBank().FindAccount(bankAcCondition);

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            // With several matches only the first is kept; with none the property is left null.
            if (result.Target.Count > 0)
                this.BankAccount = result.Target[0];

            return true;
        }

        ///<summary>補助統合ID
        /// </summary>
        public int HojoUnionId
        {
            get;
            set;
        }

        /// <summary>
        /// 振込情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveBankTransfer()
        {
            // Logged before the cache check, so this lap entry appears even when the method
            // returns the cached transfer.
            AccLog.Lap("BCReportMethodContext.RetrieveBankTransfer() ☆☆☆開始☆☆☆☆");
            if (this.BankTransfer != null) return true;

            BusinessEntityResult<List<BEBankTransfer>> result
            = BCFactory.Instance.CreateBCBankTransfer().Find(new BEBankTransferCondition() { HojoUnionId = this.HojoUnionId, ByCache = true});
            AccLog.Lap("BCReportMethodContext.RetrieveBankTransfer() ☆☆☆取得済み☆☆☆☆");
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            // Exactly one transfer must match; zero or several return false without recording an
            // error on the context.
            if (result.Target.Count != 1)
                return false;

            this.BankTransfer = result.Target[0];
            AccLog.Lap("BCReportMethodContext.RetrieveBankTransfer() ☆☆☆完了☆☆☆☆");

            return true;
        }

        /// <summary>
        /// Must be set, with its TransferIdList, before RetrieveBankTransferList; a null value
        /// makes that method return false without an error.
        /// </summary>
        public TransferOutputCondition TransferOutputCondition { get; set; }

        /// <summary>
        /// Loads every transfer whose id is in TransferOutputCondition.TransferIdList, querying at
        /// most 900 ids at a time and joining the blocks in order.
        /// </summary>
        public bool RetrieveBankTransferList()
        {
            if (this.BankTransferList != null)
                return true;

            if (this.TransferOutputCondition == null)
                return false;

            this.BankTransferList = new List<BEBankTransfer>();
            int index = 0;
            // Example: with 2000 ids the blocks are 0 to 899, 900 to 1799, then 1800 to 1999. The
            // last block takes Count minus index because 1800 + 900 is at least 2000. With exactly
            // 900 ids a single block is read.
            while (index < this.TransferOutputCondition.TransferIdList.Count)
            {
                List<int> tempList = null;
                // The >= test makes the final, possibly shorter, block take exactly the remaining
                // ids, so GetRange never reads past the end.
                if (index + 900 >= this.TransferOutputCondition.TransferIdList.Count)
                    tempList = this.TransferOutputCondition.TransferIdList.GetRange(index, this.TransferOutputCondition.TransferIdList.Count - index);
                else
                    tempList = this.TransferOutputCondition.TransferIdList.GetRange(index, 900);

                var condition = new BEBankTransferCondition()
                {
                    IdCollection = tempList,
                    IdOperator = WhereQueryOperator.In,
                    ByCache = true
                };

                BusinessEntityResult<List<BEBankTransfer>> result
                = BCFactory.Instance.CreateBCBankTransfer().Find(condition);

                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                    return false;
                }

                // The index moves forward before the count check; on the success path the next
                // pass reads the following block.
                index += 900;

                // Each block must return as many rows as ids were requested; a shortfall, for
                // example from a missing or duplicated id, returns false with no error set.
                if (result.Target.Count != tempList.Count)
                    return false;

                //検索結果を追加
                this.BankTransferList.AddRange(result.Target);
            }

            return true;
        }

        /// <summary>
        /// 部門を取得
        /// </summary> 
        /// <param name="buCondition"></param>
        /// <returns></returns>
        public bool RetrieveBu(BuCondition buCondition)
        {
            // 全社時
            if (buCondition.BuId == 0) return true;

            // BuId names either a department group or a single department, depending on IsGroup;
            // each branch caches into its own property.
            if (buCondition.IsGroup)
            {
                // 部グループ
                if (this.BuGroup != null) return true;

                // Once BuGroup is set, later calls return true without comparing it to BuId.
                BusinessEntityResult<List<BEBuGroup>> result
                    = BCFactory.Instance.CreateBCBuGroup().Find(new BEBuGroupCondition()
                    {
                        Id = buCondition.BuId,
                        ByCache = true
                    });

                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                    return false;
                }
                // A group must match exactly once; otherwise false is returned with no error
                // recorded.
                if (result.Target.Count != 1)
                    return false;

                this.BuGroup = result.Target[0];
                // Also hands the found group back to the caller through the condition object,
                // which is changed in place.
                buCondition.BuGroup = result.Target[0]; // 印刷部グループ
            }
            else
            {
                // 部
                if (this.Bu != null) return true;

                // Same cache rule as the group branch: a filled Bu is reused whatever BuId is
                // passed.
                BusinessEntityResult<List<BEBu>> result
                    = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition()
                    {
                        Id = buCondition.BuId,
                        ByCache = true
                    });

                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                    return false;
                }
                if (result.Target.Count != 1)
                    return false;

                this.Bu = result.Target[0];
                // Overwrites the caller's BuId with the Id of the row that was found.
                buCondition.BuId = result.Target[0].Id; // 印刷部(※配置換え後にIDを使用するときがあるので、書戻し)
            }

            return true;
        }

        /// <summary>
        /// 勘定科目を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveKmk()
        {
            // The kmk id comes from the Kmk field of the request condition.
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (this.Kmk != null) return true;

            // The company is loaded only when missing, because its DefaultKmkAttributePattern is
            // part of the kmk query below.
            if (this.Comp == null && this.RetrieveComp() == false)
                return false;

            BusinessEntityResult<List<BEKmk>> kmkResult
                = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                {
                    Id = condition.Kmk,
                    Pattern = this.Comp.DefaultKmkAttributePattern,
                    ByCache = true
                });

            if (kmkResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkResult.ErrorCode, kmkResult.ErrorMessage);

                return false;
            }
            // Exactly one kmk must match; zero or several give false without an error.
            if (kmkResult.Target.Count != 1)
                return false;

            this.Kmk = kmkResult.Target[0];

            return true;
        }

        /// <summary>
        /// AAA補助を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveHojo()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (this.Hojo != null) return true;

            // Looks up one hojo by the Hojo id in the request condition; exactly one match is
            // required.
            BusinessEntityResult<List<BEHojo>> aaaHojoResult
                = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition()
                {
                    Id = condition.Hojo,
                    ByCache = true
                });

            if (aaaHojoResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(aaaHojoResult.ErrorCode, aaaHojoResult.ErrorMessage);

                return false;
            }
            if (aaaHojoResult.Target.Count != 1)
                return false;

            this.Hojo = aaaHojoResult.Target[0];

            return true;
        }

        /// <summary>
        /// 共通マスタ用補助情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCommonHojo()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;

            if (this.CommonHojoList != null) return true;

            // Uses the same Hojo id as RetrieveHojo but reads the common master list through the
            // component's cached simple-list call.
            BusinessEntityResult<List<BEHojoSimple>> commonHojoResult
                = BCFactory.Instance.CreateBCHojo().GetCommonHojoSimpleListCache(condition.Hojo,
                                                                                  1);

            if (commonHojoResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(commonHojoResult.ErrorCode, commonHojoResult.ErrorMessage);

                return false;
            }
            // An empty list counts as failure, unlike the month range list.
            if (commonHojoResult.Target.Count == 0)
                return false;

            this.CommonHojoList = commonHojoResult.Target;

            return true;
        }
        /// <summary>
        /// 税区分情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveTaxClass()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (this.TaxClass != null) return true;

            // The tax class id comes from the Tax field of the request condition; exactly one
            // match is required.
            BusinessEntityResult<List<BETaxClass>> taxClassResult
                = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition()
                {
                    Id = condition.Tax,
                    ByCache = true
                });

            if (taxClassResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(taxClassResult.ErrorCode, taxClassResult.ErrorMessage);

                return false;
            }
            if (taxClassResult.Target.Count != 1)
                return false;

            this.TaxClass = taxClassResult.Target[0];

            return true;
        }

        /// <summary>
        /// ログイン職員情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveInputUser()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (this.InputUser != null) return true;

            // Loads the user named by InputUser in the condition; no count or null check is made
            // on the result before it is stored.
            BusinessEntityResult<BEAreaUser> result
                = BCFactory.Instance.CreateBCAreaUser().Get(condition.InputUser, false);

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            this.InputUser = result.Target;

            return true;
        }

        /// <summary>
        /// 指定された入力モジュールが存在しているかどうかを確認する
        /// </summary>
        /// <returns></returns>
        public bool IsExistInputModule()
        {
            // Not cached: every call asks the journal component for the full list of input module
            // names again.
            BEAccCondition condition = this.Condition as BEAccCondition;
            // 入力モジュールが指定されていないならOK
            if (string.IsNullOrEmpty(condition.InputModule)) return true;

            BusinessEntityResult<List<string>> retValue
                = BCFactory.Instance.CreateBCJournal().GetInputModuleName();

            if (retValue.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(retValue.ErrorCode, retValue.ErrorMessage);

                return false;
            }

            // Uses List<string>.Contains, which compares whole strings with default string
            // equality, so the name must match one entry exactly.
            return retValue.Target.Contains(condition.InputModule);
        }

        /// <summary>
        /// 締め情報のリストを取得する
        /// </summary>
        /// <param name="type">種別</param>
        /// <returns></returns>
        public bool RetrieveMasterLockList(MasterLockItemType type)
        {
            // The company's BuManageMode decides below which lock list is actually queried, so the
            // company is loaded first.
            if (this.Comp == null && this.RetrieveComp() == false)
                return false;
            // Each requested type has its own cache property; a value outside these three cases
            // falls through to the query.
            switch (type)
            {
                case MasterLockItemType.Kmk:
                    if (this.MasterLockListKmk != null) return true;
                    break;
                case MasterLockItemType.Bu:
                    if (this.MasterLockListBu != null) return true;
                    break;
                case MasterLockItemType.All:
                    if (this.MasterLockList != null) return true;
                    break;
            }

            // 部締めの場合、部管理をしていない場合
            // もしくは、部締めの場合、部パターン0:部門管理なしの場合

            // 科目締めとして扱う
            MasterLockItemType targetType = type;

            // Example: type All with BuManageMode.NotManage queries the Kmk lock list and stores
            // it in MasterLockList. Type Bu with NotManage stores an empty list and makes no query
            // at all.
            if (this.Comp.BuManageMode == BuManageMode.NotManage)
            {
                if (targetType == MasterLockItemType.All)
                {
                    targetType = MasterLockItemType.Kmk;
                }
                // 締め情報がない場合
                else if (targetType == MasterLockItemType.Bu)
                {
                    this.MasterLockListBu = new List<BEMasterLock>();
                    return true;
                }
            }

            BusinessEntityResult<List<BEMasterLock>> result = null;

            // targetType is what is queried; the requested type still decides the property the
            // result is stored in.
            result = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(targetType);

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            // Stores by the requested type, not by targetType, so MasterLockList can hold kmk
            // locks when departments are not managed.
            switch (type)
            {
                case MasterLockItemType.Kmk:
                    this.MasterLockListKmk = result.Target;
                    break;
                case MasterLockItemType.Bu:
                    this.MasterLockListBu = result.Target;
                    break;
                case MasterLockItemType.All:
                    this.MasterLockList = result.Target;
                    break;
            }

            return true;
        }

        /// <summary>
        /// 試算表ヘッダ情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveTrialBalanceHeader()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (this.TrialBalanceHeader != null) return true;

            // Reads the header named by TrialBalanceHeaderId; the result is stored without a count
            // or null check.
            BusinessEntityWithLockResult<BETrialBalanceHeader> aaaHojoResult
                = BCFactory.Instance.CreateBCTrialBalancePattern()
                      .GetHeader(condition.TrialBalanceHeaderId, false);  // 排他「なし」で取得

            if (aaaHojoResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(aaaHojoResult.ErrorCode, aaaHojoResult.ErrorMessage);

                return false;
            }
            this.TrialBalanceHeader = aaaHojoResult.Target;

            return true;
        }

        /// <summary>
        /// 財務諸表 帳票情報、 項目編集情報、 注記情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveFinancialStatementsPattern()
        {
            //---------------------------
            // 注記取得
            //---------------------------
            if ((this.FinancialStatementsCondition.SheetTypeFlags & OutputSheetTypeFlags.BalanceSheetNotes) > 0)
            {
                // 注記は、貸借対照表のみ対象。
                if (!this.RetrieveFinancialStatementsNotes()) return false;
            }
            else
            {
                // Without the notes flag the notes list is set to an empty list, replacing any
                // earlier value, so later code can iterate it safely.
                this.FinancialStatementsNotesList = new List<BEFinancialStatementsNotes>();
            }

            //---------------------------
            // 検索条件
            //---------------------------
            BEAccCondition accReportCondition = this.Condition as BEAccCondition;

            // One condition object is shared by the layout and edit lookups, so both read the same
            // header, paper types and report type.
            BEFinancialStatementsLayoutAndEditCondition findCondition
                = new BEFinancialStatementsLayoutAndEditCondition()
                {
                    FinancialStatementsHeaderId = accReportCondition.KSHeaderId,
                    PaperTypeCollection = AxisTool.GetPaperTypeList(this.FinancialStatementsCondition.SheetTypeFlags),
                    PaperTypeOperator = WhereQueryOperator.In,
                    ReportType = (this.FinancialStatementsCondition.BookType == BookType.XBRL) ? this.GetXBRLBookType() : this.FinancialStatementsCondition.BookType,
                };

            // The && chain stops at the first false, so the edit list and header are loaded only
            // after the layout list succeeded, and in that order.
            return this.RetrieveFinancialStatementsLayoutList(findCondition)
                && this.RetrieveFinancialStatementsEditList(findCondition)
                && this.RetrieveFinancialStatementsHeader();
        }

        /// <summary>
        /// Report type used in place of BookType.XBRL: Single when the application type is Corp,
        /// SmallShop for any other type.
        /// </summary>
        public BookType GetXBRLBookType()
        {
            return (ApplicationInfo.Type == ApplicationType.Corp)
                ? BookType.Single        //XBRLは単一
                : BookType.SmallShop;    //XBRLはなし
        }

        #region 財務諸表情報の取得

        /// <summary>
        /// Header for the KSHeaderId in the request condition; called last by
        /// RetrieveFinancialStatementsPattern.
        /// </summary>
        private bool RetrieveFinancialStatementsHeader()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (this.FinancialStatementsHeader != null) return true;

            BusinessEntityWithLockResult<BEFinancialStatementsHeader> result
                = BCFactory.Instance.CreateBCFinancialStatementsPattern()
                      .GetHeader(condition.KSHeaderId, false);  // 排他「なし」で取得

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            this.FinancialStatementsHeader = result.Target;

            return true;
        }

        /// <summary>
        /// Any list, empty included, is accepted; only an error status fails.
        /// </summary>
        private bool RetrieveFinancialStatementsLayoutList(BEFinancialStatementsLayoutAndEditCondition findCondition)
        {
            if (this.FinancialStatementsLayoutList == null)
            {
                BusinessEntityResult<List<BEFinancialStatementsLayout>> layoutResult
                    = BCFactory.Instance.CreateBCFinancialStatementsPattern()
                          .FindLayout(findCondition);

                if (layoutResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(layoutResult.ErrorCode, layoutResult.ErrorMessage);

                    return false;
                }
                this.FinancialStatementsLayoutList = layoutResult.Target;
            }

            return true;
        }
        /// <summary>
        /// Uses the internal pattern component; like the layout list, an empty result is accepted.
        /// </summary>
        private bool RetrieveFinancialStatementsEditList(BEFinancialStatementsLayoutAndEditCondition findCondition)
        {
            if (this.FinancialStatementsEditList == null)
            {
                BusinessEntityResult<List<BEFinancialStatementsEdit>> editResult
                    = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal()
                          .FindEdit_Internal(findCondition);

                if (editResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(editResult.ErrorCode, editResult.ErrorMessage);

                    return false;
                }
                this.FinancialStatementsEditList = editResult.Target;
            }

            return true;
        }
        /// <summary>
        /// Only called when the notes flag is set; the query filters by header id alone, with no
        /// paper or report type.
        /// </summary>
        private bool RetrieveFinancialStatementsNotes()
        {
            if (this.FinancialStatementsNotesList == null)
            {
                BEAccCondition accReportCondition = this.Condition as BEAccCondition;

                BEFinancialStatementsLayoutAndEditCondition findCondition
                    = new BEFinancialStatementsLayoutAndEditCondition();

                findCondition.FinancialStatementsHeaderId = accReportCondition.KSHeaderId;

                BusinessEntityResult<List<BEFinancialStatementsNotes>> notesResult
                    = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal()
                          .FindNote_Internal(findCondition);

                if (notesResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(notesResult.ErrorCode, notesResult.ErrorMessage);

                    return false;
                }

                // Unless every note is wanted, notes whose DisplayMode is false are removed from
                // the result list in place before it is stored.
                if (!this.FinancialStatementsCondition.IsAllNotes)
                {
                    notesResult.Target.RemoveAll(delegate(BEFinancialStatementsNotes item)
                    {
                        return !item.DisplayMode;
                    });
                }

                this.FinancialStatementsNotesList = notesResult.Target;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// キャッシュフロー計算書 ヘッダ情報を取得
        /// </summary>
        public bool RetrieveCashFlowHeader()
        {
            if (this.CashFlowHeader != null) return true;

            // Header id is fixed, so the request condition plays no part here.
            BusinessEntityWithLockResult<BECashFlowHeader> result
                = BCFactory.Instance.CreateBCCashFlowPattern()
                      .GetHeader(1, false);             // 常に固定値

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            this.CashFlowHeader = result.Target;

            return true;
        }

        /// <summary>
        /// 財務活動計算書 ヘッダ情報を取得
        /// </summary>
        public bool RetrieveFinancingHeader()
        {
            if (this.FinancingHeader != null) return true;

            // Same pattern as the cash flow header, also with a fixed id.
            BusinessEntityWithLockResult<BEFinancingHeader> result
                = BCFactory.Instance.CreateBCFinancingPattern()
                      .GetHeader(1, false);             // 常に固定値

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            this.FinancingHeader = result.Target;

            return true;
        }

        /// <summary>
        /// 決算整理パターン仕様情報を取得
        /// </summary> 
        /// <returns></returns>
        public bool RetrieveFinancialDeliverablesPattern()
        {
            if (this.FinancialDeliverablesPattern != null) return true;

            BEAccCondition condition = this.Condition as BEAccCondition;
            // Failure is reported through SetAccConstraintError with the whole result, like
            // RetrieveComp.
            BusinessEntityWithLockResult<BEMcaFinancialDeliverablesPattern> logicResult
                = BCFactory.Instance.CreateBCMcaFinancialDeliverablesPattern().Get(condition.McaFinancialDeliverablesPattern, false); // ロック: 無し

            if (logicResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(logicResult);

                return false;
            }
            this.FinancialDeliverablesPattern = logicResult.Target;

            return true;
        }

        /// <summary>
        /// 会社管理情報を取得
        /// </summary> 
        public bool RetrieveXComp()
        {
            // Besides XComp, this fills Comp from XComp.Comp, replacing any company already on the
            // context.
            if (this.XComp != null) return true;

            BusinessEntityResult<BEXComp> result
                = BCFactory.Instance.CreateBPXComp().GetCache();
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.XComp = result.Target;
            this.Comp = result.Target.Comp;
            BPContext context = CallContextAccessor.GetBPContext();
            // Also writes that company into the company cache tool, so a later RetrieveComp in the
            // same BPContext returns it without a query.
            CacheToolFactory.CreateCompCacheTool().Set(this.Comp, context, false);
            return true;
        }

        /// <summary>
        /// 当期、前期情報を取得
        /// </summary> 
        /// <returns></returns>
        public bool RetrievePastCompTerm()
        {
            // The cache check also needs a non-empty list, so an empty result is queried again on
            // every call.
            if (this.PastCompTermList != null && this.PastCompTermList.Count > 0) return true;

            // Asks for the current term and the term one year before, combined with Or.
            List<YearBefore> yearBeforeList = new List<YearBefore> { YearBefore.Current, YearBefore.Before1Year };

            BusinessEntityResult<List<BEPastCompTerm>> result
                = BCFactory.Instance.CreateBCPastCompTerm().Find(new BEPastCompTermCondition()
                {
                    YearBeforeCollection = yearBeforeList,
                    YearBeforeOperator = WhereQueryOperator.Or
                });
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.PastCompTermList = result.Target;
            return true;
        }

        /// <summary>
        /// 科目リスト情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveKmkList(int pattern, bool useMode)
        {
            // KmkList is shared with both RetrieveKmkList_InCollection overloads, so if any of
            // them filled it first, pattern and useMode are ignored here.
            if (this.KmkList != null) return true;

            BusinessEntityResult<List<BEKmk>> kmkResult;
            kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
            {
                Pattern = pattern,
                UseMode = useMode,
                ByCache = true
            });

            if (kmkResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkResult.ErrorCode, kmkResult.ErrorMessage);

                return false;
            }
            // An empty kmk list counts as failure, with no error recorded.
            if (kmkResult.Target.Count == 0)
                return false;

            this.KmkList = kmkResult.Target;

            return true;
        }

        /// <summary>
        /// 科目補助グループリスト情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveKmkAttributeGroupList(int pattern)
        {
            // Once filled, the list is reused whatever pattern is passed; an empty result fails.
            if (this.KmkAttributeGroupList != null) return true;

            BusinessEntityResult<List<BEKmkAttributeGroup>> kmkResult;
            kmkResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition()
            {
                Pattern = pattern,
                ByCache = true
            });

            if (kmkResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkResult.ErrorCode, kmkResult.ErrorMessage);

                return false;
            }
            if (kmkResult.Target.Count == 0)
                return false;

            this.KmkAttributeGroupList = kmkResult.Target;

            return true;
        }

        /// <summary>
        /// 試算表部門合算情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveValuationOut(BookType bookType)
        {
            // The bookType argument is ignored once ValuationOut is filled; exactly one row must
            // match.
            if (this.ValuationOut != null) return true;

            BusinessEntityResult<List<BEValuationOut>> result
                = BCFactory.Instance.CreateBCValuationOut().Find(new BEValuationOutCondition()
                {
                    BookType = bookType
                });

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            if (result.Target.Count != 1)
                return false;

            this.ValuationOut = result.Target[0];

            return true;
        }

        /// <summary>
        /// 試算表レイアウトリスト情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveTrialBalanceLayoutList(BETrialBalanceLayoutAndEditCondition beCondition)
        {
            // Layout rows are required: an empty result returns false.
            if (this.TrialBalanceLayoutList != null) return true;

            BusinessEntityResult<List<BETrialBalanceLayout>> layoutResult
                = BCFactory.Instance.CreateBCTrialBalancePattern()
                      .FindLayout(beCondition);

            if (layoutResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(layoutResult.ErrorCode, layoutResult.ErrorMessage);

                return false;
            }
            if (layoutResult.Target.Count == 0)
                return false;

            this.TrialBalanceLayoutList = layoutResult.Target;

            return true;
        }

        /// <summary>
        /// 試算表項目編集リスト情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveTrialBalanceEditList(BETrialBalanceLayoutAndEditCondition beCondition)
        {
            // 補助区分が含まれていなかった場合、0件も有効
            if (this.TrialBalanceEditList != null) return true;

            // Unlike the layout list, zero edit rows is valid and returns true.
            BusinessEntityResult<List<BETrialBalanceEdit>> edittResult
                = BCFactory.Instance.CreateBCTrialBalancePatternInternal()
                      .FindEdit_Internal(beCondition);

            if (edittResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(edittResult.ErrorCode, edittResult.ErrorMessage);

                return false;
            }
            // Empty results are replaced by a new empty list, so the property is non-null after
            // any success.
            this.TrialBalanceEditList = (edittResult.Target.Count == 0)
                                        ? new List<BETrialBalanceEdit>()
                                        : edittResult.Target;
            return true;
        }

        /// <summary>
        /// データベースの照合順序データベース形式を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveDatabaseCollation()
        {
            // Stores BusinessValue without consulting a status, and the method always returns
            // true.
            BusinessResult<DatabaseCollationType> tempResult
                = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);

            this.CollationType = tempResult.BusinessValue;

            return true;
        }

        /// <summary>
        /// 部門のリスト情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveBuList()
        {
            // Loads every department; shares BuList with RetrieveBuList_InCollection, so whichever
            // runs first decides the content.
            if (this.BuList != null) return true;

            BusinessEntityResult<List<BEBu>> buResult
                = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { ByCache = true });

            if (buResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(buResult.ErrorCode, buResult.ErrorMessage);

                return false;
            }
            // An empty department list is treated as failure without an error.
            if (buResult.Target.Count == 0)
                return false;

            this.BuList = buResult.Target;

            return true;
        }
        /// <summary>
        /// 部グループマスタのリスト情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveBuGroupList()
        {
            // Loads every department group; an empty list returns false.
            if (this.BuGroupList != null) return true;

            BusinessEntityResult<List<BEBuGroup>> buResult

                = BCFactory.Instance.CreateBCBuGroup().Find(new BEBuGroupCondition() { ByCache = true });

            if (buResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(buResult.ErrorCode, buResult.ErrorMessage);

                return false;
            }
            if (buResult.Target.Count == 0)
                return false;

            this.BuGroupList = buResult.Target;

            return true;
        }

        /// <summary>
        /// 外貨通貨情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveForeignCurrency()
        {
            // The id comes from the ForeignCurrency field of the condition; the query is not
            // marked ByCache, and exactly one row must match.
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (this.ForeignCurrency != null) return true;

            BusinessEntityResult<List<BEForeignCurrency>> result
                = BCFactory.Instance.CreateBCForeignCurrency()
                      .Find(new BEForeignCurrencyCondition() { Id = condition.ForeignCurrency });

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }
            if (result.Target.Count != 1)
                return false;

            this.ForeignCurrency = result.Target[0];

            return true;
        }

        /// <summary>
        /// 置換パターン情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveExchangePattern()
        {
            if (this.ExchangePattern != null) return true;

            BEAccCondition condition = this.Condition as BEAccCondition;
            BusinessEntityResult<List<BEExchangePattern>> result
                = BCFactory.Instance.CreateBCExchangePattern()
                                .Find(new BEExchangePatternCondition() { Id = condition.ExchangePattern });

            if (result.Status == BusinessStatus.Error)
            {
                // Only the part of ErrorCode after its first eight characters is recorded, and the
                // full result is kept as InnerResult.
                this.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;

                return false;
            }
            // Zero or several matches return false without an error.
            if (result.Target.Count != 1)
                return false;

            this.ExchangePattern = result.Target[0];

            return true;
        }

        /// <summary>
        /// 外貨通貨のリスト情報を取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveForeignCurrencyList()
        {
            // Loads all foreign currencies with an empty condition; shares ForeignCurrencyList
            // with the InCollection variant, and an empty list is accepted.
            if (this.ForeignCurrencyList != null) return true;

            BusinessEntityResult<List<BEForeignCurrency>> result
                = BCFactory.Instance.CreateBCForeignCurrency().Find(new BEForeignCurrencyCondition());

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                return false;
            }

            this.ForeignCurrencyList = result.Target;

            return true;
        }

        /// <summary>
        /// 科目情報のリストを取得（科目ID：複数指定）
        /// </summary>
        /// <returns></returns>
        public bool RetrieveKmkList_InCollection()
        {
            // Loads the kmks listed in the condition's KmkList in blocks of 900, using the
            // company's default attribute pattern and UseMode true.
            if (this.KmkList != null)
                return true;

            // 会社情報が取得できない場合
            if (!this.RetrieveComp())
                return false;

            BEAccCondition condition = this.Condition as BEAccCondition;
            this.KmkList = new List<BEKmk>();

            int index = 0;
            while (index < condition.KmkList.Count)
            {
                List<int> tempList = null;
                // Same block split as the transfer loop: example, 1000 ids give a block of 900
                // then one of 100.
                if (index + 900 >= condition.KmkList.Count)
                    tempList = condition.KmkList.GetRange(index, condition.KmkList.Count - index);
                else
                    tempList = condition.KmkList.GetRange(index, 900);

                BusinessEntityResult<List<BEKmk>> kmkResult
                    = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                    {
                        Pattern = this.Comp.DefaultKmkAttributePattern,
                        UseMode = true,
                        IdCollection = tempList,
                        IdOperator = WhereQueryOperator.In,
                        ByCache = true
                    });

                if (kmkResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(kmkResult.ErrorCode, kmkResult.ErrorMessage);

                    return false;
                }

                index += 900;
                // Every block must return exactly as many kmks as ids requested; otherwise false
                // is returned with no error.
                if (kmkResult.Target.Count != tempList.Count)
                    return false;

                //検索結果を追加
                this.KmkList.AddRange(kmkResult.Target);
            }

            return true;
        }

        /// <summary>
        /// 外貨通貨リストを取得
        /// </summary>
        /// <returns></returns>
        public bool RetrieveForeignCurrencyList_InCollection()
        {
            // Loads the currencies listed in the condition's ForeignCurrencyList in blocks of
            // 2000, without ByCache.
            if (this.ForeignCurrencyList != null)
                return true;

            BEAccCondition condition = this.Condition as BEAccCondition;
            this.ForeignCurrencyList = new List<BEForeignCurrency>();

            int index = 0;
            while (index < condition.ForeignCurrencyList.Count)
            {
                List<int> tempList = null;
                // Example: 4500 ids give blocks of 2000, 2000 and 500, because at index 4000 the
                // sum 6000 is at least 4500.
                if (index + 2000 >= condition.ForeignCurrencyList.Count)
                    tempList = condition.ForeignCurrencyList.GetRange(index, condition.ForeignCurrencyList.Count - index);
                else
                    tempList = condition.ForeignCurrencyList.GetRange(index, 2000);

                BusinessEntityResult<List<BEForeignCurrency>> result
                    = BCFactory.Instance.CreateBCForeignCurrency()
                          .Find(new BEForeignCurrencyCondition()
                          {
                              IdCollection = tempList,
                              IdOperator = WhereQueryOperator.In
                          });

                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);

                    return false;
                }

                index += 2000;
                // A block whose row count differs from its id count ends the method with false and
                // no error.
                if (result.Target.Count != tempList.Count)
                    return false;

                //検索結果を追加
                this.ForeignCurrencyList.AddRange(result.Target);
            }

            return true;
        }

        /// <summary>
        /// 財務諸表 ｷｬｯｼｭﾌﾛｰ項目配置情報を取得
        /// </summary>  
        /// <returns></returns>
        public bool RetrieveCashFlowItem()
        {
            // The item id comes from the CashFlowItem field of the condition; zero matches still
            // return true with the property null.
            if (this.CashFlowItem != null) return true;

            //---------------------------
            // 条件
            //---------------------------
            BEAccCondition condition = this.Condition as BEAccCondition;

            BECashFlowItemCondition findCondition = new BECashFlowItemCondition();
            findCondition.Id = condition.CashFlowItem;

            //---------------------------
            // ｷｬｯｼｭﾌﾛｰ計算書 項目情報を取得
            //---------------------------
            BusinessEntityResult<List<BECashFlowItem>> result
                = BCFactory.Instance.CreateBCCashFlowItem().Find(findCondition);

            if (result.Status == BusinessStatus.Error)
            {
                // Error handling matches RetrieveExchangePattern: the trimmed code is recorded and
                // the full result becomes InnerResult.
                this.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;

                return false;
            }
            if (result.Target.Count > 0)
                this.CashFlowItem = result.Target[0];

            return true;
        }

        /// <summary>
        /// 財務諸表 財務活動計算書 項目情報を取得
        /// </summary>  
        /// <returns></returns>
        public bool RetrieveFinancingItem()
        {
            // Same pattern as RetrieveCashFlowItem, using the FinancingItem id from the condition.
            if (this.FinancingItem != null) return true;

            //---------------------------
            // 条件
            //---------------------------
            BEAccCondition condition = this.Condition as BEAccCondition;

            BEFinancingItemCondition findCondition = new BEFinancingItemCondition();
            findCondition.Id = condition.FinancingItem;

            //---------------------------
            // 財務活動計算書 項目情報を取得
            //---------------------------
            BusinessEntityResult<List<BEFinancingItem>> result
                = BCFactory.Instance.CreateBCFinancingItem().Find(findCondition);

            if (result.Status == BusinessStatus.Error)
            {
                // Records the error code without its first eight characters and keeps the full
                // result as InnerResult.
                this.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;

                return false;
            }
            if (result.Target.Count > 0)
                this.FinancingItem = result.Target[0];

            return true;
        }

        /// <summary>
        /// 科目情報を取得（科目IDリスト指定）
        /// </summary> 
        /// <param name="kmkIdList">科目IDリスト</param>
        /// <returns></returns>
        public bool RetrieveKmkList_InCollection(List<int> kmkIdList)
        {
            // Ids come from the argument rather than the condition; an empty list leaves an empty
            // KmkList and returns true.
            if (this.KmkList != null)
                return true;

            this.KmkList = new List<BEKmk>();
            if (kmkIdList.Count == 0)
                return true;

            // The ids are split with BlockMaxCount as the block size, so the size depends on
            // IsSaaS.
            List<IEnumerable<int>> blockList = DACommonTool.SplitCollection<int>(
                                            kmkIdList, this.BlockMaxCount).ToList();
            // Does not load the company; without one, pattern 0 is used for every block.
            int pattern = (this.Comp == null) ? 0 : this.Comp.DefaultKmkAttributePattern;

            // Exists stops at the first block whose lambda returns true, meaning failure, and the
            // method returns the negation. It returns true only after every block has added its
            // rows.
            return !blockList.Exists(idBlock =>
            {
                BusinessEntityResult<List<BEKmk>> result
                    = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                    {
                        IdCollection = idBlock.ToList(),
                        IdOperator = WhereQueryOperator.In,
                        ByCache = true,
                        Pattern = pattern
                    });

                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                    // On failure KmkList is reset to null, so a later call starts the whole load
                    // again instead of returning a partial list.
                    this.KmkList = null;
                    return true;
                }
                // Only an empty block fails; a block returning fewer rows than ids is still added.
                if (result.Target.Count == 0)
                {
                    this.KmkList = null;
                    return true;
                }

                this.KmkList.AddRange(result.Target);

                return false;
            });
        }

        /// <summary>
        /// 補助情報を取得
        /// </summary> 
        /// <param name="hojoIdList">補助IDリスト</param>
        /// <returns></returns>
        public bool RetrieveHojoList_InCollection(List<int> hojoIdList)
        {
            // Loads simple hojo rows for the given ids in BlockMaxCount blocks, using the same
            // stop-on-first-failure scheme as the kmk overload.
            if (this.HojoList != null)
                return true;

            this.HojoList = new List<BEHojoSimple>(); ;
            if (hojoIdList.Count == 0)
                return true;

            List<IEnumerable<int>> blockList = DACommonTool.SplitCollection<int>(
                                            hojoIdList, this.BlockMaxCount).ToList();

            return !blockList.Exists(idBlock =>
            {
                BusinessEntityResult<List<BEHojoSimple>> result
                    = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition()
                    {
                        IdCollection = idBlock.ToList(),
                        IdOperator = WhereQueryOperator.In,
                        ByCache = true
                    });

                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                    // Resetting to null on error or an empty block means the next call queries
                    // again.
                    this.HojoList = null;
                    return true;
                }
                if (result.Target.Count == 0)
                {
                    this.HojoList = null;
                    return true;
                }

                this.HojoList.AddRange(result.Target);

                return false;
            });
        }

        /// <summary>
        /// 部門のリスト情報を取得（ID：複数指定）
        /// </summary>
        /// <returns></returns>
        public bool RetrieveBuList_InCollection()
        {
            if (this.BuList != null)
                return true;

            BEAccCondition condition = this.Condition as BEAccCondition;
            this.BuList = new List<BEBu>();

            // A null or empty id list in the condition gives an empty BuList and true.
            if (condition.BuList == null || condition.BuList.Count == 0)
                return true;

            List<IEnumerable<int>> blockList = DACommonTool.SplitCollection<int>(
                                            condition.BuList, this.BlockMaxCount).ToList();

            // Blocks are read in order until one fails; a failing block sets BuList back to null
            // and makes the method return false.
            return !blockList.Exists(idBlock =>
            {
                BusinessEntityResult<List<BEBu>> buResult
                    = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition()
                    {
                        IdCollection = idBlock.ToList(),
                        IdOperator = WhereQueryOperator.In,
                        ByCache = true
                    });

                if (buResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(buResult.ErrorCode, buResult.ErrorMessage);
                    this.BuList = null;
                    return true;
                }
                if (buResult.Target.Count == 0)
                {
                    this.BuList = null;
                    return true;
                }

                this.BuList.AddRange(buResult.Target);

                return false;
            });
        }

        /// <summary>
        /// Fills every trial balance master through RetrieveAxisRelationMaster, then asks the
        /// internal trial balance component for the axis list.
        /// </summary>
        public BusinessEntityResult<List<BETrialBalanceAxis>> RetrieveTrialBalanceAxisList(List<PaperType> paperTypeList)
        {
            if (!this.RetrieveAxisRelationMaster(paperTypeList))
                return (BusinessEntityResult<List<BETrialBalanceAxis>>)this.BusinessResult;

            BETrialBalanceAxisCondition axisCondition = this.CreateAxisCondition();

            return BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(axisCondition);
        }

        /// <summary>
        /// Builds the axis query from the already loaded properties and throws
        /// InvalidOperationException if any of the seven is still null.
        /// </summary>
        private BETrialBalanceAxisCondition CreateAxisCondition()
        {
            if (this.TrialBalanceHeader == null
                    || this.TrialBalanceLayoutList == null
                    || this.TrialBalanceEditList == null
                    || this.ValuationOut == null
                    || this.KmkList == null
                    || this.KmkAttributeGroupList == null
                    || this.Comp == null)
                throw ExceptionFactory.CreateInvalidOperationException(string.Empty);

            BEAccCondition condition = this.CastToAccCondition();

            BETrialBalanceAxisCondition axisCondition = new BETrialBalanceAxisCondition()
            {
                Header = this.TrialBalanceHeader,
                LayoutList = this.TrialBalanceLayoutList,
                EditList = this.TrialBalanceEditList,
                ValuationOut = this.ValuationOut,
                KmkList = this.KmkList,
                KmkAttributeGroupList = this.KmkAttributeGroupList,
                Comp = this.Comp,
                Option = AxisOptionFlags.CompCode
            };

            // CompCode is always set; IsIgnoreEdit is added with |= when the request condition
            // asks to ignore edits.
            if (condition.IsIgnoreEdit)
                axisCondition.Option |= AxisOptionFlags.IsIgnoreEdit;

            return axisCondition;
        }

        /// <summary>
        /// The header is loaded first because its Id and Pattern feed the other lookups, which then
        /// run in order and stop at the first false.
        /// </summary>
        private bool RetrieveAxisRelationMaster(List<PaperType> paperTypeList)
        {
            if (!this.RetrieveTrialBalanceHeader())
                return false;

            BETrialBalanceLayoutAndEditCondition layoutAndEditCondition
                = this.CreateTrialBalanceLayoutAndEditCondition(this.TrialBalanceHeader.Id, paperTypeList);

            // 会社情報、試算表項目編集情報、試算表レイアウト情報を取得
            if (!this.RetrieveComp()
                    || !this.RetrieveTrialBalanceLayoutList(layoutAndEditCondition)
                    || !this.RetrieveTrialBalanceEditList(layoutAndEditCondition)
                    || !this.RetrieveValuationOut(BookType.Standard)
                    || !this.RetrieveKmkList(this.TrialBalanceHeader.Pattern, true)
                    || !this.RetrieveKmkAttributeGroupList(this.TrialBalanceHeader.Pattern))
                return false;

            return true;
        }

        /// <summary>
        /// Filters layout and edit rows by the header id and by any of the given paper types.
        /// </summary>
        private BETrialBalanceLayoutAndEditCondition CreateTrialBalanceLayoutAndEditCondition(int trialBalanceHeaderId, List<PaperType> paperTypeList)
        {
            return new BETrialBalanceLayoutAndEditCondition()
            {
                TrialBalanceHeaderId = trialBalanceHeaderId,
                PaperTypeCollection = paperTypeList,
                PaperTypeOperator = WhereQueryOperator.In
            };
        }


        #region キャスト

        /// <summary>
        /// Unlike the plain as-casts in the Retrieve methods, this throws InvalidOperationException
        /// when Condition is not a BEAccCondition.
        /// </summary>
        public BEAccCondition CastToAccCondition()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;
            if (condition == null)
                throw ExceptionFactory.CreateInvalidOperationException(string.Empty);

            return condition;
        }
        #endregion


        #region IRefMasterLock メンバ

        /// <summary>
        /// Explicit interface member that forwards to the inherited Condition, so a value set
        /// through IRefMasterLock is the one every Retrieve method reads.
        /// </summary>
        IBusinessEntityBase IRefMasterLock.Condition
        {
            get
            {
                return this.Condition;
            }
            set
            {
                this.Condition = value;
            }
        }

        #endregion
    }
}
