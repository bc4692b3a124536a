/*
 * Runs the annual update of the foreign-currency account and sub-account settings. Schema, export
 * and import all come from TransferDetailFCManageKmkHojoBase. This class only supplies the write
 * step, which passes the parsed rows to the internal annual update together with the account,
 * sub-account and Hs lists held in the method context.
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

using FCManageKmkHojo = TORMETO.Acc.BusinessEntity.BEFCManageKmkHojo;


/**************************************************
* 
* 外貨管理科目・補助データの転送明細項目クラスです。
* 
* @class TransferDetailFCManageKmkHojoAnnualUpdate
* @extends TransferDetailFCManageKmkHojoBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨管理科目・補助データの転送データを管理するクラスです。
    /// </summary>
    internal class TransferDetailFCManageKmkHojoAnnualUpdate : TransferDetailFCManageKmkHojoBase
    {

        #region パブリック メソッド

        /// <summary>
        /// 取込先にデータを作成します。
        /// </summary>
        /// <param name="targetEntityList">作成対象のビジネスエンティティリスト</param>
        /// <param name="methodContext">転送メソッド向けのコンテキスト</param>
        /// <returns>ビジネス結果</returns>
        protected override BaseFramework.BusinessResult UpdateCore(List<FCManageKmkHojo> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The flag argument is the inverse of NewDataArea. The three update-area lists are
            // passed through unchanged, so they must already be set on the context before this
            // call.
            return BCFactory.Instance
                    .CreateBCFCManageKmkHojoInternal()
                        .UpdateAnnual_Internal(
                            targetEntityList,
                            !methodContext.NewDataArea,
                            methodContext.UpdateAreaKmkList,
                            methodContext.UpdateAreaHojoList,
                            methodContext.UpdateAreaHsList
                        );

        }// TransferDetailFCManageKmkHojoAnnualUpdate.UpdateCore

        #endregion

    }// Acc.BusinessComponent.TransferDetailFCManageKmkHojoAnnualUpdate {class}


}// TORMETO.Acc.BusinessComponent {namespace}
