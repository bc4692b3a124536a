/*
 * Computes the business analysis report by syncing only the Kmk local master cache, checking
 * constraints and loading masters through BCMcaBusinessAnalysisReportMethodContext, calculating
 * balances, and filling two lists on the result. Failures end the call in different ways: a sync
 * failure copies its error into result, a null master or failed balance calculation returns result
 * as is, and a master that fails Validate throws TormetoBCException. The calculation list is built
 * before the output list, which is derived from it.
 */
#region REFERENCES
using System;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
#endregion

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析表ビジネスコンポーネントクラス。
    /// </summary>
    [ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    public class BCMcaBusinessAnalysisReport : ContextBoundObject, IBCMcaBusinessAnalysisReport
    {
        #region CONSTANTS
        /// <summary>
        /// 名称。
        /// <remarks>
        /// (注意) SPｻｰﾊﾞｵﾌﾞｼﾞｪｸﾄ名
        /// </remarks>
        /// </summary>
        internal const string Name = "経営分析表";
        /// <summary>
        /// 略号。
        /// <remarks>
        /// (注意) プログラムID 先頭5文字
        /// </remarks>
        /// </summary>
        internal const string Code = "BCMBR";
        /// <summary>
        /// 例外発生時エラーコード 
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 経営分析出力金額の計算。
        /// </summary>
        internal const string MethodCode_CalculateOutput = Code + "080";

        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// 経営分析表の出力金額の計算を行う。
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ(集計条件) 処理条件のみインスタンス化の状態で受取るものとする。</param>
        /// <returns>経営分析表ビジネスエンティティ結果。</returns>
        /// <remarks>
        /// 決算書毎に科目を「科目属性グループ」で群別けし、明細として項目毎に返す。<br/>
        /// 値としては科目毎に算出した残高を入れる。<br/>
        /// 会計Tryで改修事項について是正が必要な場合には留意しておくとよい。
        /// <para>コンポーネント内部で生成したビジネスエンティティ(Tmpとしているビジネスエンティティ)、
        /// そのビジネスエンティティを使用し、ビジネスコンポーネント内でDBにTmpを作成し処理する場合があるが、
        /// その場合にはmethodContext.IsServerTransaction is falseの条件分岐を行うことが必要である。</para>
        /// </remarks>
        [MethodException(ExceptionVerb.Original, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIMcaBusinessAnalysisReportResult CalculateOutput(BEAccCondition beCondition)
        {
            BIMcaBusinessAnalysisReportResult result = new BIMcaBusinessAnalysisReportResult();

            // ローカルマスター同期化
            var localMastersSyncCacher = new BCReportLocalMastersSyncCacher();
            // Only the Kmk cacher is registered, so no other local master is synced before the
            // calculation.
            localMastersSyncCacher.SyncCachers.Add(new KmkSyncCacher());    // 科目のみ
            if (!localMastersSyncCacher.SyncCacheLocalMasters())
            {
                // The syncer's own Result keeps the error, so its code and message are copied to
                // result and the whole syncer result is attached as InnerResult.
                result.SetErrorInfo(localMastersSyncCacher.Result.ErrorCode, localMastersSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMastersSyncCacher.Result;
                return result;
            }

            // 制約違反
            var mca = new BCMcaBusinessAnalysisReportMethodContext(result, beCondition, MethodCode_CalculateOutput);

            // result is replaced by what SatisfiesConstraints returns, and its Status decides
            // whether processing continues.
            result = mca.SatisfiesConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            // マスタ取得
            var localMaster = mca.RetrieveMaster();
            // A null master ends the call with result returned as is; this method sets no error
            // for that case.
            if (localMaster == null)
                return result;

            // マスターデータ未取得の場合、TormetoBCExceptionを発生させ処理を終了
            if (!localMaster.Validate())
                throw new TormetoBCException("経営分析表の計算に必要なマスターが取得できていません。");

            // 科目残高データ取得
            if (!mca.CalculateZanCalc(localMaster.XComp.Comp, localMaster.KmkList))
                return result;


			// 計算結果リスト作成
            result.CalculationResultList.AddRange(mca.CreateCalculationReportList(localMaster));

			// 出力結果リスト作成
            result.ResultList.AddRange(mca.CreateReportList(result.CalculationResultList, localMaster));

            // CalculationResultList is filled before CreateReportList reads it to build
            // ResultList, so those two steps must keep that order.
            return result;
        }
        #endregion
    }
}
