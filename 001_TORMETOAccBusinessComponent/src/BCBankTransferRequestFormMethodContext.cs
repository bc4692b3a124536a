/*
 * Holds the per-call state for the bank transfer request form report and reads journal IDs,
 * headers and details from either the logged-on data area or the company's previous-period area.
 * The Retrieve methods load the access user, the current and previous data areas and the
 * previous-area user into properties. The previous-area ones are cached after the first success.
 * One m_DataAccess instance, created with the context, serves both areas. Each previous-area
 * method opens a session, switches the call context's database to PreviousDataArea.Name and closes
 * the session in a finally block. RetrievePreviousDataArea must succeed before any previous-area
 * query or master-lock read, because those dereference PreviousDataArea.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 振込依頼書メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCBankTransferRequestFormMethodContext : BCReportMethodContext, IPreviousAndCurrentDataAreaMethodContext
    {
        #region 初期化

        /// <summary>
        /// データアクセスオブジェクト
        /// </summary>
        DABankTransferRequestForm m_DataAccess = DAFactory.Instance.CreateDABankTransferRequestForm();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCBankTransferRequestFormMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCBankTransferRequestFormMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 業務エンティティ名を取得します。
        /// </summary>
        public override string EntityName
        {
            // A fixed literal with no setter, returned by every instance.
            get { return "銀行振込依頼書"; }
        }
        
        /// <summary>
        /// 処理対象ユーザ
        /// </summary>
        public BECommonAreaUser AreaUser { get; set; }

        /// <summary>
        /// 処理対象ユーザが、伝票年度ユーザならば、その伝票年度ユーザを保持します。
        /// </summary>
        public BECommonAreaUser PreviousAreaUser { get; set; }

        /// <summary>
        /// 当期データ領域
        /// </summary>
        public BECommonDataArea CurrentDataArea { get; set; }

        /// <summary>
        /// 前期データ領域
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }
        
        #endregion

        #region データの取得

        /// <summary>
        /// アクセスユーザを取得します。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveAreaUser()
        {
            // The lookup key is the logged-on user id from the ambient BPContext, so the result
            // depends on who makes the call, not on any property of this context.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            BECommonAreaUserCondition userCondition = new BECommonAreaUserCondition();
            userCondition.UserId = bpContext.LogOnUserId;
            var retCommonAreaUser = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(userCondition);

            // On error, only the three characters starting at index 8 of the error code are passed
            // on, so the code must be at least 11 characters long. AreaUser is left unchanged and
            // false is returned.
            if (retCommonAreaUser.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(retCommonAreaUser.ErrorCode.Substring(8, 3), retCommonAreaUser.ErrorMessage);
                return false;
            }
            else
            {
                // Takes the first match without checking the count, so a successful Find must
                // return at least one user. Any further matches are ignored.
                this.AreaUser = retCommonAreaUser.Target[0];
            }

            return true;
        }

        /// <summary>
        /// 現在ログオン中のデータ領域を取得します。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveCurrentDataArea()
        {
            // Unlike the previous-area methods, this one has no cache check. It re-reads the area
            // on every call and overwrites CurrentDataArea.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Returns false without recording any error when no data area is logged on. Callers
            // see the failure only through the return value.
            if (string.IsNullOrEmpty(bpContext.LogOnDataArea))
            {
                return false;
            }
            // Passes default(DataAreaStatus) and false to the lookup. A null result yields false,
            // again with no error set and CurrentDataArea untouched.
            BECommonDataArea currentDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(bpContext.LogOnDataArea, default(DataAreaStatus), false);
            if (currentDataArea == null)
            {
                return false;
            }
            this.CurrentDataArea = currentDataArea;
            return true;
        }

        /// <summary>
        /// 前期データ領域を取得します。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrievePreviousDataArea()
        {
            // Once found, the previous area is reused, so repeated calls make no lookup.
            // PreviousDataArea must be cleared to force a re-read.
            if (this.PreviousDataArea != null)
            {
                return true;
            }

            // Comp must be loaded first because the previous area's name comes from
            // Comp.PreviousAreaName. A failure in RetrieveComp is returned straight back as false.
            if (!this.RetrieveComp())
            {
                return false;
            }
            // A null or empty PreviousAreaName leaves nothing to look up, so the method fails
            // without touching PreviousDataArea or recording an error.
            if (string.IsNullOrEmpty(this.Comp.PreviousAreaName))
            {
                return false;
            }
            // Here the status argument is null, not default(DataAreaStatus) as in
            // RetrieveCurrentDataArea. A null result again means false.
            BECommonDataArea currentDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(this.Comp.PreviousAreaName, null, false);
            if (currentDataArea == null)
            {
                return false;
            }
            this.PreviousDataArea = currentDataArea;
            return true;
        }

        /// <summary>
        /// 前期アクセスユーザを取得します。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrievePreviousAreaUser()
        {
            // Cached like PreviousDataArea: if a previous-area user is already stored, the method
            // returns true at once.
            if (this.PreviousAreaUser != null)
            {
                return true;
            }

            // Reads this.Comp without calling RetrieveComp, so Comp must already be loaded before
            // this method runs, for example by an earlier RetrievePreviousDataArea.
            BusinessEntityResult<BEAreaUser> retArea = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(this.Comp.PreviousAreaName);
            if (retArea.Status == BusinessStatus.Error)
            {
                // Same error-code slicing as RetrieveAreaUser: three characters from index 8, so
                // the code must be at least 11 characters long.
                this.SetConstraintError(retArea.ErrorCode.Substring(8, 3), retArea.ErrorMessage);
                return false;
            }
            else
            {
                // If Target is null, the cache check at the top will not hold it, and the next
                // call queries again.
                this.PreviousAreaUser = retArea.Target;
            }

            return true;
        }

        #endregion

        #region データ領域の切り替え

        /// <summary>
        /// 前期データ領域のマスタ排他リストを取得する。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool GetPreviousAreaMasterLock()
        {
            // PreviousDataAreaへの切替
            BPContext callContext = CallContextAccessor.GetBPContext();
            // This is the open, switch, read, close bracket that every previous-area method here
            // uses. The finally block closes the session even when ChangeDatabase or the lock read
            // throws.
            callContext.OpenSession();
            try
            {
                // PreviousDataArea must have been set by RetrievePreviousDataArea. Otherwise this
                // line throws before the lock list is read, though the finally block still runs.
                callContext.ChangeDatabase(this.PreviousDataArea.Name);

                // 指定したデータ入力単位でのマスタ排他チェック
                return this.RetrieveMasterLockList(MasterLockItemType.All);
            }
            finally
            {
                // The value from RetrieveMasterLockList is computed before this runs, so closing
                // the session does not change the result.
                callContext.CloseSession();
            }
        }
        #endregion

        #region データアクセス処理
        #region 振込依頼書一覧表のデータアクセス処理

        /// <summary>
        /// 指定条件の計上IDのリストを、現在ログオン中のデータ領域から取得します。
        /// </summary>
        /// <param name="condition">取得条件</param>
        /// <returns>計上IDの配列</returns>
        public List<Int32> SelectBankTransferIdList(BEBankTransferRequestFormCondition condition)
        {
            // No session is opened and no database is switched, so the query runs against whatever
            // area the call context already uses.
            return m_DataAccess.SelectBankTransferIdList(condition);
        }

        /// <summary>
        /// 指定条件の仕訳帳IDのリストを、現在ログオン中のデータ領域から取得します。
        /// </summary>
        /// <param name="beCondition">取得条件</param>
        /// <returns>仕訳帳IDリスト</returns>
        public List<BEJournalBookId> SelectIdListForThisArea(BEBankTransferRequestFormCondition beCondition)
        {
            // Writes PreviousArea = false into the caller's condition object, and the value stays
            // there after the call. Reusing one condition for both areas works only because each
            // method sets the flag itself.
            beCondition.PreviousArea = false;
            return m_DataAccess.SelectIdList(beCondition);
        }

        /// <summary>
        /// 指定条件の仕訳帳IDのリストを、前期データ領域から取得します。
        /// </summary>
        /// <param name="beCondition">取得条件</param>
        /// <returns>仕訳帳IDリスト</returns>
        public List<BEJournalBookId> SelectIdListForPreviousArea(BEBankTransferRequestFormCondition beCondition)
        {
            // The database switch to PreviousDataArea.Name happens inside the try, so CloseSession
            // in the finally runs on every exit, including when the switch fails.
            BPContext callContext = CallContextAccessor.GetBPContext();
            callContext.OpenSession();
            try
            {
                // データ領域の切替
                callContext.ChangeDatabase(this.PreviousDataArea.Name);

                // The flag is set on the caller's condition before the query. The same object
                // therefore carries PreviousArea = true afterwards.
                beCondition.PreviousArea = true;
                return m_DataAccess.SelectIdList(beCondition);
            }
            finally
            {
                callContext.CloseSession();
            }
        }

        /// <summary>
        /// 指定仕訳帳IDの仕訳伝票ヘッダ情報リストを、現在ログオン中のデータ領域から取得します。
        /// </summary>
        /// <param name="journalBookIdList">仕訳帳IDリスト</param>
        /// <returns>仕訳伝票ヘッダ情報配列</returns>
        public List<BEBankTransferRequestFormHeader> GetHeaderListForThisArea(List<BEJournalBookId> journalBookIdList)
        {
            // No database switch is made, so headers come from the area the call context is
            // already using.
            return m_DataAccess.GetHeaderList(journalBookIdList);
        }

        /// <summary>
        /// 指定仕訳帳IDの仕訳伝票明細情報リストを、現在ログオン中のデータ領域から取得します。
        /// </summary>
        /// <param name="journalBookIdList">仕訳帳IDリスト</param>
        /// <returns>仕訳伝票明細情報配列</returns>
        public List<BEBankTransferRequestFormDetail> GetDetailListForThisArea(List<BEJournalBookId> journalBookIdList)
        {
            // Same as the header read: the current database is used, with no session bracket.
            return m_DataAccess.GetDetailList(journalBookIdList);
        }

        /// <summary>
        /// 指定仕訳帳IDの仕訳伝票ヘッダ情報リストを、前期データ領域から取得します。
        /// </summary>
        /// <param name="journalBookIdList">仕訳帳IDリスト</param>
        /// <returns>仕訳伝票ヘッダ情報配列</returns>
        public List<BEBankTransferRequestFormHeader> GetHeaderListForPreviousArea(List<BEJournalBookId> journalBookIdList)
        {
            // Same open, switch, query, close sequence as SelectIdListForPreviousArea. The ID list
            // is passed through unchanged because there is no PreviousArea flag to set.
            BPContext callContext = CallContextAccessor.GetBPContext();
            callContext.OpenSession();
            try
            {
                // データ領域の切替
                callContext.ChangeDatabase(this.PreviousDataArea.Name);

                return m_DataAccess.GetHeaderList(journalBookIdList);
            }
            finally
            {
                callContext.CloseSession();
            }
        }

        /// <summary>
        /// 指定仕訳帳IDの仕訳伝票明細情報リストを、前期データ領域から取得します。
        /// </summary>
        /// <param name="journalBookIdList">仕訳帳IDリスト</param>
        /// <returns>仕訳伝票明細情報配列</returns>
        public List<BEBankTransferRequestFormDetail> GetDetailListForPreviousArea(List<BEJournalBookId> journalBookIdList)
        {
            // Mirrors GetHeaderListForPreviousArea for detail rows. It needs PreviousDataArea to
            // be loaded for the same reason.
            BPContext callContext = CallContextAccessor.GetBPContext();
            callContext.OpenSession();
            try
            {
                // データ領域の切替
                callContext.ChangeDatabase(this.PreviousDataArea.Name);

                return m_DataAccess.GetDetailList(journalBookIdList);
            }
            finally
            {
                callContext.CloseSession();
            }
        }

        /// <summary>
        /// 指定条件の仕訳帳IDのリストを、現在ログオン中のデータ領域から取得します。
        /// </summary>
        /// <param name="beCondition">取得条件</param>
        /// <returns>仕訳帳IDリスト</returns>
        public List<BEJournalBookId> SelectJournalBookIdListForThisArea(BEBankTransferRequestFormCondition beCondition)
        {
            // Same flag handling as SelectIdListForThisArea, but it calls the data access method
            // dedicated to the current area.
            beCondition.PreviousArea = false;
            return m_DataAccess.SelectJournalBookIdListForThisArea(beCondition);
        }

        /// <summary>
        /// 指定条件の仕訳帳IDのリストを、前期データ領域から取得します。
        /// </summary>
        /// <param name="beCondition">取得条件</param>
        /// <returns>仕訳帳IDリスト</returns>
        public List<BEJournalBookId> SelectJournalBookIdListForPreviousArea(BEBankTransferRequestFormCondition beCondition)
        {
            // Opens the session before the switch so that the finally block below always pairs it
            // with CloseSession.
            BPContext callContext = CallContextAccessor.GetBPContext();
            callContext.OpenSession();
            try
            {
                // データ領域の切替
                callContext.ChangeDatabase(this.PreviousDataArea.Name);

                // The flag is set to true and the previous-area data access method is used, so
                // both the database switch and the condition mark this query as the previous
                // period.
                beCondition.PreviousArea = true;
                return m_DataAccess.SelectJournalBookIdListForPreviousArea(beCondition);
            }
            finally
            {
                callContext.CloseSession();
            }
        }
        #endregion

        #endregion
    }
}
