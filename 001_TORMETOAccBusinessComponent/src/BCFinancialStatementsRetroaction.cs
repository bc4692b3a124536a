/*
 * Handles the financial-statement retroaction records kept per account (KmkId): bulk update,
 * delete by account, internal search, and a report that puts retroaction amounts beside
 * prior-period balances. Each method builds a BCFinancialStatementsRetroactionMethodContext,
 * registers constraints, and returns early when CheckConstraints reports an error, before any
 * data-access call. Modify and Erase_Internal reach context.Unlock only after the data call
 * succeeds. GetRetroactionList chains Find_Internal, an account search and a balance search, then
 * merges them in CreateRetroactionReportList. There each balance-sheet account of the
 * carry-forward attribute group yields one detail row, and total lines are appended afterwards.
 */
using System;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.PreComputingCalc;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 決算書遡及によるビジコン
    /// </summary>
    [LoggingContext(), SessionContext(), OperationLogContext(), ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    public class BCFinancialStatementsRetroaction : ContextBoundObject, IBCFinancialStatementsRetroactionInternal, IBCFinancialStatementsRetroaction
    {
        #region 定数
        internal const string Info = "決算書遡及による影響額";              // オペレーション名称
        internal const string ErrCode = "BCFSR";                            // オペレーションコード
        /// <summary>
        /// Method error codes are built as ErrCode + method code + ExpErrCode; for Modify that
        /// gives "BCFSR" + "BCFSR020" + "900" = "BCFSRBCFSR020900".
        /// </summary>
        internal const string ExpErrCode = "900";                           // システム例外エラーコード

        private const string MethodCode_Modify = "BCFSR020";                // メソッドコード
        private const string MethodCode_Erase_Internal = "BCFSR030";        // メソッドコード
        private const string MethodCode_Find_Internal = "BCFSR050";         // メソッドコード

        private const string MethodCode_GetRetroactionList = "BCFSR308";    // メソッドコード

        /// <summary>
        /// Database constraint names compared with ReferenceConstraintException.Constraint in
        /// Modify; only the foreign-key name is turned into a constraint error there.
        /// </summary>
        internal static class DbConstraints
        {
            public const string UK_FinancialStatementsRetroaction_KmkId = "UK_FinancialStatementsRetroaction_KmkId";
            public const string FK_FinancialStatementsRetroaction_KmkId = "FK_FinancialStatementsRetroaction_KmkId";
        }
        #endregion

        #region 更新関連操作

        /// <summary>
        /// 一括更新 
        /// </summary>  
        /// <param name="beRetroactionList">一括更新対象</param>
        /// <br>Note       : 決算書遡及のビジネスロジックを一括更新します。</br>
        /// <br>Date       : 2019/9/4</br>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode), TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEFinancialStatementsRetroaction>> Modify(List<BEFinancialStatementsRetroaction> beRetroactionList)
        {
            BusinessEntityResult<List<BEFinancialStatementsRetroaction>> result = new BusinessEntityResult<List<BEFinancialStatementsRetroaction>>();

            BCFinancialStatementsRetroactionMethodContext context = new BCFinancialStatementsRetroactionMethodContext(result);
            context.Targets = beRetroactionList;
            context.MethodCode = MethodCode_Modify;
            // Constraints are registered in this order: the collection is not null, each item
            // meets its spec, every target id is locked (AllIdLocked), then the input-lock check
            // for this entity.
            context.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEFinancialStatementsRetroaction>());
            context.Constraints.Add(new ExceptionConstraintCollectionSpec<BEFinancialStatementsRetroaction>());
            context.Constraints.Add(new ExceptionConstraintLocked() { AllIdLocked = true });
            context.Constraints.Add(new ConstraintFinancialStatementsRetroactionInputLockEntity());
            result = (BusinessEntityResult<List<BEFinancialStatementsRetroaction>>)context.CheckConstraints();
            // On any constraint error the method returns before the database is touched, so
            // nothing is written and Unlock is not called.
            if (result.Status == BusinessStatus.Error) { return result; }

            try
            {
                // Data Access
                result.Target = DAFactory.Instance.CreateDAFinancialStatementsRetroaction().BatchUpdate(beRetroactionList);
            }
            catch (DuplicateKeyConstraintException)
            {
                // Duplicate-key violations are not translated here; they propagate to the caller
                // unchanged.
                throw;
            }
            catch (ReferenceConstraintException ex)
            {
                IBusinessConstraintError error = null;

                // Only a foreign-key failure on KmkId becomes constraint error "007", with a
                // message saying the referenced 勘定科目 does not exist; any other constraint name is
                // rethrown.
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_FinancialStatementsRetroaction_KmkId:
                        error = new ConstraintReferenceTo(
                            "007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(context.EntityName, "勘定科目"));
                        break;

                    default:
                        throw;
                }

                // This error is returned as the result rather than thrown, and this path returns
                // without calling context.Unlock.
                return (BusinessEntityResult<List<BEFinancialStatementsRetroaction>>)context.SetConstraintError(error);
            }

            // Reached only after BatchUpdate succeeds; result.Target holds what BatchUpdate
            // returned.
            context.Unlock();
            return result;
        }


        /// <summary>
        /// 削除 
        /// </summary>  
        /// <param name="kmkId">勘定科目ID</param>
        /// <br>Note       : 決算書遡及のビジネスロジックを削除します。</br>
        /// <br>Date       : 2019/9/4</br>
        [MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_Erase_Internal + ExpErrCode), TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCFinancialStatementsRetroactionInternal.Erase_Internal(int kmkId)
        {

            BusinessResult result = new BusinessResult();

            BCFinancialStatementsRetroactionMethodContext context = new BCFinancialStatementsRetroactionMethodContext(result);
            context.TargetId = kmkId;
            context.MethodCode = MethodCode_Erase_Internal;
            // While the lock is taken, UseKmkMasterName makes EntityName read 勘定科目 so lock
            // messages name the account master; it is switched back before the delete.
            context.UseKmkMasterName = true;
            context.Constraints.Add(new ConstraintBeginLock());
            result = context.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            context.UseKmkMasterName = false;
            try
            {
                // Data Access
                DAFactory.Instance.CreateDAFinancialStatementsRetroaction().Delete(kmkId);
            }
            catch (ReferenceConstraintException)
            {
                // Reference violations raised by the delete are rethrown as they are.
                throw;
            }

            context.Unlock();
            return result;
        }

        #endregion

        #region 抽出メソッド

        /// <summary>
        /// 決算書遡及内部抽出メソッド
        /// </summary>  
        /// <param name="beCondition">抽出条件</param>
        /// <returns>BusinessEntityResult</returns>
        /// <br>Note       : 決算書遡及の内部用抽出を行います。</br>
        /// <br>Date       : 2019/9/4</br>  
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find_Internal + ExpErrCode), TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEFinancialStatementsRetroaction>> IBCFinancialStatementsRetroactionInternal.Find_Internal(BEFinancialStatementsRetroactionCondition beCondition)
        {
            BusinessEntityResult<List<BEFinancialStatementsRetroaction>> result = new BusinessEntityResult<List<BEFinancialStatementsRetroaction>>();

            // Held as the base BCMethodContext type because only Condition, MethodCode and the
            // constraint list are used; the condition spec is the single check before Select runs.
            BCMethodContext context = new BCFinancialStatementsRetroactionMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Find_Internal;
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            result = (BusinessEntityResult<List<BEFinancialStatementsRetroaction>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            // Data Access
            result.Target = DAFactory.Instance.CreateDAFinancialStatementsRetroaction().Select(beCondition);

            return result;
        }

        #endregion

        #region 帳票

        /// <summary>
        /// 遡及影響額表抽出メソッド
        /// </summary>
        /// <returns>BusinessEntityResult</returns>
        /// <br>Note       : 遡及影響額表を抽出します。</br>
        /// <br>Date       : 2019/9/10</br>
        [MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_GetRetroactionList + ExpErrCode), TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<List<BEFinancialStatementsRetroactionReport>> GetRetroactionList(bool forUpdate)
        {
            BusinessEntityWithLockResult<List<BEFinancialStatementsRetroactionReport>> result = new BusinessEntityWithLockResult<List<BEFinancialStatementsRetroactionReport>>();

            BCFinancialStatementsRetroactionMethodContext context = new BCFinancialStatementsRetroactionMethodContext(result);
            context.MethodCode = MethodCode_GetRetroactionList;

            // With forUpdate true, all locks are taken first through one direct CheckConstraint
            // call, with EntityName switched to 勘定科目 for its messages; with false no lock is taken
            // and only the reference-master checks below run.
            if (forUpdate)
            {
                context.UseKmkMasterName = true;
                result = (BusinessEntityWithLockResult<List<BEFinancialStatementsRetroactionReport>>)context.CheckConstraint(new ConstraintBeginAllLocks());
                if (result.Status == BusinessStatus.Error) { return result; }

                context.UseKmkMasterName = false;
            }

            // Both reference-master lock checks, for accounts and for departments, run whether or
            // not forUpdate is set, and report with the Calc message type.
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));
            result = (BusinessEntityWithLockResult<List<BEFinancialStatementsRetroactionReport>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            // 決算書遡及検索
            BusinessEntityResult<List<BEFinancialStatementsRetroaction>> financialStatementsRetroactionResult = BCFactory.Instance.CreateBCFinancialStatementsRetroactionInternal().Find_Internal(null);
            // Find_Internal is called with a null condition; on failure its result is attached as
            // InnerResult and the outer result is returned without a Target.
            if (financialStatementsRetroactionResult.Status == BusinessStatus.Error)
            {
                result.InnerResult = financialStatementsRetroactionResult;
                return result;
            }

            //BS科目抽出
            BusinessEntityResult<List<BEKmk>> kmkListBSResult = BCFactory.Instance.CreateBCKmk().Find(CreateKmkCondition(context.Comp));
            // Accounts are searched with the attribute range, ordering and pattern built by
            // CreateKmkCondition from context.Comp.
            if (kmkListBSResult.Status == BusinessStatus.Error)
            {
                result.InnerResult = kmkListBSResult;
                return result;
            }

            //　前期以前繰越(前期末残高)
            BusinessEntityResult<List<BEDateZan>> resultGetBalanceList = new BCDateZan().Find(CreateDateZanConditionGetBalanceList());
            if (resultGetBalanceList.Status == BusinessStatus.Error)
            {
                // Unlike the two searches above, a balance-search failure also records a
                // constraint error on the context, using the error code from its ninth character
                // onward and the original message.
                context.SetConstraintError(resultGetBalanceList.ErrorCode.Substring(8), resultGetBalanceList.ErrorMessage);
                result.InnerResult = resultGetBalanceList;
                return result;
            }

            // 修正前と修正後の抽出
            List<BEFinancialStatementsRetroactionReport> retroactionReportList = CreateRetroactionReportList(resultGetBalanceList.Target, kmkListBSResult.Target, financialStatementsRetroactionResult.Target);

            // 合計行追加
            BEFinancialStatementsRetroactionReportExtension.CalcTotalLine(retroactionReportList);
            // Kmk references are cleared after CalcTotalLine runs, so no returned row, detail or
            // total, carries an account entity.
            retroactionReportList.ForEach(delegate (BEFinancialStatementsRetroactionReport target)
            {
                target.Kmk = null;
            });

            result.Target = retroactionReportList;
            // The context's ExclusiveRecord is handed back alongside the rows.
            result.ExclusiveRecord = context.ExclusiveRecord;

            return result;
        }

        #endregion

        #region Private予備メソッド

        /// <summary>
        /// 勘定科目抽出条件作成処理
        /// </summary>
        /// <returns>勘定科目抽出条件</returns>
        /// <br>Note       : 勘定科目抽出条件を作成します。</br>
        /// <br>Date       : 2019/9/5</br>
        private BEKmkCondition CreateKmkCondition(BEComp comp)
        {
            BEKmkCondition kmkCondition = new BEKmkCondition();

            // 科目属性コード =10000000～19999999 : 繰越欄勘定科目用施設文言属性コードが対象
            kmkCondition.KmkAttributeLinkNumberCollection.Add(10000000);
            // Both bounds go into the same collection; with the Between operator they form the
            // range 10000000 to 19999999.
            kmkCondition.KmkAttributeLinkNumberCollection.Add(19999999);
            kmkCondition.KmkAttributeLinkNumberOperator = WhereQueryOperator.Between;

            // 並び順 : 科目属性ｺｰﾄﾞ昇順
            kmkCondition.OrderBy = BEKmkCondition.OrderByType.KmkAttributeLinkNumber;
            kmkCondition.OrderByDirection = true;

            // 勘定科目属性パターン: コンパネ貸借対照表設定
            kmkCondition.Pattern = comp.DefaultKmkAttributePattern;

            return kmkCondition;
        }

        /// <summary>
        /// 前期以前繰越(前期末残高)抽出条件作成処理
        /// </summary>
        /// <returns>残高情報抽出条件</returns>
        /// <br>Note       : 日付残高抽出条件を作成します。</br>
        /// <br>Date       : 2019/9/6</br>
        private BEDateZanCondition CreateDateZanConditionGetBalanceList()
        {
            // Filters balances by exact match on Date, BuId and HojoId using the values set below;
            // KmkId itself is not set, only its operator is reset to the enum default, and the
            // rows are later keyed by KmkId.
            BEDateZanCondition condition = new BEDateZanCondition();
            condition.Date = IntDate.Empty;
            condition.DateOperator = WhereQueryOperator.Equal;
            condition.KmkIdOperator = default(WhereQueryOperator);
            condition.BuId = 0;
            condition.BuIdOperator = WhereQueryOperator.Equal;
            condition.HojoId = 0;
            condition.HojoIdOperator = WhereQueryOperator.Equal;

            return condition;
        }

        /// <summary>
        /// 遡及影響リストの作成
        /// </summary>
        /// <returns>遡及影響リスト</returns>
        /// <br>Note       : 遡及影響リストを作成します。</br>
        /// <br>Date       : 2019/9/9</br>
        private List<BEFinancialStatementsRetroactionReport> CreateRetroactionReportList(List<BEDateZan> dateZanList, List<BEKmk> kmkListBS, List<BEFinancialStatementsRetroaction> retroactionList)
        {
            List<BEFinancialStatementsRetroactionReport> results = new List<BEFinancialStatementsRetroactionReport>();

            // 繰越欄勘定科目と一致する勘定科目をもとに集計
            // 繰越欄科目文言属性is反映対象チェック用の辞書作成 KmkId で一意
            var retroactionDic = retroactionList.ToDictionary(r=>r.KmkId);

            // 前期以前繰越用の辞書作成 KmkId で一意
            var dateZanDic = dateZanList.ToDictionary(dateZan => dateZan.KmkId);

            kmkListBS.ForEach(delegate (BEKmk kmk)
            {
                // Null or empty accounts, and accounts outside the carry-forward facility phrase
                // attribute group, produce no row.
                if (BEKmk.IsNullOrEmpty(kmk) || !kmk.IsGroupType(KmkAttributeGroupType.CarryforwardKmkFacilityPhraseAttribute))
                {
                    return;
                }

                BEFinancialStatementsRetroactionReport report = new BEFinancialStatementsRetroactionReport();

                // 修正前と修正後の辞書
                BEFinancialStatementsRetroaction retroaction = null;
                // An account without a retroaction record falls back to
                // BEFinancialStatementsRetroaction.Empty, and one without a balance to a new
                // BEDateZan, so every qualifying account still gets a detail row.
                if (!retroactionDic.TryGetValue(kmk.Id, out retroaction))
                {
                    retroaction = BEFinancialStatementsRetroaction.Empty;
                }

                // 前期以前繰越(前期末残高)用の辞書
                BEDateZan dateZan = null;
                if (!dateZanDic.TryGetValue(kmk.Id, out dateZan))
                {
                    dateZan = new BEDateZan();
                }

                report.Type = DataType.Detail;
                report.KmkId = kmk.Id;
                report.Kmk = kmk;

                // Amounts are netted toward the account's own side. Example: a debit account with
                // retroaction Dr 500, Cr 200 and balance Dr 1000, Cr 400 gets DrMoney 300 and
                // BeginningBalance 600; a credit account with the same figures gets CrMoney -300
                // and BeginningBalance -600.
                if (kmk.DrCrMode == DrCrMode.Dr) // 貸借区分=借
                {
                    report.DrMoney = retroaction.DrMoney - retroaction.CrMoney;
                    report.BeginningBalance = dateZan.DrMoney - dateZan.CrMoney;
                }else if (kmk.DrCrMode == DrCrMode.Cr) // 貸借区分=貸
                {
                    report.CrMoney = retroaction.CrMoney - retroaction.DrMoney;
                    report.BeginningBalance = dateZan.CrMoney - dateZan.DrMoney;
                }

                // An account whose DrCrMode is neither Dr nor Cr is still added, with its amounts
                // left at their defaults.
                results.Add(report);
            });

            return results;
        }
        #endregion
    }
}
