/*
 * Handles company bank accounts, each stored as a bank account master record optionally paired
 * with one account-subject link record that holds three subject ids. Create, Modify and Erase each
 * build a BPXBankAccountMethodContext and run its constraints through CheckConstraints. Only after
 * those pass do they call the bank component and the link component in turn, returning at the
 * first error with the inner result attached. Find and Get read the same pair back: Find joins the
 * two lists on bank account id, and Get goes through the context's Retrieve. SyncCache and
 * ModifyConnectionItem_Internal forward to the same two components and then save the affected
 * accounts again.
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
    /// <summary>
    /// 会社口座 業務コンポーネントクラス
    /// </summary>
    [ExceptionContext("会社口座", "BPXBA", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    public class BPXBankAccount : ContextBoundObject, IBPXBankAccountInternal, IBPXBankAccount
    {
        /// <summary>
        /// 名称
        /// </summary>
        internal const string Info = "会社口座";
        /// <summary>
        /// エラーコード
        /// </summary>
        internal const string ErrCode = "BPXBA";
        /// <summary>
        /// 予期せぬエラーのエラーコード
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 作成処理の処理コード
        /// </summary>
        private const string MethodCode_Create = ErrCode + "010";
        /// <summary>
        /// 更新処理の処理コード
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";
        /// <summary>
        /// 削除処理の処理コード
        /// </summary>
        private const string MethodCode_Erase = ErrCode + "030";
        /// <summary>
        /// 検索処理の処理コード
        /// </summary>
        private const string MethodCode_Find = ErrCode + "050";
        /// <summary>
        /// 取得処理の処理コード
        /// </summary>
        private const string MethodCode_Get = ErrCode + "060";
        /// <summary>
        /// キャッシュ同期処理の処理コード
        /// </summary>
        private const string MethodCode_SyncCache = ErrCode + "120";
        /// <summary>
        /// 科目項目会計側更新処理の処理コード
        /// </summary>
        private const string MethodCode_ModifyConnectionItem = ErrCode + "521";

        /// <summary>
        /// 会社口座登録処理
        /// </summary>
        /// <param name="beXBankAccount">会社口座情報</param>
        /// <param name="bankCode">銀行マスタの銀行番号</param>
        /// <param name="branchName">銀行マスタの支店名</param>
        /// <param name="branchCode">銀行マスタの支店番号</param>
        /// <returns>BusinessEntityResult (BEXBankAccountInformation) [会社口座情報]</returns>
        /// <exception cref="SPException">業務エラー</exception>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<BEXBankAccountInformation> Create(BEXBankAccount beXBankAccount, string bankCode, string branchName, string branchCode)
        {
            // CheckConstraints later returns a result that is cast back to this generic type, so
            // the context must be built with a result of the same type.
            BusinessEntityResult<BEXBankAccountInformation> result = new BusinessEntityResult<BEXBankAccountInformation>();

            // 引数でnullを入れた項目を返却する会社口座情報クラスのために
            // 作成、更新用の引数の業務エンティティとは異なるものを用意する
            BEXBankAccountInformation target = new BEXBankAccountInformation();

            // The context carries the entity, the method code and the constraint list; its
            // HasSetKmkItem decides further down whether a link record is created.
            BPXBankAccountMethodContext _context = new BPXBankAccountMethodContext(result);

            _context.Target = beXBankAccount;

            // The method code BPXBA010 is the prefix of this method's error codes; joined with
            // ExpErrCode, the unexpected-error code becomes BPXBA010900, as the MethodException
            // attribute declares.
            _context.MethodCode = MethodCode_Create;

            _context.Constraints.Add(new ExceptionConstraintNotNull());

            _context.Constraints.Add(new ExceptionConstraintSpec());

            // No database write happens before the constraints pass; on error the result is
            // returned with nothing created.
            result = (BusinessEntityResult<BEXBankAccountInformation>)_context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 銀行口座マスタの作成
            BusinessEntityResult<BEBankAccountInformation> bankAccountResult
                = BCFactory.Instance.CreateBCBank().CreateAccount(
                beXBankAccount.BankAccount, bankCode, branchName, branchCode);

            // If the bank account master could not be created, no link record is attempted. The
            // bank component's code and message are copied so the caller sees the inner cause, and
            // the whole inner result is kept in InnerResult.
            if (bankAccountResult.Status == BusinessStatus.Error)
            {
                // 内部のエラーをセットする
                result.SetErrorInfo(bankAccountResult.ErrorCode, bankAccountResult.ErrorMessage);
                result.InnerResult = bankAccountResult;
                return result;
            }
            // A link record is created only when at least one of its three subject ids is
            // non-zero; otherwise the account is saved alone and the returned
            // BankAccountConnectionKmk is null.
            if (_context.HasSetKmkItem())
            {
                // 科目マスタの相手科目関連情報マスタの作成
                BEBankAccountConnectionKmk kmk = beXBankAccount.BankAccountConnectionKmk;
                // The id comes from the bank account just created, so the link can only be created
                // after it; the caller's link entity is changed in place here.
                kmk.BankAccountId = bankAccountResult.Target.BankAccount.Id;
                BusinessEntityResult<BEBankAccountConnectionKmk> kmkResult
                    = BCFactory.Instance.CreateBCBankAccountConnectionKmkInternal().Create_Internal(kmk);

                if (kmkResult.Status == BusinessStatus.Error)
                {
                    // 内部のエラーをセットする
                    result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                    result.InnerResult = kmkResult;
                    return result;
                }

                // The returned link is the entity from the link component, not the caller's input.
                target.BankAccountConnectionKmk = kmkResult.Target;
            }
            else
            {
                target.BankAccountConnectionKmk = null;
            }

            // For example, creating an account with subject ids 0, 0, 0 returns the new bank
            // account information with a null link, while BankAccountKmkId 12 returns both.
            target.BankAccountInformation = bankAccountResult.Target;
            result.Target = target;
            return result;
        }

        /// <summary>
        /// 会社口座更新処理
        /// </summary>
        /// <param name="beXBankAccount">会社口座情報</param>
        /// <returns>BusinessEntityResult(BEXBankAccount)[会社口座情報]</returns>
        /// <exception cref="SPException">業務エラー</exception>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<BEXBankAccount> Modify(BEXBankAccount beXBankAccount)
        {
            // Target is created up front because later steps assign its BankAccount and
            // BankAccountConnectionKmk properties directly.
            BusinessEntityResult<BEXBankAccount> result = new BusinessEntityResult<BEXBankAccount>() { Target = new BEXBankAccount() };

            BPXBankAccountMethodContext _context = new BPXBankAccountMethodContext(result);

            _context.MethodCode = MethodCode_Modify;

            _context.Target = beXBankAccount;

            // TargetId is set only when the entity and its bank account exist, so a null argument
            // reaches the not-null constraint instead of failing here.
            if (beXBankAccount != null && beXBankAccount.BankAccount != null)
            {
                _context.TargetId = beXBankAccount.BankAccount.Id;
            }

            _context.Constraints.Add(new ExceptionConstraintNotNull());

            _context.Constraints.Add(new ExceptionConstraintSpec());

            // The lock constraint follows the validity checks, and the update constraint follows
            // the lock; Unlock at the end releases it after a successful run.
            _context.Constraints.Add(new ConstraintBeginLock());

            _context.Constraints.Add(new ConstraintUpdateXBankAccount());

            result = (BusinessEntityResult<BEXBankAccount>)_context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 銀行口座マスタの更新
            BusinessEntityResult<BEBankAccount> bankAccountResult
                = BCFactory.Instance.CreateBCBank().ModifyAccount(beXBankAccount.BankAccount);
            // A failed bank account update stops the method before any link record is touched.
            if (bankAccountResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bankAccountResult.ErrorCode, bankAccountResult.ErrorMessage);
                result.InnerResult = bankAccountResult;
                return result;
            }

            // The stored bank account from the bank component replaces the empty one in Target.
            result.Target.BankAccount = bankAccountResult.Target;

            // 科目マスタの相手科目関連情報マスタの存在チェック
            BusinessEntityResult<List<BEBankAccountConnectionKmk>> bankAccountConnectionKmkResult
                = BCFactory.Instance.CreateBCBankAccountConnectionKmk()
                .Find(new BEBankAccountConnectionKmkCondition()
                {
                    BankAccountId = beXBankAccount.BankAccount.Id
                });

            // The stored link is looked up by bank account id, not taken from the input, because
            // the input's link may be missing or have every subject id cleared.
            if (bankAccountConnectionKmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bankAccountConnectionKmkResult.ErrorCode, bankAccountConnectionKmkResult.ErrorMessage);
                result.InnerResult = bankAccountConnectionKmkResult;
                return result;
            }

            BEBankAccountConnectionKmk bankAccountConnectionKmk = null;
            // Only the first record is used; a null or empty list means the account has no link
            // yet.
            if (bankAccountConnectionKmkResult.Target != null
                && bankAccountConnectionKmkResult.Target.Count > 0)
            {
                bankAccountConnectionKmk = bankAccountConnectionKmkResult.Target[0];
            }

            // Four cases follow. No stored link with subjects set creates one, and no stored link
            // with none set does nothing. A stored link with subjects set is modified, and a
            // stored link whose incoming subjects are all zero is erased.
            if (bankAccountConnectionKmk == null)
            {

                // When nothing is stored and nothing is set, the link stays absent and
                // Target.BankAccountConnectionKmk is left as it is.
                if (_context.HasSetKmkItem())
                {
                    // 作成処理を呼び出す
                    BusinessEntityResult<BEBankAccountConnectionKmk> kmkResult
                      = BCFactory.Instance.CreateBCBankAccountConnectionKmkInternal().Create_Internal(beXBankAccount.BankAccountConnectionKmk);

                    if (kmkResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                        result.InnerResult = kmkResult;
                        return result;
                    }

                    result.Target.BankAccountConnectionKmk = kmkResult.Target;
                }
            }
            else
            {
                // 科目マスタの相手科目関連情報マスタの更新 科目のうちどれかにチェックが入っている
                if (_context.HasSetKmkItem())
                {
                    // Modify_Internal receives the caller's link entity as sent.
                    BusinessEntityResult<BEBankAccountConnectionKmk> kmkResult
                       = BCFactory.Instance.CreateBCBankAccountConnectionKmkInternal().Modify_Internal(beXBankAccount.BankAccountConnectionKmk);
                    if (kmkResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                        result.InnerResult = kmkResult;
                        return result;
                    }

                    result.Target.BankAccountConnectionKmk = kmkResult.Target;
                }
                else
                {
                    // 削除処理
                    BEXBankAccount source
                        = _context.Source as BEXBankAccount;

                    // The stored link from _context.Source is erased, not the incoming one, whose
                    // subject ids are all zero. For example, stored ids 12, 0, 0 with incoming 0,
                    // 0, 0 erase the record and return a null link.
                    BusinessResult kmkResult
                     = BCFactory.Instance.CreateBCBankAccountConnectionKmkInternal().Erase_Internal(source.BankAccountConnectionKmk);
                    if (kmkResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                        result.InnerResult = kmkResult;
                        return result;
                    }
                    result.Target.BankAccountConnectionKmk = null;
                }
            }
            // Unlock is reached only after every step above has succeeded.
            _context.Unlock();

            return result;
        }

        /// <summary>
        /// 会社口座削除処理
        /// </summary>
        /// <param name="beXBankAccount">会社口座情報</param>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessResult Erase(BEXBankAccount beXBankAccount)
        {
            // Dependent records are removed before the bank account itself: first the link record,
            // then the deposit and withdrawal account settings, then the bank account master.
            BusinessResult result = new BusinessResult();

            BPXBankAccountMethodContext _context = new BPXBankAccountMethodContext(result);

            _context.MethodCode = MethodCode_Erase;

            _context.Target = beXBankAccount;

            // As in Modify, TargetId is set only when both the entity and its bank account are
            // present.
            if (beXBankAccount != null && beXBankAccount.BankAccount != null)
            {
                _context.TargetId = beXBankAccount.BankAccount.Id;
            }

            _context.Constraints.Add(new ExceptionConstraintNotNull());

            _context.Constraints.Add(new ExceptionConstraintSpec());

            _context.Constraints.Add(new ConstraintBeginLock());

            _context.Constraints.Add(new ConstraintUpdateXBankAccount());

            // ロック処理
            var bcLock = BCCommonFactory.Instance.CreateBCSyncProcess();
            // A named lock on BankAccount is taken before the constraints run, using the same name
            // as the context's LockName.
            bcLock.Lock("BankAccount");

            // Erase returns a plain BusinessResult, so no cast is needed here.
            result = _context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Source is the stored pair held by the context, so the link to delete comes from
            // stored data, not from the argument.
            BEXBankAccount source
                = _context.Source as BEXBankAccount;

            // An account without a stored link goes straight to the settings deletion.
            if (source.BankAccountConnectionKmk != null)
            {
                #region 科目マスタの相手科目関連情報マスタの削除処理
                BusinessResult kmkResult
                    = BCFactory.Instance.CreateBCBankAccountConnectionKmkInternal().Erase_Internal(source.BankAccountConnectionKmk);
                if (kmkResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                    result.InnerResult = kmkResult;
                    return result;
                }
                #endregion
            }

            #region 入出金口座設定を削除する
            // All settings that reference this bank account id are removed in one batch, before
            // the account itself is erased.
            AccBusinessResult bankSettingResult
                = BCFactory.Instance.CreateBCEBBankSettingInternal().BatchErase_Internal(beXBankAccount.BankAccount.Id);
            if (bankSettingResult.Status == BusinessStatus.Error)
            {
                // A failure here is reported as constraint error 002. Its lock message names the
                // settings, the user recorded in ExclusiveLockUser (resolved to a user name), the
                // master name and the delete verb.
                _context.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(
                    "入出金口座設定",
                    BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(bankSettingResult.ExclusiveLockUser)
                    , BEBankAccount.MasterName, "削除"));

                // 内部のエラーをセットする
                result.InnerResult = bankSettingResult;
                return result;
            }
            #endregion

            // The bank account master is erased last, once nothing shown here still refers to it.
            BusinessResult businessResult
                = BCFactory.Instance.CreateBCBank().EraseAccount(beXBankAccount.BankAccount);
            if (businessResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(businessResult.ErrorCode, businessResult.ErrorMessage);
                result.InnerResult = businessResult;
                return result;
            }

            // As in Modify, Unlock runs only when every deletion succeeded.
            _context.Unlock();
            return result;
        }

        /// <summary>
        /// 会社口座検索処理
        /// </summary>
        /// <param name="beCondition">会社口座検索条件（銀行口座検索条件）</param>
        /// <returns>BusinessEntityResult(List(BEXBankAccount)) [会社口座情報のリスト]</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEXBankAccount>> Find(BEBankAccountCondition beCondition)
        {
            BusinessEntityResult<List<BEXBankAccount>> result = new BusinessEntityResult<List<BEXBankAccount>>();

            List<BEXBankAccount> xbankaccountList = new List<BEXBankAccount>();

            // Only the condition's specification is checked; Find adds no lock constraint.
            BCMethodContext _context = new BPXBankAccountMethodContext(result);

            _context.Condition = beCondition;

            _context.MethodCode = MethodCode_Find;

            _context.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEXBankAccount>>)_context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            BusinessEntityResult<List<BEBankAccount>> bankaccountList
                = BCFactory.Instance.CreateBCBank().FindAccount(beCondition);

            if (bankaccountList.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bankaccountList.ErrorCode, bankaccountList.ErrorMessage);
                result.InnerResult = bankaccountList;
                return result;
            }
            else if (bankaccountList.Target.Count <= 0)
            {
                // With no accounts found, the method returns before the link search and leaves
                // Target as CheckConstraints returned it.
                return result;
            }

            #region 取得した銀行口座リストをキーに相手科目関連情報リストを取得する

            // One In query fetches the links for every found id instead of one query per account;
            // for example, accounts 3, 7 and 9 give BankAccountIdCollection [3, 7, 9].
            BEBankAccountConnectionKmkCondition kmkCondition
                = new BEBankAccountConnectionKmkCondition()
                {
                    BankAccountIdCollection = bankaccountList.Target.Select(bankAccount => bankAccount.Id).ToList(),
                    BankAccountIdOperator = WhereQueryOperator.In
                };

            // ByCache is passed on so both searches use the same setting; a null condition leaves
            // the link condition's default.
            if (beCondition != null)
            {
                kmkCondition.ByCache = beCondition.ByCache;
            }

            // 検索処理を呼び出す
            BusinessEntityResult<List<BEBankAccountConnectionKmk>> kmkResult
                = BCFactory.Instance.CreateBCBankAccountConnectionKmk().Find(kmkCondition); ;

            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            #endregion

            // 最後に銀行口座リストと相手科目関連情報リストを結合する
            Dictionary<int, BEBankAccountConnectionKmk> kmkDict = kmkResult.Target.ToDictionary(target => target.BankAccountId);

            // The dictionary keyed by BankAccountId expects one link per account, since two links
            // with the same id would make ToDictionary throw. Each account becomes one
            // BEXBankAccount, in the order the bank search returned them.
            foreach (BEBankAccount bankAccount in bankaccountList.Target)
            {
                BEXBankAccount xbankaccount = new BEXBankAccount();

                xbankaccount.BankAccount = bankAccount;

                BEBankAccountConnectionKmk kmk;
                // For example, if links exist only for accounts 3 and 9, the entry for account 7
                // keeps a null BankAccountConnectionKmk.
                if (kmkDict.TryGetValue(bankAccount.Id, out kmk))
                {
                    xbankaccount.BankAccountConnectionKmk = kmk;
                }
                xbankaccountList.Add(xbankaccount);
            }

            result.Target = xbankaccountList;

            return result;
        }

        /// <summary>
        /// 会社口座取得処理
        /// </summary>
        /// <param name="accountId">会社口座の口座ID</param>
        /// <param name="forUpdate">更新の場合はtrue。参照の場合はfalse。</param>
        /// <returns>BusinessEntityWithLockResult (BEXBankAccount) [会社口座]</returns>
        /// <exception cref="SPException">業務エラー</exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEXBankAccount> Get(int accountId, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEXBankAccount> result = new BusinessEntityWithLockResult<BEXBankAccount>();

            BPXBankAccountMethodContext _context = new BPXBankAccountMethodContext(result);

            _context.TargetId = accountId;

            _context.MethodCode = MethodCode_Get;

            // A lock is requested only for update; a read-only Get adds no constraints, so
            // CheckConstraints has nothing to reject.
            if (forUpdate)
            {
                _context.Constraints.Add(new ConstraintBeginLock());
            }

            result = (BusinessEntityWithLockResult<BEXBankAccount>)_context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Retrieve loads the bank account and its first link into _context.Source. On failure
            // it has already recorded the error in the context's result, so the method returns at
            // once.
            if (!_context.Retrieve(accountId, forUpdate))
            {
                return result;
            }

            result.Target = (BEXBankAccount)_context.Source;

            // ExclusiveRecord is copied so that a caller who asked for update also receives the
            // lock information with the entity.
            result.ExclusiveRecord = _context.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 与信チェック用のキャッシュを同期する
        /// </summary>
        /// <returns>BusinessResult [ビジネスコンポーネントの実行結果]</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessResult SyncCache()
        {
            // The bank cache is synced first and the link cache second, and a failure in the first
            // skips the second. With TransactionMode.NotSupported, this runs outside a
            // transaction.
            BusinessResult result = new BusinessResult();

            BusinessResult accountResult = BCFactory.Instance.CreateBCBank().SyncCache();
            if (accountResult.Status == BusinessStatus.Error)
            {
                // 内部のエラーをセットする
                result.SetErrorInfo(accountResult.ErrorCode, accountResult.ErrorMessage);
                result.InnerResult = accountResult;
                return result;
            }
            // The link cache sync returns a BusinessIntResult; only its status, code and message
            // are used here.
            BusinessIntResult bankAccountConnectionKmkResult = BCFactory.Instance.CreateBCBankAccountConnectionKmkInternal().SyncCache_Internal();
            if (bankAccountConnectionKmkResult.Status == BusinessStatus.Error)
            {
                // 内部のエラーをセットする
                result.SetErrorInfo(bankAccountConnectionKmkResult.ErrorCode, bankAccountConnectionKmkResult.ErrorMessage);
                result.InnerResult = bankAccountConnectionKmkResult;
                return result;
            }
            
            return result;
        }

        /// <summary>
        /// 区分項目の科目更新処理を呼び出す
        /// </summary>
        /// <param name="entryItemType">区分項目の種類</param>
        /// <param name="idList">IDのリスト</param>
        /// <returns>BusinessResult [ビジネスコンポーネントの実行結果]</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyConnectionItem + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBPXBankAccountInternal.ModifyConnectionItem_Internal(EntryItemType entryItemType, List<int> idList)
        {
            // The link component updates the link records for the given entry item type. Its
            // BusinessValue is then used as a list of bank account ids, and each of those accounts
            // is saved again through ModifyAccount.
            BusinessResult result = new BusinessResult();
            BusinessResult<List<int>> bankResult = BCFactory.Instance.CreateBCBankAccountConnectionKmkInternal().ModifyConnectionItem_Internal(entryItemType, idList);
            if (bankResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(bankResult.ErrorCode, bankResult.ErrorMessage);
                result.InnerResult = bankResult;
                return result;
            }

            // 1件以上ある場合のみ更新する
            if (bankResult.BusinessValue == null || bankResult.BusinessValue.Count < 1)
            {
                // A null or empty list leaves nothing to save again, so a success result is
                // returned.
                return result;
            }
            // 銀行口座マスタ用検索条件
            BEBankAccountCondition beCondition = new BEBankAccountCondition()
            {
                IdCollection = bankResult.BusinessValue,
                IdOperator = WhereQueryOperator.In
            };

            // 銀行口座情報を取得する
            BusinessEntityResult<List<BEBankAccount>> beKmks = BCFactory.Instance.CreateBCBank().FindAccount(beCondition);
            // The accounts are read in one In query on the returned ids.
            if (beKmks.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(beKmks.ErrorCode, beKmks.ErrorMessage);
                result.InnerResult = beKmks;
                return result;
            }

            // 取得した数分更新処理を行う
            foreach (BEBankAccount beKmk in beKmks.Target)
            {
                // Each account is passed to ModifyAccount exactly as it was read.
                BusinessEntityResult<BEBankAccount> beReturn = BCFactory.Instance.CreateBCBank().ModifyAccount(beKmk);

                if (beReturn.Status == BusinessStatus.Error)
                {
                    // エラーが発生した場合エラー情報を格納する
                    result.SetErrorInfo(beReturn.ErrorCode, beReturn.ErrorMessage);
                    result.InnerResult = beReturn;
                    // The loop stops at the first failed save and reports that error; accounts
                    // after it are not saved.
                    break;
                }
            }
            return result;
        }
    }
}
