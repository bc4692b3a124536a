/*
 * Business component for the financial-institution master (banks and their branches) and for
 * company bank accounts. Each public operation follows the same pattern: wrap a fresh result in a
 * method context, register constraint objects, run CheckConstraints and return early on error,
 * then call the context's database step. Key violations thrown by the database are caught, and the
 * violated constraint name is turned into a coded user message. Create, modify, erase and
 * code-change paths take a lock through their constraints and call Unlock after success. Account
 * creation first creates or reuses the bank and branch through CreateBankInformation, then creates
 * the account with the resulting Ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;
using TORMETO.BusinessEntity;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 金融機関マスタビジネスコンポーネントです。
    ///	</summary>
    [LoggingContext()]
    [ExceptionContext("金融機関", "BCBAN", ServerLayerType.BusinessComponent)]
    [SessionContext(Mode = SessionMode.Redirect)]
    [OperationLogContext()]
    public class BCBank
        : ContextBoundObject, IBCBankInternal, IBCBank
    {
        #region 定数、フィールド

        /// <summary>
        /// Info and ErrCode repeat the literal arguments of the ExceptionContext attribute on the
        /// class. Changing one of these constants does not change the attribute, so the two must be
        /// edited together.
        /// </summary>
        internal const string Info = "金融機関";
        internal const string ErrCode = "BCBAN";
        /// <summary>
        /// Suffix appended to a method code to build the error code in each
        /// MethodExceptionAttribute. For example, MethodCode_Create is "BCBAN" + "010" =
        /// "BCBAN010", so CreateBankInformation reports "BCBAN010900". Several methods share a
        /// code: both the bank and account create paths use "BCBAN010", and FindBank,
        /// FindBankBranch and FindAccount all use "BCBAN050".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 操作ログ　作成
        /// </summary>
        private const string MethodCode_Create = ErrCode + "010";
        /// <summary>
        /// 操作ログ　修正
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";
        /// <summary>
        /// 操作ログ　クリア本社ID
        /// </summary>
        private const string MethodCode_ClearHsID = ErrCode + "922";
        /// <summary>
        /// 操作ログ　消去
        /// </summary>
        private const string MethodCode_Erase = ErrCode + "030";
        /// <summary>
        /// 操作ログ　コード変更
        /// </summary>
        private const string MethodCode_ChangeCode = ErrCode + "040";
        /// <summary>
        /// 操作ログ　検索
        /// </summary>
        private const string MethodCode_Find = ErrCode + "050";
        /// <summary>
        /// 操作ログ　振込手数料一括変更時用会社口座取得
        /// </summary>
        private const string MethodCode_FindOriginal = ErrCode + "321";
        /// <summary>
        /// 操作ログ　取得
        /// </summary>
        private const string MethodCode_Get = ErrCode + "060";
        /// <summary>
        /// 操作ログ　件数取得
        /// </summary>
        private const string MethodCode_GetCount = ErrCode + "070";
        /// <summary>
        /// 操作ログ　最新の情報に更新
        /// </summary>
        private const string MethodCode_SyncCache = ErrCode + "120";

        /// <summary>
        /// データベース　エラー制約
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// 金融機関テーブル　主キー
            /// </summary>
            public const string PK_Bank = "PK_Bank";
            /// <summary>
            /// 金融機関テーブル　コード　ユニーク制約
            /// </summary>
            public const string UK_Bank_Code = "UK_Bank_Code";
            /// <summary>
            /// 金融機関支店テーブル　主キー
            /// </summary>
            public const string PK_BankBranch = "PK_BankBranch";
            /// <summary>
            /// 金融機関支店テーブル　銀行ID, コード　ユニーク制約
            /// </summary>
            public const string UK_BankBranch_BankId_Code = "UK_BankBranch_BankId_Code";
            /// <summary>
            /// 金融機関支店テーブル　銀行ID　外部キー制約
            /// </summary>
            public const string FK_BankBranch_BankId = "FK_BankBranch_BankId";
            /// <summary>
            /// 金融機関口座テーブル　主キー
            /// </summary>
            public const string PK_BankAccount = "PK_BankAccount";
            /// <summary>
            /// 金融機関口座テーブル　コード　ユニーク制約
            /// </summary>
            public const string UK_BankAccount_Code = "UK_BankAccount_Code";
            /// <summary>
            /// 金融機関口座テーブル　支店ID, 預金種目, 口座番号ユニーク制約
            /// </summary>
            public const string UK_BankAccount_BankBranchId_AccountKind_AccountNumber = "UK_BankAccount_BankBranchId_AccountKind_AccountNumber";
            /// <summary>
            /// 金融機関口座テーブル　銀行ID　外部キー制約
            /// </summary>
            public const string FK_BankAccount_BankId = "FK_BankAccount_BankId";
            /// <summary>
            /// 金融機関口座テーブル　支店ID　外部キー制約
            /// </summary>
            public const string FK_BankAccount_BankBranchId = "FK_BankAccount_BankBranchId";
            /// <summary>
            /// 金融機関口座テーブル　本社支社ID 外部キー制約
            /// </summary>
            public const string FK_BankAccount_HsId = "FK_BankAccount_HsId";
        }

        /// <summary>
        /// BCBank で返すエラーメッセージの定数
        /// </summary>
        internal static class BankErrorMessage
        {
            /// <summary>
            /// Declared static readonly, not const, because it concatenates a non-constant
            /// BEBankAccount member. It is therefore built once, when BankErrorMessage is first
            /// initialised. {0} is filled with the account code through string.Format.
            /// </summary>
            public static readonly string ConstraintUniqueCode_Account = BEBankAccount.CodeCaption + " '{0}' の金融機関は既に登録されています。";
            /// <summary>
            /// {0} is the bank code. Create paths use it when the database reports the UK_Bank_Code
            /// unique key.
            /// </summary>
            public const string ConstraintUniqueCode_Bank = "金融機関コード '{0}' の金融機関は既に登録されています。";
            /// <summary>
            /// {0} is the bank code and {1} the branch code. It is used when the
            /// UK_BankBranch_BankId_Code unique key fails for a single create.
            /// </summary>
            public const string ConstraintUniqueCode_Branch = "金融機関コード '{0}' 店番号 '{1}' の金融機関は既に登録されています。";
            /// <summary>
            /// Has no placeholders because the batch path reports one message for the whole list.
            /// The violated row is not identified there.
            /// </summary>
            public const string ConstraintUniqueCode_Bank_Branch_BatchCreate = "金融機関のコードが重複するため、作成できません。";
            /// <summary>
            /// {0} is the bank name and {1} the branch name. EraseBankInformation uses this message
            /// for both the bank-Id and branch-Id foreign keys on the account table.
            /// </summary>
            public static readonly string ConstraintReferenceBy_FK_BankAccount_BankId = "金融機関 '{0} {1}' は [" + BEBankAccount.MasterName + "] で使用されているため、削除することができません。";
            /// <summary>
            /// Used for the foreign key that EraseBankInformation matches as the literal
            /// "FK_BankTransfer_BankBranchId". {0} and {1} are again the bank and branch names.
            /// </summary>
            public const string ConstraintReferenceBy_FK_BankTransfer_BankBranchId = "金融機関 '{0} {1}' は [振込先] で使用されているため、削除することができません。";
            /// <summary>
            /// {0} and {1} are the account code and name. EraseAccount uses it when the literal
            /// "FK_BankTransfer_BankAccount" constraint blocks the delete.
            /// </summary>
            public static readonly string ConstraintReferenceBy_FK_BankTransfer_BankAccount = BEBankAccount.MasterName + " '{0} {1}' は [振込先] で使用されているため、削除することができません。";
            /// <summary>
            /// This message and the next two are filled with the account code and name. They are
            /// chosen by which foreign key on the account table failed during create or modify.
            /// </summary>
            public static readonly string ConstraintReferenceTo_FK_BankAccount_BankId = BEBankAccount.MasterName + " '{0} {1}' で設定された [金融機関] は存在しませんでした。" + Environment.NewLine + "金融機関を先に登録してください。";
            public static readonly string ConstraintReferenceTo_FK_BankAccount_BankBranchId = BEBankAccount.MasterName + " '{0} {1}' で設定された [銀行支店] は存在しませんでした。" + Environment.NewLine + "金融機関を先に登録してください。";
            public static readonly string ConstraintReferenceTo_FK_BankAccount_HsId = BEBankAccount.MasterName + " '{0} {1}' で設定された [本社支社情報] は存在しませんでした。" + Environment.NewLine + "他のユーザーによって削除された可能性があるので[最新の情報に更新]を実行してください。";
            /// <summary>
            /// ReplaceCompanyText is applied once, at field initialisation, not per call. The four
            /// placeholders are filled in order with bank name, branch name, the display text of
            /// the account kind, and the account number.
            /// </summary>
            public static readonly string ConstraintUniqueCode_BankBranchId_AccountKind_AccountNumber = Organization.ReplaceCompanyText("金融機関 '{0}' '{1}' 預金種目 '{2}' 口座番号 '{3}' の会社口座は既に登録されています。");
            public static readonly string ExceptionConstraintLocked = "登録しようとしているデータはロックされていません。" + Environment.NewLine + "意図しないで同時書き込みが発生する可能性があります。";
            /// <summary>
            /// {0} names the code field that may not change on update.
            /// </summary>
            public const string ExceptionConstraintCodeBankAndBranch = "更新時に{0}を変更することはできません。";
            /// <summary>
            /// {0} names the invalid bank-code, branch-name or branch-code input.
            /// </summary>
            public const string ExceptionConstraintBankCodeAndBranchNameAndBranchCodeSpec = "{0}が不正です。";
            public const string ExceptionConstraintFeeGroupCount = "手数料グループが100項目を超えているため登録できません。";
            /// <summary>
            /// {0} and {1} name the two fee ranges being compared: the first must exceed the amount
            /// of the second.
            /// </summary>
            public static readonly string ExceptionConstraintFeeRange = "手数料範囲が不正です。" + Environment.NewLine + "手数料範囲{0}は手数料範囲{1}の金額を超えている必要があります。";
        }

        #endregion

        #region 金融機関マスタデータ処理

        /// <summary>
        /// 金融機関情報を作成します。
        /// </summary>
        /// <param name="beBankInformation">金融機関情報、銀行支店情報を含んだBEBankInformation</param>
        /// <returns>作成された金融機関情報</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "金融機関[@Bank @Branch]を作成", ForceTarget = true)]
        public BusinessEntityResult<BEBankInformation> CreateBankInformation(BEBankInformation beBankInformation)
        {
            // The method context wraps result, so errors recorded through methodContext
            // (CheckConstraints, SetConstraintError) end up in result. That is why every early
            // return simply hands result back.
            BusinessEntityResult<BEBankInformation> result = new BusinessEntityResult<BEBankInformation>();
            BPContext bpContext = CallContextAccessor.GetBPContext();

            BCBankInformationMethodContext methodContext = new BCBankInformationMethodContext(result);
            methodContext.Target = beBankInformation;

            methodContext.MethodCode = MethodCode_Create;

            // Target is preset to an empty entity so that callers receive a non-null Target even
            // when a check fails and the method returns early.
            result.Target = new BEBankInformation();

            // Null and spec checks run first, before anything is locked or read. A malformed
            // request therefore stops before the database is touched.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }
            // 会社口座登録によるDB作成のみの場合はロックされている
            bool isInsertBank = true;
            bool isModifyBank = false;
            // Three outcomes. If the caller already holds the lock on this bank Id, existence and
            // update checks run and the bank row is modified. Otherwise the bank is looked up by
            // code. If, say, code "0001" is found with Id 12, the input Id becomes 12 and the bank
            // row is neither created nor modified, only the branch. If nothing is found, the bank
            // is created.
            if (methodContext.IsCallerLocking("Bank", beBankInformation.Bank.Id))
            {
                // These checks are added only on the locked path, because only then is the
                // incoming Id expected to name an existing, current row.
                methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
                methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));
                if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
                {
                    return result;
                }
                isInsertBank = false;
                isModifyBank = true;
            }
            else
            {
                // A lookup by code rather than Id, because a request arriving without the lock
                // carries a code that may already be stored under another Id.
                BEBank beBankFromDB = methodContext.GetBankFromDatabase(beBankInformation.Bank.Code);
                if (beBankFromDB != null)
                {
                    // 既に金融機関がＤＢに作られている場合は、更新したことにして金融機関以下を更新
                    isInsertBank = false;
                    // 取得したIDを格納しておく
                    beBankInformation.Bank.Id = beBankFromDB.Id;
                }
            }

            // The create or modify of the bank and the creation of the branch share one try block.
            // A unique-key clash in either step is reported through the same handler.
            try
            {
                if (isInsertBank)
                {
                    methodContext.CreateBank();
                }
                else if (isModifyBank)
                {
                    methodContext.ModifyBank();
                }
                // The branch is created on every path that passes the checks. Its result becomes
                // the Target, replacing the empty placeholder.
                result.Target = methodContext.CreateBranch();
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                // Only the two known unique keys are turned into the user error "001". Another
                // bank row taking the same code between the lookup above and CreateBank also lands
                // here as UK_Bank_Code.
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Bank_Code:
                        constraintUnique = new ConstraintUnique("001", string.Format(BankErrorMessage.ConstraintUniqueCode_Bank, beBankInformation.Bank.Code));
                        break;
                    case DbConstraints.UK_BankBranch_BankId_Code:
                        constraintUnique = new ConstraintUnique("001", string.Format(BankErrorMessage.ConstraintUniqueCode_Branch, beBankInformation.Bank.Code, beBankInformation.BankBranch.Code));
                        break;
                    default:
                        // Any other constraint is rethrown unchanged, so it is handled by the
                        // class's exception attributes instead of being shown as a duplicate-code
                        // message.
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return result;
            }

            // Fills the @Bank and @Branch placeholders of the OperationLogEntry summary format.
            // This is reached only on success, so failed calls never fill them.
            bpContext.SetOpLogSummary("@Bank", beBankInformation.Bank.Name);
            bpContext.SetOpLogSummary("@Branch", beBankInformation.BankBranch.Name);

            return result;
        }

        /// <summary>
        /// 金融機関情報を作成します。  <operationLog//> なし版。
        /// </summary>
        /// <param name="beBankInformation">金融機関情報、銀行支店情報を含んだBEBankInformation</param>
        /// <returns>作成された金融機関情報</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBankInformation> CreateBankInformationWithoutOpLog(BEBankInformation beBankInformation)
        {
            // Same steps as CreateBankInformation, but it has no OperationLogEntry attribute and
            // never touches BPContext. Changes to the create logic must be made in both methods.
            BusinessEntityResult<BEBankInformation> result = new BusinessEntityResult<BEBankInformation>();

            BCBankInformationMethodContext methodContext = new BCBankInformationMethodContext(result);
            methodContext.Target = beBankInformation;

            methodContext.MethodCode = MethodCode_Create;

            result.Target = new BEBankInformation();

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }
            // 会社口座登録によるDB作成のみの場合はロックされている
            bool isInsertBank = true;
            bool isModifyBank = false;
            if (methodContext.IsCallerLocking("Bank", beBankInformation.Bank.Id))
            {
                methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
                methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));
                if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
                {
                    return result;
                }
                isInsertBank = false;
                isModifyBank = true;
            }
            else
            {
                BEBank beBankFromDB = methodContext.GetBankFromDatabase(beBankInformation.Bank.Code);
                if (beBankFromDB != null)
                {
                    // 既に金融機関がＤＢに作られている場合は、更新したことにして金融機関以下を更新
                    isInsertBank = false;
                    // 取得したIDを格納しておく
                    beBankInformation.Bank.Id = beBankFromDB.Id;
                }
            }

            try
            {
                if (isInsertBank)
                {
                    methodContext.CreateBank();
                }
                else if (isModifyBank)
                {
                    methodContext.ModifyBank();
                }
                result.Target = methodContext.CreateBranch();
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Bank_Code:
                        constraintUnique = new ConstraintUnique("001", string.Format(BankErrorMessage.ConstraintUniqueCode_Bank, beBankInformation.Bank.Code));
                        break;
                    case DbConstraints.UK_BankBranch_BankId_Code:
                        constraintUnique = new ConstraintUnique("001", string.Format(BankErrorMessage.ConstraintUniqueCode_Branch, beBankInformation.Bank.Code, beBankInformation.BankBranch.Code));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return result;
            }

            return result;
        }

        /// <summary>
        /// 金融機関情報を作成します。
        /// </summary>
        /// <param name="beBankInformationList">金融機関情報、銀行支店情報を含んだBEBankInformationのリスト</param>
        /// <returns>作成された金融機関情報</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "金融機関[@Bank @Branch]を作成", ForceTarget = true)]
        public BusinessEntityResult<List<BEBankInformation>> BatchCreateBankInformation(List<BEBankInformation> beBankInformationList)
        {
            // Logged variant: passes writeLog = true so the core writes one operation-log summary
            // per created entry.
            return BatchCreateBankInformationCore(beBankInformationList, true);
        }

        /// <summary>
        /// 金融機関情報を一括作成します。  <operationLog//> なし版。
        /// </summary>
        /// <param name="beBankInformationList">金融機関情報、銀行支店情報を含んだBEBankInformationのリスト</param>
        /// <returns>作成された金融機関情報</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBankInformation>> BatchCreateBankInformationWithoutOpLog(List<BEBankInformation> beBankInformationList)
        {
            // Unlogged variant of the same core. It is used when the caller writes its own log or
            // none at all.
            return BatchCreateBankInformationCore(beBankInformationList, false);
        }

        /// <summary>
        /// 金融機関情報を一括作成します。
        /// </summary>
        /// <param name="beBankInformationList">金融機関情報、銀行支店情報を含んだBEBankInformationのリスト</param>
        /// <returns>作成された金融機関情報</returns>
        private BusinessEntityResult<List<BEBankInformation>> BatchCreateBankInformationCore(List<BEBankInformation> beBankInformationList, bool writeLog)
        {
            // Shared body of both batch entry points. It validates and locks the whole list,
            // splits the banks into existing ones (modified) and new ones (created), copies the
            // resulting bank Ids into each entry, then creates all branches in one call.
            BusinessEntityResult<List<BEBankInformation>> result = new BusinessEntityResult<List<BEBankInformation>>();

            BCBankInformationListMethodContext methodContext = new BCBankInformationListMethodContext(result);
            methodContext.MethodCode = MethodCode_Create;
            methodContext.Targets = beBankInformationList;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBankInformation>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBankInformation>());
            // Begins locks for the whole table set. The single-record lock used by the modify
            // paths is not enough for a batch.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            // 作成できない金融機関情報を除外して作ろうとしている金融機関情報から重複データを排除したリスト
            List<BEBankInformation> filteredBankInformationList = methodContext.FilterBankInformation(beBankInformationList);

            // Reads the current banks with no condition so that codes already stored can be told
            // apart from new ones. A failure here is copied into result and stops the batch.
            var findResult = FindBank(null);
            if (findResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return result;
            }
            // Keyed by bank code. If two stored banks shared a code, the first one read would win,
            // because later duplicates are skipped.
            Dictionary<string, BEBank> bankDictionary = new Dictionary<string, BEBank>();
            findResult.Target.ForEach(
                delegate(BEBank bank)
                {
                    if (!bankDictionary.ContainsKey(bank.Code)) { bankDictionary.Add(bank.Code, bank); }
                }
            );

            try
            {
                // GroupBy yields at most two groups, keyed true for codes already in the database
                // and false for new ones. For example, with stored bank A (Id 5) and input banks A
                // and B, the true group holds A and the false group holds B.
                IEnumerable<IGrouping<bool, BEBank>> groupedBankList = methodContext.FilterBank(filteredBankInformationList)
                                                                                    .GroupBy(bank => bankDictionary.ContainsKey(bank.Code));

                List<BEBank> savedBankList = new List<BEBank>();
                foreach (var bankList in groupedBankList)
                {
                    // 登録済みのものは修正、それ以外は作成（このとき、登録されていないように思えても別ユーザーからの変更の影響があるため）
                    if (bankList.Key)
                    {
                        // Existing banks get their stored Id copied from the dictionary before
                        // BatchModifyBank. Without the Id, the modify could not target the right
                        // row.
                        List<BEBank> targetBankList = ReflectBankId(bankList.ToList(), bankDictionary);
                        savedBankList.AddRange(methodContext.BatchModifyBank(targetBankList));
                    }
                    else
                    {
                        // New banks go to BatchCreateBank. The banks it returns carry the Ids
                        // assigned on insert.
                        savedBankList.AddRange(methodContext.BatchCreateBank(bankList.ToList()));
                    }
                }
                // The dictionary is rebuilt from the saved banks so that the next ReflectBankId
                // uses post-save Ids. In the example, A keeps 5 and B gets its newly assigned Id.
                bankDictionary.Clear();
                savedBankList.ForEach(bank => { if (!bankDictionary.ContainsKey(bank.Code)) { bankDictionary.Add(bank.Code, bank); } });

                // レスポンスを作るため、これまでに作った金融機関のIDをBankInformationに設定する
                List<BEBankInformation> responseBankInformationList = ReflectBankId(filteredBankInformationList, bankDictionary);

                // 支店作成
                List<BEBankBranch> beBankBranchList = responseBankInformationList.ConvertAll(beBankInformation => beBankInformation.BankBranch);
                // Every branch in the response list now carries its bank's Id through
                // BankBranch.BankId. That link is what lets the branches be inserted under the
                // right bank.
                methodContext.BatchCreateBranch(beBankBranchList);

                result.Target = responseBankInformationList;

                // 操作ログ再設定
                if (writeLog)
                {
                    BPContext bpContext = CallContextAccessor.GetBPContext();
                    result.Target.ForEach(
                        delegate(BEBankInformation beBankInformation)
                        {
                            bpContext.SetOpLogSummary("@Bank", beBankInformation.Bank.Name);
                            bpContext.SetOpLogSummary("@Branch", beBankInformation.BankBranch.Name);
                            bpContext.NextOpLogSummary();
                        }
                    );
                }
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // Both unique keys map to one generic "001" message, because the batch cannot say
                // which entry clashed. Other constraints are rethrown.
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Bank_Code:
                    case DbConstraints.UK_BankBranch_BankId_Code:
                        constraintUnique = new ConstraintUnique("001", BankErrorMessage.ConstraintUniqueCode_Bank_Branch_BatchCreate);
                        break;
                    default:
                        throw;
                }

                methodContext.SetConstraintError(constraintUnique);
                return result;
            }

            // Releases the locks taken by ConstraintBeginAllLocks. This is reached only after the
            // whole batch succeeded.
            methodContext.Unlock();
            return result;
        }
        
        /// <summary>
        /// 辞書から金融機関IDを取得し、反映する。
        /// </summary>
        /// <param name="beBankList">金融機関のリスト</param>
        /// <param name="beBankDictionary">金融機関コードをキーとした金融機関の辞書</param>
        /// <returns>金融機関IDを反映した金融機関のリスト</returns>
        private List<BEBank> ReflectBankId(List<BEBank> beBankList, Dictionary<string, BEBank> beBankDictionary)
        {
            // Copies the dictionary's Id onto each bank whose code is found, changing the passed
            // objects in place. Only matched banks are returned, in input order. Unmatched codes
            // are silently left out, and an empty input gives an empty list.
            List<BEBank> targetList = new List<BEBank>();
            beBankList.ForEach
            (
                delegate(BEBank beBank)
                {
                    BEBank dicBank;
                    if (beBankDictionary.TryGetValue(beBank.Code, out dicBank) == true)
                    {
                        beBank.Id = dicBank.Id;
                        targetList.Add(beBank);
                    }
                }
            );
            return targetList;
        }

        /// <summary>
        /// 金融機関情報一覧に、辞書から金融機関IDを取得し、反映する。
        /// </summary>
        /// <param name="beBankInformationList">金融機関情報のリスト</param>
        /// <param name="beBankDictionary">金融機関コードをキーとした金融機関の辞書</param>
        /// <returns>金融機関IDを反映した金融機関情報のリスト</returns>
        private List<BEBankInformation> ReflectBankId(List<BEBankInformation> beBankInformationList, Dictionary<string, BEBank> beBankDictionary)
        {
            // Same lookup as the bank overload, but it sets both Bank.Id and BankBranch.BankId on
            // each matched entry, so each branch points at its bank's Id before branch creation.
            List<BEBankInformation> targetList = new List<BEBankInformation>();
            beBankInformationList.ForEach
            (
                delegate(BEBankInformation beBankInformation)
                {
                    BEBank dicBank;
                    if (beBankDictionary.TryGetValue(beBankInformation.Bank.Code, out dicBank) == true)
                    {
                        beBankInformation.Bank.Id = dicBank.Id;
                        beBankInformation.BankBranch.BankId = dicBank.Id;
                        targetList.Add(beBankInformation);
                    }
                }
            );
            return targetList;
        }

        /// <summary>
        /// 金融機関情報を修正します。
        /// </summary>
        /// <param name="beBankInformation">金融機関情報、銀行支店情報を含んだBEBankInformation</param>
        /// <returns>修正された金融機関情報</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "金融機関[@Bank @Branch]を修正")]
        public BusinessEntityResult<BEBankInformation> ModifyBankInformation(BEBankInformation beBankInformation)
        {
            // Single-record update. It locks the record, confirms it exists and is still current,
            // rejects any change of the bank or branch code, writes the change, unlocks, and logs
            // the names before and after.
            BusinessEntityResult<BEBankInformation> result = new BusinessEntityResult<BEBankInformation>();
            BPContext bpContext = CallContextAccessor.GetBPContext();

            BCBankInformationMethodContext methodContext = new BCBankInformationMethodContext(result);
            methodContext.Target = beBankInformation;

            methodContext.MethodCode = MethodCode_Modify;

            result.Target = new BEBankInformation();

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // The lock is registered before the existence and update checks, so those checks run
            // against a record this call holds.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));
            // Makes sure the bank and branch codes are unchanged. Only names and other fields may
            // be modified here.
            methodContext.Constraints.Add(new ExceptionConstraintCodeBankAndBranch());

            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            // Unlock follows the successful write. On an early return from the checks, this call
            // never unlocks.
            result.Target = methodContext.Modify();
            methodContext.Unlock();

            bpContext.SetOpLogSummary("@Bank", beBankInformation.Bank.Name);
            bpContext.SetOpLogSummary("@Branch", beBankInformation.BankBranch.Name);
            // Source supplies the old names, recorded next to the new ones as before-and-after
            // detail values.
            bpContext.CurrentOpLog.AddDetailValue("金融機関名", methodContext.Source.Bank.Name, beBankInformation.Bank.Name);
            bpContext.CurrentOpLog.AddDetailValue("支店名", methodContext.Source.BankBranch.Name, beBankInformation.BankBranch.Name);
            return result;
        }

        /// <summary>
        /// 金融機関情報を消去します。
        /// </summary>
        /// <param name="beBankInformation">金融機関情報、銀行支店情報を含んだBEBankInformation</param>
        /// <returns>金融機関削除真偽値</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Erase, "金融機関[@Bank @Branch]を削除")]
        public BusinessBoolResult EraseBankInformation(BEBankInformation beBankInformation)
        {
            // BusinessValue starts false, so any early return reports "not erased". It becomes
            // true only through the value returned by Erase.
            BusinessBoolResult result = new BusinessBoolResult { BusinessValue = false }; ;
            BPContext bpContext = CallContextAccessor.GetBPContext();

            BCBankInformationMethodContext methodContext = new BCBankInformationMethodContext(result);
            methodContext.Target = beBankInformation;

            methodContext.MethodCode = MethodCode_Erase;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));

            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            try
            {
                // Erase is wrapped because the database refuses to delete a bank or branch still
                // referenced by an account or a transfer destination.
                result.BusinessValue = methodContext.Erase();
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceBy constraintReferenceBy = null;
                // Both account foreign keys share one message, and the transfer key has its own.
                // Each produces error "005". Any other reference violation is rethrown.
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_BankAccount_BankId:
                    case DbConstraints.FK_BankAccount_BankBranchId:
                        constraintReferenceBy = new ConstraintReferenceBy("005", string.Format(BankErrorMessage.ConstraintReferenceBy_FK_BankAccount_BankId, beBankInformation.Bank.Name, beBankInformation.BankBranch.Name));
                        break;
                    // This constraint is matched by its literal name. It is not one of the names
                    // listed in DbConstraints.
                    case "FK_BankTransfer_BankBranchId":
                        constraintReferenceBy = new ConstraintReferenceBy("005", string.Format(BankErrorMessage.ConstraintReferenceBy_FK_BankTransfer_BankBranchId, beBankInformation.Bank.Name, beBankInformation.BankBranch.Name));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintReferenceBy);
                return result;
            }

            methodContext.Unlock();

            bpContext.SetOpLogSummary("@Bank", beBankInformation.Bank.Name);
            bpContext.SetOpLogSummary("@Branch", beBankInformation.BankBranch.Name);
            return result;
        }

        /// <summary>
        /// 金融機関を検索します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索された金融機関</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEBank>> FindBank(BEBankCondition beCondition)
        {
            // Plain search with only a spec check on the condition. BatchCreateBankInformationCore
            // also calls it with a null condition to load the stored banks.
            BusinessEntityResult<List<BEBank>> result = new BusinessEntityResult<List<BEBank>>();

            BCBankMethodContext methodContext = new BCBankMethodContext(result);
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_Find;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.Target = methodContext.Find();
            return result;
        }

        /// <summary>
        /// 特定の金融機関を取得します。
        /// </summary>
        /// <param name="bankId">金融機関ID</param>
        /// <returns>金融機関</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_Get + ExpErrCode)]
        [MethodSession(SessionMode.Redirect)]
        public BusinessEntityWithLockResult<BEBank> GetBank(Int32 bankId, bool forUpdate)
        {
            // Reads one bank by Id, and can optionally lock it for a later update. The method has
            // no TransactionSupport attribute, so it opens the session, and when locking, the
            // transaction itself.
            BusinessEntityWithLockResult<BEBank> result = new BusinessEntityWithLockResult<BEBank>();

            BCBankMethodContext methodContext = new BCBankMethodContext(result);
            BPContext bpContext = CallContextAccessor.GetBPContext();

            // Opens a session only when none exists, so a call made inside an existing connection
            // reuses it.
            if (!bpContext.IsInConnection) { bpContext.OpenSession(); }

            methodContext.TargetId = bankId;

            methodContext.MethodCode = MethodCode_Get;

            // For an update read, a transaction is started if none is active, and the lock is
            // registered before the existence check. The record is then read under the lock.
            // Without forUpdate, no lock is taken.
            if (forUpdate)
            {
                if (!bpContext.IsInTransaction) { bpContext.BeginTransaction(); }
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            // Source is the record loaded during the checks. ExclusiveRecord and IsRepeatedLock
            // pass the lock state to the caller, so it can tell whether it now owns the lock.
            result.Target = methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            result.IsRepeatedLock = methodContext.IsRepeatedLock;
            return result;
        }

        /// <summary>
        /// 金融機関の件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetBankCount(BEBankCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();

            BCBankMethodContext methodContext = new BCBankMethodContext(result);
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_GetCount;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.BusinessValue = methodContext.GetCount();
            return result;
        }

        /// <summary>
        /// 銀行支店を検索します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索された銀行支店</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEBankBranch>> FindBankBranch(BEBankBranchCondition beCondition)
        {
            BusinessEntityResult<List<BEBankBranch>> result = new BusinessEntityResult<List<BEBankBranch>>();

            BCBankBranchMethodContext methodContext = new BCBankBranchMethodContext(result);
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_Find;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.Target = methodContext.Find();
            return result;
        }

        /// <summary>
        /// ビジネスエンティティを取得します。
        /// </summary>
        /// <param name="branchId">銀行支店ID</param>
        /// <returns>銀行支店</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEBankBranch> GetBankBranch(Int32 branchId)
        {
            // Reads one branch by Id inside a required transaction, with an existence check only.
            // Unlike GetBank, it has no locking option and sets no IsRepeatedLock.
            BusinessEntityWithLockResult<BEBankBranch> result = new BusinessEntityWithLockResult<BEBankBranch>();

            BCBankBranchMethodContext methodContext = new BCBankBranchMethodContext(result);
            methodContext.TargetId = branchId;

            methodContext.MethodCode = MethodCode_Get;

            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1("銀行支店")));
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.Target = methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            return result;
        }

        /// <summary>
        /// 銀行支店の件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetBankBranchCount(BEBankBranchCondition beCondition)
        {
            // Counts branches matching the condition after the same condition spec check used by
            // the find methods.
            BusinessIntResult result = new BusinessIntResult();

            BCBankBranchMethodContext methodContext = new BCBankBranchMethodContext(result);
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_GetCount;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.BusinessValue = methodContext.GetCount();
            return result;
        }

        #endregion

        #region 会社口座マスタデータ処理

        /// <summary>
        /// 会社口座を作成します。
        /// </summary>
        /// <param name="beBankAccount">会社口座</param>
        /// <returns>作成された会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry]
        public BusinessEntityResult<BEBankAccountInformation> CreateAccount(BEBankAccount beBankAccount, string bankCode, string branchName, string branchCode)
        {
            // Creates a company account. The bank code, branch name and branch code are passed
            // beside the entity, because the bank and branch may first need to be created or
            // reused before the account can point at them.
            BusinessEntityResult<BEBankAccountInformation> result = new BusinessEntityResult<BEBankAccountInformation>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Target = beBankAccount;
            methodContext.BankCode = bankCode;
            methodContext.BranchName = branchName;
            methodContext.BranchCode = branchCode;

            methodContext.MethodCode = MethodCode_Create;

            result.Target = new BEBankAccountInformation();

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // These checks validate the bank code, branch name and branch code given as
            // parameters, and the account's fee ranges (see ExceptionConstraintFeeRange's
            // message).
            methodContext.Constraints.Add(new ExceptionConstraintBankCodeAndBranchNameAndBranchCodeSpec());
            methodContext.Constraints.Add(new ExceptionConstraintFeeRange());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            try
            {
                // Creates or reuses the bank and branch through CreateBankInformation. Its error
                // is copied into result, and the account is then not created.
                BusinessEntityResult<BEBankInformation> createInfoResult = CreateAccountInformationBank(methodContext);
                if (createInfoResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(createInfoResult.ErrorCode, createInfoResult.ErrorMessage);
                    return result;
                }

                BEBankInformation createdInfo = createInfoResult.Target;
                result.Target.BankInformation = createdInfo;
                // When the bank information has no bank or branch, the Id falls back to 0.
                methodContext.Target.BankId = createdInfo.Bank == null ? 0 : createdInfo.Bank.Id;    // 金融機関未入力可なので、登録時にはセットしてないかもしれない
                methodContext.Target.BankBranchId = createdInfo.BankBranch == null ? 0 : createdInfo.BankBranch.Id;

                // The account is created only after BankInformation is stored in result, so the
                // catch blocks below can quote the bank and branch names.
                result.Target.BankAccount = methodContext.Create();
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_BankAccount_Code:
                        constraintUnique = new ConstraintUnique("001", string.Format(BankErrorMessage.ConstraintUniqueCode_Account, beBankAccount.Code));
                        break;
                    case DbConstraints.UK_BankAccount_BankBranchId_AccountKind_AccountNumber:
                        // Error "516": the same branch, account kind and account number already
                        // exist. The kind is shown as its enum display text, and the other values
                        // come from the bank information created above.
                        constraintUnique = new ConstraintUnique("516", string.Format(BankErrorMessage.ConstraintUniqueCode_BankBranchId_AccountKind_AccountNumber, result.Target.BankInformation.Bank.Name, result.Target.BankInformation.BankBranch.Name, Tool.GetEnumFieldText<AccountKind>(beBankAccount.AccountKind), beBankAccount.AccountNumber));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return result;
            }
            catch (ReferenceConstraintException ex)
            {
                // Foreign-key failures on the new account's bank, branch or head-office reference
                // map to error "007", with the account code and name. Other constraints are
                // rethrown.
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_BankAccount_BankId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_BankId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    case DbConstraints.FK_BankAccount_BankBranchId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_BankBranchId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    case DbConstraints.FK_BankAccount_HsId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_HsId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintReferenceTo);
                return result;
            }

            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The OperationLogEntry attribute here has no arguments, so the log type and summary
            // format are set at run time. The wording passes through ReplaceCompanyText before the
            // placeholders are filled.
            bpContext.CurrentOpLog.Type = OperationLogType.Create;
            bpContext.CurrentOpLog.SummaryFormat = Organization.ReplaceCompanyText("会社口座[@Code @Name]を作成");
            bpContext.SetOpLogSummary("@Code", beBankAccount.Code);
            bpContext.SetOpLogSummary("@Name", beBankAccount.Name);
            return result;
        }

        /// <summary>
        /// 会社口座を作成します。 <operationLog//> なし版
        /// </summary>
        /// <param name="beBankAccount">会社口座</param>
        /// <returns>作成された会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBankAccountInformation> CreateAccountWithoutOpLog(BEBankAccount beBankAccount, string bankCode, string branchName, string branchCode)
        {
            // Same as CreateAccount but it goes through the unlogged bank-creation path and writes
            // no operation log. Keep the two in sync.
            BusinessEntityResult<BEBankAccountInformation> result = new BusinessEntityResult<BEBankAccountInformation>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Target = beBankAccount;
            methodContext.BankCode = bankCode;
            methodContext.BranchName = branchName;
            methodContext.BranchCode = branchCode;

            methodContext.MethodCode = MethodCode_Create;

            result.Target = new BEBankAccountInformation();

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintBankCodeAndBranchNameAndBranchCodeSpec());
            methodContext.Constraints.Add(new ExceptionConstraintFeeRange());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            try
            {
                BusinessEntityResult<BEBankInformation> createInfoResult = CreateAccountInformationBankWithoutOpLog(methodContext);
                if (createInfoResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(createInfoResult.ErrorCode, createInfoResult.ErrorMessage);
                    return result;
                }

                BEBankInformation createdInfo = createInfoResult.Target;
                result.Target.BankInformation = createdInfo;
                methodContext.Target.BankId = createdInfo.Bank == null ? 0 : createdInfo.Bank.Id;    // 金融機関未入力可なので、登録時にはセットしてないかもしれない
                methodContext.Target.BankBranchId = createdInfo.BankBranch == null ? 0 : createdInfo.BankBranch.Id;

                result.Target.BankAccount = methodContext.Create();
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_BankAccount_Code:
                        constraintUnique = new ConstraintUnique("001", string.Format(BankErrorMessage.ConstraintUniqueCode_Account, beBankAccount.Code));
                        break;
                    case DbConstraints.UK_BankAccount_BankBranchId_AccountKind_AccountNumber:
                        constraintUnique = new ConstraintUnique("516", string.Format(BankErrorMessage.ConstraintUniqueCode_BankBranchId_AccountKind_AccountNumber, result.Target.BankInformation.Bank.Name, result.Target.BankInformation.BankBranch.Name, Tool.GetEnumFieldText<AccountKind>(beBankAccount.AccountKind), beBankAccount.AccountNumber));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return result;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_BankAccount_BankId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_BankId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    case DbConstraints.FK_BankAccount_BankBranchId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_BankBranchId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    case DbConstraints.FK_BankAccount_HsId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_HsId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintReferenceTo);
                return result;
            }

            return result;
        }


        /// <summary>
        /// 会社口座に紐付く金融機関辞書の情報を作成します。
        /// </summary>
        /// <param name="methodContext">会社口座のメソッドコンテキスト</param>
        /// <returns>作成された金融機関情報</returns>
        private BusinessEntityResult<BEBankInformation> CreateAccountInformationBank(BCBankAccountMethodContext methodContext)
        {
            // Fills a new BEBankInformation from the account context, then decides whether bank
            // and branch records must be created. The validation failures below throw
            // TormetoBCException. CreateAccount does not catch that type, so it propagates.
            BusinessEntityResult<BEBankInformation> result = new BusinessEntityResult<BEBankInformation>();

            BEBankInformation bankInformation = new BEBankInformation();
            result.Target = bankInformation;

            // GetBankInformation fills bankInformation and reports which parts it supplied. That
            // answer chooses the case.
            switch (methodContext.GetBankInformation(bankInformation))
            {
                // No bank details supplied: the empty information is returned with success status,
                // and no bank or branch is created.
                case BCBankAccountMethodContext.GetBankInfoResult.None:
                    result.Target = bankInformation;
                    break;
                case BCBankAccountMethodContext.GetBankInfoResult.BankAndBranch:
                    // Both parts are validated before anything is written. An invalid one aborts
                    // with an exception instead of a result error.
                    if (!bankInformation.Bank.Validate())
                    {
                        throw new TormetoBCException("金融機関辞書の金融機関データが不正です。");
                    }
                    if (!bankInformation.BankBranch.Validate())
                    {
                        throw new TormetoBCException("金融機関辞書の支店データが不正です。");
                    }
                    // Goes through a new BCBank instance's public CreateBankInformation, which
                    // reuses an existing bank by code or creates it, and then creates the branch.
                    result = new BCBank().CreateBankInformation(bankInformation);
                    break;
                // Only the branch is validated here, although CreateBankInformation is still
                // called with the whole information object.
                case BCBankAccountMethodContext.GetBankInfoResult.Branch:
                    if (!bankInformation.BankBranch.Validate())
                    {
                        throw new TormetoBCException("金融機関辞書の支店データが不正です。");
                    }
                    result = new BCBank().CreateBankInformation(bankInformation);
                    break;
                // Any other enum value is treated as a programming error and thrown.
                default:
                    throw new TormetoBCException("GetBankInfoResult に不正な値が渡されました。");
            }

            return result;
        }

        /// <summary>
        /// 会社口座に紐付く金融機関辞書の情報を作成します。 <operationLog//> なし版
        /// </summary>
        /// <param name="methodContext">会社口座のメソッドコンテキスト</param>
        /// <returns>作成された金融機関情報</returns>
        private BusinessEntityResult<BEBankInformation> CreateAccountInformationBankWithoutOpLog(BCBankAccountMethodContext methodContext)
        {
            // Mirror of CreateAccountInformationBank that calls CreateBankInformationWithoutOpLog,
            // so no bank log entry is written. Keep both switch statements alike.
            BusinessEntityResult<BEBankInformation> result = new BusinessEntityResult<BEBankInformation>();

            BEBankInformation bankInformation = new BEBankInformation();
            result.Target = bankInformation;

            switch (methodContext.GetBankInformation(bankInformation))
            {
                case BCBankAccountMethodContext.GetBankInfoResult.None:
                    result.Target = bankInformation;
                    break;
                case BCBankAccountMethodContext.GetBankInfoResult.BankAndBranch:
                    if (!bankInformation.Bank.Validate())
                    {
                        throw new TormetoBCException("金融機関辞書の金融機関データが不正です。");
                    }
                    if (!bankInformation.BankBranch.Validate())
                    {
                        throw new TormetoBCException("金融機関辞書の支店データが不正です。");
                    }
                    result = new BCBank().CreateBankInformationWithoutOpLog(bankInformation);
                    break;
                case BCBankAccountMethodContext.GetBankInfoResult.Branch:
                    if (!bankInformation.BankBranch.Validate())
                    {
                        throw new TormetoBCException("金融機関辞書の支店データが不正です。");
                    }
                    result = new BCBank().CreateBankInformationWithoutOpLog(bankInformation);
                    break;
                default:
                    throw new TormetoBCException("GetBankInfoResult に不正な値が渡されました。");
            }

            return result;
        }

        /// <summary>
        /// 会社口座を修正します。
        /// </summary>
        /// <param name="beBankAccount">会社口座</param>
        /// <returns>修正された会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry]
        public BusinessEntityResult<BEBankAccount> ModifyAccount(BEBankAccount beBankAccount)
        {
            // Updates one account under lock. It checks fee ranges, existence, currency and the
            // code rule, loads the linked bank and branch, writes the change, unlocks, and logs
            // the account name before and after.
            BusinessEntityResult<BEBankAccount> result = new BusinessEntityResult<BEBankAccount>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Target = beBankAccount;

            methodContext.MethodCode = MethodCode_Modify;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintFeeRange());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(BEBankAccount.MasterName, beBankAccount)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(BEBankAccount.MasterName, beBankAccount)));
            // A code rule check on the account. Code changes have their own path in
            // ChangeAccountCode.
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            // Must run before Modify. The duplicate-number handler below reads methodContext.Bank
            // and BankBranch to build its message.
            methodContext.RetrieveBankAndBranch();
            try
            {
                result.Target = methodContext.Modify();
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_BankAccount_BankBranchId_AccountKind_AccountNumber:
                        // Only the branch, kind and number key is expected here. A code clash
                        // cannot arise because the code may not change on this path.
                        constraintUnique = new ConstraintUnique("516", string.Format(BankErrorMessage.ConstraintUniqueCode_BankBranchId_AccountKind_AccountNumber, methodContext.Bank.Name, methodContext.BankBranch.Name, Tool.GetEnumFieldText<AccountKind>(beBankAccount.AccountKind), beBankAccount.AccountNumber));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return result;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (ex.Constraint)
                {
                    // Only the head-office reference is mapped. Bank and branch references are not
                    // expected, since they were just retrieved.
                    case DbConstraints.FK_BankAccount_HsId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_HsId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintReferenceTo);
                return result;
            }
            methodContext.Unlock();

            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.CurrentOpLog.Type = OperationLogType.Modify;
            bpContext.CurrentOpLog.SummaryFormat = Organization.ReplaceCompanyText("会社口座[@Code @Name]を修正");
            bpContext.SetOpLogSummary("@Code", beBankAccount.Code);
            bpContext.SetOpLogSummary("@Name", beBankAccount.Name);
            // Records the old name from Source and the new name from the input as a
            // before-and-after detail value.
            bpContext.CurrentOpLog.AddDetailValue(BEBankAccount.NameCaption, methodContext.Source.Name, beBankAccount.Name);
            return result;
        }

        /// <summary>
        /// 会社口座を修正します。  <operationLog//> なし
        /// </summary>
        /// <param name="beBankAccount">会社口座</param>
        /// <returns>修正された会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBankAccount> ModifyAccountWithoutOpLog(BEBankAccount beBankAccount)
        {
            // Unlogged twin of ModifyAccount with identical checks and error mapping.
            BusinessEntityResult<BEBankAccount> result = new BusinessEntityResult<BEBankAccount>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Target = beBankAccount;

            methodContext.MethodCode = MethodCode_Modify;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintFeeRange());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(BEBankAccount.MasterName, beBankAccount)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(BEBankAccount.MasterName, beBankAccount)));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            methodContext.RetrieveBankAndBranch();
            try
            {
                result.Target = methodContext.Modify();
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_BankAccount_BankBranchId_AccountKind_AccountNumber:
                        constraintUnique = new ConstraintUnique("516", string.Format(BankErrorMessage.ConstraintUniqueCode_BankBranchId_AccountKind_AccountNumber, methodContext.Bank.Name, methodContext.BankBranch.Name, Tool.GetEnumFieldText<AccountKind>(beBankAccount.AccountKind), beBankAccount.AccountNumber));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return result;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_BankAccount_HsId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", string.Format(BankErrorMessage.ConstraintReferenceTo_FK_BankAccount_HsId, beBankAccount.Code, beBankAccount.Name));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintReferenceTo);
                return result;
            }
            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// データベースから本社ID のクリアを行います。
        /// </summary>
        /// <param name="hsID">更新対象の本社ID</param>
        /// <returns>処理結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_ClearHsID + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCBankInternal.ClearHsID_Internal(int hsID)
        {
            // Reachable only through IBCBankInternal because it is an explicit interface
            // implementation. It clears the head-office Id on accounts in one batch while all
            // account locks are held.
            AccBusinessResult result = new AccBusinessResult();
            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);

            methodContext.MethodCode = MethodCode_ClearHsID;

            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            // Takes the "BankAccount" sync-process lock after the all-locks constraint is
            // registered but before the checks run.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("BankAccount");

            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                // On a lock failure, ExclusiveLockUser is copied so the caller can report who
                // holds the lock.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            // Runs as one batch for the given head-office Id, followed by Unlock.
            methodContext.BatchClearHsID(hsID);

            methodContext.Unlock();
            return result;
        }

        /// <summary>
        /// 会社口座を消去します。
        /// </summary>
        /// <param name="beBankAccount">会社口座</param>
        /// <returns>会社口座 削除真偽値</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry]
        public BusinessResult EraseAccount(BEBankAccount beBankAccount)
        {
            // Deletes one account under lock after existence and currency checks. A transfer
            // destination still using the account makes the delete fail with "005".
            BusinessResult result = new BusinessResult();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Target = beBankAccount;

            methodContext.MethodCode = MethodCode_Erase;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(BEBankAccount.MasterName, beBankAccount)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(BEBankAccount.MasterName, beBankAccount)));

            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            try
            {
                methodContext.Erase();
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceBy constraintReferenceBy = null;
                switch (ex.Constraint)
                {
                    // Matched by its literal name. It is not listed in DbConstraints.
                    case "FK_BankTransfer_BankAccount":
                        constraintReferenceBy = new ConstraintReferenceBy("005", string.Format(BankErrorMessage.ConstraintReferenceBy_FK_BankTransfer_BankAccount, beBankAccount.Code, beBankAccount.Name));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintReferenceBy);
                return result;
            }

            methodContext.Unlock();

            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.CurrentOpLog.Type = OperationLogType.Erase;
            bpContext.CurrentOpLog.SummaryFormat = Organization.ReplaceCompanyText("会社口座[@Code @Name]を削除");
            bpContext.SetOpLogSummary("@Code", beBankAccount.Code);
            bpContext.SetOpLogSummary("@Name", beBankAccount.Name);
            return result;
        }

        /// <summary>
        /// 会社口座のコードを変更します。
        /// </summary>
        /// <param name="beBankAccount">会社口座</param>
        /// <returns>変更された会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCode + ExpErrCode)]
        [OperationLogEntry]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBankAccount> ChangeAccountCode(BEBankAccount beBankAccount)
        {
            // Changes an account's code under lock, then logs the old code and name against the
            // new code.
            BusinessEntityResult<BEBankAccount> result = new BusinessEntityResult<BEBankAccount>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Target = beBankAccount;

            methodContext.MethodCode = MethodCode_ChangeCode;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(BEBankAccount.MasterName, beBankAccount)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(BEBankAccount.MasterName, beBankAccount)));

            // The returned object is cast back into result. If CheckConstraints returned an object
            // of another type, the cast would throw InvalidCastException.
            result = (BusinessEntityResult<BEBankAccount>)methodContext.CheckConstraints();
            if (BusinessStatus.Error == result.Status)
            {
                return result;
            }

            try
            {
                result.Target = methodContext.ChangeCode();
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_BankAccount_Code:
                        constraintUnique = new ConstraintUnique("001", string.Format(BankErrorMessage.ConstraintUniqueCode_Account, beBankAccount.Code));
                        break;
                    default:
                        throw;
                }
                methodContext.SetConstraintError(constraintUnique);
                return result;
            }
            methodContext.Unlock();

            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.CurrentOpLog.Type = OperationLogType.ChangeCode;
            bpContext.CurrentOpLog.SummaryFormat = Organization.ReplaceCompanyText("会社口座[@OldCode @OldName]を[@Code]にコード変更");
            // Source still holds the code and name as they were before the change, giving the
            // @OldCode and @OldName values.
            bpContext.SetOpLogSummary("@OldCode", methodContext.Source.Code);
            bpContext.SetOpLogSummary("@OldName", methodContext.Source.Name);
            bpContext.SetOpLogSummary("@Code", beBankAccount.Code);
            return result;
        }

        /// <summary>
        /// 会社口座を検索します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索された会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEBankAccount>> FindAccount(BEBankAccountCondition beCondition)
        {
            // Searches accounts after a spec check on the condition.
            BusinessEntityResult<List<BEBankAccount>> result = new BusinessEntityResult<List<BEBankAccount>>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_Find;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.Target = methodContext.Find();
            return result;
        }

        /// <summary>
        /// 特定の会社口座を取得します。
        /// </summary>
        /// <param name="accountId">会社口座ID</param>
        /// <returns>会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_Get + ExpErrCode)]
        [MethodSession(SessionMode.Redirect)]
        public BusinessEntityWithLockResult<BEBankAccount> GetAccount(Int32 accountId, bool forUpdate)
        {
            // Account counterpart of GetBank: it opens the session itself, optionally locks for
            // update, and returns the lock state.
            BusinessEntityWithLockResult<BEBankAccount> result = new BusinessEntityWithLockResult<BEBankAccount>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            BPContext bpContext = CallContextAccessor.GetBPContext();

            // Reuses an existing connection when present, otherwise opens one.
            if (!bpContext.IsInConnection) { bpContext.OpenSession(); }

            methodContext.TargetId = accountId;

            methodContext.MethodCode = MethodCode_Get;

            // For an update read, a transaction is started if needed and the lock is registered
            // ahead of the existence check.
            if (forUpdate)
            {
                if (!bpContext.IsInTransaction) { bpContext.BeginTransaction(); }
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(BEBankAccount.MasterName)));
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.Target = methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            // Tells the caller whether the lock was already held, as in GetBank.
            result.IsRepeatedLock = methodContext.IsRepeatedLock;
            return result;
        }

        /// <summary>
        /// 会社口座の件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetAccountCount(BEBankAccountCondition beCondition)
        {
            // Counts accounts matching the condition after the condition spec check.
            BusinessIntResult result = new BusinessIntResult();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_GetCount;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            if (BusinessStatus.Error == methodContext.CheckConstraints().Status)
            {
                return result;
            }

            result.BusinessValue = methodContext.GetCount();
            return result;
        }

        /// <summary>
        /// 振込手数料一括変更時用会社口座を検索します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索された会社口座</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindOriginal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEBankAccount>> IBCBankInternal.FindAccountOriginal_Internal(BEBankAccountCondition beCondition)
        {
            // Internal-only search through IBCBankInternal, with its own method code "BCBAN321".
            // The summary names it as the search for the bulk transfer-fee change.
            BusinessEntityResult<List<BEBankAccount>> result = new BusinessEntityResult<List<BEBankAccount>>();

            BCBankAccountMethodContext methodContext = new BCBankAccountMethodContext(result);
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_FindOriginal;

            // Runs a single constraint through CheckConstraint and casts the returned object back
            // into result, like ChangeAccountCode does.
            result = (BusinessEntityResult<List<BEBankAccount>>)methodContext.CheckConstraint(new ExceptionConstraintConditionSpec());
            if (BusinessStatus.Error == result.Status)
            {
                return result;
            }

            result.Target = methodContext.FindAccountOriginal();
            return result;
        }

        #endregion

        #region 共通

        /// <summary>
        /// キャッシュを最新の情報に更新する。
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessResult SyncCache()
        {
            // Runs outside any transaction. The bank cache is refreshed first, and the fee-group
            // cache is refreshed only if that succeeded.
            BusinessResult result = new BusinessResult();

            result = SyncCacheBank();
            if (result.Status == BusinessStatus.Error) { return result; }

            // The fee-group result becomes this method's result, so its error, if any, is what the
            // caller sees.
            result = BCFactory.Instance.CreateBCBankFeeGroupInternal().SyncCache_Internal();
            return result;
        }

        /// <summary>
        /// Refreshes the bank cache through the context. Any error the context records is reflected
        /// in the returned result, which SyncCache checks before going on.
        /// </summary>
        private BusinessResult SyncCacheBank()
        {
            BusinessResult result = new BusinessResult();

            BCBankMethodContext methodContext = new BCBankMethodContext(result);
            methodContext.MethodCode = MethodCode_SyncCache;

            methodContext.SyncCache();

            return result;
        }
        #endregion
    }
}
