/*
 * Writes the parsed foreign-currency rows into a combined area in a single internal batch create,
 * using the comp from the method context. Schema, export and import come from
 * TransferDetailForeignCurrencyBase. Unlike the annual-update subclass, it leaves
 * UpdateAreaForeignCurrencyList on the context as it was.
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
* @class TransferDetailForeignCurrencyCombinationArea
* @extends TransferDetailForeignCurrencyBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨データの転送データを管理するクラスです。
    /// </summary>
    internal class TransferDetailForeignCurrencyCombinationArea : TransferDetailForeignCurrencyBase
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
            // The list is passed through without filtering, and the result of the batch is
            // returned directly.
            return BCFactory.Instance.CreateBCForeignCurrencyInternal()
                .BatchCreate_Internal(methodContext.UpdateDataAreaComp, targetEntityList);

        }// TransferDetailForeignCurrencyCombinationArea.UpdateCore

        #endregion

    }// Acc.BusinessComponent.TransferDetailForeignCurrencyCombinationArea {class}


}// TORMETO.Acc.BusinessComponent {namespace}
