/*
 * Runs the monthly report calculation as a fixed chain of steps on the method context. It syncs
 * cached masters, reads parameters, validates them, loads the master container and runs the
 * balance calculation, returning early on the first Error. It then passes the monthly item list
 * through merge, lock hiding, totals and master-reference clearing before building the result and
 * computing ratios. The column number from GetLastMoneySetColumnNumber and the master container
 * are threaded through the later steps, so their order matters.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 月次集計計算出力の業務処理テンプレート実装クラス
    /// </summary>
    internal static class MonthlyReportCalculateTemplate
    {
        public static BusinessResult Execute(BCMonthlyReportCalculateOutputMethodContextBase methodContext)
        {
            // The context's result must implement IMonthlyReportResult; otherwise an argument
            // exception is thrown before any step runs.
            if (!(methodContext.BusinessResult is IMonthlyReportResult))
                throw AccExceptionFactory.CreateArgumentException("実行コンテキスト");

            BusinessResult result = methodContext.BusinessResult;

            // キャッシュされているマスタデータの取得
            result = methodContext.SyncCacheMaster();
            // Each step replaces result, and an Error status stops the chain at the first failing
            // step.
            if (result.Status == BusinessStatus.Error)
                return result;

            // パラメータの取得
            result = methodContext.RetrieveXCompReturnResult();
            if (result.Status == BusinessStatus.Error)
                return result;

            // パラメータの妥当性検査
            result = methodContext.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            // マスタ情報取得
            var mstContainer = methodContext.GetMasterContainer();
            {
                // A failed master load is reported on the validation step's result object rather
                // than on the container's own result.
                if (mstContainer.BusinessResult.Status == BusinessStatus.Error)
                {
                    // Only three characters of the container's error code are copied, starting at
                    // index 8, so that code must be at least 11 characters long or Substring
                    // throws.
                    result.SetErrorInfo(
                        mstContainer.BusinessResult.ErrorCode.Substring(8, 3),
                        mstContainer.BusinessResult.ErrorMessage
                    );
                    // The context's original BusinessResult is attached as the inner result of the
                    // returned error.
                    result.InnerResult = methodContext.BusinessResult;
                    return result;
                }
            }

            // 残高計算の実行
            result = methodContext.CalculateZanCalc(mstContainer);
            // This is the last status check; the list-building steps, CreateResult and SetRatio
            // run unconditionally, and SetRatio's return value is what the caller receives.
            if (result.Status == BusinessStatus.Error)
                return result;

            // 最終導出金額列の取得
            var valueItemColumnNumber = methodContext.GetLastMoneySetColumnNumber();

            // 月次項目リストを作成
            var zanCalcList
                = methodContext.CreateMonthlyItemList(mstContainer, valueItemColumnNumber);

            // 試算表の軸をマージする
            zanCalcList
                = methodContext.MergeTrialBalanceAxis(zanCalcList, mstContainer, valueItemColumnNumber);

            // ロック時の項目を非表示にする
            zanCalcList
                = methodContext.HideItemCaseOfLock(zanCalcList);

            // カラム毎の合計値を設定する
            zanCalcList
                = methodContext.SetTotal(zanCalcList, valueItemColumnNumber, mstContainer);

            // マスタの参照を削除
            zanCalcList
                = methodContext.ClearReferenceMaster(zanCalcList);

            // 返却用のクラスを生成
            result = methodContext.CreateResult(valueItemColumnNumber, zanCalcList, mstContainer);

            // 帳票の比率項目を計算する
            return methodContext.SetRatio(result);
        }
    }
}
