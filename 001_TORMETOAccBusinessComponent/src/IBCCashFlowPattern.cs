using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュフローパターン情報マスター IBCClass
    /// </summary>
    public interface IBCCashFlowPattern
    {
        /// <summary>
        /// 変更
        /// </summary>
        /// <param name="operationType"></param>
        /// <param name="beCfHeader"></param>
        /// <param name="beCfEdit"></param>
        /// <returns></returns>
        BusinessEntityResult<BECashFlowPattern> Modify(OperationType operationType, BECashFlowHeader beCfHeader, BECashFlowEdit beCfEdit);

        /// <summary>
        /// ヘッダー変更
        /// </summary>
        /// <param name="beCashFlowHeader"></param>
        /// <returns></returns>
        BusinessEntityResult<BECashFlowHeader> ModifyHeader(BECashFlowHeader beCashFlowHeader);

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BECashFlowHeader>> Find(BECashFlowPatternCondition beCondition);

        /// <summary>
        /// キャッシュフローパターン情報の取得
        /// </summary>
        /// <param name="headerId">PAT番号</param>
        /// <param name="forUpdate"></param>
        /// <returns>排他あり、なしでキャッシュフローパターン情報クラスを返却する</returns>
        BusinessEntityWithLockResult<BECashFlowPattern> Get(
            int headerId,
            bool forUpdate);

        /// <summary>
        /// ヘッダー取得
        /// </summary>
        /// <param name="headerId"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        BusinessEntityWithLockResult<BECashFlowHeader> GetHeader(int headerId, bool forUpdate);

        /// <summary>
        /// 件数取得
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        BusinessIntResult GetCount(BECashFlowPatternCondition beCondition);

        /// <summary>
        /// レイアウトの検索
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>レイアウト情報</returns>
        BusinessEntityResult<List<BECashFlowLayout>> FindLayout(BECashFlowLayoutAndEditCondition beCondition);
    }

    /// <summary>
    /// キャッシュフローパターン情報マスター IBCClass internal用
    /// </summary>
    internal interface IBCCashFlowPatternInternal : IBCCashFlowPattern
    {
        /// <summary>
        /// キャッシュフローパターン情報の一括削除
        /// (テーブル全行削除)
        /// </summary>
        /// <returns>IsSuccessがtrueなら成功</returns>
        BusinessResult BatchErase_Internal();

        /// <summary>
        /// 該当のバージョン情報を更新して返却する
        /// （会計更新で呼ばれる）
        /// </summary>
        /// <returns>更新したキャッシュフローパターン情報</returns>
        BusinessEntityResult<BECashFlowHeader> Initialize_Internal(BECashFlowHeader beCashFlowHeader);

        /// <summary>
        /// 編集情報の検索(帳票モジュール内でのみ使用)
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>編集情報</returns>
        BusinessEntityResult<List<BECashFlowEdit>> FindEdit_Internal(BECashFlowLayoutAndEditCondition beCondition);

        /// <summary>
        /// 年次更新に合わせたキャッシュフローパターンの更新
        /// (対象：ヘッダー、レイアウト、編集情報、タイトル設定)
        /// </summary>
        /// <param name="beHeaderList">ヘッダー情報リスト</param>
        /// <param name="beLayoutList">レイアウト情報リスト</param>
        /// <param name="beEditList">編集情報リスト</param>
        /// <param name="beOldTitleSetList">タイトル設定（旧）リスト</param>
        /// <param name="beNewTitleSetList">タイトル設定（新）リスト</param>
        /// <returns></returns>
        BusinessResult UpdateAnnual_Internal(
            List<BECashFlowHeader> beHeaderList,
            List<BECashFlowLayout> beLayoutList,
            List<BECashFlowEdit> beEditList,
            List<BETitleSet> beOldTitleSetList,
            List<BETitleSet> beNewTitleSetList);
    }
}
