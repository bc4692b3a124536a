/*
 * Rejects balance or daily-occurrence input dated outside the accounting period. Check loads the
 * period into the context's Comp through RetrieveXComp, then tests each input core's date against
 * the inclusive StartDate to EndDate range. At the first out-of-range date it throws a
 * TormetoBCException instead of recording a constraint error, so no later core is examined.
 */
using System;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Services;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Manager;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [DS03-005]
    /// 今年度の残高登録・日次発生登録で会計期間外の日付にエラーメッセージを出力する。
    /// </summary>
    sealed class ExceptionConstraintInputDate : IBusinessConstraint
    {
        void IBusinessConstraint.Check( BCMethodContext methodContext )
        {
            //▼▼▼▼▼▼▼▼▼ 1.BCMethodContextをBCCombinationAreaMethodContextにダウンキャスト ▼▼▼▼▼▼▼▼▼
            BCCombinationAreaMethodContext combinationAreaMcx = methodContext as BCCombinationAreaMethodContext;
            //▲▲▲▲▲▲▲▲▲ 1.BCMethodContextをBCCombinationAreaMethodContextにダウンキャスト ▲▲▲▲▲▲▲▲▲

            //▼▼▼▼▼▼▼▼▼ 2.再利用Messageを取得 ▼▼▼▼▼▼▼▼▼

            // BECombinationDataInputDataのInstanceを取得
            BECombinationDataInputData inputData = combinationAreaMcx.Target as BECombinationDataInputData;


            // 会計期間の取得
            combinationAreaMcx.RetrieveXComp();

            // DataInputDataCoreList取得Loop
            foreach ( BECombinationDataInputDataCore inputDataCore in inputData.InputDataCoreList )
            {
                //初期表示時の合算番号なしデータに関しては処理しない。

                // 入力日付が会計期間内かどうか
                // 会計期間内ではない
                if ( !( combinationAreaMcx.Comp.StartDate <= inputDataCore.InputDate.InputDate
                    && inputDataCore.InputDate.InputDate <= combinationAreaMcx.Comp.EndDate ) ) //<<─{Object}
                {
                    // 合算番号なし＆基準日インスタンスが返す初期値＝Empty
                    if ( !( inputDataCore.InputDate.CombinationNumber == 0
                            && inputDataCore.InputDate.InputDate == IntDate.Empty ) )
                    {
                        // Error                    
                        StringBuilder message = new StringBuilder();
                        message.AppendFormat( "合算番号 '{0}' に会計期間外の日付が指定されています。",
                            inputDataCore.InputDate.CombinationNumber );
                        message.AppendLine();
                        // Raised with the Warning entry type, and the message carries the
                        // offending combination number.
                        throw new TormetoBCException( message.ToString(), System.Diagnostics.EventLogEntryType.Warning );
                    }
                }
            }
            //▲▲▲▲▲▲▲▲▲ 2.再利用Messageを取得 ▲▲▲▲▲▲▲▲▲
        }
    }
}
