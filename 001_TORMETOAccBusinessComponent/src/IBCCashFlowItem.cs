using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュフロー科目マスター IBCClass
    /// </summary>
    public interface IBCCashFlowItem
    {
        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="beCashFlowItem"></param>
        /// <returns></returns>
        BusinessEntityResult<BECashFlowItem> Create(BECashFlowItem beCashFlowItem);

        /// <summary>
        /// 変更
        /// </summary>
        /// <param name="beCashFlowItem"></param>
        /// <returns></returns>
        BusinessEntityResult<BECashFlowItem> Modify(BECashFlowItem beCashFlowItem);

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="beCashFlowItem"></param>
        /// <returns></returns>
        BusinessResult Erase(BECashFlowItem beCashFlowItem);

        /// <summary>
        /// 科目コードの変更
        /// </summary>
        /// <param name="beCashFlowItem"></param>
        /// <returns></returns>
        BusinessEntityResult<BECashFlowItem> ChangeCode(BECashFlowItem beCashFlowItem);

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BECashFlowItem>> Find(BECashFlowItemCondition beCondition = null);

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="id"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        BusinessEntityWithLockResult<BECashFlowItem> Get(int id, bool forUpdate);
    }

    /// <summary>
    /// キャッシュフロー科目マスター IBC interface internal用
    /// </summary>
    internal interface IBCCashFlowItemInternal : IBCCashFlowItem
    {
        /// <summary>
        /// 資金繰表作成向け科目取得
        /// </summary>
        /// <param name="allKmk">TRUE:特殊科目を含む科目一覧を取得する FALSE:科目のみ</param>
        /// <returns></returns>
        BusinessEntityResult<List<BEFundTradeKmk>> GetFundTradeKmk_Internal(bool allKmk);

        /// <summary>
        /// ※他システムからの呼出し用です。
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 【機能詳細】
        /// ・自BC機能詳細なし。
        /// </remarks>
        BusinessResult Initialize_Internal();

        /// <summary>
        /// キャッシュフロー科目一括作成
        /// </summary>
        /// <param name="beCashFlowItemList"></param>
        /// <returns></returns>
        /// <remarks>
        /// 【機能詳細】
        ///  ・[引数].キャッシュフロー科目リストの内容でDBテーブルの行を新規作成する。
        ///  ・[引数].キャッシュフロー科目リストのIDに採番されたIDを設定して、リストを返す。
        /// </remarks>
        BusinessEntityResult<List<BECashFlowItem>> BatchCreate_Internal(
            List<BECashFlowItem> beCashFlowItemList);

        /// <summary>
        /// 元IDの更新
        /// </summary>
        /// <param name="beFinancingItemList"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BECashFlowItem>> UpdateOrgID_Internal(List<BECashFlowItem> beFinancingItemList);

        /// <summary>
        /// 年次更新
        /// </summary>
        /// <param name="beFinancingItemList"></param>
        /// <param name="reUpdate"></param>
        /// <returns></returns>
        /// <remarks>
        /// 【機能詳細】
        ///　・なし。
        /// </remarks>
        BusinessEntityResult<List<BECashFlowItem>> UpdateAnnual_Internal(
            List<BECashFlowItem> beFinancingItemList
            , bool reUpdate);
    }
}
