/*
 * Runs the annual update of the foreign-currency master for this transfer. It also stores the
 * resulting currency list on the method context, where TransferDetailExchangeRate.UpdateCore reads
 * it as UpdateAreaForeignCurrencyList.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.Cooperation;
using TORMETO.BusinessComponent.Financial;
using TORMETO.BusinessComponent.FinancialAnalysis;
using TORMETO.BusinessComponent.Master;
using TORMETO.BusinessComponent.Tools;
using TORMETO.TSOne;

using ForeignCurrency = TORMETO.Acc.BusinessEntity.BEForeignCurrency;


/**************************************************
* 
* 外貨データの転送明細項目クラスです。
* 
* @class TransferDetailForeignCurrencyAnnualUpdate
* @extends TransferDetailForeignCurrencyBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨データの転送データを管理するクラスです。
    /// </summary>
    internal class TransferDetailForeignCurrencyAnnualUpdate : TransferDetailForeignCurrencyBase
    {

        #region パブリック メソッド

        /// <summary>
        /// 取込先にデータを作成します。
        /// </summary>
        /// <param name="targetEntityList">作成対象のビジネスエンティティリスト</param>
        /// <param name="methodContext">転送メソッド向けのコンテキスト</param>
        /// <returns>ビジネス結果</returns>
        protected override BaseFramework.BusinessResult UpdateCore(List<ForeignCurrency> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The flag argument is true exactly when NewDataArea is false. The comp and the Hs
            // list come from the context.
            BusinessEntityResult<List<ForeignCurrency>> result =
                BCFactory.Instance.CreateBCForeignCurrencyInternal()
                    .UpdateAnnual_Internal(
                        targetEntityList,
                        !methodContext.NewDataArea,
                        methodContext.UpdateDataAreaComp,
                        methodContext.UpdateAreaHsList
                    );

            // 外貨を作る方針により、外貨の汎用一覧をコンテキストに保存
            methodContext.UpdateAreaForeignCurrencyList = result.Target;
            // The context is updated before returning, whatever status the result carries, and the
            // same result goes back to the caller.
            return result;
        }// TransferDetailForeignCurrencyAnnualUpdate.UpdateCore

        #endregion

    }// Acc.BusinessComponent.TransferDetailForeignCurrencyAnnualUpdate {class}


}// TORMETO.Acc.BusinessComponent {namespace}
