/*
 * Searches for output candidates for the monthly report by syncing cached masters, validating,
 * then storing the candidate list read from the master container in the result's Target. Each
 * step's result is cast to the generic entity result type, so a context step returning another
 * BusinessResult type makes the cast throw InvalidCastException.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 月次集計計算出力の出力候補検索のテンプレート実装クラス
    /// </summary>
    internal static class MonthlyReportFindOutputCandidateTemplate
    {
        /// <summary>
        /// 月次集計計算出力の出力候補検索を実行します。
        /// </summary>
        /// <param name="methodContext"></param>
        /// <returns></returns>
        public static BusinessEntityResult<List<BEOutputCandidate>> Execute(BCMonthlyReportFindOutputCandidateMethodContextBase methodContext)
        {
            var result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.BusinessResult;

            // キャッシュされているマスタデータの取得
            result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.SyncCacheMaster();
            // An Error status from either step returns at once, leaving Target unset.
            if (result.Status == BusinessStatus.Error)
                return result;

            // パラメータの妥当性検査
            result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            // 出力候補マスタを取得する
            result.Target = methodContext.GetOutputCandidateList(methodContext.GetMasterContainer());

            // Target is set on the object returned by ValidateConstraints, not on the context's
            // initial result.
            return result;
        }
    }
}
