/*
 * Writes foreign-currency account/sub-account settings into a combined area. Before the batch
 * create, the parsed rows are reduced to one setting per account ID. Schema, export and import are
 * inherited from TransferDetailFCManageKmkHojoBase.
 */
using System.Collections.Generic;
using System.Linq;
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
* @class TransferDetailFCManageKmkHojoCombinationArea
* @extends TransferDetailFCManageKmkHojoBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨管理科目・補助データの転送データを管理するクラスです。
    /// </summary>
    internal class TransferDetailFCManageKmkHojoCombinationArea : TransferDetailFCManageKmkHojoBase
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
            // Collapses the rows to one per KmkId before anything is written; see
            // CreateCombinationAreaTargetList.
            List<FCManageKmkHojo> fcManageKmkHojoList = // 外貨管理科目・補助引き上げ元
                this.CreateCombinationAreaTargetList(targetEntityList);

            // Only the collapsed list is sent, so the batch receives at most one row per KmkId.
            return BCFactory.Instance.CreateBCFCManageKmkHojoInternal().BatchCreate_Internal(fcManageKmkHojoList);

        }// TransferDetailFCManageKmkHojoCombinationArea.UpdateCore

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// 転送した外貨管理科目・補助データを、科目IDごとに最初の１件だけ残したリストに変換する。
        /// 補助科目IDが設定されているデータは、科目IDのみを持つデータに置き換える。
        /// </summary>
        /// <param name="fcManageKmkHojoList">変換対象の設定データのリスト</param>
        /// <returns>科目IDごとに１件にまとめた外貨管理科目・補助のリスト</returns>
        private List<FCManageKmkHojo> CreateCombinationAreaTargetList(
            List<FCManageKmkHojo> fcManageKmkHojoList)
        {
            // ハッシュ作成
            Dictionary<int, FCManageKmkHojo> fcManageKmkHojoKmkIdDictionary
                = new Dictionary<int, FCManageKmkHojo>();
            // Example: rows (K10,H0), (K10,H3), (K20,H5) and (K20,H0) give two results: the
            // original (K10,H0) entity, and a new entity with KmkId 20 whose other fields keep
            // their defaults.
            fcManageKmkHojoList.ForEach(beFCManageKmkHojo =>
            {
                // The first row seen for a KmkId wins; every later row with the same KmkId is
                // skipped, whatever its HojoId.
                if (fcManageKmkHojoKmkIdDictionary.ContainsKey(beFCManageKmkHojo.KmkId))
                    return;
                FCManageKmkHojo targetFCManageKmkHojo;
                // A row with HojoId 0 is reused as it is, with all its fields.
                if (beFCManageKmkHojo.HojoId == 0)
                {
                    targetFCManageKmkHojo = beFCManageKmkHojo;
                }
                else
                {
                    // A row with a sub-account is replaced by a new entity that sets only KmkId,
                    // so its HojoId and HsId are left at their defaults.
                    targetFCManageKmkHojo = new FCManageKmkHojo(){ KmkId = beFCManageKmkHojo.KmkId};
                }
                fcManageKmkHojoKmkIdDictionary.Add(targetFCManageKmkHojo.KmkId, targetFCManageKmkHojo);
            });
            // Returns one entity per distinct KmkId. An empty input gives an empty list.
            return fcManageKmkHojoKmkIdDictionary.Values.ToList();
        }// CreateCombinationAreaTargetList

        #endregion

    }// Acc.BusinessComponent.TransferDetailFCManageKmkHojoCombinationArea {class}


}// TORMETO.Acc.BusinessComponent {namespace}
