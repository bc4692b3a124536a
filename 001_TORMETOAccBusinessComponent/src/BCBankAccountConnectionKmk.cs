/*
 * Handles creating, updating, deleting, searching and bulk-inserting the rows that link a company
 * bank account to its account items and sub-items: the bank account item, commission paid and
 * miscellaneous income. Each write method follows the same path. It builds a
 * BCBankAccountConnectionKmkMethodContext, sets the target and method code, registers constraints,
 * runs CheckConstraints, returns early on Error, and only then calls the data access object from
 * DAFactory. Unique and foreign-key violations raised by the database are turned into error
 * results with codes "010" or "007" by matching the constraint name, and unknown names are
 * rethrown. The nested constraint classes read the same method context.
 * ModifyConnectionItem_Internal and ContainsMaster serve callers that change or inspect item
 * masters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会社口座関連科目(ErrCode=BCBCK)のビジネスロジックコンポーネントです。
    /// </summary>
    [ExceptionContext("会社口座関連科目", "BCBCK", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BCBankAccountConnectionKmk : ContextBoundObject, IBCBankAccountConnectionKmkInternal, IBCBankAccountConnectionKmk
    {
        /// <summary>情報名</summary>
        internal const string Info = "会社口座関連科目";
        /// <summary>エラーコード</summary>
        internal const string ErrCode = "BCBCK";
        /// <summary>例外エラーコード</summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 会社口座
        /// </summary>
        private static readonly string BankAccount = TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社口座");

        /// <summary>
        /// 会社口座科目
        /// </summary>
        private static readonly string BankAccountKmk = TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社口座科目");

        /// <summary>
        /// 会社口座補助科目
        /// </summary>
        private static readonly string BankAccountHojo = TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社口座補助科目");

        /// <summary>支払手数料科目</summary>
        private const string CommissionPaidKmk = "支払手数料科目";
        /// <summary>雑収入科目</summary>
        private const string MiscellaneousIncomeKmk = "雑収入科目";
        /// <summary>支払手数料補助科目</summary>
        private const string CommissionPaidHojo = "支払手数料補助科目";
        /// <summary>雑収入補助科目</summary>
        private const string MiscellaneousIncomeHojo = "雑収入補助科目";

        /// <summary>メソッドコード定数（新規）</summary>
        private const string MethodCode_Create = "BCBCK010";
        /// <summary>メソッドコード定数（更新）</summary>
        private const string MethodCode_Modify = "BCBCK020";
        /// <summary>メソッドコード定数（削除）</summary>
        private const string MethodCode_Erase = "BCBCK030";
        /// <summary>メソッドコード定数（検索）</summary>
        private const string MethodCode_Find = "BCBCK050";
        /// <summary>メソッドコード定数（同期キャッシュ更新）</summary>
        private const string MethodCode_SyncCache = "BCBCK120";
        /// <summary>メソッドコード定数（一括新規）</summary>
        private const string MethodCode_BatchCreate = "BCBCK601";
        /// <summary>メソッドコード定数（科目リンク更新）</summary>
        private const string MethodCode_ModifyConnectionItem = "BCBCK521";
        /// <summary>メソッドコード定数（科目データの参照状態取得）</summary>
        private const string MethodCode_ContainsMaster = "BCBCK914";

        #region IBCBankAccountConnectionKmkInternal メンバ

        /// <summary>
        /// 会社口座関連科目テーブルにデータを１件追加します。
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">
        ///     会社口座関連科目テーブルに１件分のデータを保持しているクラス。
        /// </param>
        /// <returns>
        ///     会社口座関連科目テーブルに追加した１件分のデータを保持しているクラス。
        /// </returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = ErrCode + "010" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEBankAccountConnectionKmk> IBCBankAccountConnectionKmkInternal.Create_Internal(BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // 戻り値を生成します。
            BusinessEntityResult<BEBankAccountConnectionKmk> result = new BusinessEntityResult<BEBankAccountConnectionKmk>();

            // メソッドコンテキストを生成します。
            BCBankAccountConnectionKmkMethodContext methodContext = new BCBankAccountConnectionKmkMethodContext(result);

            // メソッドコンテキストに対象の会社口座関連科目エンティティを設定します。
            methodContext.Target = beBankAccountConnectionKmk;
            // メソッドコンテキストにメソッドコードを設定します。
            methodContext.MethodCode = BCBankAccountConnectionKmk.MethodCode_Create;

            // メソッドコンテキストに制約を加えます。
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // ExceptionConstraintNotNull is registered before the entity-specific constraints, so
            // the checks that read fields of the target come after the null check in the list.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // This nested constraint does not record an error code. It throws TormetoBCException
            // when no item ID is set at all, or when a sub-item is set without its item.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ExceptionConstraintNoConnectionItem());
            // The lock check records error "011" through SetConstraintError instead of throwing,
            // so the result comes back with Error status.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ConstraintInputLockEntity());
            // Records "007" when a chosen item and sub-item pair is not a valid combination. That
            // is the same code the foreign-key mapping below uses, so the client cannot tell the
            // two cases apart by code.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ConstraintExistHojoCombinationBankAccountConnectionKmk());

            // 制約を実行します。
            result = (BusinessEntityResult<BEBankAccountConnectionKmk>)methodContext.CheckConstraints();
            // Error here means at least one registered constraint recorded an error. Returning now
            // means Insert is never reached, so no row is written.
            if (result.Status == BusinessStatus.Error)
            {
                // メソッドコンテキストにより、制約条件を違反している場合はエラーの
                // 戻り値をクライアント層へ返します。
                return result;
            }

            // データアクセス層へ問い合わせます。
            try
            {
                // The entity returned by Insert becomes Target, so the caller gets back the stored
                // row, not the object it passed in.
                result.Target = DAFactory.Instance.CreateDABankAccountConnectionKmk().Insert(beBankAccountConnectionKmk);
            }
            catch (DuplicateKeyConstraintException duplicateException)
            {
                // 重複制約を確認し、エラーを設定して返す。
                ConstraintUnique cu = null;
                // Duplicate and foreign-key failures become constraint results, not exceptions, so
                // the client sees a normal Error with code "010" or "007".
                switch (duplicateException.Constraint)
                {
                    // This is the only duplicate mapped. The message names the bank account and
                    // quotes the submitted BankAccountId, so a second link row for the same
                    // account is reported as code "010".
                    case "UK_BankAccountConnectionKmk_BankAccountId":
                        // BankAccountId.ToString() is called directly, so the message shows the
                        // submitted value as text.
                        cu = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage1(BankAccount,  beBankAccountConnectionKmk.BankAccountId.ToString()));
                        break;
                    // Any other duplicate constraint, such as the primary key, is not translated.
                    default:
                        // A bare throw rethrows the original DuplicateKeyConstraintException with
                        // its stack trace intact, so it leaves this method as an exception and not
                        // as an error result.
                        throw;
                }
                // The translated constraint is recorded on the method context and returned as this
                // method's error result, in place of the empty result from before the insert.
                return (BusinessEntityResult<BEBankAccountConnectionKmk>)methodContext.SetConstraintError(cu);
            }
            catch (ReferenceConstraintException refException)
            {
                // 参照制約を確認し、エラーを設定して返す。
                ConstraintReferenceTo crt = null;
                // Each of the seven foreign keys on the table maps to the display name of the
                // master that was not found. For example,
                // FK_BankAccountConnectionKmk_CommissionPaidKmkId yields code "007" with a message
                // naming 支払手数料科目.
                switch (refException.Constraint)
                {
                    // The bank account reference uses BankAccount, which went through
                    // ReplaceCompanyText when the class was initialised.
                    case "FK_BankAccountConnectionKmk_BankAccountId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccount));
                        break;
                    // Uses BankAccountKmk, also passed through ReplaceCompanyText. The commission
                    // and income names below are fixed strings.
                    case "FK_BankAccountConnectionKmk_BankAccountKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccountKmk));
                        break;
                    // Commission paid item reference.
                    case "FK_BankAccountConnectionKmk_CommissionPaidKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, CommissionPaidKmk));
                        break;
                    // Miscellaneous income item reference.
                    case "FK_BankAccountConnectionKmk_MiscellaneousIncomeKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, MiscellaneousIncomeKmk));
                        break;
                    // Bank account sub-item reference, labelled with the replaced BankAccountHojo
                    // text.
                    case "FK_BankAccountConnectionKmk_BankAccountHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccountHojo));
                        break;
                    // Commission paid sub-item reference.
                    case "FK_BankAccountConnectionKmk_CommissionPaidHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, CommissionPaidHojo));
                        break;
                    // Miscellaneous income sub-item reference.
                    case "FK_BankAccountConnectionKmk_MiscellaneousIncomeHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, MiscellaneousIncomeHojo));
                        break;
                    // Foreign-key names not listed here are not translated.
                    default:
                        // Rethrows the original ReferenceConstraintException unchanged.
                        throw;
                }
                // Every mapped reference failure shares code "007". Only the message text tells
                // which master was missing.
                return (BusinessEntityResult<BEBankAccountConnectionKmk>)methodContext.SetConstraintError(crt);
            }

            // 戻り値を返します。
            return result;
        }

        /// <summary>
        /// 会社口座関連科目テーブルの、指定した会社口座関連科目ＩＤのデータを更新します。
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">
        ///     会社口座関連科目テーブルに１件分の更新データを保持しているクラス。
        /// </param>
        /// <returns>
        ///     会社口座関連科目テーブルを更新した１件分のデータを保持しているクラス。
        /// </returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = BCBankAccountConnectionKmk.ErrCode + "020" + BCBankAccountConnectionKmk.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEBankAccountConnectionKmk> IBCBankAccountConnectionKmkInternal.Modify_Internal(BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // 戻り値を生成します。
            BusinessEntityResult<BEBankAccountConnectionKmk> result = new BusinessEntityResult<BEBankAccountConnectionKmk>();

            // メソッドコンテキストを生成します。
            BCBankAccountConnectionKmkMethodContext methodContext = new BCBankAccountConnectionKmkMethodContext(result);

            // メソッドコンテキストに対象の会社口座関連科目エンティティを設定します。
            methodContext.Target = beBankAccountConnectionKmk;
            // メソッドコンテキストにメソッドコードを設定します。
            methodContext.MethodCode = BCBankAccountConnectionKmk.MethodCode_Modify;

            // メソッドコンテキストに制約を加えます。
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // The constraint list matches Create's, plus an ID check, because an update needs an
            // existing row to target.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // The ID-check message is built from the entity before any constraint runs. That call
            // happens while the list is built, ahead of the null check in CheckConstraints.
            methodContext.Constraints.Add(new ExceptionConstraintId(
                ErrorMessageException.GetExistMasterIdMessage(BEBankAccountConnectionKmk.MasterName, beBankAccountConnectionKmk)));
            // Same item-selection rule as Create: at least one item must be set, and no sub-item
            // may stand without its item.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ExceptionConstraintNoConnectionItem());
            // The lock check runs on update too, so a locked row cannot be changed here.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ConstraintInputLockEntity());
            // The item/sub-item pair check also applies on update.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ConstraintExistHojoCombinationBankAccountConnectionKmk());

            // 制約を実行します。
            result = (BusinessEntityResult<BEBankAccountConnectionKmk>)methodContext.CheckConstraints();
            // On Error the method returns before Update, so the stored row is left as it was.
            if (result.Status == BusinessStatus.Error)
            {
                // メソッドコンテキストにより、制約条件を違反している場合はエラーの
                // 戻り値をクライアント層へ返します。
                return result;
            }

            // データアクセス層へ問い合わせます。
            try
            {
                // Receives the affected-row count from Update's out parameter. The method does not
                // read it afterwards.
                Int32 affectedRecords = 0;
                // Only reference violations are caught below. A duplicate-key exception from
                // Update leaves this method untranslated.
                result.Target = DAFactory.Instance.CreateDABankAccountConnectionKmk().Update(beBankAccountConnectionKmk, out affectedRecords);
            }
            catch (ReferenceConstraintException refException)
            {
                // 参照制約を確認し、エラーを設定して返す。
                ConstraintReferenceTo crt = null;
                // This is the same mapping as in Create_Internal. A change to the foreign-key
                // names has to be made in all three copies.
                switch (refException.Constraint)
                {
                    // Bank account reference.
                    case "FK_BankAccountConnectionKmk_BankAccountId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccount));
                        break;
                    // Bank account item reference.
                    case "FK_BankAccountConnectionKmk_BankAccountKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccountKmk));
                        break;
                    // Commission paid item reference.
                    case "FK_BankAccountConnectionKmk_CommissionPaidKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, CommissionPaidKmk));
                        break;
                    // Miscellaneous income item reference.
                    case "FK_BankAccountConnectionKmk_MiscellaneousIncomeKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, MiscellaneousIncomeKmk));
                        break;
                    // Bank account sub-item reference.
                    case "FK_BankAccountConnectionKmk_BankAccountHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccountHojo));
                        break;
                    // Commission paid sub-item reference.
                    case "FK_BankAccountConnectionKmk_CommissionPaidHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, CommissionPaidHojo));
                        break;
                    // Miscellaneous income sub-item reference.
                    case "FK_BankAccountConnectionKmk_MiscellaneousIncomeHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, MiscellaneousIncomeHojo));
                        break;
                    // Unlisted constraint names propagate.
                    default:
                        // Rethrows the original exception.
                        throw;
                }
                // Returns the "007" error result with the message chosen above.
                return (BusinessEntityResult<BEBankAccountConnectionKmk>)methodContext.SetConstraintError(crt);
            }

            // 戻り値を返します。
            return result;
        }

        /// <summary>
        /// 会社口座関連科目テーブルから、指定したデータを削除します。
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = BCBankAccountConnectionKmk.ErrCode + "030" + BCBankAccountConnectionKmk.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCBankAccountConnectionKmkInternal.Erase_Internal(BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // 戻り値を生成します。
            BusinessResult result = new BusinessResult();

            // メソッドコンテキストを生成します。
            BCBankAccountConnectionKmkMethodContext methodContext = new BCBankAccountConnectionKmkMethodContext(result);

            // メソッドコンテキストに対象の会社口座関連科目エンティティを設定します。
            methodContext.Target = beBankAccountConnectionKmk;
            // メソッドコンテキストにメソッドコードを設定します。
            methodContext.MethodCode = BCBankAccountConnectionKmk.MethodCode_Erase;

            // メソッドコンテキストに制約を加えます。
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Erase uses a shorter list than Create or Modify. It has no item-selection rule and
            // no combination check, only null, spec, ID and lock.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // The ID check means the target must carry the ID of an existing row.
            methodContext.Constraints.Add(new ExceptionConstraintId(
                ErrorMessageException.GetExistMasterIdMessage(BEBankAccountConnectionKmk.MasterName, beBankAccountConnectionKmk)));
            // The lock constraint gets the full entity here, so a locked row is reported with
            // "011" and not deleted.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ConstraintInputLockEntity());

            // 制約を実行します。
            result = methodContext.CheckConstraints();
            // Delete runs only when every constraint passed. Exceptions from Delete are not caught
            // or translated here.
            if (result.Status == BusinessStatus.Error)
            {
                // メソッドコンテキストにより、制約条件を違反している場合はエラーの
                // 戻り値をクライアント層へ返します。
                return result;
            }

            // データアクセス層へ問い合わせます。
            DAFactory.Instance.CreateDABankAccountConnectionKmk().Delete(beBankAccountConnectionKmk);

            // 戻り値を返します。
            return result;
        }

        /// <summary>
        /// 会社口座関連科目の同期キャッシュを更新します。
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = BCBankAccountConnectionKmk.ErrCode + "120" + BCBankAccountConnectionKmk.ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessIntResult IBCBankAccountConnectionKmkInternal.SyncCache_Internal()
        {
            // Runs no constraints and has no method context. It is declared NotSupported, so the
            // cache refresh runs outside a transaction.
            BusinessIntResult result = new BusinessIntResult();

            // The integer returned by the data access SyncCache call is passed to the caller as
            // BusinessValue without being changed.
            result.BusinessValue = DAFactory.Instance.CreateDABankAccountConnectionKmk().SyncCache();

            // 戻り値を返します。
            return result;
        }

        #endregion
        
        #region メソッド

        /// <summary>
        /// 会社口座関連科目テーブルを、指定した条件でリレーションを考慮した上に検索します。
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ(条件部)。</param>
        /// <returns>
        /// 処理結果を表す<see cref="BusinessEntityResult" />を戻します。
        /// </returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = BCBankAccountConnectionKmk.ErrCode + "050" + BCBankAccountConnectionKmk.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityResult<List<BEBankAccountConnectionKmk>> Find(BEBankAccountConnectionKmkCondition beCondition)
        {
            // 戻り値を生成します。
            BusinessEntityResult<List<BEBankAccountConnectionKmk>> result = new BusinessEntityResult<List<BEBankAccountConnectionKmk>>();

            // メソッドコンテキストを生成します。
            BCBankAccountConnectionKmkMethodContext methodContext = new BCBankAccountConnectionKmkMethodContext(result);

            // メソッドコンテキストに対象の会社口座関連科目エンティティを設定します。
            methodContext.Condition = beCondition;
            // メソッドコンテキストにメソッドコードを設定します。
            methodContext.MethodCode = BCBankAccountConnectionKmk.MethodCode_Find;

            // メソッドコンテキストに制約を加えます。
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約を実行します。
            result = (BusinessEntityResult<List<BEBankAccountConnectionKmk>>)methodContext.CheckConstraints();
            // Only the condition is validated. Under RequiresNew, the search runs in its own new
            // transaction.
            if (result.Status == BusinessStatus.Error)
            {
                // メソッドコンテキストにより、制約条件を違反している場合はエラーの
                // 戻り値をクライアント層へ返します。
                return result;
            }

            // データアクセス層へ問い合わせます。
            result.Target = DAFactory.Instance.CreateDABankAccountConnectionKmk().Select(beCondition);

            // 戻り値を返します。
            return result;
        }

        /// <summary>
        /// 会社口座関連科目テーブルにデータを一括で追加します。
        /// </summary>
        /// <param name="beBankAccountConnectionKmkList">
        ///     会社口座関連科目テーブルに追加するデータを保持しているクラスリスト。
        /// </param>
        /// <returns>
        ///     会社口座関連科目テーブルに追加したデータを保持しているクラスリスト。
        /// </returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = ErrCode + "601" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEBankAccountConnectionKmk>> IBCBankAccountConnectionKmkInternal.BatchCreate_Internal(List<BEBankAccountConnectionKmk> beBankAccountConnectionKmkList)
        {
            // 戻り値を生成します。
            BusinessEntityResult<List<BEBankAccountConnectionKmk>> result = new BusinessEntityResult<List<BEBankAccountConnectionKmk>>();

            // メソッドコンテキストを生成します。
            var methodContext = new BCBankAccountConnectionKmkMethodContext(result);

            // コレクションを格納します。
            methodContext.Targets = beBankAccountConnectionKmkList;

            // メソッドコードを設定します。
            methodContext.MethodCode = MethodCode_BatchCreate;

            // メソッドコンテキストに制約を加えます。
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBankAccountConnectionKmk>());

            // 制約条件に違反したらエラーの戻り値をクライアント層へ返します。
            result = (BusinessEntityResult<List<BEBankAccountConnectionKmk>>)methodContext.CheckConstraints();
            // This first pass checks only the collection itself, before any single entity is
            // looked at.
            if (result.Status == BusinessStatus.Error)
            {
                // A failed collection check returns here, before the per-item constraints are set
                // up.
                return result;
            }

            // 個々の制約を設定して各データに適用します。
            methodContext.Constraints.Clear();
            // The same context is reused with a new constraint list. Clear removes the collection
            // check so it does not run again for each item.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Spec validation is applied to each entity.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // Unlike Create_Internal, the per-item list has no lock check and no item/sub-item
            // combination check.
            methodContext.Constraints.Add(new BCBankAccountConnectionKmk.ExceptionConstraintNoConnectionItem());

            // List.Exists stops at the first predicate that returns true. Only the first failing
            // entity's error is recorded, and the entities after it are not checked.
            bool existError = beBankAccountConnectionKmkList.Exists((target) =>
            {
                // Target is overwritten on each pass, so the constraints read the current list
                // element from the shared context.
                methodContext.Target = target;
                // Each call runs the three per-item constraints against the current Target.
                BusinessResult checkResult = methodContext.CheckConstraints();
                if (checkResult.Status == BusinessStatus.Error)
                {
                    // The error code is cut with Substring(8) and recorded again with its message
                    // on the batch context. Substring throws ArgumentOutOfRangeException if the
                    // code is shorter than eight characters.
                    methodContext.SetConstraintError(checkResult.ErrorCode.Substring(8), checkResult.ErrorMessage);
                    // Returning true ends the Exists scan at this entity.
                    return true;
                }
                // Returning false moves the scan on to the next entity.
                return false;
            });

            // existError is true only when some entity failed its checks.
            if (existError)
            {
                // Returns before BatchInsert, so a single bad entity keeps the whole list from
                // being inserted.
                return result;
            }

            // データアクセス層へ問い合わせます。
            try
            {
                // All rows go in one call inside the Required transaction, so a database error
                // leaves none of them inserted.
                result.Target = DAFactory.Instance.CreateDABankAccountConnectionKmk().BatchInsert(beBankAccountConnectionKmkList);
            }
            catch (DuplicateKeyConstraintException de)
            {
                // 重複制約を確認し、エラーを設定して返す。
                ConstraintUnique cu = null;
                // The batch mapping has the same shape as Create's but uses a different unique
                // message.
                switch (de.Constraint)
                {
                    // The exception names only the constraint, not the clashing row, so
                    // GetUniqueIdMessage2 is called with no ID value.
                    case "UK_BankAccountConnectionKmk_BankAccountId":
                        cu = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(BankAccount));
                        break;
                    // Other duplicate constraints are not translated.
                    default:
                        // Rethrows the original duplicate-key exception.
                        throw;
                }
                // Returns the error with code "010" for the whole batch.
                return (BusinessEntityResult<List<BEBankAccountConnectionKmk>>)methodContext.SetConstraintError(cu);
            }
            catch (ReferenceConstraintException re)
            {
                // 参照制約を確認し、エラーを設定して返す。
                ConstraintReferenceTo crt = null;
                // This is the same seven-way foreign-key mapping used in Create_Internal and
                // Modify_Internal.
                switch (re.Constraint)
                {
                    // Bank account reference.
                    case "FK_BankAccountConnectionKmk_BankAccountId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccount));
                        break;
                    // Bank account item reference.
                    case "FK_BankAccountConnectionKmk_BankAccountKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccountKmk));
                        break;
                    // Commission paid item reference.
                    case "FK_BankAccountConnectionKmk_CommissionPaidKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, CommissionPaidKmk));
                        break;
                    // Miscellaneous income item reference.
                    case "FK_BankAccountConnectionKmk_MiscellaneousIncomeKmkId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, MiscellaneousIncomeKmk));
                        break;
                    // Bank account sub-item reference.
                    case "FK_BankAccountConnectionKmk_BankAccountHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, BankAccountHojo));
                        break;
                    // Commission paid sub-item reference.
                    case "FK_BankAccountConnectionKmk_CommissionPaidHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, CommissionPaidHojo));
                        break;
                    // Miscellaneous income sub-item reference.
                    case "FK_BankAccountConnectionKmk_MiscellaneousIncomeHojoId":
                        crt = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                            BEBankAccountConnectionKmk.MasterName, MiscellaneousIncomeHojo));
                        break;
                    // Unlisted names propagate.
                    default:
                        // Rethrows the original reference exception.
                        throw;
                }
                // Returns the "007" error for the batch. The message does not say which row
                // referred to the missing master.
                return (BusinessEntityResult<List<BEBankAccountConnectionKmk>>)methodContext.SetConstraintError(crt);
            }

            // 戻り値を返します。
            return result;
        }
                
        /// <summary>
        /// 科目・補助科目の変更に合わせて、会社口座関連科目の参照先を更新します。
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = BCBankAccountConnectionKmk.ErrCode + "521" + BCBankAccountConnectionKmk.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult<List<Int32>> IBCBankAccountConnectionKmkInternal.ModifyConnectionItem_Internal(EntryItemType entryItemType, List<Int32> idList)
        {
            // No constraints or method context are used. The ID list goes straight to the data
            // access object.
            BusinessResult<List<Int32>> result = new BusinessResult<List<Int32>>();

            // Starting with an empty list means the early return below gives callers an empty
            // list, not null.
            result.BusinessValue = new List<Int32>();

            // 対象データが無い場合は、早期終了する。
            if(idList == null || idList.Count == 0)
            {
                // A null or empty idList returns at once: no select, no update and no sync log.
                return result;
            }

            List<Int32> existIdList = null;
            // One data access instance serves the select, the update, the delete and the log
            // write, in that order.
            DABankAccountConnectionKmk dabankAccountConnectionKmk = DAFactory.Instance.CreateDABankAccountConnectionKmk();
            switch(entryItemType)
            {
                // For items (Kmk), rows are updated and then rows that no longer reference any
                // item are deleted.
                case EntryItemType.Kmk:
                    // The true flag selects the item side. The IDs returned are the ones the table
                    // refers to.
                    existIdList = dabankAccountConnectionKmk.SelectRefMasterBankAccountConnectionKmk(idList, true);
                    // If no row refers to any of the IDs, nothing is written and the method
                    // returns an empty list.
                    if(existIdList.Count > 0)
                    {
                        // The full idList is passed, not just existIdList. For example, idList
                        // {3,5,8} with existIdList {5} still updates with {3,5,8}.
                        dabankAccountConnectionKmk.UpdateRefMasterBankAccountConnectionKmk(idList, true);
                        // The delete runs only in the Kmk branch, and only after the update.
                        dabankAccountConnectionKmk.DeleteNotRefKmkBankAccountConnectionKmk();
                    }
                    break;
                // For sub-items (Hojo), only the update runs, with false selecting the sub-item
                // side. Nothing is deleted.
                case EntryItemType.Hojo:
                    // This select uses the sub-item side of the table.
                    existIdList = dabankAccountConnectionKmk.SelectRefMasterBankAccountConnectionKmk(idList, false);
                    if(existIdList.Count > 0)
                    {
                        // The update again gets the whole idList, as in the item branch.
                        dabankAccountConnectionKmk.UpdateRefMasterBankAccountConnectionKmk(idList, false);
                    }
                    break;
                default:
                    // Any EntryItemType other than Kmk or Hojo throws before anything is written.
                    throw new TormetoArgumentException("entryItemType に不正な値が渡されました。");
            }

            // 更新対象がある場合のみ同期ログを書き込む。
            if(existIdList != null && existIdList.Count > 0)
            {
                // The sync log is written once per call, and only when at least one ID was found
                // to be referenced.
                dabankAccountConnectionKmk.WriteSyncLog_ModifyEntry();
            }

            // The caller gets the IDs found by the select. In the example above that is {5}, not
            // the full input.
            result.BusinessValue = existIdList;

            // The result status is never set to Error here. Failures arrive as exceptions.
            return result;
        }

        /// <summary>
        /// 指定した科目・補助科目が会社口座関連科目から参照されているかを取得します。
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = BCBankAccountConnectionKmk.ErrCode + "914" + BCBankAccountConnectionKmk.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessBoolResult ContainsMaster(EntryItemType entryItemType, Int32 masterId)
        {
            // The masterId is not validated and no constraints run. Under RequiresNew, the lookup
            // runs in a new transaction of its own.
            BusinessBoolResult result = new BusinessBoolResult();

            // One data access object answers either question.
            DABankAccountConnectionKmk dabankAccountConnectionKmk = DAFactory.Instance.CreateDABankAccountConnectionKmk();

            // The enum value picks which reference column is checked.
            switch(entryItemType)
            {
                // For an item ID, the value comes from RefersKmk.
                case EntryItemType.Kmk:
                    result.BusinessValue = dabankAccountConnectionKmk.RefersKmk(masterId);
                    break;
                // For a sub-item ID, the value comes from RefersHojo.
                case EntryItemType.Hojo:
                    result.BusinessValue = dabankAccountConnectionKmk.RefersHojo(masterId);
                    break;
                default:
                    // Any other EntryItemType throws instead of returning false.
                    throw new TormetoArgumentException("entryItemType に不正な値が渡されました。");
            }

            // BusinessValue holds the boolean from whichever Refers call ran.
            return result;
        }


        #endregion

        /// <summary>
        /// DBテーブルに登録されているデータベース制約の名前
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// Each value equals its field name and matches the constraint names compared as string
            /// literals in the catch blocks above. No catch maps this primary-key name.
            /// </summary>
            public const string PK_BankAccountConnectionKmk = "PK_BankAccountConnectionKmk";
            /// <summary>
            /// The unique key name that Create_Internal and BatchCreate_Internal translate to
            /// "010".
            /// </summary>
            public const string UK_BankAccountConnectionKmk_BankAccountId = "UK_BankAccountConnectionKmk_BankAccountId";
            /// <summary>
            /// This and the following six foreign-key names are the ones translated to "007".
            /// </summary>
            public const string FK_BankAccountConnectionKmk_BankAccountId = "FK_BankAccountConnectionKmk_BankAccountId";
            /// <summary>
            /// Bank account item foreign key.
            /// </summary>
            public const string FK_BankAccountConnectionKmk_BankAccountKmkId = "FK_BankAccountConnectionKmk_BankAccountKmkId";
            /// <summary>
            /// Commission paid item foreign key.
            /// </summary>
            public const string FK_BankAccountConnectionKmk_CommissionPaidKmkId = "FK_BankAccountConnectionKmk_CommissionPaidKmkId";
            /// <summary>
            /// Miscellaneous income item foreign key.
            /// </summary>
            public const string FK_BankAccountConnectionKmk_MiscellaneousIncomeKmkId = "FK_BankAccountConnectionKmk_MiscellaneousIncomeKmkId";
            /// <summary>
            /// Bank account sub-item foreign key.
            /// </summary>
            public const string FK_BankAccountConnectionKmk_BankAccountHojoId = "FK_BankAccountConnectionKmk_BankAccountHojoId";
            /// <summary>
            /// Commission paid sub-item foreign key.
            /// </summary>
            public const string FK_BankAccountConnectionKmk_CommissionPaidHojoId = "FK_BankAccountConnectionKmk_CommissionPaidHojoId";
            /// <summary>
            /// Miscellaneous income sub-item foreign key.
            /// </summary>
            public const string FK_BankAccountConnectionKmk_MiscellaneousIncomeHojoId = "FK_BankAccountConnectionKmk_MiscellaneousIncomeHojoId";
        }

        /// <summary>
        /// 連携元科目・補助科目をどれか１つは指定されていることを保証する制約 (ExceptionConstraint).
        /// </summary>
        private sealed class ExceptionConstraintNoConnectionItem : IBusinessConstraint
        {
            /// <summary>
            /// The message goes through ReplaceCompanyText once, when the type is initialised, not
            /// on every check.
            /// </summary>
            private static readonly string ErrorMessageNotAllItem = TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText(
                "会社口座科目、支払手数料科目または雑収入科目のいずれかを指定してください。");
            /// <summary>
            /// The {0} placeholder is filled with the item name that IsOnlyHojoId hands back
            /// through its out parameter.
            /// </summary>
            private const string ErrorMessageNoItem = "[{0}] を指定してください。";

            /// <summary>
            /// 連携元科目・補助科目をどれか１つは指定されていることを保証する制約 (ExceptionConstraint).
            /// </summary>
            /// <param name="methodContext">メソッドコンテクスト.</param>
            public void Check(BCMethodContext methodContext)
            {
                // An as-cast gives null for any other context type, and the constraint then passes
                // without checking anything.
                BCBankAccountConnectionKmkMethodContext bcMethodContext = methodContext as BCBankAccountConnectionKmkMethodContext;
                if (bcMethodContext == null)
                {
                    // メソッドコンテキストが違うなら、ここでは何もしない
                    return;
                }

                // Starts empty and is filled only by IsOnlyHojoId below.
                string errMsg_Item = string.Empty;

                // This check runs first. When no item ID is set at all, the general message is
                // thrown and the sub-item check never runs.
                if (bcMethodContext.HasSetAtLeastKmkId() == false)
                {
                    // 連携元科目が金額科目のいずれも設定されて無い場合
                    throw new TormetoBCException(ErrorMessageNotAllItem, EventLogEntryType.Warning);
                }

                // True when a sub-item is set without its item. The out value then names the
                // missing item for the message.
                if (bcMethodContext.IsOnlyHojoId(out errMsg_Item))
                {
                    // 補助科目は設定されているが科目が設定されていない場合
                    throw new TormetoBCException(string.Format(ErrorMessageNoItem, errMsg_Item), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 入力ロック情報のチェックを行う制約 (ConstraintInputLockEntity)
        /// </summary>
        internal sealed class ConstraintInputLockEntity : IBusinessConstraint
        {
            /// <summary>
            /// Used by Create_Internal and Modify_Internal, and also by Erase_Internal.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBankAccountConnectionKmkMethodContext bcMethodContext =
                    methodContext as BCBankAccountConnectionKmkMethodContext;
                // Another context type makes this constraint pass silently.
                if (bcMethodContext == null)
                {
                    // メソッドコンテキストが違うなら、ここでは何もしない
                    return;
                }

                // When Target is not a BEBankAccountConnectionKmk the check returns without error,
                // which the Japanese comment ties to deletion.
                BEBankAccountConnectionKmk beData = methodContext.Target as BEBankAccountConnectionKmk;
                if (beData == null)
                {
                    // 削除権限用のエンティティならＯＫ
                    return;
                }

                // KmkLockType is read straight after CheckMasterLock on the same entity. Keep that
                // order when editing.
                bcMethodContext.CheckMasterLock(beData);

                // Any value other than None counts as locked. Error "011" is recorded, and
                // later constraints still run.
                if (beData.KmkLockType != MasterLockType.None)
                {
                    // 入力ロック対象の場合
                    string MsgLock = bcMethodContext.CreateMasterLockErrorMessage();
                    // 制約条件オブジェクトに、エラーコードとエラーメッセージをセットして返す
                    methodContext.SetConstraintError("011", MsgLock);
                }
            }
        }

        /// <summary>
        /// 設定した会社口座科目と補助科目の組合せの存在チェックを行う制約(NotExistHojoConnbinationBankAccountConnectionKmk)
        /// </summary>
        internal sealed class ConstraintExistHojoCombinationBankAccountConnectionKmk : IBusinessConstraint
        {
            /// <summary>
            /// Registered only by Create_Internal and Modify_Internal, not by the batch insert or
            /// delete.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBankAccountConnectionKmkMethodContext bcMethodContext =
                    methodContext as BCBankAccountConnectionKmkMethodContext;
                // Another context type passes without a check.
                if (bcMethodContext == null)
                {
                    // メソッドコンテキストが違うなら、ここでは何もしない
                    return;
                }

                // 補助科目が指定されている項目にて、
                // 科目：補助科目の組み合わせが、1つ1つ存在しているか調べる。
                if (!bcMethodContext.IsCombination())
                {
                    // 参照先が存在しないエラーを設定する。
                    string errorMessage = ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                        BEBankAccountConnectionKmk.MasterName, "補助科目");
                    // The message names the generic label 補助科目, not the field that failed. The
                    // caller learns that some pair is invalid but not which one.
                    methodContext.SetConstraintError("007" /*ConstraintReferenceTo*/, errorMessage);
                }
            }
        }
    }
}
