/*
 * Computes annexed detailed statement output for two formats, hospital accounting and financial
 * statements, and lists payout candidates for the hospital-accounting format. Each public method
 * hands its result object to a dedicated method context and runs that context's steps in a fixed
 * order. It returns result as it stands as soon as a step returns false, so any error details must
 * be placed on result by the context that was given it. The two calculations fetch balances once
 * and, for each flag set in sheetTypeFlags, wrap them in one section entity; sections whose flag
 * is clear stay unassigned.
 */
#region REFERENCES
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.McaAnnexedDetailedStatement;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
#endregion

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 附属明細表ビジネスコンポーネントクラス。
    /// </summary>
    [ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    public class BCMcaAnnexedDetailedStatement : ContextBoundObject, IBCMcaAnnexedDetailedStatement
    {
        #region CONSTANTS

        /// <summary>
        /// 名称。
        /// <remarks>
        /// (注意) SPｻｰﾊﾞｵﾌﾞｼﾞｪｸﾄ名
        /// </remarks>
        /// </summary>
        internal const string Name = "附属明細表";

        /// <summary>
        /// 略号。
        /// <remarks>
        /// (注意) プログラムID 先頭5文字
        /// </remarks>
        /// </summary>
        internal const string Code = "BCMAS";

        /// <summary>
        /// 例外発生時エラーコード 
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 附属明細データ出力メソッド コード。
        /// </summary>
        internal const string MethodCode_CalculateOutput = Code + "080";

        /// <summary> 附属明細-検索(払出用)のメソッドコード </summary>
        internal const string MethodCode_FindOutputCandidate = Code + "450";

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// 附属明細表病院会計準則の出力金額の計算を行う。
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ(集計条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
        /// <param name="sheetTypeFlags">出力対象の様式種類フラグ</param>
        /// <returns>附属明細表病院会計準則ビジネスエンティティ結果。</returns>
        /// <remarks>
        /// 決算書毎に科目を「科目属性グループ」で群別けし、明細として様式種類ごとに返す。<br/>
        /// 値としては科目毎に算出した残高を入れる。<br/>
        /// 会計Tryで改修事項について是正が必要な場合には留意しておくとよい。
        /// <para>コンポーネント内部で生成したビジネスエンティティ(Tmpとしているビジネスエンティティ)、
        /// そのビジネスエンティティを使用し、ビジネスコンポーネント内でDBにTmpを作成し処理する場合があるが、
        /// その場合にはmethodContext.IsServerTransaction is falseの条件分岐を行うことが必要である。</para>
        /// </remarks>
        [MethodException(ExceptionVerb.Original, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIMcaAnnexedDetailedStatementHospitalAccounting CalculateOutput_HospitalAccounting(
            BEAccCondition beCondition,
            MASHaOutputSheetTypeFlags sheetTypeFlags)
        {
            // result is created first because each method context is constructed with it.
            BIMcaAnnexedDetailedStatementHospitalAccounting result = new BIMcaAnnexedDetailedStatementHospitalAccounting();

            // Steps run as sync local master cache, validate constraints against sheetTypeFlags,
            // load masters, then fetch balances. GetZanCalc reads Comp and KmkList from the
            // context, so the context must already hold them when it is called.
            BCCalculateOutputHospitalAccountingMethodContext methodContext =
                new BCCalculateOutputHospitalAccountingMethodContext(result, beCondition);

            // ローカルマスター同期化
            if (!methodContext.SyncCacheMasters())
                return result;

            // 制約違反
            if (!methodContext.ValidateConstraints(sheetTypeFlags))
                return result;

            // マスター取得
            if (!methodContext.LoadMasters(sheetTypeFlags))
                return result;

			// 科目残高データ取得
            BusinessEntityResult<List<BEZanCalc>> zanCalcListResult =
                methodContext.GetZanCalc(beCondition, methodContext.Comp, methodContext.KmkList);
            // A balance fetch error stops the method before any section is built, so every section
            // of result stays unassigned.
            if (zanCalcListResult.Status == BusinessStatus.Error)
                return result;

            // 様式毎の出力情報を取得
            if (sheetTypeFlags.HasFlag(MASHaOutputSheetTypeFlags.NetAssets))
            {
                // NetAssets is the only hospital section that also takes KmkAttributeGroupList
                // from the context; the others are built from the balance list alone.
                result.NetAssets = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEHospitalAccountingNetAssets(zanCalcListResult.Target, methodContext.KmkAttributeGroupList);
            }

            // Each block tests its own flag independently, so any combination of sections can be
            // requested in one call; HasFlag is true when all bits of its argument are set in
            // sheetTypeFlags.
            if (sheetTypeFlags.HasFlag(MASHaOutputSheetTypeFlags.FixedAssets))
            {
                result.FixedAssets = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEHospitalAccountingFixedAssets(zanCalcListResult.Target);
            }

            if (sheetTypeFlags.HasFlag(MASHaOutputSheetTypeFlags.LoanReceivable))
            {
                result.LoanReceivable = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEHospitalAccountingLoanReceivable(zanCalcListResult.Target);
            }

            if (sheetTypeFlags.HasFlag(MASHaOutputSheetTypeFlags.LoanPayable))
            {
                result.LoanPayable = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEHospitalAccountingLoanPayable(zanCalcListResult.Target);
            }

            if (sheetTypeFlags.HasFlag(MASHaOutputSheetTypeFlags.ReserveAccount))
            {
                result.ReserveAccount = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEHospitalAccountingReserveAccount(zanCalcListResult.Target);
            }

            // Every section constructor receives the same balance list, so balances are fetched
            // once per call however many sections are requested.
            if (sheetTypeFlags.HasFlag(MASHaOutputSheetTypeFlags.Paycheck))
            {
                result.Paycheck = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEHospitalAccountingPaycheck(zanCalcListResult.Target);
            }

            // result can come back with no sections when none of the six checked flags is set.
            return result;
        }

        /// <summary>
        /// 附属明細表財務諸表の出力金額の計算を行う
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ(集計条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
        /// <param name="sheetTypeFlags">出力対象の様式種類フラグ</param>
        /// <returns>附属明細表財務諸表ビジネスエンティティ結果。</returns>
        /// <remarks>
        /// 決算書毎に科目を「科目属性グループ」で群別けし、明細として様式種類ごとに返す。<br/>
        /// 値としては科目毎に算出した残高を入れる。<br/>
        /// 会計Tryで改修事項について是正が必要な場合には留意しておくとよい。
        /// <para>コンポーネント内部で生成したビジネスエンティティ(Tmpとしているビジネスエンティティ)、
        /// そのビジネスエンティティを使用し、ビジネスコンポーネント内でDBにTmpを作成し処理する場合があるが、
        /// その場合にはmethodContext.IsServerTransaction is falseの条件分岐を行うことが必要である。</para>
        /// </remarks>
        [MethodException(ExceptionVerb.Original, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIMcaAnnexedDetailedStatementFinancialDeliverables CalculateOutput_FinancialDeliverables(
            BEAccCondition beCondition,
            MASFdOutputSheetTypeFlags sheetTypeFlags)
        {
            BIMcaAnnexedDetailedStatementFinancialDeliverables result = new BIMcaAnnexedDetailedStatementFinancialDeliverables();

            // The company is retrieved first here, since SyncCacheMasters and LoadMasters both
            // take methodContext.Comp. sheetTypeFlags goes to the constructor, so
            // ValidateConstraints takes no arguments, and GetZanCalc takes Comp, KmkList and
            // BuList.
            BCCalculateOutputFinancialDeliverablesMethodContext methodContext =
                new BCCalculateOutputFinancialDeliverablesMethodContext(result ,beCondition, sheetTypeFlags);

            // 会社情報の取得
            if (!methodContext.RetrieveComp())
                return result;

            // ローカルマスター同期化
            if (!methodContext.SyncCacheMasters(methodContext.Comp))
                return result;

            // 制約違反
            if (!methodContext.ValidateConstraints())
                return result;

            // マスター取得
            if (!methodContext.LoadMasters(methodContext.Comp))
                return result;

			// 科目残高データ取得
            BCCalculateOutputFinancialDeliverablesMethodContext.KmkAndKmkBuZanCalc kmkAndKmkBuZanCalc =
                methodContext.GetZanCalc(methodContext.Comp, methodContext.KmkList, methodContext.BuList);
            // KmkAndKmkBuZanCalc carries one Status plus two balance lists, KmkZanCalcList and
            // KmkBuZanCalcList; an error here ends the method before any section is built.
            if (kmkAndKmkBuZanCalc.Status == BusinessStatus.Error)
                return result;

            // 様式毎の出力情報を取得
            if (sheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.BusinessCost1))
            {
                // 部門が商品や事業ごとか集約かで処理を分岐
                if (methodContext.Comp.BuManageMode == BuManageMode.NotManage)
                {
                    // With BuManageMode.NotManage, BusinessCost1 is built from KmkZanCalcList, and
                    // with any other mode from KmkBuZanCalcList; the mode is passed to the
                    // constructor in both cases.
                    result.BusinessCost1 = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                        BEFinancialDeliverablesBusinessCost1(kmkAndKmkBuZanCalc.KmkZanCalcList, methodContext.Comp.BuManageMode);
                }
                else
                {
                    result.BusinessCost1 = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                        BEFinancialDeliverablesBusinessCost1(kmkAndKmkBuZanCalc.KmkBuZanCalcList, methodContext.Comp.BuManageMode);
                }
            }

            if (sheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.BusinessCost2))
            {
                // BusinessCost2 and the remaining sections always use KmkZanCalcList, whatever
                // BuManageMode is.
                result.BusinessCost2 = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEFinancialDeliverablesBusinessCost2(kmkAndKmkBuZanCalc.KmkZanCalcList);
            }

            if (sheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.FixedAssets))
            {
                result.FixedAssets = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEFinancialDeliverablesFixedAssets(kmkAndKmkBuZanCalc.KmkZanCalcList);
            }

            if (sheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.LoanPayable))
            {
                result.LoanPayable = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEFinancialDeliverablesLoanPayable(kmkAndKmkBuZanCalc.KmkZanCalcList);
            }

            if (sheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.ReserveAccount))
            {
                result.ReserveAccount = new Acc.BusinessEntity.McaAnnexedDetailedStatement.
                    BEFinancialDeliverablesReserveAccount(kmkAndKmkBuZanCalc.KmkZanCalcList);
            }

            return result;
        }

        /// <summary>
        /// 附属明細情報の検索(新ā会計用 払出候補金額表示)
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ(集計条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
        /// <param name="buOutputCondition">ビジネスエンティティ(部門別出力条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
        /// <returns>ビジネスエンティティ結果</returns>
        /// <remarks>
        /// 病院会計準則用の払い出し候補金額を表示する。<br/>
        /// <para>コンポーネント内部で生成したビジネスエンティティ(Tmpとしているビジネスエンティティ)、
        /// そのビジネスエンティティを使用し、ビジネスコンポーネント内でDBにTmpを作成し処理する場合があるが、
        /// その場合にはmethodContext.IsServerTransaction is falseの条件分岐を行うことが必要である。</para>
        /// </remarks>
        [MethodException(ExceptionVerb.Strict, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_HospitalAccounting(
            BEAccCondition beCondition,
            Acc.BusinessEntity.BuOutputCondition buOutputCondition)
        {
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            // In this method ValidateConstraints runs before SyncCacheMasters, the reverse of the
            // hospital calculation, so a constraint failure ends the call before any cache work.
            var methodContext = new Acc.BusinessComponent.McaAnnexedDetailedStatement.
                BCFindOutputCandidateHospitalAccountingMethodContext(result, beCondition, buOutputCondition);

            // 制約違反
            if (!methodContext.ValidateConstraints())
                return result;

            // ローカルマスター同期化
            if (!methodContext.SyncCacheMasters())
                return result;

            // マスター取得
            if (!methodContext.LoadMasters())
                return result;

            // 払出候補一覧の取得
            result.Target = methodContext.GetOutputCandidateList();

            // Target is set only when all three steps succeed; after an earlier return it keeps
            // the value the new result started with.
            return result;
        }

        #endregion
    }
}
